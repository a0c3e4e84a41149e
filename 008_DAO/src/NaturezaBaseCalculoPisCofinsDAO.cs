/*
 * Looks up one natureza_base_calculo_pis_cofins row by its code column and maps it into a model,
 * returning null when no row matches; the connection belongs to the caller and must be open.
 */
using POJOS;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class NaturezaBaseCalculoPisCofinsDAO 
    {
        private SqlConnection _connection;

        private String sSqlPadrao = " SELECT " +
                                    " natureza_base_calculo_pis_cofins_id , " +
                                    "  natureza_base_calculo_pis_cofins ,"+
                                    " nome_natureza_base_calculo_pis_cofins " +
                                    " FROM natureza_base_calculo_pis_cofins (NOLOCK) ";

        public NaturezaBaseCalculoPisCofinsDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Keys[0] is matched against the natureza_base_calculo_pis_cofins column, not the _id
        /// column, and is sent as NVarChar. When no row matches the result is null, and when
        /// several match only the first is mapped. GetString throws if either text column is NULL,
        /// and an empty Keys array throws before the query runs.
        /// </summary>
        public NaturezaBaseCalculoPisCofins LocalizarRegistro(params object[] Keys)
        {
            NaturezaBaseCalculoPisCofins retorna = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE natureza_base_calculo_pis_cofins=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.NVarChar).Value = Keys[0];
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            retorna = new NaturezaBaseCalculoPisCofins();
                            dr.Read();
                            retorna.natureza_base_calculo_pis_cofins_id = dr.GetInt32(0);
                            retorna.natureza_base_calculo_pis_cofins = dr.GetString(1);
                            retorna.nome_natureza_base_calculo_pis_cofins = dr.GetString(2);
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
