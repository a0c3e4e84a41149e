using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;

namespace DAO
{
    public class RESTAURANTE_ContaPagarReceberRateioDAO 
    {
        /// <summary>
        /// Owned by the caller; nothing in this class opens, closes or disposes it.
        /// </summary>
        private SqlConnection _connection;
        
        private string sSqlPadrao = @"SELECT conta_pagar_receber_rateio_id,         conta_pagar_receber_id ,        percentual ,         centro_custo_id     FROM conta_pagar_receber_rateio (NOLOCK) ";

        public RESTAURANTE_ContaPagarReceberRateioDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts the row and stores the identity generated for it in
        /// model.IdContaPagarReceberRateio, returning the same instance. No transaction is
        /// attached, so the insert runs outside any transaction the caller may hold.
        /// </summary>
        public ContaPagarReceberRateio InserirRegistro(ContaPagarReceberRateio model)
        {
            try
            {
                using (SqlCommand Comd = _connection.CreateCommand())
                {
                    Comd.CommandType = CommandType.Text;
                    Comd.CommandText = @"INSERT INTO conta_pagar_receber_rateio(conta_pagar_receber_id,percentual,centro_custo_id )  VALUES(@conta_pagar_receber_id,@percentual,@centro_custo_id); SET @id = SCOPE_IDENTITY()";

                    Comd.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.IdContaPagarReceber;
                    Comd.Parameters.Add("@percentual", SqlDbType.Decimal).Value = model.Percentual;
                    Comd.Parameters.Add("@centro_custo_id", SqlDbType.Int).Value = model.IdCentroCusto;

                    // Receives SCOPE_IDENTITY, which is the id produced by this INSERT in this
                    // scope and not by triggers on other tables. The initial 0 only makes the
                    // parameter type int.
                    Comd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    Comd.ExecuteNonQuery();
                    model.IdContaPagarReceberRateio = Convert.ToInt32(Comd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Changes percentual and centro_custo_id of the row matched by
        /// model.IdContaPagarReceberRateio; the link to the parent conta is left as it is. When no
        /// row matches, nothing is reported.
        /// </summary>
        public void AtualizarRegistro(ContaPagarReceberRateio model)
        {
            try
            {
                using (SqlCommand mCommand = _connection.CreateCommand())
                {
                    mCommand.CommandType = CommandType.Text;
                    mCommand.CommandText = @" UPDATE conta_pagar_receber_rateio
                                              SET percentual = @percentual,
                                                  centro_custo_id = @centro_custo_id
                                            WHERE conta_pagar_receber_rateio_id = @conta_pagar_receber_rateio_id";

                    mCommand.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.IdContaPagarReceber;
                    mCommand.Parameters.Add("@percentual", SqlDbType.Decimal).Value = model.Percentual;
                    mCommand.Parameters.Add("@centro_custo_id", SqlDbType.Int).Value = model.IdCentroCusto;

                    mCommand.Parameters.Add("@conta_pagar_receber_rateio_id", SqlDbType.Int).Value = model.IdContaPagarReceberRateio;
                    mCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Returns true only when the DELETE actually removed a row.
        /// </summary>
        public bool ExcluirRegistro(ContaPagarReceberRateio model)
        {
            bool lRetorno = false;

            try
            {
                using (SqlCommand mCommand = _connection.CreateCommand())
                {
                    mCommand.CommandType = CommandType.Text;
                    mCommand.CommandText = "DELETE FROM conta_pagar_receber_rateio WHERE conta_pagar_receber_rateio_id=@Id";
                    mCommand.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdContaPagarReceberRateio;
                    // The && short-circuits. With an id of 0 or below, for example a model that
                    // was never inserted, the DELETE is never sent and false comes back without
                    // touching the database.
                    if (model.IdContaPagarReceberRateio > 0 && mCommand.ExecuteNonQuery() > 0)
                    {
                        lRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return lRetorno;
        }

        /// <summary>
        /// Searches by the parent conta_pagar_receber_id, not by the rateio's own id. It returns
        /// only the first row read, and with no ORDER BY the server picks which one when several
        /// exist. Returns null when none match.
        /// </summary>
        public ContaPagarReceberRateio LocalizarRegistro(int IdContaPagarReceber, SqlTransaction tran)
        {
            ContaPagarReceberRateio lRetorno = null;

            try
            {
                using (SqlCommand mCommand = _connection.CreateCommand())
                {
                    mCommand.CommandType = CommandType.Text;
                    mCommand.CommandText = sSqlPadrao + " WHERE conta_pagar_receber_id=@Id";
                    mCommand.Parameters.Add("@Id", SqlDbType.Int).Value = IdContaPagarReceber;
                    // The transaction is attached only when given, so the read can run inside a
                    // transaction the caller has open.
                    if (tran != null)
                    {
                        mCommand.Transaction = tran;
                    }
                    using (SqlDataReader dr = mCommand.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            lRetorno = new ContaPagarReceberRateio();
                            dr.Read();
                            lRetorno.IdContaPagarReceberRateio = dr.GetInt32(0);
                            lRetorno.IdContaPagarReceber = dr.GetInt32(1);
                            lRetorno.Percentual = dr.GetDecimal(2);
                            lRetorno.IdCentroCusto = dr.GetInt32(3);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return lRetorno;
        }

        /// <summary>
        /// Runs the given SQL text as is and returns every result row in a new DataTable.
        /// SqlDataAdapter.Fill opens the connection itself if it is closed and closes it again
        /// afterwards.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand comm = _connection.CreateCommand())
            {
                comm.CommandType = CommandType.Text;
                comm.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(comm);
                    DataTable dt = new DataTable();
                    da.Fill(dt);
                    return dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        // Retorna uma lista de todos os registros da entidade
        public IEnumerable<ContaPagarReceberRateio> TodosRegistros(string cWHERE)
        {
            // This is an iterator, so the command runs only when enumeration starts. The reader
            // keeps the shared connection busy until the loop ends or the enumerator is disposed,
            // so callers should finish or dispose it before sending other commands on that
            // connection.
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // cWHERE is appended verbatim after sSqlPadrao's trailing space; for example
                // 'WHERE conta_pagar_receber_id = 5' yields '... (NOLOCK) WHERE
                // conta_pagar_receber_id = 5'. A null cWHERE takes the else branch and
                // concatenates as an empty string.
                if (cWHERE == "")
                {
                    cmd.CommandText = sSqlPadrao;
                }
                else
                {
                    cmd.CommandText = sSqlPadrao + cWHERE;
                }
             
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        yield return new ContaPagarReceberRateio()
                        {
                            IdContaPagarReceberRateio = dr.GetInt32(0),
                            IdContaPagarReceber = dr.GetInt32(1),
                            Percentual = dr.GetDecimal(2),
                            IdCentroCusto = dr.GetInt32(3)
                        };
                    }
                }
            }
        }

    }
}
