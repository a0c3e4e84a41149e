/*
 * Builds user records for synchronization from the local people tables, one for each matching
 * pessoa_venda and pessoa_contato pair.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class CltV2UsuarioDAO
    {
        private SqlConnection _connection;

        public CltV2UsuarioDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Selects active people (inativo = 'N') with a non-empty senha_palm and a non-empty email;
        /// a NULL also fails the != '' test, so it is excluded as well. A person with several
        /// qualifying contacts yields one record per contact. Each record takes login_palm as nome,
        /// the given idEmpresa and cnpj, and permissao fixed to "admin".
        /// </summary>
        public List<POJOS.CltV2.CltV2UsuarioRequest> ListarUsuariosParaSincronizar(int idEmpresa, string cnpj)
        {
            List<POJOS.CltV2.CltV2UsuarioRequest> lista = new List<POJOS.CltV2.CltV2UsuarioRequest>();
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = @"SELECT pv.login_palm, pc.email, pv.senha_palm            
                                            FROM pessoa p (NOLOCK)                            
											                INNER JOIN pessoa_venda   pv (NOLOCK) ON pv.pessoa_id = p.pessoa_id       
                                            INNER JOIN pessoa_contato pc (NOLOCK) ON pc.pessoa_id = p.pessoa_id      
								            WHERE pv.senha_palm != '' AND p.inativo = 'N' AND pc.email != '';";

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        lista.Add(new POJOS.CltV2.CltV2UsuarioRequest
                        {
                            id_empresa = idEmpresa,
                            cnpj = cnpj,
                            nome = reader.IsDBNull(0) ? "" : reader.GetString(0),
                            email = reader.IsDBNull(1) ? "" : reader.GetString(1),
                            senha = reader.IsDBNull(2) ? "" : reader.GetString(2),
                            permissao = "admin"
                        });
                    }
                }
            }
            return lista;
        }
    }
}
