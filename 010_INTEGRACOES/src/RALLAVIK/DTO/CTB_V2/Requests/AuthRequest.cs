/*
 * Declares four settable string properties: email, password, cnpj and name.
 */
namespace INTEGRACOES.RALLAVIK.DTO.CTB_V2.Requests
{
    public class AuthRequest
    {
        public string email { get; set; }
        public string password { get; set; }
        public string cnpj { get; set; }
        public string name { get; set; }
    }
}
