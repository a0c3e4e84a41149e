/*
 * Saves, loads and deletes electronic document manifests and their sections: contracting party,
 * payment with invoice and bank rows, CTe keys, route, loading and unloading places, driver and
 * vehicle. SalvaNota opens one connection and one transaction and builds every DAO into shared
 * fields. It then drives SalvarCabecalho and the private SalvarRegistro* helpers, which all write
 * through the shared tran, and commits only after the chosen path has run. The LocalizarRegistro*
 * methods each open a short-lived connection to load one row from an id given as text. The
 * Excluir* methods delete one row on their own connection, and all but the payment deletion first
 * check delete permission and write an audit entry.
 */
using DAO;
using POJOS;
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using UTEIS;

using Newtonsoft.Json;

using System.Net.Http.Headers;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Serialization.Json;

namespace BLL
{
    /// <summary>
    /// Keeps connection, transaction and DAO state in fields so the private save helpers can reach
    /// it. SalvaNota sets all of this state, and AlterarCabecalho sets only the header DAO. It must
    /// be set before any helper runs, and each call replaces what the previous call left.
    /// </summary>
    public class NfSaidaManifestoDocumentoBll
    {
        #region "Atributes"

        /// <summary>
        /// Transaction opened by SalvaNota or AlterarCabecalho and passed to every insert and
        /// update the helpers make. A run that leaves before Commit therefore leaves all of those
        /// writes uncommitted.
        /// </summary>
        private SqlTransaction tran;
        /// <summary>
        /// Connection factory; SalvaNota and AlterarCabecalho replace this initial instance with a
        /// new one on each call, while the lookup and delete methods use their own local instances
        /// instead.
        /// </summary>
        private DB.ConexaoSql conexaoSQL = new DB.ConexaoSql();
        /// <summary>
        /// Assigned by the using statements in SalvaNota and AlterarCabecalho and disposed when
        /// those blocks end, so it is only usable while one of those calls is running.
        /// </summary>
        private SqlConnection conn;
        /// <summary>
        /// DAOs for the header and for each section, all built on the same conn inside SalvaNota;
        /// the helpers reach them only through these fields. The contracting-party DAO below also
        /// carries the payment, invoice and bank operations.
        /// </summary>
        private NfSaidaManifestoDocumentoDAO rmNfSaidaManifestoDocumentoDAO;
        private NfSaidaManifestoDocumentoContratanteDAO rmNfSaidaManifestoDocumentoContratanteDAO;
        private NfSaidaManifestoDocumentoCteDAO rmNfSaidaManifestoDocumentoCteDAO;
        private NfSaidaManifestoDocumentoPercursoDAO rmNfSaidaManifestoDocumentoPercursoDAO;
        private NfSaidaManifestoDocumentoCarregamentoDAO rmNfSaidaManifestoDocumentoCarregamentoDAO;
        private NfSaidaManifestoDocumentoDescarregamentoDAO rmNfSaidaManifestoDocumentoDescarregamentoDAO;
        private NfSaidaManifestoDocumentoMotoristaDAO rmNfSaidaManifestoDocumentoMotoristaDAO;

        private NfSaidaManifestoDocumentoVeiculoDAO rmNfSaidaManifestoDocumentoVeiculoDAO;
        #endregion

        /// <summary>
        /// Id of the header inserted by the last SalvarCabecalho that reached its insert, read back
        /// from the model after InserirRegistro.
        /// </summary>
        private int IdNfSaidaManifestacaoDocumento;

        /// <summary>
        /// Deletes a manifest header and returns the DAO's result, or false when permission is
        /// denied. The permission check runs before any connection opens, using the form name, the
        /// logged-in id and the flags "D" and "R"; on refusal the user gets a message box. The
        /// delete runs on its own connection without a transaction and is audited with operation
        /// code "2".
        /// </summary>
        public bool ExcluirRegistro(NfSaidaManifestoDocumento model, string NomeForm)
        {
            bool retorno = false;

            try
            {
                if (!UteisForms.Permissoes("D", NomeForm, ConfigRetaguarda.IdLogin, "R"))
                {
                    MessageBox.Show("Usuário sem acesso a exclusão!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                // Local factory and connection that shadow the fields, so a deletion does not
                // disturb the state SalvaNota relies on.
                DB.ConexaoSql conexaoSQL = new DB.ConexaoSql();
                using (SqlConnection conn = conexaoSQL.Open())
                {
                    NfSaidaManifestoDocumentoDAO rmNfSaidaManifestoDocumentoDAO = new NfSaidaManifestoDocumentoDAO(conn);
                    retorno = rmNfSaidaManifestoDocumentoDAO.ExcluirRegistro(model);
                    // The audit entry is attributed to the model's usuario_alteracao_id, whereas
                    // the section deletions below use ConfigRetaguarda.IdUsuario. The entry is
                    // written after the delete, so it records a row that is already gone.
                    AuditoriaDAO.InsereRegistro(model.usuario_alteracao_id, UteisForms.DataServidor(), "Manifesto Eletrônico de Documentos", "Excluir o registro : " + model.nf_saida_manifesto_documento_id.ToString() + "  Nº nota : " + model.nMDF.ToString(), NomeForm, "2", UteisEmpresa.IdEmpresa, null);
                    MessageBox.Show("Registro : " + model.nf_saida_manifesto_documento_id.ToString() + " Nº nota : " + model.nMDF.ToString() + " excluído com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (System.Exception erro)
            {
                // Any exception from the permission check, the delete or the audit reaches the
                // caller; no message box is shown for it here.
                throw erro;
            }

            return retorno;
        }

        /// <summary>
        /// Loads one header by an id given as text. An empty string returns null at once. Text that
        /// ValidaConvertStringTOInt rejects also ends with null because no query runs. Callers must
        /// therefore read null as either not found or not a number. For "42", the DAO is asked for
        /// record 42.
        /// </summary>
        public NfSaidaManifestoDocumento LocalizarRegistro(String Id)
        {
            NfSaidaManifestoDocumento retorno = null;

            // Only the exact empty string is caught here; any other text, such as spaces, goes on
            // to the numeric check.
            if (Id == "")
            {
                return retorno;
            }

            try
            {
                bool Check = UteisForms.ValidaConvertStringTOInt(Id);

                if (Check == true)
                {
                    DB.ConexaoSql conexaoSQL = new DB.ConexaoSql();
                    using (SqlConnection conn = conexaoSQL.Open())
                    {
                        NfSaidaManifestoDocumentoDAO rmNfSaidaManifestoDocumentoDAO = new NfSaidaManifestoDocumentoDAO(conn);
                        // Int32.Parse is reached only after the conversion check above accepted
                        // the text.
                        retorno = rmNfSaidaManifestoDocumentoDAO.LocalizarRegistro(Int32.Parse(Id));
                        // Closes through the factory while still inside the using block; the block
                        // then disposes the same connection.
                        conexaoSQL.Close();
                    }
                }
            }
            catch (System.Exception erro)
            {
                throw erro;
            }

            return retorno;
        }

        /// <summary>
        /// Saves a manifest and its sections in one transaction. When _acao is "incluir", it
        /// inserts the header and then every section in a fixed order. Any other _acao value takes
        /// the edit path, where Situacao names the single section to save. Each _acao* string tells
        /// the matching helper to insert ("incluir") or update ("alterar"); other values make that
        /// helper do nothing. Returns true after Commit. Returns false without committing only when
        /// the header cannot be numbered.
        /// </summary>
        public Boolean SalvaNota(NfSaidaManifestoDocumento model, NfSaidaManifestoDocumentoCte modelCte, NfSaidaManifestoDocumentoPercurso modelPercurso, string _acao, string _acaoCte, string _acaoPercurso, string NomeForm, string Situacao, NfSaidaManifestoDocumentoCarregamento modelCarregamento, string _acaoCarregamento, NfSaidaManifestoDocumentoDescarregamento modelDescarregamento, string _acaoDescarregamento, NfSaidaManifestoDocumentoMotorista modelMotorista, string _acaoMotorista, NfSaidaManifestoDocumentoVeiculo modelVeiculo, string _acaoVeiculo, NfSaidaManifestoDocumentoContratante modelContratante, string _acaoContratante, NfSaidaManifestoDocumentoPagamento modelPagamento, string _acaoPagamento, NfSaidaManifestoDocumentoPagamentoFaturas modelPagamentoFatura, string _acaoPagamentoFatura, NfSaidaManifestoDocumentoPagamentoBancos modelPagamentoBanco, string _acaoPagamentoBanco)
        {
            // Stays true on every path that reaches Commit; each false return leaves the method
            // before that point.
            Boolean retorno = true;

            try
            {
                // A fresh factory and connection on every call; the using disposes conn when the
                // method exits, including through the early false returns and through exceptions.
                conexaoSQL = new DB.ConexaoSql();
                using (conn = conexaoSQL.Open())
                {
                    // All DAOs are created on this one connection before the transaction begins,
                    // so that the helpers can hand tran to them and every write shares the same
                    // connection.
                    rmNfSaidaManifestoDocumentoDAO = new NfSaidaManifestoDocumentoDAO(conn);
                    rmNfSaidaManifestoDocumentoCteDAO = new NfSaidaManifestoDocumentoCteDAO(conn);
                    rmNfSaidaManifestoDocumentoPercursoDAO = new NfSaidaManifestoDocumentoPercursoDAO(conn);
                    rmNfSaidaManifestoDocumentoCarregamentoDAO = new NfSaidaManifestoDocumentoCarregamentoDAO(conn);
                    rmNfSaidaManifestoDocumentoDescarregamentoDAO = new NfSaidaManifestoDocumentoDescarregamentoDAO(conn);
                    rmNfSaidaManifestoDocumentoMotoristaDAO = new NfSaidaManifestoDocumentoMotoristaDAO(conn);
                    rmNfSaidaManifestoDocumentoVeiculoDAO = new NfSaidaManifestoDocumentoVeiculoDAO(conn);
                    rmNfSaidaManifestoDocumentoContratanteDAO = new NfSaidaManifestoDocumentoContratanteDAO(conn);

                    // Every write below passes this transaction, and only the Commit at the end
                    // makes them permanent. A return inside the using skips Commit, and disposing
                    // the connection then discards the uncommitted work.
                    tran = conn.BeginTransaction();

                    if (_acao == "incluir")
                    {
                        // The header goes first because each section is tied to the header id
                        // found in model.nf_saida_manifesto_documento_id once SalvarCabecalho has
                        // inserted it.
                        retorno = SalvarCabecalho(model, NomeForm);

                        // SalvarCabecalho gives false only when numbering starts at 1 and no
                        // initial number is configured; no header row exists then, so nothing else
                        // is attempted.
                        if (retorno)
                        {                            
                            // SALVA CONTRATANTE
                            modelContratante.nf_saida_manifesto_documento_id = model.nf_saida_manifesto_documento_id;
                            // The helpers return true or throw, so a failure of a section normally
                            // arrives as an exception handled by the catch below rather than as
                            // this false branch.
                            if (!SalvarRegistroContratante(modelContratante, _acaoContratante))
                            {
                                return false;
                            }

                            // SALVA PAGAMENTO
                            modelPagamento.nf_saida_manifesto_documento_id = model.nf_saida_manifesto_documento_id;
                            // Payment must be saved before its invoice and bank rows, because both
                            // take their nf_saida_manifesto_documento_pagamento_id from the
                            // payment model after its save.
                            if (SalvarRegistroPagamento(modelPagamento, _acaoPagamento))
                            {
                                // If the payment insert was skipped because contratante_id was not
                                // positive, the id copied here is whatever modelPagamento already
                                // held; when that is 0, the invoice and bank helpers skip their
                                // inserts as well.
                                modelPagamentoFatura.nf_saida_manifesto_documento_pagamento_id = modelPagamento.nf_saida_manifesto_documento_pagamento_id;
                                modelPagamentoBanco.nf_saida_manifesto_documento_pagamento_id = modelPagamento.nf_saida_manifesto_documento_pagamento_id;
                            }
                            else
                            {
                                return false;
                            }

                            // SALVA PAGAMENTO FATURA
                            if (!SalvarRegistroPagamentoFatura(modelPagamentoFatura, _acaoPagamentoFatura))
                            {
                                return false;
                            }

                            // SALVA PAGAMENTO BANCO
                            if (!SalvarRegistroPagamentoBanco(modelPagamentoBanco, _acaoPagamentoBanco))
                            {
                                return false;
                            }

                            // SALVA CTE
                            modelCte.nf_saida_manifesto_documento_id = model.nf_saida_manifesto_documento_id;
                            // Each section is stamped with the header id just before its helper
                            // runs. A helper that skips its insert, here because chCTe is empty,
                            // still lets the run continue.
                            if (!SalvarRegistroCte(modelCte, _acaoCte))
                            {
                                return false;
                            }

                            // SALVA PERCURSO
                            modelPercurso.nf_saida_manifesto_documento_id = model.nf_saida_manifesto_documento_id;
                            if (!SalvarRegistroPercurso(modelPercurso, _acaoPercurso))
                            {
                                return false;
                            }


                            // SALVA CARREGAMENTO
                            modelCarregamento.nf_saida_manifesto_documento_id = model.nf_saida_manifesto_documento_id;
                            // Loading and unloading follow the route and are each inserted only
                            // when their municipality code text is non-empty.
                            if (!SalvarRegistroCarregamento(modelCarregamento, _acaoCarregamento))
                            {
                                return false;
                            }

                            // SALVA DESCARREGAMENTO
                            modelDescarregamento.nf_saida_manifesto_documento_id = model.nf_saida_manifesto_documento_id;
                            if (!SalvarRegistroDescarregamento(modelDescarregamento, _acaoDescarregamento))
                            {
                                return false;
                            }


                            // SALVA MOTORISTA
                            modelMotorista.nf_saida_manifesto_documento_id = model.nf_saida_manifesto_documento_id;
                            if (!SalvarRegistroMotorista(modelMotorista, _acaoMotorista))
                            {
                                return false;
                            }


                            // SALVA VEICULO
                            modelVeiculo.nf_saida_manifesto_documento_id = model.nf_saida_manifesto_documento_id;
                            // The vehicle is the last section; after it, control falls through to
                            // the Commit below the branch.
                            if (!SalvarRegistroVeiculo(modelVeiculo, _acaoVeiculo))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Edit path: no header write happens here, since AlterarCabecalho updates
                        // the header separately, and Situacao picks the section. The tests are
                        // separate ifs, but Situacao holds one value, so at most one branch runs.
                        // An unrecognised value saves nothing and commits an empty transaction.
                        if (Situacao == "Contratante")
                        {
                            // SALVA CONTRATANTE
                            modelContratante.nf_saida_manifesto_documento_id = model.nf_saida_manifesto_documento_id;
                            if (!SalvarRegistroContratante(modelContratante, _acaoContratante))
                            {
                                return false;
                            }
                        }

                        // Saves payment, then invoice, then bank, copying the payment id into both
                        // child models exactly as the insert path does.
                        if (Situacao == "ContratantePagamento")
                        {
                            // SALVA PAGAMENTO
                            modelPagamento.nf_saida_manifesto_documento_id = model.nf_saida_manifesto_documento_id;
                            if (SalvarRegistroPagamento(modelPagamento, _acaoPagamento))
                            {
                                modelPagamentoFatura.nf_saida_manifesto_documento_pagamento_id = modelPagamento.nf_saida_manifesto_documento_pagamento_id;
                                modelPagamentoBanco.nf_saida_manifesto_documento_pagamento_id = modelPagamento.nf_saida_manifesto_documento_pagamento_id;

                                // SALVA PAGAMENTO FATURA
                                if (!SalvarRegistroPagamentoFatura(modelPagamentoFatura, _acaoPagamentoFatura))
                                {
                                    return false;
                                }

                                // SALVA PAGAMENTO BANCO
                                if (!SalvarRegistroPagamentoBanco(modelPagamentoBanco, _acaoPagamentoBanco))
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }

                        }

                        // A single CTe row is inserted or updated depending on _acaoCte; an insert
                        // with an empty chCTe is skipped.
                        if (Situacao == "Cte")
                        {
                            // SALVA CTE
                            modelCte.nf_saida_manifesto_documento_id = model.nf_saida_manifesto_documento_id;

                            if (!SalvarRegistroCte(modelCte, _acaoCte))
                            {
                                return false;
                            }
                        }


                        // A single route row; an insert needs a non-empty UFPer.
                        if (Situacao == "Percurso")
                        {
                            // SALVA PERCURSO
                            modelPercurso.nf_saida_manifesto_documento_id = model.nf_saida_manifesto_documento_id;

                            if (!SalvarRegistroPercurso(modelPercurso, _acaoPercurso))
                            {
                                return false;
                            }
                        }

                        // A single loading place; an insert needs a non-empty cMunCarrega.
                        if (Situacao == "Carregamento")
                        {
                            // SALVA CARREGAMENTO
                            modelCarregamento.nf_saida_manifesto_documento_id = model.nf_saida_manifesto_documento_id;
                            if (!SalvarRegistroCarregamento(modelCarregamento, _acaoCarregamento))
                            {
                                return false;
                            }
                        }

                        // A single unloading place; an insert needs a non-empty cMunDescarga.
                        if (Situacao == "Descarregamento")
                        {
                            // SALVA DESCARREGAMENTO
                            modelDescarregamento.nf_saida_manifesto_documento_id = model.nf_saida_manifesto_documento_id;
                            if (!SalvarRegistroDescarregamento(modelDescarregamento, _acaoDescarregamento))
                            {
                                return false;
                            }
                        }

                        // The driver and vehicle branches discard the helper result; since those
                        // helpers only return true or throw, the outcome matches the checked
                        // branches above.
                        if (Situacao == "Motorista")
                        {
                            // SALVA MOTORISTA
                            modelMotorista.nf_saida_manifesto_documento_id = model.nf_saida_manifesto_documento_id;
                            SalvarRegistroMotorista(modelMotorista, _acaoMotorista);
                        }

                        if (Situacao == "Veiculo")
                        {
                            // SALVA VEICULO
                            modelVeiculo.nf_saida_manifesto_documento_id = model.nf_saida_manifesto_documento_id;
                            SalvarRegistroVeiculo(modelVeiculo, _acaoVeiculo);
                        }
                    }
                    // Reached only when the chosen path finished without returning early; commits
                    // every insert and update made through tran during this call.
                    tran.Commit();

                }

            }
            catch (System.Exception erro)
            {
                // Logs the message through MsgErroException and rethrows. The transaction was
                // never committed, so its writes are discarded once the using block has closed the
                // connection.
                MsgErroException.GeraMsgException("Metodo : PrevendaBll.SalvaNota\n Erro :" + erro.Message);
                throw erro;
            }

            return retorno;

        }

        /// <summary>
        /// Inserts the vehicle row only when the action is "incluir" and veiculo_id is positive, so
        /// an unselected vehicle with id 0 adds nothing. "alterar" updates without that check, and
        /// any other action does nothing. Uses the shared DAO field and tran, so it only works
        /// inside SalvaNota after both are set. Always returns true; errors are logged and
        /// rethrown.
        /// </summary>
        private Boolean SalvarRegistroVeiculo(NfSaidaManifestoDocumentoVeiculo modelVeiculo, string _acaoVeiculo)
        {
            Boolean retorno = true;

            try
            {
                if (_acaoVeiculo == "incluir")
                {
                    if (modelVeiculo.veiculo_id > 0)
                    {
                        rmNfSaidaManifestoDocumentoVeiculoDAO.InserirRegistro(modelVeiculo, tran);
                    }
                }
                else if (_acaoVeiculo == "alterar")
                {
                    rmNfSaidaManifestoDocumentoVeiculoDAO.AtualizarRegistro(modelVeiculo, tran);

                }
            }
            catch (Exception erro)
            {
                // The bare throw keeps the original stack trace; SalvaNota's catch then logs the
                // message again before rethrowing.
                MsgErroException.GeraMsgException("Metodo : PreVendaBll.SalvarRegistroItem\n Erro :" + erro.Message);
                throw;
            }

            return retorno;
        }

        /// <summary>
        /// Same pattern as the vehicle helper, keyed on motorista_id: an insert happens only for a
        /// positive id, an update happens for "alterar" without checks, and the result is always
        /// true unless an exception is thrown.
        /// </summary>
        private Boolean SalvarRegistroMotorista(NfSaidaManifestoDocumentoMotorista modelMotorista, string _acaoMotorista)
        {
            Boolean retorno = true;

            try
            {
                if (_acaoMotorista == "incluir")
                {
                    if (modelMotorista.motorista_id > 0)
                    {
                        rmNfSaidaManifestoDocumentoMotoristaDAO.InserirRegistro(modelMotorista, tran);
                    }
                }
                else if (_acaoMotorista == "alterar")
                {
                    rmNfSaidaManifestoDocumentoMotoristaDAO.AtualizarRegistro(modelMotorista, tran);

                }
            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : PreVendaBll.SalvarRegistroItem\n Erro :" + erro.Message);
                throw;
            }

            return retorno;
        }

        /// <summary>
        /// Inserts an unloading place only when cMunDescarga is not the empty string; updates for
        /// "alterar" regardless. Relies on the shared DAO and tran set in SalvaNota.
        /// </summary>
        private Boolean SalvarRegistroDescarregamento(NfSaidaManifestoDocumentoDescarregamento modelDescarregamento, string _acaoDescarregamento)
        {
            Boolean retorno = true;

            try
            {
                if (_acaoDescarregamento == "incluir")
                {
                    if (modelDescarregamento.cMunDescarga != "")
                    {
                        rmNfSaidaManifestoDocumentoDescarregamentoDAO.InserirRegistro(modelDescarregamento, tran);
                    }
                }
                else if (_acaoDescarregamento == "alterar")
                {
                    rmNfSaidaManifestoDocumentoDescarregamentoDAO.AtualizarRegistro(modelDescarregamento, tran);

                }
            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : PreVendaBll.SalvarRegistroItem\n Erro :" + erro.Message);
                throw;
            }

            return retorno;
        }

        /// <summary>
        /// Inserts a loading place only when cMunCarrega is not the empty string; updates for
        /// "alterar" regardless. Relies on the shared DAO and tran set in SalvaNota.
        /// </summary>
        private Boolean SalvarRegistroCarregamento(NfSaidaManifestoDocumentoCarregamento modelCarregamento, string _acaoCarregamento)
        {
            Boolean retorno = true;

            try
            {
                if (_acaoCarregamento == "incluir")
                {
                    if (modelCarregamento.cMunCarrega != "")
                    {
                        rmNfSaidaManifestoDocumentoCarregamentoDAO.InserirRegistro(modelCarregamento, tran);
                    }
                }
                else if (_acaoCarregamento == "alterar")
                {
                    rmNfSaidaManifestoDocumentoCarregamentoDAO.AtualizarRegistro(modelCarregamento, tran);

                }
            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : PreVendaBll.SalvarRegistroItem\n Erro :" + erro.Message);
                throw;
            }

            return retorno;
        }

        /// <summary>
        /// Inserts a route row only when UFPer is not the empty string; updates for "alterar"
        /// regardless. Relies on the shared DAO and tran set in SalvaNota.
        /// </summary>
        private Boolean SalvarRegistroPercurso(NfSaidaManifestoDocumentoPercurso modelPercurso, string _acaoPercurso)
        {
            Boolean retorno = true;

            try
            {
                if (_acaoPercurso == "incluir")
                {
                    if (modelPercurso.UFPer != "")
                    {
                        rmNfSaidaManifestoDocumentoPercursoDAO.InserirRegistro(modelPercurso, tran);
                    }
                }
                else if (_acaoPercurso == "alterar")
                {
                    rmNfSaidaManifestoDocumentoPercursoDAO.AtualizarRegistro(modelPercurso, tran);

                }
            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : PreVendaBll.SalvarRegistroItem\n Erro :" + erro.Message);
                throw;
            }

            return retorno;
        }

        /// <summary>
        /// Inserts a CTe row only when chCTe is not the empty string, and updates for "alterar"
        /// with no check. The action string is whatever SalvaNota passes as _acaoCte.
        /// </summary>
        private Boolean SalvarRegistroCte(NfSaidaManifestoDocumentoCte modelCte, string _acaoNfe)
        {
            Boolean retorno = true;

            try
            {
                if (_acaoNfe == "incluir")
                {
                    if (modelCte.chCTe != "")
                    {
                        rmNfSaidaManifestoDocumentoCteDAO.InserirRegistro(modelCte, tran);
                    }
                }
                else if (_acaoNfe == "alterar")
                {
                    rmNfSaidaManifestoDocumentoCteDAO.AtualizarRegistro(modelCte, tran);

                }
            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : PreVendaBll.SalvarRegistroItem\n Erro :" + erro.Message);
                throw;
            }

            return retorno;
        }

        /// <summary>
        /// Inserts the contracting party only when contratante_id is positive, and updates for
        /// "alterar" without that check. Uses the contracting-party DAO field and tran that
        /// SalvaNota set up.
        /// </summary>
        private Boolean SalvarRegistroContratante(NfSaidaManifestoDocumentoContratante model, string _acaoNfe)
        {
            Boolean retorno = true;

            try
            {
                if (_acaoNfe == "incluir")
                {
                    if (model.contratante_id > 0)
                    {
                        rmNfSaidaManifestoDocumentoContratanteDAO.InserirRegistro(model, tran);
                    }
                }
                else if (_acaoNfe == "alterar")
                {
                    rmNfSaidaManifestoDocumentoContratanteDAO.AtualizarRegistro(model, tran);
                }
            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : PreVendaBll.SalvarRegistroItem\n Erro :" + erro.Message);
                throw;
            }

            return retorno;
        }

        /// <summary>
        /// Saves the payment through the contracting-party DAO. An insert happens only when the
        /// payment model's own contratante_id is positive. SalvaNota reads
        /// nf_saida_manifesto_documento_pagamento_id from this model afterwards, to tie the invoice
        /// and bank rows to this payment.
        /// </summary>
        private Boolean SalvarRegistroPagamento(NfSaidaManifestoDocumentoPagamento model, string _acaoNfe)
        {
            Boolean retorno = true;

            try
            {
                if (_acaoNfe == "incluir")
                {
                    if (model.contratante_id > 0)
                    {
                        rmNfSaidaManifestoDocumentoContratanteDAO.InserirRegistroPagamento(model, tran);
                    }
                }
                else if (_acaoNfe == "alterar")
                {
                    rmNfSaidaManifestoDocumentoContratanteDAO.AtualizarRegistroPagamento(model, tran);
                }
            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : PreVendaBll.SalvarRegistroItem\n Erro :" + erro.Message);
                throw;
            }

            return retorno;
        }

        /// <summary>
        /// An invoice is written only when UteisForms.IsDate accepts the text form of
        /// vencimento_parcela. An insert also needs a positive payment id. An invoice without a
        /// usable due date is therefore neither inserted nor updated, and the method still returns
        /// true.
        /// </summary>
        private Boolean SalvarRegistroPagamentoFatura(NfSaidaManifestoDocumentoPagamentoFaturas model, string _acaoNfe)
        {
            Boolean retorno = true;

            try
            {
                if (_acaoNfe == "incluir")
                {
                    if (model.nf_saida_manifesto_documento_pagamento_id > 0)
                    {
                        if (UteisForms.IsDate(model.vencimento_parcela.ToString()))
                        {
                            rmNfSaidaManifestoDocumentoContratanteDAO.InserirRegistroPagamentoFatura(model, tran);
                        }
                    }
                }
                else if (_acaoNfe == "alterar")
                {
                    if (UteisForms.IsDate(model.vencimento_parcela.ToString()))
                    {
                        rmNfSaidaManifestoDocumentoContratanteDAO.AtualizarRegistroPagamentoFaturas(model, tran);
                    }
                }
            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : PreVendaBll.SalvarRegistroItem\n Erro :" + erro.Message);
                throw;
            }

            return retorno;
        }

        /// <summary>
        /// Both actions require codBanco to have non-empty text, and an insert also needs a
        /// positive payment id. For example, with payment id 0, nothing is inserted even if a bank
        /// code is present.
        /// </summary>
        private Boolean SalvarRegistroPagamentoBanco(NfSaidaManifestoDocumentoPagamentoBancos model, string _acaoNfe)
        {
            Boolean retorno = true;

            try
            {
                if (_acaoNfe == "incluir")
                {
                    if (model.nf_saida_manifesto_documento_pagamento_id > 0 && model.codBanco.ToString() != "")
                    {
                        rmNfSaidaManifestoDocumentoContratanteDAO.InserirRegistroPagamentoBanco(model, tran);
                    }
                }
                else if (_acaoNfe == "alterar" && model.codBanco.ToString() != "")
                {
                    rmNfSaidaManifestoDocumentoContratanteDAO.AtualizarRegistroPagamentoBancos(model, tran);

                }
            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : PreVendaBll.SalvarRegistroItem\n Erro :" + erro.Message);
                throw;
            }

            return retorno;
        }        

        /// <summary>
        /// Numbers and inserts the manifest header inside the shared transaction. Returns false
        /// only when the first number is due and none is configured, in which case nothing is
        /// written. On success it audits the insert with operation code "1" and stores the new id
        /// in IdNfSaidaManifestacaoDocumento.
        /// </summary>
        private Boolean SalvarCabecalho(NfSaidaManifestoDocumento model, string NomeForm)
        {
            Boolean retorno = true;

            try
            {
                // GERA O Nº DA NOTA - MDF-e
                int nMDF = 0;
                // Asked for the company in UteisEmpresa.IdEmpresa and the model's series and model
                // code, using the shared transaction so it runs on the same connection as the
                // insert that follows.
                nMDF = rmNfSaidaManifestoDocumentoDAO.retornaNmdf(UteisEmpresa.IdEmpresa, model.serie, model.modelo, tran);

                // A result of 1 is replaced by the configured starting number. With
                // numero_inicial_cte = 500, the header gets nMDF 500. Any other result, such as
                // 37, is used as it stands.
                if (nMDF == 1)
                {
                    if(UteisEmpresa.numero_inicial_cte <= 0)
                    {
                        MessageBox.Show("Favor configurar o número inicial da CTe", "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // Leaves before any insert, so SalvaNota returns false and never commits.
                        return false;
                    }

                    nMDF = UteisEmpresa.numero_inicial_cte;
                }

                // The chosen number is written into the model so the insert stores it and the
                // audit text below can show it.
                model.nMDF = nMDF;
                rmNfSaidaManifestoDocumentoDAO.InserirRegistro(model, tran);

                // The audit entry uses the id read from model after InserirRegistro and is
                // attributed to ConfigRetaguarda.IdUsuario.
                AuditoriaDAO.InsereRegistro(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Manifesto Eletrônico de Documentos", "Inseriu o registro : " + model.nf_saida_manifesto_documento_id.ToString() + " Nº Nota : " + model.nMDF.ToString(), NomeForm, "1", UteisEmpresa.IdEmpresa, null);

                IdNfSaidaManifestacaoDocumento = model.nf_saida_manifesto_documento_id;
            }
            catch (Exception erro)
            {
                // retorno is set to false before the rethrow, but the method exits through the
                // exception, so callers never receive that false value.
                MsgErroException.GeraMsgException("Metodo : PreVendaBll.SalvarCabecalho\n Erro :" + erro.Message);
                retorno = false;
                throw erro;
            }

            return retorno;
        }

        /// <summary>
        /// Updates the header by itself, with its own connection and transaction, separate from
        /// SalvaNota; only the header DAO field is rebuilt. The audit write comes after Commit. If
        /// the audit throws, the update is already permanent and the caller still gets the
        /// exception. The entry carries the same text and operation code "1" as the insert audit.
        /// </summary>
        public Boolean AlterarCabecalho(NfSaidaManifestoDocumento model, string NomeForm)
        {
            Boolean retorno = true;

            try
            {
                conexaoSQL = new DB.ConexaoSql();
                using (conn = conexaoSQL.Open())
                {
                    rmNfSaidaManifestoDocumentoDAO = new NfSaidaManifestoDocumentoDAO(conn);

                    // Overwrites the shared tran field; SalvaNota opens its own on its next call,
                    // so the two never share a transaction.
                    tran = conn.BeginTransaction();

                    rmNfSaidaManifestoDocumentoDAO.AtualizarRegistro(model, tran);

                    tran.Commit();

                    AuditoriaDAO.InsereRegistro(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Manifesto Eletrônico de Documentos", "Inseriu o registro : " + model.nf_saida_manifesto_documento_id.ToString() + " Nº Nota : " + model.nMDF.ToString(), NomeForm, "1", UteisEmpresa.IdEmpresa, null);

                }
            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : PreVendaBll.SalvarCabecalho\n Erro :" + erro.Message);
                retorno = false;
                throw erro;
            }

            return retorno;
        }



        /// <summary>
        /// Returns false for a null form; otherwise the result comes from
        /// UteisForms.campoObrigatorio applied to that form.
        /// </summary>
        public Boolean ValidaSalvar(NfSaidaManifestoDocumento model, Form NomeForm)
        {

            if (NomeForm == null)
            {
                return false;
            }

            if (UteisForms.campoObrigatorio(NomeForm) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same pattern as LocalizarRegistro but with the CTe DAO. Empty or non-numeric text gives
        /// null without a query, and "7" loads CTe row 7.
        /// </summary>
        public NfSaidaManifestoDocumentoCte LocalizarRegistroCte(String Id)
        {
            NfSaidaManifestoDocumentoCte retorno = null;

            if (Id == "")
            {
                return retorno;
            }

            try
            {
                bool Check = UteisForms.ValidaConvertStringTOInt(Id);

                if (Check == true)
                {
                    DB.ConexaoSql conexaoSQL = new DB.ConexaoSql();
                    using (SqlConnection conn = conexaoSQL.Open())
                    {
                        NfSaidaManifestoDocumentoCteDAO rm = new NfSaidaManifestoDocumentoCteDAO(conn);
                        retorno = rm.LocalizarRegistro(Int32.Parse(Id));
                        conexaoSQL.Close();
                    }
                }
            }
            catch (System.Exception erro)
            {
                throw erro;
            }

            return retorno;
        }

        /// <summary>
        /// Loads one route row by its id given as text. Empty or non-numeric text returns null and
        /// opens no connection.
        /// </summary>
        public NfSaidaManifestoDocumentoPercurso LocalizarRegistroPercurso(String Id)
        {
            NfSaidaManifestoDocumentoPercurso retorno = null;

            if (Id == "")
            {
                return retorno;
            }

            try
            {
                bool Check = UteisForms.ValidaConvertStringTOInt(Id);

                if (Check == true)
                {
                    DB.ConexaoSql conexaoSQL = new DB.ConexaoSql();
                    using (SqlConnection conn = conexaoSQL.Open())
                    {
                        NfSaidaManifestoDocumentoPercursoDAO rm = new NfSaidaManifestoDocumentoPercursoDAO(conn);
                        retorno = rm.LocalizarRegistro(Int32.Parse(Id));
                        conexaoSQL.Close();
                    }
                }
            }
            catch (System.Exception erro)
            {
                throw erro;
            }

            return retorno;
        }

        /// <summary>
        /// Loads one loading-place row by its id given as text. Empty or non-numeric text returns
        /// null and opens no connection.
        /// </summary>
        public NfSaidaManifestoDocumentoCarregamento LocalizarRegistroCarregamento(String Id)
        {
            NfSaidaManifestoDocumentoCarregamento retorno = null;

            if (Id == "")
            {
                return retorno;
            }

            try
            {
                bool Check = UteisForms.ValidaConvertStringTOInt(Id);

                if (Check == true)
                {
                    DB.ConexaoSql conexaoSQL = new DB.ConexaoSql();
                    using (SqlConnection conn = conexaoSQL.Open())
                    {
                        NfSaidaManifestoDocumentoCarregamentoDAO rm = new NfSaidaManifestoDocumentoCarregamentoDAO(conn);
                        retorno = rm.LocalizarRegistro(Int32.Parse(Id));
                        conexaoSQL.Close();
                    }
                }
            }
            catch (System.Exception erro)
            {
                throw erro;
            }

            return retorno;
        }

        /// <summary>
        /// Loads one unloading-place row by its id given as text. Empty or non-numeric text returns
        /// null and opens no connection.
        /// </summary>
        public NfSaidaManifestoDocumentoDescarregamento LocalizarRegistroDescarregamento(String Id)
        {
            NfSaidaManifestoDocumentoDescarregamento retorno = null;

            if (Id == "")
            {
                return retorno;
            }

            try
            {
                bool Check = UteisForms.ValidaConvertStringTOInt(Id);

                if (Check == true)
                {
                    DB.ConexaoSql conexaoSQL = new DB.ConexaoSql();
                    using (SqlConnection conn = conexaoSQL.Open())
                    {
                        NfSaidaManifestoDocumentoDescarregamentoDAO rm = new NfSaidaManifestoDocumentoDescarregamentoDAO(conn);
                        retorno = rm.LocalizarRegistro(Int32.Parse(Id));
                        conexaoSQL.Close();
                    }
                }
            }
            catch (System.Exception erro)
            {
                throw erro;
            }

            return retorno;
        }

        /// <summary>
        /// Loads one vehicle row by its id given as text. Empty or non-numeric text returns null
        /// and opens no connection.
        /// </summary>
        public NfSaidaManifestoDocumentoVeiculo LocalizarRegistroVeiculo(String Id)
        {
            NfSaidaManifestoDocumentoVeiculo retorno = null;

            if (Id == "")
            {
                return retorno;
            }

            try
            {
                bool Check = UteisForms.ValidaConvertStringTOInt(Id);

                if (Check == true)
                {
                    DB.ConexaoSql conexaoSQL = new DB.ConexaoSql();
                    using (SqlConnection conn = conexaoSQL.Open())
                    {
                        NfSaidaManifestoDocumentoVeiculoDAO rm = new NfSaidaManifestoDocumentoVeiculoDAO(conn);
                        retorno = rm.LocalizarRegistro(Int32.Parse(Id));
                        conexaoSQL.Close();
                    }
                }
            }
            catch (System.Exception erro)
            {
                throw erro;
            }

            return retorno;
        }

        /// <summary>
        /// Loads one driver row by its id given as text. Empty or non-numeric text returns null and
        /// opens no connection.
        /// </summary>
        public NfSaidaManifestoDocumentoMotorista LocalizarRegistroMotorista(String Id)
        {
            NfSaidaManifestoDocumentoMotorista retorno = null;

            if (Id == "")
            {
                return retorno;
            }

            try
            {
                bool Check = UteisForms.ValidaConvertStringTOInt(Id);

                if (Check == true)
                {
                    DB.ConexaoSql conexaoSQL = new DB.ConexaoSql();
                    using (SqlConnection conn = conexaoSQL.Open())
                    {
                        NfSaidaManifestoDocumentoMotoristaDAO rm = new NfSaidaManifestoDocumentoMotoristaDAO(conn);
                        retorno = rm.LocalizarRegistro(Int32.Parse(Id));
                        conexaoSQL.Close();
                    }
                }
            }
            catch (System.Exception erro)
            {
                throw erro;
            }

            return retorno;
        }

        /// <summary>
        /// Deletes a driver row after the same "D"/"R" permission check used by the header
        /// deletion; on refusal it returns false before opening a connection. The delete runs on
        /// its own connection, and the audit entry, tagged "2", records the row id and
        /// motorista_id.
        /// </summary>
        public bool ExcluirRegistroMotorista(NfSaidaManifestoDocumentoMotorista model, string NomeForm)
        {
            bool retorno = false;

            try
            {
                if (!UteisForms.Permissoes("D", NomeForm, ConfigRetaguarda.IdLogin, "R"))
                {
                    MessageBox.Show("Usuário sem acesso a exclusão!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                DB.ConexaoSql conexaoSQL = new DB.ConexaoSql();
                using (SqlConnection conn = conexaoSQL.Open())
                {
                    NfSaidaManifestoDocumentoMotoristaDAO rm = new NfSaidaManifestoDocumentoMotoristaDAO(conn);
                    retorno = rm.ExcluirRegistro(model);
                    AuditoriaDAO.InsereRegistro(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Manifesto Documento - Motorista", "Excluir o registro : " + model.nf_saida_manifesto_documento_motorista_id.ToString() + " codigo motorista : " + model.motorista_id.ToString(), NomeForm, "2", UteisEmpresa.IdEmpresa, null);
                    MessageBox.Show("Registro : " + model.nf_saida_manifesto_documento_motorista_id.ToString() + "  codigo motorista: " + model.motorista_id.ToString() + " excluído com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (System.Exception erro)
            {
                throw erro;
            }

            return retorno;
        }

        /// <summary>
        /// Deletes a vehicle row after the delete-permission check. The audit entry, tagged "2",
        /// records the row id and veiculo_id. Returns the DAO result, or false when access is
        /// refused.
        /// </summary>
        public bool ExcluirRegistroVeiculo(NfSaidaManifestoDocumentoVeiculo model, string NomeForm)
        {
            bool retorno = false;

            try
            {
                if (!UteisForms.Permissoes("D", NomeForm, ConfigRetaguarda.IdLogin, "R"))
                {
                    MessageBox.Show("Usuário sem acesso a exclusão!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                DB.ConexaoSql conexaoSQL = new DB.ConexaoSql();
                using (SqlConnection conn = conexaoSQL.Open())
                {
                    NfSaidaManifestoDocumentoVeiculoDAO rm = new NfSaidaManifestoDocumentoVeiculoDAO(conn);
                    retorno = rm.ExcluirRegistro(model);
                    AuditoriaDAO.InsereRegistro(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Manifesto Documento - Veículo", "Excluir o registro : " + model.nf_saida_manifesto_documento_veiculo_id.ToString() + " codigo Veículo : " + model.veiculo_id.ToString(), NomeForm, "2", UteisEmpresa.IdEmpresa, null);
                    MessageBox.Show("Registro : " + model.nf_saida_manifesto_documento_veiculo_id.ToString() + "  codigo Veículo: " + model.veiculo_id.ToString() + " excluído com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (System.Exception erro)
            {
                throw erro;
            }

            return retorno;
        }

        /// <summary>
        /// Deletes an unloading-place row after the delete-permission check. The audit entry and
        /// the confirmation both include the cMunDescarga text.
        /// </summary>
        public bool ExcluirRegistroDescarrregamento(NfSaidaManifestoDocumentoDescarregamento model, string NomeForm)
        {
            bool retorno = false;

            try
            {
                if (!UteisForms.Permissoes("D", NomeForm, ConfigRetaguarda.IdLogin, "R"))
                {
                    MessageBox.Show("Usuário sem acesso a exclusão!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                DB.ConexaoSql conexaoSQL = new DB.ConexaoSql();
                using (SqlConnection conn = conexaoSQL.Open())
                {
                    NfSaidaManifestoDocumentoDescarregamentoDAO rm = new NfSaidaManifestoDocumentoDescarregamentoDAO(conn);
                    retorno = rm.ExcluirRegistro(model);
                    AuditoriaDAO.InsereRegistro(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Manifesto Documento - Carregamento", "Excluir o registro : " + model.nf_saida_manifesto_documento_descarregamento_id.ToString()+ " codigo IBGE : " + model.cMunDescarga, NomeForm, "2", UteisEmpresa.IdEmpresa, null);
                    MessageBox.Show("Registro : " + model.nf_saida_manifesto_documento_descarregamento_id.ToString() + "  codigo IBGE: " + model.cMunDescarga + " excluído com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (System.Exception erro)
            {
                throw erro;
            }

            return retorno;
        }

        /// <summary>
        /// Deletes a payment by its numeric id on its own connection. Unlike the other deletions,
        /// it checks no permission and writes no audit entry. The success message appears once the
        /// DAO call returns without throwing.
        /// </summary>
        public bool ExcluirRegistroPagamento(int idPagamento)
        {
            bool retorno = false;

            try
            {
                DB.ConexaoSql conexaoSQL = new DB.ConexaoSql();
                using (SqlConnection conn = conexaoSQL.Open())
                {
                    NfSaidaManifestoDocumentoContratanteDAO rm = new NfSaidaManifestoDocumentoContratanteDAO(conn);
                    retorno = rm.ExcluirRegistroPagamento(idPagamento);
                    MessageBox.Show("Registro excluído com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (System.Exception erro)
            {
                throw erro;
            }

            return retorno;
        }

        /// <summary>
        /// Deletes a loading-place row after the delete-permission check. The audit entry and the
        /// confirmation both include the cMunCarrega text.
        /// </summary>
        public bool ExcluirRegistroCarrregamento(NfSaidaManifestoDocumentoCarregamento model, string NomeForm)
        {
            bool retorno = false;

            try
            {
                if (!UteisForms.Permissoes("D", NomeForm, ConfigRetaguarda.IdLogin, "R"))
                {
                    MessageBox.Show("Usuário sem acesso a exclusão!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                DB.ConexaoSql conexaoSQL = new DB.ConexaoSql();
                using (SqlConnection conn = conexaoSQL.Open())
                {
                    NfSaidaManifestoDocumentoCarregamentoDAO rm = new NfSaidaManifestoDocumentoCarregamentoDAO(conn);
                    retorno = rm.ExcluirRegistro(model);
                    AuditoriaDAO.InsereRegistro(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Manifesto Documento - Carregamento", "Excluir o registro : " + model.nf_saida_manifesto_documento_carregamento_id.ToString() + " codigo IBGE : " + model.cMunCarrega, NomeForm, "2", UteisEmpresa.IdEmpresa, null);
                    MessageBox.Show("Registro : " + model.nf_saida_manifesto_documento_carregamento_id.ToString() + "  codigo IBGE: " + model.cMunCarrega + " excluído com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (System.Exception erro)
            {
                throw erro;
            }

            return retorno;
        }

        /// <summary>
        /// Deletes a contracting-party row after the delete-permission check. The audit records the
        /// row id and contratante_id, and the DAO's result is returned.
        /// </summary>
        public bool ExcluirRegistroContratantes(NfSaidaManifestoDocumentoContratante model, string NomeForm)
        {
            bool retorno = false;

            try
            {
                if (!UteisForms.Permissoes("D", NomeForm, ConfigRetaguarda.IdLogin, "R"))
                {
                    MessageBox.Show("Usuário sem acesso a exclusão!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                DB.ConexaoSql conexaoSQL = new DB.ConexaoSql();
                using (SqlConnection conn = conexaoSQL.Open())
                {
                    NfSaidaManifestoDocumentoContratanteDAO rm = new NfSaidaManifestoDocumentoContratanteDAO(conn);
                    retorno = rm.ExcluirRegistro(model);
                    AuditoriaDAO.InsereRegistro(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Manifesto Documento - Carregamento", "Excluir o registro : " + model.nf_saida_manifesto_documento_contratante_id.ToString() + " Codigo : " + model.contratante_id.ToString(), NomeForm, "2", UteisEmpresa.IdEmpresa, null);
                    MessageBox.Show("Registro : " + model.nf_saida_manifesto_documento_contratante_id.ToString() + "  codigo : " + model.contratante_id.ToString() + " excluído com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (System.Exception erro)
            {
                throw erro;
            }

            return retorno;
        }

        /// <summary>
        /// Deletes a route row after the delete-permission check. The audit entry and the
        /// confirmation both include the UFPer value.
        /// </summary>
        public bool ExcluirRegistroPercurso(NfSaidaManifestoDocumentoPercurso model, string NomeForm)
        {
            bool retorno = false;

            try
            {
                if (!UteisForms.Permissoes("D", NomeForm, ConfigRetaguarda.IdLogin, "R"))
                {
                    MessageBox.Show("Usuário sem acesso a exclusão!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                DB.ConexaoSql conexaoSQL = new DB.ConexaoSql();
                using (SqlConnection conn = conexaoSQL.Open())
                {
                    NfSaidaManifestoDocumentoPercursoDAO rm = new NfSaidaManifestoDocumentoPercursoDAO(conn);
                    retorno = rm.ExcluirRegistro(model);
                    AuditoriaDAO.InsereRegistro(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Manifesto Documento - Percurso", "Excluir o registro : " + model.nf_saida_manifesto_documento_percurso_id.ToString() + " UF : " + model.UFPer, NomeForm, "2", UteisEmpresa.IdEmpresa, null);
                    MessageBox.Show("Registro : " + model.nf_saida_manifesto_documento_percurso_id.ToString() + "  UF : " + model.UFPer + " excluído com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (System.Exception erro)
            {
                throw erro;
            }

            return retorno;
        }

        /// <summary>
        /// Deletes a CTe row after the delete-permission check. The audit entry and the
        /// confirmation both include the chCTe key, and the DAO's result is returned.
        /// </summary>
        public bool ExcluirRegistroCte(NfSaidaManifestoDocumentoCte model, string NomeForm)
        {
            bool retorno = false;

            try
            {
                if (!UteisForms.Permissoes("D", NomeForm, ConfigRetaguarda.IdLogin, "R"))
                {
                    MessageBox.Show("Usuário sem acesso a exclusão!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                DB.ConexaoSql conexaoSQL = new DB.ConexaoSql();
                using (SqlConnection conn = conexaoSQL.Open())
                {
                    NfSaidaManifestoDocumentoCteDAO rm = new NfSaidaManifestoDocumentoCteDAO(conn);
                    retorno = rm.ExcluirRegistro(model);
                    AuditoriaDAO.InsereRegistro(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Manifesto Documento - CTe", "Excluir o registro : " + model.nf_saida_manifesto_documento_cte_id.ToString() + " CTe : " + model.chCTe, NomeForm, "2", UteisEmpresa.IdEmpresa, null);
                    MessageBox.Show("Registro : " + model.nf_saida_manifesto_documento_cte_id.ToString() + "  CTe : " + model.chCTe + " excluído com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (System.Exception erro)
            {
                throw erro;
            }

            return retorno;
        }
    }
}
