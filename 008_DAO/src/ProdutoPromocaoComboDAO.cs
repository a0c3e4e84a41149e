/*
 * Data access for promotion combos in SQL Server through one open SqlConnection that the caller
 * supplies and owns; every method builds a fresh SqlCommand from it. The combo table gets insert,
 * update, delete, lookup by id and filtered listing, and the reads map rows by column position
 * from the shared SELECT text. Two scratch tables, produto_promocao_combo_temp and
 * produto_promocao_combo_rateio_temp, are written and read per terminal_id, and the aggregate
 * queries sum over those rows. Scratch rows stay in both scratch tables until ExcluirRegistroTemp
 * or ExcluirRegistroRateioTemp deletes them for that terminal.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class ProdutoPromocaoComboDAO
    {
        /// <summary>
        /// Every method creates its commands from this connection, and the class never opens,
        /// closes or disposes it, so its lifetime belongs to the caller.
        /// </summary>
        private SqlConnection _connection;
        String sSqlPadrao = @"SELECT   
                                    PR.produto_promocao_combo_id , 
                                    PR.nome_produto_promocao_combo , 
                                    PR.valor_compra , 
                                    PR.tag , 
                                    PR.produto_id , 
                                    p.nome_produto , 
                                    PR.percentual_desconto , 
                                    PR.quantidade_item , 
                                    PR.inativo , 
                                    PR.data_cadastro , 
                                    PR.usuario_cadastro_id , 
                                    PR.data_ultima_alteracao , 
                                    PR.usuario_alteracao_id   
                                    FROM produto_promocao_combo PR (NOLOCK) 
                                    INNER JOIN produto P (NOLOCK) on (p.produto_id = PR.produto_id ) ";
        /// <summary>
        /// Construtor 
        /// </summary>
        /// <param name="connection">Objeto Conexão aberta</param>
        public ProdutoPromocaoComboDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        /// <summary>
        /// Utilizado somente quando uma transação sqlserver precisa participar de um lote de inserções 
        /// </summary>
        /// <param name="model">Objeto de persistencia model</param>
        /// <param name="Tran">Caso não for passado nenhum argumento nesse parametro irá utilizar uma transação isolada.</param>
        public ProdutoPromocaoCombo InserirRegistro(ProdutoPromocaoCombo model, SqlTransaction Tran )
        {
            // On any failure the method passes a message with its name and the error text to
            // MsgErroException.GeraMsgException, then rethrows; the model is returned only when
            // the insert succeeds.
            try
            {
                /*Instanciando o objeto comando*/
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    /*Passando o tipo de comando que irá rodar*/
                    cmd.CommandType = CommandType.Text;
                    /*Atribuindo a query de inserção no comando sql*/
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        // When ConexaoSql.SetarConexao is "1", the id column is left to the
                        // database and the new identity is copied into the output parameter @id by
                        // SCOPE_IDENTITY() within the same batch.
                        cmd.CommandText = @"INSERT INTO produto_promocao_combo(
nome_produto_promocao_combo ,
 valor_compra , 
tag ,  
produto_id , 
percentual_desconto , 
quantidade_item , 
inativo , 
usuario_cadastro_id 
)
VALUES  
(
@nome_produto_promocao_combo ,
 @valor_compra , 
@tag ,  
@produto_id , 
@percentual_desconto , 
@quantidade_item , 
@inativo , 
@usuario_cadastro_id 
) 
 SET @id = SCOPE_IDENTITY()";
                    }
                    else
                    {
                        // In every other mode the id column is written explicitly from @id, so the
                        // caller must set produto_promocao_combo_id before calling; whatever value
                        // the model holds, 0 included, is inserted.
                        cmd.CommandText = @"INSERT INTO produto_promocao_combo(
produto_promocao_combo_id,
nome_produto_promocao_combo ,
 valor_compra , 
tag ,  
produto_id , 
percentual_desconto , 
quantidade_item , 
inativo , 
usuario_cadastro_id 
)
VALUES  
(
@id ,
@nome_produto_promocao_combo ,
 @valor_compra , 
@tag ,  
@produto_id , 
@percentual_desconto , 
@quantidade_item , 
@inativo , 
@usuario_cadastro_id 
) ";
                    }
                    /*Preenchendo os parametros da query sql -- Evite o cmd.parameters.addwithvalue*/
                            cmd.Parameters.Add("@nome_produto_promocao_combo", SqlDbType.NVarChar).Value = model.nome_produto_promocao_combo;
                            cmd.Parameters.Add("@valor_compra", SqlDbType.Decimal).Value = model.valor_compra;
                            cmd.Parameters.Add("@tag", SqlDbType.NVarChar).Value = model.tag;
                            cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                            cmd.Parameters.Add("@percentual_desconto", SqlDbType.Decimal).Value = model.percentual_desconto;
                            cmd.Parameters.Add("@quantidade_item", SqlDbType.Int).Value = model.quantidade_item;
                            // inativo is stored as text; ValidaPromocaoCombo and
                            // GetTotalProdutosPromocaoCombo count only combos whose value is 'N'.
                            cmd.Parameters.Add("@inativo", SqlDbType.NVarChar).Value = model.inativo;
                            cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    /*IdDaSequencia*/
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        // The value 0 makes the parameter an Int32; as an output it receives the
                        // identity after ExecuteNonQuery, and the assignment after execution
                        // converts it into the model's id, e.g. a new row with identity 42 leaves
                        // model.produto_promocao_combo_id = 42.
                        cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    }
                    else
                    {
                        // As an input parameter, @id is read back unchanged after execution, so
                        // the model keeps the id the caller gave it.
                        cmd.Parameters.Add("@id", SqlDbType.Int).Value = model.produto_promocao_combo_id;
                    }
                    // With a transaction the insert joins it and is undone if the caller rolls
                    // back; with null it runs on its own and commits immediately.
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    /*Executar a consulta*/
                    cmd.ExecuteNonQuery();
                    /*Atribuindo o id gerado pelo sql para o objeto gerar result*/
                    model.produto_promocao_combo_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : ProdutoPromocaoComboDAO.InserirRegistro\n Erro :" + erro.Message);
                throw erro;
            }
            /*Retornando o model para a aplicação*/
            return model;
        }
        /// <summary>
        /// Utilizado somente quando uma transação sqlserver precisa participar de um lote de atualizações
        /// </summary>
        /// <param name="model">Objeto de persistencia model</param>
        /// <param name="Tran">Caso não for passado nenhum argumento nesse parametro irá utilizar uma transação isolada.</param>
        public void AtualizarRegistro(ProdutoPromocaoCombo model, SqlTransaction Tran)
        {
            // Errors are reported to MsgErroException.GeraMsgException with this method's name and
            // rethrown. The affected row count is ignored, so an id that matches no row changes
            // nothing and raises no error.
            try
            {
                /*Instanciando o objeto comando*/
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    /*Passando o tipo de comando*/
                    cmd.CommandType = CommandType.Text;
                    /*Atribuindo a cadeira sql nesse comando*/
                    cmd.CommandText = @" UPDATE produto_promocao_combo 
     SET nome_produto_promocao_combo = @nome_produto_promocao_combo,
          valor_compra = @valor_compra , 
         tag = @tag ,  
         produto_id = @produto_id , 
         percentual_desconto = @percentual_desconto , 
         quantidade_item = @quantidade_item , 
         inativo = @inativo , 
         data_ultima_alteracao=@data_ultima_alteracao, 
         usuario_alteracao_id=@usuario_alteracao_id 
   WHERE produto_promocao_combo_id = @produto_promocao_combo_id";
                    /*Passar os parametros que irão na querry sql*/
                    cmd.Parameters.Add("@nome_produto_promocao_combo", SqlDbType.NVarChar).Value = model.nome_produto_promocao_combo;
                    cmd.Parameters.Add("@valor_compra", SqlDbType.Decimal).Value = model.valor_compra;
                    cmd.Parameters.Add("@tag", SqlDbType.NVarChar).Value = model.tag;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@percentual_desconto", SqlDbType.Decimal).Value = model.percentual_desconto;
                    cmd.Parameters.Add("@quantidade_item", SqlDbType.Int).Value = model.quantidade_item;
                    cmd.Parameters.Add("@inativo", SqlDbType.NVarChar).Value = model.inativo;
                    // Mode "1" writes the model's own data_ultima_alteracao; other modes ignore
                    // that property and stamp the current local time of the machine running this
                    // code.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    }
                    else
                    {
                        DateTime data = DateTime.Now;
                        cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = data;
                    }
                    cmd.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    // Only this parameter selects the row; all other model values overwrite the
                    // stored ones, and data_cadastro and usuario_cadastro_id are left as they are.
                    cmd.Parameters.Add("@produto_promocao_combo_id", SqlDbType.Int).Value = model.produto_promocao_combo_id;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    /*Executando o comando sql*/
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : ProdutoPromocaoComboDAO.AtualizarRegistro\n Erro :" + erro.Message);
                throw erro;
            }
        }

        /// <summary>
        /// Deletes the combo by its id alone and ignores every other field of the model. Returns
        /// true when at least one row was removed and false when the id matched nothing, e.g.
        /// deleting id 5 twice gives true and then false.
        /// </summary>
        public bool ExcluirRegistro(ProdutoPromocaoCombo model)
        {
            bool cResult = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @"DELETE FROM produto_promocao_combo 
 WHERE produto_promocao_combo_id=@produto_promocao_combo_id";
                    /*Passar os parametros que irão na querry sql*/
                    cmd.Parameters.Add("@produto_promocao_combo_id", SqlDbType.Int).Value = model.produto_promocao_combo_id;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        cResult = true;
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return cResult;
        }

        /// <summary>
        /// Returns null when no combo has the id; otherwise a model filled from the first row of
        /// the shared SELECT, including nome_produto from the joined produto row.
        /// </summary>
        public ProdutoPromocaoCombo LocalizarRegistro(int _id, SqlTransaction Tran)
        {
            ProdutoPromocaoCombo model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    // The filter uses the PR alias defined in sSqlPadrao, and the leading space
                    // keeps it apart from the join clause.
                    cmd.CommandText = sSqlPadrao + " WHERE PR.produto_promocao_combo_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = _id;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // HasRows is checked before Read so an empty result leaves model null
                        // instead of reading a missing row.
                        if (reader.HasRows)
                        {
                            model = new ProdutoPromocaoCombo();
                            reader.Read();
                            model.produto_promocao_combo_id = reader.GetInt32(0);
                            // Name, tag, product name, quantity and inativo are read with no null
                            // check, so a NULL in any of those columns throws; the nullable
                            // columns below fall back to 0 or null.
                            model.nome_produto_promocao_combo = reader.GetString(1);
                            model.valor_compra = reader.GetDecimal(2);
                            model.tag = reader.GetString(3);
                            model.produto_id = reader.GetInt32(4);
                            model.nome_produto = reader.GetString(5);
                            model.percentual_desconto = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0;
                            model.quantidade_item = reader.GetInt32(7);
                            model.inativo = reader.GetString(8);
                            model.data_cadastro = !reader.IsDBNull(9) ? reader.GetDateTime(9) : (DateTime?)null;
                            model.usuario_cadastro_id = !reader.IsDBNull(10) ? reader.GetInt32(10) : 0;
                            model.data_ultima_alteracao = !reader.IsDBNull(11) ? reader.GetDateTime(11) : (DateTime?)null;
                            model.usuario_alteracao_id = !reader.IsDBNull(12) ? reader.GetInt32(12) : 0;
                        }
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return model;
        }

        /// <summary>
        /// Runs lazily: the query executes on the first MoveNext, one model is yielded per row, and
        /// the command and reader stay open until enumeration ends or the enumerator is disposed.
        /// While that reader is open the same connection cannot run another command unless multiple
        /// active result sets are enabled.
        /// </summary>
        public IEnumerable<ProdutoPromocaoCombo> TodosRegistros(string cWHERE)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // An empty string runs the bare SELECT. A null also ends up as the bare SELECT,
                // because appending null to a string adds nothing. Any other text is appended
                // verbatim, so it must be a full clause such as " WHERE PR.inativo = 'N'" using
                // the aliases PR and P.
                if (cWHERE == "")
                {
                    cmd.CommandText = sSqlPadrao;
                }
                else
                {
                    cmd.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Uses the same positional mapping and null fallbacks as
                        // LocalizarRegistro, so the two must change together with sSqlPadrao.
                        ProdutoPromocaoCombo model = new ProdutoPromocaoCombo
                        {
                            produto_promocao_combo_id = reader.GetInt32(0),

                            nome_produto_promocao_combo = reader.GetString(1),

                            valor_compra = reader.GetDecimal(2),

                            tag = reader.GetString(3),

                            produto_id = reader.GetInt32(4),

                            nome_produto = reader.GetString(5),

                            percentual_desconto = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,

                            quantidade_item = reader.GetInt32(7),

                            inativo = reader.GetString(8),

                            data_cadastro = !reader.IsDBNull(9) ? reader.GetDateTime(9) : (DateTime?)null,

                            usuario_cadastro_id = !reader.IsDBNull(10) ? reader.GetInt32(10) : 0,

                            data_ultima_alteracao = !reader.IsDBNull(11) ? reader.GetDateTime(11) : (DateTime?)null,

                            usuario_alteracao_id = !reader.IsDBNull(12) ? reader.GetInt32(12) : 0,

                        };
                        yield return model;
                    }
                }
            }
        }

        /// <summary>
        /// Overload for the per-terminal scratch table of items: inserts one row tagged with
        /// terminal_id and writes the generated identity back into produto_promocao_combo_temp_id.
        /// Errors are reported with this method's name and rethrown.
        /// </summary>
        public ProdutoPromocaoComboTemp InserirRegistro(ProdutoPromocaoComboTemp model  )
        {
            try
            {
                /*Instanciando o objeto comando*/
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    /*Passando o tipo de comando que irá rodar*/
                    cmd.CommandType = CommandType.Text;
                    /*Atribuindo a query de inserção no comando sql*/
                    cmd.CommandText = @"INSERT INTO produto_promocao_combo_temp(
produto_id , 
quantidade_item , 
total_compra_item , 
terminal_id
)
VALUES  
(
 @produto_id , 
@quantidade_item , 
@total_compra_item , 
@terminal_id
) 
 SET @id = SCOPE_IDENTITY()";
                    /*Preenchendo os parametros da query sql -- Evite o cmd.parameters.addwithvalue*/
                            cmd.Parameters.Add("@terminal_id", SqlDbType.Int).Value = model.terminal_id;
                            cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                            cmd.Parameters.Add("@quantidade_item", SqlDbType.Decimal).Value = model.quantidade_item;
                            cmd.Parameters.Add("@total_compra_item", SqlDbType.Decimal).Value = model.total_compra_item;
                    // Output parameter typed Int32 by its 0 value; SET @id = SCOPE_IDENTITY() at
                    // the end of the batch fills it with the identity just created.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    /*Executar a consulta*/
                    cmd.ExecuteNonQuery();
                    /*Atribuindo o id gerado pelo sql para o objeto gerar result*/
                    model.produto_promocao_combo_temp_id = Convert.ToInt32(cmd.Parameters["@id"].Value);                        
                }
            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : ProdutoPromocaoComboDAO.InserirRegistro\n Erro :" + erro.Message);
                throw erro;
            }
            /*Retornando o model para a aplicação*/
            return model;
        }

        /// <summary>
        /// Overload for the per-terminal apportionment scratch table: stores quantity, discounted
        /// quantity and discount value for a product and returns the model with
        /// produto_promocao_combo_rateio_temp_id set from SCOPE_IDENTITY().
        /// </summary>
        public ProdutoPromocaoComboRateioTemp InserirRegistro(ProdutoPromocaoComboRateioTemp model)
        {
            try
            {
                /*Instanciando o objeto comando*/
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    /*Passando o tipo de comando que irá rodar*/
                    cmd.CommandType = CommandType.Text;
                    /*Atribuindo a query de inserção no comando sql*/
                    cmd.CommandText = @"INSERT INTO produto_promocao_combo_rateio_temp(
produto_id , 
quantidade_item , 
quantidade_descontada , 
valor_desconto , 
terminal_id
)
VALUES  
(
 @produto_id , 
@quantidade_item , 
@quantidade_descontada , 
@valor_desconto , 
@terminal_id
) 
 SET @id = SCOPE_IDENTITY()";
                    /*Preenchendo os parametros da query sql -- Evite o cmd.parameters.addwithvalue*/
                            cmd.Parameters.Add("@terminal_id", SqlDbType.Int).Value = model.terminal_id;
                            cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                            cmd.Parameters.Add("@quantidade_item", SqlDbType.Decimal).Value = model.quantidade_item;
                            cmd.Parameters.Add("@quantidade_descontada", SqlDbType.Decimal).Value = model.quantidade_descontada;
                            cmd.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    /*Executar a consulta*/
                    cmd.ExecuteNonQuery();
                    /*Atribuindo o id gerado pelo sql para o objeto gerar result*/
                    model.produto_promocao_combo_rateio_temp_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : ProdutoPromocaoComboDAO.InserirRegistro (ProdutoPromocaoComboRateioTemp)\n Erro :" + erro.Message);
                throw erro;
            }
            /*Retornando o model para a aplicação*/
            return model;
        }

        /// <summary>
        /// Lazily yields the terminal's apportionment rows, running the query on the first MoveNext
        /// and keeping the reader open until enumeration ends. NULL columns become 0.
        /// </summary>
        public IEnumerable<ProdutoPromocaoComboRateioTemp> PromocaoRateio(int IdTerminal, SqlTransaction Tran)
        {
            // Rows with valor_desconto of 0 or below are left out, so only products that actually
            // received a discount come back.
            string Sql = @" SELECT produto_promocao_combo_rateio_temp_id , produto_id , quantidade_item ,
         quantidade_descontada , valor_desconto     FROM produto_promocao_combo_rateio_temp(NOLOCK)
WHERE valor_desconto > 0 and terminal_id =  @terminal_id";
            SqlCommand cmd = new SqlCommand();
            using (cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // Tran may be null, in which case the read runs outside any transaction; with one,
                // it sees that transaction's uncommitted apportionment changes.
                cmd.Transaction = Tran;
                cmd.CommandText = Sql;
                cmd.Parameters.Add("@terminal_id", SqlDbType.Int).Value = IdTerminal;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new ProdutoPromocaoComboRateioTemp
                        {
                            produto_promocao_combo_rateio_temp_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            produto_id = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,
                            quantidade_item = !reader.IsDBNull(2) ? reader.GetInt32(2) : 0,
                            quantidade_descontada = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            valor_desconto = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Adds Quantidade to quantidade_descontada rather than replacing it, for every
        /// apportionment row of that product on that terminal; e.g. a stored 1 plus Quantidade 2
        /// becomes 3, and a repeated call adds again. No matching row means no change and no error.
        /// Errors are reported under the name AtualizarRegistro and rethrown.
        /// </summary>
        public void AtualizarRateio(decimal Quantidade,int Idproduto , int IdTerminal , SqlTransaction Tran)
        {
            try
            {
                /*Instanciando o objeto comando*/
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    /*Passando o tipo de comando*/
                    cmd.CommandType = CommandType.Text;
                    /*Atribuindo a cadeira sql nesse comando*/
                    cmd.CommandText = @" UPDATE produto_promocao_combo_rateio_temp 
     SET quantidade_descontada = quantidade_descontada + @quantidade_descontada 
   WHERE produto_id = @produto_id AND terminal_id = @terminal_id";                   

                    /*Passar os parametros que irão na querry sql*/
                            cmd.Parameters.Add("@quantidade_descontada", SqlDbType.Decimal).Value = Quantidade;
                            cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = Idproduto;
                            cmd.Parameters.Add("@terminal_id", SqlDbType.Int).Value = IdTerminal;                    

                    // Assigning the caller's transaction, possibly null, lets this update take
                    // part in the same batch as the other apportionment calls.
                    cmd.Transaction = Tran;
                    /*Executando o comando sql*/
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : ProdutoPromocaoComboDAO.AtualizarRegistro\n Erro :" + erro.Message);
                throw erro;
            }
        }

        /// <summary>
        /// Clears every apportionment scratch row of one terminal. Returns true only if something
        /// was deleted, so an already empty terminal yields false, which is not an error.
        /// </summary>
        public bool ExcluirRegistroRateioTemp(int IdTerminal)
        {
            bool cResult = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @"DELETE FROM produto_promocao_combo_rateio_temp
 WHERE terminal_id = @terminal_id";
                    cmd.Parameters.Add("@terminal_id", SqlDbType.Int).Value = IdTerminal;
                    
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        cResult = true;
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return cResult;
        }

        /// <summary>
        /// Clears every item scratch row of one terminal. Until this runs, earlier rows of that
        /// terminal keep counting in ValidaPromocaoCombo, ProdutosPromocaoPorQuantidade and
        /// GetTotalProdutosPromocaoCombo. Returns false when nothing was there.
        /// </summary>
        public bool ExcluirRegistroTemp(int IdTerminal)
        {
            bool cResult = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @"DELETE FROM produto_promocao_combo_temp
 WHERE terminal_id = @terminal_id";
                    cmd.Parameters.Add("@terminal_id", SqlDbType.Int).Value = IdTerminal;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        cResult = true;
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return cResult;
        }

        /// <summary>
        /// Lazily yields one row per product in the terminal's scratch items that also has an
        /// active combo (inativo = 'N'), together with that combo's purchase value, tag, discount
        /// percentage and required quantity.
        /// </summary>
        public IEnumerable<ProdutoPromocaoCombo> ValidaPromocaoCombo(int IdTerminal)
        {
            // Totals multiply each scratch row's quantity by its total_compra_item before summing;
            // e.g. rows (2, 10.00) and (1, 10.00) for product 7 give quantity 3 and total 30.00.
            // Grouping also by the combo's columns yields separate rows when one product has
            // active combos with different settings.
            string Sql = @" SELECT  T.produto_id , SUM(T.quantidade_item) AS
                                    quantidade_item_combo , 
                                 sum(T.quantidade_item * T.total_compra_item) AS total_compra_item , P.valor_compra , 
                                 P.tag , P.percentual_desconto , P.quantidade_item
     FROM produto_promocao_combo_temp T(NOLOCK)
     INNER JOIN produto_promocao_combo P (NOLOCK)ON(P.produto_id = t.produto_id)
     WHERE P.inativo = 'N' and terminal_id = @terminal_id GROUP BY T.produto_id, P.valor_compra, P.tag, P.percentual_desconto, P.quantidade_item ";
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = Sql;
                cmd.Parameters.Add("@terminal_id", SqlDbType.Int).Value = IdTerminal;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Column 1, the summed scratch quantity, goes into quantidade_item, and
                        // column 6, the combo's own quantidade_item, goes into
                        // quantidade_item_combo; NULLs become 0 or an empty tag.
                        yield return new ProdutoPromocaoCombo
                        {
                           produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                           quantidade_item = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,
                           total_compra_item = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                           valor_compra = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                           tag = !reader.IsDBNull(4) ? reader.GetString(4) : "",
                           percentual_desconto = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                           quantidade_item_combo = !reader.IsDBNull(6) ? reader.GetInt32(6) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Returns quantidade_descontada of the first apportionment row for the product and
        /// terminal, or 0 when none exists. A NULL stored value throws because GetDecimal has no
        /// null check.
        /// </summary>
        public decimal GetQuantidadeDescontada(int IdProduto, int IdTerminal, SqlTransaction Tran)
        {
            string Sql = $@"SELECT quantidade_descontada 
      FROM produto_promocao_combo_rateio_temp (NOLOCK)
  WHERE terminal_id = @terminal_id AND produto_id = @produto_id";
            decimal decreturn = 0;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Transaction = Tran;
                    cmd.CommandText = Sql;

                    cmd.Parameters.Add("@terminal_id", SqlDbType.Int).Value = IdTerminal;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // Only the first row is read, so if several apportionment rows share the
                        // product and terminal, the others are ignored here although
                        // AtualizarRateio updates all of them.
                        if (reader.HasRows)
                        {
                            reader.Read();
                            decreturn = reader.GetDecimal(0);
                        }
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return decreturn;
        }
            
        /// <summary>
        /// Lazily yields, per product in the terminal's scratch items, the summed quantity and
        /// value together with the product's quantity-discount settings from the produto table. The
        /// combo table is not joined, so no inativo filter applies here.
        /// </summary>
        public IEnumerable<ProdutoPromocaoCombo> ProdutosPromocaoPorQuantidade(int IdTerminal)
        {
            // Totals are built as in ValidaPromocaoCombo: SUM(quantidade_item * total_compra_item)
            // per product, e.g. rows (3, 4.00) and (1, 4.00) give quantity 4 and total 16.00.
            string Sql = @" SELECT  T.produto_id , SUM(T.quantidade_item) AS
             quantidade_item_combo, 
 sum(T.quantidade_item * T.total_compra_item) AS total_compra_item , P.quantidade_desconto,
 P.quantidade_limite_desconto_por_quantidade , 
 P.tipo_desconto_por_quantidade, p.desconto_por_quantidade
  FROM produto_promocao_combo_temp T(NOLOCK)
  INNER JOIN produto P(NOLOCK)ON(P.produto_id = t.produto_id)
  WHERE terminal_id = @terminal_id GROUP BY T.produto_id, P.quantidade_desconto, P.quantidade_limite_desconto_por_quantidade , P.tipo_desconto_por_quantidade, p.desconto_por_quantidade ";
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = Sql;
                cmd.Parameters.Add("@terminal_id", SqlDbType.Int).Value = IdTerminal;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Column 1, the summed scratch quantity, goes into quantidade_item; the
                        // discount settings keep their own names, with NULL numbers becoming 0 and
                        // a NULL type becoming an empty string.
                        yield return new ProdutoPromocaoCombo
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            quantidade_item = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,
                            total_compra_item = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                            quantidade_desconto = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            quantidade_limite_desconto_por_quantidade = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            tipo_desconto_por_quantidade = !reader.IsDBNull(5) ? reader.GetString(5) : "",
                            desconto_por_quantidade = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value of all the terminal's scratch items whose product has an active combo,
        /// as the sum of total_compra_item * quantidade_item; e.g. rows (5.00, 2) and (3.00, 1)
        /// give 13.00.
        /// </summary>
        public decimal GetTotalProdutosPromocaoCombo(int IdTerminal)
        {
            decimal decretorno = 0;

            // A SUM with no matching rows still returns one row holding NULL, which is why the
            // null check below, and not HasRows, is what yields 0 for a terminal with no eligible
            // items.
            string Sql = $@" SELECT SUM(P.total_compra_item * p.quantidade_item) AS total_compra_item 
  FROM produto_promocao_combo_temp P(NOLOCK)
  INNER JOIN produto_promocao_combo C (NOLOCK)ON(c.produto_id = p.produto_id)
  WHERE C.inativo = 'N' AND P.terminal_id = @terminal_id ";
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = Sql;
                    cmd.Parameters.Add("@terminal_id", SqlDbType.Int).Value = IdTerminal;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            decretorno = !reader.IsDBNull(0) ? reader.GetDecimal(0) : 0;
                        }
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return decretorno;
        }

        /// <summary>
        /// Returns true when the product already belongs to some combo row other than promocao_id,
        /// so one product can be checked against all combos except the one being edited. Passing an
        /// id that matches no combo checks against every combo.
        /// </summary>
        public Boolean LocalizarProdutoEmQualquerPromoPorIdProd(int produto_id, int promocao_id)
        {
            // Only the presence of a row matters; the selected columns are never read.
            String sql = @"SELECT 
                                * 
                            FROM 
                                produto_promocao_combo 
                            WHERE 
                                produto_id = @produto_id 
                            and
	                            produto_promocao_combo_id != @promocao_id";
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sql;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = produto_id;
                    cmd.Parameters.Add("@promocao_id", SqlDbType.Int).Value = promocao_id;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // The first row is read only to confirm a match, and the using blocks
                        // still dispose the reader and command when returning from inside them.
                        if (reader.HasRows)
                        {
                            reader.Read();
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
        }
    }
}
