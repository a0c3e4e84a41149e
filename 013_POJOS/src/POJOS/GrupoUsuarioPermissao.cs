/*
 * Holds one screen's permission row for a user group. Every permission field is a string rather
 * than a bool, so what counts as granted depends on the values that callers write and compare, not
 * on anything enforced in this class.
 */
namespace POJOS
{
    /// <summary>Permissão de uma tela (nome/nome_form) para um grupo de usuários (tabela grupo_usuario_permissao).</summary>
    public class GrupoUsuarioPermissao
    {
        #region Atributos
        public int grupo_usuario_permissao_id { get; set; }
        public int grupo_usuario_id { get; set; }
        public string nome_form { get; set; }
        public string nome { get; set; }
        public string menu { get; set; }
        public string insere { get; set; }
        public string atualiza { get; set; }
        public string deleta { get; set; }
        public string auditoria { get; set; }
        public string consulta { get; set; }
        public string relatorio { get; set; }
        public string permitir { get; set; }
        #endregion
    }
}
