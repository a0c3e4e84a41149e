/*
 * Gathers the data for reprinting a cash-register shift closing, with every query scoped by one
 * shift id. Methods backed by a DAO open their own connection through ConexaoSql and return an
 * object or a decimal. The DataTable methods build a SQL string and run it through
 * UteisForms.getDataTable. Every query method catches its own exceptions and shows them in a
 * message box. Callers then receive the initial value (null, false or 0) instead of an exception,
 * and must treat that as "no data". No method writes to the database.
 */
using System;
using POJOS;
using DAO;
using System.Linq;
using System.Windows.Forms;
using DB;
using System.Data.SqlClient;
using UTEIS;
using System.Data;

namespace BLL
{
    public class ReimprimeFechamentoTurnoBll : IBLL<CaixaAberturaFechamento>
    {
        public void Dispose()
        {
            throw new NotImplementedException();
        }

        public bool ExcluirRegistro(CaixaAberturaFechamento model, string NomeForm)
        {
            throw new NotImplementedException();
        }

        public CaixaAberturaFechamento LocalizarRegistro(string Id)
        {
            throw new NotImplementedException();
        }

        public bool SalvarRegistro(CaixaAberturaFechamento model, string _acao, Form Form, string NomeForm)
        {
            throw new NotImplementedException();
        }

        public bool ValidaSalvar(CaixaAberturaFechamento model, Form Form)
        {
            throw new NotImplementedException();
        }




        /// <summary>
        /// Returns the CaixaAberturaFechamento built by CaixaAberturaFechamentoDAO.DadosCaixa for
        /// the shift. It returns null after an error, or whatever the DAO yields when nothing is
        /// found.
        /// </summary>
        public CaixaAberturaFechamento CarregaDadosCaixa(int IdTurno)
        {
            CaixaAberturaFechamento caf = null;

            try
            {
                ConexaoSql cs = new ConexaoSql();
                using (SqlConnection cn = cs.Open())
                {
                    caf = new CaixaAberturaFechamentoDAO(cn).DadosCaixa(IdTurno);
                    cs.Close();
                }
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            return caf;
        }

        /// <summary>
        /// Answers true only when a CaixaTurnos row exists for the shift and its sincronizado is
        /// exactly "S". A missing row, "s", "N", null or a database error all give false.
        /// </summary>
        public bool VerficarConferencia(int IdTurno)
        {
            bool retorno = false;

            CaixaTurnos ct = null;
            try
            {
                ConexaoSql cs = new ConexaoSql();
                using (SqlConnection cn = cs.Open())
                {
                    ct = new CaixaTurnosDAO(cn).VerificarConferencia(IdTurno);

                    if (ct != null)
                    {
                        // The string comparison is ordinal and case-sensitive, so only the
                        // uppercase letter counts as confirmed.
                        if (ct.sincronizado == "S")
                        {
                            retorno = true;
                        }
                        else
                        {
                            retorno = false;
                        }
                    }
                    else
                    {
                        retorno = false;
                    }
                }
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            return retorno;
        }

        /// <summary>
        /// Lists the shift's type-0 movements (labelled VENDA BRUTA in the other queries) with
        /// their invoice and customer. The invoice is matched by number, series and model within
        /// the current company UteisEmpresa.IdEmpresa. Because both joins are INNER, a movement
        /// with no matching invoice or customer is left out of the result.
        /// </summary>
        public DataTable CarregaNotasFiscais(int IdTurno)
        {
            DataTable dt = null;
            try
            {
                dt = UteisForms.getDataTable(" select a.caixa_movimento_id, b.nf_saida_id, b.numero_nota,  b.serie, a.valor_movimento, pe.nome_pessoa,  a.data_cadastro, a.nf_saida_id " +
                            " from caixa_movimento a (nolock) " +
                            " INNER JOIN nf_saida b(nolock) on b.numero_nota = a.numero_nota and b.serie = a.serie and b.modelo = a.modelo and b.empresa_id = " + UteisEmpresa.IdEmpresa.ToString() +
                            " INNER JOIN PESSOA pe (nolock) on (b.pessoa_id = pe.pessoa_id) " +
                            " where a.tipo_movimento = 0 and a.caixa_turnos_id =  " + IdTurno.ToString() + " " +
                            " ORDER BY  a.data_cadastro ");
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            return dt;
        }

        /// <summary>
        /// Lists every movement of the shift with its type code turned into a label. The CASE has
        /// no ELSE and maps only codes 0 to 9, so codes 10 and 11 come back with a NULL label. The
        /// LEFT JOIN keeps movements that have no invoice, with the invoice columns left NULL.
        /// </summary>
        public DataTable CarregaMovimento(int IdTurno)
        {
            DataTable dt = null;
            try
            {
                dt = UteisForms.getDataTable(" select a.caixa_movimento_id,  " +
                         "  CASE a.tipo_movimento " +
                         "           WHEN 0 THEN 'VENDA BRUTA' " +
                         "            WHEN 1 THEN 'SUPRIMENTO' " +
                         "            WHEN 2 THEN 'FUNDO DE CAIXA' " +
                         "           WHEN 3 THEN 'SANGRIA' " +
                         "          WHEN 4 THEN 'RECEBIMENTO' " +
                         "          WHEN 5 THEN 'CANCELAMENTONF' " +
                         "          WHEN 6 THEN 'VALE FUNCIONÁRIO' " +
                         "          WHEN 7 THEN 'CORBAN' " +
                         "          WHEN 8 THEN 'RECARGA' " +
                         "          WHEN 9 THEN 'CARTAO SMART' " +
                         "   END tipo_movimento, " +
                         "  a.nf_saida_id, b.numero_nota, b.serie, a.valor_movimento, " +
                         " a.data_cadastro , a.observacao " +
                         " from caixa_movimento a (nolock) " +
                         " LEFT JOIN nf_saida b(nolock) on b.numero_nota = a.numero_nota and b.serie = a.serie and b.modelo = a.modelo and b.empresa_id = " + UteisEmpresa.IdEmpresa.ToString() + " " +
                         "  where  a.caixa_turnos_id =  " + IdTurno.ToString() + "  " +
                         " ORDER BY  a.data_cadastro ");
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            return dt;
        }

        /// <summary>
        /// Delegates to CaixaMovimentoDAO for the shift, operation and payment method. A failure
        /// yields 0, which a caller cannot tell apart from a real zero balance.
        /// </summary>
        public decimal RetornaSaldoPorOperacaoFormaPagamento(int IdTurno, int IdOperacao, int IdForma)
        {
            decimal total = 0;

            try
            {
                ConexaoSql cs = new ConexaoSql();
                using (SqlConnection cn = cs.Open())
                {
                    total = new CaixaMovimentoDAO(cn).RetornaSaldoOperacaoPorFormaPagamento(IdTurno, IdOperacao, IdForma);
                }
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            return total;
        }

        /// <summary>
        /// When ConfigFrenteCaixa.Tipo_ConexaoBanco is 2, sets the static ConexaoSql.SetarConexao
        /// to "2" before opening. That setting affects every later connection in the process, not
        /// just this call. Returns null after an error.
        /// </summary>
        public CaixaFechamento RetornaTotalVendaFormaPagamento(int IdTurno, int IdForma)
        {
            CaixaFechamento cf = null;

            try
            {
                if (ConfigFrenteCaixa.Tipo_ConexaoBanco == 2)
                {
                    ConexaoSql.SetarConexao = "2";
                }

                using (SqlConnection cn = new ConexaoSql().Open())
                {
                    cf = new CaixaMovimentoDAO(cn).RetornaTotalVendaPorFormaPagamento(IdTurno, IdForma);

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(" Erro :: " + ex.Message);

                // After a failure the static connection selector is set from the configuration:
                // "2" for connection type 2, "1" for any other. The success path leaves it as it
                // was set above.
                if (ConfigFrenteCaixa.Tipo_ConexaoBanco == 2)
                {
                    ConexaoSql.SetarConexao = "2";
                }
                else
                {
                    ConexaoSql.SetarConexao = "1";
                }


            }

            return cf;
        }


        /// <summary>
        /// Returns the shift balance from CaixaMovimentoDAO.RetornaSaldoCaixaTurno. An error is
        /// shown and 0 is returned.
        /// </summary>
        public decimal SaldoCaixa(int IdTurno)
        {
            decimal total = 0;

            try
            {
                ConexaoSql cs = new ConexaoSql();
                using (SqlConnection cn = cs.Open())
                {
                    total = new CaixaMovimentoDAO(cn).RetornaSaldoCaixaTurno(IdTurno);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(" Erro :: " + ex.Message);
            }

            return total;
        }


        /// <summary>
        /// Mirror of CarregaMovimento for every type except 0, with the payment method name added.
        /// The INNER JOIN on forma_pagamento drops movements whose forma_pagamento_id has no match.
        /// </summary>
        public DataTable CarregaOperacoes(int IdTurno)
        {
            DataTable dt = null;
            try
            {
                dt = UteisForms.getDataTable(" select a.caixa_movimento_id,  " +
                          "  CASE a.tipo_movimento " +
                          "           WHEN 0 THEN 'VENDA BRUTA' " +
                          "            WHEN 1 THEN 'SUPRIMENTO' " +
                          "            WHEN 2 THEN 'FUNDO DE CAIXA' " +
                          "           WHEN 3 THEN 'SANGRIA' " +
                          "          WHEN 4 THEN 'RECEBIMENTO' " +
                          "          WHEN 5 THEN 'CANCELAMENTONF' " +
                          "          WHEN 6 THEN 'VALE FUNCIONÁRIO' " +
                          "          WHEN 7 THEN 'CORBAN' " +
                          "          WHEN 8 THEN 'RECARGA' " +
                          "          WHEN 9 THEN 'CARTAO SMART' " +
                          "   END tipo_movimento, " +
                          "  a.valor_movimento, " +
                          " a.data_cadastro , c.nome_forma_pagamento, " +
                          " a.observacao " +
                          "   from caixa_movimento a (nolock) " +
                          "  INNER JOIN forma_pagamento c(nolock) on c.forma_pagamento_id = a.forma_pagamento_id " +
                          "  where a.tipo_movimento <> 0 and a.caixa_turnos_id =  " + IdTurno.ToString() + " " +
                          " ORDER BY  a.data_cadastro ");
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            return dt;
        }

        /// <summary>
        /// diferenca is valor_conferido minus valor_movimento for each totalizer. For example,
        /// 95.00 counted against 100.00 recorded gives -5.00, so a negative value means less was
        /// counted than recorded. If either value is NULL, diferenca is NULL.
        /// </summary>
        public DataTable CarregaConferencia(int IdTurno)
        {
            DataTable dt = null;
            try
            {
                dt = UteisForms.getDataTable(" select caixa_fechamento_id, totalizador, valor_movimento, valor_conferido, ( valor_conferido - valor_movimento) as diferenca " +
                                            "  from caixa_fechamento (nolock) " +
                                            "  where caixa_turnos_id =  " + IdTurno.ToString() + " " +
                                            " ORDER BY  totalizador ");
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            return dt;
        }

        /// <summary>
        /// Returns one row per payment split of the shift. A movement paid in several parts appears
        /// once per part with its full amount repeated. For example, a 100.00 sale paid as 60.00
        /// plus 40.00 gives two rows, both with valor_movimento 100.00. The LEFT JOIN keeps splits
        /// with no matching movement, leaving the movement columns NULL.
        /// </summary>
        public DataTable CarregaFormaPagamentoAnalitico(int IdTurno)
        {
            DataTable dt = null;
            try
            {
                dt = UteisForms.getDataTable(" select A.caixa_forma_pagamentos_id, A.caixa_movimento_id, FP.nome_forma_pagamento, A.valor_forma_pagamentos, B.valor_movimento, B.tipo_movimento, B.nf_saida_id, B.observacao " +
                                             "  from caixa_forma_pagamentos A (nolock) " +
                                             "  inner  join forma_pagamento FP (nolock) on A.forma_pagamento_id = FP.forma_pagamento_id " +
                                             "  left join caixa_movimento B (nolock) on A.caixa_movimento_id = B.caixa_movimento_id" +
                                             "  where A.caixa_turnos_id =  " + IdTurno.ToString() + " " +
                                             " ORDER BY  A.caixa_movimento_id ");
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            return dt;
        }

        /// <summary>
        /// Totals valor_movimento per movement type, giving one row per distinct code. This is the
        /// only movement query whose CASE also labels codes 10 (DEVOLUÇÃO) and 11 (VALE CREDITO).
        /// Unmapped codes still form their own row, with a NULL label.
        /// </summary>
        public DataTable CarregaCaixa(int IdTurno)
        {
            DataTable dt = null;
            try
            {
                dt = UteisForms.getDataTable(" SELECT " +
               " tipo_movimento = " +
               "  CASE tipo_movimento " +
               "           WHEN 0 THEN 'VENDA BRUTA' " +
               "            WHEN 1 THEN 'SUPRIMENTO' " +
               "            WHEN 2 THEN 'FUNDO DE CAIXA' " +
               "           WHEN 3 THEN 'SANGRIA' " +
               "          WHEN 4 THEN 'RECEBIMENTO' " +
               "          WHEN 5 THEN 'CANCELAMENTONF' " +
               "          WHEN 6 THEN 'VALE FUNCIONÁRIO' " +
               "          WHEN 7 THEN 'CORBAN' " +
               "          WHEN 8 THEN 'RECARGA' " +
               "          WHEN 9 THEN 'CARTAO SMART' " +
               "          WHEN 10 THEN 'DEVOLUÇÃO' " +
               "          WHEN 11 THEN 'VALE CREDITO' " +
               "   END ," +
               "   SUM(valor_movimento) AS valor " +
               " FROM caixa_movimento (nolock) " +
               " WHERE caixa_turnos_id = " + IdTurno.ToString() + " " +
               " GROUP BY tipo_movimento ");
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            return dt;
        }

        /// <summary>
        /// TipoTerminal 4 reads cancelled table-account items, with the supervisor, the seller and
        /// the table name. Any other value reads cancellations from open NFC-e sales, with value,
        /// type and invoice number. The two results have different columns, so the consumer must
        /// handle both shapes.
        /// </summary>
        public DataTable CarregaCancelamentos(int idTurnoSelecionado, int TipoTerminal)
        {
            DataTable dt = null;

            string pSql = "";

            if (TipoTerminal == 4)
            {
                // Product names are cut to 27 characters and login names to 10 characters. The
                // INNER JOINs on login drop any cancellation whose supervisor or seller has no
                // login row.
                pSql = "SELECT P.produto_id , SUBSTRING(P.nome_produto , 1 , 27) AS nome_produto , T.quantidade , T.nome_mesa, T.motivo, T.data_cancelamento , " +
                      "       SUBSTRING(S.nome_login, 1, 10) AS nome_supervisor, SUBSTRING(S2.nome_login, 1, 10) AS nome_vendedor " +
                      "   FROM conta_mesa_itens_cancelados T (NOLOCK) " +
                      "   INNER JOIN produto P(NOLOCK) ON(P.produto_id = T.produto_id)" +
                      "  INNER JOIN login S(NOLOCK) ON(S.pessoa_id = t.usuario_id)" +
                      "  INNER JOIN login S2(NOLOCK) ON(S2.pessoa_id = t.vendedor_id)" +
                      "  WHERE caixa_turnos_id = " + idTurnoSelecionado.ToString();

                pSql = pSql +
                    "  ORDER BY T.data_cancelamento  ";


            }
            else
            {
                pSql = "SELECT P.produto_id , SUBSTRING(P.nome_produto , 1 , 27) AS nome_produto , T.quantidade , T.valor , T.data_hora_cancelamento , " +
                         "       SUBSTRING(S.nome_login, 1, 10) AS nome_pessoa, T.tipo, T.numero_nota, T.serie " +
                         "   FROM caixa_turnos_cancelamneto_nfce_aberto T (NOLOCK) " +
                         "   INNER JOIN produto P(NOLOCK) ON(P.produto_id = T.produto_id)" +
                         "  INNER JOIN login S(NOLOCK) ON(S.pessoa_id = t.supervisor_id)" +
                         "  WHERE caixa_turnos_id = " + idTurnoSelecionado.ToString();

                pSql = pSql +
                    "  ORDER BY T.data_hora_cancelamento  ";
            }


            try
            {
                dt = UteisForms.getDataTable(pSql);
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            return dt;
        }

        /// <summary>
        /// Lists the closed accounts (status 'F') for the shift. This table is filtered on turno_id
        /// rather than caixa_turnos_id.
        /// </summary>
        public DataTable CarregaVendasContas(int IdTurno)
        {
            DataTable dt = null;
            try
            {
                dt = UteisForms.getDataTable("select conta_mesa_id, nome_mesa, vendedor_id, guia_id, subtotal, valor_taxa_servico, valor_couvert, valor_desconto, valor_total " +
                    "  from conta_mesa (nolock) WHERE conta_mesa_status= 'F' AND turno_id = " + IdTurno.ToString() + " ORDER BY nome_mesa, conta_mesa_id");
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            return dt;
        }

        /// <summary>
        /// Each item's value is quantidade times preco_venda minus valor_desconto. For example, 3 ×
        /// 10.00 − 2.00 gives 28.00. Only items of closed accounts with pizza_mista exactly 'N' are
        /// counted, so NULL or any other flag is excluded. Items reach their group through
        /// cardapio_id joined to produto_id, and the largest totals come first.
        /// </summary>
        public DataTable CarregaVendasGrupo(int IdTurno)
        {
            DataTable dt = null;
            try
            {
                dt = UteisForms.getDataTable(" SELECT G.grupo_id, g.nome_grupo, SUM((CI.quantidade * CI.preco_venda)-CI.valor_desconto) as valor_total from conta_mesa_itens CI (NOLOCK)" +
                                          "INNER JOIN conta_mesa cm (NOLOCK) ON (CM.conta_mesa_id = CI.conta_mesa_id)" +
                                          "INNER JOIN produto P (NOLOCK) ON (CI.cardapio_id = P.produto_id) " +
                                          "INNER JOIN GRUPO g (NOLOCK) ON (P.grupo_id = g.grupo_id)" +
                                "WHERE cm.conta_mesa_status= 'F' AND cm.turno_id = " + IdTurno.ToString() + " and CI.pizza_mista = 'N'" +
                                "GROUP BY G.grupo_id, g.nome_grupo " +
                                "ORDER BY SUM((CI.quantidade * CI.preco_venda)-CI.valor_desconto) DESC");
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            return dt;
        }

        /// <summary>
        /// Uses the same item filter and value formula as CarregaVendasGrupo, grouped per product.
        /// It also adds the quantity sold, so 2 and 3 units of one product report quantidade 5.
        /// </summary>
        public DataTable CarregaVendasProduto(int IdTurno)
        {
            DataTable dt = null;
            try
            {
                dt = UteisForms.getDataTable(" SELECT p.produto_id, p.nome_produto,SUM(CI.quantidade)  as quantidade,  SUM((CI.quantidade * CI.preco_venda)-CI.valor_desconto) as valor_total from conta_mesa_itens CI (NOLOCK)" +
                                          "INNER JOIN conta_mesa cm (NOLOCK) ON (CM.conta_mesa_id = CI.conta_mesa_id)" +
                                          "INNER JOIN produto P (NOLOCK) ON (CI.cardapio_id = P.produto_id) " +
                                          " " +
                                "WHERE cm.conta_mesa_status= 'F' AND cm.turno_id = " + IdTurno.ToString() + " and CI.pizza_mista = 'N'" +
                                "GROUP BY p.produto_id, p.nome_produto " +
                                "ORDER BY SUM((CI.quantidade * CI.preco_venda)-CI.valor_desconto) DESC");
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            return dt;
        }


        /// <summary>
        /// Credits sales to the vendedor_id stored on each item rather than on the account, so one
        /// account can be split across several waiters. Items whose seller has no pessoa row are
        /// dropped by the INNER JOIN.
        /// </summary>
        public DataTable CarregaVendasGarcom(int IdTurno)
        {
            DataTable dt = null;
            try
            {
                dt = UteisForms.getDataTable(" SELECT ci.vendedor_id, p.nome_pessoa as nome_garcom, SUM((CI.quantidade * CI.preco_venda)-CI.valor_desconto) as valor_total from conta_mesa_itens CI (NOLOCK)" +
                                          "INNER JOIN conta_mesa cm (NOLOCK) ON (CM.conta_mesa_id = CI.conta_mesa_id)" +
                                          "INNER JOIN pessoa P (NOLOCK) ON (CI.vendedor_id = P.pessoa_id) " +
                                          " " +
                                "WHERE cm.conta_mesa_status= 'F' AND cm.turno_id = " + IdTurno.ToString() + " and CI.pizza_mista = 'N'" +
                                "GROUP BY ci.vendedor_id, p.nome_pessoa " +
                                "ORDER BY SUM((CI.quantidade * CI.preco_venda)-CI.valor_desconto) DESC");
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            return dt;
        }


        /// <summary>
        /// IdOperacao is compared directly with tipo_movimento, using the codes labelled in the
        /// CASE of CarregaCaixa. Movements with no matching payment method are dropped by the INNER
        /// JOIN.
        /// </summary>
        public DataTable CarregaMovimentoPorOperacao(int IdTurno, int IdOperacao)
        {
            DataTable dt = null;
            try
            {
                dt = UteisForms.getDataTable(" select a.valor_movimento, observacao, b.nome_forma_pagamento " +
                                             " from caixa_movimento(nolock) a " +
                                             " inner join forma_pagamento(nolock) b on a.forma_pagamento_id = b.forma_pagamento_id " +
                                             " where a.caixa_turnos_id = " + IdTurno.ToString() + " and a.tipo_movimento = " + IdOperacao.ToString());
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            return dt;
        }

        /// <summary>
        /// Returns one row per payment method with three amounts. ValorVenda is the sum from
        /// caixa_forma_pagamentos. ValorRec is the sum of type-4 movements and ValorDev the sum of
        /// type-10 movements. ISNULL turns a missing sum into 0.
        /// </summary>
        public DataTable CarregaCaixaForma(int IdTurno)
        {
            DataTable dt = null;
            try
            {
                dt = UteisForms.getDataTable(" SELECT FP.nome_forma_pagamento , " +
                    "  ISNULL((SELECT SUM(CP1.valor_forma_pagamentos) AS valor " +
                    " FROM caixa_forma_pagamentos CP1 " +
                    " where CP1.caixa_turnos_id = " + IdTurno.ToString() + " and cp1.forma_pagamento_id = fp.forma_pagamento_id),0) as ValorVenda, " +
                    " ISNULL((SELECT SUM(CP2.valor_movimento) AS valor " +
                    " FROM caixa_movimento CP2 " +
                    " where CP2.tipo_movimento = '4' AND CP2.caixa_turnos_id = " + IdTurno.ToString() + " " +
                    " and cp2.forma_pagamento_id = fp.forma_pagamento_id),0) as ValorRec, " +

                     " ISNULL((SELECT SUM(CP2.valor_movimento) AS valor " +
                    " FROM caixa_movimento CP2 " +
                    " where CP2.tipo_movimento = '10' AND CP2.caixa_turnos_id = " + IdTurno.ToString() + " " +
                    " and cp2.forma_pagamento_id = fp.forma_pagamento_id),0) as ValorDev, " +

                  "  FP.forma_pagamento_id " +
                  " FROM forma_pagamento  FP(NOLOCK) " +
                  "  GROUP BY FP.forma_pagamento_id , " +
                  "  FP.nome_forma_pagamento " +

                  "  having " +
                  "  ISNULL((SELECT SUM(CP1.valor_forma_pagamentos) AS valor " +
                  "  FROM caixa_forma_pagamentos CP1 " +
                  "  where CP1.caixa_turnos_id = " + IdTurno.ToString() + " and cp1.forma_pagamento_id = fp.forma_pagamento_id),0) " +
                  "  <> 0 OR " +
                  "  ISNULL((SELECT SUM(CP2.valor_movimento) AS valor " +
                  "  FROM caixa_movimento CP2 " +
                  "  where CP2.tipo_movimento IN ('4','10','11') AND CP2.caixa_turnos_id = " + IdTurno.ToString() + " " +
                  "  and cp2.forma_pagamento_id = fp.forma_pagamento_id),0) " +
                  "  <> 0 ");
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            return dt;
        }

        /// <summary>
        /// Lists the amounts stored per payment method in caixa_turnos_fechamento for the shift.
        /// Rows whose forma_pagamento_id has no match in forma_pagamento are dropped by the INNER
        /// JOIN.
        /// </summary>
        public DataTable CarregaConferenciaFechamento(int IdTurno)
        {
            DataTable dt = null;
            try
            {
                dt = UteisForms.getDataTable(" SELECT FP.nome_forma_pagamento , cf.valor FROM caixa_turnos_fechamento cf " +
                     " INNER JOIN forma_pagamento (nolock) FP ON (fp.forma_pagamento_id = cf.forma_pagamento_id) " +
                     " where cf.caixa_turnos_id = " + IdTurno.ToString());
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            return dt;
        }

    }
}
