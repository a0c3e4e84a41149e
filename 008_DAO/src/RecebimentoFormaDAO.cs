using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class RecebimentoFormaDAO   
    {

        private SqlConnection _connection;
        /// <summary>
        /// Column order is 0 recebimento_forma_id, 1 forma_pagamento_id, 2 nome_forma_pagamento, 3
        /// valor, 4 pagamento_id, 5 Destino. The Replace applies only to its own literal, because a
        /// method call binds tighter than +. It turns the two tabs followed by f into the two tabs
        /// followed by ", f", which gives the name column its separating comma.
        /// </summary>
        private String SqlPadrao =
            " SELECT E.recebimento_forma_id " +
            "         , E.forma_pagamento_id " +
            "    \t\tf.nome_forma_pagamento ".Replace("\t\tf", "\t\t, f") +
            "         , E.valor " +
            "         , E.pagamento_id " +
            "         , F.Destino " +
            " FROM recebimento_forma  E " +
            "   INNER JOIN forma_pagamento F ON (f.forma_pagamento_id = E.forma_pagamento_id) ";

        public RecebimentoFormaDAO(SqlConnection connection)
            : base()
        {
            _connection = connection;
        }



        /// <summary>
        /// Writes valor and the two foreign keys. recebimento_forma_id is not read back, so the
        /// returned model is the same instance with whatever id the caller had set.
        /// </summary>
        public RecebimentoForma InserirRegistro(RecebimentoForma model, SqlTransaction tran)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " INSERT INTO recebimento_forma " +
                        "   (valor " +
                        " , forma_pagamento_id " +
                        " , pagamento_id " +
                        "  ) " +
                        "  VALUES " +
                        "  (@valor " +
                        " , @forma_pagamento_id " +
                        " , @pagamento_id " +
                        "  )";

                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.Valor;
                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.NVarChar).Value = model.IdFormaPagamento;
                    command.Parameters.Add("@pagamento_id", SqlDbType.NVarChar).Value = model.IdPagamento;

                    // With a transaction, the insert commits or rolls back together with the
                    // caller's other statements; with null, it runs on its own. When a local
                    // transaction is pending on the connection, ADO.NET requires the command to
                    // carry it, so passing null then fails.
                    if (tran != null)
                        command.Transaction = tran;

                    command.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                throw (ex);

            }
            return model;
        }
        /// <summary>
        /// Rewrites valor and both foreign keys of the row identified by IdRecebimentoForma, under
        /// the same transaction rule as the insert. A missing id changes nothing and is not
        /// reported.
        /// </summary>
        public void AtualizarRegistro(RecebimentoForma model, SqlTransaction tran)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "UPDATE recebimento_forma " +
                        " SET  valor = @valor," +
                        "      forma_pagamento_id = @forma_pagamento_id " +
                        " ,                    pagamento_id = @pagamento_id " +
                        "             WHERE recebimento_forma_id = @recebimento_forma_id";

                    command.Parameters.Add("@recebimento_forma_id", SqlDbType.Int).Value = model.IdRecebimentoForma;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.Valor;
                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.NVarChar).Value = model.IdFormaPagamento;
                    command.Parameters.Add("@pagamento_id", SqlDbType.NVarChar).Value = model.IdPagamento;

                    if (tran != null)
                        command.Transaction = tran;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Deletes one row by IdRecebimentoForma outside any transaction. Returns true if a row was
        /// removed and false otherwise.
        /// </summary>
        public bool ExcluirRegistro(RecebimentoForma model)
        {
            bool blResult = false;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM recebimento_forma " +
                                          "WHERE recebimento_forma_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdRecebimentoForma;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        blResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return blResult;
        }
        /// <summary>
        /// Filters on E.pagamento_id, not the row's own id, and reads only the first of possibly
        /// several rows for that payment. Returns null when the payment has none.
        /// </summary>
        public RecebimentoForma LocalizarRegistro(params object[] Keys)
        {
            RecebimentoForma model = null;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = SqlPadrao + "  WHERE E.pagamento_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new RecebimentoForma();

                            reader.Read();
                            // Indexes are as listed for SqlPadrao. Columns 2 and 5 are skipped, so
                            // FormaPagamento and Destino stay null here.
                            model.IdRecebimentoForma = reader.GetInt32(0);
                            model.Valor = reader.GetDecimal(3);
                            model.IdFormaPagamento = reader.GetInt32(1);
                            model.IdPagamento = reader.GetInt32(4);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return model;
        }
        /// <summary>
        /// Loads every row of the payment whose id is passed as IdNfEntrada into a DataTable with
        /// the six SqlPadrao columns. SqlDataAdapter.Fill opens the connection itself if it is
        /// closed and closes it again afterwards.
        /// </summary>
        public DataTable getDataTable(int IdNfEntrada)
        {
            using (var command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = SqlPadrao + " WHERE E.pagamento_id=@Id";
                command.Parameters.Add("@Id", SqlDbType.Int).Value = IdNfEntrada;

                try
                {
                    var dataAdapter = new SqlDataAdapter(command);

                    var dataTable = new DataTable();
                    dataAdapter.Fill(dataTable);

                    return dataTable;
                }
                catch (Exception ex)
                {
                    throw (ex);
                }
            }
        }
        /// <summary>
        /// Runs lazily: an empty or null cWHERE runs the bare join, and other text is appended
        /// after the trailing space. Appended text may refer to columns through the E and F
        /// aliases.
        /// </summary>
        public IEnumerable<RecebimentoForma> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                if (cWHERE == "")
                    command.CommandText = SqlPadrao;
                else
                    command.CommandText = SqlPadrao + cWHERE;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // All six columns are read without NULL checks, so a NULL Destino or
                        // payment name throws during enumeration.
                        RecebimentoForma MovtoModel = new RecebimentoForma
                        {
                            IdRecebimentoForma = reader.GetInt32(0),
                            IdFormaPagamento = reader.GetInt32(1),
                            FormaPagamento = reader.GetString(2),
                            Valor = reader.GetDecimal(3),
                            IdPagamento = reader.GetInt32(4),
                            Destino = reader.GetString(5)
                        };

                        yield return MovtoModel;
                    }
                }
            }
        }

     
        
    }
}
