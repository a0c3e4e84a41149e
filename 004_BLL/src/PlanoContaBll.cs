/*
 * Manages a chart of accounts held in the plano_conta table, where an account's depth is given by
 * the length of cod_conta: 2 characters for a root, then 6, 10, 14, 18 and 22 for each deeper
 * level. Saving and deleting first check the user's permission, then call PlanoContaDAO, then
 * write an audit row and show a message box. Each database method opens its own SqlConnection, so
 * no transaction spans the separate calls of one save or delete. CarregaArvore rebuilds a TreeView
 * from all accounts and relies on the instance's node fields as shared state while it runs. The
 * three classes at the end only carry data for spreadsheet import and reconciliation.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using UTEIS;

namespace BLL
{
    public class PlanoContaBll : IBLL<POJOS.PlanoConta>
    {
        /// <summary>
        /// While CarregaArvore runs, each field holds the node added most recently at one depth,
        /// from length 2 (rootNode) to length 22 (states4). Because rows come ordered by cod_conta,
        /// a new account's parent is the last node stored one level up.
        /// </summary>
        TreeNode rootNode, states1, child, states2, states3, states4;

        public void Dispose()
        {
        }

        /// <summary>
        /// Runs in a fixed order: the "D" permission check, then ExluirNoTreeView, and only if that
        /// returns true the record delete and an audit row with action code "2". Returns the DAO's
        /// delete result, or false when permission is missing or ExluirNoTreeView refuses.
        /// </summary>
        public bool ExcluirRegistro(POJOS.PlanoConta model, string NomeForm)
        {
            bool excluiu = false;
            try
            {

                if (!UteisForms.Permissoes("D", NomeForm, POJOS.ConfigRetaguarda.IdLogin, "R"))
                {
                    System.Windows.Forms.MessageBox.Show("Usuário sem acesso a exclusão!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                if (ExluirNoTreeView(model.cod_conta))
                {
                    using (SqlConnection conn = new DB.ConexaoSql().Open())
                    {
                        excluiu = new DAO.PlanoContaDAO(conn).ExcluirRegistro(model);
                        DAO.AuditoriaDAO.InsereRegistro(POJOS.ConfigRetaguarda.IdUsuario,
                        UteisForms.DataServidor(), "Plano de Contas", "Excluir o registro : " +
                        model.plano_conta_id + " com descrição : " + model.descricao_conta, NomeForm, "2",
                        UteisEmpresa.IdEmpresa, null);
                        System.Windows.Forms.MessageBox.Show("Registro : " + model.plano_conta_id + " com descrição : " + model.descricao_conta + " excluído com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                else
                {
                    // A false result from ExcluirNo is reported to the user as the account still
                    // having child accounts, and the record is left in place.
                    System.Windows.Forms.MessageBox.Show("Esta conta não pode ser excluída!Motivo: Possuí contas filhas.", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                    return false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return excluiu;
        }

        public POJOS.PlanoConta LocalizarRegistro(string Id)
        {
            POJOS.PlanoConta pojoPlanoConta = null;
            // An empty id returns null at once, without opening a connection.
            if (Id == "")
            {
                return pojoPlanoConta;
            }
            try
            {
                // An id that ValidaConvertStringTOInt rejects also ends with null, so the caller
                // cannot tell "not numeric" apart from "not found".
                if (UteisForms.ValidaConvertStringTOInt(Id) == true)
                {
                    DB.ConexaoSql conexao = new DB.ConexaoSql();
                    using (SqlConnection conn = conexao.Open())
                    {
                        pojoPlanoConta = new DAO.PlanoContaDAO(conn).LocalizarRegistro(int.Parse(Id));
                        conexao.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return pojoPlanoConta;
        }

        /// <summary>
        /// Field and level rules run first, then the duplicate-name check, and only then the
        /// permission check. A user without rights therefore still sees validation errors before
        /// the access message. Returns true after a successful update or insert and false when any
        /// step refuses.
        /// </summary>
        public bool SalvarRegistro(POJOS.PlanoConta model, String _acao, Form Form, string NomeForm)
        {
            if (!ValidaSalvar(model, Form))
            {
                return false;
            }

            // Valida descrição duplicada dentro do mesmo pai
            if (DescricaoDuplicadaNoMesmoPai(model))
            {
                MessageBox.Show("Plano de Contas : " + model.descricao_conta + " já existe!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            bool salvou = false;
            try
            {
                DB.ConexaoSql conexao = new DB.ConexaoSql();
                using (SqlConnection conn = conexao.Open())
                {
                    DAO.PlanoContaDAO planocontadao = new DAO.PlanoContaDAO(conn);
                    // Only the exact lowercase string "alterar" selects an update; any other
                    // value, including null, inserts.
                    if (_acao == "alterar")
                    {
                        if (!UteisForms.Permissoes("A", NomeForm, POJOS.ConfigRetaguarda.IdLogin, "R"))
                        {
                            System.Windows.Forms.MessageBox.Show("Usuário sem acesso a atualizar dados!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            // Returning from inside the using block still disposes the connection.
                            return false;
                        }

                        planocontadao.AtualizarRegistro(model);
                        // Audit action codes are "1" for an update and "0" for an insert, matching
                        // "2" used for a delete.
                        DAO.AuditoriaDAO.InsereRegistro(POJOS.ConfigRetaguarda.IdUsuario,
                        UteisForms.DataServidor(), "Pano de Contas", "Alterou o registro : " +
                        model.plano_conta_id + " com descrição : " + model.descricao_conta, NomeForm, "1",
                        UteisEmpresa.IdEmpresa, null);
                        System.Windows.Forms.MessageBox.Show("Registro : " + model.plano_conta_id + " com descrição : " + model.descricao_conta + " alterado com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        salvou = true;

                    }
                    else
                    {
                        if (!UteisForms.Permissoes("I", NomeForm, POJOS.ConfigRetaguarda.IdLogin, "R"))
                        {
                            System.Windows.Forms.MessageBox.Show("Usuário sem acesso a incluir dados!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                            return false;
                        }

                        planocontadao.InserirRegistro(model);
                        DAO.AuditoriaDAO.InsereRegistro(POJOS.ConfigRetaguarda.IdUsuario,
                        UteisForms.DataServidor(), "Pano de Contas", "Inseriu o registro : " +
                        model.plano_conta_id + " com descrição : " + model.descricao_conta, NomeForm, "0",
                        UteisEmpresa.IdEmpresa, null);
                        System.Windows.Forms.MessageBox.Show("Registro : " + model.plano_conta_id + " com descrição : " + model.descricao_conta + " inserido com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        salvou = true;


                    }
                    conexao.Close();

                }
            }
            catch (Exception ex)
            {

                throw ex;

            }
            return salvou;
        }

        /// <summary>
        /// Requires a non-null form, since UteisForms.campoObrigatorio checks the required fields
        /// on that form. It then applies the depth limits carried by the length of cod_conta.
        /// </summary>
        public bool ValidaSalvar(POJOS.PlanoConta model, Form NomeForm)
        {

            //campos obrigatorios
            if (NomeForm == null)
            {
                return false;
            }

            if (UteisForms.campoObrigatorio(NomeForm) == false)
            {

                return false;
            }

            // A length of 22 is already the deepest level CarregaArvore can place, so any code of
            // 22 or more characters is refused.
            if (model.cod_conta.Length >= 22)
            {
                MessageBox.Show("Não é Permitido mais níveis.", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // At length 18, the fifth level, a synthetic account ("S") is refused. Its children
            // would need length 22, which the check above already refuses.
            if (model.cod_conta.Length == 18)
            {
                if (model.tipo_conta == "S")
                {
                    MessageBox.Show("Não é Permitido mais conta sintética.", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

            }

            return true;

        }

        /// <summary>
        /// Counts other accounts with the same description under the same parent. It uses its own
        /// connection, separate from the one SalvarRegistro opens afterwards.
        /// </summary>
        private static bool DescricaoDuplicadaNoMesmoPai(POJOS.PlanoConta model)
        {
            using (SqlConnection conn = new DB.ConexaoSql().Open())
            using (SqlCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT COUNT(*) FROM plano_conta (NOLOCK)
                                         WHERE descricao_conta = @descricao
                                           AND ISNULL(codpai_conta, '') = @codpai
                                           AND plano_conta_id <> @id";
                cmd.Parameters.Add("@descricao", System.Data.SqlDbType.NVarChar).Value = model.descricao_conta ?? "";
                cmd.Parameters.Add("@codpai", System.Data.SqlDbType.NVarChar).Value = model.codpai_conta ?? "";
                cmd.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = model.plano_conta_id;
                return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Clears the TreeView and then adds each account under the last node stored one level
        /// shallower. It returns the same TreeView instance it was given, or lets the exception
        /// propagate.
        /// </summary>
        public TreeView CarregaArvore(TreeView _tvPlanoContas)
        {

            TreeView pTreeView = null;
            string strOrdberna = " order by cod_conta";
            _tvPlanoContas.Nodes.Clear();
            try
            {
                DB.ConexaoSql conexao = new DB.ConexaoSql();
                using (SqlConnection conn = conexao.Open())
                {
                    // The " order by cod_conta" suffix is what guarantees that each parent code is
                    // read before its children. Without it, a deeper row could attach to the wrong
                    // parent.
                    List<POJOS.PlanoConta> Lplanoconta = new List<POJOS.PlanoConta>(new DAO.PlanoContaDAO(conn).TodosRegistros(strOrdberna));

                    foreach (POJOS.PlanoConta Planoconta in Lplanoconta)
                    {
                        // Only lengths 2, 6, 10, 14, 18 and 22 match a branch; an account of any
                        // other length is skipped and does not appear in the tree.
                        int Tamanho = Planoconta.cod_conta.Length;

                        if (Tamanho == 2)
                        {
                            // Root labels use "-" with no spaces, while every deeper level uses "
                            // - ".
                            rootNode = _tvPlanoContas.Nodes.Add(Planoconta.cod_conta + "-" + Planoconta.descricao_conta);
                            rootNode.ImageIndex = 0;
                            rootNode.SelectedImageIndex = 0;
                            // Analytic accounts ("A") are drawn red; every other tipo_conta,
                            // including null, is drawn blue. The same rule repeats at each level.
                            if (Planoconta.tipo_conta == "A")
                            {
                                rootNode.ForeColor = Color.Red;
                            }
                            else { rootNode.ForeColor = Color.Blue; }
                        }

                        if (Tamanho == 6)
                        {
                            states1 = rootNode.Nodes.Add(Planoconta.cod_conta + " - " + Planoconta.descricao_conta);
                            states1.ImageIndex = 1;
                            if (Planoconta.tipo_conta == "A")
                            {
                                states1.ForeColor = Color.Red;
                            }
                            else { states1.ForeColor = Color.Blue; }
                        }

                        if (Tamanho == 10)
                        {
                            child = states1.Nodes.Add(Planoconta.cod_conta + " - " + Planoconta.descricao_conta);
                            child.ImageIndex = 2;
                            if (Planoconta.tipo_conta == "A")
                            {
                                child.ForeColor = Color.Red;
                            }
                            else { child.ForeColor = Color.Blue; }
                        }

                        if (Tamanho == 14)
                        {
                            states2 = child.Nodes.Add(Planoconta.cod_conta + " - " + Planoconta.descricao_conta);
                            // Levels three and deeper all share image index 2, and only the root
                            // sets SelectedImageIndex.
                            states2.ImageIndex = 2;

                            if (Planoconta.tipo_conta == "A")
                            {
                                states2.ForeColor = Color.Red;
                            }
                            else { states2.ForeColor = Color.Blue; }
                        }

                        if (Tamanho == 18)
                        {
                            states3 = states2.Nodes.Add(Planoconta.cod_conta + " - " + Planoconta.descricao_conta);
                            states3.ImageIndex = 2;
                            if (Planoconta.tipo_conta == "A")
                            {
                                states3.ForeColor = Color.Red;
                            }
                            else { states3.ForeColor = Color.Blue; }

                        }

                        if (Tamanho == 22)
                        {
                            states4 = states3.Nodes.Add(Planoconta.cod_conta + " - " + Planoconta.descricao_conta);
                            states4.ImageIndex = 2;
                            if (Planoconta.tipo_conta == "A")
                            {
                                states4.ForeColor = Color.Red;
                            }
                            else { states4.ForeColor = Color.Blue; }

                        }

                    }

                    conexao.Close();
                }
                pTreeView = _tvPlanoContas;
                // Clearing the level fields after the load ends keeps a later call from attaching
                // its rows to nodes of this tree.
                rootNode = null;
                states1 = null;
                child = null;
                states2 = null;
                states3 = null;
                states4 = null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return pTreeView;
        }

        /// <summary>
        /// Computes the next sibling code under CodPaiConta. The SQL reads the last two characters
        /// of each sibling's cod_conta as an integer and adds 1 to the maximum. Example: siblings
        /// ending in 03 and 07 yield 8, and a parent with no children yields 1 through Coalesce.
        /// The number is then passed with Tamanho to ProdutoEanDao.getCodigo to build the returned
        /// string.
        /// </summary>
        public String CodigoConta(String CodPaiConta, int Tamanho)
        {
            //Retorna o codido do sistema.
            String strcodigo = "";

            String strSql = "SELECT Coalesce(max(cast(right(cod_conta,2)as integer))+ 1,1) as codigo" +
                    " FROM plano_conta where codpai_conta = '" + (CodPaiConta ?? "").Replace("'", "''") + "'";
            try
            {
                DB.ConexaoSql conexao = new DB.ConexaoSql();
                using (SqlConnection conn = conexao.Open())
                {
                    int iCod = new DAO.PlanoContaDAO(conn).geraCodigoPlanoConta(strSql);
                    strcodigo = DAO.ProdutoEanDao.getCodigo(iCod, Tamanho);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return strcodigo;
        }

        /// <summary>
        /// Looks up the id of the account whose cod_conta matches exactly, through
        /// UteisForms.GetCodigo. iPlanoConta starts at 0 and takes whatever GetCodigo returns.
        /// </summary>
        public static int PlanoContaId(string CodConta)
        {
            int iPlanoConta = 0;
            String strSql = " SELECT plano_conta_id " +
          " FROM  plano_conta WHERE cod_conta = '" + (CodConta ?? "").Replace("'", "''") + "'";
            try
            {
                DB.ConexaoSql conexao = new DB.ConexaoSql();
                using (SqlConnection conn = conexao.Open())
                {
                    iPlanoConta = new UteisForms(conn).GetCodigo(strSql);
                }
                conexao.Close();

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iPlanoConta;

        }

        /// <summary>
        /// Touches no TreeView: it only calls PlanoContaDAO.ExcluirNo on its own connection.
        /// ExcluirRegistro uses the result to decide whether the record may be deleted.
        /// </summary>
        private bool ExluirNoTreeView(String sCodConta)
        {
            bool excluiu = false;
            DB.ConexaoSql conexao = new DB.ConexaoSql();
            using (SqlConnection conn = conexao.Open())
            {
                excluiu = new DAO.PlanoContaDAO(conn).ExcluirNo(sCodConta);
                conexao.Close();
            }
            return excluiu;
        }

    }

    /// <summary>
    /// Contas importadas da planilha com os campos necessários para criar plano_conta.
    /// </summary>
    public class ContaContabilImportada
    {
        /// <summary> Código reduzido (único). Ex: 2, 26, 335. Será o plano_conta_id. </summary>
        public string Reduzido { get; set; }
        /// <summary>
        /// Holds the account's own classification, the form that ClassificacaoPai refers to when
        /// pointing at a parent.
        /// </summary>
        public string Classificacao { get; set; }
        public string Tipo { get; set; }  // Conta Sintética / Conta Analítica
        public string Nome { get; set; }
        public string Nivel { get; set; }
        public string CodNatCC { get; set; }
        /// <summary> Classificação da conta pai (ex: 1.1.1.01). Null se for conta raiz. </summary>
        public string ClassificacaoPai { get; set; }
        /// <summary> PlanoContaContabilId no servidor (igual ao Reduzido). </summary>
        public int? PlanoContaContabilId { get; set; }
        /// <summary> True se esta conta veio do arquivo (Importar Planilha), não do sistema. </summary>
        public bool VeioDoArquivo { get; set; }
    }

    /// <summary>
    /// Conta do sistema para vincular ao arquivo na conciliação.
    /// </summary>
    public class ContaSistemaConciliacao
    {
        public int PlanoContaId { get; set; }
        public string CodConta { get; set; }
        public string Descricao { get; set; }
        public string Tipo { get; set; }
        public string CodPai { get; set; }
        public bool Inativo { get; set; }
        /// <summary>
        /// Nullable, so a system account with no linked accounting id holds null.
        /// </summary>
        public int? PlanoContaContabilId { get; set; }
    }

    /// <summary>
    /// Mapeamento de colunas do Excel para campos do plano de contas (Importação).
    /// </summary>
    public class MapeamentoColunasPlano
    {
        /// <summary>
        /// Each field holds a spreadsheet column position for one account field, and all of them
        /// start at -1. That value is not a column index whether columns are counted from zero or
        /// one.
        /// </summary>
        public int Reduzido = -1;
        public int Classificacao = -1;
        public int Tipo = -1;
        public int Nome = -1;
        public int Nivel = -1;
    }
}
