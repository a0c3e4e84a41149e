using System.Data.SqlClient;
using DB;
using UTEIS;

namespace BLL
{
    public class LoginAcessoBll
    {
        /// <summary>
        /// Loads the company into UteisEmpresa (id, CNPJ, names, address, report header); null when it does not exist.
        /// </summary>
        public EmpresaDados CarregaDadosEmpresa(int IdEmpresa)
        {
            using (SqlConnection cn = new ConexaoSql().Open())
                return new UteisEmpresa(cn).LocalizarDados(IdEmpresa);
        }
    }
}
