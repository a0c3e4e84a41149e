/*
 * Builds the settings form in code and saves its values as one program entry through
 * ConfiguracoesMIGRACAO. The constructor stacks labelled fields from top to bottom with two local
 * helpers that share a running y offset, and it records itself in the static instance. On save,
 * the hidden TipoConfiguracao and IdProgramaSelecionado fields decide whether the entry is added
 * or replaced. The main form's list is then refreshed before the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MIGRACAO2
{
    /// <summary>
    /// Settings of one source program: connection data and the queries of each table group. The
    /// main form fills the fields through the static instance before ShowDialog.
    /// </summary>
    public class FrmConfiguracoes : ComponentFactory.Krypton.Toolkit.KryptonForm
    {
        /// <summary>
        /// Points to the most recently constructed form. Each new FrmConfiguracoes overwrites it,
        /// and nothing clears it when the form closes.
        /// </summary>
        public static FrmConfiguracoes instance;

        /// <summary>
        /// These are public so the main form can fill them before showing the dialog.
        /// IdProgramaSelecionado and TipoConfiguracao hold hidden state, not user input.
        /// </summary>
        public TextBox IPNomeComputadorOrigem, NomeProgramaCliente, NomeBancoOrigem, UsuarioBancoOrigem, SenhaBancoOrigem,
            IPNomeComputadorDestino, ConsultaSQLClientes, ConsultaSQLGrupos, ConsultaSQLProdutos, ConsultaSQLContasReceber,
            ConsultaSQLFornecedores, ConsultaSQLContasPagar, IdProgramaSelecionado, TipoConfiguracao;
        public ComboBox BancoOrigem, EnviarParaBalanca;
        private Button btnSalvar;

        public FrmConfiguracoes()
        {
            instance = this;
            Text = "Configurações";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(760, 560);
            // Vertical cursor captured by both local functions. Each call places its row at y and
            // then advances it, so the call order below is the order on screen.
            int y = 10;
            TextBox Campo(string rotulo, bool multilinha = false)
            {
                Controls.Add(new Label { Text = rotulo, Location = new Point(10, y + 3), AutoSize = true });
                TextBox t = new TextBox { Location = new Point(220, y), Width = 520, Multiline = multilinha, Height = multilinha ? 44 : 20 };
                Controls.Add(t);
                // Single-line rows advance 26 pixels and multiline rows 50 (44 high plus spacing).
                // Example: starting at y = 10, eight single rows and one multiline row put the
                // next row at 10 + 8*26 + 50 = 268.
                y += multilinha ? 50 : 26;
                return t;
            }
            ComboBox Lista(string rotulo, params object[] itens)
            {
                Controls.Add(new Label { Text = rotulo, Location = new Point(10, y + 3), AutoSize = true });
                ComboBox c = new ComboBox { Location = new Point(220, y), Width = 200 };
                c.Items.AddRange(itens);
                Controls.Add(c);
                y += 26;
                return c;
            }
            NomeProgramaCliente = Campo("Programa do cliente");
            IPNomeComputadorOrigem = Campo("Computador de origem");
            // The ComboBox keeps its default editable style, so the user may type a value that is
            // not in the list. Its Text is what gets saved.
            BancoOrigem = Lista("Banco de origem", "SQL Server", "FireBird", "MySQL", "PostGres");
            NomeBancoOrigem = Campo("Nome do banco de origem");
            UsuarioBancoOrigem = Campo("Usuário do banco");
            SenhaBancoOrigem = Campo("Senha do banco");
            SenhaBancoOrigem.UseSystemPasswordChar = true;
            IPNomeComputadorDestino = Campo("Computador de destino");
            EnviarParaBalanca = Lista("Enviar para balança", "S", "N");
            ConsultaSQLClientes = Campo("SQL clientes", true);
            ConsultaSQLGrupos = Campo("SQL grupos", true);
            ConsultaSQLProdutos = Campo("SQL produtos", true);
            ConsultaSQLContasReceber = Campo("SQL contas a receber", true);
            ConsultaSQLFornecedores = Campo("SQL fornecedores", true);
            ConsultaSQLContasPagar = Campo("SQL contas a pagar", true);
            // These hidden boxes hold the selected id and the mode ("editando" or anything else)
            // that the main form sets.
            IdProgramaSelecionado = new TextBox { Visible = false };
            TipoConfiguracao = new TextBox { Visible = false };
            // The button is placed below the last field, using the final y value.
            btnSalvar = new Button { Text = "Salvar", Location = new Point(640, y + 4), Width = 100 };
            btnSalvar.Click += btnSalvar_Click;
            Controls.AddRange(new Control[] { IdProgramaSelecionado, TipoConfiguracao, btnSalvar });
        }

        /// <summary>
        /// Saves the program ("cadastrando" adds it with a new id, "editando" replaces the one
        /// with IdProgramaSelecionado) and reloads the main form's program list.
        /// </summary>
        private void btnSalvar_Click(object sender, EventArgs e)
        {
            // Only the program name is required. Every other field may be left empty.
            if (NomeProgramaCliente.Text.Trim() == "")
            {
                MessageBox.Show("Informe o nome do programa do cliente!", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            ConfiguracoesMIGRACAO config = new ConfiguracoesMIGRACAO
            {
                id = TipoConfiguracao.Text == "editando" ? IdProgramaSelecionado.Text : "",
                IPNomeComputadorOrigem = IPNomeComputadorOrigem.Text,
                NomeProgramaCliente = NomeProgramaCliente.Text,
                BancoOrigem = BancoOrigem.Text,
                NomeBancoOrigem = NomeBancoOrigem.Text,
                UsuarioBancoOrigem = UsuarioBancoOrigem.Text,
                SenhaBancoOrigem = SenhaBancoOrigem.Text,
                IPNomeComputadorDestino = IPNomeComputadorDestino.Text,
                ConsultaSQLClientes = ConsultaSQLClientes.Text,
                ConsultaSQLGrupos = ConsultaSQLGrupos.Text,
                ConsultaSQLProdutos = ConsultaSQLProdutos.Text,
                EnviarParaBalanca = EnviarParaBalanca.Text,
                ConsultaSQLContasReceber = ConsultaSQLContasReceber.Text,
                ConsultaSQLFornecedores = ConsultaSQLFornecedores.Text,
                ConsultaSQLContasPagar = ConsultaSQLContasPagar.Text
            };
            // Keeps the id returned by Salvar and switches the mode to editing, so the form's
            // state matches the saved entry if the same instance is shown again.
            IdProgramaSelecionado.Text = config.Salvar();
            TipoConfiguracao.Text = "editando";
            // Uses the null-conditional operator, so nothing is reloaded when no main form
            // instance exists.
            FrmTelaPrincipal.instance?.CarregarListaProgramas();
            Close();
        }
    }
}
