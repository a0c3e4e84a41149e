using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using POJOS;

namespace DAO
{
    public class TipoVendaDAO : IDao<TipoVenda>, IDisposable
    {
        private SqlConnection _connection;
        /// <summary>
        /// NOLOCK reads tipo_venda without taking shared locks, so results can include uncommitted
        /// changes from other sessions. Ordinals: 0 id, 1 name, 2 tipo_venda, 3 tipo_preco, 4
        /// tabela_preco_id, 5 data_cadastro, 6 data_ultima_alteracao, 7 usuario_cadastro_id, 8
        /// usuario_alteracao_id. The dates come before the user ids here, unlike in
        /// TipoProdutoSpedDAO.
        /// </summary>
        private string sSqlPadrao =
            "SELECT tipo_venda_id, nome_tipo_venda, tipo_venda, tipo_preco, tabela_preco_id, " +
            "  data_cadastro, " +
            "        data_ultima_alteracao, usuario_cadastro_id, usuario_alteracao_id " +
            "      FROM tipo_venda (NOLOCK)";

        public TipoVendaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Interface entry point. A null transaction leaves the command unenlisted, which ADO.NET
        /// accepts only when no local transaction is pending on the connection.
        /// </summary>
        public TipoVenda InserirRegistro(TipoVenda model)
        {
            return InserirRegistro(model, null);
        }

        /// <summary>
        /// Same delegation as the insert: no transaction is attached to the update.
        /// </summary>
        public void AtualizarRegistro(TipoVenda model)
        {
            AtualizarRegistro(model, null);
        }

        public TipoVenda InserirRegistro(TipoVenda model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    // With the flag at "1", the database assigns the id, and SCOPE_IDENTITY, run
                    // in the same batch, returns the value generated by this insert into the
                    // output @id.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        cmd.CommandText = "INSERT INTO tipo_venda(nome_tipo_venda, tipo_venda , tipo_preco , tabela_preco_id,  usuario_cadastro_id )  VALUES(  @nome_tipo_venda, @tipo_venda , @tipo_preco , @tabela_preco_id, @usuario_cadastro_id ) SET @id = SCOPE_IDENTITY()";
                    }
                    else
                    {
                        string strIdENTITY = "";
                        // Otherwise the caller's tipo_venda_id is written explicitly into the
                        // identity column, which SQL Server accepts only while IDENTITY_INSERT is
                        // ON for this table in the session.
                        strIdENTITY = " SET IDENTITY_INSERT tipo_venda ON  ";
                        cmd.CommandText = strIdENTITY + " INSERT INTO tipo_venda(tipo_venda_id, nome_tipo_venda, tipo_venda , tipo_preco , tabela_preco_id,  usuario_cadastro_id )  VALUES( @tipo_venda_id,  @nome_tipo_venda, @tipo_venda , @tipo_preco , @tabela_preco_id, @usuario_cadastro_id )";
                    }

                    // Added in both modes, but only the IDENTITY_INSERT statement refers to it.
                    // The server ignores parameters that the text does not reference.
                    cmd.Parameters.Add("@tipo_venda_id", SqlDbType.Int).Value = model.tipo_venda_id;
                  
                    cmd.Parameters.Add("@tipo_venda", SqlDbType.NVarChar).Value = model.tipo_venda;
                    cmd.Parameters.Add("@nome_tipo_venda", SqlDbType.NVarChar).Value = model.nome_tipo_venda;
                    cmd.Parameters.Add("@tipo_preco", SqlDbType.NVarChar).Value = model.tipo_preco;
                    cmd.Parameters.Add("@tabela_preco_id", SqlDbType.Int).Value = model.tabela_preco_id;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                    // In the generated-id mode @id is an output. In the explicit-id mode it is an
                    // input that holds the model's id, so the read-back after execution returns
                    // the id the caller already supplied.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        // AddWithValue with 0 infers an Int parameter, so SET @id converts the
                        // numeric SCOPE_IDENTITY result to int before it comes back.
                        cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    }
                    else
                    {
                        cmd.Parameters.Add("@id", SqlDbType.Int).Value = model.tipo_venda_id;
                    }
                    

                    // The transaction must belong to _connection. Enlisting lets this insert
                    // commit or roll back together with the caller's other work.
                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }

                    cmd.ExecuteNonQuery();
                    // Writes the id into the model that was passed in, which is also the return
                    // value, so either reference sees it.
                    model.tipo_venda_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // Reports the method name and the driver message through
                // MsgErroException.GeraMsgException, then rethrows.
                MsgErroException.GeraMsgException("Metodo : TipoVendaDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        
            return model;
        }

        public void AtualizarRegistro(TipoVenda model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Matches by tipo_venda_id and rewrites every editable column, including
                    // tabela_preco_id. The affected-row count is ignored, so an id with no row
                    // updates nothing and raises no error.
                    cmd.CommandText = @" UPDATE tipo_venda
                      SET nome_tipo_venda = @nome_tipo_venda,
           tipo_venda = @tipo_venda ,
          tipo_preco = @tipo_preco ,
          tabela_preco_id = @tabela_preco_id ,
          data_ultima_alteracao=@DataUltimaAlteracao,
          usuario_alteracao_id=@UsuarioAlteracaoId    WHERE tipo_venda_id = @tipo_venda_id";

                    cmd.Parameters.Add("@nome_tipo_venda", SqlDbType.NVarChar).Value = model.nome_tipo_venda;
             
                    cmd.Parameters.Add("@tipo_venda", SqlDbType.NVarChar).Value = model.tipo_venda;
                    cmd.Parameters.Add("@tipo_preco", SqlDbType.NVarChar).Value = model.tipo_preco;
                    cmd.Parameters.Add("@tabela_preco_id", SqlDbType.Int).Value = model.tabela_preco_id;

                    // In the "1" mode the caller's data_ultima_alteracao is stored. Otherwise the
                    // model's value is ignored and DateTime.Now from the local machine is used,
                    // not the database clock.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        cmd.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    }
                    else
                    {
                        DateTime DtNow = DateTime.Now;
                        cmd.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = DtNow;
                    }
                    
                    cmd.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    cmd.Parameters.Add("@tipo_venda_id", SqlDbType.Int).Value = model.tipo_venda_id;
                    // The same transaction rule as the insert: it must come from _connection
                    // whenever the connection has one pending.
                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : TipoVendaDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        public void Dispose()
        {
        }

        public bool ExcluirRegistro(TipoVenda model)
        {
            bool bRetorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Deletes by tipo_venda_id and returns true only when a row was removed. This
                    // method sends no delete to tipo_venda_forma_pagamento;
                    // TipoVendaFormaPagamentoDAO.ExcluirRegistro removes those links by the same
                    // id.
                    cmd.CommandText = "DELETE FROM tipo_venda  WHERE tipo_venda_id=@Id";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.tipo_venda_id;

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

        public List<TipoVenda> ListaTodosRegistros(TipoVenda model)
        {
            // Ignores the model and reads the whole unfiltered sequence, so the reader is closed
            // before the list is returned.
            return new List<TipoVenda>(TodosRegistros(""));
        }

        public TipoVenda LocalizarRegistro(params object[] Keys)
        {
            TipoVenda Dados = null;
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = sSqlPadrao + " WHERE tipo_venda_id=@Id";
                    // Keys[0] must convert to int for the Int parameter when the command executes.
                    // An empty Keys array throws IndexOutOfRangeException first.
                    Command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader dataReader = Command.ExecuteReader())
                    {
                        if (dataReader.HasRows)
                        {
                            Dados = new TipoVenda();
                            dataReader.Read();
                            Dados.tipo_venda_id = dataReader.GetInt32(0);
                            Dados.nome_tipo_venda = dataReader.GetString(1);
                            Dados.tipo_venda =  dataReader.GetString(2);
                            Dados.tipo_preco = dataReader.GetString(3);
                            Dados.tabela_preco_id = !dataReader.IsDBNull(4) ? dataReader.GetInt32(4) : 0;
                            Dados.data_cadastro = !dataReader.IsDBNull(5) ? (DateTime?)dataReader.GetDateTime(5) : null;
                            Dados.data_ultima_alteracao = !dataReader.IsDBNull(6) ? (DateTime?)dataReader.GetDateTime(6) : null;
                            Dados.usuario_cadastro_id = !dataReader.IsDBNull(7) ? dataReader.GetInt32(7) : 0;
                            Dados.usuario_alteracao_id = !dataReader.IsDBNull(8) ? dataReader.GetInt32(8) : 0;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return Dados;
        }

        /// <summary>
        /// Lazy iterator: the query runs on the first MoveNext, and the reader holds the connection
        /// until enumeration ends or the enumerator is disposed. cWHERE is appended right after
        /// "(NOLOCK)", so it needs a leading space, as in " WHERE tipo_venda_id &gt; 10". An empty
        /// string reads every row, and null concatenates to the same query.
        /// </summary>
        public IEnumerable<TipoVenda> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        TipoVenda Dados =
                new TipoVenda()
                {
                    tipo_venda_id = reader.GetInt32(0),
                    nome_tipo_venda = reader.GetString(1),
                    tipo_venda = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                    tipo_preco = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                    tabela_preco_id = !reader.IsDBNull(4) ? reader.GetInt32(4) : 0,
                    data_cadastro = !reader.IsDBNull(5) ? (DateTime?)reader.GetDateTime(5) : null,
                    data_ultima_alteracao = !reader.IsDBNull(6) ? (DateTime?)reader.GetDateTime(6) : null,
                    usuario_cadastro_id = !reader.IsDBNull(7) ? reader.GetInt32(7) : 0,
                    usuario_alteracao_id = !reader.IsDBNull(8) ? reader.GetInt32(8) : 0

                };
                        yield return Dados;
                    }
                }
            }
        }

        /// <summary>
        /// Runs arbitrary SQL text and buffers the result. Fill opens the connection itself if it
        /// is closed and closes it again afterwards.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand Command = _connection.CreateCommand())
            {
                Command.CommandType = CommandType.Text;
                Command.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter adapter = new SqlDataAdapter(Command);
                    DataTable dataTable = new DataTable();

                    adapter.Fill(dataTable);

                    return dataTable;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        public int QuantidadeRegistros(string cWHERE)
        {
            using (SqlCommand Command = _connection.CreateCommand())
            {
                Command.CommandType = CommandType.Text;
                string sql = sSqlPadrao;
                if (!string.IsNullOrEmpty(cWHERE))
                {
                    sql += " " + cWHERE;
                }
                Command.CommandText = "SELECT COUNT(*) FROM (" + sql + ") AS SubQuery";
                // In SQL Server, COUNT(*) returns int, which is the type the direct cast expects
                // from ExecuteScalar.
                return (int)Command.ExecuteScalar();
            }
        }
    }
}
