/*
 * Manages a person's bank details in pessoa_dado_bancario through a SqlConnection supplied by the
 * caller. Only the insert can join a caller's transaction. Lookups share a base SELECT joined to
 * the banco table, so each result carries the bank name. getDataTable returns all accounts of one
 * person as a DataTable for display or binding.
 */
using DB;
using POJOS;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class PessoaDadoBancarioDAO
    {
        private SqlConnection _connection;
        /// <summary>
        /// Base query with column order 0 id, 1 pessoa_id, 2 banco_id, 3 nome_banco, 4
        /// conta_bancaria, 5 agencia. The trailing space lets a WHERE clause follow directly. The
        /// inner join hides any row whose banco_id has no bank.
        /// </summary>
        private  string SqlPadrao = "SELECT P.pessoa_dado_bancario_id,          P.pessoa_id,                        P.banco_id,                  \t   B.nome_banco ,                       P.conta_bancaria ,                  P.agencia                      FROM pessoa_dado_bancario P(NOLOCK) INNER JOIN banco B(NOLOCK) ON(B.banco_id = P.banco_id) ";

        public PessoaDadoBancarioDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one account and stores the new key in model.pessoa_dado_bancario_id. Tran, when
        /// non-null, enlists the command in the caller's transaction.
        /// </summary>
        public PessoaDadoBancario InserirRegistro(PessoaDadoBancario model, SqlTransaction Tran)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // The SELECT after the insert returns the new identity as an int in the first
                    // column of the first row. ExecuteScalar picks that value up, so no output
                    // parameter is needed.
                    command.CommandText = " INSERT INTO pessoa_dado_bancario " +
                        "   (pessoa_id, " +
                        "     banco_id, " +
                        "     conta_bancaria, " +
                        "     agencia)" +
                        "  VALUES " +
                        "   (@pessoa_id, " +
                        "  @banco_id, " +
                        "  @conta_bancaria, " +
                        "  @agencia); " +
                        " SELECT CAST(SCOPE_IDENTITY() AS INT) ";


                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@banco_id", SqlDbType.Int).Value = model.banco_id;
                    command.Parameters.Add("@conta_bancaria", SqlDbType.NVarChar).Value = model.conta_bancaria;
                    command.Parameters.Add("@agencia", SqlDbType.NVarChar).Value = model.agencia;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    model.pessoa_dado_bancario_id = Convert.ToInt32(command.ExecuteScalar());

                }
            }
            catch (Exception ex)
            {

                throw ex;
            }


            return model;
        }
        /// <summary>
        /// Rewrites person, bank, branch and account number of the row with this id. It takes no
        /// transaction, so it cannot run while a transaction is pending on this connection.
        /// </summary>
        public void AtualizarRegistro(PessoaDadoBancario model)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "UPDATE pessoa_dado_bancario " +
                        "SET pessoa_id = @pessoa_id, " +
                        "banco_id = @banco_id  , " +
                        "             agencia = @agencia  , " +
                        "             conta_bancaria = @conta_bancaria   " +
                        "              WHERE pessoa_dado_bancario_id = @pessoa_dado_bancario_id";
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@banco_id", SqlDbType.Int).Value = model.banco_id;
                    command.Parameters.Add("@conta_bancaria", SqlDbType.NVarChar).Value = model.conta_bancaria;
                    command.Parameters.Add("@agencia", SqlDbType.NVarChar).Value = model.agencia;
                    command.Parameters.Add("@pessoa_dado_bancario_id", SqlDbType.Int).Value = model.pessoa_dado_bancario_id;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
        /// <summary>
        /// Deletes one account by its id and returns true only when a row was removed.
        /// </summary>
        public bool ExcluirRegistro(PessoaDadoBancario model)
        {
            bool retorno = false;
            try
            {

                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM pessoa_dado_bancario WHERE pessoa_dado_bancario_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.pessoa_dado_bancario_id;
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
        /// Finds one account by id from Keys[0] and returns null when no row matches. An empty Keys
        /// array throws IndexOutOfRangeException.
        /// </summary>
        public PessoaDadoBancario LocalizarRegistro(params object[] Keys)
        {
            PessoaDadoBancario model = null;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = SqlPadrao + "  WHERE P.pessoa_dado_bancario_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new PessoaDadoBancario();
                            reader.Read();
                            model.pessoa_dado_bancario_id = reader.GetInt32(0);
                            model.pessoa_id = reader.GetInt32(1);
                            model.banco_id = reader.GetInt32(2);
                            // Columns 3 to 5 are read with no NULL check, so this lookup expects
                            // bank name, account and branch to be non-NULL. GetString throws on a
                            // NULL value.
                            model.nome_banco =reader.GetString(3);
                            model.conta_bancaria = reader.GetString(4);
                            model.agencia = reader.GetString(5);


                        };
                    };

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Returns every account of one person, with bank names, in a new DataTable. A person with
        /// no accounts yields a table with no rows.
        /// </summary>
        public DataTable getDataTable(int IdPessoa)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = SqlPadrao + " WHERE P.pessoa_id=@Id";
                command.Parameters.Add("@Id", SqlDbType.Int).Value = IdPessoa;
                try
                {
                    // SqlDataAdapter.Fill opens the connection if it is closed and closes it again
                    // afterwards. If the connection was already open, Fill leaves it open.
                    SqlDataAdapter d = new SqlDataAdapter(command);
                    DataTable tb = new DataTable();
                    d.Fill(tb);
                    return tb;
                }
                catch (Exception ex)
                {

                    throw ex;
                }
            }
        }
    }
}
