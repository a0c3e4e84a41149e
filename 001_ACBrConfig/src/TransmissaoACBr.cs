/*
 * Helper part of TransmissaoACBr that prepares and recovers NF-e transmissions: it checks access
 * keys, picks the cNF number, and looks up tax and company data in SQL Server. It also writes
 * audit records. Process-wide state lives in static fields: the note being transmitted
 * (rmNotaFiscal) and the public results chaveGerada, cSTAT_Retorno and XMLAutorizado, which the
 * recovery methods set or clear. Before a resend, ConsultarAntesDeReenviar asks SEFAZ whether the
 * key is already authorized. After a duplicity rejection with no key returned,
 * RecuperarChaveOriginal539 builds candidate keys from the previous attempt and from XML files on
 * disk. It checks each against the database and SEFAZ, keeping the first one that comes back as
 * authorized (cStat 100).
 */
using ACBrLib;
using ACBrLib.Core;
using ACBrLib.NFe;
using BLL;
using DAO;
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;
using UTEIS;
using System.Data.SqlTypes;
using ACBrLib.MDFe;
using Isencao = POJOS.Isencao;
using NfDestinatario = POJOS.NfDestinatario;
using PessoaTransportador = POJOS.PessoaTransportador;

namespace ACBrConfig
{
    public partial class TransmissaoACBr
    {
        /// <summary>
        /// Built once, when the type is first used, from the first 10 characters of the server
        /// date's culture-formatted string with slashes removed. A process that stays up across
        /// days keeps writing to the same daily log file.
        /// </summary>
        private static string ArquivoMensagem = Application.StartupPath + "\\log_dia\\LogFechaVenda-" + UteisForms.DataServidor().ToString().Substring(0, 10).Replace("/", "") + ".txt";
        private static string ArquivoNotasErroDuplicidade = Application.StartupPath + "\\LogNotas_539.txt";
        private static string ArquivoNotasErro = Application.StartupPath + "\\LogNotasErros.txt";
        private static string ArquivoNotasEnviadas = Application.StartupPath + "\\LogNotasEnviadas.txt";
        private static string TipoEmissao = "";
        private readonly BLL.ProdutoBll bllProduto = new ProdutoBll();
        /// <summary>
        /// Instance state, unlike most fields here. _chaveAnterior and _xmlEnvioAnterior hold the
        /// key and XML of the previous send attempt, which RecuperarChaveOriginal539 tries first as
        /// a candidate.
        /// </summary>
        private ACBrIniFile _vendaIni = new ACBrIniFile();
        private string _chaveAnterior = "";
        private string _xmlEnvioAnterior = "";
        private static string TipoTransmissao = "";
        private static string xmlCancelamento = "";
        private static string PartilhaICMS = "N";
        private static decimal TotalIpiDevol = 0;
        private static decimal vBaseICMSSimples = 0;
        private static decimal TotqBCMonoRet = 0;
        private static decimal TotValorICMonoRet = 0;
        /// <summary>
        /// Shared by every instance. RetornaCodigoNumericoNFe reads rmNotaFiscal, so it must be set
        /// before that call, or the method falls back to a random cNF.
        /// </summary>
        private static NfSaida rmNotaFiscal = null;
        private static Pessoa rmDestinatario = null;
        private static DAO.NfSaidaDocumentosReferenciados rmDocumentoRererenciado = null;
        private static ContaPagarReceber rmFatura = null;
        private static NfSaidaTransportador rmTransportador = null;
        private static VendaCartao rmDadosCartao = null;
        /// <summary>
        /// Public results read by callers after a transmission. The recovery methods overwrite
        /// chaveGerada and cSTAT_Retorno on success and clear XMLAutorizado and cSTAT_Retorno on
        /// failure.
        /// </summary>
        public static string XmlEnvio = "";
        public static string XMLAutorizado = "";
        public static string chaveGerada = "";
        public static string cSTAT_Retorno = "";
        /// <summary>
        /// Returns the product ids of note idNota whose cbenef does not match the item CST,
        /// formatted as "ProdId=12, 34, 56". Any code other than 928 or 930 returns "" without
        /// querying.
        /// </summary>
        private static string ListaProdutosSemCBENEF(int idNota, string cCST)
        {
            string ListaCBENEF = "";
            try
            {
                string Qry = "";
                // 928 selects products that have a cbenef on items whose CST is in the listed set.
                // 930 selects products with an empty cbenef on items whose CST is outside that
                // set.
                if (cCST == "928")
                    Qry = "select distinct p.produto_id, p.cbenef from produto (NOLOCK) p " +
                        " inner join nf_saida_itens (NOLOCK) nf on p.produto_id = nf.produto_id " +
                        " inner join nf_saida (NOLOCK) ns on nf.nf_saida_id = ns.nf_saida_id " +
                        " where nf.nf_saida_id = " + idNota + " " +
                        " and   p.cbenef != '' and nf.cst in ('000', '010', '051', '060', '090') ";
                else if (cCST == "930")
                    Qry = "select distinct p.produto_id, p.cbenef from produto (NOLOCK) p " +
                        " inner join nf_saida_itens (NOLOCK) nf on p.produto_id = nf.produto_id " +
                        " inner join nf_saida (NOLOCK) ns on nf.nf_saida_id = ns.nf_saida_id " +
                        " where nf.nf_saida_id = " + idNota + " " +
                        " and  p.cbenef = '' and not nf.cst in ('000', '010', '051', '060', '090') ";
                else
                    return "";

                int cont = 0;
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    foreach (NfSaidaItens itemNota in new NfSaidaItensDAO(conn).ListarProdutosSemCBENEF(Qry))
                    {
                        // The first id gets the "ProdId=" prefix and later ones are
                        // comma-separated. An empty result, or a database error (only logged),
                        // yields "".
                        if (cont == 0)
                        {
                            ListaCBENEF = ListaCBENEF + "ProdId=" + itemNota.produto_id;
                        }
                        else
                        {
                            ListaCBENEF = ListaCBENEF + ", " + itemNota.produto_id;
                        }
                        cont++;
                    }
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(ArquivoMensagem, "[TransmissaoACBr] - ConsultaNotaDuplicata: " + ex.Message);
            }
            return ListaCBENEF;
        }

        // Indica se a chave (só dígitos) tem 44 dígitos e o modelo na posição 20-21. O CNPJ do
        // emitente (posições 6-19) é conferido quando o CNPJ da empresa é conhecido.
        private static bool ChaveDaNotaValida(string chave, string modelo)
        {
            // Non-digits are stripped first, so a key stored with spaces or an "NFe" prefix is
            // still checked on its 44 digits.
            chave = UteisForms.SoNumeros(chave ?? "");
            if (chave.Length != 44)
                return false;
            if (chave.Substring(20, 2) != modelo)
                return false;
            string cnpjEmpresa = UteisForms.SoNumeros(UteisEmpresa.Cnpj ?? "");
            // Positions 6 to 19 are the issuer CNPJ in the NF-e key layout. When UteisEmpresa.Cnpj
            // is blank, this check is skipped and any CNPJ passes.
            if (cnpjEmpresa != "" && chave.Substring(6, 14) != cnpjEmpresa)
                return false;
            return true;
        }

        // Reaproveita o cNF da chave já gravada na nota quando a chave confere com o modelo,
        // a série e o número da nota; senão gera um código aleatório.
        private static string RetornaCodigoNumericoNFe(System.Random Rand)
        {
            try
            {
                string chaveExistente = UteisForms.SoNumeros(rmNotaFiscal.chavenfe ?? "");
                // In the key layout, positions 22 to 24 are the series and 25 to 33 the note
                // number. Both are compared numerically, so series "1" matches "001".
                if (ChaveDaNotaValida(chaveExistente, rmNotaFiscal.modelo)
                    && Convert.ToInt32(chaveExistente.Substring(22, 3)) == Convert.ToInt32(rmNotaFiscal.serie)
                    && Convert.ToInt64(chaveExistente.Substring(25, 9)) == rmNotaFiscal.numero_nota)
                {
                    // Positions 35 to 42 hold cNF. It goes through int, so a cNF of 00012345 is
                    // returned as "12345". A cNF of zero is not reused.
                    int cNFdaChave = Convert.ToInt32(chaveExistente.Substring(35, 8));
                    if (cNFdaChave > 0)
                    {
                        UteisForms.ArquivoLog(ArquivoMensagem, "[TransmissaoACBr] - RetornaCodigoNumericoNFe - IdNotaFiscal: " + rmNotaFiscal.nf_saida_id + " reusando cNF da chave " + chaveExistente);
                        return cNFdaChave.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(ArquivoMensagem, "[TransmissaoACBr] - RetornaCodigoNumericoNFe - Erro: " + ex.Message);
            }
            // Any exception, including a null rmNotaFiscal or a non-numeric series, lands here.
            // Next's upper bound is exclusive, so the result is 8 digits between 11111111 and
            // 99999998.
            return Convert.ToString(Rand.Next(11111111, 99999999));
        }

        // Antes de reenviar uma nota, consulta pela chave: se a SEFAZ já tiver a nota autorizada,
        // atualiza o status local SEM reenviar.
        private RetornoEventArgs ConsultarAntesDeReenviar(int IdNfSaida, string chave, string xmlEnvio, string ModeloNota, string Tipo)
        {
            chave = UteisForms.SoNumeros(chave);
            UteisForms.ArquivoLog(ArquivoMensagem, "[TransmissaoACBr] - ConsultarAntesDeReenviar - idNota: " + IdNfSaida + " chave = " + chave);
            try
            {
                // Only a non-null result with Sucesso counts as authorized. Any other outcome,
                // including an exception, falls through and returns null, which tells the caller
                // to go ahead and resend.
                RetornoEventArgs retConsulta = ConsultarNFeXmlAutorizado(IdNfSaida, chave, xmlEnvio, ModeloNota, Tipo);
                if (retConsulta != null && retConsulta.Sucesso)
                {
                    // Já está autorizada na SEFAZ: não reenviar.
                    AtualizaStatusNf(IdNfSaida, 100);
                    ConfigFrenteCaixa.StatusSefazRetorno = 100;
                    chaveGerada = chave;
                    cSTAT_Retorno = "100";
                    UteisForms.ArquivoLog(ArquivoMensagem, "[TransmissaoACBr] - ConsultarAntesDeReenviar - idNota: " + IdNfSaida + " JA AUTORIZADA na SEFAZ - nao reenvia - chave = " + chave);
                    UteisForms.ArquivoLog(ArquivoNotasErroDuplicidade, "NfSaidaId: " + IdNfSaida + " " + chave + " autorizada - recuperada na consulta antes do reenvio");
                    return retConsulta;
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(ArquivoMensagem, "[TransmissaoACBr] - ConsultarAntesDeReenviar - idNota: " + IdNfSaida + " Erro: " + ex.Message);
            }
            // Clears results a failed consultation may have left, so callers don't take them for
            // this note's authorization.
            XMLAutorizado = "";
            cSTAT_Retorno = "";
            return null;
        }

        // 539 sem chave no retorno: tenta recuperar a chave da nota original. Candidatas:
        // (1) a chave do envio anterior (_chaveAnterior); (2) os XMLs no disco com o mesmo
        // CNPJ + modelo + série + número da chave nova. Cada candidata é consultada na SEFAZ e
        // aceita a que retorna 100.
        private bool RecuperarChaveOriginal539(int IdNotaFiscal, string modelo, out string chave, out string protocolo, out string xml)
        {
            chave = "";
            protocolo = "";
            xml = "";

            // chaveGerada is the key of the attempt SEFAZ just rejected. Candidates must differ
            // from it, because it is the key that was refused.
            string chaveNova = UteisForms.SoNumeros(chaveGerada ?? "");
            string chaveAnterior = UteisForms.SoNumeros(_chaveAnterior ?? "");

            List<string> candidatas = new List<string>();
            try
            {
                // 1) Chave da tentativa anterior.
                if (chaveAnterior != chaveNova && ChaveDaNotaValida(chaveAnterior, modelo))
                    candidatas.Add(chaveAnterior);

                // 2) XMLs no disco (<chave>-nfe.xml) com o mesmo CNPJ + modelo + série + número.
                if (chaveNova.Length == 44)
                {
                    // Characters 6 to 33 are CNPJ (14), model (2), series (3) and number (9),
                    // which is 28 digits. Another key for the same note differs only in the first
                    // 6 digits (UF and year/month) and the last 10 (emission type, cNF, check
                    // digit).
                    string prefixoChave = chaveNova.Substring(6, 28); // CNPJ + mod + série + número
                    // The directory of the new key's signed XML is used as the place where earlier
                    // attempts for the same note were saved.
                    string arqNovaAssinada = RetornaCaminho_xml(modelo, chaveNova, false);
                    string dirNotas = Path.GetDirectoryName(arqNovaAssinada);
                    if (Directory.Exists(dirNotas))
                    {
                        // The pattern is 6 + 28 + 10 wildcards, matching the 44-character key
                        // followed by "-nfe.xml". The wildcard match is looser than the key
                        // format, so names are checked again below.
                        FileInfo[] xmlsNota = new DirectoryInfo(dirNotas).GetFiles("??????" + prefixoChave + "??????????-nfe.xml");
                        // Newest files first, so the most recent attempts become candidates before
                        // the list reaches its cap of 10, which includes the previous-attempt key.
                        foreach (FileInfo arq in xmlsNota.OrderByDescending(f => f.LastWriteTime))
                        {
                            if (arq.Name.Length < 44)
                                continue;
                            string chaveDoArquivo = arq.Name.Substring(0, 44);
                            // Drops files whose first 44 characters are not all digits.
                            if (UteisForms.SoNumeros(chaveDoArquivo) != chaveDoArquivo)
                                continue;
                            if (chaveDoArquivo.Substring(6, 28) != prefixoChave)
                                continue;
                            if (chaveDoArquivo != chaveNova && !candidatas.Contains(chaveDoArquivo))
                                candidatas.Add(chaveDoArquivo);
                            if (candidatas.Count >= 10)
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(ArquivoMensagem, "[TransmissaoACBr] - RecuperarChaveOriginal539 - IdNotaFiscal: " + IdNotaFiscal + " Erro ao montar candidatas: " + ex.Message);
            }

            UteisForms.ArquivoLog(ArquivoMensagem, "[TransmissaoACBr] - RecuperarChaveOriginal539 - IdNotaFiscal: " + IdNotaFiscal + " chave nova: " + chaveNova + " candidatas: " + string.Join(", ", candidatas));

            // Candidates are tried in order: previous attempt first, then disk files newest first.
            // The first one SEFAZ reports with cStat "100" wins, and errors on one candidate only
            // skip it.
            foreach (string candidata in candidatas)
            {
                try
                {
                    // Chave já gravada em outra nota do banco não é vinculada à nota atual.
                    if (ConsultaNotaDuplicata(candidata))
                    {
                        UteisForms.ArquivoLog(ArquivoMensagem, "[TransmissaoACBr] - RecuperarChaveOriginal539 - chave " + candidata + " ja pertence a outra nota no banco - ignorada");
                        continue;
                    }

                    // Only the previous-attempt key has a matching XML in memory. Keys found on
                    // disk are consulted with an empty XML.
                    string xmlCandidato = candidata == chaveAnterior ? (_xmlEnvioAnterior ?? "") : "";
                    // A fresh instance is used, so the consultation runs without this instance's
                    // previous-attempt fields.
                    DadoNFeRetorno retornoCandidato = new TransmissaoACBr().ConsultaNFe(candidata, xmlCandidato, modelo);
                    UteisForms.ArquivoLog(ArquivoMensagem, "[TransmissaoACBr] - RecuperarChaveOriginal539 - chave " + candidata + " cStat = " + (retornoCandidato != null ? retornoCandidato.cStat + " - " + retornoCandidato.Motivo : "null"));
                    if (retornoCandidato != null && retornoCandidato.cStat == "100")
                    {
                        chave = candidata;
                        protocolo = retornoCandidato.protocolo;
                        xml = retornoCandidato.xml;
                        UteisForms.ArquivoLog(ArquivoNotasErroDuplicidade, "NfSaidaId: " + IdNotaFiscal + " " + candidata + " chave original recuperada (539 sem chave no retorno) - protocolo " + protocolo);
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    UteisForms.ArquivoLog(ArquivoMensagem, "[TransmissaoACBr] - RecuperarChaveOriginal539 - chave " + candidata + " Erro: " + ex.Message);
                }
            }

            // On total failure, the out values stay empty and the shared results are cleared, as
            // in ConsultarAntesDeReenviar.
            XMLAutorizado = "";
            cSTAT_Retorno = "";
            return false;
        }

        /// <summary>
        /// True when at least one non-null NfSaida row has this chave. Returns false both when none
        /// is found and when the query throws, which is only logged.
        /// </summary>
        private static bool ConsultaNotaDuplicata(string chaveNfe)
        {
            bool notaExiste = false;
            try
            {
                int cont = 0;
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    foreach (NfSaida notaFiscal in new NfSaidaDAO(conn).ConsultaNf_chavenfe(chaveNfe))
                    {
                        if (notaFiscal != null)
                        {
                            cont++;
                        }
                    }
                    if (cont > 0)
                    {
                        notaExiste = true;
                    }
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(ArquivoMensagem, "[TransmissaoACBr] - ConsultaNotaDuplicata: " + ex.Message);
            }
            return notaExiste;
        }

        /// <summary>
        /// Runs inside the caller's transaction. Failures are logged nowhere here and go straight
        /// back to the caller, who decides whether to roll back.
        /// </summary>
        private static void ExcluirNotaDuplicata(NfSaida rmNF, NfSaidaDAO rmNfSaidaDAO, SqlTransaction Tran)
        {
            try
            {
                rmNfSaidaDAO.ExcluirRegistro(rmNF, Tran);
                UteisForms.ArquivoLog(ArquivoMensagem, "[TransmissaoACBr] - ExcluirNotaDuplicata: Excluir NFSaida: IdNFSaida: " + rmNF.nf_saida_id);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// True only for a numeric NCM registered with percentual_pis_cofins above zero. Empty,
        /// non-numeric or unregistered NCMs give false, while database errors are rethrown.
        /// </summary>
        public bool LocalizarRegistroNCMAliquotaZeroTributado(string ncm)
        {
            NcmNaoTributado findNcm = null;
            if (ncm == "")
            {
                return false;
            }
            try
            {
                if (UteisForms.ValidaConvertStringTOInt(ncm))
                {
                    using (SqlConnection conn = new ConexaoSql().Open())
                    {
                        NcmNaoTributadoDAO rmNcmNaoTributadoDAO = new NcmNaoTributadoDAO(conn);
                        findNcm = rmNcmNaoTributadoDAO.LocalizarRegistro(ncm);
                        if (findNcm != null && findNcm.percentual_pis_cofins > 0)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Maps a CST code to its csosn. Returns "" when the CST is not found, its csosn is empty,
        /// or the lookup throws.
        /// </summary>
        private string LocalizarCSOSN(string cod_cst)
        {
            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    CstDAO rmCST = new CstDAO(conn);
                    Cst rmfindCST2 = new Cst();
                    rmfindCST2 = rmCST.LocalizarRegistro(cod_cst);
                    if (rmfindCST2 != null)
                    {
                        if (rmfindCST2.csosn != "")
                        {
                            return rmfindCST2.csosn;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(ArquivoMensagem, "[TransmissaoACBr] - LocalizarCSOSN -- catch -" + ex.Message);
                return "";

            }
            return "";
        }


        /// <summary>
        /// Writes one audit row under form name "TransmissaoNFe" with the server date, outside any
        /// transaction. A failure is logged and does not interrupt the transmission.
        /// </summary>
        private void auditoria(int IdUsuario, string Operacao, string Descricao)
        {
            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    AuditoriaDAO rmTelaDAO = new AuditoriaDAO(conn);
                    Auditoria rmObjeto = new Auditoria();
                    rmObjeto.usuario_id = IdUsuario;
                    rmObjeto.data_cadastro = UteisForms.DataServidor();
                    rmObjeto.nome_form = "TransmissaoNFe";
                    rmObjeto.operacao = Operacao;  //Alterar(A),Inserir(I)  
                    rmObjeto.descricao = Descricao;
                    rmObjeto = rmTelaDAO.InserirRegistro(rmObjeto, null);
                }

            }

            catch (Exception ex)
            {

                UteisForms.ArquivoLog(ArquivoMensagem, "[TransmissaoACBr] - auditoria() -- catch -" + ex.Message);
            }

        }

        private TribCClasstrib LocalizaTribCClasstrib(string codigo, string cstCodigo)
        {
            TribCClasstrib rmclasstrib = null;
            try
            {
                // The code is left-padded with zeros to 6 characters, so "101" is looked up as
                // "000101". On error, a message box is shown and null is returned.
                rmclasstrib = bllProduto.LocalizaTribCClassTrib(codigo.PadLeft(6, '0'), cstCodigo);
            }
            catch (Exception ex)
            {
                MsgUI.Show(ex.Message, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return rmclasstrib;
        }

        /// <summary>
        /// Returns null for an empty or non-numeric Id, or when no company has that id. Query
        /// errors are rethrown.
        /// </summary>
        private POJOS.Empresa CarregaDadosEmpresa(string Id)
        {
            POJOS.Empresa rmEmpresaFindBuscaID = null;
            if (Id == "")
            {
                return rmEmpresaFindBuscaID;
            }
            try
            {
                if (UteisForms.ValidaConvertStringTOInt(Id))
                {
                    ConexaoSql bancoSql = new ConexaoSql();
                    using (SqlConnection conn = bancoSql.Open())
                    {
                        rmEmpresaFindBuscaID = new EmpresaDAO(conn).LocalizarRegistro(int.Parse(Id));
                    }
                    bancoSql.Close();
                }

                return rmEmpresaFindBuscaID;
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Reads the key from the Id attribute of the first infNFe element in the NF-e namespace.
        /// Returns null when the element or attribute is missing. Input that is not well-formed XML
        /// makes XDocument.Parse throw.
        /// </summary>
        private static string ExtrairChaveNFe(string xml)
        {
            XDocument doc = XDocument.Parse(xml);

            XNamespace ns = "http://www.portalfiscal.inf.br/nfe";

            XElement infNFe = doc.Descendants(ns + "infNFe").FirstOrDefault();

            if (infNFe == null)
                return null;

            string idAtributo = (string)infNFe.Attribute("Id");

            if (string.IsNullOrEmpty(idAtributo))
                return null;

            // Remove o prefixo NFe se existir
            if (idAtributo.StartsWith("NFe"))
                return idAtributo.Substring(3);

            return idAtributo;
        }

    }
}
