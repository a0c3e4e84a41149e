using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using DB;
using POJOS;

namespace DAO
{
    public class MenuPermissaoDAO 
    {
        /// <summary>
        /// Shared SELECT prefix whose column order fixes the reader ordinals: 0 menu_permissao_id,
        /// 1 login_id, 2 nome_form, 3 to 8 the six permission columns, 9 nome, 10 menu. It ends
        /// with a space after (NOLOCK), so callers can append " WHERE ..." or a raw clause
        /// directly. It is static so that the static LocalizarPermissoes can use it too.
        /// </summary>
        private static string sSqlPadrao = " SELECT menu_permissao_id " +
                            ",login_id " +
                            ",nome_form " +
                            ",insere " +
                            ",atualiza " +
                            ",deleta " +
                            ",consulta " +
                            ",relatorio " +
                            ",auditoria " +
                            ",nome " +
                            ",menu " +
                            " FROM menu_permissao (NOLOCK) ";

        /// <summary>
        /// Never opened or closed by the instance methods, so the caller owns its lifetime and must
        /// have it open before calling anything except getDataTable.
        /// </summary>
        private SqlConnection _connection;

        public MenuPermissaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one row and returns the same model instance, now carrying the generated
        /// menu_permissao_id, so the caller's reference is updated as well.
        /// </summary>
        public MenuPermissao InserirRegistro(MenuPermissao model, SqlTransaction Tran)
        {
            

            try
            {
                using(SqlCommand cmd = _connection.CreateCommand()){

                    cmd.CommandType = System.Data.CommandType.Text;
                    // The batch inserts the row and then copies SCOPE_IDENTITY() into the output
                    // parameter @id. The new key comes back in the same round trip, and identities
                    // generated by triggers in another scope are not picked up.
                    cmd.CommandText = "INSERT INTO menu_permissao(login_id, insere , atualiza, deleta , consulta, relatorio ,auditoria , nome_form , nome, menu) " +
                         " VALUES(@login_id, @insere , @atualiza, @deleta , @consulta, @relatorio , @auditoria, @nome_form , @nome , @menu); SET @id = SCOPE_IDENTITY()";

                    // Parameters bind by name, so adding them in an order that differs from the
                    // column list (auditoria before relatorio) has no effect on which value lands
                    // in which column.
                    cmd.Parameters.Add("@login_id", SqlDbType.Int).Value = model.login_id;
                    cmd.Parameters.Add("@insere", System.Data.SqlDbType.NVarChar).Value = model.insere;
                    cmd.Parameters.Add("@atualiza", System.Data.SqlDbType.NVarChar).Value = model.atualiza;
                    cmd.Parameters.Add("@deleta", System.Data.SqlDbType.NVarChar).Value = model.deleta;
                    cmd.Parameters.Add("@consulta", System.Data.SqlDbType.NVarChar).Value = model.consulta;
                    cmd.Parameters.Add("@auditoria", System.Data.SqlDbType.NVarChar).Value = model.auditoria;
                    cmd.Parameters.Add("@relatorio", System.Data.SqlDbType.NVarChar).Value = model.relatorio;
                    cmd.Parameters.Add("@nome_form", System.Data.SqlDbType.NVarChar).Value = model.nome_form;
                    cmd.Parameters.Add("@nome", System.Data.SqlDbType.NVarChar).Value = model.nome;
                    cmd.Parameters.Add("@menu", System.Data.SqlDbType.NVarChar).Value = model.menu;
                    // AddWithValue with 0 only makes @id an Int parameter; its real value is set
                    // by the batch.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    // When a transaction is supplied, it must belong to _connection, or ADO.NET
                    // rejects the command.
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    cmd.ExecuteNonQuery();
                    // Convert.ToInt32 turns the boxed output value into the key that is written
                    // back onto the model.
                    model.menu_permissao_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }

            }
            catch (Exception ex) {

                // Failures reach the caller as the same exception object, and no partial model is
                // returned.
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Changes only the six permission columns of the row identified by
        /// model.menu_permissao_id. The login_id, nome_form, nome and menu columns stay as they
        /// are. A missing id affects zero rows and raises no error.
        /// </summary>
        public void AtualizarRegistro(MenuPermissao model, SqlTransaction Tran)
        {
            
            try
            {
                using(SqlCommand cmd = _connection.CreateCommand()){

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE menu_permissao
                                      SET 
                                          insere = @insere,
                                          atualiza = @atualiza,
                                          deleta = @deleta,
                                          consulta = @consulta,
                                          relatorio = @relatorio ,
                                          auditoria = @auditoria
                                    WHERE menu_permissao_id = @menu_permissao_id";
                    cmd.Parameters.Add("@insere", System.Data.SqlDbType.NVarChar).Value = model.insere;
                    cmd.Parameters.Add("@atualiza", System.Data.SqlDbType.NVarChar).Value = model.atualiza;
                    cmd.Parameters.Add("@deleta", System.Data.SqlDbType.NVarChar).Value = model.deleta;
                    cmd.Parameters.Add("@consulta", System.Data.SqlDbType.NVarChar).Value = model.consulta;
                    cmd.Parameters.Add("@relatorio", System.Data.SqlDbType.NVarChar).Value = model.relatorio;
                    cmd.Parameters.Add("@auditoria", System.Data.SqlDbType.NVarChar).Value = model.auditoria;
                    cmd.Parameters.Add("@menu_permissao_id", SqlDbType.Int).Value = model.menu_permissao_id;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                }

            }
            catch (Exception ex) {

                throw ex;
            }
        }

        /// <summary>
        /// Deletes by model.menu_permissao_id and returns true only when at least one row was
        /// removed, so a missing id gives false rather than an exception.
        /// </summary>
        public bool ExcluirRegistro(MenuPermissao model)
        {
            bool bRetorno = false;

            try
            {
                using(SqlCommand cmd = _connection.CreateCommand()){

                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "DELETE FROM menu_permissao WHERE menu_permissao_id=@Id";
                    cmd.Parameters.Add("@Id",SqlDbType.Int).Value = model.menu_permissao_id;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (Exception ex) {

                throw ex;
            }
            return bRetorno;
        }

        /// <summary>
        /// Reads only model.login_id and deletes every permission row of that login at once. The
        /// result is true when at least one row went, false when the login had none.
        /// </summary>
        public bool ExcluirRegistroPermissao(MenuPermissao model)
        {
            bool bRetorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "DELETE FROM menu_permissao WHERE login_id=@Id";
                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.login_id;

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
        /// Keys[0] is taken as the menu_permissao_id; an empty Keys array throws
        /// IndexOutOfRangeException before any query runs. Returns null when no row matches.
        /// </summary>
        public MenuPermissao LocalizarRegistro(params object[] Keys)
        {
            MenuPermissao model = null;
            try
            {
                using(SqlCommand cmd = _connection.CreateCommand()){
                
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE menu_permissao_id=@Id";
                    cmd.Parameters.Add("@Id",SqlDbType.Int).Value = Keys[0];
                    
                    using (SqlDataReader oDataReader = cmd.ExecuteReader())
                    {
                         // HasRows followed by a single Read means only the first returned row is
                         // mapped.
                         if (oDataReader.HasRows)
                        {
                            model = new MenuPermissao();
                            oDataReader.Read();

                            // Columns 0 to 9 must be non-NULL because GetInt32 and GetString throw
                            // on NULL; only menu at ordinal 10 is checked, and a NULL there
                            // becomes an empty string.
                            model.menu_permissao_id = oDataReader.GetInt32(0); 
                            
                            model.login_id = oDataReader.GetInt32(1);
                            
                            model.nome_form = oDataReader.GetString(2);

                            model.insere = oDataReader.GetString(3);

                            model.atualiza = oDataReader.GetString(4);

                            model.deleta = oDataReader.GetString(5);

                            model.consulta = oDataReader.GetString(6);

                            model.relatorio = oDataReader.GetString(7);

                            model.auditoria = oDataReader.GetString(8);

                            model.nome = oDataReader.GetString(9);

                            model.menu = !oDataReader.IsDBNull(10) ? oDataReader.GetString(10) : "";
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
        /// Runs the caller's whole SQL text unchanged and reads just the first column of the first
        /// row, as an int, into menu_permissao_id. Every other field keeps its default. Returns
        /// null when the query yields no rows, which lets a caller use it as an existence check.
        /// The first column must be a non-NULL int.
        /// </summary>
        public MenuPermissao LocalizarRegistro2(string cSQL)
        {
            MenuPermissao model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = cSQL;
                    
                    using (SqlDataReader oDataReader = cmd.ExecuteReader())
                    {
                        if (oDataReader.HasRows)
                        {
                            model = new MenuPermissao();
                            oDataReader.Read();

                            model.menu_permissao_id = oDataReader.GetInt32(0);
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
        /// Looks up by login_id but fills only menu_permissao_id. When a login has several rows,
        /// the one returned is whichever the server sends first, since there is no ORDER BY.
        /// </summary>
        public MenuPermissao LocalizarRegistroMenuPermissoes(params object[] Keys)
        {
            MenuPermissao model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE login_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader oDataReader = cmd.ExecuteReader())
                    {
                        if (oDataReader.HasRows)
                        {
                            model = new MenuPermissao();
                            oDataReader.Read();

                            model.menu_permissao_id = oDataReader.GetInt32(0);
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
        /// Keys must be passed in the order nome_form, login_id, modulo. The WHERE filters on
        /// modulo even though that column is not in the selected list. Because it uses its own
        /// connection, it never takes part in a transaction open on an instance's _connection.
        /// </summary>
        public static MenuPermissao LocalizarPermissoes( params object [] Keys)
        {
            MenuPermissao model = null;

            try
            {

                // The using block disposes the connection opened by ConexaoSql when the lookup
                // ends, including when an exception is thrown.
                using (SqlConnection connection = new ConexaoSql().Open()) {
                    using (SqlCommand cmd = connection.CreateCommand()) {

                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.CommandText = sSqlPadrao + " WHERE nome_form=@nome_form  and login_id = @login_id and modulo = @modulo";
                        cmd.Parameters.Add("@nome_form", System.Data.SqlDbType.NVarChar).Value = Keys[0];
                        cmd.Parameters.Add("@login_id",SqlDbType.Int).Value = Keys[1];
                        cmd.Parameters.Add("@modulo",System.Data.SqlDbType.NVarChar).Value = Keys[2];

                        using (SqlDataReader oDataReader = cmd.ExecuteReader())
                        {
                            if (oDataReader.HasRows)
                            {
                                model = new MenuPermissao();
                                oDataReader.Read();

                                model.menu_permissao_id = oDataReader.GetInt32(0);

                                model.login_id = oDataReader.GetInt32(1);

                                model.nome_form = oDataReader.GetString(2);

                                model.insere = oDataReader.GetString(3);

                                model.atualiza = oDataReader.GetString(4);

                                model.deleta = oDataReader.GetString(5);

                                model.consulta = oDataReader.GetString(6);

                                model.relatorio = oDataReader.GetString(7);

                                model.auditoria = oDataReader.GetString(8);

                                model.nome = oDataReader.GetString(9);

                                model.menu = !oDataReader.IsDBNull(10) ? oDataReader.GetString(10) : "";
                            }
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
        /// Runs any query text and returns all of its rows, with the table's columns taken from the
        /// result set. SqlDataAdapter.Fill opens _connection itself when it is closed and closes it
        /// again afterwards; if the connection was already open, Fill leaves it open.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    DataTable resultado = new DataTable();
                    adapter.Fill(resultado);
                    return resultado;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

         /// <summary>
         /// As an iterator, the method builds and runs the command only on the first MoveNext. The
         /// connection must stay open until enumeration ends, and the reader stays open until then
         /// or until the enumerator is disposed. Enumerating twice runs the query twice. cWHERE is
         /// appended after the FROM clause as is, for example " WHERE login_id = 5". A null cWHERE
         /// fails the == "" test, but concatenating null adds nothing, so it behaves like an empty
         /// string.
         /// </summary>
         public IEnumerable<MenuPermissao> TodosRegistros(string cWHERE)
            {
            
            using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    if (cWHERE == "")
                    {
                        command.CommandText = sSqlPadrao;
                    }
                    else {
                        command.CommandText = sSqlPadrao + cWHERE;
                    }
                   

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {

                        // Each row becomes a new object yielded as soon as it is read, with the
                        // same NULL rules as LocalizarRegistro: only menu may be NULL.
                        yield return new MenuPermissao()
                            { 
                                menu_permissao_id = reader.GetInt32(0),
                                login_id = reader.GetInt32(1),
                                nome_form = reader.GetString(2),

                                insere = reader.GetString(3),

                                atualiza = reader.GetString(4),

                                deleta = reader.GetString(5),

                                consulta = reader.GetString(6),

                                relatorio = reader.GetString(7),

                                auditoria = reader.GetString(8),

                                nome = reader.GetString(9),

                                menu = !reader.IsDBNull(10) ? reader.GetString(10) : ""
                        };

                        }
                    }
                }
            }
        }
    }
