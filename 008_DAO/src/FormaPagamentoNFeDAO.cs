/*
 * Reads and writes rows of the forma_pagamento_nfe table and maps each row to a FormaPagamentoNFe
 * with two string fields, an id and a name. Every method builds its own SqlCommand on the one
 * SqlConnection handed to the constructor, so that connection must be open before any call. The
 * connection stays owned by the caller, because Dispose releases nothing. The key is a
 * caller-chosen string rather than a generated number, so insert, update, lookup and delete all
 * match on forma_pagamento_nfe_id.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using POJOS;
namespace DAO
{
    public class FormaPagamentoNFeDAO : IDao<FormaPagamentoNFe>, IDisposable
    {
        private SqlConnection _connection;
        private string sSqlPadrao = " SELECT forma_pagamento_nfe_id " +
                                          " ,   nome_forma_pagamento_nfe " +
                                          "    FROM forma_pagamento_nfe (NOLOCK) ";
        public FormaPagamentoNFeDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        /// <summary>
        /// Inserts the id and name exactly as given. The database generates nothing here, so the
        /// returned model is the same object, unchanged. The code does no duplicate check of its
        /// own; any error is passed to MsgErroException.GeraMsgException and then rethrown.
        /// </summary>
        public FormaPagamentoNFe InserirRegistro(FormaPagamentoNFe model)
        {
            try
            {
                using (SqlCommand Comm = _connection.CreateCommand())
                {
                    Comm.CommandType = System.Data.CommandType.Text;
                    Comm.CommandText = "INSERT INTO forma_pagamento_nfe(forma_pagamento_nfe_id " +
                        ", nome_forma_pagamento_nfe ) " +
                        " VALUES(@forma_pagamento_id " +
                        ", @nome_forma_pagamento)";
                    Comm.Parameters.Add("@forma_pagamento_id", System.Data.SqlDbType.NVarChar).Value = model.forma_pagamento_id;
                    Comm.Parameters.Add("@nome_forma_pagamento", System.Data.SqlDbType.NVarChar).Value = model.nome_forma_pagamento;

                    Comm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CfopDAO.InsereRegistro\n" +
                        " Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }
        /// <summary>
        /// Changes only the name of the row whose id equals model.forma_pagamento_id, so the id
        /// itself cannot be changed this way. If no row matches, the statement affects zero rows
        /// and raises no error.
        /// </summary>
        public void AtualizarRegistro(FormaPagamentoNFe model)
        {
            try
            {
                using (SqlCommand Comm = _connection.CreateCommand())
                {
                    Comm.CommandType = System.Data.CommandType.Text;
                    Comm.CommandText = " UPDATE forma_pagamento_nfe " +
                        "     SET " +
                        "         nome_forma_pagamento_nfe = @nome_forma_pagamento " +
                        "     WHERE forma_pagamento_nfe_id = @forma_pagamento_id";
                    Comm.Parameters.Add("@nome_forma_pagamento", System.Data.SqlDbType.NVarChar).Value = model.nome_forma_pagamento;
                    Comm.Parameters.Add("@forma_pagamento_id", System.Data.SqlDbType.NVarChar).Value = model.forma_pagamento_id;
                    Comm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CfopDAO.AtualizarRegistro\n" +
                          " Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Does nothing: the connection passed to the constructor is neither closed nor disposed
        /// here, so its lifetime belongs to whoever created it.
        /// </summary>
        public void Dispose()
        {
        }

        public bool ExcluirRegistro(FormaPagamentoNFe model)
        {
            bool bRetorno = false;
            try
            {
                using (SqlCommand Comm = _connection.CreateCommand())
                {
                    Comm.CommandType = System.Data.CommandType.Text;
                    Comm.CommandText = "DELETE FROM forma_pagamento_nfe " +
                        "   WHERE forma_pagamento_nfe_id=@forma_pagamento_id";
                    Comm.Parameters.Add("@forma_pagamento_id", System.Data.SqlDbType.NVarChar).Value = model.forma_pagamento_id;
                    // ExecuteNonQuery returns the affected row count. True means at least one row
                    // was removed; false means no row had that id.
                    if (Comm.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bRetorno;
        }

        /// <summary>
        /// Looks up by the first key only; extra keys are ignored, and an empty array throws
        /// IndexOutOfRangeException. Returns null when no row matches. Otherwise it reads only the
        /// first row, and GetString throws if either column holds NULL.
        /// </summary>
        public FormaPagamentoNFe LocalizarRegistro(params object[] Keys)
        {
            FormaPagamentoNFe oRetorno = null;
            try
            {
                using (SqlCommand Comm = _connection.CreateCommand())
                {
                    Comm.CommandType = System.Data.CommandType.Text;
                    Comm.CommandText = sSqlPadrao + " WHERE forma_pagamento_nfe_id=@forma_pagamento_id";
                    Comm.Parameters.Add("@forma_pagamento_id", System.Data.SqlDbType.NVarChar).Value = Keys[0];
                    using (SqlDataReader dr = Comm.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            oRetorno = new FormaPagamentoNFe();
                            dr.Read();
                            oRetorno.forma_pagamento_id = dr.GetString(0);
                            oRetorno.nome_forma_pagamento = dr.GetString(1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oRetorno;
        }
        /// <summary>
        /// Iterator method: nothing runs until the result is enumerated. The command and reader
        /// stay open until enumeration ends, so the connection must remain open and free of other
        /// open readers until then.
        /// </summary>
        public IEnumerable<FormaPagamentoNFe> TodosRegistros(string cWHERE)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // cWHERE is appended verbatim after "(NOLOCK) ", so it must carry its own WHERE
                // keyword. A null cWHERE fails this comparison but concatenates as an empty
                // string, which gives the same full-table query.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new FormaPagamentoNFe
                        {
                            forma_pagamento_id = reader.GetString(0),
                            nome_forma_pagamento = reader.GetString(1)

                        };
                    }
                }
            }
        }
    }
}
