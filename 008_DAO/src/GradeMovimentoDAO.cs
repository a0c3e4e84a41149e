/*
 * Reads and writes stock-movement rows in grade_movimento through a SqlConnection handed in by the
 * caller; the class never opens or closes it. Each write method builds one parameterized command,
 * attaches the caller's SqlTransaction when one is given, and runs it, so several calls can commit
 * or roll back together. Entry and exit invoice movements share the table and are told apart by
 * Tipo: "E" selects rows by nf_entrada_id and "S" by nf_saida_id. Updates and deletes return true
 * only when at least one row was affected, and a zero id returns false before any database call.
 * ListaTodosRegistros reads rows back lazily with a filter written by the caller.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class GradeMovimentoDAO
    {
        /// <summary>
        /// Set once by the constructor and used by every method; it must already be open when any
        /// method executes a command.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Base query for ListaTodosRegistros, which maps columns by position, so the order of this
        /// select list fixes the ordinals read there. The trailing space lets a filter be appended
        /// directly. NOLOCK reads without taking shared locks, so results can include rows from
        /// uncommitted transactions.
        /// </summary>
        string SqlPadrao = "SELECT grade_movimento_id " +
            ",produto_grade_id " +
            ",quantidade " +
            ",nf_entrada_id " +
            ",nf_saida_id " +
            ",local_estoque_id " +
            ",item_id " +
            ",pre_venda " +
            ",pre_venda_id " +
            ",consolida_estoque " +
            " FROM grade_movimento (NOLOCK) ";

        //Construtor da classe
        public GradeMovimentoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public GradeMovimento InserirRegistro(GradeMovimento model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " INSERT INTO grade_movimento " +
                        " (produto_grade_id " +
                        " ,quantidade " +
                        " ,nf_entrada_id " +
                        " ,nf_saida_id " +
                        " ,local_estoque_id " +
                        " ,consolida_estoque " +
                        " ,item_id " +
                        " ,empresa_id " +
                        " ,pre_venda_id ) " +
                        "VALUES   " +
                        " (@produto_grade_id " +
                        " ,@quantidade " +
                        " ,@nf_entrada_id " +
                        " ,@nf_saida_id " +
                        " ,@local_estoque_id " +
                        " ,@consolida_estoque " +
                        " ,@item_id " +
                        " ,@empresa_id " +
                        " ,@pre_venda_id ) " +
                        " SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@consolida_estoque", SqlDbType.NVarChar).Value = model.consolida_estoque;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    cmd.Parameters.Add("@local_estoque_id", SqlDbType.Int).Value = model.local_estoque_id;
                    cmd.Parameters.Add("@item_id", SqlDbType.Int).Value = model.item_id;
                    cmd.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = model.nf_entrada_id;
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    cmd.Parameters.Add("@produto_grade_id", SqlDbType.Int).Value = model.produto_grade_id;
                    cmd.Parameters.Add("@pre_venda_id", SqlDbType.Int).Value = model.pre_venda_id;

                    // AddWithValue with 0 types @id as int. Its value is read only after
                    // ExecuteNonQuery, once the output has been filled.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // A null Tran runs the command outside any transaction. When a transaction is
                    // open on this connection, that same transaction must be passed, because
                    // SqlClient refuses to run commands on the connection without it.
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                    model.grade_movimento_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Sets consolida_estoque to 'S' on every movement of one item of one invoice. For example,
        /// idNota 12, idItem 3 and Tipo "S" update rows with nf_saida_id 12 and item_id 3. Returns
        /// true when at least one row changed. An idNota of 0 returns false without a query, but
        /// idItem is not checked.
        /// </summary>
        public bool AtualizarConsolidaEstoque(int idNota, int idItem, string Tipo, SqlTransaction Tran)
        {

            bool bRetorno = false;
            if (idNota == 0)
            {
                return false;
            }
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    string cSql = "";

                    // Any Tipo other than "E" or "S" leaves cSql empty, and SqlCommand throws when
                    // executed with empty command text.
                    if (Tipo == "E")
                    {
                        cSql = "UPDATE grade_movimento SET consolida_estoque='S' WHERE nf_entrada_id = @Id AND item_id = @IdItem";
                    }
                    else if (Tipo == "S")
                    {
                        cSql = "UPDATE grade_movimento SET consolida_estoque='S' WHERE nf_saida_id = @Id AND item_id = @IdItem";
                    }

                    cmd.CommandText = cSql;
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = idNota;
                    cmd.Parameters.Add("@IdItem", SqlDbType.Int).Value = idItem;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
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
        /// Deletes every movement linked to one invoice, covering all its items, and picks the
        /// entry or exit column by Tipo as AtualizarConsolidaEstoque does. False means either
        /// idNota was 0 or no row matched.
        /// </summary>
        public bool ExcluirRegistro(int idNota, string Tipo, SqlTransaction Tran)
        {

            bool bRetorno = false;
            if (idNota == 0) { return false; }
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    string cSql = "";

                    if (Tipo == "E")
                    {
                        cSql = "DELETE FROM grade_movimento WHERE nf_entrada_id = @Id";
                    }
                    else if (Tipo == "S")
                    {
                        cSql = "DELETE FROM grade_movimento WHERE nf_saida_id = @Id";
                    }

                    cmd.CommandText = cSql;
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = idNota;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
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
        /// Narrower form of ExcluirRegistro that removes only one item's rows on the invoice. Both
        /// ids must be non-zero, otherwise it returns false without touching the database.
        /// </summary>
        public bool ExcluirItem(int idNota, int idItem, string Tipo, SqlTransaction Tran)
        {

            bool bRetorno = false;
            if (idNota == 0) { return false; }
            if (idItem == 0) { return false; }
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    string cSql = "";

                    if (Tipo == "E")
                    {
                        cSql = "DELETE FROM grade_movimento WHERE nf_entrada_id = @Id and item_id = @IdItem";
                    }
                    else if (Tipo == "S")
                    {
                        cSql = "DELETE FROM grade_movimento WHERE nf_saida_id = @Id and item_id = @IdItem";
                    }

                    cmd.CommandText = cSql;
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = idNota;
                    cmd.Parameters.Add("@IdItem", SqlDbType.Int).Value = idItem;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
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
        /// Removes the movements of every grid entry of a product. The join finds all
        /// produto_grade_id values whose produto_id matches, so one call can delete rows spread
        /// across many invoices.
        /// </summary>
        public bool ExclusaoPorProduto(int idProduto, SqlTransaction Tran)
        {

            bool bRetorno = false;
            if (idProduto == 0)
            {
                return false;
            }
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    string cSql = "";

                    // In T-SQL, DELETE a FROM ... JOIN deletes only from the aliased
                    // grade_movimento; the matching produto_grade rows stay.
                    cSql = "DELETE a FROM " +
                        " grade_movimento a " +
                        " INNER JOIN produto_grade b on a.produto_grade_id = b.produto_grade_id " +
                        " WHERE b.produto_id = @Id";

                    cmd.CommandText = cSql;
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = idProduto;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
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

        public ProdutoGrade LocalizarRegistro(params object[] Keys)
        {
            ProdutoGrade model = null;
            return model;
        }

        /// <summary>
        /// Runs SqlPadrao plus an optional filter and yields one GradeMovimento per row. Because
        /// this is an iterator, nothing executes until enumeration starts. The command and reader
        /// stay open until enumeration finishes or the enumerator is disposed, so the connection
        /// must remain open for that whole time.
        /// </summary>
        public IEnumerable<GradeMovimento> ListaTodosRegistros(string cWHERE)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // cWHERE is appended verbatim, so it carries its own keyword, e.g. "WHERE
                // nf_saida_id = 5". A null cWHERE fails this test but still yields SqlPadrao
                // alone, because concatenating null adds nothing.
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
                        // Columns are read by ordinal, and GetInt32 and GetDecimal do not accept
                        // NULL, so each mapped column must be non-null in every selected row.
                        yield return new GradeMovimento()
                        {
                            grade_movimento_id = reader.GetInt32(0),
                            produto_grade_id = reader.GetInt32(1),
                            quantidade = reader.GetDecimal(2),
                            nf_entrada_id = reader.GetInt32(3),
                            nf_saida_id = reader.GetInt32(4),
                            local_estoque_id = reader.GetInt32(5),
                            item_id = reader.GetInt32(6),
                            pre_venda_id = reader.GetInt32(8),
                        };
                    }

                }
            }
        }

    }
}
