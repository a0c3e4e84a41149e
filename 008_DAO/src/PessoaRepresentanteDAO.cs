/*
 * Reads and writes pessoa_representante rows, each holding a name, phone and e-mail tied to a
 * pessoa_id, through a connection supplied by the caller. Every method creates and disposes its
 * own command on that shared connection, and only InserirRegistro can join a caller's transaction.
 * The lookups reuse the SELECT in SqlPadrao, whose column order matches the ordinal reads in
 * LocalizarRegistro.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class PessoaRepresentanteDAO
    {
        private SqlConnection _connection;


        /// <summary>
        /// Base SELECT; the trailing space lets a WHERE be appended. Changing its column order
        /// would misalign the GetInt32 and GetString ordinals in LocalizarRegistro.
        /// </summary>
        private string SqlPadrao = "SELECT pessoa_representante_id, " +
        "        pessoa_id, " +
        "         nome_representante, " +
        "          telefone_representante, " +
        "          email_representante " +
        "     FROM pessoa_representante (NOLOCK) ";


        public PessoaRepresentanteDAO(SqlConnection connection)
        {
            _connection = connection;
        }



        /// <summary>
        /// Inserts a representative without reading back the generated id, so the returned model
        /// keeps whatever pessoa_representante_id it already held.
        /// </summary>
        public PessoaRepresentante InserirRegistro(PessoaRepresentante model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = " INSERT INTO pessoa_representante " +
                     "   (pessoa_id, " +
                    "     nome_representante, " +
                     "    telefone_representante, " +
                     "    email_representante) " +
                     " VALUES " +
                     "         ( @pessoa_id, " +
                     "     @nome_representante, " +
                     "   @telefone_representante, " +
                    "    @email_representante) ";


                    Command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    Command.Parameters.Add("@nome_representante", SqlDbType.NVarChar).Value = model.nome_representante;
                    Command.Parameters.Add("@telefone_representante", SqlDbType.NVarChar).Value = model.telefone_representante;
                    Command.Parameters.Add("@email_representante", SqlDbType.NVarChar).Value = model.email_representante;

                    // The command must join Tran when the connection has an active transaction; a
                    // null Tran works only when none is open.
                    if (Tran != null)
                    {
                        Command.Transaction = Tran;
                    }
                    Command.ExecuteNonQuery();
                }

            }
            catch (Exception E)
            {
                throw E;
            }

            return model;

        }

        /// <summary>
        /// Updates all four data columns of the row found by pessoa_representante_id. No
        /// transaction is attached, so it cannot run while one is open on the connection.
        /// </summary>
        public void AtualizarRegistro(PessoaRepresentante model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "UPDATE pessoa_representante " +
                       " SET pessoa_id = @pessoa_id, " +
                        " nome_representante = @nome_representante  , " +
                       "            telefone_representante = @telefone_representante , " +
                        "           email_representante = @email_representante " +
                       "       WHERE pessoa_representante_id = @pessoa_representante_id";

                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@nome_representante", SqlDbType.NVarChar).Value = model.nome_representante;
                    command.Parameters.Add("@telefone_representante", SqlDbType.NVarChar).Value = model.telefone_representante;
                    command.Parameters.Add("@email_representante", SqlDbType.NVarChar).Value = model.email_representante;
                    command.Parameters.Add("@pessoa_representante_id", SqlDbType.Int).Value = model.pessoa_representante_id;


                    command.ExecuteNonQuery();

                }
            }
            catch (Exception E)
            {
                throw E;
            }

        }

        /// <summary>
        /// Deletes by pessoa_representante_id and returns true only when that id matched a row.
        /// </summary>
        public bool ExcluirRegistro(PessoaRepresentante model)
        {
            bool bRetorno = false;

            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = "DELETE FROM pessoa_representante" +
                               " WHERE pessoa_representante_id=@Id";
                    Command.Parameters.Add("@Id", SqlDbType.Int).Value = model.pessoa_representante_id;

                    if (Command.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }

                }
            }
            catch (Exception E)
            {
                throw E;
            }

            return bRetorno;
        }

        /// <summary>
        /// Looks up by the first key only, sent as an Int, and ignores any further keys. A call
        /// with no keys throws on Keys[0], and an id with no row returns null.
        /// </summary>
        public PessoaRepresentante LocalizarRegistro(params object[] Keys)
        {
            PessoaRepresentante oRetorno = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = SqlPadrao + "  WHERE pessoa_representante_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // Nullable text columns become empty strings, so a found record never
                        // holds null text. Both ids are read without a null check.
                        if (reader.HasRows)
                        {
                            oRetorno = new PessoaRepresentante();

                            reader.Read();
                            oRetorno.pessoa_representante_id = reader.GetInt32(0);
                            oRetorno.pessoa_id = reader.GetInt32(1);
                            oRetorno.nome_representante = !reader.IsDBNull(2) ? reader.GetString(2) : "";
                            oRetorno.telefone_representante = !reader.IsDBNull(3) ? reader.GetString(3) : "";
                            oRetorno.email_representante = !reader.IsDBNull(4) ? reader.GetString(4) : "";

                        }
                    }
                }
            }
            catch (Exception E)
            {
                throw E;
            }

            return oRetorno;
        }

        /// <summary>
        /// Returns every representative of one person in a new DataTable; the query has no ORDER
        /// BY, so row order is not fixed.
        /// </summary>
        public DataTable getDataTable(int IdPessoa)
        {
            using (SqlCommand Command = _connection.CreateCommand())
            {
                Command.CommandType = CommandType.Text;

                Command.CommandText = SqlPadrao + " WHERE pessoa_id=@Id";

                Command.Parameters.Add("@Id", SqlDbType.Int).Value = IdPessoa;

                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(Command);

                    DataTable Dt = new DataTable();

                    da.Fill(Dt);

                    return Dt;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
        }

    }
}
