/*
 * Reads and writes the item rows of outgoing notes (table nf_saida_itens) over one SqlConnection
 * handed in by the caller, which this class never opens, closes or disposes. Most full-row reads
 * start from the shared sSqlPadrao query, which joins each item to its note, product and unit.
 * They copy its 118 columns into NfSaidaItens by position, so the SELECT list and every mapper
 * must stay in step. Writers bind model fields as typed parameters and take an optional
 * SqlTransaction that must be passed whenever the caller has one open. The list methods are
 * iterators, so their SQL runs only when the result is enumerated, and the reader holds the
 * connection until the loop ends. Several other methods run SQL text built by the caller and read
 * fixed column positions from its result.
 */
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;

using POJOS;
using DB;
using System.Data.SqlClient;

namespace DAO
{
    public class NfSaidaItensDAO
    {
        #region Atributos

        /// <summary>
        /// Comes from the constructor and creates every command in the class. Its open state, its
        /// lifetime and any transaction begun on it belong to the caller. A command created from it
        /// that runs while a local transaction is pending must carry that transaction, or ADO.NET
        /// refuses to execute it.
        /// </summary>
        private SqlConnection _connection;

        string sSqlPadrao = " SELECT NS.nf_saida_itens_id ," +
                  "    NS.nf_saida_id ," +
                  "   NS.produto_id ," +
                  "   NS.unidademedida_id ," +
                  "   NS.quantidade ," +
                  "   NS.preco_venda ," +
                  "   NS.valor_frete ," +
                  "   NS.valor_ipi ," +
                  "   NS.valor_despesas ," +
                  "   NS.valor_seguro ," +
                  "   NS.valor_desconto ," +
                  "   NS.valor_icms ," +
                  "   NS.valor_iss ," +
                  "   NS.valor_pis ," +
                  "   NS.valor_cofins ," +
                  "   NS.valor_icms_st ," +
                  "   NS.valor_simples_nacional ," +
                  "   NS.percentual_frete ," +
                  "   NS.percentual_ipi ," +
                  "   NS.percentual_despesas ," +
                  "   NS.percentual_seguro ," +
                  "   NS.percentual_desconto ," +
                  "   NS.percentual_mva ," +
                  "   NS.aliquota_icms_debito ," +
                  "   NS.aliquota_icms_st_credito ," +
                  "   NS.aliquota_icms_st_debito ," +
                  "   NS.aliquota_iss ," +
                  "   NS.aliquota_pis ," +
                  "   NS.aliquota_cofins ," +
                  "   NS.aliquota_simples_nacional ," +
                  "   NS.base_calc_icms ," +
                  "   NS.base_calc_icms_st ," +
                  "   NS.base_pis ," +
                  "   NS.base_cofins ," +
                  "   NS.cfop ," +
                  "   NS.cst ," +
                  "   NS.cst_pis_cofins ," +
                  "   NS.tipo_pis_cofins_id ," +
                  "   NS.cod_natureza_receita ," +
                  "   NS.reducao_base_caulculo ," +
                  "   NS.local_estoque_id ," +
                  "   NS.data_validade ," +
                  "   NS.consolida_estoque ," +
                  "   NS.quantidade_anterior ," +
                  "    NS.valor_total, " +
                  "    p.ean_principal , " +
                  " p.nome_produto , " +
                  " p.ncm , " +
                  "    p.cest , " +
                  
                  "   U.sigla_saida, " +
                  " NS.pICMSInterPart " +
                  " , NS.vFCPUFDest " +
                  " , NS.aliquota_FCP " +
                  " , NS.aliquota_icms_dest " +
                  " , NS.valor_icms_dest " +
                  " , NS.valor_icms_rem " +
                  "  , NS.tipo_ipi_id  " + 
                  "  , NS.enquadramento_ipi " +
                  
                  "  , NS.valor_custo " + 
                  
                  " , NS.natureza_base_calculo_pis_cofins " +
                  " , NS.tipo_credito_pis_cofins  " +
                  
                  " , NS.numero_item " + 
                  
                  "  , NS.preco_venda_padrao " + 
                  
                  " , NS.gerou_nota " +
                    " , N.data_saida" +
                  " , NS.mva" +
                  " , p.ncm_excecao " +
                  " , NS.base_FCP_ST "+
                  " , NS.valor_FCP_ST " +
                  " , NS.aliquota_FCP_ST" +
                  " , NS.custo_final " +
                  " , NS.orig_N11 " +
                  " , NS.numero_pedido " +

                  " , NS.valor_fcp " +
                  " , NS.percentual_diferimento_icms " +
                  " , NS.valor_diferimento_icms " +
                  " , P.cbenef " +
                  " , P.cod_ajuste_cbenef " +
                  " , P.aliquota_icms_desoneracao " +
                  " , P.motivo_desoneracao " +
                  " , P.produto_kit_insumos " +

                  " , NS.promocao_id " +
                  " , NS.preco_custo_fornecedor " +
                  " , NS.observacao " +
                  " , NS.valor_icms_monoret " +
                  " , NS.base_icms_mva " +
                  " , NS.cbs_ibs_base " +
                  " , NS.ibs_aliquota " +
                  " , NS.ibs_valor " +
                  " , NS.ibs_credito_percent " +
                  " , NS.ibs_credito_valor " +
                  " , NS.cbs_valor_diferimento " +
                  " , NS.cbs_aliquota " +
                  " , NS.cbs_valor " +
                  " , NS.cbs_credito_percent " +
                  " , NS.cbs_credito_valor " +
                  " , NS.is_base_tipo " +
                  " , NS.is_base_valor " +
                  " , NS.is_aliquota " +
                  " , NS.is_valor " +
                  " , NS.ibs_reducao_aliquota" +
                  " , NS.cbs_reducao_aliquota" +
                  " , NS.beneficio_id " +
                  " , NS.regime_especial_id " +
                  " , NS.flag_cesta_basica " +
                  " , NS.cst_ibs_cbs " +
                  " , NS.cclasstrib_codigo " +
                  " , NS.ind_subst_trib " +
                  " , NS.cbs_percentual_diferimento" +
                  " , NS.cbs_valor_tributo_dev" +
                  " , NS.ibs_valor_tributo_dev_uf" +
                  " , NS.ibs_valor_tributo_dev_mun" +
                  " , NS.ibs_percentual_diferimento_uf" +
                  " , NS.ibs_percentual_diferimento_mun" +
                  " , NS.ibs_valor_diferimento_uf" +
                  " , NS.ibs_valor_diferimento_mun" +
                  " , NS.cbs_cod_credito_presumido" +
                  " , NS.ibs_cod_credito_presumido" +
                  " FROM nf_saida_itens  NS (NOLOCK) " +
                  " INNER JOIN nf_saida N (NOLOCK) ON  (NS.nf_saida_id = N.nf_saida_id) " +
                  " INNER JOIN produto P (NOLOCK) ON  (P.produto_id = NS.produto_id) " +
                  " INNER JOIN unidade_medida U (NOLOCK) ON (U.unidade_medida_id = NS.unidademedida_id)";
        #endregion

        #region Construtores

        /// <summary>
        /// Stores the connection without opening or checking it, so it must already be open before
        /// most methods are called. getDataTable is the one exception: SqlDataAdapter.Fill opens a
        /// closed connection for the duration of the fill.
        /// </summary>
        public NfSaidaItensDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        #endregion

        #region Métodos
        public NfSaidaItens InserirRegistro(NfSaidaItens model,SqlTransaction tran)
        {

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The column list and the VALUES list must match in count and order.
                    // nf_saida_itens_id is omitted because the database generates it. data_saida,
                    // EAN, NomeProduto and the other joined fields shown by the readers live in
                    // other tables and are not stored here. Parameters are bound by name, so the
                    // order of the Add calls below is free and need not follow this list.
                    cmd.CommandText = " INSERT INTO nf_saida_itens " +
                                      " (nf_saida_id , " +
                                      " produto_id , " +
                                      " unidademedida_id , " +
                                      " quantidade , " +
                                      " preco_venda , " +
                                      " valor_frete , " +
                                      " valor_ipi , " +
                                      " valor_despesas , " +
                                      " valor_seguro , " +
                                      " valor_desconto , " +
                                      " valor_icms , " +
                                      " valor_iss , " +
                                      " valor_pis , " +
                                      " valor_cofins , " +
                                      " valor_icms_st , " +
                                      " valor_simples_nacional , " +
                                      " percentual_frete , " +
                                      " percentual_ipi , " +
                                      " percentual_despesas , " +
                                      " percentual_seguro , " +
                                      " percentual_desconto , " +
                                      " percentual_mva , " +
                                      " aliquota_icms_debito , " +
                                      " aliquota_icms_st_credito , " +
                                      " aliquota_icms_st_debito , " +
                                      " aliquota_iss , " +
                                      " aliquota_pis , " +
                                      " aliquota_cofins , " +
                                      " aliquota_simples_nacional , " +
                                      " base_calc_icms , " +
                                      " base_calc_icms_st , " +
                                      " base_pis , " +
                                      " base_cofins , " +
                                      " cfop , " +
                                      " cst , " +
                                      " cst_pis_cofins , " +
                                      " tipo_pis_cofins_id , " +
                                      " cod_natureza_receita , " +
                                      " reducao_base_caulculo , " +
                                      " local_estoque_id , " +
                                      " data_validade , " +
                                      " consolida_estoque , " +
                                      " valor_total , " +
                                      " pICMSInterPart " +
                                      " , vFCPUFDest " +
                                      " , aliquota_FCP " +
                                      " , aliquota_icms_dest " +
                                      " , valor_icms_dest " +
                                      " , valor_icms_rem " +
                                      "  , tipo_ipi_id  " +
                                      "  , enquadramento_ipi " +

                                      "  , valor_custo " +

                                      "  , numero_item " +
                                      
                                      " , natureza_base_calculo_pis_cofins " +
                                      " , tipo_credito_pis_cofins " +

                                      "  , preco_venda_padrao " +

                                      " , mva" +
                                      " , gerou_nota " +
                                      " , quantidade_anterior" +
                                      " , base_FCP_ST" +
                                      " , valor_FCP_ST" +
                                      " , aliquota_FCP_ST" +
                                      " , orig_N11" +
                                      " , numero_pedido" +
                                      " , valor_fcp " +
                                      " , percentual_diferimento_icms " +
                                      " , valor_diferimento_icms " +
                                      " , promocao_id " +
                                    
                                      " , preco_custo_fornecedor" +
                                      " , observacao " +
                                      " , valor_icms_monoret " +
                                      " , base_icms_mva" +
                                      
                                      " , cbs_ibs_base " +
                                      " , ibs_aliquota " +
                                      " , ibs_valor " +
                                      " , ibs_credito_percent " +
                                      " , ibs_credito_valor " +
                                      " , cbs_percentual_diferimento" +
                                      " , cbs_aliquota " +
                                      
                                      " , cbs_valor_diferimento " +
                                      " , cbs_valor " +
                                      " , cbs_credito_percent " +
                                      " , cbs_credito_valor " +
                                      " , is_base_tipo " +
                                      " , is_base_valor " +
                                      " , is_aliquota " +
                                      " , is_valor " +
                                      " , ibs_reducao_aliquota" +
                                      " , cbs_reducao_aliquota" +
                                      " , beneficio_id " +
                                      " , regime_especial_id " +
                                      " , flag_cesta_basica " +
                                      " , cst_ibs_cbs " +
                                      " , cclasstrib_codigo " +
                                      " , ind_subst_trib " +
                                      " , cbs_valor_tributo_dev" +


                                      " , ibs_valor_tributo_dev_uf" +
                                      " , ibs_valor_tributo_dev_mun" +
                                      " , ibs_percentual_diferimento_uf" +
                                      " , ibs_percentual_diferimento_mun" +
                                      " , ibs_valor_diferimento_uf" +
                                      " , ibs_valor_diferimento_mun" +
                                      " , cbs_cod_credito_presumido" +
                                      " , ibs_cod_credito_presumido" +


                                      " , custo_final " +

                                      " ) " +

                                      "  VALUES " +
                                      " (@nf_saida_id , " +
                                      " @produto_id , " +
                                      " @unidademedida_id , " +
                                      " @quantidade , " +
                                      " @preco_venda , " +
                                      " @valor_frete , " +
                                      " @valor_ipi , " +
                                      " @valor_despesas , " +
                                      " @valor_seguro , " +
                                      " @valor_desconto , " +
                                      " @valor_icms , " +
                                      " @valor_iss , " +
                                      " @valor_pis , " +
                                      " @valor_cofins , " +
                                      " @valor_icms_st , " +
                                      " @valor_simples_nacional , " +
                                      " @percentual_frete , " +
                                      " @percentual_ipi , " +
                                      " @percentual_despesas , " +
                                      " @percentual_seguro , " +
                                      " @percentual_desconto , " +
                                      " @percentual_mva , " +
                                      " @aliquota_icms_debito , " +
                                      " @aliquota_icms_st_credito , " +
                                      " @aliquota_icms_st_debito , " +
                                      " @aliquota_iss , " +
                                      " @aliquota_pis , " +
                                      " @aliquota_cofins , " +
                                      " @aliquota_simples_nacional , " +
                                      " @base_calc_icms , " +
                                      " @base_calc_icms_st , " +
                                      " @base_pis , " +
                                      " @base_cofins , " +
                                      " @cfop , " +
                                      " @cst , " +
                                      " @cst_pis_cofins , " +
                                      " @tipo_pis_cofins_id , " +
                                      " @cod_natureza_receita , " +
                                      " @reducao_base_caulculo , " +
                                      " @local_estoque_id , " +
                                      " @data_validade , " +
                                      " @consolida_estoque , " +
                                      " @valor_total , " +
                                      " @pICMSInterPart " +
                                      " , @vFCPUFDest " +
                                      " , @aliquota_FCP " +
                                      " , @aliquota_icms_dest " +
                                      " , @valor_icms_dest " +
                                      " , @valor_icms_rem " +
                                      "  , @tipo_ipi_id  " +
                                      "  , @enquadramento_ipi " +

                                      "  , @valor_custo " +

                                      "  , @numero_item " +
                                      
                                       " , @natureza_base_calculo_pis_cofins " +
                                      " , @tipo_credito_pis_cofins " +

                                      "  , @preco_venda_padrao " +

                                      " , @mva" +
                                      
                                      " , @gerou_nota " +
                                      " , @quantidade_anterior" +
                                      " , @base_FCP_ST" +
                                      " , @valor_FCP_ST" +
                                      " , @aliquota_FCP_ST" +
                                      " , @orig_N11" +
                                      " , @numero_pedido" +
                                      " , @valor_fcp " +
                                      " , @percentual_diferimento_icms " +
                                      " , @valor_diferimento_icms " +
                                      " , @promocao_id " +

                                      " , @preco_custo_fornecedor" +
                                      " , @observacao " +
                                      " , @valor_icms_monoret " +
                                      " , @base_icms_mva" +                                      

                                      " , @cbs_ibs_base , @ibs_aliquota , @ibs_valor , @ibs_credito_percent , @ibs_credito_valor , @cbs_percentual_diferimento " +
                                      " , @cbs_aliquota , @cbs_valor_diferimento , @cbs_valor , @cbs_credito_percent , @cbs_credito_valor " +
                                      " , @is_base_tipo , @is_base_valor , @is_aliquota , @is_valor , @ibs_reducao_aliquota" +
                                      " , @cbs_reducao_aliquota" +
                                      " , @beneficio_id " +
                                      " , @regime_especial_id " +
                                      " , @flag_cesta_basica " +
                                      " , @cst_ibs_cbs " +
                                      " , @cclasstrib_codigo " +
                                      " , @ind_subst_trib " +
                                      " , @cbs_valor_tributo_dev " +


                                      " , @ibs_valor_tributo_dev_uf" +
                                      " , @ibs_valor_tributo_dev_mun" +
                                      " , @ibs_percentual_diferimento_uf" +
                                      " , @ibs_percentual_diferimento_mun" +
                                      " , @ibs_valor_diferimento_uf" +
                                      " , @ibs_valor_diferimento_mun" +
                                      " , @cbs_cod_credito_presumido" +
                                      " , @ibs_cod_credito_presumido" +

                                      " , @custo_final)"  + 

                                      "  SET @id = SCOPE_IDENTITY()";
                    
                    // The empty-string default for observacao is written back onto the caller's
                    // model, so after the call the object holds "" instead of null. The later
                    // guards for numero_pedido and the two PIS/COFINS classification strings only
                    // change the parameter value and leave the model alone.
                    if(model.observacao == null)
                        model.observacao = "";                    

                    // Apart from the few guarded fields, values are bound exactly as the model
                    // holds them. A parameter whose Value is null, rather than DBNull.Value, is
                    // treated by SqlClient as not supplied, and SQL Server rejects the batch. So
                    // cfop, cst, cst_pis_cofins, cod_natureza_receita, consolida_estoque,
                    // orig_N11, gerou_nota, is_base_tipo, cst_ibs_cbs and cclasstrib_codigo must
                    // hold a value before inserting.
                    cmd.Parameters.Add("@cbs_cod_credito_presumido", SqlDbType.Int).Value = model.cbs_cod_credito_presumido;
                    cmd.Parameters.Add("@ibs_cod_credito_presumido", SqlDbType.Int).Value = model.ibs_cod_credito_presumido;
                    cmd.Parameters.Add("@cbs_valor_tributo_dev", SqlDbType.Decimal).Value = model.cbs_valor_tributo_dev;
                    cmd.Parameters.Add("@ibs_valor_tributo_dev_uf", SqlDbType.Decimal).Value = model.ibs_valor_tributo_dev_uf;
                    cmd.Parameters.Add("@ibs_valor_tributo_dev_mun", SqlDbType.Decimal).Value = model.ibs_valor_tributo_dev_mun;
                    cmd.Parameters.Add("@ibs_percentual_diferimento_uf", SqlDbType.Decimal).Value = model.ibs_percentual_diferimento_uf;
                    cmd.Parameters.Add("@ibs_percentual_diferimento_mun", SqlDbType.Decimal).Value = model.ibs_percentual_diferimento_mun;
                    cmd.Parameters.Add("@cbs_percentual_diferimento", SqlDbType.Decimal).Value = model.cbs_percentual_diferimento;
                    cmd.Parameters.Add("@ibs_valor_diferimento_uf", SqlDbType.Decimal).Value = model.ibs_valor_diferimento_uf;
                    cmd.Parameters.Add("@ibs_valor_diferimento_mun", SqlDbType.Decimal).Value = model.ibs_valor_diferimento_mun;
                    cmd.Parameters.Add("@cbs_valor_diferimento", SqlDbType.Decimal).Value = model.cbs_valor_diferimento;
                    cmd.Parameters.Add("@ibs_aliquota", SqlDbType.Decimal).Value = model.ibs_aliquota;
                    cmd.Parameters.Add("@ibs_valor", SqlDbType.Decimal).Value = model.ibs_valor;
                    cmd.Parameters.Add("@ibs_credito_percent", SqlDbType.Decimal).Value = model.ibs_credito_percent;
                    cmd.Parameters.Add("@ibs_credito_valor", SqlDbType.Decimal).Value = model.ibs_credito_valor;
                    cmd.Parameters.Add("@cbs_ibs_base", SqlDbType.Decimal).Value = model.cbs_ibs_base;
                    cmd.Parameters.Add("@cbs_aliquota", SqlDbType.Decimal).Value = model.cbs_aliquota;
                    cmd.Parameters.Add("@cbs_valor", SqlDbType.Decimal).Value = model.cbs_valor;
                    cmd.Parameters.Add("@cbs_credito_percent", SqlDbType.Decimal).Value = model.cbs_credito_percent;
                    cmd.Parameters.Add("@cbs_credito_valor", SqlDbType.Decimal).Value = model.cbs_credito_valor;
                    cmd.Parameters.Add("@is_base_tipo", SqlDbType.NVarChar).Value = model.is_base_tipo;
                    cmd.Parameters.Add("@is_base_valor", SqlDbType.Decimal).Value = model.is_base_valor;
                    cmd.Parameters.Add("@is_aliquota", SqlDbType.Decimal).Value = model.is_aliquota;
                    cmd.Parameters.Add("@is_valor", SqlDbType.Decimal).Value = model.is_valor;
                    cmd.Parameters.Add("@ibs_reducao_aliquota", SqlDbType.Decimal).Value = model.ibs_reducao_aliquota;
                    cmd.Parameters.Add("@cbs_reducao_aliquota", SqlDbType.Decimal).Value = model.cbs_reducao_aliquota;
                    cmd.Parameters.Add("@beneficio_id", SqlDbType.Int).Value = model.beneficio_id;
                    cmd.Parameters.Add("@regime_especial_id", SqlDbType.Int).Value = model.regime_especial_id;
                    cmd.Parameters.Add("@flag_cesta_basica", SqlDbType.Int).Value = model.flag_cesta_basica;
                    cmd.Parameters.Add("@cst_ibs_cbs", SqlDbType.NVarChar).Value = model.cst_ibs_cbs;
                    cmd.Parameters.Add("@cclasstrib_codigo", SqlDbType.NVarChar).Value = model.cclasstrib_codigo;
                    cmd.Parameters.Add("@ind_subst_trib", SqlDbType.Int).Value = model.ind_subst_trib;
                    cmd.Parameters.Add("@valor_icms_monoret", SqlDbType.Decimal).Value = model.valor_icms_monoret;
                    cmd.Parameters.Add("@base_icms_mva", SqlDbType.Decimal).Value = model.base_icms_mva;
                    cmd.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    cmd.Parameters.Add("@preco_custo_fornecedor", SqlDbType.Decimal).Value = model.preco_custo_fornecedor;
                    cmd.Parameters.Add("@promocao_id", SqlDbType.Int).Value = model.promocao_id;
                    // A null order number is stored as an empty string. Every reader in this class
                    // also maps a NULL numero_pedido to "", so callers see the same value
                    // whichever path wrote the row.
                    if (model.numero_pedido != null)
                    {
                        cmd.Parameters.Add("@numero_pedido", SqlDbType.NVarChar).Value = model.numero_pedido;
                    }
                    else
                    {
                        cmd.Parameters.Add("@numero_pedido", SqlDbType.NVarChar).Value = "";
                    }
                    cmd.Parameters.Add("@percentual_diferimento_icms", SqlDbType.Decimal).Value = model.percentual_diferimento_icms;
                    cmd.Parameters.Add("@valor_diferimento_icms", SqlDbType.Decimal).Value = model.valor_diferimento_icms;
                    cmd.Parameters.Add("@valor_fcp", SqlDbType.Decimal).Value = model.valor_fcp;
                    cmd.Parameters.Add("@orig_N11", SqlDbType.NVarChar).Value = model.orig_N11;
                    cmd.Parameters.Add("@custo_final", SqlDbType.Decimal).Value = model.custo_final;
                    cmd.Parameters.Add("@gerou_nota", SqlDbType.NVarChar).Value = model.gerou_nota;
                    cmd.Parameters.Add("@mva", SqlDbType.Decimal).Value = model.mva;
                    cmd.Parameters.Add("@base_FCP_ST", SqlDbType.Decimal).Value = model.base_FCP_ST;
                    cmd.Parameters.Add("@aliquota_FCP_ST", SqlDbType.Decimal).Value = model.aliquota_FCP_ST;
                    cmd.Parameters.Add("@valor_FCP_ST", SqlDbType.Decimal).Value = model.valor_FCP_ST;
                    // The two PIS/COFINS classification strings get the same empty-string fallback
                    // as numero_pedido. AtualizarRegistro binds them without it, so a model that
                    // passes through both methods must have them set before the update.
                    if (model.natureza_base_calculo_pis_cofins != null)
                    {
                        cmd.Parameters.Add("@natureza_base_calculo_pis_cofins", SqlDbType.NVarChar).Value = model.natureza_base_calculo_pis_cofins;
                    }
                    else
                    {
                        cmd.Parameters.Add("@natureza_base_calculo_pis_cofins", SqlDbType.NVarChar).Value = "";
                    }
                    if (model.tipo_credito_pis_cofins != null)
                    {
                        cmd.Parameters.Add("@tipo_credito_pis_cofins", SqlDbType.NVarChar).Value = model.tipo_credito_pis_cofins;
                    }
                    else
                    {
                        cmd.Parameters.Add("@tipo_credito_pis_cofins", SqlDbType.NVarChar).Value = "";
                    }                    
                    cmd.Parameters.Add("@preco_venda_padrao", SqlDbType.Decimal).Value = model.preco_venda_padrao;
                    cmd.Parameters.Add("@numero_item", SqlDbType.Int).Value = model.numero_item;
                    cmd.Parameters.Add("@valor_custo", SqlDbType.Decimal).Value = model.valor_custo;
                    cmd.Parameters.Add("@tipo_ipi_id", SqlDbType.Int).Value = model.tipo_ipi_id;
                    cmd.Parameters.Add("@enquadramento_ipi", SqlDbType.Int).Value = model.enquadramento_ipi;
                    cmd.Parameters.Add("@aliquota_icms_dest", SqlDbType.Decimal).Value = model.aliquota_icms_dest;
                    cmd.Parameters.Add("@valor_icms_dest", SqlDbType.Decimal).Value = model.valor_icms_dest;
                    cmd.Parameters.Add("@valor_icms_rem", SqlDbType.Decimal).Value = model.valor_icms_rem;
                    cmd.Parameters.Add("@pICMSInterPart", SqlDbType.Decimal).Value = model.pICMSInterPart;
                    cmd.Parameters.Add("@vFCPUFDest", SqlDbType.Decimal).Value = model.vFCPUFDest;
                    cmd.Parameters.Add("@aliquota_FCP", SqlDbType.Decimal).Value = model.aliquota_FCP;
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@unidademedida_id", SqlDbType.Int).Value = model.unidademedida_id;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = model.preco_venda;
                    cmd.Parameters.Add("@valor_total", SqlDbType.Decimal).Value = model.valor_total;
                    cmd.Parameters.Add("@valor_frete", SqlDbType.Decimal).Value = model.valor_frete;
                    cmd.Parameters.Add("@valor_ipi", SqlDbType.Decimal).Value = model.valor_ipi;
                    cmd.Parameters.Add("@valor_despesas", SqlDbType.Decimal).Value = model.valor_despesas;
                    cmd.Parameters.Add("@valor_seguro", SqlDbType.Decimal).Value = model.valor_seguro;
                    cmd.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    cmd.Parameters.Add("@valor_icms", SqlDbType.Decimal).Value = model.valor_icms;
                    cmd.Parameters.Add("@valor_iss", SqlDbType.Decimal).Value = model.valor_iss;
                    // PIS and COFINS are rounded to two places in C# before storing. Math.Round
                    // without a mode rounds midpoints to even: 0.125 becomes 0.12 and 0.135
                    // becomes 0.14. AtualizarRegistro instead applies SQL round(x,2), which rounds
                    // midpoints away from zero (0.125 becomes 0.13), so the same input can be
                    // stored differently depending on which method wrote it.
                    cmd.Parameters.Add("@valor_pis", SqlDbType.Decimal).Value = Math.Round(model.valor_pis,2);
                    cmd.Parameters.Add("@valor_cofins", SqlDbType.Decimal).Value = Math.Round(model.valor_cofins, 2);
                    cmd.Parameters.Add("@valor_icms_st", SqlDbType.Decimal).Value = model.valor_icms_st;
                    cmd.Parameters.Add("@valor_simples_nacional", SqlDbType.Decimal).Value = model.valor_simples_nacional;
                    cmd.Parameters.Add("@percentual_frete", SqlDbType.Decimal).Value = model.percentual_frete;
                    cmd.Parameters.Add("@percentual_ipi", SqlDbType.Decimal).Value = model.percentual_ipi;
                    cmd.Parameters.Add("@percentual_despesas", SqlDbType.Decimal).Value = model.percentual_despesas;
                    cmd.Parameters.Add("@percentual_seguro", SqlDbType.Decimal).Value = model.percentual_seguro;
                    cmd.Parameters.Add("@percentual_desconto", SqlDbType.Decimal).Value = model.percentual_desconto;
                    cmd.Parameters.Add("@percentual_mva", SqlDbType.Decimal).Value = model.percentual_mva;
                    cmd.Parameters.Add("@aliquota_icms_debito", SqlDbType.Decimal).Value = model.aliquota_icms_debito;
                    cmd.Parameters.Add("@aliquota_icms_st_credito", SqlDbType.Decimal).Value = model.aliquota_icms_st_credito;
                    cmd.Parameters.Add("@aliquota_icms_st_debito", SqlDbType.Decimal).Value = model.aliquota_icms_st_debito;
                    cmd.Parameters.Add("@aliquota_iss", SqlDbType.Decimal).Value = model.aliquota_iss;
                    cmd.Parameters.Add("@aliquota_pis", SqlDbType.Decimal).Value = model.aliquota_pis;
                    cmd.Parameters.Add("@aliquota_cofins", SqlDbType.Decimal).Value = model.aliquota_cofins;
                    cmd.Parameters.Add("@aliquota_simples_nacional", SqlDbType.Decimal).Value = model.aliquota_simples_nacional;
                    cmd.Parameters.Add("@base_calc_icms", SqlDbType.Decimal).Value = model.base_calc_icms;
                    cmd.Parameters.Add("@base_calc_icms_st", SqlDbType.Decimal).Value = model.base_calc_icms_st;
                    cmd.Parameters.Add("@base_pis", SqlDbType.Decimal).Value = model.base_pis;
                    cmd.Parameters.Add("@base_cofins", SqlDbType.Decimal).Value = model.base_cofins;
                    cmd.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = model.cfop;
                    cmd.Parameters.Add("@cst", SqlDbType.NVarChar).Value = model.cst;
                    cmd.Parameters.Add("@cst_pis_cofins", SqlDbType.NVarChar).Value = model.cst_pis_cofins;
                    cmd.Parameters.Add("@tipo_pis_cofins_id", SqlDbType.Int).Value = model.tipo_pis_cofins_id;
                    cmd.Parameters.Add("@cod_natureza_receita", SqlDbType.NVarChar).Value = model.cod_natureza_receita;
                    cmd.Parameters.Add("@reducao_base_caulculo", SqlDbType.Decimal).Value = model.reducao_base_caulculo;
                    cmd.Parameters.Add("@local_estoque_id", SqlDbType.Int).Value = model.local_estoque_id;
                    // An empty expiry date is sent as DBNull.Value, so the column becomes NULL.
                    // The readers turn that NULL back into a null DateTime?, so a date-less item
                    // round-trips without gaining a value.
                    if (model.data_validade.HasValue)
                    {
                        cmd.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = model.data_validade;
                    }
                    else
                    {
                        cmd.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = DBNull.Value;
                    }                    
                    cmd.Parameters.Add("@consolida_estoque", SqlDbType.NVarChar).Value = model.consolida_estoque;
                    cmd.Parameters.Add("@quantidade_anterior", SqlDbType.Decimal).Value = model.quantidade_anterior;
                    // The output parameter is created through AddWithValue with 0, which infers an
                    // Int type. The batch's SET statement assigns the new identity to it, and the
                    // value is available only after ExecuteNonQuery has returned.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // Only a non-null transaction is attached. When the caller has a transaction
                    // open on _connection and passes null, SqlCommand throws
                    // InvalidOperationException at execution instead of inserting.
                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }
                    cmd.ExecuteNonQuery();
                    // Copies the generated key into the model. For example, if the database
                    // assigns 5012, model.nf_saida_itens_id becomes 5012, and that is the id
                    // AtualizarRegistro, ExcluirRegistro and the single-field updaters later use
                    // to find the row.
                    model.nf_saida_itens_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            // The argument itself is returned, so the caller's own reference already carries the
            // new id whether or not it uses the return value.
            return model;
        }

        /// <summary>
        /// Overwrites the stored columns of the row whose id is model.nf_saida_itens_id with the
        /// model's values. A model should be fully loaded first, for example through
        /// LocalizarRegistro, before one field is changed; otherwise the untouched columns are
        /// rewritten with whatever the model holds. The affected-row count is not checked, so an
        /// unknown id updates nothing and raises no error.
        /// </summary>
        public void AtualizarRegistro(NfSaidaItens model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The SET list leaves nf_saida_id, gerou_nota, numero_item, valor_custo,
                    // promocao_id and preco_custo_fornecedor as stored. gerou_nota and numero_item
                    // have their own updaters (AtualizaGeraNota, AtualizaNumeroItens). The other
                    // listed columns are written only by InserirRegistro. valor_pis and
                    // valor_cofins are rounded by the server through round(@x,2) inside the
                    // statement rather than in C#.
                    cmd.CommandText = " UPDATE nf_saida_itens " +
                                      " SET " +
                                      "  produto_id = @produto_id, " +
                                      "  unidademedida_id = @unidademedida_id, " +
                                      "  quantidade = @quantidade, " +
                                      "  preco_venda = @preco_venda, " +
                                      "  valor_frete = @valor_frete, " +
                                      "  valor_ipi = @valor_ipi, " +
                                      "  valor_despesas = @valor_despesas, " +
                                      "  valor_seguro = @valor_seguro, " +
                                      "  valor_desconto = @valor_desconto, " +
                                      "  valor_icms = @valor_icms, " +
                                      "  valor_iss = @valor_iss, " +
                                      "  valor_pis = round(@valor_pis,2), " +
                                      "  valor_cofins = round(@valor_cofins,2), " +
                                      "  valor_icms_st = @valor_icms_st, " + 
                                      "  valor_fcp = @valor_fcp, " +
                                      " valor_simples_nacional = @valor_simples_nacional, " +
                                      "  percentual_frete = @percentual_frete, " +
                                      "  percentual_ipi = @percentual_ipi, " +
                                      "  percentual_despesas = @percentual_despesas, " +
                                      "  percentual_seguro = @percentual_seguro, " +
                                      "  percentual_desconto = @percentual_desconto, " +
                                      "  percentual_mva = @percentual_mva, " +
                                      "  aliquota_icms_debito = @aliquota_icms_debito, " +
                                      "  aliquota_icms_st_credito = @aliquota_icms_st_credito, " +
                                      "  aliquota_icms_st_debito = @aliquota_icms_st_debito, " +
                                      "  aliquota_iss = @aliquota_iss, " +
                                      "  aliquota_pis = @aliquota_pis, " +
                                      "  aliquota_cofins = @aliquota_cofins, " +
                                      "  aliquota_simples_nacional = @aliquota_simples_nacional, " +
                                      "  base_calc_icms = @base_calc_icms, " +
                                      "  base_calc_icms_st = @base_calc_icms_st, " +
                                      "  base_pis = @base_pis, " +
                                      "  base_cofins = @base_cofins, " +
                                      "  cfop = @cfop, " +
                                      " cst = @cst, " +
                                      " cst_pis_cofins = @cst_pis_cofins, " +
                                      " tipo_pis_cofins_id = @tipo_pis_cofins_id, " +
                                      "  cod_natureza_receita = @cod_natureza_receita, " +
                                      " reducao_base_caulculo = @reducao_base_caulculo, " +
                                      "  local_estoque_id = @local_estoque_id, " +
                                      "  data_validade = @data_validade, " +
                                      " consolida_estoque = @consolida_estoque, " +
                                      " valor_total = @valor_total, " +
                                      " pICMSInterPart = @pICMSInterPart " +
                                      " , vFCPUFDest = @vFCPUFDest " +
                                      " , aliquota_FCP = @aliquota_FCP " +
                                      " , tipo_ipi_id = @tipo_ipi_id " +
                                      " , enquadramento_ipi = @enquadramento_ipi " +
                                      " , natureza_base_calculo_pis_cofins = @natureza_base_calculo_pis_cofins " +
                                      " , tipo_credito_pis_cofins = @tipo_credito_pis_cofins " +

                                      "  , preco_venda_padrao = @preco_venda_padrao " +

                                      " , base_FCP_ST = @base_FCP_ST " +
                                      " , aliquota_FCP_ST = @aliquota_FCP_ST " +
                                      " , aliquota_icms_dest = @aliquota_icms_dest " +
                                      " , valor_icms_dest = @valor_icms_dest " +
                                      " , valor_icms_rem = @valor_icms_rem " +
                                      " , base_icms_mva = @base_icms_mva " +
                                      " , percentual_diferimento_icms = @percentual_diferimento_icms " +
                                      " , valor_diferimento_icms = @valor_diferimento_icms " +
                                      " , orig_N11 = @orig_N11 " +

                                      " , numero_pedido = @numero_pedido" +
                                      

                                      " , valor_FCP_ST = @valor_FCP_ST " +
                                      " , mva = @mva " +
                                      " , custo_final = @custo_final " +
                                      " , observacao = @observacao " +
                                      " , valor_icms_monoret = @valor_icms_monoret" +

                                      " , ibs_aliquota = @ibs_aliquota , ibs_valor = @ibs_valor" +
                                      " , ibs_credito_percent = @ibs_credito_percent " +
                                      " , ibs_credito_valor = @ibs_credito_valor" +
                                      " , cbs_ibs_base = @cbs_ibs_base" +
                                      " , cbs_aliquota = @cbs_aliquota" +
                                      " , cbs_valor = @cbs_valor" +
                                      " , cbs_valor_diferimento = @cbs_valor_diferimento" +
                                      " , cbs_valor_tributo_dev = @cbs_valor_tributo_dev" +

                                      " , ibs_valor_tributo_dev_uf = @ibs_valor_tributo_dev_uf" +
                                      " , ibs_valor_tributo_dev_mun = @ibs_valor_tributo_dev_mun" +
                                      " , cbs_percentual_diferimento = @cbs_percentual_diferimento" +
                                      " , ibs_valor_diferimento_uf = @ibs_valor_diferimento_uf" +
                                      " , ibs_valor_diferimento_mun = @ibs_valor_diferimento_mun" +
                                      " , ibs_percentual_diferimento_uf = @ibs_percentual_diferimento_uf" +
                                      " , ibs_percentual_diferimento_mun = @ibs_percentual_diferimento_mun" +

                                      " , cbs_credito_percent = @cbs_credito_percent " +
                                      " , cbs_credito_valor = @cbs_credito_valor" +
                                      " , is_base_tipo = @is_base_tipo" +
                                      " , is_base_valor = @is_base_valor" +
                                      " , is_aliquota = @is_aliquota" +
                                      " , is_valor = @is_valor" +
                                      " , ibs_reducao_aliquota = @ibs_reducao_aliquota" +                                      
                                      " , cbs_reducao_aliquota = @cbs_reducao_aliquota" +
                                      " , cbs_cod_credito_presumido = @cbs_cod_credito_presumido" +
                                      " , ibs_cod_credito_presumido = @ibs_cod_credito_presumido" +
                                      " , beneficio_id = @beneficio_id" +
                                      " , regime_especial_id = @regime_especial_id" +
                                      " , flag_cesta_basica = @flag_cesta_basica" +
                                      " , cst_ibs_cbs = @cst_ibs_cbs" +
                                      " , cclasstrib_codigo = @cclasstrib_codigo" +
                                      " , ind_subst_trib = @ind_subst_trib" +                                      

                                      " , quantidade_anterior = @quantidade_anterior " +
                                      " WHERE nf_saida_itens_id = @nf_saida_itens_id";

                    // As in the insert, a null order number becomes an empty string parameter, and
                    // the model's own field stays null.
                    if (model.numero_pedido != null)
                    {
                        cmd.Parameters.Add("@numero_pedido", SqlDbType.NVarChar).Value = model.numero_pedido;
                    }
                    else
                    {
                        cmd.Parameters.Add("@numero_pedido", SqlDbType.NVarChar).Value = "";
                    }

                    // This assignment changes the caller's model, exactly as in InserirRegistro,
                    // so a model updated here also ends up with "" instead of null in observacao.
                    if(model.observacao == null)
                        model.observacao = "";
                    
                    cmd.Parameters.Add("@cbs_cod_credito_presumido", SqlDbType.Int).Value = model.cbs_cod_credito_presumido;
                    cmd.Parameters.Add("@ibs_cod_credito_presumido", SqlDbType.Int).Value = model.ibs_cod_credito_presumido;
                    cmd.Parameters.Add("@cbs_valor_tributo_dev", SqlDbType.Decimal).Value = model.cbs_valor_tributo_dev;
                    cmd.Parameters.Add("@ibs_valor_tributo_dev_uf", SqlDbType.Decimal).Value = model.ibs_valor_tributo_dev_uf;
                    cmd.Parameters.Add("@ibs_valor_tributo_dev_mun", SqlDbType.Decimal).Value = model.ibs_valor_tributo_dev_mun;
                    cmd.Parameters.Add("@ibs_percentual_diferimento_uf", SqlDbType.Decimal).Value = model.ibs_percentual_diferimento_uf;
                    cmd.Parameters.Add("@ibs_percentual_diferimento_mun", SqlDbType.Decimal).Value = model.ibs_percentual_diferimento_mun;
                    cmd.Parameters.Add("@cbs_percentual_diferimento", SqlDbType.Decimal).Value = model.cbs_percentual_diferimento;
                    cmd.Parameters.Add("@ibs_valor_diferimento_uf", SqlDbType.Decimal).Value = model.ibs_valor_diferimento_uf;
                    cmd.Parameters.Add("@ibs_valor_diferimento_mun", SqlDbType.Decimal).Value = model.ibs_valor_diferimento_mun;
                    cmd.Parameters.Add("@cbs_valor_diferimento", SqlDbType.Decimal).Value = model.cbs_valor_diferimento;
                    cmd.Parameters.Add("@ibs_reducao_aliquota", SqlDbType.Decimal).Value = model.ibs_reducao_aliquota;
                    cmd.Parameters.Add("@cbs_reducao_aliquota", SqlDbType.Decimal).Value = model.cbs_reducao_aliquota;
                    cmd.Parameters.Add("@is_base_tipo", SqlDbType.NVarChar).Value = model.is_base_tipo;
                    cmd.Parameters.Add("@is_base_valor", SqlDbType.Decimal).Value = model.is_base_valor;
                    cmd.Parameters.Add("@ibs_aliquota", SqlDbType.Decimal).Value = model.ibs_aliquota;
                    cmd.Parameters.Add("@ibs_valor", SqlDbType.Decimal).Value = model.ibs_valor;
                    cmd.Parameters.Add("@ibs_credito_percent", SqlDbType.Decimal).Value = model.ibs_credito_percent;
                    cmd.Parameters.Add("@ibs_credito_valor", SqlDbType.Decimal).Value = model.ibs_credito_valor;
                    cmd.Parameters.Add("@cbs_ibs_base", SqlDbType.Decimal).Value = model.cbs_ibs_base;
                    cmd.Parameters.Add("@cbs_aliquota", SqlDbType.Decimal).Value = model.cbs_aliquota;
                    cmd.Parameters.Add("@cbs_valor", SqlDbType.Decimal).Value = model.cbs_valor;
                    cmd.Parameters.Add("@cbs_credito_percent", SqlDbType.Decimal).Value = model.cbs_credito_percent;
                    cmd.Parameters.Add("@cbs_credito_valor", SqlDbType.Decimal).Value = model.cbs_credito_valor;
                    cmd.Parameters.Add("@is_aliquota", SqlDbType.Decimal).Value = model.is_aliquota;
                    cmd.Parameters.Add("@is_valor", SqlDbType.Decimal).Value = model.is_valor;
                    cmd.Parameters.Add("@beneficio_id", SqlDbType.Int).Value = model.beneficio_id;
                    cmd.Parameters.Add("@regime_especial_id", SqlDbType.Int).Value = model.regime_especial_id;
                    cmd.Parameters.Add("@flag_cesta_basica", SqlDbType.Int).Value = model.flag_cesta_basica;
                    cmd.Parameters.Add("@cst_ibs_cbs", SqlDbType.NVarChar).Value = model.cst_ibs_cbs;
                    cmd.Parameters.Add("@cclasstrib_codigo", SqlDbType.NVarChar).Value = model.cclasstrib_codigo;
                    cmd.Parameters.Add("@ind_subst_trib", SqlDbType.Int).Value = model.ind_subst_trib;
                    cmd.Parameters.Add("@base_icms_mva", SqlDbType.Decimal).Value = model.base_icms_mva;
                    cmd.Parameters.Add("@valor_icms_monoret", SqlDbType.Decimal).Value = model.valor_icms_monoret;
                    cmd.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    cmd.Parameters.Add("@percentual_diferimento_icms", SqlDbType.Decimal).Value = model.percentual_diferimento_icms;
                    cmd.Parameters.Add("@valor_diferimento_icms", SqlDbType.Decimal).Value = model.valor_diferimento_icms;
                    cmd.Parameters.Add("@valor_fcp", SqlDbType.Decimal).Value = model.valor_fcp;
                    cmd.Parameters.Add("@aliquota_icms_dest", SqlDbType.Decimal).Value = model.aliquota_icms_dest;
                    cmd.Parameters.Add("@valor_icms_dest", SqlDbType.Decimal).Value = model.valor_icms_dest;
                    cmd.Parameters.Add("@valor_icms_rem", SqlDbType.Decimal).Value = model.valor_icms_rem;
                    cmd.Parameters.Add("@orig_N11", SqlDbType.NVarChar).Value = model.orig_N11;
                    cmd.Parameters.Add("@custo_final", SqlDbType.Decimal).Value = model.custo_final;
                    cmd.Parameters.Add("@mva", SqlDbType.Decimal).Value = model.mva;
                    cmd.Parameters.Add("@preco_venda_padrao", SqlDbType.Decimal).Value = model.preco_venda_padrao;
                    cmd.Parameters.Add("@base_FCP_ST", SqlDbType.Decimal).Value = model.base_FCP_ST;
                    cmd.Parameters.Add("@aliquota_FCP_ST", SqlDbType.Decimal).Value = model.aliquota_FCP_ST;
                    cmd.Parameters.Add("@valor_FCP_ST", SqlDbType.Decimal).Value = model.valor_FCP_ST;
                    // The two PIS/COFINS classification strings are bound without the insert's
                    // empty-string fallback. A null here is sent as an unsupplied parameter and
                    // the update fails, so callers must set them, for example by loading the model
                    // through a reader that maps NULL to "".
                    cmd.Parameters.Add("@natureza_base_calculo_pis_cofins", SqlDbType.NVarChar).Value = model.natureza_base_calculo_pis_cofins;
                    cmd.Parameters.Add("@tipo_credito_pis_cofins", SqlDbType.NVarChar).Value = model.tipo_credito_pis_cofins;
                    cmd.Parameters.Add("@tipo_ipi_id", SqlDbType.Int).Value = model.tipo_ipi_id;
                    cmd.Parameters.Add("@enquadramento_ipi", SqlDbType.Int).Value = model.enquadramento_ipi;
                    cmd.Parameters.Add("@pICMSInterPart", SqlDbType.Decimal).Value = model.pICMSInterPart;
                    cmd.Parameters.Add("@vFCPUFDest", SqlDbType.Decimal).Value = model.vFCPUFDest;
                    cmd.Parameters.Add("@aliquota_FCP", SqlDbType.Decimal).Value = model.aliquota_FCP;
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@unidademedida_id", SqlDbType.Int).Value = model.unidademedida_id;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = model.preco_venda;
                    cmd.Parameters.Add("@valor_total", SqlDbType.Decimal).Value = model.valor_total;
                    cmd.Parameters.Add("@valor_frete", SqlDbType.Decimal).Value = model.valor_frete;
                    cmd.Parameters.Add("@valor_ipi", SqlDbType.Decimal).Value = model.valor_ipi;
                    cmd.Parameters.Add("@valor_despesas", SqlDbType.Decimal).Value = model.valor_despesas;
                    cmd.Parameters.Add("@valor_seguro", SqlDbType.Decimal).Value = model.valor_seguro;
                    cmd.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    cmd.Parameters.Add("@valor_icms", SqlDbType.Decimal).Value = model.valor_icms;
                    cmd.Parameters.Add("@valor_iss", SqlDbType.Decimal).Value = model.valor_iss;
                    // Passed unrounded; the statement's round(@valor_pis,2) rounds on the server,
                    // so 1.235 is stored as 1.24 here, while Math.Round in InserirRegistro would
                    // give 1.24 as well but 1.225 would differ (1.23 here, 1.22 there).
                    cmd.Parameters.Add("@valor_pis", SqlDbType.Decimal).Value = model.valor_pis;
                    cmd.Parameters.Add("@valor_cofins", SqlDbType.Decimal).Value = model.valor_cofins;
                    cmd.Parameters.Add("@valor_icms_st", SqlDbType.Decimal).Value = model.valor_icms_st;
                    cmd.Parameters.Add("@valor_simples_nacional", SqlDbType.Decimal).Value = model.valor_simples_nacional;
                    cmd.Parameters.Add("@percentual_frete", SqlDbType.Decimal).Value = model.percentual_frete;
                    cmd.Parameters.Add("@percentual_ipi", SqlDbType.Decimal).Value = model.percentual_ipi;
                    cmd.Parameters.Add("@percentual_despesas", SqlDbType.Decimal).Value = model.percentual_despesas;
                    cmd.Parameters.Add("@percentual_seguro", SqlDbType.Decimal).Value = model.percentual_seguro;
                    cmd.Parameters.Add("@percentual_desconto", SqlDbType.Decimal).Value = model.percentual_desconto;
                    cmd.Parameters.Add("@percentual_mva", SqlDbType.Decimal).Value = model.percentual_mva;
                    cmd.Parameters.Add("@aliquota_icms_debito", SqlDbType.Decimal).Value = model.aliquota_icms_debito;
                    cmd.Parameters.Add("@aliquota_icms_st_credito", SqlDbType.Decimal).Value = model.aliquota_icms_st_credito;
                    cmd.Parameters.Add("@aliquota_icms_st_debito", SqlDbType.Decimal).Value = model.aliquota_icms_st_debito;
                    cmd.Parameters.Add("@aliquota_iss", SqlDbType.Decimal).Value = model.aliquota_iss;
                    cmd.Parameters.Add("@aliquota_pis", SqlDbType.Decimal).Value = model.aliquota_pis;
                    cmd.Parameters.Add("@aliquota_cofins", SqlDbType.Decimal).Value = model.aliquota_cofins;
                    cmd.Parameters.Add("@aliquota_simples_nacional", SqlDbType.Decimal).Value = model.aliquota_simples_nacional;
                    cmd.Parameters.Add("@base_calc_icms", SqlDbType.Decimal).Value = model.base_calc_icms;
                    cmd.Parameters.Add("@base_calc_icms_st", SqlDbType.Decimal).Value = model.base_calc_icms_st;
                    cmd.Parameters.Add("@base_pis", SqlDbType.Decimal).Value = model.base_pis;
                    cmd.Parameters.Add("@base_cofins", SqlDbType.Decimal).Value = model.base_cofins;
                    cmd.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = model.cfop;
                    cmd.Parameters.Add("@cst", SqlDbType.NVarChar).Value = model.cst;
                    cmd.Parameters.Add("@cst_pis_cofins", SqlDbType.NVarChar).Value = model.cst_pis_cofins;
                    cmd.Parameters.Add("@tipo_pis_cofins_id", SqlDbType.Int).Value = model.tipo_pis_cofins_id;
                    cmd.Parameters.Add("@cod_natureza_receita", SqlDbType.NVarChar).Value = model.cod_natureza_receita;
                    cmd.Parameters.Add("@reducao_base_caulculo", SqlDbType.Decimal).Value = model.reducao_base_caulculo;
                    cmd.Parameters.Add("@local_estoque_id", SqlDbType.Int).Value = model.local_estoque_id;
                    // Same NULL handling for the expiry date as in the insert. Clearing
                    // data_validade on the model therefore clears the stored column on update.
                    if (model.data_validade.HasValue)
                    {
                        cmd.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = model.data_validade;
                    }
                    else
                    {
                        cmd.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    cmd.Parameters.Add("@quantidade_anterior", SqlDbType.Decimal).Value = model.quantidade_anterior;
                    cmd.Parameters.Add("@consolida_estoque", SqlDbType.NVarChar).Value = model.consolida_estoque;
                    // The WHERE key. Every column in the SET list is replaced for the row with
                    // this id, and no other rows are touched.
                    cmd.Parameters.Add("@nf_saida_itens_id", SqlDbType.Int).Value = model.nf_saida_itens_id;
                    // A null Tran leaves the command outside any transaction, which only works
                    // while none is pending on the shared connection.
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes the row whose id is in model.nf_saida_itens_id and reports whether anything was
        /// removed. It returns true for an existing id, and false for an id that was already
        /// deleted or a model never inserted (id 0). It has no transaction parameter, so it works
        /// only while no transaction is pending on the connection; ExcluirRegistroItem is the
        /// variant that takes one.
        /// </summary>
        public bool ExcluirRegistro(NfSaidaItens model)
        {
            bool result = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM nf_saida_itens " +
                                      " WHERE nf_saida_itens_id=@Id";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.nf_saida_itens_id;
                    
                    // ExecuteNonQuery returns the number of rows the DELETE removed; any positive
                    // count is reported as success and zero as false.
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        result = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// The same delete, keyed by a bare id and enlisted in Tran. Tran is assigned without a
        /// null test, and a null value simply leaves the command outside a transaction. The result
        /// is true when at least one row was deleted.
        /// </summary>
        public bool ExcluirRegistroItem(int IdItemRegistro,SqlTransaction Tran)
        {
            bool result = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM nf_saida_itens " +
                                      " WHERE nf_saida_itens_id=@Id";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = IdItemRegistro;
                    cmd.Transaction = Tran;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        result = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Loads one full item by id, taking the id from Keys[0]. Further keys are ignored, and an
        /// empty array throws IndexOutOfRangeException before any SQL runs. It returns null when no
        /// item, or no joined note, product or unit, matches. The command carries no transaction,
        /// so the call fails while one is pending on the connection.
        /// </summary>
        public NfSaidaItens LocalizarRegistro(params object[] Keys)
        {
            NfSaidaItens produto = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    cmd.CommandText = sSqlPadrao + " WHERE nf_saida_itens_id=@Id";
                                      
                    // Keys[0] is boxed as object and bound with SqlDbType.Int, so it must convert
                    // to an integer when the command executes.
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // HasRows followed by one Read takes only the first row. With a filter on
                        // the item id, that row is the requested item.
                        if (reader.HasRows)
                        {
                            produto = new NfSaidaItens();
                            reader.Read();

                            // Columns 0 to 3 (item, note, product and unit ids) are read without
                            // null checks and must be present. The money, percentage, rate and
                            // base columns 4 to 33 fall back to 0 when NULL.
                            produto.nf_saida_itens_id = reader.GetInt32(0);
                            produto.nf_saida_id = reader.GetInt32(1);
                            produto.produto_id = reader.GetInt32(2);
                            produto.unidademedida_id = reader.GetInt32(3);
                            produto.quantidade = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0;
                            produto.preco_venda = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0;
                            produto.valor_frete = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0;
                            produto.valor_ipi = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0;
                            produto.valor_despesas = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                            produto.valor_seguro = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0;
                            produto.valor_desconto = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0;
                            produto.valor_icms = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0;
                            produto.valor_iss = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0;
                            produto.valor_pis = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0;
                            produto.valor_cofins = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0;
                            produto.valor_icms_st = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0;
                            produto.valor_simples_nacional = !reader.IsDBNull(16) ? reader.GetDecimal(16) : 0;
                            produto.percentual_frete = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0;
                            produto.percentual_ipi = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0;
                            produto.percentual_despesas = !reader.IsDBNull(19) ? reader.GetDecimal(19) : 0;
                            produto.percentual_seguro = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0;
                            produto.percentual_desconto = !reader.IsDBNull(21) ? reader.GetDecimal(21) : 0;
                            produto.percentual_mva = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0;
                            produto.aliquota_icms_debito = !reader.IsDBNull(23) ? reader.GetDecimal(23) : 0;
                            produto.aliquota_icms_st_credito = !reader.IsDBNull(24) ? reader.GetDecimal(24) : 0;
                            produto.aliquota_icms_st_debito = !reader.IsDBNull(25) ? reader.GetDecimal(25) : 0;
                            produto.aliquota_iss = !reader.IsDBNull(26) ? reader.GetDecimal(26) : 0;
                            produto.aliquota_pis = !reader.IsDBNull(27) ? reader.GetDecimal(27) : 0;
                            produto.aliquota_cofins = !reader.IsDBNull(28) ? reader.GetDecimal(28) : 0;
                            produto.aliquota_simples_nacional = !reader.IsDBNull(29) ? reader.GetDecimal(29) : 0;
                            produto.base_calc_icms = !reader.IsDBNull(30) ? reader.GetDecimal(30) : 0;
                            produto.base_calc_icms_st = !reader.IsDBNull(31) ? reader.GetDecimal(31) : 0;
                            produto.base_pis = !reader.IsDBNull(32) ? reader.GetDecimal(32) : 0;
                            produto.base_cofins = !reader.IsDBNull(33) ? reader.GetDecimal(33) : 0;
                            // cfop and cst (34, 35), tipo_pis_cofins_id (37) and
                            // cod_natureza_receita (38) have no null fallback, so a NULL in any of
                            // them throws SqlNullValueException. cst_pis_cofins at 36 becomes an
                            // empty string instead.
                            produto.cfop = reader.GetString(34);
                            produto.cst = reader.GetString(35);
                            produto.cst_pis_cofins = !reader.IsDBNull(36) ? reader.GetString(36) : "";
                            produto.tipo_pis_cofins_id = reader.GetInt32(37);
                            produto.cod_natureza_receita = reader.GetString(38);
                            produto.reducao_base_caulculo = !reader.IsDBNull(39) ? reader.GetDecimal(39) : 0;
                            produto.local_estoque_id = reader.GetInt32(40);
                            // A NULL expiry date stays null through the (DateTime?) cast, so
                            // callers can tell "no date" apart from a real date.
                            produto.data_validade = !reader.IsDBNull(41) ? reader.GetDateTime(41) : (DateTime?)null;
                            produto.consolida_estoque = reader.GetString(42);
                            produto.quantidade_anterior = !reader.IsDBNull(43) ? reader.GetDecimal(43) : 0;
                            produto.valor_total = !reader.IsDBNull(44) ? reader.GetDecimal(44) : 0;
                            // Columns 45 to 49 come from the joined produto and unidade_medida
                            // rows. This lookup places the unit's sigla_saida in sigla, whereas
                            // the list readers put the same column into Unidade, so code reading
                            // the unit must know which method loaded the model.
                            produto.EAN = reader.GetString(45);
                            produto.NomeProduto = reader.GetString(46);
                            produto.Ncm = reader.GetString(47);
                            produto.Cest = reader.GetString(48);
                            produto.sigla = reader.GetString(49);
                            produto.pICMSInterPart = !reader.IsDBNull(50) ? reader.GetDecimal(50) : 0;
                            produto.vFCPUFDest = !reader.IsDBNull(51) ? reader.GetDecimal(51) : 0;
                            produto.aliquota_FCP = !reader.IsDBNull(52) ? reader.GetDecimal(52) : 0;
                            produto.aliquota_icms_dest = !reader.IsDBNull(53) ? reader.GetDecimal(53) : 0;
                            produto.valor_icms_dest = !reader.IsDBNull(54) ? reader.GetDecimal(54) : 0;
                            produto.valor_icms_rem = !reader.IsDBNull(55) ? reader.GetDecimal(55) : 0;
                            produto.tipo_ipi_id = !reader.IsDBNull(56) ? reader.GetInt32(56) : 0;
                            produto.enquadramento_ipi = !reader.IsDBNull(57) ? reader.GetInt32(57) : 0;
                            produto.valor_custo = !reader.IsDBNull(58) ? reader.GetDecimal(58) : 0;
                            produto.natureza_base_calculo_pis_cofins = !reader.IsDBNull(59) ? reader.GetString(59) : "";
                            produto.tipo_credito_pis_cofins = !reader.IsDBNull(60) ? reader.GetString(60) : "";
                            produto.numero_item = !reader.IsDBNull(61) ? reader.GetInt32(61) : 0;
                            produto.preco_venda_padrao = !reader.IsDBNull(62) ? reader.GetDecimal(62) : 0;
                            // gerou_nota defaults to "N" when NULL. AtualizaGeraNota is the method
                            // that sets it after insert, because neither InserirRegistro's
                            // caller-supplied value nor AtualizarRegistro change it later.
                            produto.gerou_nota = !reader.IsDBNull(63) ? reader.GetString(63) : "N";
                            // data_saida is the note header's date (column 64), not a column of
                            // the item, so changing it on the model has no effect when saving.
                            produto.data_saida = !reader.IsDBNull(64) ? reader.GetDateTime(64) : (DateTime?)null;
                            produto.mva = !reader.IsDBNull(65) ? reader.GetDecimal(65) : 0;
                            produto.ncm_excecao = !reader.IsDBNull(66) ? reader.GetString(66) : "";
                            produto.base_FCP_ST = !reader.IsDBNull(67) ? reader.GetDecimal(67) : 0;
                            produto.valor_FCP_ST = !reader.IsDBNull(68) ? reader.GetDecimal(68) : 0;
                            produto.aliquota_FCP_ST = !reader.IsDBNull(69) ? reader.GetDecimal(69) : 0;
                            produto.custo_final = !reader.IsDBNull(70) ? reader.GetDecimal(70) : 0;
                            // orig_N11 falls back to the string "0" rather than an empty string
                            // when NULL.
                            produto.orig_N11 = !reader.IsDBNull(71) ? reader.GetString(71) : "0";
                            produto.numero_pedido = !reader.IsDBNull(72) ? reader.GetString(72) : "";
                            produto.valor_fcp = !reader.IsDBNull(73) ? reader.GetDecimal(73) : 0;
                            produto.percentual_diferimento_icms = !reader.IsDBNull(74) ? reader.GetDecimal(74) : 0;
                            produto.valor_diferimento_icms = !reader.IsDBNull(75) ? reader.GetDecimal(75) : 0;
                            // Columns 76 to 80 are product attributes read through the produto
                            // join. They are not stored on the item, so no method in this class
                            // writes them back.
                            produto.cbenef = !reader.IsDBNull(76) ? reader.GetString(76) : "";
                            produto.cod_ajuste_cbenef = !reader.IsDBNull(77) ? reader.GetString(77) : "";
                            produto.aliquota_icms_desoneracao = !reader.IsDBNull(78) ? reader.GetDecimal(78) : 0;
                            produto.motivo_desoneracao = !reader.IsDBNull(79) ? reader.GetString(79) : "";
                            produto.produto_kit_insumos = !reader.IsDBNull(80) ? reader.GetString(80) : "N";
                            produto.promocao_id = !reader.IsDBNull(81) ? reader.GetInt32(81) : 0;
                            produto.preco_custo_fornecedor = !reader.IsDBNull(82) ? reader.GetDecimal(82) : 0;
                            produto.observacao = !reader.IsDBNull(83) ? reader.GetString(83) : "";
                            produto.valor_icms_monoret = !reader.IsDBNull(84) ? reader.GetDecimal(84) : 0;
                            produto.base_icms_mva = !reader.IsDBNull(85) ? reader.GetDecimal(85) : 0;
                            produto.cbs_ibs_base = !reader.IsDBNull(86) ? reader.GetDecimal(86) : 0;
                            produto.ibs_aliquota = !reader.IsDBNull(87) ? reader.GetDecimal(87) : 0;
                            produto.ibs_valor = !reader.IsDBNull(88) ? reader.GetDecimal(88) : 0;
                            produto.ibs_credito_percent = !reader.IsDBNull(89) ? reader.GetDecimal(89) : 0;
                            produto.ibs_credito_valor = !reader.IsDBNull(90) ? reader.GetDecimal(90) : 0;
                            produto.cbs_valor_diferimento = !reader.IsDBNull(91) ? reader.GetDecimal(91) : 0;
                            produto.cbs_aliquota = !reader.IsDBNull(92) ? reader.GetDecimal(92) : 0;
                            produto.cbs_valor = !reader.IsDBNull(93) ? reader.GetDecimal(93) : 0;
                            produto.cbs_credito_percent = !reader.IsDBNull(94) ? reader.GetDecimal(94) : 0;
                            produto.cbs_credito_valor = !reader.IsDBNull(95) ? reader.GetDecimal(95) : 0;
                            produto.is_base_tipo = !reader.IsDBNull(96) ? reader.GetString(96) : "";
                            produto.is_base_valor = !reader.IsDBNull(97) ? reader.GetDecimal(97) : 0;
                            produto.is_aliquota = !reader.IsDBNull(98) ? reader.GetDecimal(98) : 0;
                            produto.is_valor = !reader.IsDBNull(99) ? reader.GetDecimal(99) : 0;
                            produto.ibs_reducao_aliquota = !reader.IsDBNull(100) ? reader.GetDecimal(100) : 0;
                            produto.cbs_reducao_aliquota = !reader.IsDBNull(101) ? reader.GetDecimal(101) : 0;
                            // When NULL, beneficio_id and regime_especial_id fall back to 1, and
                            // cst_ibs_cbs and cclasstrib_codigo to "000" and "000001". All other
                            // IBS/CBS values fall back to 0 or an empty string.
                            produto.beneficio_id = !reader.IsDBNull(102) ? reader.GetInt32(102) : 1;
                            produto.regime_especial_id = !reader.IsDBNull(103) ? reader.GetInt32(103) : 1;
                            // flag_cesta_basica and ind_subst_trib are read with GetBoolean, which
                            // requires the columns to come back as bit; NULL gives false.
                            produto.flag_cesta_basica = !reader.IsDBNull(104) ? reader.GetBoolean(104) : false;
                            produto.cst_ibs_cbs = !reader.IsDBNull(105) ? reader.GetString (105) : "000";
                            produto.cclasstrib_codigo = !reader.IsDBNull(106) ? reader.GetString(106) : "000001";
                            produto.ind_subst_trib = !reader.IsDBNull(107) ? reader.GetBoolean(107) : false;
                            produto.cbs_percentual_diferimento = !reader.IsDBNull(108) ? reader.GetDecimal(108) : 0;
                            produto.cbs_valor_tributo_dev = !reader.IsDBNull(109) ? reader.GetDecimal(109) : 0;
                            produto.ibs_valor_tributo_dev_uf = !reader.IsDBNull(110) ? reader.GetDecimal(110) : 0;
                            produto.ibs_valor_tributo_dev_mun = !reader.IsDBNull(111) ? reader.GetDecimal(111) : 0;
                            produto.ibs_percentual_diferimento_uf = !reader.IsDBNull(112) ? reader.GetDecimal(112) : 0;
                            produto.ibs_percentual_diferimento_mun = !reader.IsDBNull(113) ? reader.GetDecimal(113) : 0;
                            produto.ibs_valor_diferimento_uf = !reader.IsDBNull(114) ? reader.GetDecimal(114) : 0;
                            produto.ibs_valor_diferimento_mun = !reader.IsDBNull(115) ? reader.GetDecimal(115) : 0;
                            produto.cbs_cod_credito_presumido = !reader.IsDBNull(116) ? reader.GetInt32(116) : 0;
                            produto.ibs_cod_credito_presumido = !reader.IsDBNull(117) ? reader.GetInt32(117) : 0;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            // Null means no matching row, so callers must test the result before using it.
            return produto;
        }

        /// <summary>
        /// Like LocalizarRegistro, but the item must also belong to the given note. Asking for item
        /// 501 on note 90 returns null when item 501 sits on note 91. Both ids are bound as Int
        /// parameters, and the same 118-column mapping follows.
        /// </summary>
        public NfSaidaItens LocalizarRegistroProduto(int nf_saida_itens_id, int nf_saida_id)
        {
            NfSaidaItens produto = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    // The NS. prefixes qualify the columns because the joined nf_saida table also
                    // has nf_saida_id, which would make an unqualified name ambiguous.
                    cmd.CommandText = sSqlPadrao + " WHERE NS.nf_saida_id=@nf_saida_id and NS.nf_saida_itens_id =@nf_saida_itens_id";

                    cmd.Parameters.Add("@nf_saida_itens_id", SqlDbType.Int).Value = nf_saida_itens_id;
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = nf_saida_id;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            produto = new NfSaidaItens();
                            reader.Read();

                            produto.nf_saida_itens_id = reader.GetInt32(0);
                            produto.nf_saida_id = reader.GetInt32(1);
                            produto.produto_id = reader.GetInt32(2);
                            produto.unidademedida_id = reader.GetInt32(3);
                            produto.quantidade = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0;
                            produto.preco_venda = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0;
                            produto.valor_frete = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0;
                            produto.valor_ipi = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0;
                            produto.valor_despesas = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                            produto.valor_seguro = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0;
                            produto.valor_desconto = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0;
                            produto.valor_icms = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0;
                            produto.valor_iss = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0;
                            produto.valor_pis = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0;
                            produto.valor_cofins = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0;
                            produto.valor_icms_st = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0;
                            produto.valor_simples_nacional = !reader.IsDBNull(16) ? reader.GetDecimal(16) : 0;
                            produto.percentual_frete = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0;
                            produto.percentual_ipi = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0;
                            produto.percentual_despesas = !reader.IsDBNull(19) ? reader.GetDecimal(19) : 0;
                            produto.percentual_seguro = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0;
                            produto.percentual_desconto = !reader.IsDBNull(21) ? reader.GetDecimal(21) : 0;
                            produto.percentual_mva = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0;
                            produto.aliquota_icms_debito = !reader.IsDBNull(23) ? reader.GetDecimal(23) : 0;
                            produto.aliquota_icms_st_credito = !reader.IsDBNull(24) ? reader.GetDecimal(24) : 0;
                            produto.aliquota_icms_st_debito = !reader.IsDBNull(25) ? reader.GetDecimal(25) : 0;
                            produto.aliquota_iss = !reader.IsDBNull(26) ? reader.GetDecimal(26) : 0;
                            produto.aliquota_pis = !reader.IsDBNull(27) ? reader.GetDecimal(27) : 0;
                            produto.aliquota_cofins = !reader.IsDBNull(28) ? reader.GetDecimal(28) : 0;
                            produto.aliquota_simples_nacional = !reader.IsDBNull(29) ? reader.GetDecimal(29) : 0;
                            produto.base_calc_icms = !reader.IsDBNull(30) ? reader.GetDecimal(30) : 0;
                            produto.base_calc_icms_st = !reader.IsDBNull(31) ? reader.GetDecimal(31) : 0;
                            produto.base_pis = !reader.IsDBNull(32) ? reader.GetDecimal(32) : 0;
                            produto.base_cofins = !reader.IsDBNull(33) ? reader.GetDecimal(33) : 0;
                            produto.cfop = reader.GetString(34);
                            produto.cst = reader.GetString(35);
                            // Here cst_pis_cofins is read without the empty-string fallback that
                            // LocalizarRegistro uses, so a stored NULL throws
                            // SqlNullValueException from this lookup only.
                            produto.cst_pis_cofins = reader.GetString(36);
                            produto.tipo_pis_cofins_id = reader.GetInt32(37);
                            produto.cod_natureza_receita = reader.GetString(38);
                            produto.reducao_base_caulculo = !reader.IsDBNull(39) ? reader.GetDecimal(39) : 0;
                            produto.local_estoque_id = reader.GetInt32(40);
                            produto.data_validade = !reader.IsDBNull(41) ? reader.GetDateTime(41) : (DateTime?)null;
                            produto.consolida_estoque = reader.GetString(42);
                            produto.quantidade_anterior = !reader.IsDBNull(43) ? reader.GetDecimal(43) : 0;
                            produto.valor_total = !reader.IsDBNull(44) ? reader.GetDecimal(44) : 0;
                            produto.EAN = reader.GetString(45);
                            produto.NomeProduto = reader.GetString(46);
                            produto.Ncm = reader.GetString(47);
                            produto.Cest = reader.GetString(48);
                            // The unit's sigla_saida goes into sigla, matching LocalizarRegistro
                            // rather than the list readers that fill Unidade.
                            produto.sigla = reader.GetString(49);
                            produto.pICMSInterPart = !reader.IsDBNull(50) ? reader.GetDecimal(50) : 0;
                            produto.vFCPUFDest = !reader.IsDBNull(51) ? reader.GetDecimal(51) : 0;
                            produto.aliquota_FCP = !reader.IsDBNull(52) ? reader.GetDecimal(52) : 0;
                            produto.aliquota_icms_dest = !reader.IsDBNull(53) ? reader.GetDecimal(53) : 0;
                            produto.valor_icms_dest = !reader.IsDBNull(54) ? reader.GetDecimal(54) : 0;
                            produto.valor_icms_rem = !reader.IsDBNull(55) ? reader.GetDecimal(55) : 0;
                            produto.tipo_ipi_id = !reader.IsDBNull(56) ? reader.GetInt32(56) : 0;
                            produto.enquadramento_ipi = !reader.IsDBNull(57) ? reader.GetInt32(57) : 0;
                            produto.valor_custo = !reader.IsDBNull(58) ? reader.GetDecimal(58) : 0;
                            produto.natureza_base_calculo_pis_cofins = !reader.IsDBNull(59) ? reader.GetString(59) : "";
                            produto.tipo_credito_pis_cofins = !reader.IsDBNull(60) ? reader.GetString(60) : "";
                            produto.numero_item = !reader.IsDBNull(61) ? reader.GetInt32(61) : 0;
                            produto.preco_venda_padrao = !reader.IsDBNull(62) ? reader.GetDecimal(62) : 0;
                            produto.gerou_nota = !reader.IsDBNull(63) ? reader.GetString(63) : "N";                            
                            produto.data_saida = !reader.IsDBNull(64) ? reader.GetDateTime(64) : (DateTime?)null;
                            produto.mva = !reader.IsDBNull(65) ? reader.GetDecimal(65) : 0;
                            produto.ncm_excecao = !reader.IsDBNull(66) ? reader.GetString(66) : "";
                            produto.base_FCP_ST = !reader.IsDBNull(67) ? reader.GetDecimal(67) : 0;
                            produto.valor_FCP_ST = !reader.IsDBNull(68) ? reader.GetDecimal(68) : 0;
                            produto.aliquota_FCP_ST = !reader.IsDBNull(69) ? reader.GetDecimal(69) : 0;
                            produto.custo_final = !reader.IsDBNull(70) ? reader.GetDecimal(70) : 0;
                            produto.orig_N11 = !reader.IsDBNull(71) ? reader.GetString(71) : "0";
                            produto.numero_pedido = !reader.IsDBNull(72) ? reader.GetString(72) : "";
                            produto.valor_fcp = !reader.IsDBNull(73) ? reader.GetDecimal(73) : 0;
                            produto.percentual_diferimento_icms = !reader.IsDBNull(74) ? reader.GetDecimal(74) : 0;
                            produto.valor_diferimento_icms = !reader.IsDBNull(75) ? reader.GetDecimal(75) : 0;
                            produto.cbenef = !reader.IsDBNull(76) ? reader.GetString(76) : "";
                            produto.cod_ajuste_cbenef = !reader.IsDBNull(77) ? reader.GetString(77) : "";
                            produto.aliquota_icms_desoneracao = !reader.IsDBNull(78) ? reader.GetDecimal(78) : 0;
                            produto.motivo_desoneracao = !reader.IsDBNull(79) ? reader.GetString(79) : "";
                            produto.produto_kit_insumos = !reader.IsDBNull(80) ? reader.GetString(80) : "N";
                            produto.promocao_id = !reader.IsDBNull(81) ? reader.GetInt32(81) : 0;
                            produto.preco_custo_fornecedor = !reader.IsDBNull(82) ? reader.GetDecimal(82) : 0;
                            produto.observacao = !reader.IsDBNull(83) ? reader.GetString(83) : "";
                            produto.valor_icms_monoret = !reader.IsDBNull(84) ? reader.GetDecimal(84) : 0;
                            produto.base_icms_mva = !reader.IsDBNull(85) ? reader.GetDecimal(85) : 0;
                            produto.cbs_ibs_base = !reader.IsDBNull(86) ? reader.GetDecimal(86) : 0;
                            produto.ibs_aliquota = !reader.IsDBNull(87) ? reader.GetDecimal(87) : 0;
                            produto.ibs_valor = !reader.IsDBNull(88) ? reader.GetDecimal(88) : 0;
                            produto.ibs_credito_percent = !reader.IsDBNull(89) ? reader.GetDecimal(89) : 0;
                            produto.ibs_credito_valor = !reader.IsDBNull(90) ? reader.GetDecimal(90) : 0;
                            produto.cbs_valor_diferimento = !reader.IsDBNull(91) ? reader.GetDecimal(91) : 0;
                            produto.cbs_aliquota = !reader.IsDBNull(92) ? reader.GetDecimal(92) : 0;
                            produto.cbs_valor = !reader.IsDBNull(93) ? reader.GetDecimal(93) : 0;
                            produto.cbs_credito_percent = !reader.IsDBNull(94) ? reader.GetDecimal(94) : 0;
                            produto.cbs_credito_valor = !reader.IsDBNull(95) ? reader.GetDecimal(95) : 0;
                            produto.is_base_tipo = !reader.IsDBNull(96) ? reader.GetString(96) : "";
                            produto.is_base_valor = !reader.IsDBNull(97) ? reader.GetDecimal(97) : 0;
                            produto.is_aliquota = !reader.IsDBNull(98) ? reader.GetDecimal(98) : 0;
                            produto.is_valor = !reader.IsDBNull(99) ? reader.GetDecimal(99) : 0;
                            produto.ibs_reducao_aliquota = !reader.IsDBNull(100) ? reader.GetDecimal(100) : 0;
                            produto.cbs_reducao_aliquota = !reader.IsDBNull(101) ? reader.GetDecimal(101) : 0;
                            // The same fallbacks as the other full mappers apply: 1 for
                            // beneficio_id and regime_especial_id, "000" and "000001" for the two
                            // IBS/CBS classification strings, and false for the two bit flags.
                            produto.beneficio_id = !reader.IsDBNull(102) ? reader.GetInt32(102) : 1;
                            produto.regime_especial_id = !reader.IsDBNull(103) ? reader.GetInt32(103) : 1;
                            produto.flag_cesta_basica = !reader.IsDBNull(104) ? reader.GetBoolean(104) : false;
                            produto.cst_ibs_cbs = !reader.IsDBNull(105) ? reader.GetString(105) : "000";
                            produto.cclasstrib_codigo = !reader.IsDBNull(106) ? reader.GetString(106) : "000001";
                            produto.ind_subst_trib = !reader.IsDBNull(107) ? reader.GetBoolean(107) : false;
                            produto.cbs_percentual_diferimento = !reader.IsDBNull(108) ? reader.GetDecimal(108) : 0;
                            produto.cbs_valor_tributo_dev = !reader.IsDBNull(109) ? reader.GetDecimal(109) : 0;
                            produto.ibs_valor_tributo_dev_uf = !reader.IsDBNull(110) ? reader.GetDecimal(110) : 0;
                            produto.ibs_valor_tributo_dev_mun = !reader.IsDBNull(111) ? reader.GetDecimal(111) : 0;
                            produto.ibs_percentual_diferimento_uf = !reader.IsDBNull(112) ? reader.GetDecimal(112) : 0;
                            produto.ibs_percentual_diferimento_mun = !reader.IsDBNull(113) ? reader.GetDecimal(113) : 0;
                            produto.ibs_valor_diferimento_uf = !reader.IsDBNull(114) ? reader.GetDecimal(114) : 0;
                            produto.ibs_valor_diferimento_mun = !reader.IsDBNull(115) ? reader.GetDecimal(115) : 0;
                            produto.cbs_cod_credito_presumido = !reader.IsDBNull(116) ? reader.GetInt32(116) : 0;
                            produto.ibs_cod_credito_presumido = !reader.IsDBNull(117) ? reader.GetInt32(117) : 0;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return produto;
        }

        /// <summary>
        /// Runs the caller's SQL text verbatim and buffers every row into a new DataTable, so it
        /// accepts a result of any shape, with column names and types taken from the result set. No
        /// parameters are attached, so the text must already contain its values. There is no
        /// transaction either, so it cannot run while one is pending on the connection.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlConsulta;
                try
                {
                    // Fill opens the connection if it is closed and closes it again afterwards; an
                    // open connection is left open.
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    da.Fill(dt);
                    return dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Checks whether a product already appears on a note. It returns a model holding only
        /// produto_id when at least one item matches, or null when none does. For example, product
        /// 33 already on note 12 yields an object whose produto_id is 33 while every other field
        /// keeps its default, so callers should only test the result for null.
        /// </summary>
        public NfSaidaItens verificaDuplidade(int IdProduto, int IdNfSaida)
        {
            // Only the first matching row is read, so a product listed several times on the note
            // still yields one object.
            string cSQL = "SELECT produto_id FROM nf_saida_itens  (NOLOCK)  " +
                          "WHERE produto_id = @produto_id " +
                          "AND nf_saida_id = @nf_saida_id ";
            NfSaidaItens NfSaidaItens = null;
            try
            {

                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = cSQL;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.NVarChar).Value = IdNfSaida;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            NfSaidaItens = new NfSaidaItens();
                            reader.Read();
                            NfSaidaItens.produto_id = reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return NfSaidaItens;

        }

        /// <summary>
        /// Counts the items of a note. COUNT(*) without GROUP BY always returns exactly one row, so
        /// the HasRows branch always runs, and a note with no items, or an unknown note id, gives
        /// 0.
        /// </summary>
        public int verificaItensNota(int IdNfSaida)
        {
            string cSQL = "SELECT count(*) FROM nf_saida_itens (NOLOCK) " +
                          "WHERE nf_saida_id = @nf_saida_id " ;
            int Count = 0;
            try
            {

                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = cSQL;                    
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.NVarChar).Value = IdNfSaida;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            Count = reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return Count;
        }

        /// <summary>
        /// Streams the items of one product at one stock location that have consolida_estoque 'S'
        /// and whose note has data_saida equal to DataInicial and a status_sefaz other than 3 or
        /// 101. The date test is an equality, not a range, so only notes whose stored data_saida
        /// equals the passed DateTime exactly are returned.
        /// </summary>
        public IEnumerable<NfSaidaItens> ListarNotas( int local_estoqueid, int idProduto, DateTime DataInicial)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // Only nine columns are selected, and the mapper below reads them by these
                // positions: 0 item id, 1 note id, 2 quantity, 3 location, 4 price, 5 cfop, 6
                // consolidation flag, 7 note date and 8 note modelo.
                cmd.CommandText = "SELECT a.nf_saida_itens_id, a.nf_saida_id,  a.quantidade , a.local_estoque_id, a.preco_venda, a.cfop, a.consolida_estoque, b.data_saida, b.modelo  from nf_saida_itens (nolock)  a INNER JOIN nf_saida (nolock) b ON a.nf_saida_id = b.nf_saida_id  " +
                                  " WHERE b.data_saida = @DataInicial and   b.status_sefaz not in(3,101) and  consolida_estoque = 'S' and local_estoque_id=@IdLocalEstoque and  produto_id=@Id";

                cmd.Parameters.Add("@Id", SqlDbType.Int).Value = idProduto;
                cmd.Parameters.Add("@IdLocalEstoque", SqlDbType.Int).Value = local_estoqueid;
                cmd.Parameters.Add("@DataInicial", SqlDbType.DateTime).Value = DataInicial;
                // The timeout comes from ConfiguracaoSistema.timeout_consulta and is in seconds,
                // as SqlCommand.CommandTimeout defines. Unlike the other readers here, this query
                // does not use the default.
                cmd.CommandTimeout = POJOS.ConfiguracaoSistema.timeout_consulta;
                using (SqlDataReader reader = cmd.ExecuteReader()) 
                {
                    while (reader.Read())
                    {
                        var itens = new NfSaidaItens();
                        
                        itens.nf_saida_itens_id = reader.GetInt32(0);
                        itens.nf_saida_id = reader.GetInt32(1);
                        itens.quantidade = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0;
                        itens.local_estoque_id = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0;
                        itens.preco_venda = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0;
                        itens.cfop = !reader.IsDBNull(5) ? reader.GetString(5) : "";
                        itens.consolida_estoque = !reader.IsDBNull(6) ? reader.GetString(6) : "";
                        itens.data_saida = !reader.IsDBNull(7) ? reader.GetDateTime(7) : (DateTime?)null;
                        // Column 8 is the note's modelo. It is carried back in the EAN property
                        // because NfSaidaItens receives no product code from this query.
                        itens.EAN = !reader.IsDBNull(8) ? reader.GetString(8) : "";

                        // Each item is handed to the caller as soon as its row is read. The reader
                        // and command stay open until the caller's loop ends or disposes the
                        // enumerator.
                        yield return itens;
                    }
                }
            }
        }

        /// <summary>
        /// Runs caller-built SQL and expects, in this order, the item id (int), the product id
        /// (int), valor_custo, preco_venda, aliquota_pis, aliquota_cofins, aliquota_icms_debito and
        /// reducao_base_caulculo. The two ids must be non-null; the six decimals fall back to 0.
        /// Other fields of each yielded model keep their defaults.
        /// </summary>
        public IEnumerable<NfSaidaItens> ListaProdutosCustoFinal(string _csql)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = _csql;

                // The caller's text runs as given, with no parameters and no transaction, so it
                // cannot be used while a transaction is pending on the connection.
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var itens = new NfSaidaItens();

                        itens.nf_saida_itens_id = reader.GetInt32(0);
                        itens.produto_id = reader.GetInt32(1);
                        itens.valor_custo = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0;
                        itens.preco_venda = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0;
                        itens.aliquota_pis = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0;
                        itens.aliquota_cofins = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0;
                        itens.aliquota_icms_debito = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0;
                        itens.reducao_base_caulculo = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0;                        

                        yield return itens;
                    }
                }
            }
        }



        /// <summary>
        /// Streams full items for a caller-built filter appended right after the joins of
        /// sSqlPadrao. cWHERE must therefore begin with a space and a clause, as in " WHERE
        /// NS.nf_saida_id = 10 ORDER BY NS.numero_item". An empty string lists every item in the
        /// table, and null concatenates to the same unfiltered text.
        /// </summary>
        public IEnumerable<NfSaidaItens> TodosRegistros(string cWHERE)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                if (cWHERE == "")
                {
                    cmd.CommandText = sSqlPadrao;
                }
                else
                {
                    cmd.CommandText = sSqlPadrao + cWHERE;
                }
                // The reader and the command above it stay open until the caller finishes or
                // abandons the foreach. A foreach disposes the iterator, which closes both; an
                // enumerator that is read halfway and never disposed keeps the connection busy.
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var produto = new NfSaidaItens();

                        // Mapping follows the sSqlPadrao ordinals, 0 to 117. Changing the SELECT
                        // list means changing this block and the six other mappers that use the
                        // same positions.
                        produto.nf_saida_itens_id = reader.GetInt32(0);
                        produto.nf_saida_id = reader.GetInt32(1);
                        produto.produto_id = reader.GetInt32(2);
                        produto.unidademedida_id = reader.GetInt32(3);
                        produto.quantidade = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0;
                        produto.preco_venda = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0;
                        produto.valor_frete = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0;
                        produto.valor_ipi = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0;
                        produto.valor_despesas = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                        produto.valor_seguro = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0;
                        produto.valor_desconto = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0;
                        produto.valor_icms = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0;
                        produto.valor_iss = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0;
                        produto.valor_pis = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0;
                        produto.valor_cofins = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0;
                        produto.valor_icms_st = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0;                        
                        produto.valor_simples_nacional = !reader.IsDBNull(16) ? reader.GetDecimal(16) : 0;
                        produto.percentual_frete = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0;
                        produto.percentual_ipi = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0;
                        produto.percentual_despesas = !reader.IsDBNull(19) ? reader.GetDecimal(19) : 0;
                        produto.percentual_seguro = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0;
                        produto.percentual_desconto = !reader.IsDBNull(21) ? reader.GetDecimal(21) : 0;
                        produto.percentual_mva = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0;
                        produto.aliquota_icms_debito = !reader.IsDBNull(23) ? reader.GetDecimal(23) : 0;
                        produto.aliquota_icms_st_credito = !reader.IsDBNull(24) ? reader.GetDecimal(24) : 0;
                        produto.aliquota_icms_st_debito = !reader.IsDBNull(25) ? reader.GetDecimal(25) : 0;
                        produto.aliquota_iss = !reader.IsDBNull(26) ? reader.GetDecimal(26) : 0;
                        produto.aliquota_pis = !reader.IsDBNull(27) ? reader.GetDecimal(27) : 0;
                        produto.aliquota_cofins = !reader.IsDBNull(28) ? reader.GetDecimal(28) : 0;
                        produto.aliquota_simples_nacional = !reader.IsDBNull(29) ? reader.GetDecimal(29) : 0;
                        produto.base_calc_icms = !reader.IsDBNull(30) ? reader.GetDecimal(30) : 0;
                        produto.base_calc_icms_st = !reader.IsDBNull(31) ? reader.GetDecimal(31) : 0;
                        produto.base_pis = !reader.IsDBNull(32) ? reader.GetDecimal(32) : 0;
                        produto.base_cofins = !reader.IsDBNull(33) ? reader.GetDecimal(33) : 0;
                        produto.cfop = reader.GetString(34);
                        produto.cst = reader.GetString(35);
                        produto.cst_pis_cofins = !reader.IsDBNull(36) ? reader.GetString(36) : "";
                        produto.tipo_pis_cofins_id = reader.GetInt32(37);
                        produto.cod_natureza_receita = !reader.IsDBNull(38) ? reader.GetString(38) : "";                        
                        produto.reducao_base_caulculo = !reader.IsDBNull(39) ? reader.GetDecimal(39) : 0;
                        produto.local_estoque_id = reader.GetInt32(40);
                        produto.data_validade = !reader.IsDBNull(41) ? reader.GetDateTime(41) : (DateTime?)null;
                        produto.consolida_estoque = reader.GetString(42);
                        produto.quantidade_anterior = !reader.IsDBNull(43) ? reader.GetDecimal(43) : 0;
                        produto.valor_total = !reader.IsDBNull(44) ? reader.GetDecimal(44) : 0;
                        produto.EAN = reader.GetString(45);
                        produto.NomeProduto = reader.GetString(46);
                        produto.Ncm = !reader.IsDBNull(47) ? reader.GetString(47) : "";
                        produto.Cest = !reader.IsDBNull(48) ? reader.GetString(48) : "";
                        // The unit abbreviation (sigla_saida, column 49) lands in Unidade here,
                        // not in sigla as in the single-item lookups.
                        produto.Unidade = reader.GetString(49);
                        produto.pICMSInterPart = !reader.IsDBNull(50) ? reader.GetDecimal(50) : 0;
                        produto.vFCPUFDest = !reader.IsDBNull(51) ? reader.GetDecimal(51) : 0;
                        produto.aliquota_FCP = !reader.IsDBNull(52) ? reader.GetDecimal(52) : 0;
                        produto.aliquota_icms_dest = !reader.IsDBNull(53) ? reader.GetDecimal(53) : 0;
                        produto.valor_icms_dest = !reader.IsDBNull(54) ? reader.GetDecimal(54) : 0;
                        produto.valor_icms_rem = !reader.IsDBNull(55) ? reader.GetDecimal(55) : 0;
                        produto.tipo_ipi_id = !reader.IsDBNull(56) ? reader.GetInt32(56) : 0;
                        produto.enquadramento_ipi = !reader.IsDBNull(57) ? reader.GetInt32(57) : 0;
                        produto.valor_custo = !reader.IsDBNull(58) ? reader.GetDecimal(58) : 0;
                        produto.natureza_base_calculo_pis_cofins = !reader.IsDBNull(59) ? reader.GetString(59) : "";
                        produto.tipo_credito_pis_cofins = !reader.IsDBNull(60) ? reader.GetString(60) : "";
                        produto.numero_item = !reader.IsDBNull(61) ? reader.GetInt32(61) : 0;
                        produto.preco_venda_padrao = !reader.IsDBNull(62) ? reader.GetDecimal(62) : 0;
                        // Rows with a NULL gerou_nota read as "N", the same default used in every
                        // full mapper of this class.
                        produto.gerou_nota = !reader.IsDBNull(63) ? reader.GetString(63) : "N";
                        produto.data_saida = !reader.IsDBNull(64) ? reader.GetDateTime(64) : (DateTime?)null;
                        produto.mva = !reader.IsDBNull(65) ? reader.GetDecimal(65) : 0;
                        produto.ncm_excecao = !reader.IsDBNull(66) ? reader.GetString(66) : "";
                        produto.base_FCP_ST = !reader.IsDBNull(67) ? reader.GetDecimal(67) : 0;
                        produto.valor_FCP_ST = !reader.IsDBNull(68) ? reader.GetDecimal(68) : 0;
                        produto.aliquota_FCP_ST = !reader.IsDBNull(69) ? reader.GetDecimal(69) : 0;
                        produto.custo_final = !reader.IsDBNull(70) ? reader.GetDecimal(70) : 0;
                        produto.orig_N11 = !reader.IsDBNull(71) ? reader.GetString(71) : "0";
                        produto.numero_pedido = !reader.IsDBNull(72) ? reader.GetString(72) : "";
                        produto.valor_fcp = !reader.IsDBNull(73) ? reader.GetDecimal(73) : 0;
                        produto.percentual_diferimento_icms = !reader.IsDBNull(74) ? reader.GetDecimal(74) : 0;
                        produto.valor_diferimento_icms = !reader.IsDBNull(75) ? reader.GetDecimal(75) : 0;
                        produto.cbenef = !reader.IsDBNull(76) ? reader.GetString(76) : "";
                        produto.cod_ajuste_cbenef = !reader.IsDBNull(77) ? reader.GetString(77) : "";
                        produto.aliquota_icms_desoneracao = !reader.IsDBNull(78) ? reader.GetDecimal(78) : 0;
                        produto.motivo_desoneracao = !reader.IsDBNull(79) ? reader.GetString(79) : "";
                        produto.produto_kit_insumos = !reader.IsDBNull(80) ? reader.GetString(80) : "N";
                        produto.promocao_id = !reader.IsDBNull(81) ? reader.GetInt32(81) : 0;
                        produto.preco_custo_fornecedor = !reader.IsDBNull(82) ? reader.GetDecimal(82) : 0;
                        produto.observacao = !reader.IsDBNull(83) ? reader.GetString(83) : "";
                        produto.valor_icms_monoret = !reader.IsDBNull(84) ? reader.GetDecimal(84) : 0;
                        produto.base_icms_mva = !reader.IsDBNull(85) ? reader.GetDecimal(85) : 0;
                        produto.cbs_ibs_base = !reader.IsDBNull(86) ? reader.GetDecimal(86) : 0;
                        produto.ibs_aliquota = !reader.IsDBNull(87) ? reader.GetDecimal(87) : 0;
                        produto.ibs_valor = !reader.IsDBNull(88) ? reader.GetDecimal(88) : 0;
                        produto.ibs_credito_percent = !reader.IsDBNull(89) ? reader.GetDecimal(89) : 0;
                        produto.ibs_credito_valor = !reader.IsDBNull(90) ? reader.GetDecimal(90) : 0;
                        produto.cbs_valor_diferimento = !reader.IsDBNull(91) ? reader.GetDecimal(91) : 0;
                        produto.cbs_aliquota = !reader.IsDBNull(92) ? reader.GetDecimal(92) : 0;
                        produto.cbs_valor = !reader.IsDBNull(93) ? reader.GetDecimal(93) : 0;
                        produto.cbs_credito_percent = !reader.IsDBNull(94) ? reader.GetDecimal(94) : 0;
                        produto.cbs_credito_valor = !reader.IsDBNull(95) ? reader.GetDecimal(95) : 0;
                        produto.is_base_tipo = !reader.IsDBNull(96) ? reader.GetString(96) : "";
                        produto.is_base_valor = !reader.IsDBNull(97) ? reader.GetDecimal(97) : 0;
                        produto.is_aliquota = !reader.IsDBNull(98) ? reader.GetDecimal(98) : 0;
                        produto.is_valor = !reader.IsDBNull(99) ? reader.GetDecimal(99) : 0;
                        produto.ibs_reducao_aliquota = !reader.IsDBNull(100) ? reader.GetDecimal(100) : 0;
                        produto.cbs_reducao_aliquota = !reader.IsDBNull(101) ? reader.GetDecimal(101) : 0;
                        // The IBS/CBS defaults match the single-row lookups: 1 for beneficio_id
                        // and regime_especial_id, "000" and "000001" for the classification
                        // strings, and 0 for amounts.
                        produto.beneficio_id = !reader.IsDBNull(102) ? reader.GetInt32(102) : 1;
                        produto.regime_especial_id = !reader.IsDBNull(103) ? reader.GetInt32(103) : 1;
                        produto.flag_cesta_basica = !reader.IsDBNull(104) ? reader.GetBoolean(104) : false;
                        produto.cst_ibs_cbs = !reader.IsDBNull(105) ? reader.GetString(105) : "000";
                        produto.cclasstrib_codigo = !reader.IsDBNull(106) ? reader.GetString(106) : "000001";
                        produto.ind_subst_trib = !reader.IsDBNull(107) ? reader.GetBoolean(107) : false;
                        produto.cbs_percentual_diferimento = !reader.IsDBNull(108) ? reader.GetDecimal(108) : 0;
                        produto.cbs_valor_tributo_dev = !reader.IsDBNull(109) ? reader.GetDecimal(109) : 0;
                        produto.ibs_valor_tributo_dev_uf = !reader.IsDBNull(110) ? reader.GetDecimal(110) : 0;
                        produto.ibs_valor_tributo_dev_mun = !reader.IsDBNull(111) ? reader.GetDecimal(111) : 0;
                        produto.ibs_percentual_diferimento_uf = !reader.IsDBNull(112) ? reader.GetDecimal(112) : 0;
                        produto.ibs_percentual_diferimento_mun = !reader.IsDBNull(113) ? reader.GetDecimal(113) : 0;
                        produto.ibs_valor_diferimento_uf = !reader.IsDBNull(114) ? reader.GetDecimal(114) : 0;
                        produto.ibs_valor_diferimento_mun = !reader.IsDBNull(115) ? reader.GetDecimal(115) : 0;
                        produto.cbs_cod_credito_presumido = !reader.IsDBNull(116) ? reader.GetInt32(116) : 0;
                        produto.ibs_cod_credito_presumido = !reader.IsDBNull(117) ? reader.GetInt32(117) : 0;

                        yield return produto;
                    }
                }
            }
        }
        
        public IEnumerable<NfSaidaItens> TodosRegistros_Tabela(string cWHERE)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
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
                        var nfsaida_itens = new NfSaidaItens();

                        // Positions 0 to 117 are those of sSqlPadrao; an empty cWHERE, or null,
                        // lists every item.
                        nfsaida_itens.nf_saida_itens_id = reader.GetInt32(0);
                        nfsaida_itens.nf_saida_id = reader.GetInt32(1);
                        nfsaida_itens.produto_id = reader.GetInt32(2);
                        nfsaida_itens.unidademedida_id = reader.GetInt32(3);
                        nfsaida_itens.quantidade = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0;
                        nfsaida_itens.preco_venda = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0;
                        nfsaida_itens.valor_frete = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0;
                        nfsaida_itens.valor_ipi = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0;
                        nfsaida_itens.valor_despesas = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                        nfsaida_itens.valor_seguro = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0;
                        nfsaida_itens.valor_desconto = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0;
                        nfsaida_itens.valor_icms = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0;
                        nfsaida_itens.valor_iss = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0;
                        nfsaida_itens.valor_pis = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0;
                        nfsaida_itens.valor_cofins = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0;
                        nfsaida_itens.valor_icms_st = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0;
                        nfsaida_itens.valor_simples_nacional = !reader.IsDBNull(16) ? reader.GetDecimal(16) : 0;
                        nfsaida_itens.percentual_frete = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0;
                        nfsaida_itens.percentual_ipi = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0;
                        nfsaida_itens.percentual_despesas = !reader.IsDBNull(19) ? reader.GetDecimal(19) : 0;
                        nfsaida_itens.percentual_seguro = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0;
                        nfsaida_itens.percentual_desconto = !reader.IsDBNull(21) ? reader.GetDecimal(21) : 0;
                        nfsaida_itens.percentual_mva = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0;
                        nfsaida_itens.aliquota_icms_debito = !reader.IsDBNull(23) ? reader.GetDecimal(23) : 0;
                        nfsaida_itens.aliquota_icms_st_credito = !reader.IsDBNull(24) ? reader.GetDecimal(24) : 0;
                        nfsaida_itens.aliquota_icms_st_debito = !reader.IsDBNull(25) ? reader.GetDecimal(25) : 0;
                        nfsaida_itens.aliquota_iss = !reader.IsDBNull(26) ? reader.GetDecimal(26) : 0;
                        nfsaida_itens.aliquota_pis = !reader.IsDBNull(27) ? reader.GetDecimal(27) : 0;
                        nfsaida_itens.aliquota_cofins = !reader.IsDBNull(28) ? reader.GetDecimal(28) : 0;
                        nfsaida_itens.aliquota_simples_nacional = !reader.IsDBNull(29) ? reader.GetDecimal(29) : 0;
                        nfsaida_itens.base_calc_icms = !reader.IsDBNull(30) ? reader.GetDecimal(30) : 0;
                        nfsaida_itens.base_calc_icms_st = !reader.IsDBNull(31) ? reader.GetDecimal(31) : 0;
                        nfsaida_itens.base_pis = !reader.IsDBNull(32) ? reader.GetDecimal(32) : 0;
                        nfsaida_itens.base_cofins = !reader.IsDBNull(33) ? reader.GetDecimal(33) : 0;
                        // cfop, cst, cst_pis_cofins, tipo_pis_cofins_id and cod_natureza_receita
                        // (34 to 38) all must be non-null here, since none has a fallback.
                        nfsaida_itens.cfop = reader.GetString(34);
                        nfsaida_itens.cst = reader.GetString(35);
                        nfsaida_itens.cst_pis_cofins = reader.GetString(36);
                        nfsaida_itens.tipo_pis_cofins_id = reader.GetInt32(37);
                        nfsaida_itens.cod_natureza_receita = reader.GetString(38);
                        nfsaida_itens.reducao_base_caulculo = !reader.IsDBNull(39) ? reader.GetDecimal(39) : 0;
                        nfsaida_itens.local_estoque_id = reader.GetInt32(40);
                        nfsaida_itens.data_validade = !reader.IsDBNull(41) ? reader.GetDateTime(41) : (DateTime?)null;
                        nfsaida_itens.consolida_estoque = reader.GetString(42);
                        nfsaida_itens.quantidade_anterior = !reader.IsDBNull(43) ? reader.GetDecimal(43) : 0;
                        nfsaida_itens.valor_total = !reader.IsDBNull(44) ? reader.GetDecimal(44) : 0;
                        // EAN, NomeProduto, Ncm, Cest and Unidade (45 to 49) are read straight
                        // from the product and unit joins and must all be non-null for the row to
                        // load.
                        nfsaida_itens.EAN = reader.GetString(45);
                        nfsaida_itens.NomeProduto = reader.GetString(46);
                        nfsaida_itens.Ncm = reader.GetString(47);
                        nfsaida_itens.Cest = reader.GetString(48);
                        nfsaida_itens.Unidade = reader.GetString(49);
                        nfsaida_itens.pICMSInterPart = !reader.IsDBNull(50) ? reader.GetDecimal(50) : 0;
                        nfsaida_itens.vFCPUFDest = !reader.IsDBNull(51) ? reader.GetDecimal(51) : 0;
                        nfsaida_itens.aliquota_FCP = !reader.IsDBNull(52) ? reader.GetDecimal(52) : 0;
                        nfsaida_itens.aliquota_icms_dest = !reader.IsDBNull(53) ? reader.GetDecimal(53) : 0;
                        nfsaida_itens.valor_icms_dest = !reader.IsDBNull(54) ? reader.GetDecimal(54) : 0;
                        nfsaida_itens.valor_icms_rem = !reader.IsDBNull(55) ? reader.GetDecimal(55) : 0;
                        nfsaida_itens.tipo_ipi_id = !reader.IsDBNull(56) ? reader.GetInt32(56) : 0;
                        nfsaida_itens.enquadramento_ipi = !reader.IsDBNull(57) ? reader.GetInt32(57) : 0;
                        nfsaida_itens.valor_custo = !reader.IsDBNull(58) ? reader.GetDecimal(58) : 0;
                        nfsaida_itens.natureza_base_calculo_pis_cofins = !reader.IsDBNull(59) ? reader.GetString(59) : "";
                        nfsaida_itens.tipo_credito_pis_cofins = !reader.IsDBNull(60) ? reader.GetString(60) : "";
                        nfsaida_itens.numero_item = !reader.IsDBNull(61) ? reader.GetInt32(61) : 0;
                        nfsaida_itens.preco_venda_padrao = !reader.IsDBNull(62) ? reader.GetDecimal(62) : 0;
                        nfsaida_itens.gerou_nota = !reader.IsDBNull(63) ? reader.GetString(63) : "N";
                        nfsaida_itens.data_saida = !reader.IsDBNull(64) ? reader.GetDateTime(64) : (DateTime?)null;
                        nfsaida_itens.mva = !reader.IsDBNull(65) ? reader.GetDecimal(65) : 0;
                        nfsaida_itens.ncm_excecao = !reader.IsDBNull(66) ? reader.GetString(66) : "";
                        nfsaida_itens.base_FCP_ST = !reader.IsDBNull(67) ? reader.GetDecimal(67) : 0;
                        nfsaida_itens.valor_FCP_ST = !reader.IsDBNull(68) ? reader.GetDecimal(68) : 0;
                        nfsaida_itens.aliquota_FCP_ST = !reader.IsDBNull(69) ? reader.GetDecimal(69) : 0;
                        nfsaida_itens.custo_final = !reader.IsDBNull(70) ? reader.GetDecimal(70) : 0;
                        nfsaida_itens.orig_N11 = !reader.IsDBNull(71) ? reader.GetString(71) : "0";
                        nfsaida_itens.numero_pedido = !reader.IsDBNull(72) ? reader.GetString(72) : "";
                        nfsaida_itens.valor_fcp = !reader.IsDBNull(73) ? reader.GetDecimal(73) : 0;
                        nfsaida_itens.percentual_diferimento_icms = !reader.IsDBNull(74) ? reader.GetDecimal(74) : 0;
                        nfsaida_itens.valor_diferimento_icms = !reader.IsDBNull(75) ? reader.GetDecimal(75) : 0;
                        nfsaida_itens.cbenef = !reader.IsDBNull(76) ? reader.GetString(76) : "";
                        nfsaida_itens.cod_ajuste_cbenef = !reader.IsDBNull(77) ? reader.GetString(77) : "";
                        nfsaida_itens.aliquota_icms_desoneracao = !reader.IsDBNull(78) ? reader.GetDecimal(78) : 0;
                        nfsaida_itens.motivo_desoneracao = !reader.IsDBNull(79) ? reader.GetString(79) : "";
                        nfsaida_itens.produto_kit_insumos = !reader.IsDBNull(80) ? reader.GetString(80) : "N";
                        nfsaida_itens.promocao_id = !reader.IsDBNull(81) ? reader.GetInt32(81) : 0;
                        nfsaida_itens.preco_custo_fornecedor = !reader.IsDBNull(82) ? reader.GetDecimal(82) : 0;
                        nfsaida_itens.observacao = !reader.IsDBNull(83) ? reader.GetString(83) : "";
                        nfsaida_itens.valor_icms_monoret = !reader.IsDBNull(84) ? reader.GetDecimal(84) : 0;
                        nfsaida_itens.base_icms_mva = !reader.IsDBNull(85) ? reader.GetDecimal(85) : 0;
                        nfsaida_itens.cbs_ibs_base = !reader.IsDBNull(86) ? reader.GetDecimal(86) : 0;
                        nfsaida_itens.ibs_aliquota = !reader.IsDBNull(87) ? reader.GetDecimal(87) : 0;
                        nfsaida_itens.ibs_valor = !reader.IsDBNull(88) ? reader.GetDecimal(88) : 0;
                        nfsaida_itens.ibs_credito_percent = !reader.IsDBNull(89) ? reader.GetDecimal(89) : 0;
                        nfsaida_itens.ibs_credito_valor = !reader.IsDBNull(90) ? reader.GetDecimal(90) : 0;
                        nfsaida_itens.cbs_valor_diferimento = !reader.IsDBNull(91) ? reader.GetDecimal(91) : 0;
                        nfsaida_itens.cbs_aliquota = !reader.IsDBNull(92) ? reader.GetDecimal(92) : 0;
                        nfsaida_itens.cbs_valor = !reader.IsDBNull(93) ? reader.GetDecimal(93) : 0;
                        nfsaida_itens.cbs_credito_percent = !reader.IsDBNull(94) ? reader.GetDecimal(94) : 0;
                        nfsaida_itens.cbs_credito_valor = !reader.IsDBNull(95) ? reader.GetDecimal(95) : 0;
                        nfsaida_itens.is_base_tipo = !reader.IsDBNull(96) ? reader.GetString(96) : "";
                        nfsaida_itens.is_base_valor = !reader.IsDBNull(97) ? reader.GetDecimal(97) : 0;
                        nfsaida_itens.is_aliquota = !reader.IsDBNull(98) ? reader.GetDecimal(98) : 0;
                        nfsaida_itens.is_valor = !reader.IsDBNull(99) ? reader.GetDecimal(99) : 0;
                        nfsaida_itens.ibs_reducao_aliquota = !reader.IsDBNull(100) ? reader.GetDecimal(100) : 0;
                        nfsaida_itens.cbs_reducao_aliquota = !reader.IsDBNull(101) ? reader.GetDecimal(101) : 0;
                        nfsaida_itens.beneficio_id = !reader.IsDBNull(102) ? reader.GetInt32(102) : 1;
                        nfsaida_itens.regime_especial_id = !reader.IsDBNull(103) ? reader.GetInt32(103) : 1;
                        nfsaida_itens.flag_cesta_basica = !reader.IsDBNull(104) ? reader.GetBoolean(104) : false;
                        nfsaida_itens.cst_ibs_cbs = !reader.IsDBNull(105) ? reader.GetString(105) : "000";
                        nfsaida_itens.cclasstrib_codigo = !reader.IsDBNull(106) ? reader.GetString(106) : "000001";
                        nfsaida_itens.ind_subst_trib = !reader.IsDBNull(107) ? reader.GetBoolean(107) : false;
                        nfsaida_itens.cbs_percentual_diferimento = !reader.IsDBNull(108) ? reader.GetDecimal(108) : 0;
                        nfsaida_itens.cbs_valor_tributo_dev = !reader.IsDBNull(109) ? reader.GetDecimal(109) : 0;
                        nfsaida_itens.ibs_valor_tributo_dev_uf = !reader.IsDBNull(110) ? reader.GetDecimal(110) : 0;
                        nfsaida_itens.ibs_valor_tributo_dev_mun = !reader.IsDBNull(111) ? reader.GetDecimal(111) : 0;
                        nfsaida_itens.ibs_percentual_diferimento_uf = !reader.IsDBNull(112) ? reader.GetDecimal(112) : 0;
                        nfsaida_itens.ibs_percentual_diferimento_mun = !reader.IsDBNull(113) ? reader.GetDecimal(113) : 0;
                        nfsaida_itens.ibs_valor_diferimento_uf = !reader.IsDBNull(114) ? reader.GetDecimal(114) : 0;
                        nfsaida_itens.ibs_valor_diferimento_mun = !reader.IsDBNull(115) ? reader.GetDecimal(115) : 0;
                        nfsaida_itens.cbs_cod_credito_presumido = !reader.IsDBNull(116) ? reader.GetInt32(116) : 0;
                        nfsaida_itens.ibs_cod_credito_presumido = !reader.IsDBNull(117) ? reader.GetInt32(117) : 0;

                        yield return nfsaida_itens;
                    }
                }
            }
        }
        /// <summary>
        /// Streams a note's items with quantidade reduced by the returned amount. The LEFT JOIN
        /// matches devolucao_itens by nf_saida_itens_id_origem, and ISNULL lets an item with no
        /// return keep its full quantity. For example, 10 sold and 3 returned gives 7, while 10
        /// sold with no return gives 10. Only the first 73 columns of the standard layout are
        /// selected, so later tax fields keep model defaults.
        /// </summary>
        public IEnumerable<NfSaidaItens> TodosRegistros_estorno(int IdNfSaida, SqlTransaction Tran)
        {
            // A trimmed copy of sSqlPadrao ending at numero_pedido (ordinal 72). Positions 0 to 72
            // must match sSqlPadrao's because the mapper below reuses those ordinals, and column 4
            // is the net quantity computed by the subtraction rather than the stored one.
            string cSql2 = " SELECT NS.nf_saida_itens_id ," +
                  "    NS.nf_saida_id ," +
                  "   NS.produto_id ," +
                  "   NS.unidademedida_id ," +
                  "   NS.quantidade - ISNULL(di.quantidade,0) as quantidade ," +
                  "   NS.preco_venda ," +
                  "   NS.valor_frete ," +
                  "   NS.valor_ipi ," +
                  "   NS.valor_despesas ," +
                  "   NS.valor_seguro ," +
                  "   NS.valor_desconto ," +
                  "   NS.valor_icms ," +
                  "   NS.valor_iss ," +
                  "   NS.valor_pis ," +
                  "   NS.valor_cofins ," +
                  "   NS.valor_icms_st ," +
                  "   NS.valor_simples_nacional ," +
                  "   NS.percentual_frete ," +
                  "   NS.percentual_ipi ," +
                  "   NS.percentual_despesas ," +
                  "   NS.percentual_seguro ," +
                  "   NS.percentual_desconto ," +
                  "   NS.percentual_mva ," +
                  "   NS.aliquota_icms_debito ," +
                  "   NS.aliquota_icms_st_credito ," +
                  "   NS.aliquota_icms_st_debito ," +
                  "   NS.aliquota_iss ," +
                  "   NS.aliquota_pis ," +
                  "   NS.aliquota_cofins ," +
                  "   NS.aliquota_simples_nacional ," +
                  "   NS.base_calc_icms ," +
                  "   NS.base_calc_icms_st ," +
                  "   NS.base_pis ," +
                  "   NS.base_cofins ," +
                  "   NS.cfop ," +
                  "   NS.cst ," +
                  "   NS.cst_pis_cofins ," +
                  "   NS.tipo_pis_cofins_id ," +
                  "   NS.cod_natureza_receita ," +
                  "   NS.reducao_base_caulculo ," +
                  "   NS.local_estoque_id ," +
                  "   NS.data_validade ," +
                  "   NS.consolida_estoque ," +
                  "   NS.quantidade_anterior ," +
                  "    NS.valor_total, " +
                  "    p.ean_principal , " +
                  " p.nome_produto , " +
                  " p.ncm , " +
                  "    p.cest , " +
                  "   U.sigla_saida, " +
                  " NS.pICMSInterPart " +
                  " , NS.vFCPUFDest " +
                  " , NS.aliquota_FCP " +
                  " , NS.aliquota_icms_dest " +
                  " , NS.valor_icms_dest " +
                  " , NS.valor_icms_rem " +
                  "  , NS.tipo_ipi_id  " +
                  "  , NS.enquadramento_ipi " +
                  "  , NS.valor_custo " +
                  " , NS.natureza_base_calculo_pis_cofins " +
                  " , NS.tipo_credito_pis_cofins  " +
                  " , NS.numero_item " +
                  "  , NS.preco_venda_padrao " +
                  " , NS.gerou_nota " +
                  " , N.data_saida" +
                  " , NS.mva" +
                  " , p.ncm_excecao " +
                  " , NS.base_FCP_ST " +
                  " , NS.valor_FCP_ST " +
                  " , NS.aliquota_FCP_ST" +
                  " , NS.custo_final " +
                  " , NS.orig_N11 " +
                  " , NS.numero_pedido " +
                  " FROM nf_saida_itens  NS (NOLOCK) " +
                  " INNER JOIN nf_saida N (NOLOCK) ON  (NS.nf_saida_id = N.nf_saida_id) " +
                  " INNER JOIN produto P (NOLOCK) ON  (P.produto_id = NS.produto_id) " +
                  " INNER JOIN unidade_medida U (NOLOCK) ON (U.unidade_medida_id = NS.unidademedida_id)" +
                  " LEFT JOIN devolucao_itens di (nolock) ON (di.nf_saida_itens_id_origem = NS.nf_saida_itens_id) ";

            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // NS.nf_saida_id is qualified because both nf_saida and nf_saida_itens carry that
                // column in this join.
                cmd.CommandText = cSql2 + " WHERE  NS.nf_saida_id = @nf_saida_id";
                cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;
                
                // A supplied transaction lets the read see rows written earlier in the same
                // transaction; with null the command runs on its own.
                if (Tran != null)
                {
                    cmd.Transaction = Tran;
                }
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var nfsaidaitens = new NfSaidaItens();

                        nfsaidaitens.nf_saida_itens_id = reader.GetInt32(0);
                        nfsaidaitens.nf_saida_id = reader.GetInt32(1);
                        nfsaidaitens.produto_id = reader.GetInt32(2);
                        nfsaidaitens.unidademedida_id = reader.GetInt32(3);
                        // Column 4 already holds the stored quantity minus the matched return
                        // quantity, so quantidade on the yielded model is the remaining, not the
                        // original, amount; quantidade_anterior (43) is still the stored column.
                        nfsaidaitens.quantidade = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0;
                        nfsaidaitens.preco_venda = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0;
                        nfsaidaitens.valor_frete = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0;
                        nfsaidaitens.valor_ipi = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0;
                        nfsaidaitens.valor_despesas = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                        nfsaidaitens.valor_seguro = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0;
                        nfsaidaitens.valor_desconto = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0;
                        nfsaidaitens.valor_icms = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0;
                        nfsaidaitens.valor_iss = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0;
                        nfsaidaitens.valor_pis = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0;
                        nfsaidaitens.valor_cofins = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0;
                        nfsaidaitens.valor_icms_st = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0;
                        nfsaidaitens.valor_simples_nacional = !reader.IsDBNull(16) ? reader.GetDecimal(16) : 0;
                        nfsaidaitens.percentual_frete = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0;
                        nfsaidaitens.percentual_ipi = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0;
                        nfsaidaitens.percentual_despesas = !reader.IsDBNull(19) ? reader.GetDecimal(19) : 0;
                        nfsaidaitens.percentual_seguro = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0;
                        nfsaidaitens.percentual_desconto = !reader.IsDBNull(21) ? reader.GetDecimal(21) : 0;
                        nfsaidaitens.percentual_mva = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0;
                        nfsaidaitens.aliquota_icms_debito = !reader.IsDBNull(23) ? reader.GetDecimal(23) : 0;
                        nfsaidaitens.aliquota_icms_st_credito = !reader.IsDBNull(24) ? reader.GetDecimal(24) : 0;
                        nfsaidaitens.aliquota_icms_st_debito = !reader.IsDBNull(25) ? reader.GetDecimal(25) : 0;
                        nfsaidaitens.aliquota_iss = !reader.IsDBNull(26) ? reader.GetDecimal(26) : 0;
                        nfsaidaitens.aliquota_pis = !reader.IsDBNull(27) ? reader.GetDecimal(27) : 0;
                        nfsaidaitens.aliquota_cofins = !reader.IsDBNull(28) ? reader.GetDecimal(28) : 0;
                        nfsaidaitens.aliquota_simples_nacional = !reader.IsDBNull(29) ? reader.GetDecimal(29) : 0;
                        nfsaidaitens.base_calc_icms = !reader.IsDBNull(30) ? reader.GetDecimal(30) : 0;
                        nfsaidaitens.base_calc_icms_st = !reader.IsDBNull(31) ? reader.GetDecimal(31) : 0;
                        nfsaidaitens.base_pis = !reader.IsDBNull(32) ? reader.GetDecimal(32) : 0;
                        nfsaidaitens.base_cofins = !reader.IsDBNull(33) ? reader.GetDecimal(33) : 0;
                        // cfop, cst, tipo_pis_cofins_id and cod_natureza_receita are read without
                        // fallbacks here, while cst_pis_cofins becomes "" when NULL.
                        nfsaidaitens.cfop = reader.GetString(34);
                        nfsaidaitens.cst = reader.GetString(35);
                        nfsaidaitens.cst_pis_cofins = !reader.IsDBNull(36) ? reader.GetString(36) : "";
                        nfsaidaitens.tipo_pis_cofins_id = reader.GetInt32(37);
                        nfsaidaitens.cod_natureza_receita = reader.GetString(38);
                        nfsaidaitens.reducao_base_caulculo = !reader.IsDBNull(39) ? reader.GetDecimal(39) : 0;
                        nfsaidaitens.local_estoque_id = reader.GetInt32(40);
                        
                        nfsaidaitens.data_validade = !reader.IsDBNull(41) ? reader.GetDateTime(41) : (DateTime?)null;
                        nfsaidaitens.consolida_estoque = reader.GetString(42);
                        nfsaidaitens.quantidade_anterior = !reader.IsDBNull(43) ? reader.GetDecimal(43) : 0;
                        nfsaidaitens.valor_total = !reader.IsDBNull(44) ? reader.GetDecimal(44) : 0;
                        nfsaidaitens.EAN = reader.GetString(45);
                        nfsaidaitens.NomeProduto = reader.GetString(46);
                        nfsaidaitens.Ncm = reader.GetString(47);
                        nfsaidaitens.Cest = reader.GetString(48);
                        nfsaidaitens.Unidade = reader.GetString(49);
                        nfsaidaitens.pICMSInterPart = !reader.IsDBNull(50) ? reader.GetDecimal(50) : 0;
                        nfsaidaitens.vFCPUFDest = !reader.IsDBNull(51) ? reader.GetDecimal(51) : 0;
                        nfsaidaitens.aliquota_FCP = !reader.IsDBNull(52) ? reader.GetDecimal(52) : 0;
                        nfsaidaitens.aliquota_icms_dest = !reader.IsDBNull(53) ? reader.GetDecimal(53) : 0;
                        nfsaidaitens.valor_icms_dest = !reader.IsDBNull(54) ? reader.GetDecimal(54) : 0;
                        nfsaidaitens.valor_icms_rem = !reader.IsDBNull(55) ? reader.GetDecimal(55) : 0;
                        nfsaidaitens.tipo_ipi_id = !reader.IsDBNull(56) ? reader.GetInt32(56) : 0;
                        nfsaidaitens.enquadramento_ipi = !reader.IsDBNull(57) ? reader.GetInt32(57) : 0;
                        nfsaidaitens.valor_custo = !reader.IsDBNull(58) ? reader.GetDecimal(58) : 0;
                        nfsaidaitens.natureza_base_calculo_pis_cofins = !reader.IsDBNull(59) ? reader.GetString(59) : "";
                        nfsaidaitens.tipo_credito_pis_cofins = !reader.IsDBNull(60) ? reader.GetString(60) : "";
                        nfsaidaitens.numero_item = !reader.IsDBNull(61) ? reader.GetInt32(61) : 0;
                        nfsaidaitens.preco_venda_padrao = !reader.IsDBNull(62) ? reader.GetDecimal(62) : 0;
                        nfsaidaitens.gerou_nota = !reader.IsDBNull(63) ? reader.GetString(63) : "N";
                        nfsaidaitens.data_saida = !reader.IsDBNull(64) ? reader.GetDateTime(64) : (DateTime?)null;
                        nfsaidaitens.mva = !reader.IsDBNull(65) ? reader.GetDecimal(65) : 0;
                        nfsaidaitens.ncm_excecao = !reader.IsDBNull(66) ? reader.GetString(66) : "";
                        nfsaidaitens.base_FCP_ST = !reader.IsDBNull(67) ? reader.GetDecimal(67) : 0;
                        nfsaidaitens.valor_FCP_ST = !reader.IsDBNull(68) ? reader.GetDecimal(68) : 0;
                        nfsaidaitens.aliquota_FCP_ST = !reader.IsDBNull(69) ? reader.GetDecimal(69) : 0;
                        nfsaidaitens.custo_final = !reader.IsDBNull(70) ? reader.GetDecimal(70) : 0;
                        nfsaidaitens.orig_N11 = !reader.IsDBNull(71) ? reader.GetString(71) : "0";
                        // The mapping stops at numero_pedido because cSql2 selects nothing beyond
                        // ordinal 72. IBS/CBS, FCP, deferral and product-benefit fields keep
                        // whatever the NfSaidaItens constructor sets.
                        nfsaidaitens.numero_pedido = !reader.IsDBNull(72) ? reader.GetString(72) : "";

                        yield return nfsaidaitens;
                    }
                }
            }
        }

        /// <summary>
        /// Lists every item of one note, optionally inside the caller's transaction, so it can read
        /// items inserted earlier in that transaction. The query has no ORDER BY, so rows come back
        /// in whatever order SQL Server returns them.
        /// </summary>
        public IEnumerable<NfSaidaItens> TodosRegistros(int IdNfSaida, SqlTransaction Tran)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // Appends only the note filter to sSqlPadrao; items whose product or unit row is
                // absent are still dropped by the INNER JOINs.
                cmd.CommandText = sSqlPadrao + " WHERE  NS.nf_saida_id = @nf_saida_id";
                cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;
                if (Tran != null)
                {
                    cmd.Transaction = Tran;
                }
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var nfsaida_itens = new NfSaidaItens();

                        nfsaida_itens.nf_saida_itens_id = reader.GetInt32(0);
                        nfsaida_itens.nf_saida_id = reader.GetInt32(1);
                        nfsaida_itens.produto_id = reader.GetInt32(2);
                        nfsaida_itens.unidademedida_id = reader.GetInt32(3);
                        nfsaida_itens.quantidade = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0;
                        nfsaida_itens.preco_venda = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0;
                        nfsaida_itens.valor_frete = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0;
                        nfsaida_itens.valor_ipi = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0;
                        nfsaida_itens.valor_despesas = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                        nfsaida_itens.valor_seguro = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0;
                        nfsaida_itens.valor_desconto = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0;
                        nfsaida_itens.valor_icms = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0;
                        nfsaida_itens.valor_iss = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0;
                        nfsaida_itens.valor_pis = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0;
                        nfsaida_itens.valor_cofins = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0;
                        nfsaida_itens.valor_icms_st = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0;
                        nfsaida_itens.valor_simples_nacional = !reader.IsDBNull(16) ? reader.GetDecimal(16) : 0;
                        nfsaida_itens.percentual_frete = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0;
                        nfsaida_itens.percentual_ipi = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0;
                        nfsaida_itens.percentual_despesas = !reader.IsDBNull(19) ? reader.GetDecimal(19) : 0;
                        nfsaida_itens.percentual_seguro = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0;
                        nfsaida_itens.percentual_desconto = !reader.IsDBNull(21) ? reader.GetDecimal(21) : 0;
                        nfsaida_itens.percentual_mva = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0;
                        nfsaida_itens.aliquota_icms_debito = !reader.IsDBNull(23) ? reader.GetDecimal(23) : 0;
                        nfsaida_itens.aliquota_icms_st_credito = !reader.IsDBNull(24) ? reader.GetDecimal(24) : 0;
                        nfsaida_itens.aliquota_icms_st_debito = !reader.IsDBNull(25) ? reader.GetDecimal(25) : 0;
                        nfsaida_itens.aliquota_iss = !reader.IsDBNull(26) ? reader.GetDecimal(26) : 0;
                        nfsaida_itens.aliquota_pis = !reader.IsDBNull(27) ? reader.GetDecimal(27) : 0;
                        nfsaida_itens.aliquota_cofins = !reader.IsDBNull(28) ? reader.GetDecimal(28) : 0;
                        nfsaida_itens.aliquota_simples_nacional = !reader.IsDBNull(29) ? reader.GetDecimal(29) : 0;
                        nfsaida_itens.base_calc_icms = !reader.IsDBNull(30) ? reader.GetDecimal(30) : 0;
                        nfsaida_itens.base_calc_icms_st = !reader.IsDBNull(31) ? reader.GetDecimal(31) : 0;
                        nfsaida_itens.base_pis = !reader.IsDBNull(32) ? reader.GetDecimal(32) : 0;
                        nfsaida_itens.base_cofins = !reader.IsDBNull(33) ? reader.GetDecimal(33) : 0;
                        nfsaida_itens.cfop = reader.GetString(34);
                        nfsaida_itens.cst = reader.GetString(35);
                        nfsaida_itens.cst_pis_cofins = !reader.IsDBNull(36) ? reader.GetString(36) : "";
                        nfsaida_itens.tipo_pis_cofins_id = reader.GetInt32(37);
                        nfsaida_itens.cod_natureza_receita = reader.GetString(38);
                        nfsaida_itens.reducao_base_caulculo = !reader.IsDBNull(39) ? reader.GetDecimal(39) : 0;
                        nfsaida_itens.local_estoque_id = reader.GetInt32(40);
                        nfsaida_itens.data_validade = !reader.IsDBNull(41) ? reader.GetDateTime(41) : (DateTime?)null;
                        nfsaida_itens.consolida_estoque = reader.GetString(42);
                        nfsaida_itens.quantidade_anterior = !reader.IsDBNull(43) ? reader.GetDecimal(43) : 0;
                        nfsaida_itens.valor_total = !reader.IsDBNull(44) ? reader.GetDecimal(44) : 0;
                        nfsaida_itens.EAN = reader.GetString(45);
                        nfsaida_itens.NomeProduto = reader.GetString(46);
                        nfsaida_itens.Ncm = reader.GetString(47);
                        nfsaida_itens.Cest = reader.GetString(48);
                        nfsaida_itens.Unidade = reader.GetString(49);
                        nfsaida_itens.pICMSInterPart = !reader.IsDBNull(50) ? reader.GetDecimal(50) : 0;
                        nfsaida_itens.vFCPUFDest = !reader.IsDBNull(51) ? reader.GetDecimal(51) : 0;
                        nfsaida_itens.aliquota_FCP = !reader.IsDBNull(52) ? reader.GetDecimal(52) : 0;
                        nfsaida_itens.aliquota_icms_dest = !reader.IsDBNull(53) ? reader.GetDecimal(53) : 0;
                        nfsaida_itens.valor_icms_dest = !reader.IsDBNull(54) ? reader.GetDecimal(54) : 0;
                        nfsaida_itens.valor_icms_rem = !reader.IsDBNull(55) ? reader.GetDecimal(55) : 0;
                        nfsaida_itens.tipo_ipi_id = !reader.IsDBNull(56) ? reader.GetInt32(56) : 0;
                        nfsaida_itens.enquadramento_ipi = !reader.IsDBNull(57) ? reader.GetInt32(57) : 0;
                        nfsaida_itens.valor_custo = !reader.IsDBNull(58) ? reader.GetDecimal(58) : 0;
                        nfsaida_itens.natureza_base_calculo_pis_cofins = !reader.IsDBNull(59) ? reader.GetString(59) : "";
                        nfsaida_itens.tipo_credito_pis_cofins = !reader.IsDBNull(60) ? reader.GetString(60) : "";
                        nfsaida_itens.numero_item = !reader.IsDBNull(61) ? reader.GetInt32(61) : 0;
                        nfsaida_itens.preco_venda_padrao = !reader.IsDBNull(62) ? reader.GetDecimal(62) : 0;
                        nfsaida_itens.gerou_nota = !reader.IsDBNull(63) ? reader.GetString(63) : "N";
                        nfsaida_itens.data_saida = !reader.IsDBNull(64) ? reader.GetDateTime(64) : (DateTime?)null;
                        nfsaida_itens.mva = !reader.IsDBNull(65) ? reader.GetDecimal(65) : 0;
                        nfsaida_itens.ncm_excecao = !reader.IsDBNull(66) ? reader.GetString(66) : "";
                        nfsaida_itens.base_FCP_ST = !reader.IsDBNull(67) ? reader.GetDecimal(67) : 0;
                        nfsaida_itens.valor_FCP_ST = !reader.IsDBNull(68) ? reader.GetDecimal(68) : 0;
                        nfsaida_itens.aliquota_FCP_ST = !reader.IsDBNull(69) ? reader.GetDecimal(69) : 0;
                        nfsaida_itens.custo_final = !reader.IsDBNull(70) ? reader.GetDecimal(70) : 0;
                        nfsaida_itens.orig_N11 = !reader.IsDBNull(71) ? reader.GetString(71) : "0";
                        nfsaida_itens.numero_pedido = !reader.IsDBNull(72) ? reader.GetString(72) : "";
                        nfsaida_itens.valor_fcp = !reader.IsDBNull(73) ? reader.GetDecimal(73) : 0;
                        nfsaida_itens.percentual_diferimento_icms = !reader.IsDBNull(74) ? reader.GetDecimal(74) : 0;
                        nfsaida_itens.valor_diferimento_icms = !reader.IsDBNull(75) ? reader.GetDecimal(75) : 0;
                        nfsaida_itens.cbenef = !reader.IsDBNull(76) ? reader.GetString(76) : "";
                        nfsaida_itens.cod_ajuste_cbenef = !reader.IsDBNull(77) ? reader.GetString(77) : "";
                        nfsaida_itens.aliquota_icms_desoneracao = !reader.IsDBNull(78) ? reader.GetDecimal(78) : 0;
                        nfsaida_itens.motivo_desoneracao = !reader.IsDBNull(79) ? reader.GetString(79) : "";
                        nfsaida_itens.produto_kit_insumos = !reader.IsDBNull(80) ? reader.GetString(80) : "N";
                        nfsaida_itens.promocao_id = !reader.IsDBNull(81) ? reader.GetInt32(81) : 0;
                        nfsaida_itens.preco_custo_fornecedor = !reader.IsDBNull(82) ? reader.GetDecimal(82) : 0;
                        nfsaida_itens.observacao = !reader.IsDBNull(83) ? reader.GetString(83) : "";
                        nfsaida_itens.valor_icms_monoret = !reader.IsDBNull(84) ? reader.GetDecimal(84) : 0;
                        nfsaida_itens.base_icms_mva = !reader.IsDBNull(85) ? reader.GetDecimal(85) : 0;
                        nfsaida_itens.cbs_ibs_base = !reader.IsDBNull(86) ? reader.GetDecimal(86) : 0;
                        nfsaida_itens.ibs_aliquota = !reader.IsDBNull(87) ? reader.GetDecimal(87) : 0;
                        nfsaida_itens.ibs_valor = !reader.IsDBNull(88) ? reader.GetDecimal(88) : 0;
                        nfsaida_itens.ibs_credito_percent = !reader.IsDBNull(89) ? reader.GetDecimal(89) : 0;
                        nfsaida_itens.ibs_credito_valor = !reader.IsDBNull(90) ? reader.GetDecimal(90) : 0;
                        nfsaida_itens.cbs_valor_diferimento = !reader.IsDBNull(91) ? reader.GetDecimal(91) : 0;
                        nfsaida_itens.cbs_aliquota = !reader.IsDBNull(92) ? reader.GetDecimal(92) : 0;
                        nfsaida_itens.cbs_valor = !reader.IsDBNull(93) ? reader.GetDecimal(93) : 0;
                        nfsaida_itens.cbs_credito_percent = !reader.IsDBNull(94) ? reader.GetDecimal(94) : 0;
                        nfsaida_itens.cbs_credito_valor = !reader.IsDBNull(95) ? reader.GetDecimal(95) : 0;
                        nfsaida_itens.is_base_tipo = !reader.IsDBNull(96) ? reader.GetString(96) : "";
                        nfsaida_itens.is_base_valor = !reader.IsDBNull(97) ? reader.GetDecimal(97) : 0;
                        nfsaida_itens.is_aliquota = !reader.IsDBNull(98) ? reader.GetDecimal(98) : 0;
                        nfsaida_itens.is_valor = !reader.IsDBNull(99) ? reader.GetDecimal(99) : 0;
                        nfsaida_itens.ibs_reducao_aliquota = !reader.IsDBNull(100) ? reader.GetDecimal(100) : 0;
                        nfsaida_itens.cbs_reducao_aliquota = !reader.IsDBNull(101) ? reader.GetDecimal(101) : 0;
                        nfsaida_itens.beneficio_id = !reader.IsDBNull(102) ? reader.GetInt32(102) : 1;
                        nfsaida_itens.regime_especial_id = !reader.IsDBNull(103) ? reader.GetInt32(103) : 1;
                        // flag_cesta_basica and ind_subst_trib (104, 107) read as booleans, with
                        // NULL becoming false.
                        nfsaida_itens.flag_cesta_basica = !reader.IsDBNull(104) ? reader.GetBoolean(104) : false;
                        nfsaida_itens.cst_ibs_cbs = !reader.IsDBNull(105) ? reader.GetString(105) : "000";
                        nfsaida_itens.cclasstrib_codigo = !reader.IsDBNull(106) ? reader.GetString(106) : "000001";
                        nfsaida_itens.ind_subst_trib = !reader.IsDBNull(107) ? reader.GetBoolean(107) : false;
                        nfsaida_itens.cbs_percentual_diferimento = !reader.IsDBNull(108) ? reader.GetDecimal(108) : 0;
                        nfsaida_itens.cbs_valor_tributo_dev = !reader.IsDBNull(109) ? reader.GetDecimal(109) : 0;
                        nfsaida_itens.ibs_valor_tributo_dev_uf = !reader.IsDBNull(110) ? reader.GetDecimal(110) : 0;
                        nfsaida_itens.ibs_valor_tributo_dev_mun = !reader.IsDBNull(111) ? reader.GetDecimal(111) : 0;
                        nfsaida_itens.ibs_percentual_diferimento_uf = !reader.IsDBNull(112) ? reader.GetDecimal(112) : 0;
                        nfsaida_itens.ibs_percentual_diferimento_mun = !reader.IsDBNull(113) ? reader.GetDecimal(113) : 0;
                        nfsaida_itens.ibs_valor_diferimento_uf = !reader.IsDBNull(114) ? reader.GetDecimal(114) : 0;
                        nfsaida_itens.ibs_valor_diferimento_mun = !reader.IsDBNull(115) ? reader.GetDecimal(115) : 0;
                        nfsaida_itens.cbs_cod_credito_presumido = !reader.IsDBNull(116) ? reader.GetInt32(116) : 0;
                        nfsaida_itens.ibs_cod_credito_presumido = !reader.IsDBNull(117) ? reader.GetInt32(117) : 0;

                        yield return nfsaida_itens;
                    }
                }
            }
        }

        /// <summary>
        /// Finds a note's items through the note's business key (number, series, model and company)
        /// instead of its internal id. For example, note 1532, series "1", model "55" of company 2
        /// selects the items of that note only. The filters use N.*, the joined header columns, so
        /// the item table needs no copy of those values.
        /// </summary>
        public IEnumerable<NfSaidaItens> RecuperaItens(int NumeroNota, string serie, string modelo, int EmpresaId)
        {            
            string cSQL = sSqlPadrao + " WHERE N.numero_nota = @numero_nota " +
                          " and N.serie = @serie " +
                          " and N.modelo = @modelo " +
                          " and  N.empresa_id = @empresa_id ";
            
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // The parameters are added before CommandText is assigned. That order is harmless
                // because names are resolved only when the command executes.
                cmd.Parameters.Add("@numero_nota", SqlDbType.Int).Value = NumeroNota;
                cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = EmpresaId;
                cmd.Parameters.Add("@serie", SqlDbType.NVarChar).Value = serie;
                cmd.Parameters.Add("@modelo", SqlDbType.NVarChar).Value = modelo;
                cmd.CommandText = cSQL;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var nfsaida_itens = new NfSaidaItens();

                        nfsaida_itens.nf_saida_itens_id = reader.GetInt32(0);
                        nfsaida_itens.nf_saida_id = reader.GetInt32(1);
                        nfsaida_itens.produto_id = reader.GetInt32(2);
                        nfsaida_itens.unidademedida_id = reader.GetInt32(3);
                        nfsaida_itens.quantidade = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0;
                        nfsaida_itens.preco_venda = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0;
                        nfsaida_itens.valor_frete = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0;
                        nfsaida_itens.valor_ipi = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0;
                        nfsaida_itens.valor_despesas = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                        nfsaida_itens.valor_seguro = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0;
                        nfsaida_itens.valor_desconto = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0;
                        nfsaida_itens.valor_icms = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0;
                        nfsaida_itens.valor_iss = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0;
                        nfsaida_itens.valor_pis = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0;
                        nfsaida_itens.valor_cofins = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0;
                        nfsaida_itens.valor_icms_st = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0;
                        nfsaida_itens.valor_simples_nacional = !reader.IsDBNull(16) ? reader.GetDecimal(16) : 0;
                        nfsaida_itens.percentual_frete = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0;
                        nfsaida_itens.percentual_ipi = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0;
                        nfsaida_itens.percentual_despesas = !reader.IsDBNull(19) ? reader.GetDecimal(19) : 0;
                        nfsaida_itens.percentual_seguro = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0;
                        nfsaida_itens.percentual_desconto = !reader.IsDBNull(21) ? reader.GetDecimal(21) : 0;
                        nfsaida_itens.percentual_mva = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0;
                        nfsaida_itens.aliquota_icms_debito = !reader.IsDBNull(23) ? reader.GetDecimal(23) : 0;
                        nfsaida_itens.aliquota_icms_st_credito = !reader.IsDBNull(24) ? reader.GetDecimal(24) : 0;
                        nfsaida_itens.aliquota_icms_st_debito = !reader.IsDBNull(25) ? reader.GetDecimal(25) : 0;
                        nfsaida_itens.aliquota_iss = !reader.IsDBNull(26) ? reader.GetDecimal(26) : 0;
                        nfsaida_itens.aliquota_pis = !reader.IsDBNull(27) ? reader.GetDecimal(27) : 0;
                        nfsaida_itens.aliquota_cofins = !reader.IsDBNull(28) ? reader.GetDecimal(28) : 0;
                        nfsaida_itens.aliquota_simples_nacional = !reader.IsDBNull(29) ? reader.GetDecimal(29) : 0;
                        nfsaida_itens.base_calc_icms = !reader.IsDBNull(30) ? reader.GetDecimal(30) : 0;
                        nfsaida_itens.base_calc_icms_st = !reader.IsDBNull(31) ? reader.GetDecimal(31) : 0;
                        nfsaida_itens.base_pis = !reader.IsDBNull(32) ? reader.GetDecimal(32) : 0;
                        nfsaida_itens.base_cofins = !reader.IsDBNull(33) ? reader.GetDecimal(33) : 0;
                        // cfop and cst must be non-null; cst_pis_cofins falls back to "".
                        nfsaida_itens.cfop = reader.GetString(34);
                        nfsaida_itens.cst = reader.GetString(35);
                        nfsaida_itens.cst_pis_cofins = !reader.IsDBNull(36) ? reader.GetString(36) : "";
                        nfsaida_itens.tipo_pis_cofins_id = reader.GetInt32(37);
                        nfsaida_itens.cod_natureza_receita = reader.GetString(38);
                        nfsaida_itens.reducao_base_caulculo = !reader.IsDBNull(39) ? reader.GetDecimal(39) : 0;
                        nfsaida_itens.local_estoque_id = reader.GetInt32(40);
                        nfsaida_itens.data_validade = !reader.IsDBNull(41) ? reader.GetDateTime(41) : (DateTime?)null;
                        nfsaida_itens.consolida_estoque = reader.GetString(42);
                        nfsaida_itens.quantidade_anterior = !reader.IsDBNull(43) ? reader.GetDecimal(43) : 0;
                        nfsaida_itens.valor_total = !reader.IsDBNull(44) ? reader.GetDecimal(44) : 0;
                        nfsaida_itens.EAN = reader.GetString(45);
                        nfsaida_itens.NomeProduto = reader.GetString(46);
                        nfsaida_itens.Ncm = reader.GetString(47);
                        nfsaida_itens.Cest = reader.GetString(48);
                        nfsaida_itens.Unidade = reader.GetString(49);
                        nfsaida_itens.pICMSInterPart = !reader.IsDBNull(50) ? reader.GetDecimal(50) : 0;
                        nfsaida_itens.vFCPUFDest = !reader.IsDBNull(51) ? reader.GetDecimal(51) : 0;
                        nfsaida_itens.aliquota_FCP = !reader.IsDBNull(52) ? reader.GetDecimal(52) : 0;
                        nfsaida_itens.aliquota_icms_dest = !reader.IsDBNull(53) ? reader.GetDecimal(53) : 0;
                        nfsaida_itens.valor_icms_dest = !reader.IsDBNull(54) ? reader.GetDecimal(54) : 0;
                        nfsaida_itens.valor_icms_rem = !reader.IsDBNull(55) ? reader.GetDecimal(55) : 0;
                        nfsaida_itens.tipo_ipi_id = !reader.IsDBNull(56) ? reader.GetInt32(56) : 0;
                        nfsaida_itens.enquadramento_ipi = !reader.IsDBNull(57) ? reader.GetInt32(57) : 0;
                        nfsaida_itens.valor_custo = !reader.IsDBNull(58) ? reader.GetDecimal(58) : 0;
                        nfsaida_itens.natureza_base_calculo_pis_cofins = !reader.IsDBNull(59) ? reader.GetString(59) : "";
                        nfsaida_itens.tipo_credito_pis_cofins = !reader.IsDBNull(60) ? reader.GetString(60) : "";
                        nfsaida_itens.numero_item = !reader.IsDBNull(61) ? reader.GetInt32(61) : 0;
                        nfsaida_itens.preco_venda_padrao = !reader.IsDBNull(62) ? reader.GetDecimal(62) : 0;
                        nfsaida_itens.gerou_nota = !reader.IsDBNull(63) ? reader.GetString(63) : "N";
                        nfsaida_itens.data_saida = !reader.IsDBNull(64) ? reader.GetDateTime(64) : (DateTime?)null;
                        nfsaida_itens.mva = !reader.IsDBNull(65) ? reader.GetDecimal(65) : 0;
                        nfsaida_itens.ncm_excecao = !reader.IsDBNull(66) ? reader.GetString(66) : "";
                        nfsaida_itens.base_FCP_ST = !reader.IsDBNull(67) ? reader.GetDecimal(67) : 0;
                        nfsaida_itens.valor_FCP_ST = !reader.IsDBNull(68) ? reader.GetDecimal(68) : 0;
                        nfsaida_itens.aliquota_FCP_ST = !reader.IsDBNull(69) ? reader.GetDecimal(69) : 0;
                        nfsaida_itens.custo_final = !reader.IsDBNull(70) ? reader.GetDecimal(70) : 0;
                        nfsaida_itens.orig_N11 = !reader.IsDBNull(71) ? reader.GetString(71) : "0";
                        nfsaida_itens.numero_pedido = !reader.IsDBNull(72) ? reader.GetString(72) : "";
                        nfsaida_itens.valor_fcp = !reader.IsDBNull(73) ? reader.GetDecimal(73) : 0;
                        nfsaida_itens.percentual_diferimento_icms = !reader.IsDBNull(74) ? reader.GetDecimal(74) : 0;
                        nfsaida_itens.valor_diferimento_icms = !reader.IsDBNull(75) ? reader.GetDecimal(75) : 0;
                        nfsaida_itens.cbenef = !reader.IsDBNull(76) ? reader.GetString(76) : "";
                        nfsaida_itens.cod_ajuste_cbenef = !reader.IsDBNull(77) ? reader.GetString(77) : "";
                        nfsaida_itens.aliquota_icms_desoneracao = !reader.IsDBNull(78) ? reader.GetDecimal(78) : 0;
                        nfsaida_itens.motivo_desoneracao = !reader.IsDBNull(79) ? reader.GetString(79) : "";
                        nfsaida_itens.produto_kit_insumos = !reader.IsDBNull(80) ? reader.GetString(80) : "N";
                        nfsaida_itens.promocao_id = !reader.IsDBNull(81) ? reader.GetInt32(81) : 0;
                        nfsaida_itens.preco_custo_fornecedor = !reader.IsDBNull(82) ? reader.GetDecimal(82) : 0;
                        nfsaida_itens.observacao = !reader.IsDBNull(83) ? reader.GetString(83) : "";
                        nfsaida_itens.valor_icms_monoret = !reader.IsDBNull(84) ? reader.GetDecimal(84) : 0;
                        nfsaida_itens.base_icms_mva = !reader.IsDBNull(85) ? reader.GetDecimal(85) : 0;
                        nfsaida_itens.cbs_ibs_base = !reader.IsDBNull(86) ? reader.GetDecimal(86) : 0;
                        nfsaida_itens.ibs_aliquota = !reader.IsDBNull(87) ? reader.GetDecimal(87) : 0;
                        nfsaida_itens.ibs_valor = !reader.IsDBNull(88) ? reader.GetDecimal(88) : 0;
                        nfsaida_itens.ibs_credito_percent = !reader.IsDBNull(89) ? reader.GetDecimal(89) : 0;
                        nfsaida_itens.ibs_credito_valor = !reader.IsDBNull(90) ? reader.GetDecimal(90) : 0;
                        nfsaida_itens.cbs_valor_diferimento = !reader.IsDBNull(91) ? reader.GetDecimal(91) : 0;
                        nfsaida_itens.cbs_aliquota = !reader.IsDBNull(92) ? reader.GetDecimal(92) : 0;
                        nfsaida_itens.cbs_valor = !reader.IsDBNull(93) ? reader.GetDecimal(93) : 0;
                        nfsaida_itens.cbs_credito_percent = !reader.IsDBNull(94) ? reader.GetDecimal(94) : 0;
                        nfsaida_itens.cbs_credito_valor = !reader.IsDBNull(95) ? reader.GetDecimal(95) : 0;
                        nfsaida_itens.is_base_tipo = !reader.IsDBNull(96) ? reader.GetString(96) : "";
                        nfsaida_itens.is_base_valor = !reader.IsDBNull(97) ? reader.GetDecimal(97) : 0;
                        nfsaida_itens.is_aliquota = !reader.IsDBNull(98) ? reader.GetDecimal(98) : 0;
                        nfsaida_itens.is_valor = !reader.IsDBNull(99) ? reader.GetDecimal(99) : 0;
                        nfsaida_itens.ibs_reducao_aliquota = !reader.IsDBNull(100) ? reader.GetDecimal(100) : 0;
                        nfsaida_itens.cbs_reducao_aliquota = !reader.IsDBNull(101) ? reader.GetDecimal(101) : 0;
                        // Fallbacks for the reform-tax identifiers and codes are the same as in
                        // the other full mappers.
                        nfsaida_itens.beneficio_id = !reader.IsDBNull(102) ? reader.GetInt32(102) : 1;
                        nfsaida_itens.regime_especial_id = !reader.IsDBNull(103) ? reader.GetInt32(103) : 1;
                        nfsaida_itens.flag_cesta_basica = !reader.IsDBNull(104) ? reader.GetBoolean(104) : false;
                        nfsaida_itens.cst_ibs_cbs = !reader.IsDBNull(105) ? reader.GetString(105) : "000";
                        nfsaida_itens.cclasstrib_codigo = !reader.IsDBNull(106) ? reader.GetString(106) : "000001";
                        nfsaida_itens.ind_subst_trib = !reader.IsDBNull(107) ? reader.GetBoolean(107) : false;
                        nfsaida_itens.cbs_percentual_diferimento = !reader.IsDBNull(108) ? reader.GetDecimal(108) : 0;
                        nfsaida_itens.cbs_valor_tributo_dev = !reader.IsDBNull(109) ? reader.GetDecimal(109) : 0;
                        nfsaida_itens.ibs_valor_tributo_dev_uf = !reader.IsDBNull(110) ? reader.GetDecimal(110) : 0;
                        nfsaida_itens.ibs_valor_tributo_dev_mun = !reader.IsDBNull(111) ? reader.GetDecimal(111) : 0;
                        nfsaida_itens.ibs_percentual_diferimento_uf = !reader.IsDBNull(112) ? reader.GetDecimal(112) : 0;
                        nfsaida_itens.ibs_percentual_diferimento_mun = !reader.IsDBNull(113) ? reader.GetDecimal(113) : 0;
                        nfsaida_itens.ibs_valor_diferimento_uf = !reader.IsDBNull(114) ? reader.GetDecimal(114) : 0;
                        nfsaida_itens.ibs_valor_diferimento_mun = !reader.IsDBNull(115) ? reader.GetDecimal(115) : 0;
                        nfsaida_itens.cbs_cod_credito_presumido = !reader.IsDBNull(116) ? reader.GetInt32(116) : 0;
                        nfsaida_itens.ibs_cod_credito_presumido = !reader.IsDBNull(117) ? reader.GetInt32(117) : 0;

                        yield return nfsaida_itens;
                    }
                }
            }
        }

        /// <summary>
        /// Marks one item as consolidated by setting consolida_estoque to 'S'; only the id is taken
        /// from the model. Once marked, the item drops out of ItensNaoConsolidado, which selects
        /// 'N', and can appear in ListarNotas, which selects 'S'. Calling it again leaves the same
        /// value.
        /// </summary>
        public void AtualizaConsolidadaEstoque(NfSaidaItens model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The new value is a constant in the SQL text, so no parameter carries it, and
                    // the model's own consolida_estoque field is neither read nor updated.
                    cmd.CommandText = " UPDATE nf_saida_itens " +
                                      " SET " +
                                      "  consolida_estoque  =  'S' " +
                                      "    " +
                                      "    WHERE nf_saida_itens_id = @nf_saida_itens_id";                    
                    cmd.Parameters.Add("@nf_saida_itens_id", SqlDbType.Int).Value = model.nf_saida_itens_id;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets preco_venda_padrao on every item of note idNota that carries product ProdutoId. A
        /// product listed on two lines of the same note gets the value on both. The command has no
        /// transaction and the affected-row count is discarded, so no match gives no error.
        /// </summary>
        public void AtualizaPrecoVendaPadrao(int ProdutoId, decimal PrecoVendaPadrao, int idNota)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The filter is the pair of note and product, not the item id, which is what
                    // lets one call reach several lines.
                    cmd.CommandText = " UPDATE nf_saida_itens " +
                                      " SET " +
                                      "  preco_venda_padrao  =  @PrecoVendaPadrao " +
                                      "    " +
                                      "    WHERE nf_saida_id = @idNota and "+ 
                                       " produto_id = @ProdutoId";
                    cmd.Parameters.Add("@ProdutoId", SqlDbType.Int).Value = ProdutoId;
                    cmd.Parameters.Add("@PrecoVendaPadrao", SqlDbType.Decimal).Value = PrecoVendaPadrao;
                    cmd.Parameters.Add("@idNota", SqlDbType.Int).Value = idNota;
                  
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Streams a note's items still marked 'N' in consolida_estoque. Its mapper stops at column
        /// 65, so FCP-ST, cost, IBS/CBS and the later fields keep model defaults. Most numeric
        /// columns from 4 to 58 are read without null checks, so a NULL there throws
        /// SqlNullValueException while enumerating. After processing an item,
        /// AtualizaConsolidadaEstoque moves it out of this list.
        /// </summary>
        public IEnumerable<NfSaidaItens> ItensNaoConsolidado(int IdNfSaida)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // The item-level flag and the note id are the only filters, so items of any
                // product and location on that note are returned together.
                cmd.CommandText = sSqlPadrao + " WHERE  consolida_estoque = 'N' and NS.nf_saida_id = @nf_saida_id";
                cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;                
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        var nfsaida_itens = new NfSaidaItens();

                        nfsaida_itens.nf_saida_itens_id = reader.GetInt32(0);
                        nfsaida_itens.nf_saida_id = reader.GetInt32(1);
                        nfsaida_itens.produto_id = reader.GetInt32(2);
                        nfsaida_itens.unidademedida_id = reader.GetInt32(3);
                        // Columns 4 to 55 and 58 use direct GetDecimal/GetString calls, so those
                        // columns must hold values; only the IPI ids, PIS/COFINS classifications
                        // and the columns after 60 have fallbacks.
                        nfsaida_itens.quantidade = reader.GetDecimal(4);
                        nfsaida_itens.preco_venda = reader.GetDecimal(5);
                        nfsaida_itens.valor_frete = reader.GetDecimal(6);
                        nfsaida_itens.valor_ipi = reader.GetDecimal(7);
                        nfsaida_itens.valor_despesas = reader.GetDecimal(8);
                        nfsaida_itens.valor_seguro = reader.GetDecimal(9);
                        nfsaida_itens.valor_desconto = reader.GetDecimal(10);
                        nfsaida_itens.valor_icms = reader.GetDecimal(11);
                        nfsaida_itens.valor_iss = reader.GetDecimal(12);
                        nfsaida_itens.valor_pis = reader.GetDecimal(13);
                        nfsaida_itens.valor_cofins = reader.GetDecimal(14);
                        nfsaida_itens.valor_icms_st = reader.GetDecimal(15);
                        nfsaida_itens.valor_simples_nacional = reader.GetDecimal(16);
                        nfsaida_itens.percentual_frete = reader.GetDecimal(17);
                        nfsaida_itens.percentual_ipi = reader.GetDecimal(18);
                        nfsaida_itens.percentual_despesas = reader.GetDecimal(19);
                        nfsaida_itens.percentual_seguro = reader.GetDecimal(20);
                        nfsaida_itens.percentual_desconto = reader.GetDecimal(21);
                        nfsaida_itens.percentual_mva = reader.GetDecimal(22);
                        nfsaida_itens.aliquota_icms_debito = reader.GetDecimal(23);
                        nfsaida_itens.aliquota_icms_st_credito = reader.GetDecimal(24);
                        nfsaida_itens.aliquota_icms_st_debito = reader.GetDecimal(25);
                        nfsaida_itens.aliquota_iss = reader.GetDecimal(26);
                        nfsaida_itens.aliquota_pis = reader.GetDecimal(27);
                        nfsaida_itens.aliquota_cofins = reader.GetDecimal(28);
                        nfsaida_itens.aliquota_simples_nacional = reader.GetDecimal(29);
                        nfsaida_itens.base_calc_icms = reader.GetDecimal(30);
                        nfsaida_itens.base_calc_icms_st = reader.GetDecimal(31);
                        nfsaida_itens.base_pis = reader.GetDecimal(32);
                        nfsaida_itens.base_cofins = reader.GetDecimal(33);
                        nfsaida_itens.cfop = reader.GetString(34);
                        nfsaida_itens.cst = reader.GetString(35);
                        nfsaida_itens.cst_pis_cofins = reader.GetString(36);
                        nfsaida_itens.tipo_pis_cofins_id = reader.GetInt32(37);
                        nfsaida_itens.cod_natureza_receita = reader.GetString(38);
                        nfsaida_itens.reducao_base_caulculo = reader.GetDecimal(39);
                        nfsaida_itens.local_estoque_id = reader.GetInt32(40);
                        // data_validade keeps its null-aware read here, so items without an expiry
                        // date still load.
                        nfsaida_itens.data_validade = !reader.IsDBNull(41) ? reader.GetDateTime(41) : (DateTime?)null;
                        nfsaida_itens.consolida_estoque = reader.GetString(42);
                        nfsaida_itens.quantidade_anterior = reader.GetDecimal(43);
                        nfsaida_itens.valor_total = reader.GetDecimal(44);
                        nfsaida_itens.EAN = reader.GetString(45);
                        nfsaida_itens.NomeProduto = reader.GetString(46);
                        nfsaida_itens.Ncm = reader.GetString(47);
                        nfsaida_itens.Cest = reader.GetString(48);
                        nfsaida_itens.Unidade = reader.GetString(49);
                        nfsaida_itens.pICMSInterPart = reader.GetDecimal(50);
                        nfsaida_itens.vFCPUFDest = reader.GetDecimal(51);
                        nfsaida_itens.aliquota_FCP = reader.GetDecimal(52);
                        nfsaida_itens.aliquota_icms_dest = reader.GetDecimal(53);
                        nfsaida_itens.valor_icms_dest = reader.GetDecimal(54);
                        nfsaida_itens.valor_icms_rem = reader.GetDecimal(55);
                        // From here on, the null fallbacks match the full mappers: 0 for the IPI
                        // ids, "" for the PIS/COFINS strings, 0 for numero_item and the price, and
                        // "N" for gerou_nota.
                        nfsaida_itens.tipo_ipi_id = !reader.IsDBNull(56) ? reader.GetInt32(56) : 0;
                        nfsaida_itens.enquadramento_ipi = !reader.IsDBNull(57) ? reader.GetInt32(57) : 0;
                        nfsaida_itens.valor_custo = reader.GetDecimal(58);
                        nfsaida_itens.natureza_base_calculo_pis_cofins = !reader.IsDBNull(59) ? reader.GetString(59) : "";
                        nfsaida_itens.tipo_credito_pis_cofins = !reader.IsDBNull(60) ? reader.GetString(60) : "";                        
                        nfsaida_itens.numero_item = !reader.IsDBNull(61) ? reader.GetInt32(61) : 0;
                        nfsaida_itens.preco_venda_padrao = !reader.IsDBNull(62) ? reader.GetDecimal(62) : 0;
                        nfsaida_itens.gerou_nota = !reader.IsDBNull(63) ? reader.GetString(63) : "N";
                        nfsaida_itens.data_saida = !reader.IsDBNull(64) ? reader.GetDateTime(64) : (DateTime?)null;
                        // mva (column 65) is the last field mapped. The query still returns up to
                        // ordinal 117, and those columns are ignored.
                        nfsaida_itens.mva = !reader.IsDBNull(65) ? reader.GetDecimal(65) : 0;
                        yield return nfsaida_itens;
                    }
                }
            }
        }

        /// <summary>
        /// Aggregates the items of several notes into one line per combination of product, unit,
        /// price, CFOP, the CST codes, PIS/COFINS type, revenue code, IPI type and framing,
        /// valor_custo and custo_final. Money amounts, bases and reducao_base_caulculo are summed,
        /// while percentages and rates are averaged. The quantity is the summed quantity minus
        /// everything returned against those notes for that product. Results are new models with no
        /// item or note id.
        /// </summary>
        public IEnumerable<NfSaidaItens> GeraNota55(string Notas)
        {
            // Notas is a comma-separated list of note ids. Null is treated as empty, and empty
            // pieces from doubled commas are dropped, so "12,,15" yields two ids.
            string[] partesNotas = (Notas ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string[] nomesNotas = new string[partesNotas.Length];
            // Each id gets its own parameter name, @nota0, @nota1 and so on, and the names are
            // joined into the IN lists. For "12, 15" the text becomes IN (@nota0, @nota1), and the
            // values themselves stay out of the SQL text.
            for (int i = 0; i < partesNotas.Length; i++)
            {
                nomesNotas[i] = "@nota" + i.ToString();
            }
            string listaNotas = string.Join(", ", nomesNotas);

            // The placeholder list is used twice. The first use is the correlated subquery that
            // sums returned quantities from devolucao_itens whose devolucao has nf_saida_id_origem
            // among the notes. The second is the outer WHERE. The subquery matches by product
            // only. For example, 5 units on note 12 plus 3 on note 15, with 2 returned, gives 8 −
            // 2 = 6. Two lines with aliquota_pis 1.65 average to 1.65, and freights of 4.00 and
            // 6.00 sum to 10.00.
            string cSql = "SELECT " +
                        "  NS.produto_id , " +
                        "\n  NS.unidademedida_id , " +
                        "\n  SUM(NS.quantidade) -  " +
                        "\n  isnull((select sum(quantidade) from devolucao_itens di (nolock) " +
                        "\n INNER JOIN devolucao d (NOLOCK) " +
                        "\n  on di.devolucao_id = d.devolucao_id " +
                        "\n  where d.nf_saida_id_origem IN (" + listaNotas + ") AND di.produto_id = NS.produto_id),0) as quantidade, " +

                        "\n  NS.preco_venda , " +
                        " \n  SUM(NS.valor_frete) , " +
                        "\n  SUM(NS.valor_ipi) , " +
                        "\n  SUM(NS.valor_despesas) , " +
                        "\n  SUM(NS.valor_seguro) , " +
                        "\n  SUM(NS.valor_desconto) , " +
                        "\n  SUM(NS.valor_icms) , " +
                        "\n  SUM(NS.valor_iss) , " +
                        "\n  SUM(NS.valor_pis) , " +
                        "\n  SUM(NS.valor_cofins) , " +
                        "\n  SUM(NS.valor_icms_st) , " +
                        "\n  SUM(NS.valor_simples_nacional) , " +
                        "\n  AVG(NS.percentual_frete) , " +
                        "\n  AVG(NS.percentual_ipi) , " +
                        "\n  AVG(NS.percentual_despesas) , " +
                        "\n  AVG(NS.percentual_seguro) , " +
                        "\n  AVG(NS.percentual_desconto) , " +
                        "\n  AVG(NS.percentual_mva) , " +
                        "\n  AVG(NS.aliquota_icms_debito) , " +
                        "\n  AVG(NS.aliquota_icms_st_credito) , " +
                        "\n  AVG(NS.aliquota_icms_st_debito) , " +
                        "\n  AVG(NS.aliquota_iss), " +
                        "\n  AVG(NS.aliquota_pis) , " +
                        "\n  AVG(NS.aliquota_cofins) , " +
                        "\n  AVG(NS.aliquota_simples_nacional) , " +
                        "\n  SUM(NS.base_calc_icms) , " +
                        "\n  SUM(NS.base_calc_icms_st) , " +
                        "\n  SUM(NS.base_pis) , " +
                        "\n  SUM(NS.base_cofins) , " +
                        "\n  NS.cfop , " +
                        "\n  NS.cst , " +
                        "\n  NS.cst_pis_cofins , " +
                        "\n  NS.tipo_pis_cofins_id , " +
                        "\n  NS.cod_natureza_receita , " +
                        "\n  SUM(NS.reducao_base_caulculo) , " +
                        " \n   SUM(NS.valor_total), " +
                        "\n  AVG(NS.pICMSInterPart) , " +
                        "\n SUM(NS.vFCPUFDest)  , " +
                        " \n     AVG(NS.aliquota_FCP) , " +
                        "\n AVG(NS.aliquota_icms_dest)  , " +
                        "\n SUM(NS.valor_icms_dest)  , " +
                        "\n SUM(NS.valor_icms_rem) , " +
                        "\n  NS.tipo_ipi_id , " +
                        "\n  NS.enquadramento_ipi , " +
                        "\n  NS.valor_custo, " +
                        "\n NS.custo_final, " +
                        "\n SUM(NS.quantidade) " +
                        "\n FROM nf_saida_itens  NS (NOLOCK) " +
                        "\n WHERE NS.nf_saida_id IN (" + listaNotas + ")" +

                        "\n  GROUP BY " +
                        "\n  NS.produto_id , " +
                        "\n  NS.unidademedida_id ,  " +
                        "\n     NS.preco_venda ,  " +
                        "\n   NS.cfop , " +
                        "\n  NS.cst , " +
                        "\n  NS.cst_pis_cofins , " +
                        "\n  NS.tipo_pis_cofins_id , " +
                        "\n  NS.cod_natureza_receita ,  " +
                        "\n    NS.tipo_ipi_id , " +
                        "\n  NS.enquadramento_ipi, " +
                        "\n NS.valor_custo , " +
                        "\n NS.custo_final ";

            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cSql;
                // Convert.ToInt32 parses each trimmed piece, so spaces around ids are accepted but
                // a non-numeric entry throws FormatException. Because this method is an iterator,
                // that exception surfaces on the caller's first MoveNext rather than at the call.
                for (int i = 0; i < partesNotas.Length; i++)
                {
                    cmd.Parameters.Add(nomesNotas[i], SqlDbType.Int).Value = Convert.ToInt32(partesNotas[i].Trim());
                }
                
                using (SqlDataReader reader = cmd.ExecuteReader())
                {                    
                    while (reader.Read())
                    {

                        // Ordinals follow the SELECT list, 0 to 49. Column 2 is the net quantity
                        // after returns, and column 49, the plain SUM(NS.quantidade), is stored in
                        // quantidade_anterior, so the earlier example yields quantidade 6 and
                        // quantidade_anterior 8. Only cst_pis_cofins, the two IPI ids and
                        // custo_final have null fallbacks, so the other grouped values must come
                        // back non-null.
                        yield return new NfSaidaItens()
                        {
                            produto_id = reader.GetInt32(0),
                            unidademedida_id = reader.GetInt32(1),
                            quantidade = reader.GetDecimal(2),
                            preco_venda = reader.GetDecimal(3),
                            valor_frete = reader.GetDecimal(4),
                            valor_ipi = reader.GetDecimal(5),
                            valor_despesas = reader.GetDecimal(6),
                            valor_seguro = reader.GetDecimal(7),
                            valor_desconto = reader.GetDecimal(8),
                            valor_icms = reader.GetDecimal(9),
                            valor_iss = reader.GetDecimal(10),
                            valor_pis = reader.GetDecimal(11),
                            valor_cofins = reader.GetDecimal(12),
                            valor_icms_st = reader.GetDecimal(13),
                            valor_simples_nacional = reader.GetDecimal(14),
                            percentual_frete = reader.GetDecimal(15),
                            percentual_ipi = reader.GetDecimal(16),
                            percentual_despesas = reader.GetDecimal(17),
                            percentual_seguro = reader.GetDecimal(18),
                            percentual_desconto = reader.GetDecimal(19),
                            percentual_mva = reader.GetDecimal(20),
                            aliquota_icms_debito = reader.GetDecimal(21),
                            aliquota_icms_st_credito = reader.GetDecimal(22),
                            aliquota_icms_st_debito = reader.GetDecimal(23),
                            aliquota_iss = reader.GetDecimal(24),
                            aliquota_pis = reader.GetDecimal(25),
                            aliquota_cofins = reader.GetDecimal(26),
                            aliquota_simples_nacional = reader.GetDecimal(27),
                            base_calc_icms = reader.GetDecimal(28),
                            base_calc_icms_st = reader.GetDecimal(29),
                            base_pis = reader.GetDecimal(30),
                            base_cofins = reader.GetDecimal(31),
                            cfop = reader.GetString(32),
                            cst = reader.GetString(33),
                            cst_pis_cofins = !reader.IsDBNull(34) ? reader.GetString(34) : "",
                            tipo_pis_cofins_id = reader.GetInt32(35),
                            cod_natureza_receita = reader.GetString(36),
                            reducao_base_caulculo = reader.GetDecimal(37),
                            valor_total = reader.GetDecimal(38),
                            pICMSInterPart = reader.GetDecimal(39),
                            vFCPUFDest = reader.GetDecimal(40),
                            aliquota_FCP = reader.GetDecimal(41),
                            aliquota_icms_dest = reader.GetDecimal(42),
                            valor_icms_dest = reader.GetDecimal(43),
                            valor_icms_rem = reader.GetDecimal(44),
                            tipo_ipi_id = !reader.IsDBNull(45) ? reader.GetInt32(45) : 0,
                            enquadramento_ipi = !reader.IsDBNull(46) ? reader.GetInt32(46) : 0,
                            valor_custo = reader.GetDecimal(47),
                            custo_final = !reader.IsDBNull(48) ? reader.GetDecimal(48) : 0,
                            quantidade_anterior = reader.GetDecimal(49)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Reads aliquota_interestadual for the row whose sigla_estado equals Estado. An unknown
        /// state leaves the result at 0, which a caller cannot distinguish from a stored zero rate.
        /// Only the first matching row is read.
        /// </summary>
        public decimal AliquotaInterEstadual(string Estado)
        {
            string cSQL = "SELECT aliquota_interestadual  FROM estado " +
                          " WHERE sigla_estado = @sigla_estado " ;
            decimal Aliquota = 0;
            try
            {
                 
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = cSQL;
                    cmd.Parameters.Add("@sigla_estado", SqlDbType.NVarChar).Value = Estado;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {                            
                            reader.Read();
                            Aliquota = reader.GetDecimal(0);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            
            return Aliquota;
        }

        /// <summary>
        /// Runs caller-supplied SQL inside Tran. Each row must hold an item id (int), a quantity
        /// (decimal) and a non-null string, which land in nf_saida_itens_id, quantidade and EAN.
        /// Tran is assigned without a null test, so null leaves the command outside any
        /// transaction. The returned ids and quantities are what AtualizazRateioPromocaoCombo needs
        /// to add a discount share to each item.
        /// </summary>
        public IEnumerable<NfSaidaItens> RatearPromocaoCombo(string SQL, SqlTransaction Tran)
        {
            SqlCommand cmd = new SqlCommand();
            using (cmd = _connection.CreateCommand())
            {
                
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = Tran;
                cmd.CommandText = SQL;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Only three fields are filled; everything else on the yielded model keeps
                        // its constructor defaults.
                        yield return new NfSaidaItens()
                        {
                            nf_saida_itens_id = reader.GetInt32(0),
                            quantidade = reader.GetDecimal(1),
                            EAN = reader.GetString(2)
                        };
                    }
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Adds ValorDesconto to the item's current valor_desconto instead of replacing it, so
        /// repeated calls accumulate. An item at 2.00 receiving 0.50 ends at 2.50, and a second
        /// identical call leaves 3.00. A negative amount lowers the discount. If the stored
        /// discount is NULL, the SQL sum stays NULL. valor_total and the tax bases are not touched.
        /// </summary>
        public void AtualizazRateioPromocaoCombo(decimal ValorDesconto, int IdNfSaidaItens , SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The addition happens in the UPDATE itself, so the read and the write of the
                    // old value are one statement within Tran rather than a separate SELECT
                    // followed by a write.
                    cmd.CommandText = " UPDATE nf_saida_itens "+
                                      " SET valor_desconto = valor_desconto + " +
                                      " @valor_desconto " +
                                      " WHERE nf_saida_itens_id = @nf_saida_itens_id";
                    cmd.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = ValorDesconto;
                    cmd.Parameters.Add("@nf_saida_itens_id", SqlDbType.Int).Value = IdNfSaidaItens;
                    cmd.Transaction = Tran;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Computes the next item number for a note as the highest numero_item plus one. Existing
        /// numbers 1, 2 and 5 give 6, and a note without items gives 1 because ISNULL turns the
        /// NULL MAX into 0. Reading inside Tran means items inserted earlier in the same
        /// transaction are counted.
        /// </summary>
        public int NumeroItem(int IdNfSaida, SqlTransaction Tran)
        {
            // MAX and ISNULL always produce exactly one row, so the HasRows branch below always
            // runs and the 0 initial value is never returned.
            string Sql = "SELECT  ISNULL(MAX(numero_item) , 0) + 1 "+
                        " FROM nf_saida_itens (nolock)" + 
                        " WHERE nf_saida_id = @nf_saida_id " ;
                        
            int NumeroItem = 0;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = Sql;
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;
                    cmd.Transaction = Tran ;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            NumeroItem = reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return NumeroItem;
        }

        /// <summary>
        /// Sums product weight times quantity over a note's items, rounding each line to three
        /// decimals before adding. Weight 0.3333 × quantity 2 = 0.6666 rounds to 0.667, and with a
        /// second line of 0.5 × 3 = 1.500 the total is 2.167. A note with no items gives 0 through
        /// ISNULL. The call has no transaction parameter.
        /// </summary>
        public decimal CalcularPesoNota(int IdNfSaida)
        {
            // The product's peso comes through the INNER JOIN, so items whose product row is
            // absent add nothing to the total.
            string Sql = " SELECT ISNULL(SUM(ROUND(b.peso * a.quantidade,3)) ,0)  as peso " +
                        " FROM nf_saida_itens a(nolock) " +
                        " inner join produto b(nolock) on a.produto_id = b.produto_id " +
                        " WHERE a.nf_saida_id = @nf_saida_id ";

            decimal PesoTotal = 0;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = Sql;
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            PesoTotal = reader.GetDecimal(0);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return PesoTotal;
        }

        /// <summary>
        /// Runs caller-built SQL and expects cfop (string, NULL becomes ""), an item id (int,
        /// required) and tipo_pis_cofins_id (int, NULL becomes 0) in that order. Only those three
        /// fields of each yielded model are set.
        /// </summary>
        public IEnumerable<NfSaidaItens> Devolucao(string Sql)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = Sql;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {

                      yield return new NfSaidaItens()
                      {
                          cfop = !reader.IsDBNull(0) ? reader.GetString(0) : "" ,
                          nf_saida_itens_id = reader.GetInt32(1),
                          tipo_pis_cofins_id = !reader.IsDBNull(2) ? reader.GetInt32(2) : 0 
                      };
                    }
                }
            }
        }

        /// <summary>
        /// Lists the ids of notes whose data_emissao falls between the two bounds, both inclusive
        /// under BETWEEN. The bounds are sent as NVarChar strings, so SQL Server converts them to
        /// the column's type and they must be in a format the server parses. A null bound becomes
        /// an empty string. Each yielded NfSaida carries only nf_saida_id.
        /// </summary>
        public IEnumerable<NfSaida> GeraNumeroItem(string DataInicial, string DataFinal)
        {
            string Sql = " SELECT nf_saida_id FROM nf_saida (nolock) " +
                         "WHERE data_emissao BETWEEN " +
                         "@DataInicial AND  @DataFinal";
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = Sql;
                // The ?? "" guards only against null; an empty or badly formatted string still
                // reaches the server and is converted there.
                cmd.Parameters.Add("@DataInicial", SqlDbType.NVarChar).Value = DataInicial ?? "";
                cmd.Parameters.Add("@DataFinal", SqlDbType.NVarChar).Value = DataFinal ?? "";
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new NfSaida()
                        {
                            nf_saida_id = reader.GetInt32(0)
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Selects, and does not delete, the ids of notes with modelo '65' whose data_emissao lies
        /// between the two string bounds. Bounds behave as in GeraNumeroItem, with null turned into
        /// "".
        /// </summary>
        public IEnumerable<NfSaida> ExcluirItemNota65(string DataInicial, string DataFinal)
        {
            string Sql = " SELECT nf_saida_id FROM nf_saida (nolock) " +
                         "WHERE modelo = '65'  and data_emissao BETWEEN " +
                         "@DataInicial AND  @DataFinal";
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = Sql;
                cmd.Parameters.Add("@DataInicial", SqlDbType.NVarChar).Value = DataInicial ?? "";
                cmd.Parameters.Add("@DataFinal", SqlDbType.NVarChar).Value = DataFinal ?? "";
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new NfSaida()
                        {
                            nf_saida_id = reader.GetInt32(0)
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Returns up to 800 distinct products sold on the date given in DataInicial, in notes with
        /// status_nf_saida 'F'. Each product is ranked by its highest nf_saida_itens_id on that
        /// date, so a product last sold in item 9100 comes before one last sold in item 8700. Only
        /// produto_id is filled.
        /// </summary>
        public IEnumerable<NfSaidaItens> ListaUltimosProdutosVendidos(string DataInicial)
        {
            // The \r\n sequences in the text are only line breaks inside the SQL and do not change
            // the query. GROUP BY keeps one row per product, and TOP 800 applies after ORDER BY
            // maior_id DESC.
            string sWhere = " SELECT TOP 800\r\n                            ni.produto_id,\r\n                            MAX(ni.nf_saida_itens_id) AS maior_id\r\n                        FROM nf_saida_itens ni(NOLOCK)\r\n                            INNER JOIN nf_saida ns(NOLOCK) ON ni.nf_saida_id = ns.nf_saida_id\r\n                        WHERE ns.data_saida = @DataInicial\r\n                            AND ns.status_nf_saida = 'F'\r\n                        GROUP BY ni.produto_id\r\n                        ORDER BY maior_id DESC";
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sWhere;
                // The date is bound as NVarChar, so the server converts the string for the
                // comparison with data_saida, and a null becomes "".
                cmd.Parameters.Add("@DataInicial", SqlDbType.NVarChar).Value = DataInicial ?? "";
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new NfSaidaItens()
                        {
                            produto_id = reader.GetInt32(0)
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Lists the item ids of one note. IdSaida is an int, so its ToString() puts only digits,
        /// and a minus sign for negatives, into the SQL text. There is no ORDER BY, and each
        /// yielded model carries only nf_saida_itens_id, ready to receive a number and be passed to
        /// AtualizaNumeroItens.
        /// </summary>
        public IEnumerable<NfSaidaItens> GeraNumeroItemItens(int IdSaida )
        {
            string Sql = " SELECT nf_saida_itens_id FROM nf_saida_itens " +
                         "WHERE nf_saida_id = " + IdSaida.ToString()  ;
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = Sql;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new NfSaidaItens()
                        {
                            nf_saida_itens_id = reader.GetInt32(0)
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Writes only numero_item for the item id held in the model, leaving every other column as
        /// stored. Calling it for each id from GeraNumeroItemItens with a counter renumbers a
        /// note's items one at a time.
        /// </summary>
        public void AtualizaNumeroItens(NfSaidaItens model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE nf_saida_itens " +
                                      " SET " +
                                      "  numero_item =  @numero_item " +
                                      "    " +
                                      "    WHERE nf_saida_itens_id = @nf_saida_itens_id";
                    cmd.Parameters.Add("@numero_item", SqlDbType.Int).Value = model.numero_item;
                    cmd.Parameters.Add("@nf_saida_itens_id", SqlDbType.Int).Value = model.nf_saida_itens_id;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Lists CFOP codes that have no plano_conta_contabil_id in their cfop row and were used in
        /// the period by one company's notes. It covers entry notes with status_nf_entrada 'F' and
        /// exit notes with status_sefaz 100, 101 or 102 and operation type 'S', each restricted to
        /// fixed lists of models and operation natures. UNION removes duplicates across both
        /// halves, so each code appears once; an empty result means every code used has an account.
        /// </summary>
        public IEnumerable<NfSaidaItens> ValidaContaContabil(string IdEmpresa, string DataInicial, string DataFinal)
        {
            string cSql = " SELECT i.cfop " +
                          "FROM nf_entrada E (NOLOCK) " +
                          "   INNER JOIN nf_entrada_itens I (NOLOCK)ON(I.nf_entrada_id = E.nf_entrada_id) " +
                          "    INNER JOIN cfop C(NOLOCK) ON(C.cfop = I.cfop) " +
                          " WHERE C.plano_conta_contabil_id IS NULL " +
                          "    AND E.status_nf_entrada = 'F' " +
                          "    AND E.empresaid = @IdEmpresa " +
                          "    AND E.data_entrada BETWEEN @DataInicial " +
                          "    AND @DataFinal " +
                          "    AND E.modelo NOT IN('65', '6', '28', '29') " +
                          "    AND E.natureza_operacao_id in (1 , 2, 5, 11, 13, 14, 16, 24, 26, 27, 34) " +

                          "  UNION " +

                          " SELECT i.cfop " +
                          " FROM nf_saida S (NOLOCK) " +
                          "  INNER JOIN nf_saida_itens I(NOLOCK) ON(I.nf_saida_id = S.nf_saida_id) " +
                          "  INNER JOIN cfop C(NOLOCK) ON(C.cfop = I.cfop) " +
                          "  INNER JOIN natureza_operacao N(NOLOCK) ON(N.natureza_operacao_id = S.natureza_operacao_id) " +
                          "WHERE C.plano_conta_contabil_id IS NULL " +
                          "  AND S.empresa_id = @IdEmpresa " +
                          "  AND S.data_emissao BETWEEN " +
                          "   @DataInicial AND @DataFinal " +
                          "   AND s.modelo in ('01', '1B', '04', '55', '65') " +
                          "   AND S.natureza_operacao_id  in (1 , 2 , 5 , 11 ,  13 , 14 , 16 , 24 , 26 , 27 , 34) " +
                          "   AND S.status_sefaz in (100 , 101 , 102 ) " +
                          "      AND N.tipo = 'S' " +
                          "GROUP BY " +
                          " i.cfop ";
          
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cSql;
                // IdEmpresa arrives as a string but is bound as Int, and the conversion happens at
                // execution, so a non-numeric value fails at the first MoveNext.
                // Convert.ToDateTime parses the dates with the current culture, so the same
                // day/month string can mean different days under day-first and month-first
                // settings.
                cmd.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value =  IdEmpresa;
                cmd.Parameters.Add("@DataInicial", SqlDbType.DateTime).Value = Convert.ToDateTime(DataInicial);
                cmd.Parameters.Add("@DataFinal", SqlDbType.DateTime).Value = Convert.ToDateTime(DataFinal);

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new NfSaidaItens()
                        {
                            cfop = reader.GetString(0)
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Finds unit ids used by the company's exit items in the period that have no row in
        /// unidade_medida. It applies the same model, nature, status and operation-type filters as
        /// the exit half of ValidaContaContabil. GROUP BY returns each such id once, and an empty
        /// result means every unit used by those items exists.
        /// </summary>
        public IEnumerable<NfSaidaItens> ValidaUnidadeMedidaSaida(string IdEmpresa, string DataInicial, string DataFinal)
        {
            string cSql = " SELECT I.unidademedida_id " +
                          "    FROM nf_saida S (NOLOCK) " +
                          "  INNER JOIN nf_saida_itens I(NOLOCK) ON(I.nf_saida_id = S.nf_saida_id) " +
                          "  INNER JOIN natureza_operacao N(NOLOCK) ON(N.natureza_operacao_id = S.natureza_operacao_id) " +
                          "WHERE S.empresa_id = @IdEmpresa " +
                          "  AND S.data_emissao BETWEEN " +
                          "   @DataInicial AND @DataFinal " +
                          "   AND s.modelo in ('01', '1B', '04', '55', '65') " +
                          "   AND S.natureza_operacao_id  in (1 , 2 , 5 , 11 ,  13 , 14 , 16 , 24 , 26 , 27 , 34) " +
                          "   AND S.status_sefaz in (100 , 101 , 102 ) " +
                          "      AND N.tipo = 'S' " +
                          " AND I.unidademedida_id  not IN (SELECT unidade_medida_id FROM unidade_medida (NOLOCK))" +
                          "GROUP BY " +
                          " I.unidademedida_id ";

            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cSql;
                // The string company id and the two date strings are converted exactly as in
                // ValidaContaContabil: the id at execution, and the dates by Convert.ToDateTime
                // under the current culture.
                cmd.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = IdEmpresa;
                cmd.Parameters.Add("@DataInicial", SqlDbType.DateTime).Value = Convert.ToDateTime(DataInicial);
                cmd.Parameters.Add("@DataFinal", SqlDbType.DateTime).Value = Convert.ToDateTime(DataFinal);

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new NfSaidaItens()
                        {
                            unidademedida_id = reader.GetInt32(0)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites the discount together with the ICMS, PIS and COFINS amounts and bases in one
        /// statement, so the caller must recompute all eight fields before calling. Unlike
        /// AtualizazRateioPromocaoCombo, valor_desconto is replaced, not added to. valor_pis and
        /// valor_cofins are stored as given here, without the rounding applied by InserirRegistro
        /// and AtualizarRegistro.
        /// </summary>
        public void AtualizarDesconto(NfSaidaItens model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Writing the discount and the dependent bases and values in a single UPDATE
                    // means they change together or not at all, even when no transaction is
                    // supplied.
                    cmd.CommandText = " UPDATE nf_saida_itens " +
                                      " SET " +
                                      "  valor_desconto =  @valor_desconto , " +
                                      "  valor_pis =  @valor_pis , " +
                                      "  base_pis =  @base_pis, " +
                                      "  valor_cofins =  @valor_cofins, " +
                                      "  base_cofins =  @base_cofins , " +
                                      "  valor_icms =  @valor_icms, " +
                                      "  base_calc_icms =  @base_calc_icms , " +
                                      "    percentual_desconto =  @percentual_desconto " +
                                      "    " +
                                      "    WHERE nf_saida_itens_id = @nf_saida_itens_id";
                    cmd.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value =  model.valor_desconto;
                    cmd.Parameters.Add("@percentual_desconto", SqlDbType.Decimal).Value = model.percentual_desconto;
                    cmd.Parameters.Add("@valor_icms", SqlDbType.Decimal).Value = model.valor_icms;
                    cmd.Parameters.Add("@base_calc_icms", SqlDbType.Decimal).Value = model.base_calc_icms;
                    cmd.Parameters.Add("@valor_pis", SqlDbType.Decimal).Value = model.valor_pis;
                    cmd.Parameters.Add("@base_pis", SqlDbType.Decimal).Value = model.base_pis;
                    cmd.Parameters.Add("@valor_cofins", SqlDbType.Decimal).Value = model.valor_cofins;
                    cmd.Parameters.Add("@base_cofins", SqlDbType.Decimal).Value = model.base_cofins;
                    cmd.Parameters.Add("@nf_saida_itens_id", SqlDbType.Int).Value = model.nf_saida_itens_id;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Replaces the freight amount and percentage of one item. No tax base or total is
        /// recomputed here, so any value that depends on freight has to be updated by the caller
        /// through another method.
        /// </summary>
        public void AtualizarFrete(NfSaidaItens model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE nf_saida_itens " +
                                      " SET " +
                                      "  valor_frete =  @valor_frete , " +
                                      "    percentual_frete =  @percentual_frete " +
                                      "    " +
                                      "    WHERE nf_saida_itens_id = @nf_saida_itens_id";
                    cmd.Parameters.Add("@valor_frete", SqlDbType.Decimal).Value = model.valor_frete;
                    cmd.Parameters.Add("@percentual_frete", SqlDbType.Decimal).Value = model.percentual_frete;
                    cmd.Parameters.Add("@nf_saida_itens_id", SqlDbType.Int).Value = model.nf_saida_itens_id;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Replaces custo_final of one item by id. The insert stores the same column, and
        /// GeraNota55 groups by it, so changing it can split or merge aggregated lines.
        /// </summary>
        public void AtualizarCustoFinal(NfSaidaItens model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE nf_saida_itens " +
                                      " SET " +
                                      "  custo_final =  @custo_final " +
                                      "    " +
                                      "    WHERE nf_saida_itens_id = @nf_saida_itens_id";
                    cmd.Parameters.Add("@custo_final", SqlDbType.Decimal).Value = model.custo_final;
                    cmd.Parameters.Add("@nf_saida_itens_id", SqlDbType.Int).Value = model.nf_saida_itens_id;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Replaces the expense amount and percentage of one item. Like AtualizarFrete, it leaves
        /// totals and tax fields as stored.
        /// </summary>
        public void AtualizarDespesas(NfSaidaItens model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE nf_saida_itens " +
                                      " SET " +

                                      "  valor_despesas =  @valor_despesas , " +
                                      "    percentual_despesas  =  @percentual_despesas " +
                                      "    " +
                                      "    WHERE nf_saida_itens_id = @nf_saida_itens_id";
                    cmd.Parameters.Add("@valor_despesas", SqlDbType.Decimal).Value = model.valor_despesas;
                    cmd.Parameters.Add("@percentual_despesas", SqlDbType.Decimal).Value = model.percentual_despesas;
                    cmd.Parameters.Add("@nf_saida_itens_id", SqlDbType.Int).Value = model.nf_saida_itens_id;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                }
                
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs caller-built SQL and expects ten columns in this order: product id, EAN, name,
        /// quantity, price, total, discount, group name, section name and unit abbreviation. Every
        /// column has a null fallback (0 or ""), so sparse report rows still load.
        /// </summary>
        public IEnumerable<NfSaidaItens> ListaItensMercaFacilPDV(string Sql)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = Sql;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new NfSaidaItens()
                        {
                            produto_id =  !reader.IsDBNull(0) ? reader.GetInt32(0) : 0, 
                            EAN = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            NomeProduto = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            quantidade = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            preco_venda = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            valor_total = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            valor_desconto = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            nome_grupo = !reader.IsDBNull(7) ? reader.GetString(7) : "",
                            nome_secao = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                            sigla = !reader.IsDBNull(9) ? reader.GetString(9) : ""
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Runs caller-built SQL and maps seven columns: product id, name, NCM, note number,
        /// series, unit abbreviation and total value. Each has a 0 or "" fallback, and numero_nota
        /// and serie are filled on the item model even though they describe the note.
        /// </summary>
        public IEnumerable<NfSaidaItens> RelVendasProdutosAliquotaZeroTributado(string Sql)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = Sql;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new NfSaidaItens()
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            NomeProduto = !reader.IsDBNull(1) ? reader.GetString(1) : "" ,
                            Ncm = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            numero_nota = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0 ,
                            serie = !reader.IsDBNull(4) ? reader.GetString(4) : "",
                            sigla = !reader.IsDBNull(5) ? reader.GetString(5) : "",
                            valor_total = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0 

                        };
                    }
                }
            }
        }
        /// <summary>
        /// Runs caller-built SQL and keeps only the first column as produto_id, with NULL becoming
        /// 0; any further columns in the result are ignored.
        /// </summary>
        public IEnumerable<NfSaidaItens> ListarProdutosSemCBENEF(string Sql)
        {
            
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = Sql;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new NfSaidaItens()
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Returns the account link for a fixed set of eight CFOP codes. A code without an account
        /// comes back with plano_conta_contabil_id 0, and a code absent from the cfop table is not
        /// returned at all. Callers can therefore check both the zero ids and whether fewer than
        /// eight rows arrived. The query has no NOLOCK hint, unlike most reads here.
        /// </summary>
        public IEnumerable<Cfop> ValidaCfopContaContabil() 
        {
            // The code list is fixed in the SQL text, so checking other CFOPs means editing this
            // string.
            string cSql = " SELECT plano_conta_contabil_id , cfop" +
                          " FROM cfop " +
                          "WHERE cfop IN ('1102' , '1202' , '2102' , '5102' , '5202' , '6202' , '5405' , '5403') ";
            
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cSql;
                

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new Cfop()
                        {
                            plano_conta_contabil_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            cfop = reader.GetString(1)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Sets gerou_nota of one item to the given string; this is the only method here that
        /// changes the flag after insert, since AtualizarRegistro leaves it out. A null GerouNota
        /// is treated as an unsupplied parameter and the update fails.
        /// </summary>
        public void AtualizaGeraNota(int IdNfSaidaItens, string GerouNota, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The affected-row count is ignored, so an unknown item id changes nothing and
                    // raises no error.
                    cmd.CommandText = " UPDATE nf_saida_itens " +
                                      " SET " +
                                      "  gerou_nota  = @gerou_nota " +
                                      "    " +
                                      "    WHERE nf_saida_itens_id = @nf_saida_itens_id";
                    cmd.Parameters.Add("@nf_saida_itens_id", SqlDbType.Int).Value = IdNfSaidaItens;
                    cmd.Parameters.Add("@gerou_nota", SqlDbType.NVarChar).Value = GerouNota;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }


        #endregion
    }
}
