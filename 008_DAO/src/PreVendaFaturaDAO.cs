/*
 * Reads, inserts and deletes rows of the pre_venda_fatura table over a SqlConnection supplied by
 * the caller, mapping each row to and from a PreVendaFatura. The connection is kept for the
 * object's life and is never opened or closed here, so it must already be open when any method
 * runs. The insert and the delete by pre_venda_id can join a caller's SqlTransaction. The two
 * query methods are lazy iterators that run their SQL only when enumerated, and they keep a data
 * reader open on the shared connection until enumeration ends.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using POJOS;
using System.Collections.Generic;
using DAO;
using System.Text;

namespace DAO
{
    public class PreVendaFaturaDAO
    {
        /// <summary>
        /// Shared by every command this class creates; it is supplied by the caller and not
        /// disposed here.
        /// </summary>
        private SqlConnection _connection;

        private string sSqlPadrao = "SELECT pre_venda_fatura_id " +
        "        ,pre_venda_id " +
        "        ,tipo " +
        "        ,pessoa_id " +
        "        ,plano_conta_id " +
        "        ,centro_receita_id " +
        "        ,tipo_documento_id " +
        "        ,data_vencimento " +
        "        ,numero_documento " +
        "        ,valor " +
        "        ,conta_bancaria_id " +
        "        ,agencia " +
        "        ,banco_id " +
        "        ,emitente_id " +
        "        ,conta_emitente " +
        "        ,departamento_id " +
        "    FROM pre_venda_fatura (NOLOCK) ";

        public PreVendaFaturaDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        /// <summary>
        /// Inserts model as a new row, writes the generated key back into model.pre_venda_fatura_id
        /// and returns the same instance. pre_venda_fatura_id itself is not in the column list,
        /// because the table assigns it.
        /// </summary>
        public PreVendaFatura InserirRegistro(PreVendaFatura model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY() in the same batch returns the identity produced by this
                    // INSERT in this scope, and the batch copies it into the output parameter @id.
                    command.CommandText = "INSERT INTO pre_venda_fatura (" +
                        "       pre_venda_id " +
                        "        ,tipo " +
                        "        ,pessoa_id " +
                        "        ,plano_conta_id " +
                        "        ,centro_receita_id " +
                        "        ,tipo_documento_id " +
                        "        ,data_vencimento " +
                        "        ,numero_documento " +
                        "        ,valor " +
                        "        ,conta_bancaria_id " +
                        "        ,agencia " +
                        "        ,banco_id " +
                        "        ,emitente_id " +
                        "        ,conta_emitente " +
                        "        ,departamento_id " +
                        ")" +
                        "  VALUES(" +
                        "       @pre_venda_id " +
                        "        ,@tipo " +
                        "        ,@pessoa_id " +
                        "        ,@plano_conta_id " +
                        "        ,@centro_receita_id " +
                        "        ,@tipo_documento_id " +
                        "        ,@data_vencimento " +
                        "        ,@numero_documento " +
                        "        ,@valor " +
                        "        ,@conta_bancaria_id " +
                        "        ,@agencia " +
                        "        ,@banco_id " +
                        "        ,@emitente_id " +
                        "        ,@conta_emitente " +
                        "        ,@departamento_id " +
                        ") SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@pre_venda_id", SqlDbType.Int).Value = model.pre_venda_id;
                    command.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = model.tipo;
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@plano_conta_id", SqlDbType.Int).Value = model.plano_conta_id;
                    command.Parameters.Add("@centro_receita_id", SqlDbType.Int).Value = model.centro_receita_id;
                    command.Parameters.Add("@tipo_documento_id", SqlDbType.Int).Value = model.tipo_documento_id;
                    // The cast to object turns a null data_vencimento into DBNull.Value, so a
                    // missing due date is stored as SQL NULL.
                    command.Parameters.Add("@data_vencimento", SqlDbType.DateTime).Value = (object)model.data_vencimento ?? DBNull.Value;
                    command.Parameters.Add("@numero_documento", SqlDbType.NVarChar).Value = model.numero_documento;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    command.Parameters.Add("@conta_bancaria_id", SqlDbType.Int).Value = model.conta_bancaria_id;
                    command.Parameters.Add("@agencia", SqlDbType.NVarChar).Value = model.agencia;
                    command.Parameters.Add("@banco_id", SqlDbType.Int).Value = model.banco_id;
                    // Parameters are matched by name, so adding @conta_emitente before
                    // @emitente_id does not change the INSERT.
                    command.Parameters.Add("@conta_emitente", SqlDbType.NVarChar).Value = model.conta_emitente;
                    command.Parameters.Add("@emitente_id", SqlDbType.Int).Value = model.emitente_id;
                    command.Parameters.Add("@departamento_id", SqlDbType.Int).Value = model.departamento_id;

                    // Output parameter that receives the new identity; the initial 0 only fixes
                    // its type as Int.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // Without a transaction the command runs on its own. With one, the transaction
                    // must belong to _connection, and the insert then commits or rolls back with
                    // the caller's other work.
                    if (Tran != null) { command.Transaction = Tran; }
                    command.ExecuteNonQuery();

                    // Example: if the table assigns 57, @id comes back as 57 and
                    // model.pre_venda_fatura_id becomes 57.
                    model.pre_venda_fatura_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // Logs the error text through MsgErroException before rethrowing, so the caller
                // still receives the exception.
                MsgErroException.GeraMsgException("Metodo : PreVendaFaturaDAO.InsereRegistro" +
                    "\n Erro :" + ex.Message);
                throw ex;
            }


            return model;
        }

        /// <summary>
        /// Deletes the single row matching model.pre_venda_fatura_id and returns true if a row was
        /// removed. It returns false if none matched, for example an id of 0 or a row already
        /// deleted. No transaction is attached to this command.
        /// </summary>
        public bool ExcluirRegistro(PreVendaFatura model)
        {
            bool retorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = "DELETE FROM pre_venda_fatura WHERE pre_venda_fatura_id=@pre_venda_fatura_id";
                    command.Parameters.Add("@pre_venda_fatura_id", SqlDbType.Int).Value = model.pre_venda_fatura_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return retorno;
        }

        /// <summary>
        /// Deletes every fatura row that has the given pre_venda_id. It returns true if at least
        /// one row was removed, so a pre-venda with no faturas gives false rather than an error.
        /// </summary>
        public bool ExcluirRegistroFaturaPreVenda(int IdPreVenda, SqlTransaction Tran)
        {
            bool retorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = "DELETE FROM pre_venda_fatura WHERE pre_venda_id=@pre_venda_id";
                    command.Parameters.Add("@pre_venda_id", SqlDbType.Int).Value = IdPreVenda;
                    if (Tran != null) { command.Transaction = Tran; }

                    if (command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return retorno;
        }

        /// <summary>
        /// Nothing runs until the result is enumerated. The reader then stays open on _connection
        /// until enumeration finishes or the enumerator is disposed, so that connection cannot run
        /// another command meanwhile unless MARS is enabled. cWHERE is appended raw and must carry
        /// its own keyword: for example, "WHERE pre_venda_id = 5" gives "... FROM pre_venda_fatura
        /// (NOLOCK) WHERE pre_venda_id = 5".
        /// </summary>
        public IEnumerable<PreVendaFatura> TodosRegistros(string cWHERE)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // An empty string selects all rows. A null value takes the else branch, where
                // concatenating null leaves sSqlPadrao unchanged, so it also returns all rows.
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
                        // Ordinals follow sSqlPadrao. Only data_vencimento is checked for NULL;
                        // the typed getters on every other column throw on a NULL value, so those
                        // columns must hold data.
                        yield return new PreVendaFatura
                        {
                            pre_venda_fatura_id = reader.GetInt32(0)
                       ,
                            pre_venda_id = reader.GetInt32(1)
                       ,
                            tipo = reader.GetString(2)
                       ,
                            pessoa_id = reader.GetInt32(3)
                       ,
                            plano_conta_id = reader.GetInt32(4)
                       ,
                            centro_receita_id = reader.GetInt32(5)
                       ,
                            tipo_documento_id = reader.GetInt32(6)
                       ,
                            data_vencimento = reader.IsDBNull(7) ? (DateTime?)null : reader.GetDateTime(7)
                       ,
                            numero_documento = reader.GetString(8)
                       ,
                            valor = reader.GetDecimal(9)
                       ,
                            conta_bancaria_id = reader.GetInt32(10)
                       ,
                            agencia = reader.GetString(11)
                       ,
                            banco_id = reader.GetInt32(12)
                       ,
                            emitente_id = reader.GetInt32(13)
                       ,
                            conta_emitente = reader.GetString(14)
                       ,
                            departamento_id = reader.GetInt32(15)
                            

                        };

                    }
                }

            }

        }

        public IEnumerable<PreVendaFatura> TodosRegistros_SQL(string SQL)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = SQL;
                
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new PreVendaFatura
                        {
                            pre_venda_fatura_id = reader.GetInt32(0)
                       ,
                            pre_venda_id = reader.GetInt32(1)
                       ,
                            tipo = reader.GetString(2)
                       ,
                            pessoa_id = reader.GetInt32(3)
                       ,
                            plano_conta_id = reader.GetInt32(4)
                       ,
                            centro_receita_id = reader.GetInt32(5)
                       ,
                            tipo_documento_id = reader.GetInt32(6)
                       ,
                            data_vencimento = reader.IsDBNull(7) ? (DateTime?)null : reader.GetDateTime(7)
                       ,
                            numero_documento = reader.GetString(8)
                       ,
                            valor = reader.GetDecimal(9)
                       ,
                            conta_bancaria_id = reader.GetInt32(10)
                       ,
                            agencia = reader.GetString(11)
                       ,
                            banco_id = reader.GetInt32(12)
                       ,
                            emitente_id = reader.GetInt32(13)
                       ,
                            conta_emitente = reader.GetString(14)
                       ,
                            departamento_id = reader.GetInt32(15)
                       ,
                            nome_emitente = reader.GetString(16)
                            

                        };

                    }
                }

            }

        }
    }
}
