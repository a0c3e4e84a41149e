/*
 * Database helpers for ad-hoc SQL and permission records. Every method except
 * ExecutaComandoSQl_Transacao opens its own connection through DB.ConexaoSql and closes it before
 * returning, so their writes share no transaction. One GrupoUsuarioPermissao can be written in
 * three ways: as a group permission through GrupoUsuarioPermissaoDAO, as a PermissaoModelo
 * template, or per login into menu_permissao. ListaUsuarios supplies the active logins for that
 * last step. Nothing here catches exceptions, so SQL errors reach the caller.
 */
using POJOS;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace UTEIS
{
    public partial class UteisDB
    {
        /// <summary>Executa um comando SQL numa conexão nova (banco escolhido por ConexaoSql.SetarConexao); o erro sobe a quem chamou.</summary>
        public static void ExecutaComandoSQl(string cSQL)
        {
            using (SqlConnection cn = new DB.ConexaoSql().Open())
            using (SqlCommand cmd = new SqlCommand(cSQL, cn))
            {
                // UteisForms.ConfiguracoesSistema can overwrite
                // ConfiguracaoSistema.timeout_consulta from the company config, so the timeout
                // used depends on whether that load has already run.
                cmd.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Executa um comando SQL na conexão e transação de quem chamou.</summary>
        public static void ExecutaComandoSQl_Transacao(string cSQL, SqlConnection conn, SqlTransaction tran)
        {
            // No CommandTimeout is set here, so the SqlCommand default of 30 seconds applies;
            // commit or rollback stays with the caller.
            using (SqlCommand cmd = new SqlCommand(cSQL, conn, tran))
                cmd.ExecuteNonQuery();
        }

        /// <summary>Logins ativos (POJOS.Login), em ordem de login_id.</summary>
        public static ArrayList ListaUsuarios()
        {
            // Elements are boxed Login objects that callers must cast. The list is empty when no
            // login has inativo = 'N'.
            ArrayList lista = new ArrayList();
            using (SqlConnection cn = new DB.ConexaoSql().Open())
                foreach (Login login in new DAO.LoginDAO(cn).TodosRegistros(" WHERE inativo = 'N' ORDER BY login_id"))
                    lista.Add(login);
            return lista;
        }

        public static void InsereGrupoPermissao(GrupoUsuarioPermissao gup)
        {
            using (SqlConnection cn = new DB.ConexaoSql().Open())
                new DAO.GrupoUsuarioPermissaoDAO(cn).InserirRegistro(gup, null);
        }

        public static void InserePermissaoModelo(GrupoUsuarioPermissao gup, string modulo)
        {
            // Only nome_form, nome and menu are copied, plus the given modulo; the group's insere,
            // atualiza, deleta and consulta flags are not.
            using (SqlConnection cn = new DB.ConexaoSql().Open())
                new DAO.PermissaoModeloDAO(cn).InserirRegistro(new PermissaoModelo { NomeForm = gup.nome_form, Nome = gup.nome, menu = gup.menu, Modulo = modulo }, null);
        }

        /// <summary>
        /// Dá ao login a permissão da tela no módulo 'R', com as mesmas marcas do grupo. Em
        /// menu_permissao nome e nome_form ficam trocados em relação a permissao_modelo.
        /// </summary>
        public static void InserePermissaoUsuario(GrupoUsuarioPermissao gup, int login_id)
        {
            using (SqlConnection cn = new DB.ConexaoSql().Open())
            using (SqlCommand cmd = cn.CreateCommand())
            {
                cmd.CommandText = "INSERT INTO menu_permissao(login_id, insere, atualiza, deleta, consulta, relatorio, auditoria, nome_form, nome, menu, modulo) " +
                                  " VALUES(@login_id, @insere, @atualiza, @deleta, @consulta, @relatorio, @auditoria, @nome_form, @nome, @menu, @modulo)";
                // Nothing checks for an existing row, so repeated calls insert another row for the
                // same login and screen.
                cmd.Parameters.Add("@login_id", SqlDbType.Int).Value = login_id;
                cmd.Parameters.Add("@insere", SqlDbType.NVarChar).Value = gup.insere;
                cmd.Parameters.Add("@atualiza", SqlDbType.NVarChar).Value = gup.atualiza;
                cmd.Parameters.Add("@deleta", SqlDbType.NVarChar).Value = gup.deleta;
                cmd.Parameters.Add("@consulta", SqlDbType.NVarChar).Value = gup.consulta;
                cmd.Parameters.Add("@relatorio", SqlDbType.NVarChar).Value = gup.relatorio;
                cmd.Parameters.Add("@auditoria", SqlDbType.NVarChar).Value = gup.auditoria;
                // A null nome is sent as an empty string, while a null menu below becomes database
                // NULL.
                cmd.Parameters.Add("@nome_form", SqlDbType.NVarChar).Value = (object)gup.nome ?? "";
                cmd.Parameters.Add("@nome", SqlDbType.NVarChar).Value = gup.nome_form;
                cmd.Parameters.Add("@menu", SqlDbType.NVarChar).Value = (object)gup.menu ?? DBNull.Value;
                cmd.Parameters.Add("@modulo", SqlDbType.NVarChar).Value = "R";
                cmd.ExecuteNonQuery();
            }
        }
    }
}
