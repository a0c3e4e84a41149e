/*
 * Maps rows of the banco table to Banco models and back, over one SqlConnection handed in by the
 * caller. Inserts and updates take an optional SqlTransaction and branch on two DB.ConexaoSql
 * settings, SetarConexao and DesativarAutoIncrementoPM, which decide where the key comes from and
 * which modification date is stored. The read methods share the sSqlPadrao select and fill only
 * id, code and name. Insert and update errors are reported through MsgErroException and then
 * rethrown; the other methods rethrow without reporting. The overloads without a transaction pass
 * null.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using POJOS;
using System.Data;

namespace DAO
{
    public class BancoDAO : IDao<Banco>, IDisposable
    {
        /// <summary>
        /// The connection is the caller's: it is kept as given and never opened or closed here,
        /// because Dispose is empty.
        /// </summary>
        private SqlConnection _connection;
        public BancoDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        /// <summary>
        /// The readers below use column ordinals 0, 1 and 2, so reordering this list breaks them.
        /// The trailing space lets WHERE text be appended directly. NOLOCK reads without taking
        /// shared locks, so uncommitted rows can be seen.
        /// </summary>
        private string sSqlPadrao =
            @"SELECT banco_id
         ,codbanco
         ,nome_banco
         ,data_cadastro
         ,data_ultima_alteracao
         ,usuario_cadastro_id
         ,usuario_alteracao_id
     FROM banco (NOLOCK) ";

        /// <summary> Insere um novo registro na tabela banco passando como parametro um model do tipo
        /// Banco e retorna esse model com o id inserido </summary>
        public Banco InserirRegistro(Banco model, SqlTransaction tran)
        {
            try
            {
                string cComandoInserir = "SET IDENTITY_INSERT[dbo].[banco] ON ";
                string cComandoInserirOTATransaction = "SET IDENTITY_INSERT[dbo].[banco] OFF ";
                string cCamposHMPEDIDO = "";
                string cPARAMETROS_HMPEDIDO = "";

                // When auto increment is disabled, or SetarConexao is "2", banco_id and @id join
                // the column and value lists, so the model's own id is inserted. For example, "2"
                // with the flag off gives INSERT INTO banco( banco_id , codbanco,...) VALUES(@id ,
                // @codbanco,...).
                if (DB.ConexaoSql.DesativarAutoIncrementoPM || (DB.ConexaoSql.SetarConexao == "2"))
                {
                    cCamposHMPEDIDO = " banco_id , ";
                    cPARAMETROS_HMPEDIDO = "@id , ";
                }

                string cComando =
                "INSERT INTO banco" +
                "(" + cCamposHMPEDIDO +
                     "codbanco," +
                     "nome_banco," +
                     "usuario_cadastro_id " +
                ")  VALUES(" + cPARAMETROS_HMPEDIDO +
                    "@codbanco," +
                    "@nome_banco," +
                    "@usuario_cadastro_id" +
                ");";


                using (var cmd = this._connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // There are four cases. "1" with the flag on wraps the insert in
                    // IDENTITY_INSERT ON/OFF so an explicit id is accepted. "1" with the flag off
                    // lets the table generate the id and copies SCOPE_IDENTITY into @id. Any other
                    // value with the flag on also wraps, and with the flag off it sends the
                    // explicit-id insert as is.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            cmd.CommandText = cComandoInserir + cComando + cComandoInserirOTATransaction;
                        }
                        else
                        {
                            cmd.CommandText = cComando + " SET @id = SCOPE_IDENTITY()";
                        }
                    }
                    else
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            cmd.CommandText = cComandoInserir + cComando + cComandoInserirOTATransaction;
                        }
                        else
                        {
                            cmd.CommandText = cComando;
                        }
                    }
                    cmd.Parameters.Add("@codbanco", SqlDbType.NVarChar).Value = model.codbanco;
                    cmd.Parameters.Add("@nome_banco", SqlDbType.NVarChar).Value = model.nome_banco;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                    // Only for "1" is @id InputOutput, so after execution it holds the generated
                    // identity, or the passed value when nothing sets it. For other values it is
                    // input only, so reading it back returns the model's original banco_id.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        cmd.Parameters.AddWithValue("@id", model.banco_id).Direction = ParameterDirection.InputOutput;
                    }
                    else
                    {
                        cmd.Parameters.Add("@id", SqlDbType.Int).Value = model.banco_id;
                    }
                    // A null transaction leaves the command outside any transaction. SqlClient
                    // rejects a command without its transaction while the connection has one
                    // pending.
                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }
                    cmd.ExecuteNonQuery();
                    // This writes the resulting key back into the same model instance that is
                    // returned, so callers see the id whether or not they use the return value.
                    model.banco_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                // The message is raised first, then the exception propagates, so callers still
                // have to handle the failure.
                MsgErroException.GeraMsgException("Metodo : BancoDAO.InsereRegistro\n Erro :" + e.Message);
                throw e;
            }
            return model;
        }

        /// <summary> Atualiza o registro de um banco especifico passando
        /// como parametro um model igual o Id informado na function e nao retorna nada. </summary>
        public void AtualizarRegistro(Banco model, SqlTransaction tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Creation data (data_cadastro, usuario_cadastro_id) is left untouched. If no
                    // row has the given banco_id, the statement succeeds and changes nothing, with
                    // no signal to the caller.
                    cmd.CommandText =
                    " UPDATE banco" +
                    "      SET codbanco = @codbanco," +
                    "           nome_banco = @nome_banco, " +
                    "           data_ultima_alteracao=@DataUltimaAlteracao, " +
                    "           usuario_alteracao_id=@UsuarioAlteracaoId " +
                    "   WHERE banco_id = @banco_id";

                    cmd.Parameters.Add("@codbanco", SqlDbType.NVarChar).Value = model.codbanco;
                    cmd.Parameters.Add("@nome_banco", SqlDbType.NVarChar).Value = model.nome_banco;
                    // With "1" the model's own data_ultima_alteracao is stored. Otherwise the
                    // application machine's current local time is stored and the model's value is
                    // ignored.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        cmd.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    }
                    else
                    {
                        DateTime dt = DateTime.Now;
                        cmd.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = dt;
                    }
                    cmd.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    cmd.Parameters.Add("@banco_id", SqlDbType.Int).Value = model.banco_id;

                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : BancoDAO.AtualizarRegistro\n Erro :" + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Nothing is released here. The connection stays with whoever created it.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary> Exclui um uma registro da tabela banco passando como parametro um model com o id do banco a ser excluido
        /// e retorna true caso exclua ou false caso nao tenha encontrado o id informado </summary>
        public bool ExcluirRegistro(Banco model)
        {

            bool bRetorno = false;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // This has no transaction parameter, so the delete runs on the bare
                    // connection.
                    cmd.CommandText = "DELETE FROM banco WHERE banco_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.banco_id;
                    // ExecuteNonQuery returns the affected row count. For an existing id 7 it
                    // returns 1 and the method returns true; for an id not present it returns 0
                    // and false.
                    int qtd = cmd.ExecuteNonQuery();
                    if (qtd > 0)
                    {
                        bRetorno = true;
                    }
                    else
                    {
                        bRetorno = false;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return bRetorno;
        }

        /// <summary> Retorna um lista de bancos </summary>
        public List<Banco> ListaTodosRegistros(Banco model)
        {
            // Copying into a List forces the lazy query to run completely, so its reader is closed
            // before the list is returned.
            return new List<Banco>(TodosRegistros(""));
        }

        /// <summary> Localiza um registro na tabela banco passando
        /// como parametro o id e retorna um model </summary>
        public Banco LocalizarRegistro(params object[] Keys)
        {

            Banco model = null;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE banco_id=@Id";
                    // Only the first key is used. An empty Keys array throws
                    // IndexOutOfRangeException before any query runs.
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (var dr = cmd.ExecuteReader())
                    {
                        // With no matching row the method returns null. Otherwise only the first
                        // row is read, and only id, code and name are filled.
                        if (dr.HasRows)
                        {
                            model = new Banco();
                            dr.Read();
                            model.banco_id = dr.GetInt32(0);
                            model.codbanco = dr.GetString(1);
                            model.nome_banco = dr.GetString(2);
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

        /// <summary> Localiza um registro na tabela banco passando
        /// como parametro o codigo do banco e retorna um model com o id </summary>
        public Banco RetornaIdBanco(string Banco)
        {

            Banco model = null;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // This looks up by bank code and fills only banco_id in the returned model. It
                    // returns null when no row matches, and takes the first row when several share
                    // the code.
                    cmd.CommandText = sSqlPadrao + " WHERE codbanco=@codbanco";
                    cmd.Parameters.Add("@codbanco", SqlDbType.NVarChar).Value = Banco;
                    using (var dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new Banco();
                            dr.Read();
                            model.banco_id = dr.GetInt32(0);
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

        /// <summary> Retorna um datatable utilizando nos relatórios, cada relatório exige uma consulta diferente </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            // The caller's SQL text runs unchanged. SqlDataAdapter.Fill opens a closed connection
            // for the call and closes it afterwards, but leaves an already open one open.
            using (var cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlConsulta;
                try
                {
                    var Sql = new SqlDataAdapter(cmd);
                    var dt = new DataTable();
                    Sql.Fill(dt);
                    return dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary> Retorna um enumerable de banco </summary>
        public IEnumerable<Banco> TodosRegistros(string cWHERE)
        {
            // As an iterator, nothing here runs until enumeration starts. Command and reader stay
            // open until enumeration ends or the enumerator is disposed, and meanwhile other
            // commands on the same connection may be refused.
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // cWHERE is appended raw after the base select, so it must carry its own WHERE
                // keyword. An empty string yields the unfiltered select.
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
                        // GetString throws if codbanco or nome_banco is NULL in a row, which stops
                        // the enumeration at that row.
                        var p = new Banco()
                        {
                            banco_id = reader.GetInt32(0),
                            codbanco = reader.GetString(1),
                            nome_banco = reader.GetString(2)
                        };

                        yield return p;
                    }
                }
            }
        }

        /// <summary>
        /// This is the insert without a transaction; it passes null so the command runs on the bare
        /// connection.
        /// </summary>
        public Banco InserirRegistro(Banco model)
        {
            return InserirRegistro(model, null);
        }

        /// <summary>
        /// This is the update without a transaction; it passes null for the same reason.
        /// </summary>
        public void AtualizarRegistro(Banco model)
        {
            AtualizarRegistro(model, null);
        }
    }
}
