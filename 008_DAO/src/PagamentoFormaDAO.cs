/*
 * Reads and writes rows of the pagamento_forma table, each of which ties a value and a
 * forma_pagamento to a pagamento, through a SqlConnection supplied by the caller. Insert and
 * update take an optional SqlTransaction so that several writes can be committed or rolled back
 * together by whoever owns it. The reads share SqlPadrao, which joins forma_pagamento so that each
 * row also carries that payment type's name and Destino, and they pick columns by their position
 * in that SELECT. No method opens or closes the connection.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class PagamentoFormaDAO
    {
        /// <summary>
        /// Shared by every command built here and never opened, closed or disposed by this class,
        /// so it must already be open for every method except getDataTable.
        /// </summary>
        private SqlConnection _connection;

        private string SqlPadrao = " SELECT E.pagamento_forma_id " +
                                          "        ,E.forma_pagamento_id " +
                                          "		,f.nome_forma_pagamento " +
                                          "        ,E.valor  " +
                                          "        ,E.pagamento_id " +
                                          "        ,F.Destino " +
                                          "  FROM pagamento_forma  E   " +
                                          "  INNER JOIN forma_pagamento F ON (f.forma_pagamento_id = E.forma_pagamento_id) ";

        public PagamentoFormaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// pagamento_forma_id is not written, so the database supplies it, and the returned model
        /// still holds whatever IdPagamentoForma it had before the call.
        /// </summary>
        public PagamentoForma InserirRegistro(PagamentoForma model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " INSERT INTO pagamento_forma  " +
                                          "  (valor " +
                                          "  ,forma_pagamento_id " +
                                          "  ,pagamento_id " +
                                          "  )   " +
                                          "  VALUES " +
                                          "  (@valor " +
                                          "  ,@forma_pagamento_id " +
                                          "  ,@pagamento_id " +
                                          "  )";

                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.Valor;
                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.NVarChar).Value = model.IdFormaPagamento;
                    command.Parameters.Add("@pagamento_id", SqlDbType.NVarChar).Value = model.IdPagamento;

                    // A null tran runs the command on its own; a non-null one must belong to
                    // _connection.
                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Rethrows without any rollback; the caller that owns tran decides what to undo.
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Overwrites valor, forma_pagamento_id and pagamento_id of the row whose
        /// pagamento_forma_id equals model.IdPagamentoForma; the affected-row count is ignored, so
        /// an id with no row changes nothing and raises nothing.
        /// </summary>
        public void AtualizarRegistro(PagamentoForma model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE pagamento_forma" +
                                          " SET  valor = @valor" +
                                          "      ,forma_pagamento_id = @forma_pagamento_id " +
                                          "                   ,pagamento_id = @pagamento_id" +
                                          "                 WHERE pagamento_forma_id = @pagamento_forma_id";

                    command.Parameters.Add("@pagamento_forma_id", SqlDbType.Int).Value = model.IdPagamentoForma;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.Valor;
                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.NVarChar).Value = model.IdFormaPagamento;
                    command.Parameters.Add("@pagamento_id", SqlDbType.NVarChar).Value = model.IdPagamento;

                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs outside any transaction and returns true when at least one row was removed, false
        /// when no row had that id.
        /// </summary>
        public bool ExcluirRegistro(PagamentoForma model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM pagamento_forma WHERE pagamento_forma_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdPagamentoForma;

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
        /// Only Keys[0] is used, and it is compared with pagamento_id rather than
        /// pagamento_forma_id; an empty Keys array throws IndexOutOfRangeException, and no match
        /// returns null.
        /// </summary>
        public PagamentoForma LocalizarRegistro(params object[] Keys)
        {
            PagamentoForma model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = SqlPadrao + "  WHERE E.pagamento_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // HasRows followed by a single Read maps only the first row, so a payment
                        // split across several forms yields just one of them, in no fixed order
                        // since the query has no ORDER BY. FormaPagamento and Destino are left at
                        // their defaults.
                        if (reader.HasRows)
                        {
                            model = new PagamentoForma();
                            reader.Read();
                            model.IdPagamentoForma = reader.GetInt32(0);
                            model.Valor = reader.GetDecimal(3);
                            model.IdFormaPagamento = reader.GetInt32(1);
                            model.IdPagamento = reader.GetInt32(4);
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
        /// Returns every row whose pagamento_id equals the argument, as an untyped DataTable with
        /// the six SqlPadrao columns. SqlDataAdapter.Fill opens a closed connection and closes it
        /// again afterwards, so this method also works when the connection is closed.
        /// </summary>
        public DataTable getDataTable(int IdNfEntrada)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.CommandText = SqlPadrao + " WHERE E.pagamento_id=@Id";

                command.Parameters.Add("@Id", SqlDbType.Int).Value = IdNfEntrada;
                try
                {
                    SqlDataAdapter ad = new SqlDataAdapter(command);
                    DataTable dt = new DataTable();
                    ad.Fill(dt);

                    return dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// An iterator: no SQL runs until the result is enumerated, and the command and reader stay
        /// open until enumeration ends or the enumerator is disposed. cWHERE is appended verbatim
        /// after the join, so it needs a leading space and can use the aliases E and F, e.g. "
        /// WHERE E.pagamento_id = 7". A null cWHERE is not equal to "", but SqlPadrao + null is
        /// just SqlPadrao, so it also returns every row.
        /// </summary>
        public IEnumerable<PagamentoForma> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                if (cWHERE == "")
                {
                    command.CommandText = SqlPadrao;
                }
                else
                {
                    command.CommandText = SqlPadrao + cWHERE;
                }
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // GetString throws on a database NULL, so a row with a null
                        // nome_forma_pagamento or Destino ends the enumeration with an exception.
                        yield return new PagamentoForma()
                        {
                            IdPagamentoForma = reader.GetInt32(0),
                            IdFormaPagamento = reader.GetInt32(1),
                            FormaPagamento = reader.GetString(2),
                            Valor = reader.GetDecimal(3),
                            IdPagamento = reader.GetInt32(4),
                            Destino = reader.GetString(5)
                        };
                    }
                }
            }
        }
    }
}
