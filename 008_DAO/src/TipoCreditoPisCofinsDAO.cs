/*
 * Looks up one tipo_credito_pis_cofins row by its tipo_credito_pis_cofins column and returns it as
 * a model, or null when no row matches, over a connection the caller opens and owns.
 */
using POJOS;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class TipoCreditoPisCofinsDAO 
    {
        private SqlConnection _connection;

        private String sSqlPadrao = " SELECT " +
                                    " tipo_credito_pis_cofins_id , " +
                                    "  tipo_credito_pis_cofins  , "+
                                    " nome_tipo_credito_pis_cofins   " +
                                    " FROM tipo_credito_pis_cofins  (NOLOCK) ";


        public TipoCreditoPisCofinsDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Keys[0] is sent as an Int parameter, so it must be convertible to int or execution
        /// fails. The columns land in differently named properties: the _id column goes to
        /// credito_pis_cofins_id, the code to cod_cred and the name to desc_cred. Only the first
        /// matching row is read.
        /// </summary>
        public TipoCreditoPisCofins LocalizarRegistro(params object[] Keys)
        {
            TipoCreditoPisCofins retorna = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE tipo_credito_pis_cofins=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            retorna = new TipoCreditoPisCofins();
                            dr.Read();
                            retorna.credito_pis_cofins_id = dr.GetInt32(0);
                            retorna.cod_cred = dr.GetString(1);
                            retorna.desc_cred = dr.GetString(2);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorna;
        }
    }
}
