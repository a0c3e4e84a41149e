using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class Pessoa_ValeCreditoDAO
    {
        private SqlConnection _connection;
        /// <summary>
        /// The column order here is a contract: readers below fetch by ordinal (0 = id … 9 =
        /// observacao), so inserting or reordering a column shifts every mapping. The trailing
        /// space lets a WHERE clause be appended directly.
        /// </summary>
        private string sSqlPadrao = "SELECT pessoa_vale_credito_id         ,pessoa_id        ,nf_saida_id          ,valor         ,data_movimento         ,data_cadastro         ,usuario_cadastro_id         ,empresa_id         ,terminal_id        ,observacao     FROM pessoa_vale_credito (NOLOCK) ";
        public Pessoa_ValeCreditoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts the row and returns the same model instance with pessoa_vale_credito_id filled
        /// in from the new identity. data_cadastro is not in the column list, so it is left to the
        /// database.
        /// </summary>
        public Pessoa_ValeCredito InserirRegistro(Pessoa_ValeCredito model, SqlTransaction Tran)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO pessoa_vale_credito(pessoa_id,nf_saida_id,valor, data_movimento, usuario_cadastro_id, sincronizado ,terminal_id , pagamento_id , empresa_id, observacao )  VALUES(@pessoa_id,@nf_saida_id,@valor, @data_movimento, @usuario_cadastro_id, @sincronizado ,@terminal_id , @pagamento_id , @empresa_id, @observacao); SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = model.terminal_id;
                    command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = model.pagamento_id;
                    command.Parameters.Add("@sincronizado", SqlDbType.NVarChar).Value = model.sincronizado;
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = model.data_movimento;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // AddWithValue with 0 types the parameter as Int, so the SCOPE_IDENTITY value
                    // assigned by the batch is delivered as an int once ExecuteNonQuery returns.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // SqlClient rejects a command with no transaction when its connection has a
                    // pending local transaction, so callers inside a transaction must pass it.
                    if (Tran != null)
                        command.Transaction = Tran;

                    command.ExecuteNonQuery();
                    // The output value is only available after execution, which is why it is read
                    // here rather than before.
                    model.pessoa_vale_credito_id = Convert.ToInt32(command.Parameters["@id"].Value);
                   
                }
            }
            catch (Exception ex)
            {
                // The error is recorded through MsgErroException first, then the exception
                // propagates to the caller.
                MsgErroException.GeraMsgException("Metodo : BalancoDAO.InsereRegistro" + "\n" + " Erro :" + ex.Message);
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Updates only pessoa_id, data_movimento, valor, observacao and nf_saida_id for the row
        /// matching pessoa_vale_credito_id. Other columns keep their stored values, and an id that
        /// matches no row completes silently.
        /// </summary>
        public void AtualizarRegistro(Pessoa_ValeCredito model, SqlTransaction Tran)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE pessoa_vale_credito " +
                         "    SET pessoa_id = @pessoa_id, "+
                         "        data_movimento = @data_movimento, " +
                         "         valor=@valor, " +
                         "        observacao=@observacao, " +
                         "        nf_saida_id=@nf_saida_id "+
                         " WHERE pessoa_vale_credito_id = @pessoa_vale_credito_id";

                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@sincronizado", SqlDbType.NVarChar).Value = model.sincronizado;
                    command.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = model.data_movimento;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    command.Parameters.Add("@pessoa_vale_credito_id", SqlDbType.Int).Value = model.pessoa_vale_credito_id;


                    if (Tran != null)
                        command.Transaction = Tran;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : BalancoDAO.AtualizarRegistro" + "\n" + " Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes by primary key and returns true only if a row was removed. It takes no
        /// transaction, so it commits on its own.
        /// </summary>
        public bool ExcluirRegistro(Pessoa_ValeCredito model)
        {
            bool retorno = false;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM pessoa_vale_credito WHERE pessoa_vale_credito_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.pessoa_vale_credito_id;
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
        /// Removes every vale-crédito row linked to one outgoing invoice. It returns false when
        /// none existed, which is not treated as an error.
        /// </summary>
        public bool ExcluirRegistro_nf_saida(int nf_saida_id ,SqlTransaction Tran)
        {
            bool retorno = false;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM pessoa_vale_credito WHERE nf_saida_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = nf_saida_id;

                    if (Tran != null)
                        command.Transaction = Tran;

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
        /// Only Keys[0] is used, as the integer id. An empty array throws before any query runs. It
        /// returns null when no row matches.
        /// </summary>
        public Pessoa_ValeCredito LocalizarRegistro(params Object[] Keys)
        {
            Pessoa_ValeCredito result = null;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE pessoa_vale_credito_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            result = new Pessoa_ValeCredito();
                            // HasRows guarantees at least one row, so a single Read positions on
                            // it. Further rows, if any, are ignored.
                            reader.Read();
                            result.pessoa_vale_credito_id = reader.GetInt32(0);
                            result.pessoa_id = reader.GetInt32(1);
                            // Columns 0–2 are read without a DBNull check, so a NULL in any of
                            // them throws here.
                            result.nf_saida_id = reader.GetInt32(2);
                            // Only these six fields are populated. data_cadastro,
                            // usuario_cadastro_id, empresa_id and terminal_id keep their default
                            // values on the returned object.
                            result.valor = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3);
                            result.data_movimento = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4);
                            result.observacao = reader.IsDBNull(9) ? "" : reader.GetString(9);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// cWHERE is appended verbatim after the FROM clause, so the caller supplies the keyword
        /// itself, e.g. "WHERE pessoa_id = 5". Passing null yields the plain query, because
        /// concatenating null adds nothing.
        /// </summary>
        public IEnumerable<Pessoa_ValeCredito> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Unlike LocalizarRegistro, all ten columns are mapped. A NULL valor
                        // becomes 0 and a NULL observacao becomes "".
                        Pessoa_ValeCredito result = new Pessoa_ValeCredito()
                        {
                            pessoa_vale_credito_id = reader.GetInt32(0),
                            pessoa_id = reader.GetInt32(1),
                            nf_saida_id = reader.GetInt32(2),
                            valor = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3),
                            data_movimento = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4),
                            data_cadastro = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5),
                            usuario_cadastro_id = reader.GetInt32(6),
                            empresa_id = reader.GetInt32(7),
                            terminal_id = reader.GetInt32(8),
                            observacao = reader.IsDBNull(9) ? "" : reader.GetString(9)
                        };
                        yield return result;
                    }
                }
            }
        }

        /// <summary>
        /// An id of 0 returns false without touching the database, so callers can pass an unset
        /// payment id.
        /// </summary>
        public bool ExcluirPagamento(int idPagamento, SqlTransaction Tran)
        {
            if (idPagamento == 0)
                return false;

            bool retorno = false;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM pessoa_vale_credito  WHERE pagamento_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = idPagamento;

                    if (Tran != null)
                        command.Transaction = Tran;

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
        /// Runs the given SQL text as-is and reads only its first column as a decimal (NULL → 0)
        /// into valor. Every other field of each yielded object stays at its default.
        /// </summary>
        public IEnumerable<Pessoa_ValeCredito> SaldoValeCredito(string sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                    command.CommandText = sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Pessoa_ValeCredito result = new Pessoa_ValeCredito()
                        {
                            valor = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0)
                        };
                        yield return result;
                    }
                }
            }
        }

    }
}
