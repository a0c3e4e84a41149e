/*
 * Runs a data migration screen: the user picks a source program, whose connection and SQL settings
 * live in Configuracoes.xml beside the executable, and a table choice; a BackgroundWorker then
 * pulls rows from the source database and saves them through the BLL classes. Settings are read by
 * position from each Programa node, so the XML child order is shared by buscarConfiguracao,
 * CarregarDadosPrograma and the settings form. Each migrar method fetches a DataTable, maps every
 * row and hands it to a Cadastrar method, which logs failures to LogMigracao.txt and bumps a
 * shared error counter. Status text flows through the Mensagem field and timer1, and cancellation
 * flows from the cancel button through the worker's CancellationPending flag into CancelaOperacao.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using BLL;
using System.Xml;
using System.IO;
using POJOS;
using DAO;
using DB;
using MySql.Data.MySqlClient;
using MySql.Data.Types;
using MySqlX.XDevAPI.Relational;
using UTEIS;
using Npgsql;
using FirebirdSql.Data.FirebirdClient;

namespace MIGRACAO2
{
    public partial class FrmTelaPrincipal : ComponentFactory.Krypton.Toolkit.KryptonForm
    {
        /// <summary>
        /// instancia do form para acesso externo...
        /// </summary>
        public static FrmTelaPrincipal instance;

        /// <summary>
        /// BLL helpers created once per form, so every row of every pass reuses the same instances;
        /// bll is also used by the constructor to load company data before any migration starts.
        /// </summary>
        LoginAcessoBll bll = new LoginAcessoBll();
        PessoaBll pessoaBll = new PessoaBll();
        ContaPagarReceberBll bllContaReceber = new ContaPagarReceberBll();
        GrupoBll grupoBll = new GrupoBll();
        ProdutoBll produtoBll = new ProdutoBll();

        /// <summary>
        /// Status text shared between the worker and the UI: DoWork clears it, the click and
        /// completion handlers set it, and timer1_Tick copies it into lbTarefaEmAndamento on each
        /// tick.
        /// </summary>
        string Mensagem = "";
        /// <summary>
        /// Log path under the executable's folder; Cadastrar methods append failures here, the
        /// migrar methods append per-row traces, and lbLog and migrarContaReceber open it in
        /// Notepad.
        /// </summary>
        string ArquivoLogMigracao = Application.StartupPath + "\\LogMigracao.txt";

        /// <summary>
        /// Snapshots of the two combo texts taken on the UI thread in btnImportarDados_Click, so
        /// DoWork and the migrar methods compare plain strings. _cbProgramas is the program name
        /// matched against child 1 of each Programa node.
        /// </summary>
        string _cbProgramas = "";
        string _cbTabelas = "";

        /// <summary>
        /// Failed rows of the current pass. Cadastrar methods and the catch in migrarContaReceber
        /// add to it; migrarClientes, migrarGrupos and migrarContaReceber reset it to zero, and
        /// each pass reports errors when it ends above zero.
        /// </summary>
        private int _totalErrosMigracao = 0;

        /// <summary>
        /// Keeps the DoWorkEventArgs of the running job so CancelaOperacao, called from deep inside
        /// the loops, can set Cancel without the args being passed down.
        /// </summary>
        private System.ComponentModel.DoWorkEventArgs Evento;

        public FrmTelaPrincipal()
        {
            // Designer setup comes first; then the session user is fixed and company 1 is loaded
            // once, before any migration can start. The records built later read
            // UteisEmpresa.IdEmpresa, ConfigRetaguarda.IdUsuario and ConfiguracaoSistema values at
            // save time.
            InitializeComponent();

            //logar no sistema por padrão como administrador.
            ConfigRetaguarda.IdUsuario = 0;
            ConfigRetaguarda.NomeUsuario = "ADMIN";
            ConfigRetaguarda.IdLogin = 1;

            bll.CarregaDadosEmpresa(1);
            UteisForms.ConfiguracoesSistema();
        }

        private void FrmTelaPrincipal_Load(object sender, EventArgs e)
        {
            // Publishes this form through the static field first, then keeps the import button
            // disabled while the program list loads and enables it afterwards.
            instance = this;
            btnImportarDados.Enabled = false;

            CarregarListaProgramas();

            btnImportarDados.Enabled = true;

        }

        /// <summary>
        /// Rebuilds the list behind cbProgramas. The first entry is the placeholder 'Adicionar
        /// Novo' with id '0', which lbConfiguracoes_Click treats as a request to register a new
        /// program; each Programa node then adds its first attribute as id and its second child's
        /// text as the display name.
        /// </summary>
        public void CarregarListaProgramas()
        {
            XmlDocument doc = new XmlDocument();

            List<ConfiguracoesMIGRACAO> listaProg = new List<ConfiguracoesMIGRACAO>();

            listaProg.Add(new ConfiguracoesMIGRACAO()
            {
                NomeProgramaCliente = "Adicionar Novo",
                id = "0"
            });

            //Salvando na pasta local do programa...
            string dir = AppDomain.CurrentDomain.BaseDirectory;

            // With the file present, every node is appended after the placeholder and the list is
            // bound. Without it, an empty Programas root is written so later loads find a file,
            // and the combo is left unbound for this call.
            if (File.Exists(dir + "Configuracoes.xml"))
            {
                doc.Load(dir + "Configuracoes.xml");
                // The XPath selects Programa elements directly under the Programas root; nodes
                // placed anywhere else are ignored.
                XmlNodeList xRoot = doc.SelectNodes("Programas/Programa");

                foreach (XmlNode xRot in xRoot)
                {
                    // Attribute and child are taken by position, not by name; a node with no
                    // attributes or fewer than two children throws here and aborts the whole load.
                    string id = xRot.Attributes[0].Value;
                    string nomeprograma = xRot.ChildNodes[1].InnerText;

                    listaProg.Add(new ConfiguracoesMIGRACAO()
                    {
                        NomeProgramaCliente = nomeprograma,
                        id = id
                    });

                }

                // ValueMember and DisplayMember name properties of ConfiguracoesMIGRACAO; the
                // displayed name is what the rest of the form later matches against the XML.
                cbProgramas.DataSource = listaProg;
                cbProgramas.ValueMember = "id";
                cbProgramas.DisplayMember = "NomeProgramaCliente";
            }
            else
            {
                XmlElement programa_principal = doc.CreateElement("Programas");
                doc.AppendChild(programa_principal);
                doc.Save(dir + "Configuracoes.xml");
            }
        }

        /// <summary>
        /// Opens the settings dialog in edit mode for the selected program, or in create mode for
        /// the placeholder or an empty text. The new FrmConfiguracoes is created before
        /// FrmConfiguracoes.instance is written to, either through CarregarDadosPrograma or
        /// directly below. The dialog is modal, so control returns here only after it closes.
        /// </summary>
        private void lbConfiguracoes_Click(object sender, EventArgs e)
        {
            FrmConfiguracoes f = new FrmConfiguracoes();

            if (cbProgramas.Text != "Adicionar Novo" && cbProgramas.Text != "")
            {
                CarregarDadosPrograma(cbProgramas.Text.ToString());
                f.ShowDialog();
            }
            else
            {
                // Create mode marks the type field 'cadastrando' and empties the selected id, the
                // two values CarregarDadosPrograma sets to 'editando' and the node's id in edit
                // mode.
                FrmConfiguracoes.instance.TipoConfiguracao.Text = "cadastrando";
                FrmConfiguracoes.instance.IdProgramaSelecionado.Text = "";
                f.ShowDialog();
            }
        }

        /// <summary>
        /// Returns one setting of one program, reopening Configuracoes.xml on every call. The node
        /// whose second child equals NomeProgramaCliente is read, and the key picks a child by
        /// fixed position: 'BancoOrigem' returns ChildNodes[2], 'ConsultaSQLProdutos' returns
        /// ChildNodes[9]. An unknown key or a name no node matches returns the empty string; if
        /// several nodes share the name, the last one wins because the loop keeps overwriting
        /// Valor.
        /// </summary>
        private string buscarConfiguracao(string NomeProgramaCliente, string Configuracao)
        {
            string Valor = "";

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Load throws if the file is missing; the migrar methods call this from the worker
            // outside their try blocks, so that exception leaves DoWork and arrives as e.Error in
            // the completion handler.
            doc.Load(dir + "Configuracoes.xml");
            XmlNodeList xRoot = doc.SelectNodes("Programas/Programa");

            foreach (XmlNode xRot in xRoot)
            {
                if (NomeProgramaCliente == xRot.ChildNodes[1].InnerText)
                {
                    // Keys are tested independently, but since they are distinct at most one
                    // assignment fires per matching node.
                    if (Configuracao == "IPNomeComputadorOrigem")
                        Valor = xRot.ChildNodes[0].InnerText;

                    if (Configuracao == "NomeProgramaCliente")
                        Valor = xRot.ChildNodes[1].InnerText;

                    if (Configuracao == "BancoOrigem")
                        Valor = xRot.ChildNodes[2].InnerText;

                    if (Configuracao == "NomeBancoOrigem")
                        Valor = xRot.ChildNodes[3].InnerText;

                    if (Configuracao == "UsuarioBancoOrigem")
                        Valor = xRot.ChildNodes[4].InnerText;

                    if (Configuracao == "SenhaBancoOrigem")
                        Valor = xRot.ChildNodes[5].InnerText;

                    if (Configuracao == "IPNomeComputadorDestino")
                        Valor = xRot.ChildNodes[6].InnerText;

                    if (Configuracao == "ConsultaSQLClientes")
                        Valor = xRot.ChildNodes[7].InnerText;

                    if (Configuracao == "ConsultaSQLGrupos")
                        Valor = xRot.ChildNodes[8].InnerText;

                    if (Configuracao == "ConsultaSQLProdutos")
                        Valor = xRot.ChildNodes[9].InnerText;

                    if (Configuracao == "EnviarParaBalanca")
                        Valor = xRot.ChildNodes[10].InnerText;

                    if (Configuracao == "ConsultaSQLContasReceber")
                        Valor = xRot.ChildNodes[11].InnerText;

                    if (Configuracao == "ConsultaSQLFornecedores")
                        Valor = xRot.ChildNodes[12].InnerText;

                    if (Configuracao == "ConsultaSQLContasPagar")
                        Valor = xRot.ChildNodes[13].InnerText;
                }
            }
            return Valor;
        }

        /// <summary>
        /// Fills the static FrmConfiguracoes instance with all fourteen settings of the named
        /// program, in the same child order buscarConfiguracao uses, plus the node's id and the
        /// 'editando' mode. Any change to the XML layout has to be mirrored in both methods and in
        /// the settings form.
        /// </summary>
        private void CarregarDadosPrograma(string NomeProgramaCliente)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            doc.Load(dir + "Configuracoes.xml");
            XmlNodeList xRoot = doc.SelectNodes("Programas/Programa");

            foreach (XmlNode xRot in xRoot)
            {
                if (NomeProgramaCliente == xRot.ChildNodes[1].InnerText)
                {
                    FrmConfiguracoes.instance.IPNomeComputadorOrigem.Text = xRot.ChildNodes[0].InnerText;
                    FrmConfiguracoes.instance.NomeProgramaCliente.Text = xRot.ChildNodes[1].InnerText;
                    FrmConfiguracoes.instance.BancoOrigem.Text = xRot.ChildNodes[2].InnerText;
                    FrmConfiguracoes.instance.NomeBancoOrigem.Text = xRot.ChildNodes[3].InnerText;
                    FrmConfiguracoes.instance.UsuarioBancoOrigem.Text = xRot.ChildNodes[4].InnerText;
                    FrmConfiguracoes.instance.SenhaBancoOrigem.Text = xRot.ChildNodes[5].InnerText;
                    FrmConfiguracoes.instance.IPNomeComputadorDestino.Text = xRot.ChildNodes[6].InnerText;
                    FrmConfiguracoes.instance.ConsultaSQLClientes.Text = xRot.ChildNodes[7].InnerText;
                    FrmConfiguracoes.instance.ConsultaSQLGrupos.Text = xRot.ChildNodes[8].InnerText;
                    FrmConfiguracoes.instance.ConsultaSQLProdutos.Text = xRot.ChildNodes[9].InnerText;
                    FrmConfiguracoes.instance.EnviarParaBalanca.Text = xRot.ChildNodes[10].InnerText;
                    FrmConfiguracoes.instance.ConsultaSQLContasReceber.Text = xRot.ChildNodes[11].InnerText;
                    FrmConfiguracoes.instance.ConsultaSQLFornecedores.Text = xRot.ChildNodes[12].InnerText;
                    FrmConfiguracoes.instance.ConsultaSQLContasPagar.Text = xRot.ChildNodes[13].InnerText;

                    // The id comes from the first attribute, the same place CarregarListaProgramas
                    // takes its ids from.
                    FrmConfiguracoes.instance.IdProgramaSelecionado.Text = xRot.Attributes[0].Value;
                    FrmConfiguracoes.instance.TipoConfiguracao.Text = "editando";
                }
            }
        }

        /// <summary>
        /// Copies both combo texts into fields on the UI thread, then either warns or starts the
        /// worker. The guard compares against the literal 'Selecione um'; any other program text
        /// goes on to RunWorkerAsync.
        /// </summary>
        private void btnImportarDados_Click(object sender, EventArgs e)
        {
            _cbProgramas = cbProgramas.Text;
            _cbTabelas = cbTabelas.Text;

            if (cbProgramas.Text == "Selecione um")
            {
                Mensagem = "Você precisa selecionar qual o programa do cliente!";
                this.Cursor = Cursors.Default;
                btnImportarDados.Enabled = true;
                timer1.Enabled = false;
                MessageBox.Show(Mensagem, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // The timer starts before the worker so the status label follows Mensagem while
                // work runs. The import button is disabled so RunWorkerAsync is not called again
                // while the worker is busy, which BackgroundWorker rejects with an
                // InvalidOperationException.
                timer1.Enabled = true;

                btnImportarDados.Enabled = false;
                btnCancelarImportacao.Enabled = true;

                //Inicializa o processo em background...
                backgroundWorker1.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Imports receivable ('CR') or payable (any other value, used as 'CP') titles. The SQL
        /// must return codcliente, n_document, VENCIMENTO, emissao, valor, valorpago and datapagto;
        /// each row becomes one CadastrarContaReceber call with codcliente as the person id, so
        /// people have to be migrated first.
        /// </summary>
        private void migrarContaReceber(string tp_conta)
        {
            // The counter is reset before the fetch here, while the other passes reset it after
            // the table is loaded.
            _totalErrosMigracao = 0;
            DataTable tabelaOrigem = null;
            string SQLAuxiliar = "";

            // Engine and query both come through buscarConfiguracao; an empty query text reaches
            // the DAO as is.
            string bcOrigem = buscarConfiguracao(_cbProgramas, "BancoOrigem");

            if (tp_conta == "CR")
            {
                SQLAuxiliar = buscarConfiguracao(_cbProgramas, "ConsultaSQLContasReceber");
            }
            else
            {
                SQLAuxiliar = buscarConfiguracao(_cbProgramas, "ConsultaSQLContasPagar");
            }

            // Dispatches on the exact BancoOrigem text: 'SQL Server', 'FireBird', 'MySQL' or
            // 'PostGres'. Any other text matches no case, tabelaOrigem stays null and the pass
            // does nothing. A failed fetch shows its message and also leaves the table null.
            switch (bcOrigem)
            {
                case "SQL Server":
                    try
                    {
                        tabelaOrigem = SqlServerDao.GetDados(SQLAuxiliar);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Houve um problema", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;

                case "FireBird":
                    try
                    {
                        tabelaOrigem = FBdao.fb_GetDados(SQLAuxiliar);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Houve um problema", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;

                case "MySQL":
                    try
                    {
                        tabelaOrigem = MySqlDao.GetDados(SQLAuxiliar);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Houve um problema", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;

                case "PostGres":
                    try
                    {
                        tabelaOrigem = PostgresDao.GetDados(SQLAuxiliar);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Houve um problema", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;
            }

            try
            {
                if (tabelaOrigem != null)
                {
                    // The bar's range equals the row count and PerformStep adds one per row, so
                    // after the last row it sits at Maximum.
                    progressoImportacao.Maximum = tabelaOrigem.Rows.Count;
                    progressoImportacao.Value = 0;
                    progressoImportacao.Step = 1;

                    int cont = 0;
                    // The query text is logged first, so the log shows which SQL produced the rows
                    // that follow.
                    UteisForms.ArquivoLog(ArquivoLogMigracao, "cSQL  : " + SQLAuxiliar);

                    while (tabelaOrigem.Rows.Count > cont)
                    {
                        // A blank codcliente, which is what DBNull.ToString gives, maps to person
                        // 0; a non-numeric code makes Convert.ToInt32 throw and jumps to the outer
                        // catch, ending the pass at that row.
                        string cliente_id_str = tabelaOrigem.Rows[cont]["codcliente"].ToString();
                        int cliente_id = 0;

                        if (cliente_id_str != "")
                        {
                            cliente_id = Convert.ToInt32(tabelaOrigem.Rows[cont]["codcliente"].ToString());
                        }

                        string n_document = tabelaOrigem.Rows[cont]["n_document"].ToString();
                        string vencimento = tabelaOrigem.Rows[cont]["VENCIMENTO"].ToString();
                        string emissao = tabelaOrigem.Rows[cont]["emissao"].ToString();
                        string valor = tabelaOrigem.Rows[cont]["valor"].ToString();
                        string valorPago = tabelaOrigem.Rows[cont]["valorpago"].ToString();
                        string datapagto = tabelaOrigem.Rows[cont]["datapagto"].ToString();

                        // Status shows the zero-based row index and the person id.
                        lbTarefaEmAndamento.Text = "Importando Contas a Receber/Pagar: " + cont.ToString() + " - " + cliente_id.ToString();

                        // Failures inside CadastrarContaReceber are caught and counted there, so
                        // only errors raised in this loop itself stop the pass.
                        CadastrarContaReceber(cliente_id, n_document, valor, valorPago, emissao, vencimento, datapagto, tp_conta);
                        cont++;

                        UteisForms.ArquivoLog(ArquivoLogMigracao, "APOS CadastrarContaReceber/pagar( - Registro_atual : " + cont.ToString() + " Cliente/Doc/Valor " + cliente_id.ToString() + " " + n_document + " " + valor);
                        progressoImportacao.PerformStep();
                    }

                    // When any row failed, a summary line with rows processed and error count is
                    // logged and the log opens in Notepad before the closing message.
                    if (_totalErrosMigracao > 0)
                    {
                        UteisForms.ArquivoLog(ArquivoLogMigracao, "Total de Registros processados: " + cont.ToString() + " Total de Erros: " + _totalErrosMigracao.ToString());
                        AbreArquivo(ArquivoLogMigracao);
                    }

                    MessageBox.Show("Conta Receber importados com sucesso !", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(ArquivoLogMigracao, ex.Message);
                _totalErrosMigracao++;
                MessageBox.Show(ex.Message, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }


        /// <summary>
        /// Imports customers ('C') or suppliers ('F') with one column mapping, choosing
        /// ConsultaSQLClientes or ConsultaSQLFornecedores. The query must expose codcliente, nome,
        /// empresa, endereco, numero, bairro, codcidade, uf, cep, tel_comercial, pai, mae, cpfcnpj,
        /// ie and limcliente. The loop checks for cancellation before each row.
        /// </summary>
        private void migrarClientes(string TipoPessoa)
        {
            DataTable tabelaOrigem = null;
            string SQLAuxiliar = "";

            string bcOrigem = buscarConfiguracao(_cbProgramas, "BancoOrigem");

            if (TipoPessoa == "C")
            {
                SQLAuxiliar = buscarConfiguracao(_cbProgramas, "ConsultaSQLClientes");
            }
            else
            {
                SQLAuxiliar = buscarConfiguracao(_cbProgramas, "ConsultaSQLFornecedores");
            }

            // Same engine dispatch as in migrarContaReceber: an unmatched BancoOrigem or a failed
            // fetch leaves the table null and skips the pass.
            switch (bcOrigem)
            {
                case "SQL Server":
                    try
                    {
                        tabelaOrigem = SqlServerDao.GetDados(SQLAuxiliar);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Houve um problema", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;

                case "FireBird":
                    try
                    {
                        tabelaOrigem = FBdao.fb_GetDados(SQLAuxiliar);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Houve um problema", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;

                case "MySQL":
                    try
                    {
                        tabelaOrigem = MySqlDao.GetDados(SQLAuxiliar);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Houve um problema", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;

                case "PostGres":
                    try
                    {
                        tabelaOrigem = PostgresDao.GetDados(SQLAuxiliar);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Houve um problema", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;
            }

            if (tabelaOrigem != null)
            {
                int cont = 0;

                progressoImportacao.Maximum = tabelaOrigem.Rows.Count;
                progressoImportacao.Value = 0;
                progressoImportacao.Step = 1;

                _totalErrosMigracao = 0;

                while (tabelaOrigem.Rows.Count > cont)
                {
                    // CancelaOperacao returns false once cancellation is requested, after marking
                    // the result as cancelled, so the loop ends before touching the next row.
                    // CancellationPending stays set, so later passes of an all-tables run that
                    // call CancelaOperacao stop at their first row.
                    if (!CancelaOperacao())
                        break;

                    int cliente_id;

                    // A numeric code is kept as the person id; otherwise the id is the row's
                    // one-based position, so a blank code on row index 4 gives id 5.
                    cliente_id = UteisForms.IsNumeric(tabelaOrigem.Rows[cont]["codcliente"].ToString()) ? Convert.ToInt32(tabelaOrigem.Rows[cont]["codcliente"].ToString()) : cont + 1;

                    string nomecliente = tabelaOrigem.Rows[cont]["nome"].ToString();
                    string RazaoSocial = tabelaOrigem.Rows[cont]["empresa"].ToString();

                    // Blank names get a placeholder carrying the id, e.g. 'SEM NOME 5' and 'SEM
                    // RAZAO 5', so each saved person has both names filled.
                    if (nomecliente == "") nomecliente = "SEM NOME " + cliente_id.ToString();
                    if (RazaoSocial == "") RazaoSocial = "SEM RAZAO " + cliente_id.ToString();

                    string endereco = tabelaOrigem.Rows[cont]["endereco"].ToString();
                    string numero = tabelaOrigem.Rows[cont]["numero"].ToString();
                    // An empty house number becomes 'SN'; an empty city code falls back to
                    // UteisEmpresa.CodIbge.
                    string _endnumero = string.IsNullOrEmpty(numero) ? "SN" : numero;
                    string bairro = tabelaOrigem.Rows[cont]["bairro"].ToString();
                    string codcidade = tabelaOrigem.Rows[cont]["codcidade"].ToString();
                    if (codcidade == "") codcidade = UteisEmpresa.CodIbge;
                    string uf = tabelaOrigem.Rows[cont]["uf"].ToString();
                    // Punctuation is stripped, so a CEP of '12.345-678' is stored as '12345678'
                    // and a CPF of '123.456.789-01' reaches CadastrarCliente as '12345678901'.
                    string cep = tabelaOrigem.Rows[cont]["cep"].ToString().Replace("-", "").Replace(".", "");
                    string telefone = tabelaOrigem.Rows[cont]["tel_comercial"].ToString();
                    string pai = tabelaOrigem.Rows[cont]["pai"].ToString();
                    string mae = tabelaOrigem.Rows[cont]["mae"].ToString();
                    string cpfcnpj = tabelaOrigem.Rows[cont]["cpfcnpj"].ToString().Replace(".", "").Replace("-", "").Replace("/", "");
                    string ie = tabelaOrigem.Rows[cont]["ie"].ToString();
                    // A blank limit leaves LimCliente at zero; a non-numeric one makes
                    // Convert.ToDecimal throw, and since this loop has no try block the exception
                    // ends the worker and shows up as e.Error.
                    string limite = tabelaOrigem.Rows[cont]["limcliente"].ToString();
                    decimal LimCliente;
                    LimCliente = new decimal();
                    if (limite != "")
                        LimCliente = Convert.ToDecimal(limite);

                    lbTarefaEmAndamento.Text = "Importando Cliente: " + cont.ToString() + " - " + nomecliente;

                    // CadastrarCliente catches and counts its own exceptions, so one bad row does
                    // not stop the loop.
                    CadastrarCliente(cliente_id, nomecliente, RazaoSocial, endereco, _endnumero, bairro, codcidade, cep, uf, telefone, cpfcnpj, ie, LimCliente, mae, pai, TipoPessoa);
                    UteisForms.ArquivoLog(ArquivoLogMigracao, "APOS CadastrarCliente( - Registro_atual : " + cont.ToString() + " Cliente/Nome  " + cliente_id.ToString() + " " + nomecliente);

                    cont++;
                    progressoImportacao.PerformStep();
                }

                if (_totalErrosMigracao > 0)
                    MessageBox.Show("Ocorreram erros na importação dos CLIENTES, verifique o arquido de Log", "Houve problemas", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }

        /// <summary>
        /// Builds a Pessoa with address, document, contact, extra-info and sales parts from one
        /// source row and saves it with the source id. 'C' sets the customer flag; any other
        /// TipoPessoa sets the supplier flag. Failures are written to the log and added to
        /// _totalErrosMigracao instead of being thrown, so the calling loop keeps going.
        /// </summary>
        private void CadastrarCliente(int codCliente, string nomeCliente, string RazaoSocial, string endereco, string numero, string bairro, string codcidade, string cep, string uf, string telefone, string cpfcnpj, string ie, decimal LimCliente, string mae, string pai, string TipoPessoa)
        {
            Pessoa pessoa = new Pessoa();
            string acao = null;
            string vendedor = "N";
            string _MsgErroRetorno = default;

            try
            {

                // An invalid or wrong-length CPF/CNPJ is replaced by an empty string; the person
                // is still saved, just without a document number.
                if (!validarCPF_CNPJ(cpfcnpj))
                {
                    cpfcnpj = "";
                }

                // A supplier whose id is found (a customer already migrated) is not inserted: its type
                // is updated and the method returns. Every other case goes on to save with acao
                // "incluir", whether or not the id exists.
                if (pessoaBll.PessoaExiste(codCliente.ToString()))
                {
                    acao = "incluir";

                    if (TipoPessoa == "F")
                    {
                        pessoaBll.AtualizaTipoPessoa("F", codCliente.ToString());
                        UteisForms.ArquivoLog(ArquivoLogMigracao, "Pessoa: " + codCliente.ToString() + " -  atualizada p/ fornecedor");
                        return;
                    }
                }
                else
                {
                    acao = "incluir";
                }

                //Dados da pessoa
                pessoa.pessoa_id = codCliente;
                pessoa.nome_pessoa = nomeCliente;
                pessoa.razao_social = RazaoSocial;
                pessoa.tipo_entregador = "N";
                pessoa.tipo_vendedor = "N";
                pessoa.tipo_tecnico = "N";

                if (TipoPessoa == "C")
                {
                    pessoa.tipo_cliente = "S";
                    pessoa.tipo_fornecedor = "N";
                }
                else
                {
                    pessoa.tipo_cliente = "N";
                    pessoa.tipo_fornecedor = "S";
                }

                pessoa.tipo_fabricante = "N";
                pessoa.tipo_funcionario = "N";
                pessoa.tipo_transportador = "N";
                pessoa.tipo_emitente = "N";
                pessoa.codigo_migracao = "0";
                // The owning company comes from UteisEmpresa.IdEmpresa and the author from
                // ConfigRetaguarda.IdUsuario, which the constructor sets to 0.
                pessoa.empresa_id = UteisEmpresa.IdEmpresa;
                pessoa.ramo_atividade_id = 0;
                pessoa.ramo_atividade_id = 0;
                pessoa.inativo = "N";
                pessoa.usuario_cadastro_id = ConfigRetaguarda.IdUsuario;

                //Endereço...
                PessoaEndereco pessoa_endereco = new PessoaEndereco();
                pessoa_endereco.logradouro = endereco;
                pessoa_endereco.numero = numero;
                pessoa_endereco.complemento = "";
                pessoa_endereco.referencia = "";
                pessoa_endereco.bairro = bairro;
                pessoa_endereco.cep = cep;
                pessoa_endereco.codibge = codcidade;
                // Country code 1058 is fixed for every migrated address.
                pessoa_endereco.codigo_pais = 1058;
                pessoa.EnderecoPessoa = pessoa_endereco;

                //Documentos
                PessoaDocumento pessoa_documento = new PessoaDocumento();
                pessoa_documento.ie = ie;
                pessoa_documento.im = "";
                pessoa_documento.cpfCnpj = cpfcnpj;
                pessoa_documento.rg = "";
                pessoa_documento.orgao_emissor_rg = "";
                pessoa_documento.data_emissao_rg = null;
                pessoa_documento.pis = "";
                pessoa_documento.cnh = "";
                pessoa_documento.ctps = "";
                pessoa_documento.titulo_eleitor = "";
                pessoa_documento.titulo_zona = "";
                pessoa_documento.titulo_secao = "";
                pessoa.DocumentoPessoa = pessoa_documento;

                //contato
                PessoaContato pessoa_contato = new PessoaContato();
                pessoa_contato.nome_contato = "";
                // The single source phone fills both the mobile and the business phone fields.
                pessoa_contato.telefone_celular = telefone;
                pessoa_contato.telefone_residencial = "";
                pessoa_contato.telefone_comercial = telefone;
                pessoa_contato.facebook = "";
                pessoa_contato.whatsapp = "";
                pessoa_contato.email = "";
                pessoa_contato.site = "";
                pessoa_contato.linkedin = "";
                pessoa_contato.skype = "";
                pessoa.ContatoPessoa = pessoa_contato;

                //Informaçoes extras
                PessoaInformacao pessoa_informacao = new PessoaInformacao();
                pessoa_informacao.observacao = "";
                pessoa_informacao.Origem = "";
                pessoa_informacao.foto_caminho = "";
                pessoa_informacao.foto = null;
                pessoa_informacao.data_ultimavenda = null;
                pessoa_informacao.data_ultimacompra = null;
                pessoa_informacao.data_nascimento = null;
                pessoa_informacao.nome_pai = pai;
                pessoa_informacao.nome_mae = mae;
                pessoa_informacao.local_trabalho = "";
                pessoa_informacao.renda_mensal = 0;
                pessoa_informacao.cargo_id = 0;
                pessoa_informacao.data_admissao = null;
                pessoa_informacao.data_demissao = null;
                pessoa_informacao.tipo_sanguineo = "";
                pessoa_informacao.naturalidade = "";
                pessoa_informacao.escolaridade = "";
                pessoa_informacao.nome_conjuge = "";
                pessoa_informacao.quantidade_filhos = 0;
                pessoa.InformacaoPessoa = pessoa_informacao;

                //Dados das vendas
                PessoaVenda pessoa_venda = new PessoaVenda();
                pessoa_venda.rota_id = 0;
                pessoa_venda.vendedor_id = 0;
                pessoa_venda.planoconta_id = 0;
                pessoa_venda.forma_pagamento_id = 0;
                pessoa_venda.condicao_pagamento_id = 0;
                pessoa_venda.senha_palm = "";
                pessoa_venda.login_palm = "";
                pessoa_venda.senha_farmacia_popular = "";
                pessoa_venda.tipo_venda_id = 1;
                pessoa.convenio_id = 0;
                pessoa_venda.departamento_id = 0;

                pessoa_venda.descontomaximo = 0;
                // The source credit limit goes into the sales part; the other money fields start
                // at zero.
                pessoa_venda.limitecredito = LimCliente;
                pessoa_venda.saldo_credor = 0;
                pessoa_venda.saldo_devedor = 0;
                pessoa_venda.vendedor = vendedor;
                pessoa.VendaPessoa = pessoa_venda;

                pessoa_venda.bloqueio = "N";
                pessoa_venda.tipo_bloqueio = "";
                pessoa_venda.motivo_bloqueio = "";
                pessoa_venda.comissao_venda = 0;

                pessoa.usuario_cadastro_id = ConfigRetaguarda.IdUsuario;

                MsgErroException.MensagemException = "";
                // DesativarAutoIncrementoPM is raised just before SalvarRegistro and lowered right
                // after, the same bracket used in CadastrarGrupos and CadastrarProduto, where
                // records also carry ids taken from the source. The shared exception message is
                // cleared before each save.
                ConexaoSql.DesativarAutoIncrementoPM = true;

                // A false return carries its reason in _MsgErroRetorno, which is logged;
                // exceptions go to the catch below. Both paths add one to the error counter.
                if (!pessoaBll.SalvarRegistro(pessoa, acao, this, "FrmCliente", false, ref _MsgErroRetorno))
                {
                    UteisForms.ArquivoLog(ArquivoLogMigracao, _MsgErroRetorno);
                    _totalErrosMigracao++;
                }
                ConexaoSql.DesativarAutoIncrementoPM = false;
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(ArquivoLogMigracao, ex.Message);
                _totalErrosMigracao++;
            }
        }


        /// <summary>
        /// Imports product groups from ConsultaSQLGrupos, which must return codgrupo and descricao.
        /// Products read codgrupo too and pass it as grupo_id, which is why the all-tables order
        /// runs groups before products.
        /// </summary>
        private void migrarGrupos()
        {
            DataTable tabelaOrigem = null;

            // Query and engine are looked up separately; each lookup reopens the XML file.
            string SQLAuxiliar = buscarConfiguracao(_cbProgramas, "ConsultaSQLGrupos");
            string bcOrigem = buscarConfiguracao(_cbProgramas, "BancoOrigem");

            switch (bcOrigem)
            {
                case "SQL Server":
                    try
                    {
                        tabelaOrigem = SqlServerDao.GetDados(SQLAuxiliar);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Houve um problema", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;

                case "FireBird":
                    try
                    {
                        tabelaOrigem = FBdao.fb_GetDados(SQLAuxiliar);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Houve um problema", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;

                case "MySQL":
                    try
                    {
                        tabelaOrigem = MySqlDao.GetDados(SQLAuxiliar);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Houve um problema", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;

                case "PostGres":
                    try
                    {
                        tabelaOrigem = PostgresDao.GetDados(SQLAuxiliar);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Houve um problema", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;
            }

            if (tabelaOrigem != null)
            {
                int cont = 0;

                progressoImportacao.Maximum = tabelaOrigem.Rows.Count;
                progressoImportacao.Value = 0;
                progressoImportacao.Step = 1;

                _totalErrosMigracao = 0;

                while (tabelaOrigem.Rows.Count > cont)
                {
                    if (!CancelaOperacao())
                        break;

                    // Same id rule as for people: a non-numeric codgrupo gives cont + 1, so a row
                    // at index 0 without a code becomes group 1.
                    int grupo_id = UteisForms.IsNumeric(tabelaOrigem.Rows[cont]["codgrupo"].ToString()) ? Convert.ToInt32(tabelaOrigem.Rows[cont]["codgrupo"].ToString()) : cont + 1;
                    string nomeGrupo = tabelaOrigem.Rows[cont]["descricao"].ToString();

                    lbTarefaEmAndamento.Text = "Importando Grupo: " + cont.ToString() + " - " + nomeGrupo;

                    CadastrarGrupos(grupo_id, nomeGrupo);
                    cont++;
                    UteisForms.ArquivoLog(ArquivoLogMigracao, "APOS CadastrarGrupos( - Registro_atual : " + cont.ToString() + " grupo_id, NomeGrupo " + grupo_id.ToString() + " " + nomeGrupo);
                    progressoImportacao.PerformStep();
                }

                if (_totalErrosMigracao > 0)
                    MessageBox.Show("Ocorreram erros na importação dos GRUPOS, verifique o arquido de Log", "Houve problemas", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Saves one group with the source id, zero margins and 'N' for exiber_cardapio. Errors are
        /// counted only when an exception reaches the catch; SalvarRegistro's return value is not
        /// read.
        /// </summary>
        private void CadastrarGrupos(int CodGrupo, string nomeGrupo)
        {
            try
            {
                Grupo grupo = new Grupo();

                //Dados Grupos
                grupo.usuario_cadastro_id = ConfigRetaguarda.IdUsuario;
                grupo.empresa_id = UteisEmpresa.IdEmpresa;
                grupo.nome_grupo = nomeGrupo;
                grupo.grupo_id = CodGrupo;
                grupo.margem_maxima = 0;
                grupo.margem_minima = 0;
                grupo.margem_padrao = 0;
                grupo.exiber_cardapio = "N";
                MsgErroException.MensagemException = "";

                ConexaoSql.DesativarAutoIncrementoPM = true;

                grupoBll.SalvarRegistro(grupo, "Incluir", this, "FrmGrupo");
                ConexaoSql.DesativarAutoIncrementoPM = false;

            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(ArquivoLogMigracao, ex.Message);
                _totalErrosMigracao++;
            }
        }


        /// <summary>
        /// Imports products from ConsultaSQLProdutos, reading codigo, codinterno, descricao,
        /// un_medida, referencia, aliquota, exportar_balanca, ncm, preco_vend, preco_cust and
        /// codgrupo per row. It also reads the program's EnviarParaBalanca value, the source text
        /// that marks a product as a scale item. Each row's EAN, scale flag, CST and ECF rate id
        /// are worked out here and passed to CadastrarProduto.
        /// </summary>
        private void migrarProdutos()
        {
            DataTable tabelaOrigem = null;
            string SQLAuxiliar;
            string bcOrigem;
            string ExportarBalanca;

            SQLAuxiliar = buscarConfiguracao(_cbProgramas, "ConsultaSQLProdutos");
            bcOrigem = buscarConfiguracao(_cbProgramas, "BancoOrigem");
            ExportarBalanca = buscarConfiguracao(_cbProgramas, "EnviarParaBalanca");

            switch (bcOrigem)
            {
                case "SQL Server":
                    try
                    {
                        tabelaOrigem = SqlServerDao.GetDados(SQLAuxiliar);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Houve um problema", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;

                case "FireBird":
                    try
                    {
                        tabelaOrigem = FBdao.fb_GetDados(SQLAuxiliar);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Houve um problema", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;

                case "MySQL":
                    try
                    {
                        tabelaOrigem = MySqlDao.GetDados(SQLAuxiliar);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Houve um problema", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;

                case "PostGres":
                    try
                    {
                        tabelaOrigem = PostgresDao.GetDados(SQLAuxiliar);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Houve um problema", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;

            }

            if (tabelaOrigem != null)
            {
                int cont = 0;

                progressoImportacao.Maximum = tabelaOrigem.Rows.Count;
                progressoImportacao.Value = 0;
                progressoImportacao.Step = 1;

                while (tabelaOrigem.Rows.Count > cont)
                {
                    if (!CancelaOperacao())
                        break;

                    // Each row is logged before and after its save; a 'REG. ATUAL' line with no
                    // later 'GRAVOU PRODUTO' marks a row that failed inside this loop.
                    UteisForms.ArquivoLog(ArquivoLogMigracao, "REG. ATUAL: " + cont.ToString());

                    string CodigoEAN = tabelaOrigem.Rows[cont]["codigo"].ToString().Trim();

                    UteisForms.ArquivoLog(ArquivoLogMigracao, "Ean: " + CodigoEAN.ToString());

                    // A non-numeric codinterno falls back to the one-based row position, as for
                    // people and groups.
                    int produtoId = UteisForms.IsNumeric(tabelaOrigem.Rows[cont]["codinterno"].ToString()) ? Convert.ToInt32(tabelaOrigem.Rows[cont]["codinterno"].ToString()) : cont + 1;
                    string NomeProduto = tabelaOrigem.Rows[cont]["descricao"].ToString();
                    string UnMedida = tabelaOrigem.Rows[cont]["un_medida"].ToString();
                    string Referencia = tabelaOrigem.Rows[cont]["referencia"].ToString();
                    string Aliquota = tabelaOrigem.Rows[cont]["aliquota"].ToString();
                    string Exportar_Balanca = tabelaOrigem.Rows[cont]["exportar_balanca"].ToString();
                    string NCM = tabelaOrigem.Rows[cont]["ncm"].ToString();
                    // Blank prices become zero; a non-numeric price makes Convert.ToDecimal throw,
                    // which nothing in this loop catches, so the worker ends with an error.
                    decimal PrecoVenda = tabelaOrigem.Rows[cont]["preco_vend"].ToString() != "" ? Convert.ToDecimal(tabelaOrigem.Rows[cont]["preco_vend"].ToString()) : 0;
                    decimal PrecoCusto = tabelaOrigem.Rows[cont]["preco_cust"].ToString() != "" ? Convert.ToDecimal(tabelaOrigem.Rows[cont]["preco_cust"].ToString()) : 0;
                    // A non-numeric codgrupo gives group 0 rather than a position-based id.
                    int codGrupo = UteisForms.IsNumeric(tabelaOrigem.Rows[cont]["codgrupo"].ToString()) ? Convert.ToInt32(tabelaOrigem.Rows[cont]["codgrupo"].ToString()) : 0;

                    UteisForms.ArquivoLog(ArquivoLogMigracao, "ANTES GRAVAR PRODUTO:" + produtoId.ToString() + " - " + CodigoEAN + " - " + NomeProduto + " REF.:" + Referencia + " NCM.:" + NCM + "  ALIQUOTA:" + Aliquota + " PrecoCusto:" + PrecoCusto.ToString() + " PrecoVenda:" + PrecoVenda.ToString() + " GrupoId:" + codGrupo.ToString() + " unMedida:" + UnMedida);

                    int _aliquotaEcfID = 0;

                    // The EAN is padded to 14 digits: numeric '7891234' becomes '00000007891234',
                    // and a non-numeric or blank code is replaced by the product id, so id 42
                    // gives '00000000000042'.
                    if (!UteisForms.IsNumeric(CodigoEAN))
                    {
                        CodigoEAN = produtoId.ToString().PadLeft(14, '0');
                    }
                    else
                    {
                        CodigoEAN = CodigoEAN.ToString().PadLeft(14, '0');
                    }

                    // The product is a scale item only when its exportar_balanca text equals the
                    // program's EnviarParaBalanca setting exactly; the result is 'S' or 'N'.
                    if (Exportar_Balanca == ExportarBalanca)
                    {
                        Exportar_Balanca = "S";
                    }
                    else
                    {
                        Exportar_Balanca = "N";
                    }

                    // Two passes of substring tests pick the ECF rate id and CST. The first tests
                    // for '40' or 'I', '41' or 'N', and '60' or 'F'; the second matches rate
                    // numbers in the order 7, 12, 17, 18, 20, 27, 25 and ends in an else, so it
                    // assigns both values last. For example, '18' fails every earlier test and
                    // yields id 4 with CST '000'; text matching nothing also yields id 4.
                    string CST = "000";
                    if (Aliquota.Contains("40") || Aliquota.Contains("I"))
                    {
                        _aliquotaEcfID = 12;
                        CST = "040";
                    }
                    else if (Aliquota.Contains("41") || Aliquota.Contains("N"))
                    {
                        _aliquotaEcfID = 13;
                        CST = "041";
                    }
                    else if (Aliquota.Contains("60") || Aliquota.Contains("F"))
                    {
                        _aliquotaEcfID = 11;
                        CST = "060";
                    }

                    // Within each chain the first Contains that matches wins, so the order of the
                    // tests decides the result.
                    if (Aliquota.Contains("7"))
                    {
                        _aliquotaEcfID = 1;
                        CST = "000";
                    }
                    else if (Aliquota.Contains("12"))
                    {
                        _aliquotaEcfID = 2;
                        CST = "000";
                    }

                    else if (Aliquota.Contains("17"))
                    {
                        _aliquotaEcfID = 3;
                        CST = "000";
                    }
                    else if (Aliquota.Contains("18"))
                    {
                        _aliquotaEcfID = 4;
                        CST = "000";
                    }
                    else if (Aliquota.Contains("20"))
                    {
                        _aliquotaEcfID = 5;
                        CST = "000";
                    }
                    else if (Aliquota.Contains("27"))
                    {
                        _aliquotaEcfID = 6;
                        CST = "000";
                    }
                    else if (Aliquota.Contains("25"))
                    {
                        _aliquotaEcfID = 7;
                        CST = "000";
                    }
                    else
                    {
                        _aliquotaEcfID = 4;
                        CST = "000";
                    }

                    lbTarefaEmAndamento.Text = "Importando Produto: " + cont.ToString() + " EAN : " + CodigoEAN;
                    // Aliq_Icms and Aliq_cofins are passed as zero, so CadastrarProduto takes its
                    // zero-PIS/COFINS branch for every product migrated here.
                    CadastrarProduto(produtoId, NomeProduto, CodigoEAN, Referencia, NCM, 0, 0, CST, PrecoCusto, PrecoVenda, codGrupo, UnMedida, _aliquotaEcfID, Exportar_Balanca);
                    UteisForms.ArquivoLog(ArquivoLogMigracao, "GRAVOU PRODUTO: " + produtoId.ToString());
                    cont++;
                    progressoImportacao.PerformStep();
                }

                if (_totalErrosMigracao > 0)
                    MessageBox.Show("Ocorreram erros na importação dos PRODUTOS, verifique o arquido de Log", "Houve problemas", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds a Produto with cost, medicine and nutrition parts and saves it as 'novo' with the
        /// source id. Tax fields come from CST, the ECF rate id and
        /// ConfiguracaoSistema.TipoEmpresa; custo_fornecedor1, custo_fornecedor2, custo_liquido and
        /// custo_final all take PrecoCusto, and preco_venda takes PrecoVenda. Failures are logged
        /// and counted instead of thrown.
        /// </summary>
        private void CadastrarProduto(int ProdutoId, string NomeProduto, string Ean, string Referencia, string Ncm, decimal Aliq_Icms, decimal Aliq_cofins, string CST, decimal PrecoCusto, decimal PrecoVenda, int GrupoId, string unMedida, int aliquotaEcfID, string Balanca)
        {
            Produto pro = new Produto();
            ProdutoCusto proCusto = new ProdutoCusto();
            ProdutoMedicamento ProMedicamento;
            ProdutoTabelaNutricional pTaNutricional;
            string _mensagemRetorno = default;

            try
            {
                // An empty EAN falls back to the product id; either way ean_principal is padded to
                // 14 digits further down.
                if (Ean == "") Ean = ProdutoId.ToString();

                UteisForms.ArquivoLog(ArquivoLogMigracao, "GRAVAR PRODUTO:" + ProdutoId.ToString() + " - " + Ean + " - " + NomeProduto + " REF.:" + Referencia + " NCM.:" + Ncm + " Aliq_Icms.:" + Aliq_Icms.ToString() + " Aliq_cofins.:" + Aliq_cofins.ToString() + " CST:" + CST + " PrecoCusto:" + PrecoCusto.ToString() + " PrecoVenda:" + PrecoVenda.ToString() + " GrupoId:" + GrupoId.ToString() + " unMedida:" + unMedida);
                pro.replicar_preco_custo_para_kit = "N";
                pro.gtin_valido = "N";
                pro.produto_kit_insumos = "N";
                pro.baixar_materia_prima_venda = "N";
                pro.tipo_desconto_por_quantidade = "M";
                pro.quantidade_limite_desconto_por_quantidade = 0;

                pro.tamanho = "";
                pro.mensagem_aviso_venda = "";
                pro.produto_id = ProdutoId;
                pro.tamanho = "";
                pro.gtin_valido = "N";
                pro.produto_kit_insumos = "N";
                pro.baixar_materia_prima_venda = "N";
                pro.tipo_desconto_por_quantidade = "M";
                pro.quantidade_limite_desconto_por_quantidade = 0;

                pro.familia_preco_id = 0;
                pro.categoria_id = 0;
                pro.cod_genero_sped = "";
                pro.cod_tipo_produto_sped = "00";
                pro.unidade_medida_id = UteisForms.RetornaIdUnidadeMedidaPadrao(unMedida);
                pro.unidade_medida_ult_compra_id = 0;
                pro.estoque_grade = "N";
                pro.metro_cubico = 0;
                pro.altura = 0;
                pro.largura = 0;
                pro.comprimento = 0;
                pro.produto_notavel = "N";

                // CST '010', '060' or '070' selects CFOPs 1403, 5403 and 5405 and forces CST '060'
                // on entry and exit; any other CST uses 1102 and 5102 and keeps the given CST on
                // exit with '000' on entry.
                if (CST == "010" || CST == "060" || CST == "070")
                {
                    proCusto.aliquota_ecf_id = 11;
                    pro.cfop_entrada = "1403";
                    pro.cfop_saida_nfe = "5403";
                    pro.cfop_saida_nfce = "5405";
                    pro.cst_entrada = "060";
                    pro.cst_saida = "060";
                }
                else
                {
                    proCusto.aliquota_ecf_id = 4;
                    pro.cfop_entrada = "1102";
                    pro.cfop_saida_nfe = "5102";
                    pro.cfop_saida_nfce = "5102";
                    pro.cst_entrada = "000";
                    pro.cst_saida = CST;
                }

                // A positive aliquotaEcfID replaces the id just chosen from the CST;
                // migrarProdutos passes a value from 1 to 7, so its choice is the one saved.
                if (aliquotaEcfID > 0)
                {
                    proCusto.aliquota_ecf_id = aliquotaEcfID;
                }

                pro.codigo_anp = "";
                pro.fornecedor_id = 0;
                pro.fabricante_id = 0;
                pro.produto_localizacao_id = 0;
                pro.validade_balanca = 0;

                // Above zero the PIS/COFINS type is 1 and the CSTs follow TipoEmpresa '0', '1' or
                // '2'; any other TipoEmpresa leaves them unset. At zero or below the type is 2,
                // with '70'/'99' for TipoEmpresa '2' and '73'/'06' for any other.
                if (Aliq_cofins > 0)
                {
                    proCusto.tipo_piscofins_id = 1;
                    if (ConfiguracaoSistema.TipoEmpresa == "0") //comercio/industria
                    {
                        proCusto.cst_pis_cofins_entrada = "70";
                        proCusto.cst_pis_cofins_saida = "01";
                        proCusto.cod_natureza_receita = "";
                    }
                    else if (ConfiguracaoSistema.TipoEmpresa == "1") //prestação de serviço
                    {
                        proCusto.cst_pis_cofins_entrada = "50";
                        proCusto.cst_pis_cofins_saida = "01";
                        proCusto.cod_natureza_receita = "";
                    }
                    else if (ConfiguracaoSistema.TipoEmpresa == "2") //simples nacional
                    {
                        proCusto.cst_pis_cofins_entrada = "70";
                        proCusto.cst_pis_cofins_saida = "99";
                        proCusto.cod_natureza_receita = "";
                    }
                }
                else
                {
                    proCusto.tipo_piscofins_id = 2;
                    if (ConfiguracaoSistema.TipoEmpresa == "2") //simples nacional
                    {
                        proCusto.cst_pis_cofins_entrada = "70";
                        proCusto.cst_pis_cofins_saida = "99";
                        proCusto.cod_natureza_receita = "";
                    }
                    else
                    {
                        proCusto.cst_pis_cofins_entrada = "73";
                        proCusto.cst_pis_cofins_saida = "06";
                        proCusto.cod_natureza_receita = "";
                    }
                }

                pro.secao_id = 0;
                pro.grupo_tributacao_id = 0;
                pro.subgrupo_id = 0;
                pro.enquadramento_ipi = 0;
                pro.tipo_ipi_id = 0;
                pro.tipo_ipi_id = 0;
                pro.enquadramento_ipi = 0;
                pro.quantidade_desconto = 0;
                pro.desconto_por_quantidade = 0;
                proCusto.empresa_id = UteisEmpresa.IdEmpresa;
                pro.ncm_excecao = "";

                pro.desconto_maximo_venda = 0;
                pro.nome_produto = NomeProduto;
                // Padding a value that is already 14 characters long leaves it unchanged.
                pro.ean_principal = Ean.PadLeft(14, '0');
                pro.secao_id = 0;
                pro.grupo_id = GrupoId;
                pro.subgrupo_id = 0;
                pro.categoria_id = 0;
                pro.grupo_tributacao_id = 0;
                pro.ncm = Ncm;
                pro.referencia = Referencia;
                pro.cest = "";
                pro.fornecedor_id = 0;
                pro.fabricante_id = 0;
                pro.produto_localizacao_id = 0;
                pro.validade_balanca = 0;
                pro.peso = 0;
                pro.aliquota_FCP = 0;
                pro.custo_medio = 0;
                pro.pauta_fiscal = 0;
                proCusto.cod_natureza_receita = "";
                pro.estoque_minimo = 0;
                pro.estoque_ideal = 0;
                pro.observacao = "";
                pro.usuario_cadastro_id = ConfigRetaguarda.IdUsuario;
                pro.inativo = "N";
                pro.permitir_alteracao_pv_pdv = "N";
                pro.permitir_alteracao_descricao_pdv = "N";
                pro.produto_anvisa = "N";
                pro.nao_listar_tabela_preco = "N";
                pro.produto_kit = "N";
                // An empty Balanca becomes 'N'; migrarProdutos passes 'S' or 'N'.
                if (Balanca != "")
                {
                    pro.produto_balanca = Balanca;
                }
                else
                {
                    pro.produto_balanca = "N";
                }
                pro.produto_acabado = "N";
                pro.produto_uso = "N";
                pro.brinde = "N";
                pro.ler_peso = "N";
                pro.trunca_arredonda = "A";
                pro.IPPT = "T";
                pro.foto = null;
                pro.Origem = "";
                pro.caminhoFoto = "";
                pro.cbenef = "";
                pro.cod_ajuste_cbenef = "";
                pro.aliquota_icms_desoneracao = 0;
                pro.motivo_desoneracao = "";
                proCusto.valor_fcp_st = 0;
                proCusto.nf_entrada_id = 0;
                proCusto.qte_emb = 0;
                proCusto.custo_fornecedor1 = PrecoCusto;
                proCusto.desconto = 0;
                proCusto.quantidade = 0;
                proCusto.nf_entrada_id = 0;
                proCusto.custo_fornecedor2 = PrecoCusto;
                proCusto.icms_credito = 0;
                proCusto.pis_credito = 0;
                proCusto.cofins_credito = 0;
                proCusto.valor_frete = 0;
                proCusto.valor_ipi = 0;
                proCusto.despesa_financeira = 0;
                proCusto.valor_despesas = 0;
                proCusto.valor_seguro = 0;
                proCusto.valor_antecipacaoparcial = 0;
                proCusto.valor_st = 0;
                proCusto.valor_bonificacao = 0;
                proCusto.custo_liquido = PrecoCusto;
                // These values are parsed from ConfiguracaoSistema strings; a non-numeric setting
                // makes Convert.ToDecimal throw, and the catch below counts the product as an
                // error. ContribuicaoSocial has each '%' replaced by a space first, so '9%' is
                // parsed as '9 '.
                proCusto.despesa_operacional = Convert.ToDecimal(ConfiguracaoSistema.DespesaOperacional);
                proCusto.simples_nacional = ConfiguracaoSistema.AliquotaICMSSimplesNacional;
                proCusto.icms_debito = 0;
                proCusto.ipi_debito = 0;
                proCusto.iss_debito = 0;
                proCusto.pis_debito = 0;
                proCusto.cofins_debito = 0;
                proCusto.ir_debito = Convert.ToDecimal(ConfiguracaoSistema.IrDebito);
                proCusto.cs_debito = Convert.ToDecimal(ConfiguracaoSistema.ContribuicaoSocial.Replace('%', ' '));
                proCusto.comissao_debito = 0;
                proCusto.custo_final = PrecoCusto;
                proCusto.margem_lucro1 = 0;
                proCusto.margem_lucro2 = 0;
                proCusto.markup = 0;
                proCusto.preco_venda = PrecoVenda;
                proCusto.preco_venda2 = 0;
                proCusto.preco_venda3 = 0;
                proCusto.preco_venda4 = 0;
                proCusto.preco_venda5 = 0;
                proCusto.preco_minimo = 0;
                proCusto.preco_atacado = 0;
                proCusto.mva = 0;
                proCusto.reducao_base_calculo = 0;
                proCusto.preco_especial = 0;
                proCusto.Icms_Credito_Mva = 0;
                proCusto.Icms_Debito_Mva = 0;
                proCusto.Base_Calculo_St_Mva = 0;
                proCusto.Valor_St_Mva = 0;
                proCusto.data_compra = null;
                pro.ProdutoCusto = proCusto;

                // The medicine part is filled with neutral values: ids ending at 0, empty texts
                // and farmacia_popular 'N'.
                ProMedicamento = new ProdutoMedicamento();
                ProMedicamento.laboratorio_id = -1;
                ProMedicamento.unidade_medida_id = -1;
                ProMedicamento.substancia_id = -1;
                ProMedicamento.qte_emb = 0;
                ProMedicamento.uso_medicamento = 0;
                ProMedicamento.registro_ms = "";
                ProMedicamento.classe_terapeutica = "";
                ProMedicamento.laboratorio_id = 0;
                ProMedicamento.unidade_medida_id = 0;
                ProMedicamento.principio_ativo = "";
                ProMedicamento.substancia_id = 0;
                ProMedicamento.qte_emb = 0;
                ProMedicamento.valor_comprimido = 0;
                ProMedicamento.farmacia_popular = "N";
                ProMedicamento.uso_medicamento = 0;
                pro.ProdutoMedicamento = ProMedicamento;

                // The nutrition table is passed to SalvarRegistro as a separate argument and
                // carries the same produto_id; its unidade_porcao is '-1'.
                pTaNutricional = new ProdutoTabelaNutricional();
                pTaNutricional.produto_id = pro.produto_id;
                pTaNutricional.quantidade = 0;
                pTaNutricional.valor_energetico = 0;
                pTaNutricional.unidade_porcao = "-1";
                pTaNutricional.valor_energetico = 0;
                pTaNutricional.proteinas = 0;
                pTaNutricional.carboidratos = 0;
                pTaNutricional.gorduras_saturadas = 0;
                pTaNutricional.gorduras_totais = 0;
                pTaNutricional.gorduras_trans = 0;
                pTaNutricional.fibra_alimentar = 0;
                pTaNutricional.sodio = 0;

                ConexaoSql.DesativarAutoIncrementoPM = true;
                MsgErroException.MensagemException = "";
                // A false return puts its reason in _mensagemRetorno, which is logged and counted
                // like an exception.
                if (!produtoBll.SalvarRegistro(pro, "novo", this, "FrmProduto", false, false, "", false, pTaNutricional, ref _mensagemRetorno))
                {
                    UteisForms.ArquivoLog(ArquivoLogMigracao, _mensagemRetorno);
                    _totalErrosMigracao++;
                }
                ConexaoSql.DesativarAutoIncrementoPM = false;
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(ArquivoLogMigracao, ex.Message);
                _totalErrosMigracao++;
            }
        }

        /// <summary>
        /// Accepts an empty value, an 11-character value that passes validaCpf, or a 14-character
        /// value that passes validaCnpj, after removeCaracteresEspeciais; any other length is
        /// rejected. For example, a cleaned value of 9 characters returns false, and
        /// CadastrarCliente then saves the person with an empty document.
        /// </summary>
        private bool validarCPF_CNPJ(string _cpfcnpj)
        {
            string s_cpfcnpj = UteisForms.removeCaracteresEspeciais(_cpfcnpj);

            if (s_cpfcnpj != "")
            {
                if (s_cpfcnpj.Length == 11)
                {
                    if (!UteisForms.validaCpf(s_cpfcnpj))
                        return false;
                }
                else if (s_cpfcnpj.Length == 14)
                {
                    if (!UteisForms.validaCnpj(s_cpfcnpj))
                        return false;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Saves one title for PessoaId as receivable ('CR', plan 143, 'R') or payable (any other
        /// type, plan 158, 'P'). Dates that UteisForms.IsDate rejects are stored as null, and
        /// valor_documento and valor both take the parsed amount. An empty or non-numeric valor or
        /// valorPago makes Convert.ToDecimal throw, which the catch logs and counts.
        /// </summary>
        private void CadastrarContaReceber(int PessoaId, string numDoc, string valor, string valorPago, string emissao, string vencimento, string datapagto, string TipoConta)
        {
            ContaPagarReceber contaReceber = new ContaPagarReceber();
            string acao = null;

            try
            {
                acao = "incluir";

                if (TipoConta == "CR")
                {
                    contaReceber.tipo = "CR";
                    contaReceber.plano_conta_id = 143;
                    contaReceber.receber_pagar = "R";
                }
                else
                {
                    contaReceber.tipo = "CP";
                    contaReceber.plano_conta_id = 158;
                    contaReceber.receber_pagar = "P";
                }

                contaReceber.pessoa_id = PessoaId;
                contaReceber.departamento_id = 0;
                contaReceber.tipo_documento_id = 0;
                contaReceber.conta_bancaria_id = 0;
                contaReceber.centro_receita_id = 0;
                contaReceber.centro_receita_id = 0;
                contaReceber.centro_receita_id = 0;
                // These later assignments win: department and document type are saved as 1, not 0.
                contaReceber.departamento_id = 1;
                contaReceber.tipo_documento_id = 1;
                contaReceber.nf_entrada_id = 0;
                contaReceber.nf_saida_id = 0;
                // The launch date comes from UteisForms.DataServidor at save time, not from the
                // source row.
                contaReceber.data_lancamento = UteisForms.DataServidor();

                if (UteisForms.IsDate(emissao))
                {
                    contaReceber.data_emissao = Convert.ToDateTime(emissao);
                }
                else
                {
                    contaReceber.data_emissao = null;
                }

                if (UteisForms.IsDate(vencimento))
                {
                    contaReceber.data_vencimento = Convert.ToDateTime(vencimento);
                }
                else
                {
                    contaReceber.data_vencimento = null;
                }

                if (UteisForms.IsDate(datapagto))
                {
                    contaReceber.data_pagamento = Convert.ToDateTime(datapagto);
                }
                else
                {
                    contaReceber.data_pagamento = null;
                }

                contaReceber.data_devolucao = null;
                contaReceber.numero_documento = numDoc;

                contaReceber.valor_nota = 0;
                contaReceber.valor_documento = Convert.ToDecimal(valor);
                contaReceber.valor = contaReceber.valor_documento;
                contaReceber.valor_desconto = 0;
                contaReceber.valor_juros = 0;
                contaReceber.valor_pago = Convert.ToDecimal(valorPago);
                contaReceber.valor_atualizado = 0;
                contaReceber.agencia = "";
                contaReceber.banco_id = 0;
                contaReceber.emitente_id = 0;
                contaReceber.local_pagamento_id = 0;
                contaReceber.observacao = "";
                contaReceber.conciliado = "N";
                contaReceber.cheque_devolvido = "N";
                contaReceber.alinea = "";
                contaReceber.conta_emitente = "";
                contaReceber.empresa_id = UteisEmpresa.IdEmpresa;
                contaReceber.sincronizado = "S";

                // Payables get a rateio putting 100 percent on cost center 0; receivables pass
                // null. Only exceptions reach the error counter, since SalvarRegistro's return
                // value is not read.
                if (TipoConta == "CP")
                {
                    ContaPagarReceberRateio rateio = new ContaPagarReceberRateio();
                    rateio.IdCentroCusto = 0;
                    rateio.Percentual = 100;
                    MsgErroException.MensagemException = "";
                    bllContaReceber.SalvarRegistro(contaReceber, rateio, acao, this, "FrmContasReceberDetalhe", false);
                }
                else
                {
                    MsgErroException.MensagemException = "";
                    bllContaReceber.SalvarRegistro(contaReceber, null, acao, this, "FrmContasReceberDetalhe", false);
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(ArquivoLogMigracao, ex.Message);
                _totalErrosMigracao++;
            }

        }

        /// <summary>
        /// lbLog becomes visible only after a run that ends without cancel or error.
        /// </summary>
        private void lbLog_Click(object sender, EventArgs e)
        {
            AbreArquivo(ArquivoLogMigracao);
        }

        /// <summary>
        /// Starts Notepad with the path as its argument; the name 'notepad' is resolved by the
        /// system search path.
        /// </summary>
        private void AbreArquivo(string Caminho)
        {
            System.Diagnostics.Process.Start("notepad", Caminho);
        }

        /// <summary>
        /// Runs on the UI thread while timer1 is enabled and copies Mensagem into the status label;
        /// the migrar loops also write that label, so it shows whichever wrote last.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            lbTarefaEmAndamento.Text = Mensagem;
        }

        /// <summary>
        /// CancelAsync only sets CancellationPending; the work stops when a loop next calls
        /// CancelaOperacao or when DoWork reaches its final check. The buttons switch at once,
        /// before the worker has actually stopped.
        /// </summary>
        private void btnCancelarImportacao_Click(object sender, EventArgs e)
        {
            //Primeiro se verifica se o mesmo esta execuntando alguma operação
            if (backgroundWorker1.IsBusy)
            {
                //Inicia o cancelamento da operação em background.
                backgroundWorker1.CancelAsync();

                btnCancelarImportacao.Enabled = false;
                btnImportarDados.Enabled = true;
            }
        }

        /// <summary>
        /// Returns true while work may continue. Once cancellation is pending it marks the stored
        /// DoWorkEventArgs as cancelled so RunWorkerCompleted sees e.Cancelled, reports progress 0,
        /// stops timer1 and returns false so the caller breaks its loop.
        /// </summary>
        private bool CancelaOperacao()
        {
            //Verifica se a operação foi cancelada e sai do laço
            if (backgroundWorker1.CancellationPending)
            {
                //Cancela o evento e encerra função chamada
                Evento.Cancel = true;

                //Avisa banckground que operação foi cancelada.
                backgroundWorker1.ReportProgress(0);
                timer1.Enabled = false;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Restores the UI after the worker ends. A cancelled run and a run that threw each show a
        /// warning and re-enable importing; a normal run shows the log link, resets the status text
        /// to '...' and reports completion.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            //Backgroundworker foi cancelado?
            if (e.Cancelled == true)
            {
                this.Cursor = Cursors.Default;
                btnImportarDados.Enabled = true;
                timer1.Enabled = false;

                Mensagem = "Processo cancelado.";
                MessageBox.Show(Mensagem, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            //Alguma excessao ocorreu ?
            else if (e.Error != null)
            {
                Mensagem = "Aconteceram erros durante a execução do processo!";
                this.Cursor = Cursors.Default;
                btnImportarDados.Enabled = true;
                timer1.Enabled = false;

                MessageBox.Show(Mensagem, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            //Operação completada com sucesso
            else
            {
                this.Cursor = Cursors.Default;
                lbLog.Visible = true;
                timer1.Enabled = false;
                lbTarefaEmAndamento.Text = "...";
                MessageBox.Show("Importação finalizada.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Runs the chosen passes on the worker thread. Each table choice maps to one pass; 'Todas
        /// as tabelas' and any unrecognized text run all six in order: customers, groups, products,
        /// receivables, suppliers, payables. People and groups come before the products and titles
        /// that refer to them by id.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Evento is set before any migrar call because CancelaOperacao writes to it.
            Evento = e;
            Mensagem = "";

            // Repeats the click handler's guard, this time on the snapshot taken there.
            if (_cbProgramas == "Selecione um")
            {
                this.Cursor = Cursors.Default;
                btnImportarDados.Enabled = true;
                btnCancelarImportacao.Enabled = false;
                timer1.Enabled = false;

                MessageBox.Show("Você precisa selecionar qual o programa do cliente!", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                timer1.Enabled = true;

                lbLog.Visible = false;

                if (_cbTabelas == "Clientes")
                {
                    migrarClientes("C");
                }
                else if (_cbTabelas == "Grupos")
                {
                    migrarGrupos();
                }
                else if (_cbTabelas == "Produtos")
                {
                    migrarProdutos();
                }
                else if (_cbTabelas == "Contas a Receber")
                {
                    migrarContaReceber("CR");
                }
                else if (_cbTabelas == "Fornecedores")
                {
                    migrarClientes("F");
                }
                else if (_cbTabelas == "Contas a Pagar")
                {
                    migrarContaReceber("CP");
                }
                else
                {
                    migrarClientes("C");
                    migrarGrupos();
                    migrarProdutos();
                    migrarContaReceber("CR");
                    // Suppliers come after customers. For a supplier id that PessoaExiste finds,
                    // CadastrarCliente only calls AtualizaTipoPessoa and returns, so the
                    // customer pass has to run first.
                    migrarClientes("F");
                    migrarContaReceber("CP");
                }
            }

            // Covers a cancel requested after the last loop check, including during a contas pass,
            // which has no check of its own; setting e.Cancel makes RunWorkerCompleted take its
            // cancelled branch.
            if (backgroundWorker1.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
        }

    }
}
