/*
 * Holds the price-maintenance and tax-update statements of ProdutoDAO, each running plain SQL
 * Server commands on the class's shared _connection. Price methods rewrite produto_custo rows
 * through joins to produto (and to grupo, subgrupo or categoria), then, where shown, derive tiers
 * 2 to 5 from preco_venda as percentage markups. Tax methods first write a product's produto_custo
 * row for one empresa and then its produto row, reusing one command so its parameters carry over.
 * Small methods set status columns in produto, and the Carga iterators stream reader rows into
 * POJOS objects by column position. Most writers take an optional SqlTransaction and enlist only
 * when it is not null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using MySql;
using MySql.Data;
using MySql.Data.MySqlClient;
using POJOS;
using System.Transactions;
namespace DAO
{
   public partial class ProdutoDAO
    {
        /// <summary>
        /// Sets a price family's base sale price, recomputes tiers 2 to 5 from it, then flags the
        /// family's products. The branch is chosen by the static
        /// POJOS.ConfiguracaoSistema.unificar_precos_todas_lojas setting. Both statements enlist in
        /// Tran when it is given, so a caller that rolls Tran back undoes the prices and the flags
        /// together; with Tran null each statement commits on its own.
        /// </summary>
        public void AlteracaoPrecoFamilia(int IdFamiliaPreco,Decimal PrecoVenda,decimal PercentualPV2,decimal PercentualPV3,decimal PercentualPV4,decimal PercentualPV5, SqlTransaction Tran,int IdEmpresa ,string unificar_precos_todas_lojas)
            {
                // _Sql is replaced on every path below, first by one of the two price statements
                // and later by the flag statement.
                string _Sql = " ";
            try
            {
                
               // "S" updates the produto_custo rows of every empresa in the family; any other
               // value, including null, limits the update to rows whose empresa_id equals
               // IdEmpresa.
               if(POJOS.ConfiguracaoSistema.unificar_precos_todas_lojas == "S")
                {
                    // Each tier is preco_venda plus that percentage of it: with @preco_venda 10.00
                    // and @preco_venda3 15, preco_venda3 becomes 10.00 + 1.50 = 11.50. A
                    // percentage of 0 makes the tier equal to the base price, and a negative one
                    // gives a discount. Every matched row gets the same values, whatever its
                    // previous prices were.
                    _Sql = " UPDATE PC     SET    PC.preco_venda = @preco_venda ,     PC.preco_venda2 = @preco_venda + (@preco_venda * @preco_venda2) / 100 ,     PC.preco_venda3 = @preco_venda + (@preco_venda * @preco_venda3) / 100 ,     PC.preco_venda4 = @preco_venda + (@preco_venda * @preco_venda4) / 100,     PC.preco_venda5 = @preco_venda + (@preco_venda * @preco_venda5) / 100      FROM produto_custo PC    INNER JOIN produto p  ON (pc.produto_id = p.produto_id)    WHERE p.familia_preco_id = @familia_preco_id ";
                } else
                {
                    // Uses the same formulas as the unified branch but filters on PC.empresa_id,
                    // so other stores keep their current prices for the family.
                    _Sql = " UPDATE PC     SET    PC.preco_venda = @preco_venda ,     PC.preco_venda2 = @preco_venda + (@preco_venda * @preco_venda2) / 100 ,     PC.preco_venda3 = @preco_venda + (@preco_venda * @preco_venda3) / 100 ,     PC.preco_venda4 = @preco_venda + (@preco_venda * @preco_venda4) / 100,     PC.preco_venda5 = @preco_venda + (@preco_venda * @preco_venda5) / 100      FROM produto_custo PC    INNER JOIN produto p  ON (pc.produto_id = p.produto_id)    WHERE p.familia_preco_id = @familia_preco_id and PC.empresa_id=@empresa_id";

                }
                    using (SqlCommand _Cmd = _connection.CreateCommand())
                {
                    _Cmd.CommandType = System.Data.CommandType.Text;
                    _Cmd.CommandText = _Sql;
                    // The family id is sent as a decimal parameter and compared with
                    // p.familia_preco_id on the server.
                    _Cmd.Parameters.Add("@familia_preco_id", SqlDbType.Decimal).Value = IdFamiliaPreco;
                    _Cmd.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = PrecoVenda;
                    _Cmd.Parameters.Add("@preco_venda2", SqlDbType.Decimal).Value = PercentualPV2;
                    _Cmd.Parameters.Add("@preco_venda3", SqlDbType.Decimal).Value = PercentualPV3;
                    _Cmd.Parameters.Add("@preco_venda4", SqlDbType.Decimal).Value = PercentualPV4;
                    _Cmd.Parameters.Add("@preco_venda5", SqlDbType.Decimal).Value = PercentualPV5;
                    // @empresa_id is added in both branches; SQL Server accepts a declared
                    // parameter that the statement text does not reference, so one parameter list
                    // serves both statements.
                    _Cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;
                    // Without Tran the command runs outside any transaction; if the connection
                    // already has a pending local transaction, ADO.NET refuses to execute a
                    // command whose Transaction is unset.
                    if(Tran != null)
                        {
                            _Cmd.Transaction = Tran;
                        }
                    // Runs before the flag update, so a failure here throws before any produto row
                    // is marked.
                    _Cmd.ExecuteNonQuery();
                }


                // A fresh command is needed because the first one was disposed with its
                // parameters; this one only needs @familia_preco_id.
                using (SqlCommand _Cmd = _connection.CreateCommand())
                    {
                        // Marks every product of the family by familia_preco_id alone, with no
                        // empresa filter, even when only one store's prices changed. GETDATE()
                        // takes the server's clock, not the client's.
                        _Sql = "UPDATE PRODUTO SET data_ultima_alteracao = GETDATE(), carga_produto = 'S'  WHERE familia_preco_id = @familia_preco_id ";

                        _Cmd.CommandType = System.Data.CommandType.Text;
                        _Cmd.CommandText = _Sql;
                        _Cmd.Parameters.Add("@familia_preco_id", SqlDbType.Decimal).Value = IdFamiliaPreco;    
                    if (Tran != null)
                    {
                        _Cmd.Transaction = Tran;
                    }
                    _Cmd.ExecuteNonQuery();
                    }

                 
               }
               catch (Exception ex)
               {
                   // Any database error propagates to the caller; nothing here rolls Tran back, so
                   // that is left to whoever owns it.
                   throw ex;
               }
            
               
            }

        /// <summary>
        /// Recalculates one price column of the rows selected by _WHERE as a percentage over a
        /// chosen base column, then re-derives tiers 2 to 5 from preco_venda. _WHERE is appended
        /// verbatim after the join, so it must be empty or a complete clause starting with WHERE
        /// that uses the aliases PC and p. It is appended to the second statement as well, so both
        /// statements touch the same rows.
        /// </summary>
        public void ReajustePrecos(string _WHERE, decimal Percentual_reajuste, int TipoPreco,decimal PercentualPV2, decimal PercentualPV3, decimal PercentualPV4, decimal PercentualPV5, int preco_a_reajustar, SqlTransaction Tran)
        {
            try
            {
                

                // One command serves both statements, so @percentual_reajuste stays in its
                // parameter list during the tier update, which does not use it.
                using (SqlCommand _Cmd = _connection.CreateCommand())
                {
                    string _Sql = "";
                    string _Sql2 = "";
                    // 0 targets preco_venda; any other value, not only 1, targets preco_atacado.
                    if (preco_a_reajustar == 0)
                    { _Sql2 = "PC.preco_venda"; }
                    else
                    {_Sql2 = "PC.preco_atacado";}


                    // TipoPreco picks the base column: 1 CUSTO_FORNECEDOR2, 2 custo_liquido, 3
                    // custo_final, 4 preco_venda, 5 preco_atacado. Any other value leaves _Sql
                    // empty, and ExecuteNonQuery then throws because CommandText is not set, so
                    // nothing is updated.
                    if (TipoPreco == 1)
                    {
                        _Sql = " UPDATE PC " +
                                "    SET " + _Sql2 + " = PC.CUSTO_FORNECEDOR2 + (PC.CUSTO_FORNECEDOR2 * @percentual_reajuste) / 100 " +
                                "  FROM produto_custo PC " +
                                "  INNER JOIN produto p " +
                                " ON (pc.produto_id = p.produto_id) " + _WHERE;

                    }
                    // Example: custo_liquido 40.00 with a reajuste of 25 gives 40.00 + 10.00 =
                    // 50.00 in the target column.
                    if (TipoPreco == 2)
                    {

                        _Sql = " UPDATE PC " +
                                "    SET " + _Sql2 + "  = PC.custo_liquido + (PC.custo_liquido * @percentual_reajuste) / 100 " +
                                "  FROM produto_custo PC " +
                                "  INNER JOIN produto p " +
                                " ON (pc.produto_id = p.produto_id) " + _WHERE;

                    }
                    // Based on custo_final; a negative percentage sets the price below that cost.
                    if (TipoPreco == 3)
                    {

                        _Sql = " UPDATE PC " +
                                "    SET " + _Sql2 + "  = PC.custo_final + (PC.custo_final * @percentual_reajuste) / 100 " +
                                "  FROM produto_custo PC " +
                                "  INNER JOIN produto p " +
                                " ON (pc.produto_id = p.produto_id) " + _WHERE;

                    }
                    // With preco_venda as both base and target, this is a plain increase of the
                    // current price: 20.00 at 10 percent becomes 22.00.
                    if (TipoPreco == 4)
                    {
                        _Sql = " UPDATE PC " +
                                "    SET " + _Sql2 + " = PC.preco_venda + (PC.preco_venda * @percentual_reajuste) / 100 " +
                                "  FROM produto_custo PC " +
                                "  INNER JOIN produto p " +
                                " ON (pc.produto_id = p.produto_id) " + _WHERE;
                        
                    }

                    // With target preco_atacado this raises the wholesale price on itself; with
                    // target preco_venda it sets the sale price from the wholesale price.
                    if (TipoPreco == 5)
                    {
                        _Sql = " UPDATE PC " +
                                "    SET " + _Sql2 + " = PC.preco_atacado + (PC.preco_atacado * @percentual_reajuste) / 100 " +
                                "  FROM produto_custo PC " +
                                "  INNER JOIN produto p " +
                                " ON (pc.produto_id = p.produto_id) " + _WHERE;

                    }

                    _Cmd.CommandType = System.Data.CommandType.Text;
                    _Cmd.CommandText = _Sql;
                    // Percentual_reajuste is a percentage, not a factor: 10 means plus ten
                    // percent, and 0 copies the base column unchanged into the target.
                    _Cmd.Parameters.Add("@percentual_reajuste", SqlDbType.Decimal).Value = Percentual_reajuste;
                    if (Tran != null)
                    {
                        _Cmd.Transaction = Tran;
                    }
                    // Must run before the tier statement, because the tiers below read
                    // PC.preco_venda as this call has already updated it.
                    _Cmd.ExecuteNonQuery();


                    // The tiers are recomputed from preco_venda in every case. When only
                    // preco_atacado was adjusted, they are recalculated from the unchanged sale
                    // price with the new percentages.
                    _Cmd.CommandType = System.Data.CommandType.Text;
                    _Cmd.CommandText = " UPDATE PC" +
                                            "    SET " +
                                            "    PC.preco_venda2 = PC.preco_venda + (PC.preco_venda * @preco_venda2) / 100 ," +
                                            "    PC.preco_venda3 = PC.preco_venda + (PC.preco_venda * @preco_venda3) / 100 ," +
                                            "    PC.preco_venda4 = PC.preco_venda + (PC.preco_venda * @preco_venda4) / 100," +
                                            "    PC.preco_venda5 = PC.preco_venda + (PC.preco_venda * @preco_venda5) / 100 " +
                                            "  FROM produto_custo PC " +
                                            "  INNER JOIN produto p " +
                                            " ON (pc.produto_id = p.produto_id) " + _WHERE;

                    // Example: preco_venda 22.00 with PercentualPV2 5 gives preco_venda2 22.00 +
                    // 1.10 = 23.10.
                    _Cmd.Parameters.Add("@preco_venda2", SqlDbType.Decimal).Value = PercentualPV2;
                    _Cmd.Parameters.Add("@preco_venda3", SqlDbType.Decimal).Value = PercentualPV3;
                    _Cmd.Parameters.Add("@preco_venda4", SqlDbType.Decimal).Value = PercentualPV4;
                    _Cmd.Parameters.Add("@preco_venda5", SqlDbType.Decimal).Value = PercentualPV5;


                    // Tran was already set on this command for the first statement, so assigning
                    // it again changes nothing.
                    if (Tran != null)
                    {
                        _Cmd.Transaction = Tran;
                    }
                    _Cmd.ExecuteNonQuery();
                }



            }
            catch (Exception ex)
            {
                // Errors propagate; if Tran is null the first statement stays committed even when
                // the tier update fails.
                throw ex;
            }
        }

        /// <summary>
        /// Sets preco_venda from CUSTO_FORNECEDOR2 using the margem_bruta of each product's group
        /// (tipo 1), subgroup (2) or category (3). tipo_margem 1 applies the margin as a markup on
        /// cost; any other value treats it as a share of the selling price. It takes no
        /// transaction, so the update commits at once, and only preco_venda changes while tiers 2
        /// to 5 keep their old values.
        /// </summary>
        public void ReajustePrecosGrupoSubGrupoCategoria(int tipo, int tipo_margem)
        {
            try
            {
                

                // A tipo other than 1, 2 or 3 leaves _Sql empty, and executing it throws before
                // any row changes.
                using (SqlCommand _Cmd = _connection.CreateCommand())
                    {
                        string _Sql = "";


                      if(tipo == 1)
                        {

                        // For cost 80.00 and margem_bruta 20, the markup gives 80.00 + 16.00 =
                        // 96.00, and the other form gives 80.00 / 0.80 = 100.00, where 20.00 of
                        // the 100.00 is margin.
                        if(tipo_margem == 1)
                            {

                            // Rows whose group margin is zero or negative are skipped, and so are
                            // products whose produto_notavel is anything but 'N', including NULL.
                            _Sql = " UPDATE PC " +
                                    "    SET " +
                                    "    PC.preco_venda = PC.CUSTO_FORNECEDOR2 + (PC.CUSTO_FORNECEDOR2 * g.margem_bruta) / 100 " +
                                    "  FROM produto_custo PC " +
                                    "  INNER JOIN produto p " +
                                    " ON (pc.produto_id = p.produto_id) " +
                                    "  INNER JOIN grupo g " +
                                    " ON (g.grupo_id = p.grupo_id) " +
                                    "WHERE g.margem_bruta > 0 and p.produto_notavel = 'N' ";

                        } else
                            {

                            // A margem_bruta of 100 makes the divisor zero, and SQL Server raises
                            // a divide-by-zero error that fails the whole statement; values above
                            // 100 give a negative price.
                            _Sql = " UPDATE PC " +
                                  "    SET " +
                                   "    PC.preco_venda = PC.CUSTO_FORNECEDOR2 / ((100 -g.margem_bruta)/100) " +
                                    "  FROM produto_custo PC " +
                                    "  INNER JOIN produto p " +
                                    " ON (pc.produto_id = p.produto_id) " +
                                    "  INNER JOIN grupo g " +
                                    " ON (g.grupo_id = p.grupo_id) " +
                                    "WHERE g.margem_bruta > 0 and p.produto_notavel = 'N' ";
                        }
                    }

                      // Same two formulas, with the alias g now standing for subgrupo, joined on
                      // subgrupo_id.
                      if(tipo == 2)
                        {
                        if (tipo_margem == 1)
                        {
                            _Sql = " UPDATE PC " +
                                   "    SET " +
                                    "    PC.preco_venda = PC.CUSTO_FORNECEDOR2 + (PC.CUSTO_FORNECEDOR2 * g.margem_bruta) / 100 " +
                                    "  FROM produto_custo PC " +
                                    "  INNER JOIN produto p " +
                                    " ON (pc.produto_id = p.produto_id) " +
                                    "  INNER JOIN subgrupo g " +
                                    " ON (g.subgrupo_id = p.subgrupo_id) " +
                                    "WHERE g.margem_bruta > 0 and p.produto_notavel = 'N' ";

                        }
                        else
                        {
                            _Sql = " UPDATE PC " +
                                    "    SET " +
                                    "    PC.preco_venda = PC.CUSTO_FORNECEDOR2 / ((100 -g.margem_bruta)/100) " +
                                    "  FROM produto_custo PC " +
                                    "  INNER JOIN produto p " +
                                    " ON (pc.produto_id = p.produto_id) " +
                                    "  INNER JOIN subgrupo g " +
                                    " ON (g.subgrupo_id = p.subgrupo_id) " +
                                    "WHERE g.margem_bruta > 0 and p.produto_notavel = 'N' ";
                        }
                    }

                    // Same two formulas, with g now standing for categoria, joined on
                    // categoria_id.
                    if (tipo == 3)
                    {
                        if (tipo_margem == 1)
                        {
                            _Sql = " UPDATE PC " +
                                   "    SET " +
                                    "    PC.preco_venda = PC.CUSTO_FORNECEDOR2 + (PC.CUSTO_FORNECEDOR2 * g.margem_bruta) / 100 " +
                                    "  FROM produto_custo PC " +
                                    "  INNER JOIN produto p " +
                                    " ON (pc.produto_id = p.produto_id) " +
                                    "  INNER JOIN categoria g " +
                                    " ON (g.categoria_id = p.categoria_id) " +
                                    "WHERE g.margem_bruta > 0 and p.produto_notavel = 'N' ";

                        }
                        else
                        {
                            _Sql = " UPDATE PC " +
                                  "    SET " +
                                    "    PC.preco_venda = PC.CUSTO_FORNECEDOR2 / ((100 -g.margem_bruta)/100) " +
                                    "  FROM produto_custo PC " +
                                    "  INNER JOIN produto p " +
                                    " ON (pc.produto_id = p.produto_id) " +
                                    "  INNER JOIN categoria g " +
                                    " ON (g.categoria_id = p.categoria_id) " +
                                    "WHERE g.margem_bruta > 0 and p.produto_notavel = 'N' ";

                        }
                    }



                    // No Transaction is set on this command, so if a local transaction is pending
                    // on _connection, execution is refused.
                    _Cmd.CommandType = System.Data.CommandType.Text;
                        _Cmd.CommandText = _Sql;
                        // All qualifying products are updated in one statement; the inner join
                        // leaves out any product without a matching group, subgroup or category
                        // row.
                        _Cmd.ExecuteNonQuery();
                    }



            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Writes the PIS/COFINS type, the natureza de receita code and the ECF rate to
        /// produto_custo for one product and one empresa, then writes the NCM to the produto row.
        /// Both statements share one command and, when given, Tran, so a caller can commit them
        /// together.
        /// </summary>
        public void AtualizaTributacao(int ProdutoID, int TipoPisCofinsId, int AliquotaEcfId , string CodNaturezaReceita, string NCM , SqlTransaction Tran,int IdEmpresa)
        {
            try
            {

                using (SqlCommand _Cmd = _connection.CreateCommand())
                {
                    string _Sql = "";


                    // Only the row for IdEmpresa changes. If the product has no produto_custo row
                    // for that empresa, zero rows are updated and no error is raised.
                    _Sql = " UPDATE produto_custo " +
                            "   SET " +
                            "   tipo_piscofins_id = @tipo_piscofins_id ," +
                            "    cod_natureza_receita = @CodNaturezaReceita," +
                            "   aliquota_ecf_id = @aliquota_ecf_id " +
                            "   WHERE produto_id = @produto_id and empresa_id = @empresa_id ";

                    _Cmd.CommandType = System.Data.CommandType.Text;
                    _Cmd.CommandText = _Sql;

                    // TipoPisCofinsId is an int but is sent as a decimal parameter.
                    _Cmd.Parameters.Add("@tipo_piscofins_id", SqlDbType.Decimal).Value = TipoPisCofinsId;
                    _Cmd.Parameters.Add("@aliquota_ecf_id", SqlDbType.Int).Value = AliquotaEcfId;
                    // A null CodNaturezaReceita leaves the parameter without a value and the
                    // command fails, so callers must pass a string, even an empty one.
                    _Cmd.Parameters.Add("@CodNaturezaReceita", SqlDbType.NVarChar).Value = CodNaturezaReceita;

                    _Cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = ProdutoID;
                    _Cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;
                    if (Tran != null)
                    {
                        _Cmd.Transaction = Tran;
                    }
                    _Cmd.ExecuteNonQuery();


                    // Reuses the command: @produto_id is already in its parameter list, so only
                    // @ncm is added; adding @produto_id again would declare it twice and fail.
                    _Cmd.CommandType = System.Data.CommandType.Text;
                    // There is no empresa filter here, so the NCM applies to the product in every
                    // store, unlike the produto_custo update above.
                    _Cmd.CommandText = " UPDATE produto " +
                                       "  SET " +
                                       "   ncm = @ncm " +
                                       "  WHERE produto_id = @produto_id ";

                    _Cmd.Parameters.Add("@ncm", SqlDbType.NVarChar).Value = NCM;
                   
                    if (Tran != null)
                    {
                        _Cmd.Transaction = Tran;
                    }
                    // If this fails after the first statement succeeded without Tran, the
                    // produto_custo changes remain.
                    _Cmd.ExecuteNonQuery();




                   
                }

                

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Extends the tax update with the CBS/IBS fields, the PIS/COFINS entry and exit CSTs and
        /// debit rates, and, on produto, the CEST, the cBenef with its adjustment code and the FCP
        /// rate. It follows the same sequence as AtualizaTributacao: produto_custo first, for
        /// ProdutoID and IdEmpresa, then produto for ProdutoID alone, with one command and an
        /// optional Tran.
        /// </summary>
        public void AtualizaTributacaoNuvem(int ProdutoID, int TipoPisCofinsId, int AliquotaEcfId, string CodNaturezaReceita, string NCM, string cBenef, string MotivoCbenef, SqlTransaction Tran, string Cest,int IdEmpresa, decimal aliquota_fcp,string cstCBSIBS, string CodcClassTrib, decimal aliqcbs, decimal redcbs, decimal aliqibs, decimal redibs , string cst_piscofins_entrada, string cst_piscofins_saida, decimal pisdebito, decimal cofinsdebito)
        {
            try
            {

                using (SqlCommand _Cmd = _connection.CreateCommand())
                {
                    string _Sql = "";


                    // All thirteen columns are overwritten from the arguments; a caller that wants
                    // to change only a few of them must pass the current values for the rest.
                    _Sql = " UPDATE produto_custo " +
                            "   SET " +
                            "   tipo_piscofins_id = @tipo_piscofins_id ," +
                            "   cst_pis_cofins_entrada = @cst_pis_cofins_entrada ," +
                            "   cst_pis_cofins_saida = @cst_pis_cofins_saida ," +
                            "   pis_debito = @pis_debito," +
                            "   cofins_debito = @cofins_debito," +
                            "    cod_natureza_receita = @CodNaturezaReceita,"+
                            "    cst_codigo = @cst_codigo,"+
                            "    cclasstrib_codigo = @cclasstrib_codigo,"+
                            "    aliquota_padrao_cbs = @aliquota_padrao_cbs,"+
                            "    cbs_reducao_aliquota = @cbs_reducao_aliquota,"+
                            "    aliquota_padrao_ibs = @aliquota_padrao_ibs,"+
                            "    ibs_reducao_aliquota = @ibs_reducao_aliquota,"+
                            "   aliquota_ecf_id = @aliquota_ecf_id " +
                            "   WHERE produto_id = @produto_id and empresa_id = @empresa_id ";

                    _Cmd.CommandType = System.Data.CommandType.Text;
                    _Cmd.CommandText = _Sql;

                    _Cmd.Parameters.Add("@tipo_piscofins_id", SqlDbType.Decimal).Value = TipoPisCofinsId;
                    _Cmd.Parameters.Add("@aliquota_ecf_id", SqlDbType.Int).Value = AliquotaEcfId;
                    _Cmd.Parameters.Add("@CodNaturezaReceita", SqlDbType.NVarChar).Value = CodNaturezaReceita;
                    _Cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = ProdutoID;
                    _Cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;
                    // cstCBSIBS goes to cst_codigo and CodcClassTrib to cclasstrib_codigo; rates
                    // and reductions are stored exactly as passed, with no conversion.
                    _Cmd.Parameters.Add("@cst_codigo", SqlDbType.NVarChar).Value = cstCBSIBS;
                    _Cmd.Parameters.Add("@cclasstrib_codigo", SqlDbType.NVarChar).Value = CodcClassTrib;
                    _Cmd.Parameters.Add("@aliquota_padrao_cbs", SqlDbType.Decimal).Value = aliqcbs;
                    _Cmd.Parameters.Add("@cbs_reducao_aliquota", SqlDbType.Decimal).Value = redcbs;
                    _Cmd.Parameters.Add("@aliquota_padrao_ibs", SqlDbType.Decimal).Value = aliqibs;
                    _Cmd.Parameters.Add("@ibs_reducao_aliquota", SqlDbType.Decimal).Value = redibs;
                    // These parameter names use underscores (cst_pis_cofins_*) that the arguments
                    // lack; the names in the SQL text and in these Add calls must match exactly.
                    _Cmd.Parameters.Add("@cst_pis_cofins_entrada", SqlDbType.NVarChar).Value = cst_piscofins_entrada;
                    _Cmd.Parameters.Add("@cst_pis_cofins_saida", SqlDbType.NVarChar).Value = cst_piscofins_saida;
                    _Cmd.Parameters.Add("@pis_debito", SqlDbType.Decimal).Value = pisdebito;
                    _Cmd.Parameters.Add("@cofins_debito", SqlDbType.Decimal).Value = cofinsdebito;
                    if (Tran != null)
                    {
                        _Cmd.Transaction = Tran;
                    }
                    // An unmatched ProdutoID and IdEmpresa pair updates zero rows without error,
                    // and the produto update below still runs.
                    _Cmd.ExecuteNonQuery();


                    // This is the second statement on the same command: @produto_id carries over
                    // from the first parameter list, so it is not added again.
                    _Cmd.CommandType = System.Data.CommandType.Text;
                    // Sets the send flag to 'N' together with the new tax data; the method after
                    // this one sets the same column to 'S'.
                    _Cmd.CommandText = " UPDATE produto " +
                                        "  SET " +
                                        "  envio_mixfiscal = 'N'," +
                                       "   ncm = @ncm," +
                                       "   cest = @cest, " +
                                       "    cbenef = @cbenef," +
                                          "    aliquota_fcp = @aliquota_fcp," +
                                       "    cod_ajuste_cbenef = @motivocbenef " +
                                       "  WHERE produto_id = @produto_id ";

                    // NCM, CEST and both cBenef values are text parameters and must not be null,
                    // or execution fails for want of a value.
                    _Cmd.Parameters.Add("@ncm", SqlDbType.NVarChar).Value = NCM;
                    _Cmd.Parameters.Add("@cbenef", SqlDbType.NVarChar).Value = cBenef;
                    _Cmd.Parameters.Add("@motivocbenef", SqlDbType.NVarChar).Value = MotivoCbenef;
                    _Cmd.Parameters.Add("@cest", SqlDbType.NVarChar).Value = Cest;
                    _Cmd.Parameters.Add("@aliquota_fcp", SqlDbType.Decimal).Value = aliquota_fcp;
                    if (Tran != null)
                    {
                        _Cmd.Transaction = Tran;
                    }
                    // With Tran given, both statements commit or roll back together under the
                    // caller's control.
                    _Cmd.ExecuteNonQuery();




                }



            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


            /// <summary>
            /// Sets the flag that AtualizaTributacaoNuvem resets to 'N' back to 'S' for one
            /// product; nothing else in the row changes.
            /// </summary>
            public void AtualizaEnvioMixFiscal(int ProdutoID, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand _Cmd = _connection.CreateCommand())
                {
                    string _Sql = "";


                    _Sql = " UPDATE produto " +
                            "   SET " +
                            "   envio_mixfiscal = 'S' " +
                            "   WHERE produto_id = @produto_id ";

                    _Cmd.CommandType = System.Data.CommandType.Text;
                    _Cmd.CommandText = _Sql;

                    _Cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = ProdutoID;
                    if (Tran != null)
                    {
                        _Cmd.Transaction = Tran;
                    }
                    // A ProdutoID with no row updates nothing and raises no error.
                    _Cmd.ExecuteNonQuery();


                }



            }
            catch (Exception ex)
            {
                throw ex;
            }
        }




        /// <summary>
        /// Writes a status string to every produto row whose ean_principal equals ean. If several
        /// products share that EAN, all of them get the status; an unknown EAN changes nothing.
        /// </summary>
        public void AtualizaStatusEnvioImendes(string ean, string status, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand _Cmd = _connection.CreateCommand())
                {
                    string _Sql = "";


                    _Sql = " UPDATE produto " +
                            "   SET " +
                            "   imendes_status = @status " +
                            "   WHERE ean_principal = @ean ";

                    _Cmd.CommandType = System.Data.CommandType.Text;
                    _Cmd.CommandText = _Sql;

                    // The EAN is matched as text, so leading zeros must match the stored value
                    // exactly.
                    _Cmd.Parameters.Add("@ean", SqlDbType.NVarChar).Value = ean;
                    _Cmd.Parameters.Add("@status", SqlDbType.NVarChar).Value = status;
                    if (Tran != null)
                    {
                        _Cmd.Transaction = Tran;
                    }
                    _Cmd.ExecuteNonQuery();


                }



            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Stores CodigoImendes on every product with this principal EAN, with the same matching
        /// rules as the status update above.
        /// </summary>
        public void AtualizaCodigoImendes(string ean, string CodigoImendes, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand _Cmd = _connection.CreateCommand())
                {
                    string _Sql = "";


                    _Sql = " UPDATE produto " +
                            "   SET " +
                            "   imendes_codigo = @CodigoImendes " +
                            "   WHERE ean_principal = @ean ";

                    _Cmd.CommandType = System.Data.CommandType.Text;
                    _Cmd.CommandText = _Sql;

                    _Cmd.Parameters.Add("@ean", SqlDbType.NVarChar).Value = ean;
                    _Cmd.Parameters.Add("@CodigoImendes", SqlDbType.NVarChar).Value = CodigoImendes;
                    if (Tran != null)
                    {
                        _Cmd.Transaction = Tran;
                    }
                    _Cmd.ExecuteNonQuery();


                }



            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same pattern as the status update above, writing a different status column keyed by
        /// ean_principal.
        /// </summary>
        public void AtualizaStatusEnvioCTributaria(string ean, string status, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand _Cmd = _connection.CreateCommand())
                {
                    string _Sql = "";


                    _Sql = " UPDATE produto " +
                            "   SET " +
                            "   ctributaria_status = @status " +
                            "   WHERE ean_principal = @ean ";

                    _Cmd.CommandType = System.Data.CommandType.Text;
                    _Cmd.CommandText = _Sql;

                    _Cmd.Parameters.Add("@ean", SqlDbType.NVarChar).Value = ean;
                    _Cmd.Parameters.Add("@status", SqlDbType.NVarChar).Value = status;
                    if (Tran != null)
                    {
                        _Cmd.Transaction = Tran;
                    }
                    _Cmd.ExecuteNonQuery();


                }



            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Sets a per-product status string on produto; the text is whatever the caller passes.
        /// </summary>
        public void AtualizaEnvioMercadapp(int ProdutoID,string _status, SqlTransaction Tran)
        {
            try
            {


                string _Sql = @"
                                UPDATE
                                    produto
                                SET
                                    envio_mercadapp = @status
                                WHERE
                                    produto_id = @produto_id";

                using (SqlCommand _Cmd = _connection.CreateCommand())
                {
                    _Cmd.CommandType = CommandType.Text;
                    _Cmd.CommandText = _Sql;
                    _Cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = ProdutoID;
                    // A null _status is stored as an empty string rather than NULL, so this method
                    // never writes NULL into the column.
                    _Cmd.Parameters.Add("@status", SqlDbType.NVarChar).Value = _status ?? string.Empty;

                    if (Tran != null)
                        _Cmd.Transaction = Tran;

                    _Cmd.ExecuteNonQuery();
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Same as the method above, for a second status column.
        /// </summary>
        public void AtualizaEnvioMercaFacil(int ProdutoID, string _status, SqlTransaction Tran)
        {
            try
            {


                string _Sql = @"
                                UPDATE
                                    produto
                                SET
                                    envio_mercafacil = @status
                                WHERE
                                    produto_id = @produto_id";

                using (SqlCommand _Cmd = _connection.CreateCommand())
                {
                    _Cmd.CommandType = CommandType.Text;
                    _Cmd.CommandText = _Sql;
                    _Cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = ProdutoID;
                    // As above, null becomes an empty string.
                    _Cmd.Parameters.Add("@status", SqlDbType.NVarChar).Value = _status ?? string.Empty;

                    if (Tran != null)
                        _Cmd.Transaction = Tran;

                    _Cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes every row of PRODUTO on the current connection, with no filter and no
        /// transaction. It returns true on success and false on any exception, which is not
        /// rethrown, so callers learn only that it failed.
        /// </summary>
        public  bool limpa_localDb()
        {
            string _Sql="DELETE FROM PRODUTO";
            
            try
            {
                using (SqlCommand _Cmd = _connection.CreateCommand())
                {
                    _Cmd.CommandType = System.Data.CommandType.Text;
                    _Cmd.CommandText = _Sql;
                     _Cmd.ExecuteNonQuery();
                }
            }
            catch (Exception _ex) { return false; }
            // Reached only when the delete ran; deleting zero rows still counts as success.
            return true;

        }


        /// <summary>
        /// Marks one product as synchronized by setting clube_desconto_sincronizado to 'S'. It
        /// returns false on any error and true otherwise, even when no row has that produto_id, and
        /// it never enlists in a transaction.
        /// </summary>
        public bool AtualizaClubeDescontoStatusSincronizacao(int ProdutoId)
        {
            string _Sql = "UPDATE produto set clube_desconto_sincronizado='S' where produto_id=@produto_id";

            try
            {
                using (SqlCommand _Cmd = _connection.CreateCommand())
                {
                    _Cmd.CommandType = System.Data.CommandType.Text;
                    _Cmd.CommandText = _Sql;
                    _Cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = ProdutoId;
                    _Cmd.ExecuteNonQuery();
                }
            }
            catch (Exception _ex) { return false; }
            return true;

        }


        /// <summary>
        /// Overwrites nome_produto with the given text for one product; the string is stored as
        /// passed, and no characters are removed here.
        /// </summary>
        public bool AtualizaProdutoRemoverCaracteresEspeciais(int ProdutoId, string nome_produto)
        {
            string _Sql = "UPDATE produto set nome_produto=@nome_produto where produto_id=@produto_id";

            try
            {
                using (SqlCommand _Cmd = _connection.CreateCommand())
                {
                    _Cmd.CommandType = System.Data.CommandType.Text;
                    _Cmd.CommandText = _Sql;
                    _Cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = ProdutoId;
                    // Sent as VarChar, unlike the NVarChar text parameters above, so characters
                    // outside the server's code page may be stored as substitutes.
                    _Cmd.Parameters.Add("@nome_produto", SqlDbType.VarChar).Value = nome_produto;
                    _Cmd.ExecuteNonQuery();
                }
            }
            catch (Exception _ex) { return false; }
            // Returns true even if no row matched ProdutoId.
            return true;

        }
        /// <summary>
        /// Runs caller-supplied Sql and yields one CargaMobileProduto per row, reading columns by
        /// position 0 to 15. Because it is an iterator, nothing executes until the result is
        /// enumerated, and the command and reader stay open until enumeration ends or the
        /// enumerator is disposed.
        /// </summary>
        public IEnumerable<CargaMobileProduto> CargaMobileProduto(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                // While this reader is open, other commands on _connection fail unless the
                // connection enables multiple active result sets, so callers should finish or
                // dispose the enumeration first.
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The query must return the columns in exactly this order, with matching
                        // types: GetString on a numeric column or GetInt32 on a bigint throws
                        // InvalidCastException. NULLs become "" or 0, except inativo, which
                        // defaults to "S".
                        yield return new CargaMobileProduto
                        {
                            codproduto = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            codgrupo = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,
                            descricao = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            un_medida = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            estoque = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            preco_venda1 = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            preco_venda2 = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            preco_venda3 = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,
                            preco_venda4 = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,
                            preco_venda5 = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0,
                            preco_venda6 = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0,
                            preco_venda7 = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0,
                            preco_minimo = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0,
                            produto_id = !reader.IsDBNull(13) ? reader.GetInt32(13) : 0,
                            produto_kit = !reader.IsDBNull(14) ? reader.GetString(14) : "",
                            inativo = !reader.IsDBNull(15) ? reader.GetString(15) : "S",
                        };
                    }
                }
            }
        }


        /// <summary>
        /// Same streaming pattern for CargaProdutoNorth, with ten positional columns: EAN as text,
        /// six ids as int, then description and NCM as text.
        /// </summary>
        public IEnumerable<CargaProdutoNorth> CargaProdutoNorht(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Column 8 fills PRODUTO_DECRICAO, spelled as the property is; NULL text
                        // becomes "" and NULL ids become 0.
                        yield return new CargaProdutoNorth
                        {
                            PRODUTO_EAN = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            PRODUTO_SECAO_ID = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,
                            PRODUTO_GRUPO_ID = !reader.IsDBNull(2) ? reader.GetInt32(2) : 0,
                            PRODUTO_SUBGRUPO_ID = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0,
                            PRODUTO_CATEGORIA_ID = !reader.IsDBNull(4) ? reader.GetInt32(4) : 0,
                            UNIDADE_ID = !reader.IsDBNull(5) ? reader.GetInt32(5) : 0,
                            ALIQUOTA_ID = !reader.IsDBNull(6) ? reader.GetInt32(6) : 0,
                            PISCOFINS_ID = !reader.IsDBNull(7) ? reader.GetInt32(7) : 0,
                            PRODUTO_DECRICAO = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                            PRODUTO_NCM = !reader.IsDBNull(9) ? reader.GetString(9) : "",
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Streams ProdutoDelivery objects from eight positional columns; a NULL ativo defaults to
        /// "N".
        /// </summary>
        public IEnumerable<ProdutoDelivery> CargaProdutoNorhtDelivery(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Price, cost and stock must be decimal columns in the query, because
                        // SqlDataReader.GetDecimal does not convert int or float columns and
                        // throws instead.
                        yield return new ProdutoDelivery
                        {
                            ean = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            id = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,
                            descricao = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            preco = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            custo = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            ativo = !reader.IsDBNull(5) ? reader.GetString(5) : "N",
                            estoque = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            grupo = !reader.IsDBNull(7) ? reader.GetInt32(7) : 0,
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Streams CargaEcommerceProduto objects from nineteen positional columns: the first
        /// fourteen mirror the mobile load, followed by nome_grupo and four decimal dimension and
        /// weight columns.
        /// </summary>
        public IEnumerable<CargaEcommerceProduto> CargaEcommerceProduto(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A NULL group name becomes "GERAL", and NULL dimensions or weight become
                        // 0.
                        yield return new CargaEcommerceProduto
                        {
                            codproduto = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            codgrupo = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,
                            descricao = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            un_medida = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            estoque = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            preco_venda1 = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            preco_venda2 = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            preco_venda3 = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,
                            preco_venda4 = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,
                            preco_venda5 = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0,
                            preco_venda6 = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0,
                            preco_venda7 = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0,
                            preco_minimo = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0,
                            produto_id = !reader.IsDBNull(13) ? reader.GetInt32(13) : 0,
                            nome_grupo = !reader.IsDBNull(14) ? reader.GetString(14) : "GERAL",

                            largura = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0,
                            comprimento = !reader.IsDBNull(16) ? reader.GetDecimal(16) : 0,
                            altura = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0,
                            peso = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0

                        };
                    }
                }
            }
        }





    }
}
