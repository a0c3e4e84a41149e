/*
 * Dashboard login row that ties a user to one company and its enabled module.
 */
namespace POJOS
{
    public class AppDashUsuario
    {
        public int usuario_id { get; set; }
        public string usuario { get; set; }
        public string senha { get; set; }
        /// <summary>
        /// bloqueado and admin are ints rather than bools, so callers compare them against numbers.
        /// </summary>
        public int bloqueado { get; set; }
        public int admin { get; set; }
        public string cnpj { get; set; }
        public string razao_social { get; set; }
        public string modulo_ativado { get; set; }
    }
}
