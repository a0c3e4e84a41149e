using POJOS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    /// <summary>
    /// Database errors propagate as exceptions from every method except
    /// AtualizaClubeDescontoStatusSincronizacao. Single-row lookups return null when nothing
    /// matches.
    /// </summary>
    public class LoginDAO
    {
        /// <summary>
        /// Set once by the constructor and never opened, closed or disposed here; the caller owns
        /// its lifetime.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Static, so a single list is shared by every instance and every caller in the process
        /// rather than held per object.
        /// </summary>
        public static ArrayList PermissoesUsuario { get; set; }

        private string sSqlPadrao
        {
            get
            {
                return " SELECT login_id ,  pessoa_id,  nome_login,  supervisor,  operador,  administrador ,  grupo_usuario_retaguarda_id ,   grupo_usuario_nfce_id         ,  senha ,  inativo,  grupo_usuario_pdv_id ,  grupo_usuario_restaurante_id  FROM login (NOLOCK) ";
            }
        }

        /// <summary>
        /// Only stores the connection; it must already be open before any instance method other
        /// than getDataTable is called.
        /// </summary>
        public LoginDAO(SqlConnection connection)
        {
            _connection = connection;
        }


        public Login InserirRegistro(Login model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // Wrapping the INSERT between ON and OFF lets an explicit value go into the
                    // identity column login_id. Turning it OFF in the same batch matters because
                    // SQL Server allows IDENTITY_INSERT ON for only one table per session at a
                    // time.
                    String cSQLCreateId = "SET IDENTITY_INSERT[dbo].[login] ON ";

                    String cSQLCreateId1 = "SET IDENTITY_INSERT[dbo].[login] OFF ";

                    String campoCreateId = "";

                    String CampoValoresCreateId = "";

                    // The login_id column and the @id value are added to the INSERT when
                    // DesativarAutoIncrementoPM is true or when SetarConexao is "2". Otherwise the
                    // column is left out and the database generates it.
                    if (DB.ConexaoSql.DesativarAutoIncrementoPM || DB.ConexaoSql.SetarConexao == "2")
                    {
                        campoCreateId = " login_id , ";

                        CampoValoresCreateId = "@id , ";
                    }

                    string sql = "INSERT INTO login(" + campoCreateId + " pessoa_id,nome_login,senha,grupo_usuario_retaguarda_id, grupo_usuario_nfce_id, supervisor,operador,administrador , inativo, grupo_usuario_pdv_id, grupo_usuario_restaurante_id )  VALUES(" + CampoValoresCreateId + " @pessoa_id,@nome_login,@senha_login,@grupo_usuario_retaguarda_id, @grupo_usuario_nfce_id, @supervisor,@operador,@administrador , @inativo, @grupo_usuario_pdv_id, @grupo_usuario_restaurante_id); ";

                    // Four outcomes. Mode "1" with the flag off appends SET @id =
                    // SCOPE_IDENTITY(), so the generated id comes back through @id. Mode "1" or
                    // any other mode with the flag on inserts model.login_id explicitly inside
                    // IDENTITY_INSERT ON/OFF. Any other mode with the flag off runs the INSERT
                    // alone; for "2" that INSERT still carries the explicit login_id column.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            command.CommandText = cSQLCreateId + sql + cSQLCreateId1;
                        }
                        else
                        {
                            // SCOPE_IDENTITY() returns the identity generated in the current scope
                            // only, so identities created by triggers fired by this insert are not
                            // picked up.
                            command.CommandText = sql + " SET @id = SCOPE_IDENTITY()";
                        }
                    }
                    else
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            command.CommandText = cSQLCreateId + sql + cSQLCreateId1;
                        }
                        else
                        {
                            command.CommandText = sql;
                        }
                    }


                    // SqlClient binds parameters by name, so the order of these Add calls does not
                    // have to follow the column order of the INSERT text.
                    command.Parameters.Add("@inativo", SqlDbType.NVarChar).Value = model.inativo;
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@nome_login", SqlDbType.NVarChar).Value = model.nome_login;
                    command.Parameters.Add("@senha_login", SqlDbType.NVarChar).Value = model.senha_login;
                    command.Parameters.Add("@grupo_usuario_retaguarda_id", SqlDbType.Int).Value = model.grupo_usuario_retaguarda_id;
                    command.Parameters.Add("@grupo_usuario_nfce_id", SqlDbType.Int).Value = model.grupo_usuario_nfce_id;
                    command.Parameters.Add("@grupo_usuario_pdv_id", SqlDbType.Int).Value = model.grupo_usuario_pdv_id;
                    command.Parameters.Add("@grupo_usuario_restaurante_id", SqlDbType.Int).Value = model.grupo_usuario_restaurante_id;
                    command.Parameters.Add("@supervisor", SqlDbType.NVarChar).Value = model.supervisor;
                    command.Parameters.Add("@operador", SqlDbType.NVarChar).Value = model.operador;
                    command.Parameters.Add("@administrador", SqlDbType.NVarChar).Value = model.administrador;

                    // In mode "1" @id must be InputOutput so that the value assigned by SET @id =
                    // SCOPE_IDENTITY() flows back after execution. In other modes it is input
                    // only, and the value read back is the one taken from model.login_id.
                    // AddWithValue infers the SQL type from the int property.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        command.Parameters.AddWithValue("@id", model.login_id).Direction = ParameterDirection.InputOutput;
                    }
                    else
                    {
                        command.Parameters.Add("@id", SqlDbType.Int).Value = model.login_id;
                    }


                    // Needed when a local transaction is pending on _connection, because SqlClient
                    // refuses to execute a command on that connection whose Transaction is not
                    // set.
                    if (Tran != null)
                        command.Transaction = Tran;

                    command.ExecuteNonQuery();

                    // Example: in mode "1" with the flag off, if the database generates 42, @id
                    // holds 42 and model.login_id becomes 42. On every other path model.login_id
                    // keeps its incoming value.
                    model.login_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Overwrites all columns except senha in the row whose login_id equals model.login_id, so
        /// the stored password is left untouched. If no row matches, nothing changes and no error
        /// is raised. Tran follows the same rule as in InserirRegistro.
        /// </summary>
        public void AtualizarRegistro(Login model, SqlTransaction Tran)
        {

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE login "
                                         + "      SET pessoa_id = @pessoa_id, "
                                         + "          nome_login = @nome_login, "
                                         + "          grupo_usuario_retaguarda_id = @grupo_usuario_retaguarda_id, "
                                         + "          grupo_usuario_nfce_id = @grupo_usuario_nfce_id, "
                                         + "          grupo_usuario_pdv_id = @grupo_usuario_pdv_id, "
                                         + "          grupo_usuario_restaurante_id = @grupo_usuario_restaurante_id, "
                                         + "          supervisor = @supervisor, "
                                         + "          operador = @operador, "
                                         + "          inativo = @inativo, "
                                         + "          administrador = @administrador "
                                         + "  WHERE login_id = @login_id";

                    command.Parameters.Add("@grupo_usuario_pdv_id", SqlDbType.Int).Value = model.grupo_usuario_pdv_id;
                    command.Parameters.Add("@inativo", SqlDbType.NVarChar).Value = model.inativo;
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@nome_login", SqlDbType.NVarChar).Value = model.nome_login;
                    command.Parameters.Add("@grupo_usuario_retaguarda_id", SqlDbType.Int).Value = model.grupo_usuario_retaguarda_id;
                    command.Parameters.Add("@grupo_usuario_nfce_id", SqlDbType.Int).Value = model.grupo_usuario_nfce_id;
                    command.Parameters.Add("@grupo_usuario_restaurante_id", SqlDbType.Int).Value = model.grupo_usuario_restaurante_id;
                    command.Parameters.Add("@supervisor", SqlDbType.NVarChar).Value = model.supervisor;
                    command.Parameters.Add("@operador", SqlDbType.NVarChar).Value = model.operador;
                    command.Parameters.Add("@administrador", SqlDbType.NVarChar).Value = model.administrador;
                    command.Parameters.Add("@login_id", SqlDbType.Int).Value = model.login_id;

                    if (Tran != null)
                        command.Transaction = Tran;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {

                throw e;
            }

        }

        /// <summary>
        /// Differs from AtualizarRegistro only in the columns written. It also sets senha from
        /// model.senha_login but leaves grupo_usuario_restaurante_id as stored. The key, the
        /// transaction handling and the behaviour when no row matches are the same.
        /// </summary>
        public void AtualizarRegistro_LocalDB(Login model, SqlTransaction Tran)
        {

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE login "
                                         + "      SET pessoa_id = @pessoa_id, "
                                         + "          nome_login = @nome_login, "
                                         + "          senha = @senha_login, "
                                         + "          grupo_usuario_retaguarda_id = @grupo_usuario_retaguarda_id, "
                                         + "          grupo_usuario_nfce_id = @grupo_usuario_nfce_id, "
                                         + "          grupo_usuario_pdv_id = @grupo_usuario_pdv_id, "
                                         + "          supervisor = @supervisor, "
                                         + "          operador = @operador, "
                                         + "          inativo = @inativo, "
                                         + "          administrador = @administrador "
                                         + "  WHERE login_id = @login_id";

                    command.Parameters.Add("@grupo_usuario_pdv_id", SqlDbType.Int).Value = model.grupo_usuario_pdv_id;
                    command.Parameters.Add("@inativo", SqlDbType.NVarChar).Value = model.inativo;
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@nome_login", SqlDbType.NVarChar).Value = model.nome_login;
                    command.Parameters.Add("@senha_login", SqlDbType.NVarChar).Value = model.senha_login;
                    command.Parameters.Add("@grupo_usuario_retaguarda_id", SqlDbType.Int).Value = model.grupo_usuario_retaguarda_id;
                    command.Parameters.Add("@grupo_usuario_nfce_id", SqlDbType.Int).Value = model.grupo_usuario_nfce_id;                    
                    command.Parameters.Add("@supervisor", SqlDbType.NVarChar).Value = model.supervisor;
                    command.Parameters.Add("@operador", SqlDbType.NVarChar).Value = model.operador;
                    command.Parameters.Add("@administrador", SqlDbType.NVarChar).Value = model.administrador;
                    command.Parameters.Add("@login_id", SqlDbType.Int).Value = model.login_id;


                    if (Tran != null)
                        command.Transaction = Tran;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {

                throw e;
            }

        }

        /// <summary>
        /// Sets only senha for the row matching model.login_id. No transaction is attached, so
        /// calling it while a local transaction is pending on _connection makes SqlClient throw
        /// InvalidOperationException.
        /// </summary>
        public void AlteraSenhaPessoa(Login model)
        {

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE login "
                                         + "      SET "
                                         + "          senha = @senha_login "
                                         + "  WHERE login_id = @login_id";


                    command.Parameters.Add("@senha_login", SqlDbType.NVarChar).Value = model.senha_login;
                    command.Parameters.Add("@login_id", SqlDbType.Int).Value = model.login_id;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {

                throw e;
            }

        }

        /// <summary>
        /// Matches on nome_login instead of login_id, so every row sharing that name receives the
        /// new senha. A name with no matching row changes nothing.
        /// </summary>
        public void AlteraSenhaPessoaNome(Login model)
        {

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE login "
                                         + "      SET "
                                         + "          senha = @senha_login "
                                         + "  WHERE nome_login = @nome_login";


                    command.Parameters.Add("@senha_login", SqlDbType.NVarChar).Value = model.senha_login;
                    command.Parameters.Add("@nome_login", SqlDbType.NVarChar).Value = model.nome_login;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {

                throw e;
            }

        }

        /// <summary>
        /// Has no WHERE clause, so it overwrites senha in every row of login with the same fixed
        /// literal. The literal is stored exactly as written, with no transformation applied here.
        /// </summary>
        public void AtualizaSenhaLogin()
        {

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE login "
                                         + "      SET "
                                         + "  senha = 'A6p/mwak7ks=' ";


                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {

                throw e;
            }

        }

        /// <summary>
        /// Same statement, parameters and transaction behaviour as AlteraSenhaPessoa: it sets senha
        /// for the row with model.login_id.
        /// </summary>
        public void AlteraSenha(Login model)
        {

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE login "
                                         + "      SET "
                                         + "          senha = @senha_login "
                                         + "  WHERE login_id = @login_id";


                    command.Parameters.Add("@senha_login", SqlDbType.NVarChar).Value = model.senha_login;
                    command.Parameters.Add("@login_id", SqlDbType.Int).Value = model.login_id;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {

                throw e;
            }

        }

        /// <summary>
        /// Returns true when the DELETE removed at least one row and false when no row had
        /// model.login_id. Errors raised by the database come out as exceptions, not as false.
        /// </summary>
        public bool ExcluirRegistro(Login model)
        {
            bool resp = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM login WHERE login_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.login_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        resp = true;
                    }
                }

            }
            catch (Exception e)
            {

                throw e;
            }

            return resp;
        }

        /// <summary>
        /// The filter is on pessoa_id, so IdLogin is compared with the person id, not the login id.
        /// Only columns 0 through 9 are read, so grupo_usuario_pdv_id and
        /// grupo_usuario_restaurante_id keep the defaults of a new Login. Returns null when no row
        /// matches. When a person has several logins, only the first row read is used.
        /// </summary>
        public Login LocalizarLoginClonado(int IdLogin)
        {
            Login model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = sSqlPadrao
                        + " WHERE pessoa_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = IdLogin;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // HasRows is checked before Read so that an empty result yields null
                        // instead of an empty Login. The single Read then positions on the first
                        // row only.
                        if (reader.HasRows)
                        {
                            model = new Login();
                            reader.Read();
                            model.login_id = reader.GetInt32(0);
                            model.pessoa_id = reader.GetInt32(1);
                            // GetString throws SqlNullValueException on NULL, so this mapping
                            // requires columns 2 to 5, 8 and 9 to hold values. Only the group id
                            // columns tolerate NULL, which becomes 0.
                            model.nome_login = reader.GetString(2);
                            model.supervisor = reader.GetString(3);
                            model.operador = reader.GetString(4);
                            model.administrador = reader.GetString(5);
                            model.grupo_usuario_retaguarda_id = (!reader.IsDBNull(6)) ? reader.GetInt32(6) : 0;
                            model.grupo_usuario_nfce_id = (!reader.IsDBNull(7)) ? reader.GetInt32(7) : 0;
                            model.senha_login = reader.GetString(8);
                            model.inativo = reader.GetString(9);

                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Looks up by login_id and fills all twelve columns of sSqlPadrao, returning null when no
        /// row matches. A NULL group id arrives as 0, so callers see 0 both for a NULL and for a
        /// stored zero.
        /// </summary>
        public Login LocalizarRegistro(int IdLogin)
        {
            Login model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = sSqlPadrao
                        + " WHERE login_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = IdLogin;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new Login();
                            reader.Read();
                            model.login_id = reader.GetInt32(0);
                            model.pessoa_id = reader.GetInt32(1);
                            model.nome_login = reader.GetString(2);
                            model.supervisor = reader.GetString(3);
                            model.operador = reader.GetString(4);
                            model.administrador = reader.GetString(5);
                            model.grupo_usuario_retaguarda_id = (!reader.IsDBNull(6)) ? reader.GetInt32(6) : 0;
                            model.grupo_usuario_nfce_id = (!reader.IsDBNull(7)) ? reader.GetInt32(7) : 0;
                            model.senha_login = reader.GetString(8);
                            model.inativo = reader.GetString(9);
                            model.grupo_usuario_pdv_id = (!reader.IsDBNull(10)) ? reader.GetInt32(10) : 0;
                            model.grupo_usuario_restaurante_id = (!reader.IsDBNull(11)) ? reader.GetInt32(11) : 0;
                            
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Runs whatever SQL text the caller passes and buffers the entire result in a DataTable.
        /// SqlDataAdapter.Fill opens the connection itself if it is closed and closes it again
        /// afterwards, so this method also works on a closed _connection. No transaction is
        /// attached.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;

                try
                {
                    var dataAdapter = new SqlDataAdapter(command);
                    var table = new DataTable();
                    dataAdapter.Fill(table);

                    return table;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Returns lazily: nothing runs until enumeration starts, and the reader keeps _connection
        /// busy until enumeration ends or the enumerator is disposed. Without MARS, no other
        /// command can run on that connection meanwhile. cWHERE is appended directly after FROM
        /// login (NOLOCK), so it must bring its own leading space and keywords, for example " WHERE
        /// inativo = 'N'".
        /// </summary>
        public IEnumerable<Login> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // An empty cWHERE runs the base SELECT unchanged and returns every row. A null
                // cWHERE gives the same result, because null fails this test and concatenating
                // null adds nothing.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                   
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE ;
                    
                }



                // Each row becomes a new Login, and NULL group ids become 0. A NULL in any string
                // column makes GetString throw mid-enumeration, after earlier items have already
                // been handed to the caller.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Login()
                        {
                            login_id = reader.GetInt32(0),
                            pessoa_id = reader.GetInt32(1),
                            nome_login = reader.GetString(2),
                            supervisor = reader.GetString(3),
                            operador = reader.GetString(4),
                            administrador = reader.GetString(5),
                            grupo_usuario_retaguarda_id = (!reader.IsDBNull(6)) ? reader.GetInt32(6) : 0,
                            grupo_usuario_nfce_id = (!reader.IsDBNull(7)) ? reader.GetInt32(7) : 0,
                            senha_login = reader.GetString(8),
                            inativo = reader.GetString(9),
                            grupo_usuario_pdv_id = (!reader.IsDBNull(10)) ? reader.GetInt32(10) : 0,
                            grupo_usuario_restaurante_id = (!reader.IsDBNull(11)) ? reader.GetInt32(11) : 0,
                        };

                    }
                }
            }
        }

        public IEnumerable<Login> ListaUsuariosMercaFacil(string cSQL)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.CommandText = cSQL;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Login()
                        {
                            
                            login_id = reader.GetInt32(0),
                            nome_login = reader.GetString(1),
                            cpf = (!reader.IsDBNull(2)) ? reader.GetString(2) : "",
                            data_nascimento = (reader.IsDBNull(3)) ? (DateTime?)(null) : reader.GetDateTime(3),

                        };

                    }
                }
            }
        }

        /// <summary>
        /// Reads the first active login (inativo = 'N') with that name that also has a matching
        /// pessoa row. It returns the stored senha together with the ids in a LoginPessoa, or null
        /// when no such login exists. The SQL filters by name only.
        /// </summary>
        public LoginPessoa verificasenha(string NomeLogin, string Senha)
        {
            LoginPessoa model = null;

            string sqlConsulta = "  SELECT  p.pessoa_id  , l.senha , L.nome_login , l.login_id FROM login L " +
                                 "   INNER JOIN pessoa P ON (P.pessoa_id = L.pessoa_id) " +
                                 "   WHERE L.nome_login = @nome_login AND L.inativo = 'N' ";

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sqlConsulta;
                    command.Parameters.Add("@senha_login", SqlDbType.NVarChar).Value = Senha;
                    command.Parameters.Add("@nome_login", SqlDbType.NVarChar).Value = NomeLogin;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new LoginPessoa();
                            reader.Read();

                            // Column 2 is L.nome_login, so NomePessoa receives the login name, not
                            // a field of pessoa. IdPessoa comes from the pessoa side of the join,
                            // which equals L.pessoa_id.
                            model.IdPessoa = reader.GetInt32(0);
                            model.Senha = reader.GetString(1);
                            model.NomePessoa = reader.GetString(2);
                            model.IdLogin = reader.GetInt32(3);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }


        /// <summary>
        /// Runs the same query and maps the same four columns as the two-argument overload, so both
        /// return the same result for the same name.
        /// </summary>
        public LoginPessoa verificasenha(string NomeLogin, int Empresa, string Senha)
        {
            LoginPessoa model = null;

            string sqlConsulta = " SELECT  p.pessoa_id  , l.senha , L.nome_login , l.login_id FROM login L " +
                                 "   INNER JOIN pessoa P ON (P.pessoa_id = L.pessoa_id) " +
                                 "   WHERE L.nome_login = @nome_login AND  L.inativo = 'N'  ";

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sqlConsulta;
                    command.Parameters.Add("@senha_login", SqlDbType.NVarChar).Value = Senha;
                    command.Parameters.Add("@nome_login", SqlDbType.NVarChar).Value = NomeLogin;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new LoginPessoa();
                            reader.Read();

                            model.IdPessoa = reader.GetInt32(0);
                            model.Senha = reader.GetString(1);
                            model.NomePessoa = reader.GetString(2);
                            model.IdLogin = reader.GetInt32(3);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Lazily yields one PermissaoNFEC for each permissoes row belonging to the active login
        /// with that name. Because of the inner joins, a login without permissoes rows or without a
        /// pessoa row yields nothing. Every item repeats the login's administrador, supervisor,
        /// operador and pessoa_id; only NomeForm and Permitir vary from row to row. CommandType
        /// keeps its default, Text.
        /// </summary>
        public IEnumerable<PermissaoNFEC> login(string NomeLogin, int Empresa)
        {


            string sqlConsulta = " SELECT  pe.nome_forma, l.administrador , l.supervisor , l.operador , pe.permitir, l.pessoa_id " +
                                 "   FROM login L " +
                                 "  INNER JOIN permissoes PE ON (PE.login_id = L.login_id) " +
                                 "  INNER JOIN pessoa P ON (P.pessoa_id = L.pessoa_id) " +
                                 "  WHERE L.nome_login = @nome_login  AND L.inativo = 'n'";


            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandText = sqlConsulta;
                command.Parameters.Add("@nome_login", SqlDbType.NVarChar).Value = NomeLogin;


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new PermissaoNFEC()
                        {

                            NomeForm = reader.GetString(0),
                            Administrador = reader.GetString(1),
                            Supervisor = reader.GetString(2),
                            Operador = reader.GetString(3),
                            Permitir = reader.GetString(4),
                            pessoa_id = reader.GetInt32(5)
                        };

                    }
                }
            }

        }

        /// <summary>
        /// Static entry point that needs no caller connection. It opens a fresh connection through
        /// DB.ConexaoSql, runs acesso on it and disposes it before returning. The lookup therefore
        /// never joins a transaction the caller holds on another connection.
        /// </summary>
        public static PermissaoNFEC verificaAcesso(int IdLogin, string NomeForm, int Tipo, string Modulo)
        {
            PermissaoNFEC model = null;

            try
            {
                using (SqlConnection connection = new DB.ConexaoSql().Open())
                {
                    LoginDAO classe = new LoginDAO(connection);

                    model = classe.acesso(IdLogin, NomeForm, Tipo, Modulo);
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Returns the first matching permission row for an active login, or null when none
        /// matches. Tipo 1 narrows the search to one form within the module. Tipo 2 checks the
        /// module only, so when the module has several forms the returned row is whichever the
        /// database reads first. Any other Tipo leaves the SQL empty, and ExecuteReader then throws
        /// InvalidOperationException.
        /// </summary>
        public PermissaoNFEC acesso(int IdLogin, string NomeForm, int Tipo, string modulo)
        {
            

            PermissaoNFEC model = null;

            string sqlConsulta = "";

            if (Tipo == 1)
            {
                sqlConsulta = " SELECT  pe.nome_forma, l.administrador , l.supervisor , l.operador , pe.permitir, l.pessoa_id " +
                            "   FROM login L " +
                            "  INNER JOIN permissoes PE ON (PE.login_id = L.login_id) " +
                            "  INNER JOIN pessoa P ON (P.pessoa_id = L.pessoa_id) " +
                            "   WHERE l.login_id = @login_id " + 
                            "  AND modulo = @modulo AND nome_forma = @nome_forma AND L.inativo = 'N' ";
            }


            if (Tipo == 2)
            {
                sqlConsulta = " SELECT  pe.nome_forma, l.administrador , l.supervisor , l.operador , pe.permitir, l.pessoa_id " +
                             "   FROM login L " +
                             "  INNER JOIN permissoes PE ON (PE.login_id = L.login_id) " +
                             "  INNER JOIN pessoa P ON (P.pessoa_id = L.pessoa_id) " +
                             "   WHERE l.login_id = @login_id AND modulo = @modulo AND L.inativo = 'N' ";

            }

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sqlConsulta;
                    command.Parameters.Add("@login_id", SqlDbType.Int).Value = IdLogin;
                    command.Parameters.Add("@modulo", SqlDbType.NVarChar).Value = modulo;
                    // @nome_forma is added only for Tipo 1 because only that query text references
                    // it.
                    if (Tipo == 1)
                        command.Parameters.Add("@nome_forma", SqlDbType.NVarChar).Value = NomeForm;



                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new PermissaoNFEC();

                            reader.Read();

                            model.NomeForm = reader.GetString(0);
                            model.Administrador = reader.GetString(1);
                            model.Supervisor = reader.GetString(2);
                            model.Operador = reader.GetString(3);
                            model.Permitir = reader.GetString(4);
                            model.pessoa_id = reader.GetInt32(5);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        /// <summary>
        /// The row is matched by pessoa_id, so LoginId is compared with the person id, and every
        /// login of that person is flagged 'S'. Unlike the other methods, any exception is caught
        /// and reported as false. True means the statement ran, even if it matched no row.
        /// </summary>
        public bool AtualizaClubeDescontoStatusSincronizacao(int LoginId)
        {
            string sqlCommand = @"UPDATE login set clube_desconto_sincronizado='S' where pessoa_id=@Id";
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sqlCommand;
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = LoginId;

                    command.ExecuteNonQuery();

                }

                return true;
            }
            catch (Exception)
            {

                return false;
            }
        }

        /// <summary>
        /// Returns an empty PermissaoNFEC only as a found marker; the login id itself goes into the
        /// static ConfigFrenteCaixa.IdLogin. When no active login with that name has a pessoa row,
        /// it returns null and leaves ConfigFrenteCaixa.IdLogin at its previous value.
        /// </summary>
        public PermissaoNFEC validaLogin(string NomeLogin)
        {
            PermissaoNFEC model = null;

            string sqlConsulta = " SELECT  l.login_id   FROM login L " +
                                 "  INNER JOIN pessoa P ON (P.pessoa_id = L.pessoa_id) " +
                                 "  WHERE L.nome_login = @nome_login AND L.inativo = 'N' ";

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sqlConsulta;
                    command.Parameters.Add("@nome_login", SqlDbType.NVarChar).Value = NomeLogin;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new PermissaoNFEC();

                            reader.Read();

                            // A static value shared across the process, so each later successful
                            // call overwrites it.
                            ConfigFrenteCaixa.IdLogin = (reader.GetInt32(0));
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Same query, same result and same ConfigFrenteCaixa.IdLogin side effect as the
        /// one-argument overload.
        /// </summary>
        public PermissaoNFEC validaLogin(string NomeLogin, int Empresa)
        {
            PermissaoNFEC model = null;

            string sqlConsulta = " SELECT  l.login_id   FROM login L " +
                                 "  INNER JOIN pessoa P ON (P.pessoa_id = L.pessoa_id) " +
                                 "  WHERE L.nome_login = @nome_login AND L.inativo = 'N' ";

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sqlConsulta;
                    command.Parameters.Add("@nome_login", SqlDbType.NVarChar).Value = NomeLogin;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new PermissaoNFEC();

                            reader.Read();

                            ConfigFrenteCaixa.IdLogin = reader.GetInt32(0);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }
    }
}
