using POJOS;
using DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace DAO
{
    /// <summary>
    /// The class never opens or closes _connection, so the caller owns that connection and must
    /// open it before calling an instance method that executes a command.
    /// </summary>
    public class AuditoriaDAO 
    {
        /// <summary>
        /// Every instance method shares this connection, so any transaction passed to them must
        /// belong to this same connection.
        /// </summary>
        private SqlConnection _connection;

        private string sSqlPadrao = 
            "SELECT auditoria_id, usuario_id, data_cadastro, "+
            "        operacao, descricao , nome_form , tipo , estacao " +
            "    FROM auditoria (NOLOCK) ";

        /// <summary>
        /// Only stores the reference. The connection is not checked or opened here.
        /// </summary>
        public AuditoriaDAO(SqlConnection connection)
        {
            _connection = connection; 
        }

        /// <summary>
        /// Inserts one audit row, and estacao always takes the current machine name. With a null
        /// Tran it uses a short-lived connection of its own, so the row commits independently.
        /// Otherwise it runs on Tran's connection inside that transaction and commits or rolls back
        /// with it.
        /// </summary>
        public static void InsereRegistro(int IdUsuario, DateTime DataCadasto, String Operacao, String Descricao, String NomeForm , String Tipo, int EmpresaId, SqlTransaction Tran)
        {
            try
            {
                if (Tran == null)
                {
                    // The connection returned by ConexaoSql().Open() is disposed when this using
                    // block ends, right after the single insert.
                    using (var con = new ConexaoSql().Open())
                    {
                        using (var comm = con.CreateCommand())
                        {
                            comm.CommandType = CommandType.Text;
                            comm.CommandText =
                                "INSERT INTO auditoria(usuario_id, data_cadastro ,  operacao,  descricao , nome_form , tipo, estacao, empresa_id) " +
                                " VALUES(@usuario_id, @data_cadastro ,  @operacao,  @descricao , @nome_form , @tipo, @estacao, @empresa_id)";
                            // SqlClient binds parameters by name, so their order here does not
                            // have to match the order in the VALUES list.
                            comm.Parameters.Add("@estacao", SqlDbType.NVarChar).Value = Environment.MachineName;
                            comm.Parameters.Add("@usuario_id", SqlDbType.Int).Value = IdUsuario;
                            comm.Parameters.Add("@data_cadastro", SqlDbType.DateTime).Value = DataCadasto;
                            comm.Parameters.Add("@operacao", SqlDbType.NVarChar).Value = Operacao;
                            comm.Parameters.Add("@descricao", SqlDbType.NVarChar).Value = Descricao;
                            comm.Parameters.Add("@nome_form", SqlDbType.NVarChar).Value = NomeForm;
                            comm.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = Tipo;
                            comm.Parameters.Add("@empresa_id", SqlDbType.Int).Value = EmpresaId;

                            comm.ExecuteNonQuery();
                        }
                    }
                }
                else
                {
                    // The command must be created on the transaction's own connection. A command
                    // on another connection could not join Tran.
                    using (var comm = Tran.Connection.CreateCommand())
                    {
                        comm.CommandType = CommandType.Text;
                        comm.CommandText =
                            "INSERT INTO auditoria(usuario_id, data_cadastro ,  operacao,  descricao , nome_form , tipo, estacao, empresa_id) " +
                            " VALUES(@usuario_id, @data_cadastro ,  @operacao,  @descricao , @nome_form , @tipo, @estacao, @empresa_id)";

                        comm.Parameters.Add("@estacao", SqlDbType.NVarChar).Value = Environment.MachineName;
                        comm.Parameters.Add("@usuario_id", SqlDbType.Int).Value = IdUsuario;
                        comm.Parameters.Add("@data_cadastro", SqlDbType.DateTime).Value = DataCadasto;
                        comm.Parameters.Add("@operacao", SqlDbType.NVarChar).Value = Operacao;
                        comm.Parameters.Add("@descricao", SqlDbType.NVarChar).Value = Descricao;
                        comm.Parameters.Add("@nome_form", SqlDbType.NVarChar).Value = NomeForm;
                        comm.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = Tipo;
                        comm.Parameters.Add("@empresa_id", SqlDbType.Int).Value = EmpresaId;

                        // While a connection has a pending local transaction, SqlClient refuses to
                        // execute commands on it that have not been assigned that transaction.
                        comm.Transaction = Tran;
                        comm.ExecuteNonQuery();
                    }
                }
            }
            catch(Exception e)
            {
                // Passes a message with the method name and the error text to
                // MsgErroException.GeraMsgException, then rethrows so the caller still sees the
                // failure.
                MsgErroException.GeraMsgException("Metodo : AuditoriaDAO.InsereRegistro\n Erro :" + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// This performs the same insert as InsereRegistro, but on the instance connection. Tran
        /// may be null, in which case the row is written outside any transaction. A non-null Tran
        /// must have been started on _connection.
        /// </summary>
        public void InsereRegistroTransacao(int IdUsuario, DateTime DataCadasto, String Operacao, String Descricao, String NomeForm, String Tipo, int EmpresaId, SqlTransaction Tran)
        {
            try
            { 
                using (var comm = _connection.CreateCommand())
                 {
                     comm.CommandType = CommandType.Text;
                     comm.CommandText =
                         "INSERT INTO auditoria(usuario_id, data_cadastro ,  operacao,  descricao , nome_form , tipo, estacao, empresa_id) " +
                         " VALUES(@usuario_id, @data_cadastro ,  @operacao,  @descricao , @nome_form , @tipo, @estacao, @empresa_id)";

                    comm.Parameters.Add("@estacao", SqlDbType.NVarChar).Value = Environment.MachineName;
                     comm.Parameters.Add("@usuario_id", SqlDbType.Int).Value = IdUsuario;
                     comm.Parameters.Add("@data_cadastro", SqlDbType.DateTime).Value = DataCadasto;
                     comm.Parameters.Add("@operacao", SqlDbType.NVarChar).Value = Operacao;
                     comm.Parameters.Add("@descricao", SqlDbType.NVarChar).Value = Descricao;
                     comm.Parameters.Add("@nome_form", SqlDbType.NVarChar).Value = NomeForm;
                     comm.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = Tipo;
                     comm.Parameters.Add("@empresa_id", SqlDbType.Int).Value = EmpresaId;

                     comm.Transaction = Tran;
                     comm.ExecuteNonQuery();
                 }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : AuditoriaDAO.InsereRegistro\n Erro :" + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Inserts the model, without its tipo, and returns the same object with auditoria_id
        /// filled from the new identity value.
        /// </summary>
        public Auditoria InserirRegistro(Auditoria model, SqlTransaction Tran)
        {
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY runs in the same batch and returns the identity created by
                    // this INSERT's scope, not one created by a trigger.
                    comm.CommandText =
                        "INSERT INTO auditoria(usuario_id, data_cadastro ,  operacao,  descricao , nome_form, estacao, empresa_id " +
                            " )  VALUES(@usuario_id, @data_cadastro ,  @operacao,  @descricao , @nome_form, @estacao, @empresa_id) " +
                            "SET @id = SCOPE_IDENTITY()";

                    // A null or empty estacao falls back to the machine name. For example, estacao
                    // "" is stored as Environment.MachineName, while "CAIXA1" is stored unchanged.
                    if(model.estacao != "" && model.estacao != null)
                    {
                        comm.Parameters.Add("@estacao", SqlDbType.NVarChar).Value = model.estacao;
                    }
                    else
                    {
                        comm.Parameters.Add("@estacao", SqlDbType.NVarChar).Value = Environment.MachineName;
                    }
                    
                    comm.Parameters.Add("@usuario_id", SqlDbType.Int).Value = model.usuario_id;
                    comm.Parameters.Add("@data_cadastro", SqlDbType.DateTime).Value = model.data_cadastro;
                    comm.Parameters.Add("@operacao", SqlDbType.NVarChar).Value = model.operacao;
                    comm.Parameters.Add("@descricao", SqlDbType.NVarChar).Value = model.descricao ;
                    comm.Parameters.Add("@nome_form", SqlDbType.NVarChar).Value = model.nome_form;
                    comm.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    // AddWithValue with 0 gives the parameter an integer type. Marking it Output
                    // lets the value set by SCOPE_IDENTITY be read back once the command has run.
                    comm.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (Tran != null)
                    {
                        comm.Transaction = Tran;
                    }

                    comm.ExecuteNonQuery();

                    // The output value is only filled after ExecuteNonQuery returns.
                    // Convert.ToInt32 turns the value SCOPE_IDENTITY produced into the int key.
                    model.auditoria_id = Convert.ToInt32(comm.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Sets sincronizado to 'S' for one row. An id that matches no row raises no error and
        /// changes nothing.
        /// </summary>
        public void AtualizaSincronizacao(int _id, SqlTransaction Tran)
        {
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText =
                        " UPDATE auditoria " +
                        "   SET sincronizado = 'S' " +
                        "  WHERE auditoria_id = @id";
                    comm.Parameters.Add("@id", SqlDbType.Int).Value = _id;

                    if (Tran != null)
                    {
                        comm.Transaction = Tran;
                    }
                    comm.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Rewrites usuario_id, data_cadastro, nome_form, operacao and descricao for one row. It
        /// leaves tipo, estacao and empresa_id untouched and uses no transaction.
        /// </summary>
        public void AtualizarRegistro(Auditoria model)
        {
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText =
                        " UPDATE auditoria " +
                        "    SET usuario_id = @usuario_id, " +
                        "          data_cadastro = @data_cadastro , " +
                        "          nome_form = @nome_form , " +
                        "          Operacao = @Operacao , " +
                        "          descricao=@descricao " +
                        "WHERE auditoria_id = @auditoria_id";

                    comm.Parameters.Add("@usuario_id", SqlDbType.Int).Value = model.usuario_id;
                    comm.Parameters.Add("@data_cadastro", SqlDbType.DateTime).Value = model.data_cadastro;
                    comm.Parameters.Add("@operacao", SqlDbType.NVarChar).Value = model.operacao;
                    comm.Parameters.Add("@descricao", SqlDbType.NVarChar).Value = model.descricao ;
                    comm.Parameters.Add("@nome_form", SqlDbType.NVarChar).Value = model.nome_form;
                    comm.Parameters.Add("@auditoria_id", SqlDbType.Int).Value = model.auditoria_id;

                    comm.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Changes only descricao of the row whose key is model.auditoria_id.
        /// </summary>
        public void AtualizarDescricao(Auditoria model)
        {
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText =
                        " UPDATE auditoria " +
                        "  SET descricao=@descricao " +
                        "WHERE auditoria_id = @auditoria_id";

                    comm.Parameters.Add("@descricao", SqlDbType.NVarChar).Value = model.descricao;
                    comm.Parameters.Add("@auditoria_id", SqlDbType.Int).Value = model.auditoria_id;

                    comm.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns true when the DELETE removed at least one row, and false when no row had that
        /// key.
        /// </summary>
        public bool ExcluirRegistro(Auditoria model)
        {
            Boolean lRetorno = false;
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText = "DELETE FROM auditoria WHERE auditoria_id=@Id";
                    comm.Parameters.Add("@Id", SqlDbType.Int).Value = model.auditoria_id;

                    if (comm.ExecuteNonQuery() > 0)
                    {
                        lRetorno = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return lRetorno;
        }

        /// <summary>
        /// Only Keys[0] is used, as the integer key, so an empty array throws
        /// IndexOutOfRangeException. It returns null when no row matches.
        /// </summary>
        public Auditoria LocalizarRegistro(params object[] Keys)
        {
            Auditoria auditoria = null;
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText = sSqlPadrao + " WHERE auditoria_id=@Id";
                    comm.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var reader = comm.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            auditoria = new Auditoria();

                            // HasRows does not move the reader onto a row, so Read is needed
                            // before any Get call. Only the first row is mapped.
                            reader.Read();

                            auditoria.auditoria_id = reader.GetInt32(0);
                            auditoria.usuario_id = reader.GetInt32(1);
                            // A NULL date maps to null and NULL text columns to "". The two id
                            // columns are read without a null check, so a NULL in either throws.
                            auditoria.data_cadastro =  !reader.IsDBNull(2) ? (DateTime?)reader.GetDateTime(2) : null;
                            auditoria.operacao = !reader.IsDBNull(3) ? reader.GetString(3) : "";
                            auditoria.descricao = !reader.IsDBNull(4) ? reader.GetString(4): "";
                            auditoria.nome_form = !reader.IsDBNull(5) ? reader.GetString(5) : "";
                            auditoria.tipo = !reader.IsDBNull(6) ? reader.GetString(6) : "";
                            auditoria.estacao = !reader.IsDBNull(7) ? reader.GetString(7) : "";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return auditoria;
        }

        /// <summary>
        /// Runs whatever SQL text the caller supplies on _connection and returns every result
        /// column as it comes. SqlDataAdapter.Fill opens a closed connection itself and closes it
        /// again afterwards.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (var comm = _connection.CreateCommand())
            {
                comm.CommandType = CommandType.Text;
                comm.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(comm);
                    DataTable dt = new DataTable();
                    da.Fill(dt);

                    return dt;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// This is an iterator, so the query only runs once enumeration starts. The reader stays
        /// open until enumeration ends or the enumerator is disposed, and _connection must stay
        /// open that whole time. Without MARS, no other command can run on this connection while it
        /// is being enumerated.
        /// </summary>
        public IEnumerable<Auditoria> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // An empty string yields every row. A non-null string is appended after the
                // trailing space, so "WHERE usuario_id = 5" gives "... FROM auditoria (NOLOCK)
                // WHERE usuario_id = 5". A null cWHERE also yields every row, because
                // concatenating null adds nothing.
                if (cWHERE == "")
                {
                    command.CommandText =
                        sSqlPadrao;
                }
                else
                {
                    command.CommandText =
                        sSqlPadrao + cWHERE;
                }
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Auditoria
                        {
                            auditoria_id = reader.GetInt32(0),
                            usuario_id = reader.GetInt32(1),
                            data_cadastro =  !reader.IsDBNull(2) ? (DateTime?)reader.GetDateTime(2) : null,
                            operacao = !reader.IsDBNull(3) ? reader.GetString(3)  : "",
                            descricao = !reader.IsDBNull(4) ? reader.GetString(4) : "",
                            nome_form = !reader.IsDBNull(5) ? reader.GetString(5)  : "",
                            tipo = !reader.IsDBNull(6) ? reader.GetString(6) : "",
                            estacao = !reader.IsDBNull(7) ? reader.GetString(7) : ""
                        };
                    }
                }
            }
        }

        public IEnumerable<Auditoria> TodosRegistrosExcluidos(string sQL)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sQL;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Auditoria
                        {
                            auditoria_id = reader.GetInt32(0),
                            descricao =  !reader.IsDBNull(1) ? reader.GetString(1) :""
                        };
                    }
                }
            }
        }
    }
}
