/*
 * Business layer for inventory counts and stock valuation. It saves and deletes inventory headers
 * behind permission checks, writing an audit entry and showing a confirmation dialog, and it
 * handles item lines, lookups and totals through InventarioDAO. Every public method opens its own
 * SqlConnection through ConexaoSql and disposes it on exit, so no connection state is kept between
 * calls. The two valuation reports, InventarioMediaMovel and ConferenciaMediaMovel, share one
 * query builder whose rows are sorted by product, date and movement id. They also share one
 * moving-average step that they fold over each product's movements before a private method turns
 * the running totals into a report row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using DB;
using DAO;
using POJOS;
using UTEIS;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

namespace BLL
{
    public class InventarioBll
    {
        /// <summary>
        /// Empty because the class holds no resources; each method disposes its own connection.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Deletion needs the "D" permission for the form. Once the DAO call returns, its result is
        /// returned as is, and the audit entry (action code "2") and the success dialog are issued
        /// without checking that result.
        /// </summary>
        public bool ExcluirRegistro(Inventario model, string NomeForm)
        {
            bool Retorno = false;
            try
            {
                // A denied permission returns false before any connection is opened.
                if (!UteisForms.Permissoes("D", NomeForm, ConfigRetaguarda.IdLogin, "R"))
                {
                    MessageBox.Show("Usuário sem acesso a exclusão!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                ConexaoSql conn = new ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    InventarioDAO dao = new InventarioDAO(cn);
                    Retorno = dao.ExcluirRegistro(model);
                    // The audit entry is stamped with the server date and the current company; its
                    // text combines the inventory id and date.
                    AuditoriaDAO.InsereRegistro(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Inventário", "Excluir o registro : " + model.inventario_id.ToString() + " com data : " + model.data_inventario.ToString(), NomeForm, "2", UteisEmpresa.IdEmpresa, null);
                    MessageBox.Show("Registro : " + model.inventario_id.ToString() + " com data : " + model.data_inventario.ToString() + " excluído com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Retorno;
        }

        /// <summary>
        /// An empty id, or one that ValidaConvertStringTOInt rejects, returns null without touching
        /// the database; otherwise the parsed int is sent as a one-element key array, e.g. "12"
        /// becomes { 12 }.
        /// </summary>
        public Inventario LocalizarRegistro(string Id)
        {
            Inventario Retorno = null;
            if (Id == "")
            {
                return Retorno;
            }
            try
            {
                if (UteisForms.ValidaConvertStringTOInt(Id))
                {
                    ConexaoSql conn = new ConexaoSql();
                    using (SqlConnection cn = conn.Open())
                    {
                        Retorno = new InventarioDAO(cn).LocalizarRegistro(new object[] { int.Parse(Id) });
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Retorno;
        }

        /// <summary>
        /// Uses the same empty/numeric guard as LocalizarRegistro, but passes the id to ProdutoDAO
        /// as the original string, matched on column "produto_id" and scoped to the current
        /// company.
        /// </summary>
        public Produto LocalizarRegistroProduto(string IdProduto)
        {
            Produto Retorno = null;
            if (IdProduto == "")
            {
                return Retorno;
            }
            try
            {
                if (UteisForms.ValidaConvertStringTOInt(IdProduto))
                {
                    ConexaoSql conn = new ConexaoSql();
                    using (SqlConnection cn = conn.Open())
                    {
                        Retorno = new ProdutoDAO(cn).LocalizarRegistro(IdProduto, "produto_id", null, UteisEmpresa.IdEmpresa, false);
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Retorno;
        }

        /// <summary>
        /// Checks run in a fixed order: required fields on the form, then the duplicate check, then
        /// the permission for the chosen action. Only the exact value "alterar" updates; any other
        /// _acao inserts. True is returned only after the DAO call, the audit entry ("1" update,
        /// "0" insert) and the dialog have all completed.
        /// </summary>
        public bool SalvarRegistro(Inventario model, string _acao, Form Form, string NomeForm)
        {
            if (!ValidaSalvar(model, Form))
            {
                return false;
            }
            // Receives the key column and id plus the data_inventario column and value for table
            // inventario; a true result is treated as an existing record and the save stops.
            if (UteisForms.ValidarDuplicidade("inventario_id", model.inventario_id.ToString(), "data_inventario", "inventario", model.data_inventario.ToString()))
            {
                MessageBox.Show(" Inventário : " + model.inventario_id.ToString() + " já existe!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            bool Retorno = false;
            try
            {
                ConexaoSql conn = new ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    InventarioDAO dao = new InventarioDAO(cn);
                    if (_acao == "alterar")
                    {
                        // Returning here inside the using block still disposes the connection that
                        // was already opened.
                        if (!UteisForms.Permissoes("A", NomeForm, ConfigRetaguarda.IdLogin, "R"))
                        {
                            MessageBox.Show("Usuário sem acesso a atualizar dados!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                        dao.AtualizarRegistro(model);

                        AuditoriaDAO.InsereRegistro(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Inventário", "Alterou o registro : " + model.inventario_id.ToString() + " com data : " + model.data_inventario.ToString(), NomeForm, "1", UteisEmpresa.IdEmpresa, null);
                        MessageBox.Show("Registro : " + model.inventario_id.ToString() + " com data : " + model.data_inventario.ToString() + " alterado com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        Retorno = true;
                    }
                    else
                    {
                        if (!UteisForms.Permissoes("I", NomeForm, ConfigRetaguarda.IdLogin, "R"))
                        {
                            MessageBox.Show("Usuário sem acesso a incluir dados!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                        dao.InserirRegistro(model);

                        AuditoriaDAO.InsereRegistro(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Inventário", "Inseriu o registro : " + model.inventario_id.ToString() + " com data : " + model.data_inventario.ToString(), NomeForm, "0", UteisEmpresa.IdEmpresa, null);
                        MessageBox.Show("Registro : " + model.inventario_id.ToString() + " com data : " + model.data_inventario.ToString() + " inserido com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        Retorno = true;
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // The exception message goes to MsgErroException.GeraMsgException before the
                // exception propagates to the caller.
                MsgErroException.GeraMsgException("Metodo : CargoBll.SalvarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return Retorno;

        }

        /// <summary>
        /// The model is never inspected; a null form fails, otherwise campoObrigatorio on the form
        /// decides.
        /// </summary>
        public bool ValidaSalvar(Inventario model, System.Windows.Forms.Form NomeForm)
        {
            if (NomeForm == null)
                return false;
            if (!UteisForms.campoObrigatorio(NomeForm))
                return false;
            return true;
        }

        /// <summary>
        /// Groups inventory lines by product and cost price, so one product counted at two costs
        /// gives two rows. Quantidade sums the quantities and total sums quantity × cost; e.g.
        /// lines of 3 and 2 units at 10.00 give one row with 5 and 50.00. The int id goes into the
        /// SQL as digits, rows are read with NOLOCK, and the result is ordered by product name.
        /// </summary>
        public DataTable carregaDadosProduto(int Id)
        {
            string sql = "SELECT  p.produto_id, p.ean_principal, p.nome_produto, U.nome_unidade_medida,  b.preco_custo, " +
                        " SUM(b.quantidade) as Quantidade , Sum(b.quantidade* b.preco_custo) as total  from inventario_produto b (nolock) " +
                        " inner join produto p (nolock) on p.produto_id = b.produto_id " +
                        " INNER JOIN unidade_medida U (NOLOCK) ON (U.unidade_medida_id = P.unidade_medida_id) " +
                        " WHERE b.inventario_id=" + Id.ToString() + " GROUP BY p.produto_id, p.ean_principal, p.nome_produto, U.nome_unidade_medida, b.preco_custo " +
                        " ORDER BY p.nome_produto ";
            DataTable dataTable = null;
            using (SqlConnection cn = new ConexaoSql().Open())
            {
                dataTable = new InventarioDAO(cn).getDataTable(sql);
            }

            return dataTable;
        }

        /// <summary>
        /// Opens a connection only to delegate the item count for one inventory to the DAO;
        /// exceptions propagate.
        /// </summary>
        public int TotalItens(int IdInventario)
        {
            int Retorno = 0;
            try
            {
                ConexaoSql conn = new ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    Retorno = new InventarioDAO(cn).TotalItens(IdInventario);
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Retorno;
        }

        /// <summary>
        /// Delegates the value total for one inventory to InventarioDAO.TotalInventario.
        /// </summary>
        public decimal TotalInevntario(int IdInventario)
        {
            decimal Retorno = 0;
            try
            {
                ConexaoSql conn = new ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    Retorno = new InventarioDAO(cn).TotalInventario(IdInventario);
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Retorno;
        }

        /// <summary>
        /// Unlike SalvarRegistro, this runs no validation, permission check, audit entry or dialog.
        /// "alterar" updates an item line, any other value inserts, and true means the DAO call did
        /// not throw.
        /// </summary>
        public bool SalvarRegistroProduto(InventarioProduto model, string _acao, string NomeForm)
        {
            bool Retorno = false;
            try
            {
                ConexaoSql conn = new ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    InventarioDAO dao = new InventarioDAO(cn);
                    if (_acao == "alterar")
                    {
                        dao.AtualizarInventarioProduto(model);
                        Retorno = true;
                    }
                    else
                    {
                        dao.InserirInventarioProduto(model);
                        Retorno = true;
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Retorno;
        }

        /// <summary>
        /// Needs the "D" permission, then deletes the item identified by the model's inventario_id
        /// and produto_id pair. No audit entry is written, and the dialog appears whatever the DAO
        /// returns.
        /// </summary>
        public bool ExcluirRegistroProduto(Inventario model, string NomeForm)
        {
            bool Retorno = false;
            try
            {
                if (!UteisForms.Permissoes("D", NomeForm, ConfigRetaguarda.IdLogin, "R"))
                {
                    MessageBox.Show("Usuário sem acesso a exclusão!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                using (SqlConnection cn = new ConexaoSql().Open())
                {
                    InventarioDAO dao = new InventarioDAO(cn);
                    Retorno = dao.ExcluirRegistroProduto(model.inventario_id, model.produto_id);
                    MessageBox.Show("Registro : " + model.inventario_id.ToString() + " com data : " + model.data_inventario.ToString() + " excluído com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Retorno;
        }

        /// <summary>
        /// Builds the movement query for one company, keeping only products whose produto_uso and
        /// produto_kit are both 'N'. Both the cost row and the stock location must belong to that
        /// company, and a movement counts when its date part is on or before dataFinal. Null
        /// dataFinal becomes an empty string and single quotes are doubled. Quantity is rounded to
        /// 3 decimals in SQL. The ORDER BY by product, date and movement id is what lets both
        /// reports group rows by product while streaming.
        /// </summary>
        public static string MontaSqlMovimentosMediaMovel(int empresa, string dataFinal, string filtroExtra)
        {
            string sql = " SELECT P.produto_id, P.ean_principal, P.referencia, P.nome_produto, U.sigla_saida, " +
                         "        P.ncm, AL.nome_aliquota_ecf, m.movimenta_estoque_id, m.data_movimento, " +
                         "        ROUND(m.quantidade, 3) AS quantidade, m.preco_custo " +
                         " FROM movimenta_estoque m (NOLOCK) " +
                         " INNER JOIN produto P (NOLOCK) ON (P.produto_id = m.produto_id) " +
                         " INNER JOIN produto_custo PC (NOLOCK) ON (PC.produto_id = P.produto_id) " +
                         " INNER JOIN aliquota_ecf AL (NOLOCK) ON (AL.aliquota_ecf_id = PC.aliquota_ecf_id) " +
                         " INNER JOIN unidade_medida U (NOLOCK) ON (U.unidade_medida_id = P.unidade_medida_id) " +
                         " INNER JOIN local_estoque L (NOLOCK) ON (m.local_estoqueid = L.local_estoque_id) " +
                         " WHERE PC.empresa_id = " + empresa.ToString() + "  " +
                         "   AND P.produto_uso = 'N' AND P.produto_kit = 'N'   " +
                         "   AND cast(m.data_movimento as date) <= '" + (dataFinal ?? "").Replace("'", "''") + "'   " +
                         "   AND L.empresa_id = " + empresa.ToString();
            // filtroExtra is appended verbatim before ORDER BY, so it must be a complete SQL
            // fragment that starts with its own separator, e.g. " AND P.produto_id = 5".
            if (!string.IsNullOrEmpty(filtroExtra))
            {
                sql += filtroExtra;
            }
            sql += " ORDER BY P.produto_id, m.data_movimento, m.movimenta_estoque_id ";
            return sql;
        }

        /// <summary>
        /// One moving-average step over running quantity, value and average, all passed by ref. An
        /// entry (q &gt; 0) is priced at c when positive, else at the current average when stock is
        /// positive, else at c itself; the average is then recomputed. An exit is valued at the
        /// current average, which stays unchanged, and q == 0 changes nothing. Example: qtd 10,
        /// valor 100, media 10; entry of 5 at 13 gives valor 165, qtd 15, media 11; exit of 3 then
        /// gives valor 132, qtd 12, media 11.
        /// </summary>
        public static void AplicaMovimentoMedia(decimal q, decimal c, ref decimal qtd, ref decimal valor, ref decimal media)
        {
            if (q > 0)
            {
                decimal custoUsado = c > 0 ? c : (qtd > 0 ? media : c);
                valor = valor + (q * custoUsado);
                qtd = qtd + q;
                // An entry onto negative stock can bring qtd to exactly zero (e.g. -5 + 5); the
                // guard avoids dividing by zero and leaves media at its previous value.
                if (qtd != 0) media = valor / qtd;
            }
            else if (q < 0)
            {
                valor = valor + (q * media);
                qtd = qtd + q;
                // A zero balance resets the value to 0, discarding any residue. A negative balance
                // is revalued as qtd × media, so negative stock carries the last average cost.
                if (qtd == 0) valor = 0;
                else if (qtd < 0) valor = qtd * media;
            }
        }

        /// <summary>
        /// Values stock at dataFinal per product. Rows are streamed while qtd, valor and media are
        /// kept for the current product; when the product id changes, the previous product is
        /// closed with FechaInventario, using its last row for descriptive fields. The -1 sentinel
        /// marks "no product yet". Items are then sorted by description, or by aliquota and then
        /// description when quebraAliquota is set. TotalParcial is the running sum of Total in that
        /// output order, e.g. totals 10 and 20 give 10 and 30.
        /// </summary>
        public ArrayList InventarioMediaMovel(string dataFinal, string filtroExtra, bool quebraAliquota, Func<decimal, bool> filtroSaldo)
        {
            string sql = MontaSqlMovimentosMediaMovel(UteisEmpresa.IdEmpresa, dataFinal, filtroExtra);

            List<ProdutoRelatorioInventario> itens = new List<ProdutoRelatorioInventario>();
            using (SqlConnection cn = new ConexaoSql().Open())
            {
                ProdutoDAO dao = new ProdutoDAO(cn);
                int pid = -1;
                decimal qtd = 0, valor = 0, media = 0;
                MovimentoMediaMovel ultimo = null;

                foreach (MovimentoMediaMovel m in dao.RelatorioMovimentosMediaMovel(sql))
                {
                    // Rows of one product must be contiguous, which the SQL ordering guarantees;
                    // otherwise the product would be closed twice.
                    if (m.IdProduto != pid)
                    {
                        if (pid != -1) FechaInventario(itens, ultimo, qtd, valor, media, filtroSaldo);
                        pid = m.IdProduto;
                        qtd = 0; valor = 0; media = 0;
                    }
                    AplicaMovimentoMedia(m.Quantidade, m.PrecoCusto, ref qtd, ref valor, ref media);
                    ultimo = m;
                }
                // Closes the last product; with no rows pid stays -1 and the list stays empty.
                if (pid != -1) FechaInventario(itens, ultimo, qtd, valor, media, filtroSaldo);
            }
            IOrderedEnumerable<ProdutoRelatorioInventario> ordenado =
                !quebraAliquota
                    ? itens.OrderBy(x => x.Descricao)
                    : itens.OrderBy(x => x.Aliquota).ThenBy(x => x.Descricao);
            ArrayList saida = new ArrayList();
            decimal acum = 0;
            foreach (ProdutoRelatorioInventario item in ordenado)
            {
                acum += item.Total;
                item.TotalParcial = acum;
                saida.Add(item);
            }
            return saida;
        }

        /// <summary>
        /// filtroSaldo receives the quantity rounded to 3 decimals and drops the product when it
        /// returns false; a null filter keeps every product, including zero balances. Cost and
        /// total are rounded to 2 decimals, and descriptive fields come from the product's last
        /// movement row p.
        /// </summary>
        private void FechaInventario(List<ProdutoRelatorioInventario> itens, MovimentoMediaMovel p, decimal qtd, decimal valor, decimal media, Func<decimal, bool> filtroSaldo)
        {
            decimal qArred = Math.Round(qtd, 3);
            if (filtroSaldo != null && !filtroSaldo(qArred))
                return;

            ProdutoRelatorioInventario ret = new ProdutoRelatorioInventario();
            ret.IdProduto = p.IdProduto;
            ret.EanPrincipal = p.EanPrincipal;
            ret.Referencia = p.Referencia;
            ret.Descricao = p.Descricao;
            ret.UnidadeMedida = p.UnidadeMedida;
            ret.ncm = p.ncm;
            ret.Aliquota = p.Aliquota;
            ret.Estoque = qArred;
            ret.PrecoCusto = Math.Round(media, 2);
            ret.Total = Math.Round(valor, 2);
            itens.Add(ret);
        }

        /// <summary>
        /// Conferência por períodos com custo pela média móvel (sequencial em
        /// data_movimento, movimenta_estoque_id), recalculada só nas entradas.
        /// Estoque Inicial + Entradas - Saídas = Estoque Final.
        /// Diferença = EI + Ent - Saí - EF. Produto sem nenhum movimento não entra.
        /// </summary>
        public ArrayList ConferenciaMediaMovel(string dataInicial, string dataFinal, string filtroExtra)
        {
            // Convert.ToDateTime parses with the current culture and throws on an unparsable
            // string. The query is bounded only by dataFinal, so movements before the period still
            // build the opening balance.
            DateTime di = Convert.ToDateTime(dataInicial);
            string sql = MontaSqlMovimentosMediaMovel(UteisEmpresa.IdEmpresa, dataFinal, filtroExtra);

            List<ConferenciaEstoqueValor> itens = new List<ConferenciaEstoqueValor>();
            using (SqlConnection cn = new ConexaoSql().Open())
            {
                ProdutoDAO dao = new ProdutoDAO(cn);
                int pid = -1;
                // Per-product state: running balance (eQtd, eValor, media), opening snapshot
                // (eiSnap*) and period totals for entries and exits, all reset when the product
                // changes.
                decimal eQtd = 0, eValor = 0, media = 0;
                decimal eiSnapQtd = 0, eiSnapValor = 0;
                bool eiSnapped = false;
                decimal entQtd = 0, entVal = 0, saiQtd = 0, saiVal = 0;
                MovimentoMediaMovel ultimo = null;

                foreach (MovimentoMediaMovel m in dao.RelatorioMovimentosMediaMovel(sql))
                {
                    if (m.IdProduto != pid)
                    {
                        if (pid != -1) AdicionaConferencia(itens, ultimo, eiSnapped, eiSnapQtd, eiSnapValor, entQtd, entVal, saiQtd, saiVal, eQtd, eValor, media);
                        pid = m.IdProduto;
                        eQtd = 0; eValor = 0; media = 0;
                        eiSnapQtd = 0; eiSnapValor = 0; eiSnapped = false;
                        entQtd = 0; entVal = 0; saiQtd = 0; saiVal = 0;
                    }
                    // Snapshot do Estoque Inicial: saldo ANTES da 1ª movimentação após di
                    bool movNoPeriodo = m.DataMovimento.Date > di.Date;
                    // Because rows are date-ordered, the snapshot is taken once, just before the
                    // first in-period movement is applied; every later row of the product is also
                    // in the period.
                    if (movNoPeriodo && !eiSnapped)
                    {
                        eiSnapQtd = eQtd;
                        eiSnapValor = eValor;
                        eiSnapped = true;
                    }
                    decimal valorAntes = eValor;
                    AplicaMovimentoMedia(m.Quantidade, m.PrecoCusto, ref eQtd, ref eValor, ref media);
                    if (movNoPeriodo)
                    {
                        // The value change actually booked is used instead of q × cost, so the
                        // value identity stays balanced. Example: a zero-balance reset makes the
                        // exit worth the whole prior value: qtd 3, valor 10.00, exit of 3 gives
                        // delta -10.00 and saiVal 10.00.
                        decimal delta = eValor - valorAntes;
                        if (m.Quantidade > 0)
                        {
                            entQtd += m.Quantidade;
                            entVal += delta;
                        }
                        else if (m.Quantidade < 0)
                        {
                            saiQtd += -m.Quantidade;
                            saiVal += -delta;
                        }
                    }
                    ultimo = m;
                }
                if (pid != -1) AdicionaConferencia(itens, ultimo, eiSnapped, eiSnapQtd, eiSnapValor, entQtd, entVal, saiQtd, saiVal, eQtd, eValor, media);
            }
            ArrayList saida = new ArrayList();
            foreach (ConferenciaEstoqueValor item in itens.OrderBy(x => x.Descricao))
                saida.Add(item);
            return saida;
        }

        /// <summary>
        /// A product whose movements all fall on or before dataInicial appears with opening stock
        /// equal to closing stock and no entries or exits. Quantities are rounded to 3 decimals and
        /// values to 2. Diferenca is computed from the unrounded values and rounded only at the
        /// end.
        /// </summary>
        private void AdicionaConferencia(List<ConferenciaEstoqueValor> itens, MovimentoMediaMovel p, bool snapped, decimal eiQtd, decimal eiValor, decimal entQtd, decimal entVal, decimal saiQtd, decimal saiVal, decimal efQtd, decimal efValor, decimal media)
        {
            if (!snapped) { eiQtd = efQtd; eiValor = efValor; } // sem movimento no período: estoque inicial = estoque final
            if (eiQtd == 0 && efQtd == 0 && entQtd == 0 && saiQtd == 0) return; // saldo e movimento zerados

            ConferenciaEstoqueValor ret = new ConferenciaEstoqueValor();
            ret.IdProduto = p.IdProduto;
            ret.EanPrincipal = p.EanPrincipal;
            ret.Referencia = p.Referencia;
            ret.Descricao = p.Descricao;
            ret.UnidadeMedida = p.UnidadeMedida;
            ret.ncm = p.ncm;
            ret.Aliquota = p.Aliquota;
            ret.EstoqueInicialQtd = Math.Round(eiQtd, 3);
            ret.EstoqueInicialValor = Math.Round(eiValor, 2);
            ret.EntradasQtd = Math.Round(entQtd, 3);
            ret.EntradasValor = Math.Round(entVal, 2);
            ret.SaidasQtd = Math.Round(saiQtd, 3);
            ret.SaidasValor = Math.Round(saiVal, 2);
            ret.EstoqueFinalQtd = Math.Round(efQtd, 3);
            ret.EstoqueFinalValor = Math.Round(efValor, 2);
            ret.CustoMedioFinal = efQtd != 0 ? Math.Round(media, 4) : 0; // 0 se saldo zerado (0,0000)
            ret.Diferenca = Math.Round(eiValor + entVal - saiVal - efValor, 2);
            itens.Add(ret);
        }
    }
}
