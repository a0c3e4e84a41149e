/*
 * Repairs and re-sends sales notes (nf_saida with their items, payments and related rows) between
 * a local database and a server database. It relies on the static ConexaoSql.SetarConexao
 * selector, which the code sets to "1" before opening the server and to "2" before opening the
 * local store. The range routines rename local products whose ids are missing on the server by
 * matching EAN, and insert the server items a note lacks. The public routines walk local notes by
 * date, push data to the server and set the local sincronizado flag. Connections, DAOs and both
 * transactions for the public routines live in class-level fields, which each call reassigns.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Net.NetworkInformation;
using UTEIS;
using DAO;

namespace UTEIS
{
    public partial class UteisLocalDB
    {
        // Remapeia produtos orfaos de um periodo. O EAN e a unica forma de
        // saber o produto correto no servidor.
        private static void RemapearProdutosOrfaosRange(DateTime dataIni, DateTime dataFinal,
            out int corrigidos, out int semCorrespondencia, out int semEan)
        {
            // Out parameters must be assigned on every path, including the early return when
            // nothing was sold. corrigidos counts remaps done, semCorrespondencia counts EANs the
            // server does not know, and semEan counts local products with no EAN.
            corrigidos = 0;
            semCorrespondencia = 0;
            semEan = 0;

            // 1) produtos usados em venda no periodo (fonte: local)
            List<int> produtosUsados = new List<int>();
            // Selector "2" makes the next ConexaoSql open the local database, which supplies the
            // list of sold products.
            ConexaoSql.SetarConexao = "2";
            using (SqlConnection connLocal = new ConexaoSql().Open())
            {
                using (SqlCommand cmdL = new SqlCommand(
                    "SELECT DISTINCT i.produto_id " +
                    "FROM nf_saida_itens i (NOLOCK) INNER JOIN nf_saida n (NOLOCK) ON n.nf_saida_id = i.nf_saida_id " +
                    "WHERE n.data_saida >= @ini AND n.data_saida < @fim", connLocal))
                {
                    cmdL.Parameters.Add("@ini", SqlDbType.DateTime).Value = dataIni.Date;
                    // The range is half-open on whole days. A dataIni at any hour of day D gives
                    // @ini = D 00:00, and a dataFinal on day E at 15:30 gives @fim = E+1 00:00, so
                    // every sale on day E is included and nothing from E+1.
                    cmdL.Parameters.Add("@fim", SqlDbType.DateTime).Value = dataFinal.Date.AddDays(1);
                    using (SqlDataReader dr = cmdL.ExecuteReader())
                    {
                        while (dr.Read()) produtosUsados.Add(Convert.ToInt32(dr["produto_id"]));
                    }
                }
            }
            // With no sales in the range there is nothing to remap, and the selector is put back
            // to "2" as on the normal exit.
            if (produtosUsados.Count == 0)
            {
                ConexaoSql.SetarConexao = "2";
                return;
            }

            // 2) cadastro do servidor
            ConexaoSql.SetarConexao = "1";
            // The server connection is used only for reads and carries no transaction, so helpers
            // called on it get a null transaction.
            using (SqlConnection connServidor = new ConexaoSql().Open())
            {
                // 3) cadastro local
                ConexaoSql.SetarConexao = "2";
                using (SqlConnection connLocal = new ConexaoSql().Open())
                {
                    // All local renames of this run share tranL. Every command on connLocal must
                    // carry it, because ADO.NET rejects a command without the transaction on a
                    // connection with a pending local transaction; that is why the helpers take it
                    // as a parameter.
                    SqlTransaction tranL = connLocal.BeginTransaction();
                    try
                    {
                        foreach (int pid in produtosUsados)
                        {
                            // A sold id that exists on the server needs no change; only ids absent
                            // there are treated as orphans.
                            if (ProdutoExisteNoBanco(connServidor, null, pid)) continue;   // ja exato

                            // Read through tranL, so it sees renames already made earlier in this
                            // loop.
                            string ean = LerEanPrincipalLocal(connLocal, tranL, pid);
                            if (string.IsNullOrWhiteSpace(ean))
                            {
                                // produto local sem EAN: nao ha como casar no servidor
                                semEan++;
                                UteisForms.ArquivoLog(LogItensRecuperadosLocalDb, "produto_id " + pid + " local SEM ean_principal - pulado");
                                continue;
                            }
                            // Returns 0 when neither ean_principal nor produto_ean matches on the
                            // server, hence the <= 0 test.
                            int destino = LocalizarProdutoServidorPorEan(connServidor, ean);
                            if (destino <= 0)
                            {
                                semCorrespondencia++;
                                UteisForms.ArquivoLog(LogItensRecuperadosLocalDb, "SEM CORRESPONDENCIA: produto_id local " + pid + " (ean " + ean + ") nao existe no servidor");
                                continue;
                            }
                            // The EAN points back to the same id, so there is nothing to rename.
                            if (destino == pid) continue;

                            // o destino pode ja existir localmente (produto separado com
                            // o mesmo EAN): nesse caso so repontamos os itens; caso
                            // contrario renomeamos tudo da origem -> destino
                            bool destinoJaExisteLocal = ProdutoExisteNoBanco(connLocal, tranL, destino);
                            // Example: local product 500 has EAN X, and the server product for X
                            // is 730. If 730 already exists locally, only the nf_saida_itens rows
                            // move from 500 to 730. Otherwise 500 is renumbered to 730 in produto
                            // and in its child tables.
                            RemapearProdutoLocal(connLocal, tranL, pid, destino, destinoJaExisteLocal);
                            corrigidos++;
                            UteisForms.ArquivoLog(LogItensRecuperadosLocalDb, "CORRIGIDO: produto_id " + pid + " -> " + destino + " (ean " + ean + ")" + (destinoJaExisteLocal ? " [destino ja existia local - repontou nf_saida_itens]" : " [rename completo]"));
                        }
                        // One commit covers the whole loop. A failure on any product rolls back
                        // every remap of this run and rethrows to the caller.
                        tranL.Commit();
                    }
                    catch
                    {
                        tranL.Rollback();
                        throw;
                    }
                }
            }
            // The normal exit leaves the selector on the local database.
            ConexaoSql.SetarConexao = "2";
        }

        // Completa itens de notas do periodo que estao faltando no servidor
        // (so insere o que ficou pra tras no upload; nada do que ja subiu e
        // tocado). Todas as notas vao em uma unica transacao no servidor: as que
        // nao existem no servidor ou com todos os itens presentes sao ignoradas.
        private static void CompletarItensFaltantesRange(DateTime dataIni, DateTime dataFinal,
            out int notasCompletadas, out int itensInseridos, out int itensNaoRecuperados)
        {
            // All three counters start at zero, since the early return also has to assign them.
            notasCompletadas = 0;
            itensInseridos = 0;
            itensNaoRecuperados = 0;

            // 1) cabecalhos do local
            List<NfSaida> notasLocais = new List<NfSaida>();
            // Only notes with status_nf_saida = 'F' in the same half-open day range are read, in
            // id order.
            ConexaoSql.SetarConexao = "2";
            using (SqlConnection connLocal = new ConexaoSql().Open())
            {
                using (SqlCommand cmd = new SqlCommand(
                    "SELECT nf_saida_id, serie, numero_nota, modelo, terminal_id, usuario_cadastro_id, empresa_id " +
                    "FROM nf_saida (NOLOCK) " +
                    "WHERE data_saida >= @ini AND data_saida < @fim AND status_nf_saida = 'F' " +
                    "ORDER BY nf_saida_id", connLocal))
                {
                    cmd.Parameters.Add("@ini", SqlDbType.DateTime).Value = dataIni.Date;
                    cmd.Parameters.Add("@fim", SqlDbType.DateTime).Value = dataFinal.Date.AddDays(1);
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            NfSaida ns = new NfSaida();
                            ns.nf_saida_id = Convert.ToInt32(dr["nf_saida_id"]);
                            // NULL columns become "" or 0, so each NfSaida field holds a value for
                            // the server lookup and the stock write-off.
                            ns.serie = dr["serie"] == DBNull.Value ? "" : dr["serie"].ToString();
                            ns.numero_nota = dr["numero_nota"] == DBNull.Value ? 0 : Convert.ToInt32(dr["numero_nota"]);
                            ns.modelo = dr["modelo"] == DBNull.Value ? "" : dr["modelo"].ToString();
                            ns.terminal_id = dr["terminal_id"] == DBNull.Value ? 0 : Convert.ToInt32(dr["terminal_id"]);
                            ns.usuario_cadastro_id = dr["usuario_cadastro_id"] == DBNull.Value ? 0 : Convert.ToInt32(dr["usuario_cadastro_id"]);
                            ns.empresa_id = dr["empresa_id"] == DBNull.Value ? 0 : Convert.ToInt32(dr["empresa_id"]);
                            notasLocais.Add(ns);
                        }
                    }
                }
            }
            // With no notes there is nothing to complete; the selector is reset as on the normal
            // exit.
            if (notasLocais.Count == 0)
            {
                ConexaoSql.SetarConexao = "2";
                return;
            }

            // 2) trabalha no server
            ConexaoSql.SetarConexao = "1";
            using (SqlConnection connServidor = new ConexaoSql().Open())
            {
                ConexaoSql.SetarConexao = "2";
                using (SqlConnection connLocal = new ConexaoSql().Open())
                {
                    // The selector goes back to "1" before the loop. It is flipped to "2" only
                    // while local items are read.
                    ConexaoSql.SetarConexao = "1";
                    // One server transaction covers every note, so inserts and stock write-offs
                    // for all notes commit together or roll back together.
                    SqlTransaction tranServer = connServidor.BeginTransaction();
                    NfSaidaItensDAO itemDAOServer = new NfSaidaItensDAO(connServidor);
                    UteisEstoque uteisEstServidor = new UteisEstoque(connServidor);

                    try
                    {
                        foreach (NfSaida nLocal in notasLocais)
                        {
                            // LocalizarNotaServidor maps the local header to the server note id.
                            // Notes that do not exist there are skipped, because this routine only
                            // completes notes already on the server.
                            int nfSaidaIdServ = LocalizarNotaServidor(nLocal);
                            if (nfSaidaIdServ <= 0) continue;       // nao existe no servidor

                            List<NfSaidaItens> itensLocais = new List<NfSaidaItens>();
                            ConexaoSql.SetarConexao = "2";
                            NfSaidaItensDAO itemDAOLoc = new NfSaidaItensDAO(connLocal);
                            // Local items are read on connLocal with no transaction, filtered by
                            // the local note id.
                            foreach (NfSaidaItens itL in itemDAOLoc.TodosRegistros(" WHERE NS.nf_saida_id = " + nLocal.nf_saida_id.ToString()))
                            {
                                itensLocais.Add(itL);
                            }
                            ConexaoSql.SetarConexao = "1";

                            // produto_ids ja presentes no servidor para esta nota
                            HashSet<int> presentes = new HashSet<int>();
                            // Presence is tracked by produto_id only. Example: local lines for
                            // products 10, 10 and 20 against server lines for 10 insert just the
                            // line for 20, because the second 10 counts as present.
                            using (SqlCommand cmdS = new SqlCommand(
                                "SELECT produto_id FROM nf_saida_itens (NOLOCK) WHERE nf_saida_id = @id", connServidor, tranServer))
                            {
                                // The query runs in tranServer, so it sees rows inserted earlier
                                // in this transaction and is accepted on a connection with a
                                // pending transaction.
                                cmdS.Parameters.Add("@id", SqlDbType.Int).Value = nfSaidaIdServ;
                                using (SqlDataReader dr = cmdS.ExecuteReader())
                                {
                                    while (dr.Read()) presentes.Add(Convert.ToInt32(dr["produto_id"]));
                                }
                            }

                            bool inseriuLinha = false;
                            foreach (NfSaidaItens itL in itensLocais)
                            {
                                if (presentes.Contains(itL.produto_id)) continue;   // ja existe no servidor

                                // produto_id precisa existir no servidor; sem correspondencia
                                // o item e pulado, sem quebrar o resto da nota
                                if (!ProdutoExisteNoBanco(connServidor, tranServer, itL.produto_id))
                                {
                                    // The item is counted and logged but not inserted. Later items
                                    // of the same note are still processed.
                                    itensNaoRecuperados++;
                                    UteisForms.ArquivoLog(LogItensRecuperadosLocalDb, "NAO RECUPERADO: nota serv " + nfSaidaIdServ + " produto_id " + itL.produto_id + " nao existe no servidor");
                                    continue;
                                }

                                // The item object is pointed at the server note before insertion.
                                // Its other fields go up as read locally.
                                itL.nf_saida_id = nfSaidaIdServ;
                                // InserirRegistro returns the new server item id, which the stock
                                // write-off below needs.
                                var novoId = itemDAOServer.InserirRegistro(itL, tranServer);

                                // baixa de estoque do item inserido
                                UteisProdutos.BaixaEstoqueItemNFSaida(novoId, nLocal.modelo, nLocal.terminal_id.ToString(),
                                    uteisEstServidor, tranServer, nLocal.usuario_cadastro_id, nLocal.empresa_id);

                                // The counter and log record each line that went in, with its
                                // quantity.
                                itensInseridos++;
                                inseriuLinha = true;
                                UteisForms.ArquivoLog(LogItensRecuperadosLocalDb, "ITEM INSERIDO: nota serv " + nfSaidaIdServ + " produto_id " + itL.produto_id + " qtd " + itL.quantidade);
                            }
                            // notasCompletadas counts notes that received at least one line,
                            // whether or not every missing line was recovered.
                            if (inseriuLinha) notasCompletadas++;
                        }

                        // The commit happens only after every note has been handled. Any exception
                        // in the loop rolls back all inserts and write-offs and is rethrown.
                        tranServer.Commit();
                    }
                    catch
                    {
                        tranServer.Rollback();
                        throw;
                    }
                }
            }
            // On the normal exit the selector is left on the local database.
            ConexaoSql.SetarConexao = "2";
        }

        private static bool ProdutoExisteNoBanco(SqlConnection conn, SqlTransaction tran, int produtoId)
        {
            // TOP 1 with ExecuteScalar returns null when no row matches. Callers pass the
            // connection's pending transaction, or null when it has none.
            using (SqlCommand cmd = new SqlCommand(
                "SELECT TOP 1 produto_id FROM produto (NOLOCK) WHERE produto_id = @id", conn, tran))
            {
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = produtoId;
                object o = cmd.ExecuteScalar();
                return o != null && o != DBNull.Value;
            }
        }

        private static string LerEanPrincipalLocal(SqlConnection conn, SqlTransaction tran, int produtoId)
        {
            using (SqlCommand cmd = new SqlCommand(
                "SELECT ean_principal FROM produto (NOLOCK) WHERE produto_id = @id", conn, tran))
            {
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = produtoId;
                object o = cmd.ExecuteScalar();
                // A NULL value becomes null; anything else is trimmed. An EAN made only of spaces
                // therefore comes back as "", which the caller's IsNullOrWhiteSpace treats like a
                // missing EAN.
                return (o == null || o == DBNull.Value) ? null : o.ToString().Trim();
            }
        }

        // casa o produto local com o do servidor pelo EAN (ean_principal e fallback em produto_ean)
        private static int LocalizarProdutoServidorPorEan(SqlConnection conn, string ean)
        {
            // The first choice is the server product whose main EAN equals the value. When several
            // products share it, TOP 1 without ORDER BY takes any one of them.
            using (SqlCommand cmd = new SqlCommand(
                "SELECT TOP 1 produto_id FROM produto (NOLOCK) WHERE ean_principal = @ean", conn))
            {
                cmd.Parameters.Add("@ean", SqlDbType.VarChar, 20).Value = ean;
                object o = cmd.ExecuteScalar();
                if (o != null && o != DBNull.Value) return Convert.ToInt32(o);
            }
            // The fallback is the alternate-EAN table, reached only when no main EAN matched.
            using (SqlCommand cmd = new SqlCommand(
                "SELECT TOP 1 produto_id FROM produto_ean (NOLOCK) WHERE ean = @ean", conn))
            {
                cmd.Parameters.Add("@ean", SqlDbType.VarChar, 20).Value = ean;
                object o = cmd.ExecuteScalar();
                if (o != null && o != DBNull.Value) return Convert.ToInt32(o);
            }
            // Callers treat any value <= 0 as no match.
            return 0;
        }

        // remapeia origem -> destino no banco local. destinoJaExisteLocal=true
        // (destino separado com o mesmo EAN): so repontamos nf_saida_itens.
        // Caso contrario renomeia produto_id em produto e todas as filhas,
        // com NOCHECK nas FKs.
        private static void RemapearProdutoLocal(SqlConnection conn, SqlTransaction tran, int origem, int destino, bool destinoJaExisteLocal)
        {
            // On the short path only sales items move to the existing destino. The origem product
            // row and its other children stay as they are.
            if (destinoJaExisteLocal)
            {
                ExecUpdateProdutoId(conn, tran, "nf_saida_itens", "produto_id", origem, destino);
                return;
            }

            // Both lists come from the same catalog rows. fks holds (table, constraint) pairs to
            // toggle, and fkCols holds (table, column) pairs to update. A constraint over several
            // columns yields one pair per column, so it can be toggled more than once.
            List<KeyValuePair<string, string>> fks = new List<KeyValuePair<string, string>>();
            List<KeyValuePair<string, string>> fkCols = new List<KeyValuePair<string, string>>();
            // The query lists every foreign key in the database that references dbo.produto, with
            // its child table and column.
            using (SqlCommand cmdFk = new SqlCommand(
                "SELECT OBJECT_NAME(fk.parent_object_id) AS child_table, fk.name AS fk_name, " +
                "COL_NAME(fkc.parent_object_id, fkc.parent_column_id) AS child_column " +
                "FROM sys.foreign_keys fk INNER JOIN sys.foreign_key_columns fkc ON fkc.constraint_object_id = fk.object_id " +
                "WHERE fk.referenced_object_id = OBJECT_ID('dbo.produto')", conn, tran))
            {
                using (SqlDataReader dr = cmdFk.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        fks.Add(new KeyValuePair<string, string>(dr["child_table"].ToString(), dr["fk_name"].ToString()));
                        fkCols.Add(new KeyValuePair<string, string>(dr["child_table"].ToString(), dr["child_column"].ToString()));
                    }
                }
            }
            foreach (KeyValuePair<string, string> fk in fks)
            {
                // Constraints are disabled first, so renumbering the parent key is not blocked by
                // child rows that still hold the old id.
                ExecSql(conn, tran, "ALTER TABLE [dbo].[" + fk.Key + "] NOCHECK CONSTRAINT [" + fk.Value + "]");
            }

            // The parent is updated first. After this statement origem no longer exists in produto
            // until the child rows follow inside the same transaction.
            ExecUpdateProdutoId(conn, tran, "produto", "produto_id", origem, destino);
            // This fixed list of child columns includes produto_kit on both produto_id and
            // produto_id_2. ExecUpdateProdutoId skips any table or column absent from this
            // database.
            string[,] filhas = {
                {"nf_saida_itens","produto_id"}, {"produto_custo","produto_id"}, {"produto_ean","produto_id"},
                {"produtos_promocao","produto_id"}, {"produto_promocao_combo","produto_id"},
                {"produto_kit","produto_id"}, {"produto_kit","produto_id_2"}, {"produto_cartao_desconto","produto_id"},
                {"produto_medicamento","produto_id"}
            };
            for (int i = 0; i < filhas.GetLength(0); i++)
            {
                ExecUpdateProdutoId(conn, tran, filhas[i, 0], filhas[i, 1], origem, destino);
            }
            // Then every column found by the catalog query is updated. A column already covered by
            // the fixed list has no origem rows left, so its update changes nothing.
            foreach (KeyValuePair<string, string> fc in fkCols)
            {
                ExecUpdateProdutoId(conn, tran, fc.Key, fc.Value, origem, destino);
            }

            foreach (KeyValuePair<string, string> fk in fks)
            {
                // CHECK CONSTRAINT without WITH CHECK turns checking back on for later writes but
                // does not re-validate existing rows.
                ExecSql(conn, tran, "ALTER TABLE [dbo].[" + fk.Key + "] CHECK CONSTRAINT [" + fk.Value + "]");
            }
        }

        // so atualiza se a tabela e a coluna existirem no banco atual
        private static void ExecUpdateProdutoId(SqlConnection conn, SqlTransaction tran, string tabela, string coluna, int origem, int destino)
        {
            // Table and column names are spliced into the text, since identifiers cannot be
            // parameters; the ids are parameters. OBJECT_ID and COL_LENGTH return NULL for a
            // missing table or column, which makes the statement a no-op.
            using (SqlCommand cmd = new SqlCommand(
                "IF OBJECT_ID('dbo." + tabela + "') IS NOT NULL AND COL_LENGTH('dbo." + tabela + "','" + coluna + "') IS NOT NULL " +
                "UPDATE [dbo].[" + tabela + "] SET [" + coluna + "] = @destino WHERE [" + coluna + "] = @origem", conn, tran))
            {
                cmd.Parameters.Add("@destino", SqlDbType.Int).Value = destino;
                cmd.Parameters.Add("@origem", SqlDbType.Int).Value = origem;
                cmd.ExecuteNonQuery();
            }
        }

        private static void ExecSql(SqlConnection conn, SqlTransaction tran, string sql)
        {
            // Runs text with no parameters, such as the ALTER TABLE toggles, inside the caller's
            // transaction.
            using (SqlCommand cmd = new SqlCommand(sql, conn, tran))
            {
                cmd.ExecuteNonQuery();
            }
        }

        private static string EscaparTextoSql(string valor)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, for
            // example 12'34 becomes 12''34. A null stays null, and concatenating null into a
            // string adds nothing between the quotes.
            return valor == null ? null : valor.Replace("'", "''");
        }


        public static bool ReEnviarVendasServidor(String DataInicial, String DataFinal)
        {
            // retorno decides the outcome of both transactions. A helper that returns false sets
            // it and stops the loop, and then the local and server work are both rolled back.
            bool retorno = true;
            // q only reaches 1; together with r it feeds the progress text.
            int q = 0;
            ConexaoSql conexaoSQLQtdRegistros = null;

            try
            {
                //Server
                ConexaoSql.SetarConexao = "1";
                // On the server side, the connection, DAOs, stock helper and transaction are
                // stored in class-level fields, not locals, so other members can reach them while
                // this call runs.
                conexaoSQLServer = new ConexaoSql();
                using (connServer = conexaoSQLServer.Open())
                {
                    rmNfSaidaDAO = new NfSaidaDAO(connServer);
                    rmNfSaidaItensDAO = new NfSaidaItensDAO(connServer);
                    rmNfSaidaPagamentoDAO = new NfSaidaPagamentoDAO(connServer);
                    rmRegistroSpedDAO = new RegistroSpedDAO(connServer);
                    rmProdutoValidadeDAO = new ProdutoValidadeDAO(connServer);
                    rmContasReceberDAO = new ContaPagarReceberDAO(connServer);
                    rmPessoa_ValeCreditoDAO = new Pessoa_ValeCreditoDAO(connServer);
                    rmPessoaCartaoFidelidadeDAO = new PessoaCartaoFidelidadeDAO(connServer);
                    rmNfSaidaItensProducaoDAO = new NfSaidaItensProducaoDAO(connServer);
                    rmVendaCartaoDAO = new VendaCartaoDAO(connServer);

                    rmUteisEstoque = new UteisEstoque(connServer);
                    // The server transaction is open before any local work starts, and it stays
                    // open across the whole batch.
                    tran = connServer.BeginTransaction();

                    //Local
                    ConexaoSql.SetarConexao = "2";
                    conexaoSQLLocal = new ConexaoSql();
                    using (connLocal = conexaoSQLLocal.Open())
                    {
                        rmNfSaidaDAO_local = new NfSaidaDAO(connLocal);
                        rmContasReceberDAO_local = new ContaPagarReceberDAO(connLocal);
                        rmRegistroSpedDAO_local = new RegistroSpedDAO(connLocal);
                        rmVendaCartaoDAO_local = new VendaCartaoDAO(connLocal);

                        // tran_local holds the sincronizado updates, so they are kept only
                        // together with the server work.
                        tran_local = connLocal.BeginTransaction();

                        int r = 0, idnf = 0;

                        q++;
                        // These class-level ids are reset to 0 at the start of each run.
                        idMovimento = 0;
                        idCaixaTurno = 0;

                        // A third connection opens while the selector is still "2", so it points
                        // at the local database. It only enumerates notes and works outside
                        // tran_local.
                        conexaoSQLQtdRegistros = new ConexaoSql();
                        using (SqlConnection connSQLQtdRegistros = conexaoSQLQtdRegistros.Open())
                        {
                            DAO.NfSaidaDAO rmNfSaidaDAO_QtdRegistros = new NfSaidaDAO(connSQLQtdRegistros);

                            // Only unsynced notes (sincronizado = 'N') are read, in id order.
                            // BETWEEN includes both ends, and because the dates arrive as text
                            // they must be in a format the database can convert.
                            foreach (NfSaida nfs in rmNfSaidaDAO_QtdRegistros.TodosRegistros(" WHERE NS.sincronizado = 'N' AND NS.data_saida between '" + EscaparTextoSql(DataInicial) + "' AND '" + EscaparTextoSql(DataFinal) + "' ORDER BY NS.nf_saida_id"))
                            {
                                idnf = nfs.nf_saida_id;

                                // When TabNFSaida returns false, the note is skipped: it is not
                                // marked and the run does not fail.
                                if (TabNFSaida(nfs))
                                {
                                    // The child steps run in a fixed order: items, payments,
                                    // BuyHelp, card sales, receivables, vale credito, fidelity.
                                    // The first one that returns false aborts the whole batch, and
                                    // every step except the last two logs which note failed.
                                    if (!EnviarNFSaidaItens(idnf, nfs.nf_saida_id))
                                    {
                                        UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarVendasServidor / EnviarNFSaidaItens( rolback) nf_saida_id:" + idnf.ToString());
                                        retorno = false;
                                        break;
                                    }

                                    if (!EnviarNFSaidaPagamentos(idnf, nfs.nf_saida_id))
                                    {
                                        UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarVendasServidor / EnviarNFSaidaPagamentos( rolback) nf_saida_id:" + idnf.ToString());
                                        retorno = false;
                                        break;
                                    }

                                    if (!EnviarNFSaidaBuyHelp(idnf, nfs.nf_saida_id))
                                    {
                                        UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarVendasServidor / EnviarNFSaidaBuyHelp( rolback) nf_saida_id:" + idnf.ToString());
                                        retorno = false;
                                        break;
                                    }

                                    if (!EnviarVendaCartao(idnf, nfs.nf_saida_id))
                                    {
                                        UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarVendasServidor / EnviarVendaCartao( rolback) nf_saida_id:" + idnf.ToString());
                                        retorno = false;
                                        break;
                                    }

                                    if (!EnviarContasReceber(idnf, nfs.nf_saida_id))
                                    {
                                        UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarVendasServidor / EnviarContasReceber( rolback) nf_saida_id:" + idnf.ToString());
                                        retorno = false;
                                        break;
                                    }

                                    if (!EnviarPessoaValeCredito(idnf, nfs.nf_saida_id))
                                    {
                                        retorno = false;
                                        break;
                                    }

                                    if (!EnviarPessoaCartaoFidelidade(idnf, nfs.nf_saida_id))
                                    {
                                        retorno = false;
                                        break;
                                    }

                                    //Server
                                    ConexaoSql.SetarConexao = "1";

                                    // The stock write-off runs on the server in tran with selector
                                    // "1". The selector returns to "2" on both outcomes before
                                    // local work resumes.
                                    if (!UteisProdutos.BaixaEstoqueNFSaida(nfs.nf_saida_id, nfs.modelo, nfs.terminal_id.ToString(), rmUteisEstoque, tran, nfs.usuario_cadastro_id, nfs.empresa_id))
                                    {
                                        //Local
                                        ConexaoSql.SetarConexao = "2";

                                        retorno = false;
                                        break;
                                    }

                                    //Local
                                    ConexaoSql.SetarConexao = "2";

                                    MensagemProcesando = "Tabela:" + q .ToString() + " -  Processando Tabela NF_SAIDA -   Reg.: " + r.ToString();
                                    // The 'S' mark goes through tran_local, so it persists only if
                                    // the whole batch succeeds.
                                    rmNfSaidaDAO_local.AtualizaSincronizacao(idnf, "S", tran_local);
                                }
                                // r counts every note read, including skipped ones.
                                r++;
                            }
                        }

                        // The local transaction is settled first and the server one right after,
                        // both following the same retorno flag.
                        if (retorno == true)
                        {
                            tran_local.Commit();
                            UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarVendasServidor / comitou ");
                        }
                        else
                        {
                            tran_local.Rollback();
                            UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarVendasServidor / rolback");
                        }
                    }

                    if (retorno == true)
                    {
                        tran.Commit();
                    }
                    else
                    {
                        tran.Rollback();
                    }

                    // The enumeration ConexaoSql is closed after its using block has already
                    // disposed its connection.
                    conexaoSQLQtdRegistros.Close();
                }
                conexaoSQLServer.Close();

            }
            catch (Exception ex)
            {
                // On an exception the error is logged, the server ConexaoSql is closed and false
                // is returned. Transactions left uncommitted are rolled back when the using blocks
                // dispose their connections.
                ConexaoSql.SetarConexao = "2";
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarVendasServidor " + ex.Message.ToString());
                conexaoSQLServer.Close();

                retorno = false;
            }

            return retorno;
        }

        public static bool VerificarSincronizacaoServidor(String DataInicial, String DataFinal)
        {
            // retorno is set to false only in the catch, so whenever the loop finishes both
            // transactions commit.
            bool retorno = true;
            int q = 0;
            ConexaoSql conexaoSQLQtdRegistros = null;

            try
            {
                //Server
                ConexaoSql.SetarConexao = "1";
                conexaoSQLServer = new ConexaoSql();
                using (connServer = conexaoSQLServer.Open())
                {
                    rmNfSaidaDAO = new NfSaidaDAO(connServer);
                    rmNfSaidaItensDAO = new NfSaidaItensDAO(connServer);
                    rmNfSaidaPagamentoDAO = new NfSaidaPagamentoDAO(connServer);
                    rmRegistroSpedDAO = new RegistroSpedDAO(connServer);
                    rmProdutoValidadeDAO = new ProdutoValidadeDAO(connServer);
                    rmContasReceberDAO = new ContaPagarReceberDAO(connServer);
                    rmPessoa_ValeCreditoDAO = new Pessoa_ValeCreditoDAO(connServer);
                    rmPessoaCartaoFidelidadeDAO = new PessoaCartaoFidelidadeDAO(connServer);
                    rmNfSaidaItensProducaoDAO = new NfSaidaItensProducaoDAO(connServer);
                    rmVendaCartaoDAO = new VendaCartaoDAO(connServer);

                    rmUteisEstoque = new UteisEstoque(connServer);
                    tran = connServer.BeginTransaction();

                    //Local
                    ConexaoSql.SetarConexao = "2";
                    // The setup mirrors ReEnviarVendasServidor, so the same class-level fields are
                    // reassigned here.
                    conexaoSQLLocal = new ConexaoSql();
                    using (connLocal = conexaoSQLLocal.Open())
                    {
                        rmNfSaidaDAO_local = new NfSaidaDAO(connLocal);
                        rmContasReceberDAO_local = new ContaPagarReceberDAO(connLocal);
                        rmRegistroSpedDAO_local = new RegistroSpedDAO(connLocal);
                        rmVendaCartaoDAO_local = new VendaCartaoDAO(connLocal);

                        tran_local = connLocal.BeginTransaction();

                        int r = 0, idnf = 0;

                        q++;
                        idMovimento = 0;
                        idCaixaTurno = 0;

                        conexaoSQLQtdRegistros = new ConexaoSql();
                        using (SqlConnection connSQLQtdRegistros = conexaoSQLQtdRegistros.Open())
                        {
                            DAO.NfSaidaDAO rmNfSaidaDAO_QtdRegistros = new NfSaidaDAO(connSQLQtdRegistros);

                            // Every note in the range is checked, whether synced or not.
                            foreach (NfSaida nfs in rmNfSaidaDAO_QtdRegistros.TodosRegistros(" WHERE NS.data_saida between '" + EscaparTextoSql(DataInicial) + "' AND '" + EscaparTextoSql(DataFinal) + "' ORDER BY NS.nf_saida_id"))
                            {
                                idnf = nfs.nf_saida_id;

                                // A note the server lookup cannot find (0) is flagged back to 'N'
                                // in tran_local, so ReEnviarVendasServidor, which reads only 'N'
                                // notes, picks it up again. Notes that are found keep their
                                // current flag.
                                if (LocalizarNotaServidor(nfs) == 0)
                                {
                                    //Local
                                    ConexaoSql.SetarConexao = "2";

                                    MensagemProcesando = "Tabela:" + q.ToString() + " -  Processando Tabela NF_SAIDA -   Reg.: " + r.ToString();

                                    rmNfSaidaDAO_local.AtualizaSincronizacao(idnf, "N", tran_local);
                                }

                                // r advances for every note and only feeds the progress message.
                                r++;
                            }
                        }

                        if (retorno == true)
                        {
                            tran_local.Commit();
                            UteisForms.ArquivoLog(LogsLocalDbErros, "VerificarSincronizacaoServidor / comitou ");
                        }
                        else
                        {
                            tran_local.Rollback();
                            UteisForms.ArquivoLog(LogsLocalDbErros, "VerificarSincronizacaoServidor / rolback");
                        }
                    }

                    if (retorno == true)
                    {
                        tran.Commit();
                    }
                    else
                    {
                        tran.Rollback();
                    }

                    conexaoSQLQtdRegistros.Close();
                }
                conexaoSQLServer.Close();

            }
            catch (Exception ex)
            {
                ConexaoSql.SetarConexao = "2";
                // An exception is logged with this routine's name, and false is returned without
                // any commit.
                UteisForms.ArquivoLog(LogsLocalDbErros, "VerificarSincronizacaoServidor " + ex.Message.ToString());
                conexaoSQLServer.Close();

                retorno = false;
            }

            return retorno;
        }

        public static bool ReEnviarPagamentosServidor(String DataInicial, String DataFinal)
        {
            // For each note in the range that exists on the server, payments are sent only when
            // the server note has none, BuyHelp is sent every time, and the local note is marked
            // 'S'.
            bool retorno = true;
            int q = 0;
            ConexaoSql conexaoSQLQtdRegistros = null;

            try
            {
                //Server
                ConexaoSql.SetarConexao = "1";
                conexaoSQLServer = new ConexaoSql();
                using (connServer = conexaoSQLServer.Open())
                {
                    rmNfSaidaDAO = new NfSaidaDAO(connServer);
                    rmNfSaidaItensDAO = new NfSaidaItensDAO(connServer);
                    rmNfSaidaPagamentoDAO = new NfSaidaPagamentoDAO(connServer);
                    rmRegistroSpedDAO = new RegistroSpedDAO(connServer);
                    rmContasReceberDAO = new ContaPagarReceberDAO(connServer);
                    rmVendaCartaoDAO = new VendaCartaoDAO(connServer);

                    rmUteisEstoque = new UteisEstoque(connServer);
                    tran = connServer.BeginTransaction();

                    //Local
                    ConexaoSql.SetarConexao = "2";
                    conexaoSQLLocal = new ConexaoSql();
                    using (connLocal = conexaoSQLLocal.Open())
                    {
                        rmNfSaidaDAO_local = new NfSaidaDAO(connLocal);
                        rmContasReceberDAO_local = new ContaPagarReceberDAO(connLocal);
                        rmRegistroSpedDAO_local = new RegistroSpedDAO(connLocal);
                        rmVendaCartaoDAO_local = new VendaCartaoDAO(connLocal);

                        tran_local = connLocal.BeginTransaction();

                        int r = 0, idnf = 0;

                        q++;
                        idMovimento = 0;
                        idCaixaTurno = 0;

                        conexaoSQLQtdRegistros = new ConexaoSql();
                        using (SqlConnection connSQLQtdRegistros = conexaoSQLQtdRegistros.Open())
                        {
                            DAO.NfSaidaDAO rmNfSaidaDAO_QtdRegistros = new NfSaidaDAO(connSQLQtdRegistros);

                            // All notes in the range are read, whatever their sincronizado flag.
                            foreach (NfSaida nfs in rmNfSaidaDAO_QtdRegistros.TodosRegistros(" WHERE NS.data_saida between '" + EscaparTextoSql(DataInicial) + "' AND '" + EscaparTextoSql(DataFinal) + "' ORDER BY NS.nf_saida_id"))
                            {
                                idnf = nfs.nf_saida_id;

                                int idNFsaidaServidor = LocalizarNotaServidor(nfs);
                                // Notes absent from the server are left untouched and unmarked.
                                if (idNFsaidaServidor > 0)
                                {
                                    // 0 means the server note has no payments yet. Because
                                    // payments are sent only then, rerunning over the same range
                                    // does not add them again.
                                    if (LocalizarPagamentoServidor(idNFsaidaServidor) == 0)
                                    {
                                        // Here the second argument is the server note id, which
                                        // EnviarNFSaidaPagamentos writes into each payment before
                                        // sending.
                                        if (!EnviarNFSaidaPagamentos(idnf, idNFsaidaServidor))
                                        {
                                            UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarVendasServidor / EnviarNFSaidaPagamentos( rolback) nf_saida_id:" + idnf.ToString());
                                            retorno = false;
                                            break;
                                        }
                                    }

                                    // BuyHelp has no presence check and runs for every matched
                                    // note.
                                    if (!EnviarNFSaidaBuyHelp(idnf, idNFsaidaServidor))
                                    {
                                        UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarVendasServidor / EnviarNFSaidaBuyHelp( rolback) nf_saida_id:" + idnf.ToString());
                                        retorno = false;
                                        break;
                                    }


                                    MensagemProcesando = "Tabela:" + q.ToString() + " -  Processando Tabela NF_SAIDA -   Reg.: " + r.ToString();

                                    // The note is marked 'S' even when its payments were already
                                    // present on the server.
                                    rmNfSaidaDAO_local.AtualizaSincronizacao(idnf, "S", tran_local);
                                }

                                r++;
                            }
                        }

                        // As in the other routines, the local commit or rollback follows retorno,
                        // and the server transaction follows the same flag right after.
                        if (retorno == true)
                        {
                            tran_local.Commit();
                            UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarVendasServidor / comitou ");
                        }
                        else
                        {
                            tran_local.Rollback();
                            UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarVendasServidor / rolback");
                        }
                    }

                    if (retorno == true)
                    {
                        tran.Commit();
                    }
                    else
                    {
                        tran.Rollback();
                    }

                    conexaoSQLQtdRegistros.Close();
                }
                conexaoSQLServer.Close();

            }
            catch (Exception ex)
            {
                ConexaoSql.SetarConexao = "2";
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarVendasServidor " + ex.Message.ToString());
                conexaoSQLServer.Close();

                retorno = false;
            }

            return retorno;
        }

        public static bool EnviarNFSaidaPagamentos(int idNFsaida, int idNFsaidaServidor)
        {
            // Returns true when the note has no payments or all of them were written. It returns
            // false on the first TabNFSaidaPagamento failure or on any exception.
            bool retorno = true;
            int q = 0;
            ConexaoSql conexaoSQLQtdRegistros = null;

            try
            {
                //Local
                ConexaoSql.SetarConexao = "2";
                // Uses its own local connection, separate from connLocal, so this read is not part
                // of the caller's tran_local.
                conexaoSQLQtdRegistros = new ConexaoSql();
                using (SqlConnection connSQLQtdRegistros = conexaoSQLQtdRegistros.Open())
                {

                    DAO.NfSaidaPagamentoDAO rmNfSaidaPagamentoDAO_QtdRegistros = new NfSaidaPagamentoDAO(connSQLQtdRegistros);

                    int r = 0;
                    q++;

                    foreach (NfSaidaPagamento nfp in rmNfSaidaPagamentoDAO_QtdRegistros.TodosRegistros(" WHERE E.nf_saida_id  = " + idNFsaida.ToString(), (SqlTransaction)null))
                    {
                        // Only the in-memory copy is pointed at the server note id; the local row
                        // keeps its own id.
                        nfp.nf_saida_id = idNFsaidaServidor;

                        // TabNFSaidaPagamento performs the write. Its false result stops the loop
                        // and makes the whole call return false.
                        if (!TabNFSaidaPagamento(nfp))
                        {
                            retorno = false;
                            break;
                        }

                        MensagemProcesando = "Tabela:" + q.ToString() + " -  Processando Tabela NF_SAIDA_PAGAMENTO -   Reg.: " + r.ToString();
                        r++;
                    }
                }
                conexaoSQLQtdRegistros.Close();

            }
            catch (Exception ex)
            {
                // The exception is logged and turned into a false result, so the caller can roll
                // back its batch.
                ConexaoSql.SetarConexao = "2";
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarNFSaidaPagamentos " + ex.Message.ToString());

                retorno = false;
            }

            return retorno;
        }

        public static bool EnviarPessoaValeCredito(int idNFsaida, int idNFsaidaServidor)
        {
            // Same contract as EnviarNFSaidaPagamentos: true on no rows or all written, false on
            // the first failed write or any exception.
            bool retorno = true;
            int q = 0;
            ConexaoSql conexaoSQLQtdRegistros = null;

            try
            {
                //Local
                ConexaoSql.SetarConexao = "2";
                conexaoSQLQtdRegistros = new ConexaoSql();
                using (SqlConnection connSQLQtdRegistros = conexaoSQLQtdRegistros.Open())
                {

                    DAO.Pessoa_ValeCreditoDAO rmPessoa_ValeCreditoDAO_QtdRegistros = new Pessoa_ValeCreditoDAO(connSQLQtdRegistros);

                    int r = 0;
                    q++;

                    // Reads the vale credito rows of the local note; each one is pointed in memory
                    // at the server note before TabPessoaValeCredito.
                    foreach (Pessoa_ValeCredito pvc in rmPessoa_ValeCreditoDAO_QtdRegistros.TodosRegistros(" WHERE nf_saida_id  = " + idNFsaida.ToString()))
                    {
                        pvc.nf_saida_id = idNFsaidaServidor;

                        // The first false stops the loop, so later rows of the note are not
                        // attempted.
                        if (!TabPessoaValeCredito(pvc))
                        {
                            retorno = false;
                            break;
                        }

                        MensagemProcesando = "Tabela:" + q.ToString() + " -  Processando Tabela NF_SAIDA_PAGAMENTO -   Reg.: " + r.ToString();
                        r++;
                    }
                }
                conexaoSQLQtdRegistros.Close();

            }
            catch (Exception ex)
            {
                // Failures are logged under EnviarValeCredito and reported as false, without
                // rethrowing.
                ConexaoSql.SetarConexao = "2";
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarValeCredito " + ex.Message.ToString());

                retorno = false;
            }

            return retorno;
        }
    }
}
