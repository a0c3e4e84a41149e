namespace MIGRACAO2
{
    partial class FrmTelaPrincipal
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmTelaPrincipal));
            this.paletaPadrao = new ComponentFactory.Krypton.Toolkit.KryptonPalette(this.components);
            this.btnCancelarImportacao = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnImportarDados = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lbConfiguracoes = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.progressoImportacao = new System.Windows.Forms.ProgressBar();
            this.lbTarefaEmAndamento = new System.Windows.Forms.Label();
            this.cbProgramas = new ComponentFactory.Krypton.Toolkit.KryptonComboBox();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.lbLog = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.cbTabelas = new ComponentFactory.Krypton.Toolkit.KryptonComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbProgramas)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbTabelas)).BeginInit();
            this.SuspendLayout();
            // 
            // paletaPadrao
            // 
            this.paletaPadrao.FormStyles.FormMain.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(250, 252, 252);
            this.paletaPadrao.FormStyles.FormMain.StateCommon.Back.Color2 = System.Drawing.Color.FromArgb(250, 252, 252);
            this.paletaPadrao.FormStyles.FormMain.StateCommon.Border.Color1 = System.Drawing.Color.FromArgb(250, 252, 252);
            this.paletaPadrao.FormStyles.FormMain.StateCommon.Border.DrawBorders = ((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders)((((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Top | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Bottom) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Left) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Right)));
            this.paletaPadrao.FormStyles.FormMain.StateCommon.Border.GraphicsHint = ComponentFactory.Krypton.Toolkit.PaletteGraphicsHint.None;
            this.paletaPadrao.FormStyles.FormMain.StateCommon.Border.Rounding = 12;
            this.paletaPadrao.HeaderStyles.HeaderForm.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(250, 252, 252);
            this.paletaPadrao.HeaderStyles.HeaderForm.StateCommon.Back.Color2 = System.Drawing.Color.FromArgb(250, 252, 252);
            this.paletaPadrao.HeaderStyles.HeaderForm.StateCommon.ButtonEdgeInset = 10;
            this.paletaPadrao.HeaderStyles.HeaderForm.StateCommon.Content.Padding = new System.Windows.Forms.Padding(10, -1, -1, -1);
            // 
            // btnCancelarImportacao
            // 
            this.btnCancelarImportacao.Enabled = false;
            this.btnCancelarImportacao.Location = new System.Drawing.Point(174, 363);
            this.btnCancelarImportacao.Name = "btnCancelarImportacao";
            this.btnCancelarImportacao.OverrideDefault.Back.Color1 = System.Drawing.Color.FromArgb(250, 252, 252);
            this.btnCancelarImportacao.OverrideDefault.Back.Color2 = System.Drawing.Color.FromArgb(250, 252, 252);
            this.btnCancelarImportacao.OverrideDefault.Back.ColorAngle = 45F;
            this.btnCancelarImportacao.OverrideDefault.Border.Color1 = System.Drawing.Color.FromArgb(8, 142, 254);
            this.btnCancelarImportacao.OverrideDefault.Border.Color2 = System.Drawing.Color.FromArgb(8, 142, 254);
            this.btnCancelarImportacao.OverrideDefault.Border.ColorAngle = 45F;
            this.btnCancelarImportacao.OverrideDefault.Border.DrawBorders = ((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders)((((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Top | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Bottom) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Left) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Right)));
            this.btnCancelarImportacao.OverrideDefault.Border.GraphicsHint = ComponentFactory.Krypton.Toolkit.PaletteGraphicsHint.AntiAlias;
            this.btnCancelarImportacao.OverrideDefault.Border.Rounding = 20;
            this.btnCancelarImportacao.OverrideDefault.Border.Width = 1;
            this.btnCancelarImportacao.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.btnCancelarImportacao.Size = new System.Drawing.Size(131, 40);
            this.btnCancelarImportacao.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(250, 252, 252);
            this.btnCancelarImportacao.StateCommon.Back.Color2 = System.Drawing.Color.FromArgb(250, 252, 252);
            this.btnCancelarImportacao.StateCommon.Back.ColorAngle = 45F;
            this.btnCancelarImportacao.StateCommon.Border.Color1 = System.Drawing.Color.FromArgb(8, 142, 254);
            this.btnCancelarImportacao.StateCommon.Border.Color2 = System.Drawing.Color.FromArgb(8, 142, 254);
            this.btnCancelarImportacao.StateCommon.Border.ColorAngle = 45F;
            this.btnCancelarImportacao.StateCommon.Border.DrawBorders = ((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders)((((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Top | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Bottom) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Left) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Right)));
            this.btnCancelarImportacao.StateCommon.Border.GraphicsHint = ComponentFactory.Krypton.Toolkit.PaletteGraphicsHint.AntiAlias;
            this.btnCancelarImportacao.StateCommon.Border.Rounding = 20;
            this.btnCancelarImportacao.StateCommon.Border.Width = 1;
            this.btnCancelarImportacao.StateCommon.Content.ShortText.Color1 = System.Drawing.Color.FromArgb(8, 142, 254);
            this.btnCancelarImportacao.StateCommon.Content.ShortText.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancelarImportacao.StatePressed.Back.Color1 = System.Drawing.Color.FromArgb(20, 145, 198);
            this.btnCancelarImportacao.StatePressed.Back.Color2 = System.Drawing.Color.FromArgb(21, 121, 206);
            this.btnCancelarImportacao.StatePressed.Back.ColorAngle = 135F;
            this.btnCancelarImportacao.StatePressed.Border.Color1 = System.Drawing.Color.FromArgb(20, 145, 198);
            this.btnCancelarImportacao.StatePressed.Border.Color2 = System.Drawing.Color.FromArgb(21, 121, 206);
            this.btnCancelarImportacao.StatePressed.Border.ColorAngle = 135F;
            this.btnCancelarImportacao.StatePressed.Border.DrawBorders = ((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders)((((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Top | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Bottom) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Left) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Right)));
            this.btnCancelarImportacao.StatePressed.Border.GraphicsHint = ComponentFactory.Krypton.Toolkit.PaletteGraphicsHint.AntiAlias;
            this.btnCancelarImportacao.StatePressed.Border.Rounding = 20;
            this.btnCancelarImportacao.StatePressed.Border.Width = 1;
            this.btnCancelarImportacao.StatePressed.Content.ShortText.Color1 = System.Drawing.Color.White;
            this.btnCancelarImportacao.StateTracking.Back.Color1 = System.Drawing.Color.FromArgb(8, 142, 254);
            this.btnCancelarImportacao.StateTracking.Back.Color2 = System.Drawing.Color.FromArgb(6, 174, 244);
            this.btnCancelarImportacao.StateTracking.Back.ColorAngle = 45F;
            this.btnCancelarImportacao.StateTracking.Border.Color1 = System.Drawing.Color.FromArgb(6, 174, 244);
            this.btnCancelarImportacao.StateTracking.Border.Color2 = System.Drawing.Color.FromArgb(8, 142, 254);
            this.btnCancelarImportacao.StateTracking.Border.ColorAngle = 45F;
            this.btnCancelarImportacao.StateTracking.Border.DrawBorders = ((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders)((((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Top | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Bottom) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Left) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Right)));
            this.btnCancelarImportacao.StateTracking.Border.GraphicsHint = ComponentFactory.Krypton.Toolkit.PaletteGraphicsHint.AntiAlias;
            this.btnCancelarImportacao.StateTracking.Border.Rounding = 20;
            this.btnCancelarImportacao.StateTracking.Border.Width = 1;
            this.btnCancelarImportacao.StateTracking.Content.ShortText.Color1 = System.Drawing.Color.White;
            this.btnCancelarImportacao.TabIndex = 38;
            this.btnCancelarImportacao.Values.Text = "Cancelar";
            this.btnCancelarImportacao.Click += new System.EventHandler(this.btnCancelarImportacao_Click);
            // 
            // btnImportarDados
            // 
            this.btnImportarDados.Location = new System.Drawing.Point(28, 363);
            this.btnImportarDados.Name = "btnImportarDados";
            this.btnImportarDados.OverrideDefault.Back.Color1 = System.Drawing.Color.FromArgb(6, 174, 244);
            this.btnImportarDados.OverrideDefault.Back.Color2 = System.Drawing.Color.FromArgb(8, 142, 254);
            this.btnImportarDados.OverrideDefault.Back.ColorAngle = 45F;
            this.btnImportarDados.OverrideDefault.Border.Color1 = System.Drawing.Color.FromArgb(6, 174, 244);
            this.btnImportarDados.OverrideDefault.Border.Color2 = System.Drawing.Color.FromArgb(8, 142, 254);
            this.btnImportarDados.OverrideDefault.Border.ColorAngle = 45F;
            this.btnImportarDados.OverrideDefault.Border.DrawBorders = ((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders)((((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Top | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Bottom) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Left) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Right)));
            this.btnImportarDados.OverrideDefault.Border.GraphicsHint = ComponentFactory.Krypton.Toolkit.PaletteGraphicsHint.AntiAlias;
            this.btnImportarDados.OverrideDefault.Border.Rounding = 20;
            this.btnImportarDados.OverrideDefault.Border.Width = 1;
            this.btnImportarDados.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.btnImportarDados.Size = new System.Drawing.Size(131, 40);
            this.btnImportarDados.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(6, 174, 244);
            this.btnImportarDados.StateCommon.Back.Color2 = System.Drawing.Color.FromArgb(8, 142, 254);
            this.btnImportarDados.StateCommon.Back.ColorAngle = 45F;
            this.btnImportarDados.StateCommon.Border.Color1 = System.Drawing.Color.FromArgb(6, 174, 244);
            this.btnImportarDados.StateCommon.Border.Color2 = System.Drawing.Color.FromArgb(8, 142, 254);
            this.btnImportarDados.StateCommon.Border.ColorAngle = 45F;
            this.btnImportarDados.StateCommon.Border.DrawBorders = ((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders)((((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Top | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Bottom) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Left) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Right)));
            this.btnImportarDados.StateCommon.Border.GraphicsHint = ComponentFactory.Krypton.Toolkit.PaletteGraphicsHint.AntiAlias;
            this.btnImportarDados.StateCommon.Border.Rounding = 20;
            this.btnImportarDados.StateCommon.Border.Width = 1;
            this.btnImportarDados.StateCommon.Content.ShortText.Color1 = System.Drawing.Color.White;
            this.btnImportarDados.StateCommon.Content.ShortText.Color2 = System.Drawing.Color.White;
            this.btnImportarDados.StateCommon.Content.ShortText.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnImportarDados.StatePressed.Back.Color1 = System.Drawing.Color.FromArgb(20, 145, 198);
            this.btnImportarDados.StatePressed.Back.Color2 = System.Drawing.Color.FromArgb(21, 121, 206);
            this.btnImportarDados.StatePressed.Back.ColorAngle = 135F;
            this.btnImportarDados.StatePressed.Border.Color1 = System.Drawing.Color.FromArgb(20, 145, 198);
            this.btnImportarDados.StatePressed.Border.Color2 = System.Drawing.Color.FromArgb(21, 121, 206);
            this.btnImportarDados.StatePressed.Border.ColorAngle = 135F;
            this.btnImportarDados.StatePressed.Border.DrawBorders = ((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders)((((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Top | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Bottom) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Left) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Right)));
            this.btnImportarDados.StatePressed.Border.GraphicsHint = ComponentFactory.Krypton.Toolkit.PaletteGraphicsHint.AntiAlias;
            this.btnImportarDados.StatePressed.Border.Rounding = 20;
            this.btnImportarDados.StatePressed.Border.Width = 1;
            this.btnImportarDados.StateTracking.Back.Color1 = System.Drawing.Color.FromArgb(8, 142, 254);
            this.btnImportarDados.StateTracking.Back.Color2 = System.Drawing.Color.FromArgb(6, 174, 244);
            this.btnImportarDados.StateTracking.Back.ColorAngle = 45F;
            this.btnImportarDados.StateTracking.Border.Color1 = System.Drawing.Color.FromArgb(6, 174, 244);
            this.btnImportarDados.StateTracking.Border.Color2 = System.Drawing.Color.FromArgb(8, 142, 254);
            this.btnImportarDados.StateTracking.Border.ColorAngle = 45F;
            this.btnImportarDados.StateTracking.Border.DrawBorders = ((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders)((((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Top | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Bottom) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Left) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Right)));
            this.btnImportarDados.StateTracking.Border.GraphicsHint = ComponentFactory.Krypton.Toolkit.PaletteGraphicsHint.AntiAlias;
            this.btnImportarDados.StateTracking.Border.Rounding = 20;
            this.btnImportarDados.StateTracking.Border.Width = 1;
            this.btnImportarDados.TabIndex = 39;
            this.btnImportarDados.Values.Text = "Importar";
            this.btnImportarDados.Click += new System.EventHandler(this.btnImportarDados_Click);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(768, 342);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(177, 42);
            this.pictureBox2.TabIndex = 36;
            this.pictureBox2.TabStop = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.label4.Location = new System.Drawing.Point(24, 182);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(253, 20);
            this.label4.TabIndex = 31;
            this.label4.Text = "1. Selecione o programa do cliente:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.label3.Location = new System.Drawing.Point(24, 267);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(253, 20);
            this.label3.TabIndex = 32;
            this.label3.Text = "2. Selecione o que deseja importar:";
            // 
            // lbConfiguracoes
            // 
            this.lbConfiguracoes.AutoSize = true;
            this.lbConfiguracoes.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbConfiguracoes.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbConfiguracoes.ForeColor = System.Drawing.Color.SteelBlue;
            this.lbConfiguracoes.Location = new System.Drawing.Point(861, 79);
            this.lbConfiguracoes.Name = "lbConfiguracoes";
            this.lbConfiguracoes.Size = new System.Drawing.Size(84, 15);
            this.lbConfiguracoes.TabIndex = 33;
            this.lbConfiguracoes.Text = "Configurações";
            this.lbConfiguracoes.Click += new System.EventHandler(this.lbConfiguracoes_Click);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Segoe UI Light", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.label2.Location = new System.Drawing.Point(24, 79);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(420, 78);
            this.label2.TabIndex = 34;
            this.label2.Text = "As informações de Clientes, Produtos e Grupos de Produtos, serão migrados da base de dados do cliente para a nova base de dados da Acme Software.";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 27.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.SteelBlue;
            this.label1.Location = new System.Drawing.Point(19, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(483, 50);
            this.label1.TabIndex = 35;
            this.label1.Text = "Migrando Banco de Dados";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(562, 119);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(383, 217);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 37;
            this.pictureBox1.TabStop = false;
            // 
            // progressoImportacao
            // 
            this.progressoImportacao.Location = new System.Drawing.Point(28, 432);
            this.progressoImportacao.Name = "progressoImportacao";
            this.progressoImportacao.Size = new System.Drawing.Size(917, 10);
            this.progressoImportacao.TabIndex = 40;
            // 
            // lbTarefaEmAndamento
            // 
            this.lbTarefaEmAndamento.Font = new System.Drawing.Font("Segoe UI Semibold", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbTarefaEmAndamento.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lbTarefaEmAndamento.Location = new System.Drawing.Point(28, 445);
            this.lbTarefaEmAndamento.Name = "lbTarefaEmAndamento";
            this.lbTarefaEmAndamento.Size = new System.Drawing.Size(582, 20);
            this.lbTarefaEmAndamento.TabIndex = 41;
            this.lbTarefaEmAndamento.Text = "...";
            this.lbTarefaEmAndamento.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbProgramas
            // 
            this.cbProgramas.DropDownWidth = 267;
            this.cbProgramas.Location = new System.Drawing.Point(28, 218);
            this.cbProgramas.Name = "cbProgramas";
            this.cbProgramas.Size = new System.Drawing.Size(416, 33);
            this.cbProgramas.StateCommon.ComboBox.Border.DrawBorders = ((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders)((((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Top | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Bottom) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Left) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Right)));
            this.cbProgramas.StateCommon.ComboBox.Border.GraphicsHint = ComponentFactory.Krypton.Toolkit.PaletteGraphicsHint.AntiAlias;
            this.cbProgramas.StateCommon.ComboBox.Border.Rounding = 15;
            this.cbProgramas.StateCommon.ComboBox.Border.Width = 1;
            this.cbProgramas.StateCommon.ComboBox.Content.Color1 = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cbProgramas.StateCommon.ComboBox.Content.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbProgramas.TabIndex = 43;
            this.cbProgramas.Text = "Escolha um programa";
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // lbLog
            // 
            this.lbLog.AutoSize = true;
            this.lbLog.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbLog.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbLog.ForeColor = System.Drawing.Color.Red;
            this.lbLog.Location = new System.Drawing.Point(633, 449);
            this.lbLog.Name = "lbLog";
            this.lbLog.Size = new System.Drawing.Size(88, 15);
            this.lbLog.TabIndex = 33;
            this.lbLog.Text = "Arquivo de Log";
            this.lbLog.Visible = false;
            this.lbLog.Click += new System.EventHandler(this.lbLog_Click);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // cbTabelas
            // 
            this.cbTabelas.DropDownWidth = 267;
            this.cbTabelas.Items.AddRange(new object[] {
            "Todas as tabelas",
            "Clientes",
            "Grupos",
            "Produtos",
            "Contas a Receber",
            "Fornecedores",
            "Contas a Pagar"});
            this.cbTabelas.Location = new System.Drawing.Point(28, 303);
            this.cbTabelas.Name = "cbTabelas";
            this.cbTabelas.Size = new System.Drawing.Size(416, 33);
            this.cbTabelas.StateCommon.ComboBox.Border.DrawBorders = ((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders)((((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Top | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Bottom) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Left) | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Right)));
            this.cbTabelas.StateCommon.ComboBox.Border.GraphicsHint = ComponentFactory.Krypton.Toolkit.PaletteGraphicsHint.AntiAlias;
            this.cbTabelas.StateCommon.ComboBox.Border.Rounding = 15;
            this.cbTabelas.StateCommon.ComboBox.Border.Width = 1;
            this.cbTabelas.StateCommon.ComboBox.Content.Color1 = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cbTabelas.StateCommon.ComboBox.Content.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbTabelas.TabIndex = 44;
            this.cbTabelas.Text = "Escolha um programa";
            // 
            // FrmTelaPrincipal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(250, 252, 252);
            this.ClientSize = new System.Drawing.Size(1011, 471);
            this.Controls.Add(this.cbTabelas);
            this.Controls.Add(this.cbProgramas);
            this.Controls.Add(this.lbTarefaEmAndamento);
            this.Controls.Add(this.progressoImportacao);
            this.Controls.Add(this.btnCancelarImportacao);
            this.Controls.Add(this.btnImportarDados);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lbLog);
            this.Controls.Add(this.lbConfiguracoes);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmTelaPrincipal";
            this.Palette = this.paletaPadrao;
            this.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Migração Acme Software";
            this.Load += new System.EventHandler(this.FrmTelaPrincipal_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbProgramas)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbTabelas)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private ComponentFactory.Krypton.Toolkit.KryptonPalette paletaPadrao;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnCancelarImportacao;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnImportarDados;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lbConfiguracoes;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ProgressBar progressoImportacao;
        private System.Windows.Forms.Label lbTarefaEmAndamento;
        private ComponentFactory.Krypton.Toolkit.KryptonComboBox cbProgramas;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Label lbLog;
        private System.Windows.Forms.Timer timer1;
        private ComponentFactory.Krypton.Toolkit.KryptonComboBox cbTabelas;
    }
}
