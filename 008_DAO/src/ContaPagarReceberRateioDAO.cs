/*
 * Maps rows of the conta_pagar_receber_rateio table to and from ContaPagarReceberRateio objects
 * using plain-text ADO.NET commands. Each row holds a percentage and a cost-centre id for a parent
 * conta_pagar_receber record. Every method builds its command on the connection passed to the
 * constructor and never opens or closes it, so the caller must keep that connection usable for
 * each call. Writes use typed parameters, and reads share the four-column SELECT in sSqlPadrao,
 * mapping columns by position 0 to 3. Only LocalizarRegistro accepts a transaction to enlist in.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class ContaPagarReceberRateioDAO
    {
        /// <summary>
        /// Supplied by the caller and shared by every command this class creates; the class keeps
        /// no other state between calls.
        /// </summary>
        private SqlConnection _connection;
        //string para consulta databales
        string sSqlPadrao = @"SELECT conta_pagar_receber_rateio_id,         conta_pagar_receber_id ,        percentual ,         centro_custo_id     FROM conta_pagar_receber_rateio (NOLOCK) ";

        public ContaPagarReceberRateioDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public ContaPagarReceberRateio InserirRegistro(ContaPagarReceberRateio model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "INSERT INTO conta_pagar_receber_rateio(conta_pagar_receber_id,percentual,centro_custo_id )  " +
                                              "VALUES(@conta_pagar_receber_id,@percentual,@centro_custo_id); SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.IdContaPagarReceber;
                    cmd.Parameters.Add("@percentual", SqlDbType.Decimal).Value = model.Percentual;
                    cmd.Parameters.Add("@centro_custo_id", SqlDbType.Int).Value = model.IdCentroCusto;

                    //parametro de saida para verificar o id inserido
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    cmd.ExecuteNonQuery();
                    // The output value is only available after ExecuteNonQuery has returned and
                    // the server has assigned @id.
                    model.IdContaPagarReceberRateio = Convert.ToInt32(cmd.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Rewrites percentual and centro_custo_id of the row matched by IdContaPagarReceberRateio;
        /// the parent link is not in the SET list, so a split cannot be moved to another parent
        /// here. No row count is checked, so an id that matches nothing passes without notice.
        /// </summary>
        public void AtualizarRegistro(ContaPagarReceberRateio model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE conta_pagar_receber_rateio 
                     SET percentual = @percentual, 
                          centro_custo_id = @centro_custo_id     
                   WHERE conta_pagar_receber_rateio_id = @conta_pagar_receber_rateio_id";


                    cmd.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.IdContaPagarReceber;
                    cmd.Parameters.Add("@percentual", SqlDbType.Decimal).Value = model.Percentual;
                    cmd.Parameters.Add("@centro_custo_id", SqlDbType.Int).Value = model.IdCentroCusto;

                    cmd.Parameters.Add("@conta_pagar_receber_rateio_id", SqlDbType.Int).Value = model.IdContaPagarReceberRateio;

                    cmd.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes by the split's own key and returns true only when at least one row was removed.
        /// </summary>
        public bool ExcluirRegistro(ContaPagarReceberRateio model)
        {
            bool blnretorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM conta_pagar_receber_rateio WHERE conta_pagar_receber_rateio_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdContaPagarReceberRateio;

                    // Keys of zero or below, such as those of a model that was never inserted,
                    // skip the database entirely and return false.
                    if (model.IdContaPagarReceberRateio > 0)
                    {
                        if (cmd.ExecuteNonQuery() > 0)
                        {
                            blnretorno = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return blnretorno;
        }

        /// <summary>
        /// Finds a split by its parent id rather than its own key and returns null when none
        /// exists; if several rows share that parent, only the first row the reader yields is
        /// mapped.
        /// </summary>
        public ContaPagarReceberRateio LocalizarRegistro(int IdContaPagarReceber, SqlTransaction tran)
        {
            ContaPagarReceberRateio model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE conta_pagar_receber_id=@Id";
                    
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = IdContaPagarReceber;

                    // A given transaction must belong to _connection; with null the command runs
                    // outside any transaction.
                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new ContaPagarReceberRateio();

                            reader.Read();
                            // The four columns are read without null checks, so a NULL in any of
                            // them makes the read throw.
                            model.IdContaPagarReceberRateio = reader.GetInt32(0);
                            model.IdContaPagarReceber = reader.GetInt32(1);
                            model.Percentual = reader.GetDecimal(2);
                            model.IdCentroCusto = reader.GetInt32(3);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Runs arbitrary SQL text and returns all of its rows in a new DataTable;
        /// SqlDataAdapter.Fill opens the connection itself if it is closed and closes it again
        /// afterwards.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    DataTable tabela = new DataTable();
                    adapter.Fill(tabela);
                    return tabela;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Lazy iterator: nothing runs until enumeration starts, and the open reader occupies the
        /// connection until the loop ends or the enumerator is disposed.
        /// </summary>
        public IEnumerable<ContaPagarReceberRateio> TodosRegistros(string cWHERE)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // An empty filter returns every row, and any other text is appended directly after
                // the base query's trailing space, for example "WHERE percentual > 0". A null
                // filter takes the else branch, where concatenating null leaves the base query
                // unchanged.
                if (cWHERE == "")
                {
                    cmd.CommandText = sSqlPadrao;
                }
                else
                {
                    cmd.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ContaPagarReceberRateio model = new ContaPagarReceberRateio();
                        model.IdContaPagarReceberRateio = reader.GetInt32(0);
                        model.IdContaPagarReceber = reader.GetInt32(1);
                        model.Percentual = reader.GetDecimal(2);
                        model.IdCentroCusto = reader.GetInt32(3);
                        yield return model;
                    }
                }
            }
        }
    }
}
