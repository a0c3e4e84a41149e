/*
 * Reads and writes rows of forma_pagamento_cartao, each linking a payment method to a card brand,
 * through one SqlConnection supplied by the caller. The insert and update can join a caller's
 * transaction; the two deletes and the reads never set one. Reads share the sSqlPadrao SELECT,
 * whose column order (id, payment method, brand, brand name) fixes the reader indexes used when
 * building models. InserirRegistro's SQL and id handling depend on the global ConexaoSql settings
 * SetarConexao and DesativarAutoIncrementoPM.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DB;
using POJOS;

namespace DAO
{
    /// <summary>
    /// Classe responsável pelo acesso aos dados das bandeiras de cartão de cada forma de pagamento
    /// </summary>
    public class FormaPagamentoCartaoDAO
    {
        /// <summary>
        /// The caller owns this connection: the class neither opens nor disposes it, so it must be
        /// open before the reader and non-query methods run.
        /// </summary>
        private SqlConnection _connection;

        public FormaPagamentoCartaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Shared SELECT with NOLOCK hints; the inner join drops link rows whose brand has no
        /// bandeira_cartao row, and the column order here must match the GetInt32 indexes below.
        /// </summary>
        private string sSqlPadrao = " SELECT FC.forma_pagamento_cartao_id " +
                                    "             ,FC.forma_pagamento_id " +
                                    "             ,FC.bandeira_cartao_id " +
                                    "     	     ,BC.nome_bandeira " +
                                    "     FROM forma_pagamento_cartao FC (NOLOCK) " +
                                    "     INNER JOIN bandeira_cartao BC (NOLOCK) ON (BC.bandeira_cartao_id = FC.bandeira_cartao_id) ";


        /// <summary>
        /// Método para inserir um objeto do tipo FormaPagamentoCartao no banco de dados
        /// </summary>
        /// <param name="model">objeto do tipo FormaPagamentoCartao</param>
        /// <returns></returns>
        public FormaPagamentoCartao InserirRegistro(FormaPagamentoCartao model, SqlTransaction Tran)
        {
            try
            {
                // The id column is written explicitly only inside this ON/OFF pair, which lets an
                // identity column accept a supplied value.
                var cSQLBin = "SET IDENTITY_INSERT[dbo].[forma_pagamento_cartao] ON ";
                var cSQLBout = "SET IDENTITY_INSERT[dbo].[forma_pagamento_cartao] OFF ";
                var cDesativarAIN = "";
                var cDesativarAINval = "";
                // The id column and @id are put into the INSERT when auto-increment is turned off
                // or when SetarConexao is "2"; otherwise the database assigns the id.
                if (ConexaoSql.DesativarAutoIncrementoPM || (ConexaoSql.SetarConexao == "2"))
                {
                    cDesativarAIN = " forma_pagamento_cartao_id , ";
                    cDesativarAINval = "@id , ";
                }
                var cSQL = "INSERT INTO forma_pagamento_cartao(" + cDesativarAIN +
                                                                    "forma_pagamento_id" +
                                                                    ",bandeira_cartao_id )  " +
                                                                    " VALUES(" + cDesativarAINval + @" 
                         @forma_pagamento_id
                        ,@bandeira_cartao_id );";

                // Example: SetarConexao "1" and auto-increment on gives an INSERT of the two
                // foreign keys followed by SET @id = SCOPE_IDENTITY(); @id starts at the model id,
                // say 0, returns the new identity, say 57, and the model leaves with id 57.
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        if (ConexaoSql.DesativarAutoIncrementoPM)
                            command.CommandText = cSQLBin + cSQL + cSQLBout;
                        else
                            command.CommandText = cSQL + @" 
                                                    SET @id = SCOPE_IDENTITY()";
                    }
                    else if (ConexaoSql.DesativarAutoIncrementoPM)
                        command.CommandText = cSQLBin + cSQL + cSQLBout;
                    else
                        command.CommandText = cSQL;

                    // Both foreign keys are passed as ints; a value with no matching parent row
                    // fails the INSERT if the table has foreign key constraints.
                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.IdFormaPagamento;
                    command.Parameters.Add("@bandeira_cartao_id", SqlDbType.Int).Value = model.IdBandeira; ;

                    // Under SetarConexao "1", @id is an input/output parameter seeded with the
                    // model id; in any other mode it carries the id already set on the model as input.
                    if (ConexaoSql.SetarConexao == "1")
                        command.Parameters.AddWithValue("@id", model.IdFormaPagamentoCartao).Direction = ParameterDirection.InputOutput;
                    else
                        command.Parameters.Add("@id", SqlDbType.Int).Value = model.IdFormaPagamentoCartao;

                    // Without a transaction the command runs on its own; SqlCommand requires
                    // enlisting when the connection already has a pending transaction.
                    if (Tran != null)
                        command.Transaction = Tran;

                    command.ExecuteNonQuery();
                    // Outside the SCOPE_IDENTITY case @id is input-only, so this reads back the id
                    // the model already had.
                    model.IdFormaPagamentoCartao = Convert.ToInt32(command.Parameters["@id"].Value);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Método para atualizar um objeto do tipo FormaPagamentoCartao no banco de dados 
        /// </summary>
        /// <param name="model">objeto do tipo FormaPagamentoCartao</param>
        public void AtualizarRegistro(FormaPagamentoCartao model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Rewrites both foreign keys of one link row located by its own id; no row
                    // count is checked, so a missing id changes nothing and raises no error.
                    command.CommandText = @" UPDATE forma_pagamento_cartao 
                                             SET forma_pagamento_id = @forma_pagamento_id, 
                                                 bandeira_cartao_id = @bandeira_cartao_id 
                                             WHERE forma_pagamento_cartao_id = @forma_pagamento_cartao_id";

                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.IdFormaPagamento;
                    command.Parameters.Add("@bandeira_cartao_id", SqlDbType.Int).Value = model.IdBandeira;
                    command.Parameters.Add("@forma_pagamento_cartao_id", SqlDbType.Int).Value = model.IdFormaPagamentoCartao;

                    if (tran != null)
                        command.Transaction = tran;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Método para deletar um objeto do tipo FormaPagamentoCartao no banco de dados 
        /// </summary>
        /// <param name="model">objeto do tipo FormaPagamentoCartao</param>
        public bool ExcluirRegistro(FormaPagamentoCartao model)
        {
            // Stays false when no row had the given id, letting callers tell a missing row from a
            // deleted one.
            bool bExcluiu = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Runs without a transaction, unlike the insert and update.
                    command.CommandText = "DELETE FROM forma_pagamento_cartao WHERE forma_pagamento_cartao_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdFormaPagamentoCartao;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        bExcluiu = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bExcluiu;
        }

        /// <summary>
        /// Deletes every brand link of one payment method, for example before a fresh set of brands
        /// is inserted for it.
        /// </summary>
        public bool ExcluirRegistroBandeiras(int IdFormaPagamento)
        {
            bool bExcluiu = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM forma_pagamento_cartao WHERE forma_pagamento_id = @forma_pagamento_id";

                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = IdFormaPagamento;

                    // Returns true when at least one link existed; a payment method with no brands
                    // gives false, not an error.
                    if (command.ExecuteNonQuery() > 0)
                    {
                        bExcluiu = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bExcluiu;
        }

        /// <summary>
        /// Método para pegar um objeto do tipo FormaPagamentoCartao filtrando pela chave primária
        /// </summary>
        /// <param name="Keys">Chave primária da tabela</param>
        /// <returns>objeto do tipo FormaPagamentoCartao</returns>
        public FormaPagamentoCartao LocalizarRegistro(params object[] Keys)
        {
            // Stays null when the id matches no row, so callers must check for null.
            FormaPagamentoCartao model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE forma_pagamento_cartao_id=@Id";
                    // Only the first key is used; an empty Keys array throws before the query
                    // runs.
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new FormaPagamentoCartao();
                            // At most one row is read, as the primary key filter yields one;
                            // nome_bandeira (column 3) is not mapped onto the model.
                            reader.Read();

                            model.IdFormaPagamentoCartao = reader.GetInt32(0);
                            model.IdFormaPagamento = reader.GetInt32(1);
                            model.IdBandeira = reader.GetInt32(2);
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
        /// Despite the parameter name, the filter is on forma_pagamento_id, returning the active
        /// brand links of one payment method together with brand names.
        /// </summary>
        public DataTable getDataTable(int IdBandeira)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // The unqualified inativa column is resolved by SQL Server against the joined
                // tables; only rows where it equals 'N' are returned.
                command.CommandText = sSqlPadrao + " WHERE inativa='N' AND forma_pagamento_id=@Id";
                command.Parameters.Add("@Id", SqlDbType.Int).Value = IdBandeira;

                try
                {
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                    DataTable dt = new DataTable();
                    // Fill opens the connection itself when it is closed and closes it again, so
                    // this method can also run on a closed connection.
                    dataAdapter.Fill(dt);
                    return dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Método para listar os registros da tabela filtrando pela cláusula WHERE informada
        /// </summary>
        /// <param name="cWHERE">Cláusula WHERE a ser acrescentada à consulta</param>
        /// <returns>registros do tipo FormaPagamentoCartao</returns>
        public IEnumerable<FormaPagamentoCartao> TodosRegistros(string cWHERE)
        {
            // The body is an iterator, so no query runs until the result is enumerated, and the
            // command and reader stay open until enumeration ends or is disposed.
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    // cWHERE is appended right after the join, so it must begin with a space and
                    // its own WHERE keyword, for example " WHERE FC.forma_pagamento_id = 3".
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // Each row becomes one model; as in LocalizarRegistro the brand name is read
                    // by the query but not copied.
                    while (reader.Read())
                    {
                        yield return new FormaPagamentoCartao
                        {
                            IdFormaPagamentoCartao = reader.GetInt32(0),
                            IdFormaPagamento = reader.GetInt32(1),
                            IdBandeira = reader.GetInt32(2),
                        };
                    }
                }
            }
        }
    }
}
