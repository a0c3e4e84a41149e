/*
 * Reads and writes caixa_turnos_fechamento rows over one SqlConnection that the caller supplies.
 * Each row pairs a caixa_turnos_id with a forma_pagamento_id and a decimal valor. Insert, update
 * and the sync flag accept an optional SqlTransaction, while delete and lookup run on the
 * connection alone. Both read paths start from the shared sSqlPadrao SELECT, whose column order
 * fixes the reader ordinals 0 to 3 that they map back onto the model. Every method catches any
 * exception and throws it again to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class CaixaTurnosFechamentoDAO
    {
        /// <summary>
        /// The connection is held here but never opened or disposed. The caller must open it before
        /// any call, because executing a command on a closed connection throws.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// The column order here is the ordinal contract for the readers: 0 id, 1 caixa_turnos_id,
        /// 2 forma_pagamento_id, 3 valor. The trailing space lets a WHERE clause be appended
        /// directly.
        /// </summary>
        private String sSqlPadrao = 
            " SELECT T.caixa_turnos_fechamento_id, " +
            " T.caixa_turnos_id , "+
            " T.forma_pagamento_id, " +
            " T.valor " +
            " FROM caixa_turnos_fechamento T(NOLOCK) ";

        public CaixaTurnosFechamentoDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        public CaixaTurnosFechamento InserirRegistro(CaixaTurnosFechamento model, SqlTransaction Tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The trailing SET runs in the same batch as the INSERT. That is why
                    // SCOPE_IDENTITY returns the identity generated by this insert and not one
                    // made in another scope.
                    cmd.CommandText = " INSERT INTO caixa_turnos_fechamento("+
                        "caixa_turnos_id, " +
                        "forma_pagamento_id , " +
                        "valor " + 
                        " ) " +
                        " VALUES(" +
                        "@caixa_turnos_id, " +
                        "@forma_pagamento_id , "+
                        "@valor "+
                        ") " +
                        "SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@caixa_turnos_id", SqlDbType.Int).Value = model.caixa_turnos_id;
                    cmd.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.forma_pagamento_id;
                    cmd.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    // This output parameter is typed as int from the boxed 0, so the identity
                    // comes back as an int. The 0 is only its starting value.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // When the connection has a pending transaction, SqlCommand will not run
                    // unless that transaction is attached. Callers working inside one must pass it
                    // here.
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    cmd.ExecuteNonQuery();

                    // The new key is written onto the same model instance that is returned, so the
                    // caller's reference and the return value are the same object.
                    model.caixa_turnos_fechamento_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        public void AtualizarRegistro(CaixaTurnosFechamento model, SqlTransaction Tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Only forma_pagamento_id and valor change; caixa_turnos_id keeps its inserted
                    // value. The row is chosen by model.caixa_turnos_fechamento_id.
                    cmd.CommandText = " UPDATE caixa_turnos_fechamento " +
                        "     SET forma_pagamento_id = @forma_pagamento_id, " +
                        "         valor = @valor  "+
                        "  WHERE caixa_turnos_fechamento_id = @caixa_turnos_fechamento_id ";

   
                    cmd.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.forma_pagamento_id;
                    cmd.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    cmd.Parameters.Add("@caixa_turnos_fechamento_id", SqlDbType.Int).Value = model.caixa_turnos_fechamento_id;


                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool ExcluirRegistro(CaixaTurnosFechamento model)
        {
            bool result = false;

            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM caixa_turnos_fechamento "+
                        " WHERE caixa_turnos_fechamento_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.caixa_turnos_fechamento_id;

                    // Returns true when at least one row was deleted and false when no row had
                    // that id.
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        public CaixaTurnosFechamento LocalizarRegistro(params object[] Keys)
        {
            CaixaTurnosFechamento model = null;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = this.sSqlPadrao + " WHERE t.caixa_turnos_fechamento_id=@Id";
                    // Only the first key is used. An empty Keys array throws
                    // IndexOutOfRangeException before any query runs.
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var reader = cmd.ExecuteReader())
                    {
                        // With no matching row the method returns null. Otherwise only the first
                        // row the reader returns is mapped.
                        if (reader.HasRows)
                        {
                            model = new CaixaTurnosFechamento();
                            reader.Read();
                            model.caixa_turnos_fechamento_id = reader.GetInt32(0);
                            model.caixa_turnos_id = reader.GetInt32(1);
                            model.forma_pagamento_id = reader.GetInt32(2);
                            model.valor = reader.GetDecimal(3);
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

        public void AtualizaSincronizacao(int _id, SqlTransaction Tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Sets sincronizado to 'S'. That column is not in sSqlPadrao, so the models
                    // returned by this class never carry it.
                    cmd.CommandText = " UPDATE caixa_turnos_fechamento " +
                        "  SET sincronizado = 'S' "+
                        "  WHERE caixa_turnos_fechamento_id = @id";
                    cmd.Parameters.Add("@id", SqlDbType.Int).Value = _id;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This is an iterator, so the query runs only when enumeration starts. The command and
        /// reader stay open until enumeration ends, which keeps the connection busy for the whole
        /// loop.
        /// </summary>
        public IEnumerable<CaixaTurnosFechamento> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // cWHERE is appended with no separator, so it must bring its own WHERE keyword. A
                // null cWHERE takes the else branch, concatenates as empty and gives the plain
                // SELECT.
                if (cWHERE == "")
                {
                    command.CommandText = this.sSqlPadrao;
                }
                else
                {
                    command.CommandText = this.sSqlPadrao + cWHERE;
                }

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A NULL valor becomes 0 here. The three int columns are read without a
                        // DBNull check.
                        yield return new CaixaTurnosFechamento()
                        {
                            caixa_turnos_fechamento_id = reader.GetInt32(0),
                            caixa_turnos_id = reader.GetInt32(1),
                            forma_pagamento_id = reader.GetInt32(2),
                            valor = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3),

                        };
                    }
                }
            }
        }

    }
}
