using POJOS;
using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;

namespace DAO
{
    public class PagamentoDAO 
    {

        private SqlConnection _connection;
        public static int IdPagamento { get; set; }

        private string sSqlPadrao = "SELECT pagamento_id, data_pagamento, valor_pago , "+
        "hora_cadastro , tipo, observacao " +
        " FROM pagamento ";

        public PagamentoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// hora_cadastro is not in the insert list, so its value is left to the database and only
        /// shows up in HoraCadastro when the row is read back. The new identity is written into
        /// model.IdPagamento, and the same instance is returned.
        /// </summary>
        public Pagamento InserirRegistro(Pagamento model, SqlTransaction tran)
        {

            try
            {
                using (var cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "INSERT INTO pagamento(data_pagamento, valor_pago  , "+ 
                        "tipo , empresa_id, observacao) " +
                        " VALUES(" +
                        "  @data_pagamento, @valor_pago , @tipo , @empresa_id, @observacao " +
                        ") SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = model.Tipo;
                    cmd.Parameters.Add("@data_pagamento", SqlDbType.DateTime).Value = model.DataPagamento;
                    cmd.Parameters.Add("@valor_pago", SqlDbType.Decimal).Value = model.Valor;
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.IdEmpresa;
                    cmd.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.Observacao;

                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }

                    cmd.ExecuteNonQuery();

                    model.IdPagamento = Convert.ToInt32(cmd.Parameters["@id"].Value);

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Changes only data_pagamento and valor_pago for the row matching model.IdPagamento; tipo,
        /// observacao and empresa_id stay as stored. It takes no transaction, so the command runs
        /// outside any transaction the caller holds.
        /// </summary>
        public void AtualizarRegistro(Pagamento model)
        {

            try
            {
                using (var cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE pagamento " +
                                      "     SET data_pagamento = @data_pagamento, "+
                                      "          valor_pago = @valor_pago "+
                                      "  WHERE pagamento_id = @pagamento_id";

                    cmd.Parameters.Add("@data_pagamento", SqlDbType.DateTime).Value = model.DataPagamento;
                    cmd.Parameters.Add("@valor_pago", SqlDbType.Decimal).Value = model.Valor;
                    cmd.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = model.IdPagamento;

                    cmd.ExecuteNonQuery();


                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
                    
        }

        /// <summary>
        /// Deletes by model.IdPagamento alone and returns true only when a row was removed.
        /// </summary>
        public bool ExcluirRegistro(Pagamento model, SqlTransaction tran)
        {
            bool status = false;

            try
            {

                using (var cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM pagamento " +
                               " WHERE pagamento_id=@Id";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdPagamento;

                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        status = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return status;
        }

        /// <summary>
        /// Binds Keys[0] as Int and returns null when nothing matches. Valor and Tipo are read
        /// without a NULL check, so a NULL in valor_pago or tipo makes the read throw.
        /// </summary>
        public Pagamento LocalizarRegistro(params object[] Keys)
        {
            Pagamento model = null;
            try
            {

                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao +
                                      " WHERE pagamento_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var dados = cmd.ExecuteReader())
                    {
                        if (dados.HasRows)
                        {
                            model = new Pagamento();
                            dados.Read();

                            // pagamento_id is read by name and parsed from its string form, unlike
                            // the index-based reads that follow.
                            model.IdPagamento = int.Parse(dados["pagamento_id"].ToString());
                            model.DataPagamento = dados.IsDBNull(1) ? null : (DateTime?)dados.GetDateTime(1); 
                            model.Valor = dados.GetDecimal(2);
                            // GetTimeSpan expects hora_cadastro to be a SQL time column; NULL
                            // becomes a null HoraCadastro.
                            model.HoraCadastro = dados.IsDBNull(3) ? null : (TimeSpan?)dados.GetTimeSpan(3); 
                            model.Tipo = dados.GetString(4);
                            model.Observacao = dados.IsDBNull(5) ? "" : dados.GetString(5);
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
        /// Runs the given text as-is and buffers every row in memory. SqlDataAdapter.Fill opens the
        /// connection if it is closed and closes it again afterwards, so this method also works on
        /// a closed connection.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;

                try
                {

                    var dataTable = new SqlDataAdapter(command);
                    //Cria tabela par armazenar os dados
                    DataTable data = new DataTable();

                    //Eecuta a instrução no banco de dados
                    dataTable.Fill(data);

                    //Retorna o Resultado da consulta
                    return data;
                }
                catch (Exception ex)
                {

                    throw ex;
                }
            }
        }

        /// <summary>
        /// cWHERE is appended with no separator, which works because sSqlPadrao ends with a space.
        /// For example, "WHERE tipo = 'X'" yields "… FROM pagamento WHERE tipo = 'X'". A null
        /// cWHERE fails the == "" test but concatenates as empty, so it returns all rows, just as
        /// "" does.
        /// </summary>
        public IEnumerable<Pagamento> TodosRegistros(string cWHERE)
        {

            using (var command = _connection.CreateCommand())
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

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {


                        // Columns 2 and 4 are read without a NULL check, so a NULL valor_pago or
                        // tipo aborts the enumeration partway through.
                        var model = new Pagamento
                        {

                            IdPagamento = int.Parse(reader["pagamento_id"].ToString()),
                            DataPagamento = reader.IsDBNull(1) ? null : (DateTime?)reader.GetDateTime(1),
                            Valor = reader.GetDecimal(2),
                            HoraCadastro = reader.IsDBNull(3) ? null : (TimeSpan?)reader.GetTimeSpan(3),
                            Tipo = reader.GetString(4),
                            Observacao = reader.IsDBNull(5) ? "" : reader.GetString(5)

                        };

                        yield return model;

                    }

                }
            }
        }
    }
}
