/*
 * Reads and writes the conta_mesa table through one SqlConnection passed in by the caller. The
 * four lookup methods share the query in sSqlPadrao and map its columns to ContaMesa by position,
 * so column order in that query and the reader ordinals must change together. Write methods take
 * an optional SqlTransaction and attach it to their command, letting a caller group an insert, a
 * status change and deletes into one unit. Every method rethrows any exception, so callers handle
 * failures, and the connection is never opened, closed or disposed here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using DB;
using MySql.Data.MySqlClient;
using POJOS;
using System.Data.SqlClient;

namespace DAO
{
    /// <summary>
    /// Each instance only wraps the given connection; methods run one command at a time on it.
    /// </summary>
    public class RESTAURANTE_ContaMesaDAO
    {
        /// <summary>
        /// Owned by the caller: no method here disposes it, and ExecuteNonQuery or ExecuteReader
        /// need it open before they are called.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Column ordinals 0 to 20 in this list are what every reader below uses, for example 4 is
        /// the seller name and 20 is M.status_mesa. Both INNER JOINs drop any account whose
        /// vendedor_id has no pessoa row or whose nome_mesa has no mesa row. The NOLOCK hints read
        /// without taking shared locks, so uncommitted data from other transactions can appear.
        /// Callers append a WHERE clause directly after the last closing parenthesis.
        /// </summary>
        string sSqlPadrao = " SELECT C.conta_mesa_id " +
                            ",  C.nome_mesa " +
                            ",  C.data_movimento" +
                            ",  C.vendedor_id" +
                            ",  v.nome_pessoa AS vendedor " +
                            ",  C.guia_id" +
                            ",  C.pessoa_id" +
                            ",  C.turno_id" +
                            ",  C.subtotal" +
                            ",  C.valor_taxa_servico" +
                            ",  C.valor_couvert" +
                            ",  C.valor_desconto" +
                            ",  C.valor_gorjeta" +
                            ",  C.valor_total " +
                            " ,  C.conta_mesa_status " +
                            ",   C.nf_saida_id" +
                            ",  C.data_cadastro" +
                            ",  C.usuario_cadastro_id" +
                            ",  C.data_ultima_alteracao" +
                            ",  C.usuario_alteracao_id " +
                            " ,  M.status_mesa " +
                            "  FROM conta_mesa C (NOLOCk) " +
                            "  INNER JOIN pessoa V (NOLOCk)" +
                            "  ON (V.pessoa_id = C.vendedor_id) " +
                            "  INNER JOIN mesa M (NOLOCK) ON (M.nome_mesa =  C.nome_mesa )" ;


        /// <summary>
        /// Stores the connection without opening it or checking it for null.
        /// </summary>
        public RESTAURANTE_ContaMesaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts a new account and writes the generated key back into the same model object,
        /// which is then returned.
        /// </summary>
        public ContaMesa InserirRegistro(ContaMesa model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY returns the identity created in this statement's scope, so
                    // triggers inserting into other tables do not change the id read back.
                    cmd.CommandText =
                    " INSERT INTO conta_mesa " +
                    " (nome_mesa " +
                    ",  data_movimento " +
                    ",  vendedor_id " +
                    ",  guia_id " +
                    ",  pessoa_id " +
                    ",  turno_id " +
                    ",  usuario_cadastro_id " +
                    ") VALUES " +
                    " (@nome_mesa " +
                    ",  @data_movimento " +
                    ",  @vendedor_id " +
                    ",  @guia_id " +
                    ",  @pessoa_id " +
                    ",  @turno_id " +
                    ",  @usuario_cadastro_id " +
                    ") SET @id = SCOPE_IDENTITY()"
                    ;
                    cmd.Parameters.Add("@nome_mesa", SqlDbType.NVarChar).Value = model.nome_mesa;
                    // A null movement date becomes DBNull; passing null itself would leave the
                    // parameter without a value and the command would fail.
                    if (model.data_movimento != null)
                    { cmd.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = model.data_movimento; }
                    else
                    { cmd.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = System.DBNull.Value; }
                    cmd.Parameters.Add("@vendedor_id", SqlDbType.Int).Value = model.vendedor_id;
                    cmd.Parameters.Add("@guia_id", SqlDbType.Int).Value = model.guia_id;
                    cmd.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    cmd.Parameters.Add("@turno_id", SqlDbType.Int).Value = model.turno_id;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                    // AddWithValue with 0 types the output parameter as int, matching the
                    // Convert.ToInt32 read after execution.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // When the connection has a pending local transaction, ADO.NET refuses to run
                    // a command that is not enlisted in it, so tran must be the caller's open
                    // transaction or null.
                    if (tran != null)
                        cmd.Transaction = tran;

                    cmd.ExecuteNonQuery();
                    // Output parameters are filled only after ExecuteNonQuery returns, which is
                    // why this read comes after it.
                    model.conta_mesa_id = Convert.ToInt32(cmd.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }


        /// <summary>
        /// Returns an ArrayList holding one decimal, the items subtotal of the account; callers
        /// read element 0.
        /// </summary>
        public ArrayList Totais(SqlTransaction Tran, int IdContaMesa )
        {

            // SUM without GROUP BY yields one row even when the account has no items, with NULL in
            // that case. Example: items of 2 at 10.50 and 1 at 4.00 give 2*10.50 + 1*4.00 = 25.00.
            string sSql = " SELECT  sum(quantidade * preco_venda) AS sub_total" +
                " FROM conta_mesa_itens (NOLOCK)" +
                " WHERE conta_mesa_id = @conta_mesa_id  " ;

            
          

            // Stays empty only if the reader reports no rows, which the single aggregate row
            // normally rules out.
            ArrayList lstTotais = new ArrayList();

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSql;

                    cmd.Parameters.Add("@conta_mesa_id", SqlDbType.Int).Value = IdContaMesa;

                    if (Tran != null)
                        cmd.Transaction = Tran;

                    using (SqlDataReader rdr = cmd.ExecuteReader())
                        if (rdr.HasRows)
                        {
                            rdr.Read();
                            // A NULL sum for an account with no items is stored as 0m, so the list
                            // holds 0 rather than nothing.
                            lstTotais.Add(rdr.IsDBNull(0) ? 0m : rdr.GetDecimal(0));
                        }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lstTotais;
        }


        /// <summary>
        /// Changes only the table name and seller of the row matching model.conta_mesa_id; no other
        /// column in the UPDATE text is touched and no transaction is attached.
        /// </summary>
        public void AtualizarRegistro(ContaMesa model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // If conta_mesa_id matches no row the statement affects zero rows and nothing
                    // signals it.
                    cmd.CommandText =
                    " UPDATE conta_mesa " +
                    "  SET   nome_mesa = @nome_mesa," +
                    "      vendedor_id = @vendedor_id " +
                    "    WHERE conta_mesa_id = @conta_mesa_id"
                    ;
                    cmd.Parameters.Add("@nome_mesa", SqlDbType.NVarChar).Value = model.nome_mesa;
                    if (model.data_movimento != null)
                    { cmd.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = model.data_movimento; }
                    else
                    { cmd.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = System.DBNull.Value; }
                    cmd.Parameters.Add("@vendedor_id", SqlDbType.Int).Value = model.vendedor_id;
                    cmd.Parameters.Add("@guia_id", SqlDbType.Int).Value = model.guia_id;
                    cmd.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    cmd.Parameters.Add("@turno_id", SqlDbType.Int).Value = model.turno_id;
                    cmd.Parameters.Add("@conta_mesa_id", SqlDbType.Int).Value = model.conta_mesa_id;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;


                    cmd.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Sets conta_mesa.conta_mesa_status for one account; the joined mesa.status_mesa column is
        /// not touched here.
        /// </summary>
        public void AtualizaStatusMesa(int IdMesaConta, string StatusMesa, SqlTransaction Tran )
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText =
                    " UPDATE conta_mesa " +
                    "  SET  conta_mesa_status = @conta_mesa_status" +
                    "   WHERE conta_mesa_id = @conta_mesa_id"
                    ;
                    cmd.Parameters.Add("@conta_mesa_status", SqlDbType.NVarChar).Value = StatusMesa;
                    cmd.Parameters.Add("@conta_mesa_id", SqlDbType.Int).Value = IdMesaConta;

                    if (Tran != null)
                        cmd.Transaction = Tran;


                    cmd.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



        /// <summary>
        /// Returns true when at least one row with model's conta_mesa_id was deleted, false when
        /// none matched.
        /// </summary>
        public bool ExcluirRegistro(ContaMesa model , SqlTransaction Tran)
        {
            bool result = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM conta_mesa  " +
                     "WHERE conta_mesa_id=@conta_mesa_id";
                    cmd.Parameters.Add("@conta_mesa_id", SqlDbType.Int).Value = model.conta_mesa_id;

                    if (Tran != null)
                        cmd.Transaction = Tran;

                    // ExecuteNonQuery returns the affected row count, so a missing id gives 0 and
                    // result stays false.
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

        /// <summary>
        /// Deletes every account with this table name, whatever its status, and returns true if any
        /// row went.
        /// </summary>
        public bool ExcluirMesa(String NomeMesa, SqlTransaction Tran)
        {
            bool result = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM conta_mesa  " +
                     "WHERE nome_mesa=@nome_mesa";
                    cmd.Parameters.Add("@nome_mesa", SqlDbType.NVarChar).Value = NomeMesa;

                    if (Tran != null)
                        cmd.Transaction = Tran;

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

        /// <summary>
        /// Keys[0] must be an int-compatible id; an empty Keys array throws
        /// IndexOutOfRangeException before the query runs.
        /// </summary>
        public ContaMesa LocalizarRegistroContaMesaId(params object[] Keys)
        {


            ContaMesa model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao +
                        " WHERE  C.conta_mesa_id=@Id";
                    // The value is boxed object, so its type is converted only when the command
                    // executes.
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    // Returns null when no row matches; when one does, only the first row is read.
                    using (SqlDataReader rdr = cmd.ExecuteReader())
                        if (rdr.HasRows)
                        {
                            model = new ContaMesa();
                            rdr.Read();

                            // Columns read with GetString or GetInt32 and no IsDBNull check, such
                            // as nome_mesa, seller name, guia_id and status_mesa, throw on NULL,
                            // so those columns must always be filled.
                            model.conta_mesa_id = rdr.GetInt32(0);
                            model.nome_mesa = rdr.GetString(1);
                            model.data_movimento = rdr.IsDBNull(2) ? null : (DateTime?)rdr.GetDateTime(2);
                            model.vendedor_id = rdr.GetInt32(3);
                            model.nome_vendedor = rdr.GetString(4);
                            model.guia_id = rdr.GetInt32(5);
                            model.pessoa_id = rdr.GetInt32(6);
                            model.turno_id = rdr.GetInt32(7);
                            // Nullable money and id columns fall back to 0, so a stored NULL and a
                            // stored zero look the same on the model.
                            model.subtotal = rdr.IsDBNull(8) ? 0 : rdr.GetDecimal(8);
                            model.valor_taxa_servico = rdr.IsDBNull(9) ? 0 : rdr.GetDecimal(9);
                            // Couvert and valor_total are read without a null check and throw if
                            // the database holds NULL there.
                            model.valor_couvert = rdr.GetDecimal(10);
                            model.valor_desconto = rdr.IsDBNull(11) ? 0 : rdr.GetDecimal(11);
                            model.valor_gorjeta = rdr.IsDBNull(12) ? 0 : rdr.GetDecimal(12);
                            model.valor_total = rdr.GetDecimal(13);
                            model.conta_mesa_status = rdr.GetString(14);
                            model.nf_saida_id = rdr.IsDBNull(15) ? 0 : rdr.GetInt32(15);
                            model.data_cadastro = rdr.IsDBNull(16) ? null : (DateTime?)rdr.GetDateTime(16);
                            model.usuario_cadastro_id = rdr.IsDBNull(17) ? 0 : rdr.GetInt32(17);
                            model.data_ultima_alteracao = rdr.IsDBNull(18) ? null : (DateTime?)rdr.GetDateTime(18);
                            model.usuario_alteracao_id = rdr.IsDBNull(19) ? 0 : rdr.GetInt32(19);
                            model.status_mesa = rdr.GetString(20);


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
        /// Finds the account of a table name that has conta_mesa_status 'N', the same filter
        /// LocalizarContaMesaDestino applies.
        /// </summary>
        public ContaMesa LocalizarRegistro(params object[] Keys)
        {

            ContaMesa model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // If several rows match, the one returned is whichever the server yields
                    // first, since the query has no ORDER BY.
                    cmd.CommandText = sSqlPadrao +
                        " WHERE   C.nome_mesa=@Id AND   C.conta_mesa_status = 'N' ";
                    cmd.Parameters.Add("@Id", SqlDbType.NVarChar).Value = Keys[0];

                    using (SqlDataReader rdr = cmd.ExecuteReader())
                      if (rdr.HasRows)
                        {
                            model = new ContaMesa();
                            rdr.Read();

                            model.conta_mesa_id = rdr.GetInt32(0);
                            model.nome_mesa = rdr.GetString(1);
                            model.data_movimento = rdr.IsDBNull(2) ? null : (DateTime?)rdr.GetDateTime(2);
                            model.vendedor_id = rdr.GetInt32(3);
                            model.nome_vendedor = rdr.GetString(4);
                            model.guia_id = rdr.GetInt32(5);
                            model.pessoa_id = rdr.GetInt32(6);
                            model.turno_id = rdr.GetInt32(7);
                            model.subtotal = rdr.IsDBNull(8) ? 0 : rdr.GetDecimal(8);
                            model.valor_taxa_servico = rdr.IsDBNull(9) ? 0 : rdr.GetDecimal(9);
                            model.valor_couvert = rdr.GetDecimal(10);
                            model.valor_desconto = rdr.IsDBNull(11) ? 0 : rdr.GetDecimal(11);
                            model.valor_gorjeta = rdr.IsDBNull(12) ? 0 : rdr.GetDecimal(12);
                            model.valor_total = rdr.GetDecimal(13);
                            model.conta_mesa_status = rdr.GetString(14);
                            model.nf_saida_id = rdr.IsDBNull(15) ? 0 : rdr.GetInt32(15);
                            model.data_cadastro = rdr.IsDBNull(16) ? null : (DateTime?)rdr.GetDateTime(16);
                            model.usuario_cadastro_id = rdr.IsDBNull(17) ? 0 : rdr.GetInt32(17);
                            model.data_ultima_alteracao = rdr.IsDBNull(18) ? null : (DateTime?)rdr.GetDateTime(18);
                            model.usuario_alteracao_id = rdr.IsDBNull(19) ? 0 : rdr.GetInt32(19);
                            model.status_mesa = rdr.GetString(20);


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
        /// Looks up the target table's account by name with status 'N'; null means that table has
        /// no such account.
        /// </summary>
        public ContaMesa LocalizarContaMesaDestino(string NomeMesa)
        {

            ContaMesa model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // No transaction is attached here, so this must not run while the connection
                    // has a pending local transaction.
                    cmd.CommandText = sSqlPadrao +
                        " WHERE  C.nome_mesa=@nome_mesa  AND   C.conta_mesa_status = 'N' ";
                    cmd.Parameters.Add("@nome_mesa", SqlDbType.NVarChar).Value = NomeMesa;

                    using (SqlDataReader rdr = cmd.ExecuteReader())
                        if (rdr.HasRows)
                        {
                            model = new ContaMesa();
                            rdr.Read();

                            model.conta_mesa_id = rdr.GetInt32(0);
                            model.nome_mesa = rdr.GetString(1);
                            model.data_movimento = rdr.IsDBNull(2) ? null : (DateTime?)rdr.GetDateTime(2);
                            model.vendedor_id = rdr.GetInt32(3);
                            model.nome_vendedor = rdr.GetString(4);
                            model.guia_id = rdr.GetInt32(5);
                            model.pessoa_id = rdr.GetInt32(6);
                            model.turno_id = rdr.GetInt32(7);
                            model.subtotal = rdr.IsDBNull(8) ? 0 : rdr.GetDecimal(8);
                            model.valor_taxa_servico = rdr.IsDBNull(9) ? 0 : rdr.GetDecimal(9);
                            model.valor_couvert = rdr.GetDecimal(10);
                            model.valor_desconto = rdr.IsDBNull(11) ? 0 : rdr.GetDecimal(11);
                            model.valor_gorjeta = rdr.IsDBNull(12) ? 0 : rdr.GetDecimal(12);
                            model.valor_total = rdr.GetDecimal(13);
                            model.conta_mesa_status = rdr.GetString(14);
                            model.nf_saida_id = rdr.IsDBNull(15) ? 0 : rdr.GetInt32(15);
                            model.data_cadastro = rdr.IsDBNull(16) ? null : (DateTime?)rdr.GetDateTime(16);
                            model.usuario_cadastro_id = rdr.IsDBNull(17) ? 0 : rdr.GetInt32(17);
                            model.data_ultima_alteracao = rdr.IsDBNull(18) ? null : (DateTime?)rdr.GetDateTime(18);
                            model.usuario_alteracao_id = rdr.IsDBNull(19) ? 0 : rdr.GetInt32(19);
                            model.status_mesa = rdr.GetString(20);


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
        /// Runs the given SQL text as is and returns all its rows in a new DataTable.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {

            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlConsulta;
                {
                    try
                    {
                        SqlDataAdapter da = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        // Fill opens the connection if it is closed and closes it again
                        // afterwards, so this method works on a closed connection, unlike the
                        // others.
                        da.Fill(dt);
                        return dt;
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                };

            }

        }





        /// <summary>
        /// An iterator: no SQL runs until the result is first enumerated, and the command and
        /// reader stay open until enumeration ends or the enumerator is disposed.
        /// </summary>
        public IEnumerable<ContaMesa> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // A null cWHERE also reaches the else branch, where concatenating null leaves
                // sSqlPadrao unchanged.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao ;
                }
                else
                {
                    // The text is appended directly, so it must start with a space and its own
                    // WHERE or ORDER BY, for example " WHERE C.conta_mesa_status = 'N'".
                    command.CommandText = sSqlPadrao +   cWHERE;
                }
             

                // While this reader is open, other commands on the same connection fail unless the
                // connection allows multiple active result sets.
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        // Each row becomes a new ContaMesa yielded one at a time, using the same
                        // ordinals and null rules as the single-row lookups.
                        yield return new ContaMesa
                        {

                            conta_mesa_id = reader.GetInt32(0),
                            nome_mesa = reader.GetString(1),
                            data_movimento = reader.IsDBNull(2) ? null : (DateTime?)reader.GetDateTime(2),
                            vendedor_id = reader.GetInt32(3),
                            nome_vendedor = reader.GetString(4),
                            guia_id = reader.GetInt32(5),
                            pessoa_id = reader.GetInt32(6),
                            turno_id = reader.GetInt32(7),
                            subtotal = reader.IsDBNull(8) ? 0 : reader.GetDecimal(8),
                            valor_taxa_servico = reader.IsDBNull(9) ? 0 : reader.GetDecimal(9),
                            valor_couvert = reader.GetDecimal(10),
                            valor_desconto = reader.IsDBNull(11) ? 0 : reader.GetDecimal(11),
                            valor_gorjeta = reader.IsDBNull(12) ? 0 : reader.GetDecimal(12),
                            valor_total = reader.GetDecimal(13),
                            conta_mesa_status = reader.GetString(14),
                            nf_saida_id = reader.IsDBNull(15) ? 0 : reader.GetInt32(15),
                            data_cadastro = reader.IsDBNull(16) ? null : (DateTime?)reader.GetDateTime(16),
                            usuario_cadastro_id = reader.IsDBNull(17) ? 0 : reader.GetInt32(17),
                            data_ultima_alteracao = reader.IsDBNull(18) ? null : (DateTime?)reader.GetDateTime(18),
                            usuario_alteracao_id = reader.IsDBNull(19) ? 0 : reader.GetInt32(19),
                            status_mesa = reader.GetString(20),


                        };
                    }
            }
        }
    }
}
