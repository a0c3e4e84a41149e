/*
 * Writes changes to product cost, price, supplier, unit, tax codes and location into the produto
 * and produto_custo tables, and deletes a product or all barcode rows. Each method builds one
 * parameterized SQL command on the shared _connection and runs it with ExecuteNonQuery. The two
 * price methods pair the price UPDATE with an optional INSERT into produto_alteracao_preco, and in
 * both the UPDATE runs first. Methods that take a SqlTransaction enlist every command they create
 * in it when it is non-null, so a caller can group several of these writes and commit or roll them
 * back together. Methods without a transaction parameter run their command on its own, and every
 * catch block rethrows, so rollback and error handling stay with the caller.
 */
using POJOS;
using System;
using System.Data.SqlClient;

namespace DAO
{
    public partial class ProdutoDAO
    {
        /// <summary>
        /// Points the product's produto row at a new supplier. The row is chosen by produto_id
        /// alone, so the change applies to the product as a whole and not to one store. If
        /// ProdutoID matches no row, nothing changes and no error is raised.
        /// </summary>
        public void AtualizarFornecedor(int ProdutoID, int FornecedorID, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = @" UPDATE produto    SET    fornecedor_id = @fornecedor_id  WHERE produto_id = @produto_id ";
                    command.Parameters.Add("@fornecedor_id", System.Data.SqlDbType.Decimal).Value = FornecedorID;
                    command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = ProdutoID;

                    // Enlisting is optional. With Tran null the update commits as soon as it runs.
                    // With Tran set, it is undone if the caller rolls Tran back. SqlClient
                    // requires this assignment whenever a transaction is open on _connection, so
                    // callers inside a transaction must pass it.
                    if (Tran != null) { command.Transaction = Tran; }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Rethrows so the caller sees the failure and can roll back Tran. Nothing is
                // logged or swallowed here.
                throw ex;
            }
        }

        /// <summary>
        /// Writes all eight sale price columns from model into produto_custo. When model2 is
        /// supplied, it also logs one price-change record. Both commands share Tran, so a rollback
        /// undoes both. Without Tran, a failure in the INSERT leaves the price update already
        /// committed.
        /// </summary>
        public void AtualizarPrecoVenda(ProdutoCusto model, ProdutoAlteracaoPreco model2, SqlTransaction Tran)
        {
            try
            {
                //atualiza preco na tabela produto_custo
                string sql = @" UPDATE produto_custo    
                                  SET    
                                     preco_minimo = @preco_minimo ,     
                                     preco_atacado = @preco_atacado,     
                                     preco_especial = @preco_especial,     
                                     preco_venda = @preco_venda,     
                                     preco_venda2 = @preco_venda2,     
                                     preco_venda3 = @preco_venda3,     
                                     preco_venda4 = @preco_venda4,     
                                     preco_venda5 = @preco_venda5  ";

                // The SQL above ends after the SET list. A WHERE clause is appended below, chosen
                // by the all-stores flag.
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;

                    // The flag picks the scope of the update. Example: for produto_id 10 with the
                    // flag true, the row of product 10 is updated for every empresa_id. With the
                    // flag false, only the row whose empresa_id equals model.empresa_id changes.
                    if (model.alterar_preco_todas_lojas)
                    {
                        sql += " WHERE produto_id = @produto_id ";
                    }
                    else
                    {
                        sql += " WHERE produto_id = @produto_id and empresa_id=@empresa_id";
                    }
                    // CommandText is assigned only here, after the WHERE clause is appended,
                    // because the SQL string is final only at this point.
                    cmd.CommandText = sql;
                    cmd.Parameters.Add("@preco_venda", System.Data.SqlDbType.Decimal).Value = model.preco_venda;
                    cmd.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@preco_venda2", System.Data.SqlDbType.Decimal).Value = model.preco_venda2;
                    cmd.Parameters.Add("@preco_venda3", System.Data.SqlDbType.Decimal).Value = model.preco_venda3;
                    cmd.Parameters.Add("@preco_venda4", System.Data.SqlDbType.Decimal).Value = model.preco_venda4;
                    cmd.Parameters.Add("@preco_venda5", System.Data.SqlDbType.Decimal).Value = model.preco_venda5;
                    cmd.Parameters.Add("@preco_minimo", System.Data.SqlDbType.Decimal).Value = model.preco_minimo;
                    cmd.Parameters.Add("@preco_atacado", System.Data.SqlDbType.Decimal).Value = model.preco_atacado;
                    cmd.Parameters.Add("@preco_especial", System.Data.SqlDbType.Decimal).Value = model.preco_especial;
                    cmd.Parameters.Add("@empresa_id", System.Data.SqlDbType.Decimal).Value = model.empresa_id;
                    
                    if (Tran != null){ cmd.Transaction = Tran; }

                    // The price UPDATE runs before the history INSERT. With no Tran, each command
                    // commits as soon as it finishes.
                    cmd.ExecuteNonQuery();
                }

                //registra dados de alteração de preco
                if (model2 != null)
                {
                    // The history row is written once, using model2's own empresa_id and
                    // produto_id, even when the update above touched several stores. A null model2
                    // skips logging entirely.
                    using (SqlCommand cmd = _connection.CreateCommand())
                    {
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.CommandText = @"INSERT INTO produto_alteracao_preco(empresa_id,   produto_id,   preco_anterior , preco_atual,  usuario_cadastro_id, origem) 
                                 VALUES(@empresa_id, @produto_id,   @preco_anterior , @preco_atual, @usuario_cadastro_id, @origem ) SET @id = SCOPE_IDENTITY()";
                        cmd.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model2.empresa_id;
                        cmd.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model2.produto_id;
                        cmd.Parameters.Add("@preco_anterior", System.Data.SqlDbType.Decimal).Value = model2.preco_anterior;
                        cmd.Parameters.Add("@preco_atual", System.Data.SqlDbType.Decimal).Value = model2.preco_atual;
                        // origem is passed as given. If it is a C# null, SqlClient treats the
                        // parameter as not supplied and the INSERT fails.
                        cmd.Parameters.Add("@origem", System.Data.SqlDbType.NVarChar).Value = model2.origem;
                        cmd.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model2.usuario_cadastro_id;

                        // @id receives SCOPE_IDENTITY(), the identity value generated by this
                        // INSERT in the current scope. It is declared as an output parameter with
                        // a starting value of 0.
                        cmd.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;

                        if (Tran != null) { cmd.Transaction = Tran; }

                        cmd.ExecuteNonQuery();
                    }
                }



            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets only preco_venda for one product in one store and leaves the other price tiers as
        /// stored. It then logs the change from historico when historico is non-null. The INSERT
        /// runs whether or not the UPDATE matched a row, so a wrong product/store pair still
        /// produces a history record.
        /// </summary>
        public void AtualizarPrecoVendaLoja(int produto_id, int empresa_id, decimal preco_venda, ProdutoAlteracaoPreco historico, SqlTransaction Tran)
        {
            try
            {
                //atualiza preco na tabela produto_custo
                string sql = @" UPDATE produto_custo     
                                   SET preco_venda = @preco_venda   
                                   WHERE produto_id = @produto_id AND empresa_id = @empresa_id ";
                // Unlike AtualizarPrecoVenda, this method has no all-stores option. The WHERE
                // clause always requires both produto_id and empresa_id.
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sql;
                    command.Parameters.Add("@preco_venda", System.Data.SqlDbType.Decimal).Value = preco_venda;
                    command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = produto_id;
                    command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresa_id;

                    if (Tran != null) { command.Transaction = Tran; }

                    command.ExecuteNonQuery();
                }

                //registra dados de alteração de preco
                if (historico != null)
                {
                    using (SqlCommand cmd = _connection.CreateCommand())
                    {
                        cmd.CommandType = System.Data.CommandType.Text;
                        // This is the same INSERT as in AtualizarPrecoVenda, but without the
                        // SCOPE_IDENTITY output, so the generated id is not returned.
                        cmd.CommandText = @"INSERT INTO produto_alteracao_preco(empresa_id,   produto_id,   preco_anterior , preco_atual,  usuario_cadastro_id, origem) 
                                 VALUES(@empresa_id, @produto_id,   @preco_anterior , @preco_atual, @usuario_cadastro_id, @origem )";
                        cmd.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = historico.empresa_id;
                        cmd.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = historico.produto_id;
                        cmd.Parameters.Add("@preco_anterior", System.Data.SqlDbType.Decimal).Value = historico.preco_anterior;
                        cmd.Parameters.Add("@preco_atual", System.Data.SqlDbType.Decimal).Value = historico.preco_atual;
                        cmd.Parameters.Add("@origem", System.Data.SqlDbType.NVarChar).Value = historico.origem;
                        cmd.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = historico.usuario_cadastro_id;

                        if (Tran != null) { cmd.Transaction = Tran; }

                        cmd.ExecuteNonQuery();
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Overwrites the purchase, tax-credit, cost, margin and MVA columns of one product's
        /// produto_custo row for model.empresa_id. Unlike the price and kit methods, it always
        /// targets a single store.
        /// </summary>
        public void AtualizarCusto(ProdutoCusto model, SqlTransaction Tran)
        {
            try
            {
                // The SET list is left open, with no WHERE yet, so the optional preco_minimo item
                // can be appended before the filter.
                string sql = @" UPDATE produto_custo    
                                  SET 
                                     data_compra = @data_compra,
                                     qte_emb = @qte_emb ,
                                     quantidade = @quantidade ,
                                     nf_entrada_id = @nf_entrada_id ,
                                     custo_fornecedor1 = @custo_fornecedor1 ,
                                     desconto= @desconto ,
                                     custo_fornecedor2 = @custo_fornecedor2 ,
                                     icms_credito = @icms_credito ,
                                     pis_credito = @pis_credito ,
                                     cofins_credito = @cofins_credito ,
                                     valor_frete = @valor_frete ,
                                     valor_ipi = @valor_ipi ,
                                     valor_despesas = @valor_despesas ,
                                     valor_seguro = @valor_seguro ,
                                     valor_antecipacaoparcial= @valor_antecipacaoparcial ,
                                     valor_st = @valor_st,
                                     valor_bonificacao = @valor_bonificacao ,
                                     custo_liquido = @custo_liquido ,
                                     custo_final = @custo_final ,
                                     margem_lucro1 = @margem_lucro1 ,
                                     margem_lucro2 = @margem_lucro2 ,
                                     markup= @markup ,
                                     mva= @mva ,
                                     Icms_Credito_Mva = @Icms_Credito_Mva    ,
                                     Icms_Debito_Mva   = @Icms_Debito_Mva  , 
                                     Base_Calculo_St_Mva    = @Base_Calculo_St_Mva ,   
                                     valor_fcp_st = @valor_fcp_st ,
                                     valor_icms_desonerado = @valor_icms_desonerado ,
                                     despesa_financeira = @despesa_financeira ,
                                     Valor_St_Mva  = @Valor_St_Mva   ";

                //ATUALIZA PREÇO MINIMO DO PRODUTO
                if(model.preco_minimo > 0)
                {
                    // preco_minimo is written only when it is positive. Example: a value of 0
                    // leaves the stored minimum price unchanged, while 12.50 replaces it. The
                    // leading comma continues the SET list above.
                    sql += @" ,    preco_minimo=@preco_minimo";
                }

                // The WHERE clause must follow the optional SET item, so this append has to stay
                // last.
                sql += " WHERE produto_id = @produto_id and empresa_id=@empresa_id";

                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = sql;
                    // When data_compra is null, DBNull.Value is sent so the column becomes SQL
                    // NULL. A plain null Value would make SqlClient treat the parameter as not
                    // supplied, and the command would fail.
                    if (model.data_compra != null)
                        cmd.Parameters.Add("@data_compra", System.Data.SqlDbType.DateTime).Value = model.data_compra;
                    else
                        cmd.Parameters.Add("@data_compra", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    // @preco_minimo is added even when the SQL omits it. A parameter that the
                    // command text never references does not cause an error.
                    cmd.Parameters.Add("@preco_minimo", System.Data.SqlDbType.Decimal).Value = model.preco_minimo;
                    cmd.Parameters.Add("@valor_fcp_st", System.Data.SqlDbType.Decimal).Value = model.valor_fcp_st;
                    cmd.Parameters.Add("@valor_icms_desonerado", System.Data.SqlDbType.Decimal).Value = model.valor_icms_desonerado;
                    cmd.Parameters.Add("@preco_venda", System.Data.SqlDbType.Decimal).Value = model.preco_venda;                    
                    cmd.Parameters.Add("@despesa_financeira", System.Data.SqlDbType.Decimal).Value = model.despesa_financeira;
                    cmd.Parameters.Add("@qte_emb", System.Data.SqlDbType.Decimal).Value = model.qte_emb;
                    cmd.Parameters.Add("@quantidade", System.Data.SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@nf_entrada_id", System.Data.SqlDbType.Int).Value = model.nf_entrada_id;
                    cmd.Parameters.Add("@custo_fornecedor1", System.Data.SqlDbType.Decimal).Value = model.custo_fornecedor1;
                    cmd.Parameters.Add("@custo_fornecedor2", System.Data.SqlDbType.Decimal).Value = model.custo_fornecedor2;
                    cmd.Parameters.Add("@desconto", System.Data.SqlDbType.Decimal).Value = model.desconto;
                    cmd.Parameters.Add("@icms_credito", System.Data.SqlDbType.Decimal).Value = model.icms_credito;
                    cmd.Parameters.Add("@pis_credito", System.Data.SqlDbType.Decimal).Value = model.pis_credito;
                    cmd.Parameters.Add("@cofins_credito", System.Data.SqlDbType.Decimal).Value = model.cofins_credito;
                    cmd.Parameters.Add("@valor_frete", System.Data.SqlDbType.Decimal).Value = model.valor_frete;
                    cmd.Parameters.Add("@valor_ipi", System.Data.SqlDbType.Decimal).Value = model.valor_ipi;
                    cmd.Parameters.Add("@valor_despesas", System.Data.SqlDbType.Decimal).Value = model.valor_despesas;
                    cmd.Parameters.Add("@valor_seguro", System.Data.SqlDbType.Decimal).Value = model.valor_seguro;
                    cmd.Parameters.Add("@valor_antecipacaoparcial", System.Data.SqlDbType.Decimal).Value = model.valor_antecipacaoparcial;
                    cmd.Parameters.Add("@valor_st", System.Data.SqlDbType.Decimal).Value = model.valor_st;
                    cmd.Parameters.Add("@valor_bonificacao", System.Data.SqlDbType.Decimal).Value = model.valor_bonificacao;
                    cmd.Parameters.Add("@custo_liquido", System.Data.SqlDbType.Decimal).Value = model.custo_liquido;
                    cmd.Parameters.Add("@despesa_operacional", System.Data.SqlDbType.Decimal).Value = model.despesa_operacional;
                    cmd.Parameters.Add("@simples_nacional", System.Data.SqlDbType.Decimal).Value = model.simples_nacional;
                    cmd.Parameters.Add("@icms_debito", System.Data.SqlDbType.Decimal).Value = model.icms_debito;
                    cmd.Parameters.Add("@ipi_debito", System.Data.SqlDbType.Decimal).Value = model.ipi_debito;
                    cmd.Parameters.Add("@iss_debito", System.Data.SqlDbType.Decimal).Value = model.iss_debito;
                    cmd.Parameters.Add("@pis_debito", System.Data.SqlDbType.Decimal).Value = model.pis_debito;
                    cmd.Parameters.Add("@cofins_debito", System.Data.SqlDbType.Decimal).Value = model.cofins_debito;
                    cmd.Parameters.Add("@custo_final", System.Data.SqlDbType.Decimal).Value = model.custo_final;
                    cmd.Parameters.Add("@margem_lucro1", System.Data.SqlDbType.Decimal).Value = model.margem_lucro1;
                    cmd.Parameters.Add("@margem_lucro2", System.Data.SqlDbType.Decimal).Value = model.margem_lucro2;
                    cmd.Parameters.Add("@markup", System.Data.SqlDbType.Decimal).Value = model.markup;
                    cmd.Parameters.Add("@mva", System.Data.SqlDbType.Decimal).Value = model.mva;
                    cmd.Parameters.Add("@Icms_Credito_Mva", System.Data.SqlDbType.Decimal).Value = model.Icms_Credito_Mva;
                    cmd.Parameters.Add("@Icms_Debito_Mva", System.Data.SqlDbType.Decimal).Value = model.Icms_Debito_Mva;
                    cmd.Parameters.Add("@Base_Calculo_St_Mva", System.Data.SqlDbType.Decimal).Value = model.Base_Calculo_St_Mva;
                    cmd.Parameters.Add("@Valor_St_Mva", System.Data.SqlDbType.Decimal).Value = model.Valor_St_Mva;
                    // These two values form the row key. Zero rows affected raises no error, so a
                    // missing produto_custo row for this store leaves the costs unwritten without
                    // notice.
                    cmd.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.empresa_id;

                    if (Tran != null) { cmd.Transaction = Tran; }

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //usado para atualizar o custo dos produtos kits
        public void AtualizarCustoProdutoKit(ProdutoCusto model, SqlTransaction Tran)
        {
            try
            {
                // Only the four cost columns are written. The kit's margins, taxes and prices stay
                // as stored.
                string sql = @" UPDATE produto_custo    
                                  SET 
                                     custo_fornecedor1 = @custo_fornecedor1 ,
                                     custo_fornecedor2 = @custo_fornecedor2 ,

                                     custo_liquido = @custo_liquido ,
                                     custo_final = @custo_final  ";

                // With the flag false, only the row for model.empresa_id changes, and the other
                // stores keep their previous kit cost.
                if (model.alterar_preco_todas_lojas)//altera custo no produto em todas as lojas
                {
                    sql += " WHERE produto_id = @produto_id ";
                }
                else
                {
                    sql += " WHERE produto_id = @produto_id and empresa_id=@empresa_id";
                }

                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = sql;
                    cmd.Parameters.Add("@custo_fornecedor1", System.Data.SqlDbType.Decimal).Value = model.custo_fornecedor1;
                    cmd.Parameters.Add("@custo_fornecedor2", System.Data.SqlDbType.Decimal).Value = model.custo_fornecedor2;

                    cmd.Parameters.Add("@custo_liquido", System.Data.SqlDbType.Decimal).Value = model.custo_liquido;
                    cmd.Parameters.Add("@custo_final", System.Data.SqlDbType.Decimal).Value = model.custo_final;
                    cmd.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.empresa_id;

                    if (Tran != null) { cmd.Transaction = Tran; }

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Updates the two margins and the markup for one product in one store. It takes no
        /// SqlTransaction, so SqlClient rejects the command if a transaction is open on
        /// _connection. It must therefore be called outside one.
        /// </summary>
        public void AtualizarMargeLucro(int ProdutoId, decimal margem1, decimal margem2, decimal markup, int IdEmpresa)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = @" UPDATE produto_custo    
                                               SET   
                                                 margem_lucro1 = @margem_lucro1 ,
                                                 margem_lucro2 = @margem_lucro2,
                                                 markup= @markup  
                                              WHERE produto_id = @produto_id  and empresa_id = @empresa_id";

                    command.Parameters.Add("@margem_lucro1", System.Data.SqlDbType.Decimal).Value = margem1;
                    command.Parameters.Add("@margem_lucro2", System.Data.SqlDbType.Decimal).Value = margem2;
                    command.Parameters.Add("@markup", System.Data.SqlDbType.Decimal).Value = markup;
                    command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = ProdutoId;
                    command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = IdEmpresa;

                    // The number of affected rows is not checked, so a missing product/store pair
                    // passes without error.
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets only custo_liquido and custo_final for one product and store, leaving every other
        /// cost column as stored. The same transaction rule as AtualizarMargeLucro applies, because
        /// no Tran is accepted.
        /// </summary>
        public void AtualizarCustoLiquidoFinal(int ProdutoId, decimal CustoLiquido, decimal CustoFinal, int IdEmpresa)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = @" UPDATE produto_custo    
                                               SET   
                                                  custo_liquido= @custo_liquido ,
                                                  custo_final = @custo_final  
                                              WHERE produto_id = @produto_id and empresa_id = @empresa_id ";

                    command.Parameters.Add("@custo_liquido", System.Data.SqlDbType.Decimal).Value = CustoLiquido;
                    command.Parameters.Add("@custo_final", System.Data.SqlDbType.Decimal).Value = CustoFinal;
                    command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = ProdutoId;
                    command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = IdEmpresa;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// custo_medio is stored in produto, so one value per product covers all stores. Only
        /// model.custo_medio and model.produto_id are read from model.
        /// </summary>
        public void AtualizaCustoMedio(Produto model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = @" UPDATE produto    SET custo_medio = @custo_medio  WHERE produto_id = @produto_id ";
                    command.Parameters.Add("@custo_medio", System.Data.SqlDbType.Decimal).Value = model.custo_medio;
                    command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;

                    if (Tran != null) { command.Transaction = Tran; }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AtualizaUnMedida(int idProduto, int idUnidade, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = @" UPDATE produto    SET unidade_medida_id = @idUn WHERE produto_id = @id ";
                    command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = idProduto;
                    command.Parameters.Add("@idUn", System.Data.SqlDbType.Int).Value = idUnidade;

                    if (Tran != null) { command.Transaction = Tran; }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fills in CFOP and CST codes in bulk for the products of one store that use the given
        /// aliquota_ecf_id. The filter p.CFOP_ENTRADA = '' limits the update to products whose
        /// entry CFOP is empty. Once a non-empty CFOP_ENTRADA is written, a second call skips those
        /// rows. Rows where CFOP_ENTRADA is NULL do not match '' and are left alone.
        /// </summary>
        public void AtualizaCFOP_CST(int idAliquotaECF, string CFOP_ENTRADA, string CFOP_SAIDA, string CFOP_SAIDANFCE, string CST, int idEmpresa)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // The other commands here keep the SqlClient default of 30 seconds, but this
                    // bulk update uses the configured ConfiguracaoSistema.timeout_consulta value.
                    command.CommandTimeout = POJOS.ConfiguracaoSistema.timeout_consulta;
                    // @cst is written to both CST_ENTRADA and CST_SAIDA. A product with several
                    // produto_custo rows matching the filter is still updated once, with the same
                    // values.
                    command.CommandText = @" UPDATE p    
                                                SET p.CFOP_ENTRADA = @cfop_entrada,
                                                    p.CFOP_SAIDA_NFE = @cfop_saida,
                                                    p.CFOP_SAIDA_NFCE = @cfop_saida_nfce,
                                                    p.CST_ENTRADA = @cst,
                                                    p.CST_SAIDA = @cst  from produto p INNER JOIN produto_custo pc on (p.produto_id = pc.produto_id)
                                              WHERE p.CFOP_ENTRADA = '' AND PC.aliquota_ecf_id = @id AND PC.empresa_id = @idEmpresa ";
                    command.Parameters.Add("@idEmpresa", System.Data.SqlDbType.Int).Value = idEmpresa;
                    command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = idAliquotaECF;
                    command.Parameters.Add("@cfop_entrada", System.Data.SqlDbType.NVarChar).Value = CFOP_ENTRADA;
                    command.Parameters.Add("@cfop_saida", System.Data.SqlDbType.NVarChar).Value = CFOP_SAIDA;
                    command.Parameters.Add("@cfop_saida_nfce", System.Data.SqlDbType.NVarChar).Value = CFOP_SAIDANFCE;
                    command.Parameters.Add("@cst", System.Data.SqlDbType.NVarChar).Value = CST;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Assigns the location id to every product whose nome_localizacao_migra equals the given
        /// name, so one call can update many rows. A name with no match changes nothing, and no
        /// transaction is used.
        /// </summary>
        public void AtualizaLocalizacao(int idLocalizacao, string NomeLocalizacao)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = @" UPDATE produto    SET PRODUTO_LOCALIZACAO_ID = @idLocalizacao  WHERE nome_localizacao_migra = @NomeLocalizacao";
                    command.Parameters.Add("@idLocalizacao", System.Data.SqlDbType.Int).Value = idLocalizacao;
                    command.Parameters.Add("@NomeLocalizacao", System.Data.SqlDbType.NVarChar).Value = NomeLocalizacao;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes the product row by model.produto_id. It returns true when a row was removed and
        /// false when no product had that id. Any database error, such as a constraint violation,
        /// is rethrown rather than turned into false.
        /// </summary>
        public bool ExcluirRegistro(Produto model)
        {
            bool ret = false;
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM produto  WHERE produto_id=@Id";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.produto_id;

                    // ExecuteNonQuery returns the number of rows deleted, and any count above zero
                    // counts as success.
                    if (command.ExecuteNonQuery() > 0)
                    {
                        ret = true;
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            // ret stays false unless the DELETE reported rows, because any exception leaves the
            // method before this return.
            return ret;
        }

        /// <summary>
        /// Empties produto_ean completely, with no filter and no transaction. It returns true if
        /// any row was deleted and false if the table was already empty.
        /// </summary>
        public bool ApagaTodosRegistrosEAN()
        {
            bool ret = false;
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM produto_ean ";

                    // A count of zero here means only that the table held no rows, not that the
                    // delete failed. Failures surface as exceptions.
                    if (command.ExecuteNonQuery() > 0)
                    {
                        ret = true;
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }

    }
}
