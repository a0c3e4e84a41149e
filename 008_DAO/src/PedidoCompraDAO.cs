using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;


namespace DAO
{

    /// <summary>
    /// Holds no per-call state beyond the connection, so one instance can serve many calls as long
    /// as they run one at a time on that connection.
    /// </summary>
    public class PedidoCompraDAO
    {
        /// <summary>
        /// Owned by the caller, which must open it before any method other than getDataTable runs a
        /// command; every SqlCommand here is created from it.
        /// </summary>
        private SqlConnection _connection;

        private string sSqlPadrao = " SELECT " +
                                    "  NE.pedido_compra_id, " +
                                    "  NE.numero_pedido_compra, " +
                                    "  NE.data_previsao_entrega, " +
                                    "  NE.fornecedor_id, " +
                                    "  P.nome_pessoa, " +
                                    "  NE.empresaid, " +
                                    "  E.nome_empresa, " +
                                    "  NE.natureza_operacao_id, " +
                                    "  NE.data_emissao, " +
                                    "  NE.condicao_pagamento_id, " +
                                    "  NE.qte_parcelas, " +
                                    "  NE.valor_produtos, " +
                                    "  NE.valor_frete, " +
                                    "  NE.valor_ipi, " +
                                    "  NE.valor_despesas, " +
                                    "  NE.valor_seguro, " +
                                    "  NE.valor_desconto, " +
                                    "  NE.valor_icms, " +
                                    "  NE.valor_icms_st, " +
                                    "  NE.valor_iss, " +
                                    "  NE.valor_pis, " +
                                    "  NE.valor_cofins, " +
                                    "  NE.valor_inss, " +
                                    "  NE.valor_bonificacao, " +
                                    "  NE.valor_despesa_financeira, " +
                                    "  NE.valor_diferenca, " +
                                    "  NE.valor_pedido_compra, " +
                                    "  NE.base_icms, " +
                                    "  NE.base_icms_st, " +
                                    "  NE.base_pis, " +
                                    "  NE.base_cofins, " +
                                    "  NE.substituicao_tributacao_nao_incluso_nf, " +
                                    "  NE.frete_naoincluso_nf, " +
                                    "  NE.despesa_naoincluso_nf, " +
                                    "  NE.seguro_naoincluso_nf, " +
                                    "  NE.desconto_naoincluso_nf, " +
                                    "  NE.ipi_naoincluso_baseicms, " +
                                    "  NE.frete_naoincluso_baseicms, " +
                                    "  NE.despesa_naoincluso_baseicms, " +
                                    "  NE.observacao, " +
                                    "  NE.status_pedido_compra, " +
                                    "  NE.data_cadastro, " +
                                    "  NE.hora_cadastro, " +
                                    "  NE.usuario_cadastro_id, " +
                                    "  NE.data_ultima_alteracao, " +
                                    "  NE.hora_ultima_alteracao, " +
                                    "  NE.usuario_alteracao_id, " +
                                    "   C.estado , " +
                                    "  NE.valor_frete_digitado, " +
                                    "  NE.valor_despesas_digitado, " +
                                    "  NE.valor_seguro_digitado, " +
                                    "  NE.valor_desconto_digitado , " +
                                    "  PD.cpfcnpj , " +
                                    "  NE.representante_id , " +
                                    "  NE.forma_pagamento_id , " +
                                    "  NE.data_entrega  " +            
                                    "  FROM pedido_compra " +
                                    "  NE (NOLOCk)  " +
                                    "  INNER JOIN pessoa P (NOLOCk) " +
                                    "  ON (P.pessoa_id = NE.fornecedor_id)  " +
                                    "  INNER JOIN empresa E (nolock) ON (E.empresa_id = NE.empresaid)   " +
                                    "  INNER JOIN pessoa_endereco PE " +
                                    "  (NOLOCk) ON (PE.pessoa_id = P.pessoa_id)  " +
                                    "  INNER JOIN cidade C (NOLOCk) ON (C.cod_cidade = PE.codibge)" +
                                    " INNER JOIN pessoa_documento PD (NOLOCk) " +
                                    " ON (PD.pessoa_id = NE.fornecedor_id) ";


        /// <summary>
        /// Stores the reference without checking it; a null connection fails only at the first
        /// CreateCommand call.
        /// </summary>
        public PedidoCompraDAO(SqlConnection connection)
        {
            _connection = connection;
        }


        /// <summary>
        /// Inserts one order and writes the generated key back into model.IdPedidoCompra, returning
        /// the same instance. data_entrega and the creation date and time columns are not in the
        /// column list, so the database supplies their default or NULL. Pass tran to make the
        /// insert part of a larger unit, for example together with the order's items.
        /// </summary>
        public PedidoCompra InserirRegistro(PedidoCompra model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // SET @id = SCOPE_IDENTITY() runs in the same batch, so it returns the
                    // identity created by this INSERT and not one created by a trigger in another
                    // scope.
                    command.CommandText = " INSERT INTO pedido_compra (empresaid , " +
                    "  natureza_operacao_id , " +
                    "  data_emissao , " +
                    "  data_previsao_entrega , " +
                    "  fornecedor_id , " +
                    "  condicao_pagamento_id , " +
                    "  qte_parcelas , " +
                    "  numero_pedido_compra , " +
                    "  valor_produtos , " +
                    "  valor_frete , " +
                    "  valor_ipi , " +
                    "  valor_despesas , " +
                    "  valor_seguro , " +
                    "  valor_desconto , " +
                    "  valor_icms , " +
                    "  valor_icms_st , " +
                    "  valor_iss , " +
                    "  valor_pis , " +
                    "  valor_cofins , " +
                    "  valor_inss , " +
                    "  valor_bonificacao , " +
                    "  valor_despesa_financeira , " +
                    "  valor_diferenca , " +
                    "  valor_pedido_compra , " +
                    "  base_icms , " +
                    "  base_icms_st , " +
                    "  base_pis , " +
                    "  base_cofins , " +
                    "  substituicao_tributacao_nao_incluso_nf , " +
                    "  frete_naoincluso_nf , " +
                    "  despesa_naoincluso_nf , " +
                    "  seguro_naoincluso_nf , " +
                    "  desconto_naoincluso_nf , " +
                    "  ipi_naoincluso_baseicms , " +
                    "  frete_naoincluso_baseicms , " +
                    "  despesa_naoincluso_baseicms , " +
                    "  observacao , " +
                    "  status_pedido_compra , " +
                    "  usuario_cadastro_id, " +
                    "  valor_frete_digitado , " +
                    "  valor_despesas_digitado, " +
                    "  valor_seguro_digitado , " +                    
                    "  representante_id , " +
                    "  forma_pagamento_id , " +
                    "  valor_desconto_digitado) " +
                    " VALUES (@empresaid , " +
                    "  @natureza_operacao_id , " +
                    "  @data_emissao , " +
                    "  @data_previsao_entrega , " +
                    "  @fornecedor_id , " +
                    "  @condicao_pagamento_id , " +
                    "  @qte_parcelas , " +
                    "  @numero_pedido_compra , " +
                    "  @valor_produtos , " +
                    "  @valor_frete , " +
                    "  @valor_ipi , " +
                    "  @valor_despesas , " +
                    "  @valor_seguro , " +
                    "  @valor_desconto , " +
                    "  @valor_icms , " +
                    "  @valor_icms_st , " +
                    "  @valor_iss , " +
                    "  @valor_pis , " +
                    "  @valor_cofins , " +
                    "  @valor_inss , " +
                    "  @valor_bonificacao , " +
                    "  @valor_despesa_financeira , " +
                    "  @valor_diferenca , " +
                    "  @valor_pedido_compra , " +
                    "  @base_icms , " +
                    "  @base_icms_st , " +
                    "  @base_pis , " +
                    "  @base_cofins , " +
                    "  @substituicao_tributacao_nao_incluso_nf , " +
                    "  @frete_naoincluso_nf , " +
                    "  @despesa_naoincluso_nf , " +
                    "  @seguro_naoincluso_nf , " +
                    "  @desconto_naoincluso_nf , " +
                    "  @ipi_naoincluso_baseicms , " +
                    "  @frete_naoincluso_baseicms , " +
                    "  @despesa_naoincluso_baseicms , " +
                    "  @observacao , " +
                    "  @status_pedido_compra , " +
                    "  @usuario_cadastro_id, " +
                    "  @valor_frete_digitado , " +
                    "  @valor_despesas_digitado, " +
                    "  @valor_seguro_digitado , " +
                    "  @representante_id , " +
                    "  @forma_pagamento_id , " +
                    "  @valor_desconto_digitado) " +
                    " SET @id = SCOPE_IDENTITY()";


                    // Parameters are matched by name, not position, so the order of these Add
                    // calls need not follow the column list in the text.
                    command.Parameters.Add("@valor_frete_digitado", SqlDbType.Decimal).Value = model.ValorFreteDigitado;
                    command.Parameters.Add("@valor_despesas_digitado", SqlDbType.Decimal).Value = model.ValorDespesasDigitado;
                    command.Parameters.Add("@valor_seguro_digitado", SqlDbType.Decimal).Value = model.ValorSeguroDigitado;
                    command.Parameters.Add("@valor_desconto_digitado", SqlDbType.Decimal).Value = model.ValorDescontoDigitado;


                    command.Parameters.Add("@empresaid", SqlDbType.NVarChar).Value = model.IdEmpresa;
                    command.Parameters.Add("@natureza_operacao_id", SqlDbType.NVarChar).Value = model.IdNaturezaOperacao;
                    // A null date is sent as DBNull.Value because a SqlParameter whose Value is
                    // null is treated as not supplied, and the command would fail.
                    if (model.DataEmissao != null)
                    {
                        command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = model.DataEmissao;
                    }
                    else
                    {
                        command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    if (model.DataPrevisaoEntrega != null)
                    {
                        command.Parameters.Add("@data_previsao_entrega", SqlDbType.DateTime).Value = model.DataPrevisaoEntrega;
                    }
                    else
                    {
                        command.Parameters.Add("@data_previsao_entrega", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    // Numeric values go straight into typed parameters. Decimals have no explicit
                    // precision or scale, so SqlClient derives them from each value, e.g. 1250.75
                    // is sent with scale 2.
                    command.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = model.IdFornecedor;
                    command.Parameters.Add("@condicao_pagamento_id", SqlDbType.Int).Value = model.IdCondicaoPagamento;
                    command.Parameters.Add("@qte_parcelas", SqlDbType.Int).Value = model.QuantidadeParcelas;
                    command.Parameters.Add("@numero_pedido_compra", SqlDbType.Int).Value = model.NumeroPedidoCompra;
                    command.Parameters.Add("@valor_produtos", SqlDbType.Decimal).Value = model.ValorProdutos;
                    command.Parameters.Add("@valor_frete", SqlDbType.Decimal).Value = model.ValorFrete;
                    command.Parameters.Add("@valor_ipi", SqlDbType.Decimal).Value = model.ValorIpi;
                    command.Parameters.Add("@valor_despesas", SqlDbType.Decimal).Value = model.ValorDespesas;
                    command.Parameters.Add("@valor_seguro", SqlDbType.Decimal).Value = model.ValorSeguro;
                    command.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.ValorDesconto;
                    command.Parameters.Add("@valor_icms", SqlDbType.Decimal).Value = model.ValorIcms;
                    command.Parameters.Add("@valor_icms_st", SqlDbType.Decimal).Value = model.ValorIcmsSt;
                    command.Parameters.Add("@valor_iss", SqlDbType.Decimal).Value = model.ValorIss;
                    command.Parameters.Add("@valor_pis", SqlDbType.Decimal).Value = model.ValorPis;
                    command.Parameters.Add("@valor_cofins", SqlDbType.Decimal).Value = model.ValorCofins;
                    command.Parameters.Add("@valor_inss", SqlDbType.Decimal).Value = model.ValorInss;
                    command.Parameters.Add("@valor_bonificacao", SqlDbType.Decimal).Value = model.ValorBonificacao;
                    command.Parameters.Add("@valor_despesa_financeira", SqlDbType.Decimal).Value = model.ValorDespesaFinanceira;
                    command.Parameters.Add("@valor_diferenca", SqlDbType.Decimal).Value = model.ValorDiferenca;
                    command.Parameters.Add("@valor_pedido_compra", SqlDbType.Decimal).Value = model.ValorPedidoCompra;
                    command.Parameters.Add("@base_icms", SqlDbType.Decimal).Value = model.BaseIcms;
                    command.Parameters.Add("@base_icms_st", SqlDbType.Decimal).Value = model.BaseIcmsSt;
                    command.Parameters.Add("@base_pis", SqlDbType.Decimal).Value = model.BasePis;
                    command.Parameters.Add("@base_cofins", SqlDbType.Decimal).Value = model.BaseCofins;
                    // These string properties have no DBNull substitution as the dates do, so each
                    // must be non-null or SqlClient reports the parameter as missing.
                    command.Parameters.Add("@substituicao_tributacao_nao_incluso_nf", SqlDbType.NVarChar).Value = model.SubstituicaoTributacaoNaoIncluso;
                    command.Parameters.Add("@frete_naoincluso_nf", SqlDbType.NVarChar).Value = model.FreteNaoIncluso;
                    command.Parameters.Add("@despesa_naoincluso_nf", SqlDbType.NVarChar).Value = model.DespesaNaoIncluso;
                    command.Parameters.Add("@seguro_naoincluso_nf", SqlDbType.NVarChar).Value = model.SeguroNaoIncluso;
                    command.Parameters.Add("@desconto_naoincluso_nf", SqlDbType.NVarChar).Value = model.DescontoNaoIncluso;
                    command.Parameters.Add("@ipi_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.IpiNaoInclusoBaseIcms;
                    command.Parameters.Add("@frete_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.FreteNaoInclusoBaseIcms;
                    command.Parameters.Add("@despesa_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.DespesaNaoInclusoBaseIcms;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.Observacao;
                    command.Parameters.Add("@status_pedido_compra", SqlDbType.NVarChar).Value = model.StatusPedidoCompra;
                    command.Parameters.Add("@representante_id", SqlDbType.Int).Value = model.IdRepresentante;
                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.IdFormaPagamento;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.IdUsuarioCadastro;
                    // The initial 0 only makes the parameter type Int; the Output direction makes
                    // ExecuteNonQuery overwrite it with the new key, e.g. 0 becomes 347 when the
                    // identity reaches 347.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;


                    // Without tran the command runs on its own. If the connection has an open
                    // local transaction, SqlClient requires the command to be enlisted and throws
                    // InvalidOperationException.
                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                    // Read only after ExecuteNonQuery returns, because output parameter values are
                    // filled in when the batch finishes.
                    model.IdPedidoCompra = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return model;

        }


        /// <summary>
        /// Writes one cfop value onto an nf_entrada_itens row, a table other than pedido_compra. It
        /// takes no transaction, so it cannot join one and fails while the connection has an open
        /// local transaction. An id that matches no row changes nothing and raises no error.
        /// </summary>
        public void atualizaCfop(int IdNfEntradaItens, string Valor)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    string sSql = "UPDATE nf_entrada_itens " +
                    "SET cfop = @cfop " +
                    "  where nf_entrada_itens_id = @nf_entrada_itens_id";

                    command.CommandText = sSql;

                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = Valor;
                    command.Parameters.Add("@nf_entrada_itens_id", SqlDbType.Int).Value = IdNfEntradaItens;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Overwrites every listed column of the row whose pedido_compra_id equals
        /// model.IdPedidoCompra. The model must therefore be fully populated, typically by
        /// LocalizarRegistro, or the defaults of unset properties replace stored values.
        /// data_cadastro, hora_cadastro and usuario_cadastro_id are not in the SET list, so
        /// creation data survives. An id that matches nothing updates zero rows silently.
        /// </summary>
        public void AtualizarRegistro(PedidoCompra model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // Unlike the insert, this statement writes data_entrega and the last-change
                    // date, time and user columns as well.
                    command.CommandText = " UPDATE pedido_compra " +
                                          " SET empresaid = @empresaid , " +
                                          "  natureza_operacao_id = @natureza_operacao_id , " +
                                          "  data_emissao = @data_emissao , " +
                                          "  data_previsao_entrega = @data_previsao_entrega , " +
                                          "  data_entrega = @data_entrega , " +
                                          "  fornecedor_id = @fornecedor_id , " +
                                          "  condicao_pagamento_id = @condicao_pagamento_id , " +
                                          "  qte_parcelas = @qte_parcelas , " +
                                          "  numero_pedido_compra = @numero_pedido_compra , " +
                                          "  valor_produtos = @valor_produtos , " +
                                          "  valor_frete = @valor_frete , " +
                                          "  valor_ipi = @valor_ipi , " +
                                          "  valor_despesas = @valor_despesas , " +
                                          "  valor_seguro = @valor_seguro , " +
                                          "  valor_desconto = @valor_desconto , " +
                                          "  valor_icms = @valor_icms , " +
                                          "  valor_icms_st = @valor_icms_st , " +
                                          "  valor_iss = @valor_iss , " +
                                          "  valor_pis = @valor_pis , " +
                                          "  valor_cofins = @valor_cofins , " +
                                          "  valor_inss = @valor_inss , " +
                                          "  valor_bonificacao = @valor_bonificacao , " +
                                          "  valor_despesa_financeira = @valor_despesa_financeira , " +
                                          "  valor_diferenca = @valor_diferenca , " +
                                          "  valor_pedido_compra = @valor_pedido_compra , " +
                                          "  base_icms = @base_icms , " +
                                          "  base_icms_st = @base_icms_st , " +
                                          "  base_pis = @base_pis , " +
                                          "  base_cofins = @base_cofins , " +
                                          "  substituicao_tributacao_nao_incluso_nf = @substituicao_tributacao_nao_incluso_nf , " +
                                          "  frete_naoincluso_nf = @frete_naoincluso_nf , " +
                                          "  despesa_naoincluso_nf = @despesa_naoincluso_nf , " +
                                          "  seguro_naoincluso_nf = @seguro_naoincluso_nf , " +
                                          "  desconto_naoincluso_nf = @desconto_naoincluso_nf , " +
                                          "  ipi_naoincluso_baseicms = @ipi_naoincluso_baseicms , " +
                                          "  frete_naoincluso_baseicms = @frete_naoincluso_baseicms , " +
                                          "  despesa_naoincluso_baseicms = @despesa_naoincluso_baseicms , " +
                                          "  observacao = @observacao , " +
                                          "  status_pedido_compra = @status_pedido_compra , " +
                                          "  valor_frete_digitado = @valor_frete_digitado , " +
                                          "  valor_despesas_digitado = @valor_despesas_digitado , " +
                                          "  valor_seguro_digitado = @valor_seguro_digitado , " +
                                          "  valor_desconto_digitado = @valor_desconto_digitado , " +
                                          "  representante_id = @representante_id , " +
                                          "  forma_pagamento_id = @forma_pagamento_id , " +
                                          "  data_ultima_alteracao = @DataUltimaAlteracao , " +
                                          "  hora_ultima_alteracao = @HoraUltimaAlteracao , " +
                                          "  usuario_alteracao_id = @UsuarioAlteracaoId " +
                                          "    WHERE pedido_compra_id = @pedido_compra_id";
                    
                    command.Parameters.Add("@representante_id", SqlDbType.Int).Value = model.IdRepresentante;
                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.IdFormaPagamento;
                    command.Parameters.Add("@valor_frete_digitado", SqlDbType.Decimal).Value = model.ValorFreteDigitado;
                    command.Parameters.Add("@valor_despesas_digitado", SqlDbType.Decimal).Value = model.ValorDespesasDigitado;
                    command.Parameters.Add("@valor_seguro_digitado", SqlDbType.Decimal).Value = model.ValorSeguroDigitado;
                    command.Parameters.Add("@valor_desconto_digitado", SqlDbType.Decimal).Value = model.ValorDescontoDigitado;


                    command.Parameters.Add("@empresaid", SqlDbType.NVarChar).Value = model.IdEmpresa;
                    command.Parameters.Add("@natureza_operacao_id", SqlDbType.NVarChar).Value = model.IdNaturezaOperacao;
                    // Same null-to-DBNull rule as in InserirRegistro, applied here to three dates,
                    // so a null DataEntrega clears the stored delivery date.
                    if (model.DataEmissao != null)
                    {
                        command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = model.DataEmissao;
                    }
                    else
                    {
                        command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    if (model.DataPrevisaoEntrega != null)
                    {
                        command.Parameters.Add("@data_previsao_entrega", SqlDbType.DateTime).Value = model.DataPrevisaoEntrega;
                    }
                    else
                    {
                        command.Parameters.Add("@data_previsao_entrega", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    if (model.DataEntrega != null)
                    {
                        command.Parameters.Add("@data_entrega", SqlDbType.DateTime).Value = model.DataEntrega;
                    }
                    else
                    {
                        command.Parameters.Add("@data_entrega", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    command.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = model.IdFornecedor;
                    command.Parameters.Add("@condicao_pagamento_id", SqlDbType.Int).Value = model.IdCondicaoPagamento;
                    command.Parameters.Add("@qte_parcelas", SqlDbType.Int).Value = model.QuantidadeParcelas;
                    command.Parameters.Add("@numero_pedido_compra", SqlDbType.Int).Value = model.NumeroPedidoCompra;
                    command.Parameters.Add("@valor_produtos", SqlDbType.Decimal).Value = model.ValorProdutos;
                    command.Parameters.Add("@valor_frete", SqlDbType.Decimal).Value = model.ValorFrete;
                    command.Parameters.Add("@valor_ipi", SqlDbType.Decimal).Value = model.ValorIpi;
                    command.Parameters.Add("@valor_despesas", SqlDbType.Decimal).Value = model.ValorDespesas;
                    command.Parameters.Add("@valor_seguro", SqlDbType.Decimal).Value = model.ValorSeguro;
                    command.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.ValorDesconto;
                    command.Parameters.Add("@valor_icms", SqlDbType.Decimal).Value = model.ValorIcms;
                    command.Parameters.Add("@valor_icms_st", SqlDbType.Decimal).Value = model.ValorIcmsSt;
                    command.Parameters.Add("@valor_iss", SqlDbType.Decimal).Value = model.ValorIss;
                    command.Parameters.Add("@valor_pis", SqlDbType.Decimal).Value = model.ValorPis;
                    command.Parameters.Add("@valor_cofins", SqlDbType.Decimal).Value = model.ValorCofins;
                    command.Parameters.Add("@valor_inss", SqlDbType.Decimal).Value = model.ValorInss;
                    command.Parameters.Add("@valor_bonificacao", SqlDbType.Decimal).Value = model.ValorBonificacao;
                    command.Parameters.Add("@valor_despesa_financeira", SqlDbType.Decimal).Value = model.ValorDespesaFinanceira;
                    command.Parameters.Add("@valor_diferenca", SqlDbType.Decimal).Value = model.ValorDiferenca;
                    command.Parameters.Add("@valor_pedido_compra", SqlDbType.Decimal).Value = model.ValorPedidoCompra;
                    command.Parameters.Add("@base_icms", SqlDbType.Decimal).Value = model.BaseIcms;
                    command.Parameters.Add("@base_icms_st", SqlDbType.Decimal).Value = model.BaseIcmsSt;
                    command.Parameters.Add("@base_pis", SqlDbType.Decimal).Value = model.BasePis;
                    command.Parameters.Add("@base_cofins", SqlDbType.Decimal).Value = model.BaseCofins;
                    command.Parameters.Add("@substituicao_tributacao_nao_incluso_nf", SqlDbType.NVarChar).Value = model.SubstituicaoTributacaoNaoIncluso;
                    command.Parameters.Add("@frete_naoincluso_nf", SqlDbType.NVarChar).Value = model.FreteNaoIncluso;
                    command.Parameters.Add("@despesa_naoincluso_nf", SqlDbType.NVarChar).Value = model.DespesaNaoIncluso;
                    command.Parameters.Add("@seguro_naoincluso_nf", SqlDbType.NVarChar).Value = model.SeguroNaoIncluso;
                    command.Parameters.Add("@desconto_naoincluso_nf", SqlDbType.NVarChar).Value = model.DescontoNaoIncluso;
                    command.Parameters.Add("@ipi_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.IpiNaoInclusoBaseIcms;
                    command.Parameters.Add("@frete_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.FreteNaoInclusoBaseIcms;
                    command.Parameters.Add("@despesa_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.DespesaNaoInclusoBaseIcms;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.Observacao;
                    command.Parameters.Add("@status_pedido_compra", SqlDbType.NVarChar).Value = model.StatusPedidoCompra;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.IdUsuarioCadastro;
                    // The cast to object is needed so ?? can choose between a boxed nullable and
                    // DBNull.Value. A null DataUltimaAlteracao boxes to null and becomes DBNull; a
                    // TimeSpan of 14:30 is sent as a Time value.
                    command.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = (object)model.DataUltimaAlteracao ?? DBNull.Value;
                    command.Parameters.Add("@HoraUltimaAlteracao", SqlDbType.Time).Value = (object)model.HoraUltimaAlteracao ?? DBNull.Value;
                    // LocalizarRegistro turns a NULL usuario_alteracao_id into 0, so a model
                    // loaded that way and saved unchanged writes 0 into this column.
                    command.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.IdUsuarioAlteracao;
                    command.Parameters.Add("@pedido_compra_id", SqlDbType.Int).Value = model.IdPedidoCompra;


                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Deletes by model.IdPedidoCompra alone; no other property is read. Returns true when at
        /// least one row was removed and false when the id matches nothing. A constraint violation
        /// surfaces as the rethrown SqlException rather than as false.
        /// </summary>
        public bool ExcluirRegistro(PedidoCompra model, SqlTransaction tran)
        {
            bool Ok = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM pedido_compra " +
                                                       " WHERE pedido_compra_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdPedidoCompra;

                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    // ExecuteNonQuery returns the affected row count; for this DELETE on a single
                    // id it is 1 or 0.
                    if (command.ExecuteNonQuery() > 0)
                    {
                        Ok = true;
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Ok;
        }


        /// <summary>
        /// Changes only condicao_pagamento_id for the given order. It has no transaction parameter,
        /// so it runs on its own and fails while the connection holds an open local transaction.
        /// </summary>
        public void AtualizaIdCondicaoPagamento(PedidoCompra model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE pedido_compra " +
                                          " SET condicao_pagamento_id = @condicao_pagamento_id " +
                                          "  WHERE pedido_compra_id = @pedido_compra_id";

                    command.Parameters.Add("@condicao_pagamento_id", SqlDbType.Int).Value = model.IdCondicaoPagamento;
                    command.Parameters.Add("@pedido_compra_id", SqlDbType.Int).Value = model.IdPedidoCompra;
                    command.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Sets status_pedido_compra to st exactly as passed; no value is checked here. tran
        /// defaults to null, so existing callers without a transaction still compile and run
        /// standalone.
        /// </summary>
        public void AtualizaSituacaoPedido(int idPedido, string st,  SqlTransaction tran = null)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE pedido_compra " +
                                          " SET status_pedido_compra = @st " +
                                          "  WHERE pedido_compra_id = @pedido_compra_id";

                    command.Parameters.Add("@pedido_compra_id", SqlDbType.Int).Value = idPedido;
                     command.Parameters.Add("@st", SqlDbType.NVarChar).Value = st;

                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Records the delivery date in data_entrega. DataBaixa is a non-nullable DateTime, so this
        /// method can set the date but not clear it; a null DataEntrega passed through
        /// AtualizarRegistro clears it.
        /// </summary>
        public void AtualizaBaixaPedido(int idPedido, DateTime DataBaixa, SqlTransaction tran = null)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE pedido_compra " +
                                          " SET data_entrega = @DataBaixa " +
                                          "  WHERE pedido_compra_id = @pedido_compra_id";

                    command.Parameters.Add("@pedido_compra_id", SqlDbType.Int).Value = idPedido;
                    command.Parameters.Add("@DataBaixa", SqlDbType.DateTime).Value = DataBaixa;

                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only Keys[0] is used, as the pedido_compra_id. An empty call throws
        /// IndexOutOfRangeException, and the boxed value must be convertible to Int when the
        /// parameter is sent. Returns null when no row matches; with duplicate join rows only the
        /// first is mapped.
        /// </summary>
        public PedidoCompra LocalizarRegistro(params object[] Keys)
        {
            PedidoCompra model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE NE.pedido_compra_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // HasRows decides between returning null and building a model; Read is
                        // still needed to position the reader on the first row.
                        if (reader.HasRows)
                        {
                            model = new PedidoCompra();

                            reader.Read();

                            // Ordinals follow sSqlPadrao. Columns read without an IsDBNull check
                            // throw SqlNullValueException if the database holds NULL, so those
                            // columns must be filled for the load to succeed.
                            model.IdPedidoCompra = reader.GetInt32(0);
                            model.NumeroPedidoCompra = reader.GetInt32(1);
                            model.DataPrevisaoEntrega = (reader.IsDBNull(2) ? default(DateTime?) : reader.GetDateTime(2));
                            model.IdFornecedor = reader.GetInt32(3);
                            model.Pessoa = reader.GetString(4);
                            model.IdEmpresa = reader.GetInt32(5);
                            model.Empresa = reader.GetString(6);
                            model.IdNaturezaOperacao = reader.GetInt32(7);
                            model.DataEmissao = (reader.IsDBNull(8) ? default(DateTime?) : reader.GetDateTime(8));
                            model.IdCondicaoPagamento = reader.GetInt32(9);
                            // A NULL installment count loads as 0; saving the model back then
                            // stores 0 instead of NULL.
                            model.QuantidadeParcelas = !reader.IsDBNull(10) ? reader.GetInt32(10) : 0;
                            model.ValorProdutos = reader.GetDecimal(11);
                            model.ValorFrete = reader.GetDecimal(12);
                            model.ValorIpi = reader.GetDecimal(13);
                            model.ValorDespesas = reader.GetDecimal(14);
                            model.ValorSeguro = reader.GetDecimal(15);
                            model.ValorDesconto = reader.GetDecimal(16);
                            model.ValorIcms = reader.GetDecimal(17);
                            model.ValorIcmsSt = reader.GetDecimal(18);
                            model.ValorIss = reader.GetDecimal(19);
                            model.ValorPis = reader.GetDecimal(20);
                            model.ValorCofins = reader.GetDecimal(21);
                            model.ValorInss = reader.GetDecimal(22);
                            model.ValorBonificacao = reader.GetDecimal(23);
                            model.ValorDespesaFinanceira = reader.GetDecimal(24);
                            model.ValorDiferenca = reader.GetDecimal(25);
                            model.ValorPedidoCompra = reader.GetDecimal(26);
                            model.BaseIcms = reader.GetDecimal(27);
                            model.BaseIcmsSt = reader.GetDecimal(28);
                            model.BasePis = reader.GetDecimal(29);
                            model.BaseCofins = reader.GetDecimal(30);

                            // Only this flag column is null-guarded and loads as an empty string;
                            // the flags and text read on the following lines must be non-NULL.
                            model.SubstituicaoTributacaoNaoIncluso = !reader.IsDBNull(31) ? reader.GetString(31) : "";


                            model.FreteNaoIncluso = reader.GetString(32);
                            model.DespesaNaoIncluso = reader.GetString(33);
                            model.SeguroNaoIncluso = reader.GetString(34);
                            model.DescontoNaoIncluso = reader.GetString(35);
                            model.IpiNaoInclusoBaseIcms = reader.GetString(36);
                            model.FreteNaoInclusoBaseIcms = reader.GetString(37);
                            model.DespesaNaoInclusoBaseIcms = reader.GetString(38);
                            model.Observacao = reader.GetString(39);
                            model.StatusPedidoCompra = reader.GetString(40);
                            
                            
                            // Creation and last-change dates and times are nullable in the model,
                            // so NULL stays null here rather than becoming DateTime.MinValue.
                            model.DataCadastro = (reader.IsDBNull(41) ? default(DateTime?) : reader.GetDateTime(41));
                            model.HoraCadastro = (reader.IsDBNull(42) ? default(TimeSpan?) : reader.GetTimeSpan(42));
                            model.IdUsuarioCadastro = !reader.IsDBNull(43) ? reader.GetInt32(43) : 0;

                            model.DataUltimaAlteracao = (reader.IsDBNull(44) ? default(DateTime?) : reader.GetDateTime(44));
                            model.HoraUltimaAlteracao = (reader.IsDBNull(45) ? default(TimeSpan?) : reader.GetTimeSpan(45));
                            model.IdUsuarioAlteracao = !reader.IsDBNull(46) ? reader.GetInt32(46) : 0;
                            // Estado comes from the supplier's city in the joined cidade table,
                            // not from a column of the order row.
                            model.Estado = reader.GetString(47);

                            model.ValorFreteDigitado = reader.GetDecimal(48);
                            model.ValorDespesasDigitado = reader.GetDecimal(49);
                            model.ValorSeguroDigitado = reader.GetDecimal(50);
                            model.ValorDescontoDigitado = reader.GetDecimal(51);
                            // cpfCnpj is the supplier's document from pessoa_documento, joined on
                            // fornecedor_id.
                            model.cpfCnpj = reader.GetString(52);
                            model.IdRepresentante = reader.GetInt32(53);
                            model.IdFormaPagamento = reader.GetInt32(54);
                            // data_entrega is the last column of sSqlPadrao; a new column added
                            // after it must be mapped at ordinal 56.
                            model.DataEntrega = (reader.IsDBNull(55) ? default(DateTime?) : reader.GetDateTime(55));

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
        /// Loads a person's name, state abbreviation, numeric state id, document and state
        /// registration into a PedidoCompra used only as a carrier; no order row is read.
        /// TipoPessoa is appended verbatim after the final AND, so it must be a complete boolean
        /// SQL condition; an empty string leaves a trailing AND and the query fails. Only people
        /// with inativo = 'N' are found, and null is returned otherwise.
        /// </summary>
        public PedidoCompra LocalizarPessoa(int CodPessoa, string TipoPessoa)
        {
            PedidoCompra model = null;

            // The extra join to estado matches on the abbreviation in cidade.estado to obtain
            // estado_id, which feeds CodigoUf below.
            string sSql = "   SELECT P.nome_pessoa , C.estado ,  E.estado_id , PD.cpfcnpj , PD.ie FROM pessoa P (NOLOCK)   " +
                          "   INNER JOIN pessoa_endereco PE  (NOLOCk) ON (PE.pessoa_id = P.pessoa_id)   " +
                          "   INNER JOIN cidade C (NOLOCk) ON (C.cod_cidade = PE.codibge)  " +
                          "   INNER JOIN estado E (NOLOCk) ON (E.sigla_estado = C.estado)   " +
                          "   INNER JOIN pessoa_documento PD (NOLOCk) ON (PD.pessoa_id = PE.pessoa_id)   " +
                          "   WHERE P.inativo = 'N' AND P.pessoa_id=@Id AND " + TipoPessoa;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql;
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = CodPessoa;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new PedidoCompra();

                            reader.Read();

                            model.Pessoa = reader.GetString(0);
                            model.Estado = reader.GetString(1);
                            // The numeric state id is stored as text, e.g. 35 becomes "35".
                            model.CodigoUf = reader.GetInt32(2).ToString();
                            model.cpfCnpj = reader.GetString(3).ToString();
                            // ie is read without a NULL check, so a person with no state
                            // registration makes this call throw.
                            model.IE = reader.GetString(4).ToString();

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
        /// Finds an order id by supplier and order number; the returned model carries only
        /// IdPedidoCompra, or the method returns null when nothing matches. With several matches
        /// only the first row read is used.
        /// </summary>
        public PedidoCompra LocalizarNota(int CodFornecedor, string NumNota)
        {
            PedidoCompra model = null;

            string sSql = " SELECT pedido_compra_id FROM pedido_compra " +
                          "     WHERE fornecedor_id = @fornecedor_id " +
                          "        AND numero_pedido_compra =  @numero_pedido_compra   ";

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql;
                    command.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = CodFornecedor;
                    // NumNota is sent as NVarChar while numero_pedido_compra is read as an int
                    // elsewhere, so SQL Server converts the text: "1523" matches order 1523, and
                    // non-numeric text raises a conversion error.
                    command.Parameters.Add("@numero_pedido_compra", SqlDbType.NVarChar).Value = NumNota;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new PedidoCompra();

                            reader.Read();

                            model.IdPedidoCompra = reader.GetInt32(0);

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
        /// Runs whatever SQL text the caller passes and returns every result row in a new
        /// DataTable. SqlDataAdapter.Fill opens the connection if it is closed and closes it again
        /// afterwards. Because no transaction is attached, the call fails while the connection has
        /// an open local transaction.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter sqlDa = new SqlDataAdapter(command);
                    DataTable dt = new DataTable();
                    sqlDa.Fill(dt);
                    return dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

        }

        /// <summary>
        /// An iterator: the query runs only when enumeration starts, and the reader stays open
        /// until the loop ends or the enumerator is disposed. While it is open, other commands on
        /// the same connection fail unless the connection allows multiple active result sets. Each
        /// returned model carries only the creation and last-change audit fields; all other
        /// properties keep their defaults.
        /// </summary>
        public IEnumerable<PedidoCompra> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // cWHERE is appended verbatim and must start with a space and its keyword, e.g. "
                // WHERE NE.fornecedor_id = 10". A null value fails the equality test but
                // concatenates as empty, so it behaves like "".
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
                        PedidoCompra model = new PedidoCompra()
                        {
                            DataCadastro = (reader.IsDBNull(41) ? default(DateTime?) : reader.GetDateTime(41)),
                            HoraCadastro = (reader.IsDBNull(42) ? default(TimeSpan?) : reader.GetTimeSpan(42)),
                            DataUltimaAlteracao = (reader.IsDBNull(44) ? default(DateTime?) : reader.GetDateTime(44)),
                            HoraUltimaAlteracao = (reader.IsDBNull(45) ? default(TimeSpan?) : reader.GetTimeSpan(45)),
                        };

                        // NULL user ids load as 0, matching LocalizarRegistro.
                        model.IdUsuarioCadastro = !reader.IsDBNull(43) ? reader.GetInt32(43) : 0;
                        model.IdUsuarioAlteracao = !reader.IsDBNull(46) ? reader.GetInt32(46) : 0;

                        // yield return hands out each model before the next row is read, so a
                        // caller that stops early never reads the remaining rows.
                        yield return model;
                    }
                }
            }
        }


        /// <summary>
        /// Proposes the next order number as the current highest plus one, e.g. a highest of 120
        /// gives 121. It only reads; nothing is inserted or reserved, so the value is valid only as
        /// of the moment of the query.
        /// </summary>
        public int retornaNumeroNota()
        {
            string sSql = " SELECT MAX(numero_pedido_compra) + 1 AS numero_pedido_compra " +
                          "  FROM pedido_compra ";

            // An aggregate query always returns one row, so this 0 is replaced in every successful
            // run.
            int nota = 0;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            // On an empty table MAX returns NULL, NULL + 1 is NULL, and the method
                            // returns 1 as the first number.
                            nota = !reader.IsDBNull(0) ? reader.GetInt32(0) : 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return nota;

        }
    }
}
