/*
 * Creates the tables for rooms, renters, sold hour packages, room bookings and hour movements, and
 * copies permission templates into group, template and per-user permission records.
 * CriarTabela_Campo_ProjetoPersonalizado collects DDL strings and runs them one at a time, logging
 * each. InserePermissaoModeloDivergente reads templates for modules "R" and "REST" through
 * ListaPermissaoModeloTemp, then checks for each record with a Localizar helper and inserts only
 * what is missing. Each Localizar helper opens its own connection, runs a SELECT built by string
 * concatenation with quotes doubled by EscapaAspasSql, and returns false on any exception. Every
 * step writes to the log file at LogCriarCampos.
 */
using POJOS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace UTEIS
{

    public partial class UteisDB
    {
        /// <summary>
        /// Builds the schema statements in dependency order and runs them one at a time. Modulo is
        /// used only in the log text.
        /// </summary>
        public static void CriarTabela_Campo_ProjetoPersonalizado(string Modulo)
        {

            // Holds the statements in the order they must run. Tables come first and foreign keys
            // after, because a key can only be added once the referenced table exists.
            ArrayList comando = new ArrayList();
            string SQL = "";

            // The log file is deleted before anything is written, so it holds only this run and
            // whatever later methods append to it.
            if (System.IO.File.Exists(LogCriarCampos))
            {
                System.IO.File.Delete(LogCriarCampos);
            }

            #region CRIA A TABELA LOCADOR 
             // In SQL Server, a column declared NOT NULL DEFAULT '' gets an empty string when an
             // INSERT leaves it out. Only cpf_cnpj and nome_locador must be supplied.
             SQL = @"CREATE TABLE[dbo].[locador]( 
                         [locador_id][int] IDENTITY(1, 1) NOT NULL,                          
                         [cpf_cnpj] [varchar](18) NOT NULL,	
                         [nome_locador] [varchar](100) NOT NULL ,	
                         [rg_inscricao] [varchar](20) NOT NULL DEFAULT '',	
                         [endereco] [varchar](100) NOT NULL DEFAULT '',	
                         [bairro] [varchar](100) NOT NULL DEFAULT '',	
                         [cidade] [varchar](100) NOT NULL DEFAULT '',	
                         [uf] [varchar](2) NOT NULL DEFAULT '',	
                         [telefone] [varchar](50) NOT NULL DEFAULT '',	
                         [instagram] [varchar](50) NOT NULL DEFAULT '',	
                         [observacao] [varchar](5000) NOT NULL DEFAULT '',	
                         [ramo_atividade_id] [int] NULL DEFAULT((0)),     
                         [data_cadastro] [smalldatetime] NOT NULL  DEFAULT(getdate()), 

                         CONSTRAINT[PK_locador_id] PRIMARY KEY CLUSTERED 
                          ( 
                             [locador_id] ASC 
                         )WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON[PRIMARY] 
                         ) ON[PRIMARY] ";


            comando.Add(SQL);
           #endregion
            #region CRIA A TABELA SALA
            // Unlike the other observacao columns, this one allows NULL. The empty-string default
            // applies only when the column is left out of an INSERT.
            SQL = @"CREATE TABLE[dbo].[sala]( 
                         [sala_id][int] IDENTITY(1, 1) NOT NULL,            
                         [nome_sala] [varchar](100) NOT NULL DEFAULT '',	
                         [observacao] [varchar](5000)  NULL DEFAULT '',	
                         
                         CONSTRAINT[PK_sala_id] PRIMARY KEY CLUSTERED 
                          ( 
                             [sala_id] ASC 
                         )WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON[PRIMARY] 
                         ) ON[PRIMARY] ";


            comando.Add(SQL);
            #endregion
            #region CRIA A TABELA AGENDA SALA 
            // Each row books one room for a time range on one date. It points to a sold hour
            // package through locador_venda_hora_id. That key cannot be declared here because
            // locador_venda_hora is created after this table; it is added further down with ALTER
            // TABLE.
            SQL = @"CREATE TABLE[dbo].[agenda_sala]( 
                         [agenda_sala_id][int] IDENTITY(1, 1) NOT NULL,                          
                         [locador_venda_hora_id][int] NOT NULL,                          
                         [sala_id][int] NOT NULL,                          
                         [data_agenda] [date] not NULL ,     
                         [hora_inicial] [time] NULL ,     
                         [hora_final] [time] NULL ,     
                         
                         CONSTRAINT[PK_locador_sala_id] PRIMARY KEY CLUSTERED 
                          ( 
                             [agenda_sala_id] ASC 
                         )WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON[PRIMARY] 
                         ) ON[PRIMARY] ";
            comando.Add(SQL);
            #endregion
            #region CRIA A TABELA LOCADOR_VENDA_HORA
            // One row per sale of hours to a renter. quantidade and quantidade_usada are
            // decimal(18,4), so fractional hours such as 1.5 are stored exactly. Both default to
            // 0.
            SQL = @"CREATE TABLE[dbo].[locador_venda_hora]( 
                         [locador_venda_hora_id][int] IDENTITY(1, 1) NOT NULL,                          
                         [data_venda] [date] NULL ,     
                         [locador_id] [int] NULL ,     
                         [quantidade] [decimal](18, 4) NULL DEFAULT((0.0000)),     
                         [quantidade_usada] [decimal](18, 4) NULL DEFAULT((0.0000)),                              
                         [valor] [decimal](18, 4) NULL DEFAULT((0.0000)),     
                         [observacao] [varchar](5000) NOT NULL DEFAULT '',	
                
                         CONSTRAINT[PK_locador_venda_hora_id] PRIMARY KEY CLUSTERED 
                          ( 
                             [locador_venda_hora_id] ASC 
                         )WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON[PRIMARY] 
                         ) ON[PRIMARY] ";
            comando.Add(SQL);

            // WITH CHECK makes SQL Server validate existing rows against the new key. The tables
            // were just created, so there are none yet unless an earlier run left data.
            SQL = @" ALTER TABLE[dbo].[locador_venda_hora]  WITH CHECK ADD CONSTRAINT[FK_locador_venda_hora] FOREIGN KEY([locador_id])  REFERENCES[dbo].[locador]([locador_id]) ";
            comando.Add(SQL);

            // This is the key for agenda_sala. It can only run now that locador_venda_hora exists.
            SQL = @" ALTER TABLE[dbo].[agenda_sala]  WITH CHECK ADD CONSTRAINT[FK_agenda_sala_locador_venda_hora] FOREIGN KEY([locador_venda_hora_id])  REFERENCES[dbo].[locador_venda_hora]([locador_venda_hora_id]) ";
            comando.Add(SQL);
            #endregion
            #region CRIA A TABELA locador_MOVIMENTO_HORA
            // Records movements against a sold hour package, each with a date and a quantity.
            SQL = @"CREATE TABLE[dbo].[locador_movimento_hora]( 
                         [locador_movimento_hora_id][int] IDENTITY(1, 1) NOT NULL,                          
                         [locador_venda_hora_id][int] NOT NULL,                          
                         [data_movimento] [date] NULL ,                              
                         [quantidade] [decimal](18, 4) NULL DEFAULT((0.0000)),                              
                         [observacao] [varchar](5000) NOT NULL DEFAULT '',	
                
                         CONSTRAINT[PK_locador_movimento_hora_id] PRIMARY KEY CLUSTERED 
                          ( 
                             [locador_movimento_hora_id] ASC 
                         )WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON[PRIMARY] 
                         ) ON[PRIMARY] ";
            comando.Add(SQL);

            // The constraint name ends in _id, but it links locador_venda_hora_id to the sale
            // table.
            SQL = @" ALTER TABLE[dbo].[locador_movimento_hora]  WITH CHECK ADD CONSTRAINT[FK_locador_movimento_hora_id] FOREIGN KEY([locador_venda_hora_id])  REFERENCES[dbo].[locador_venda_hora]([locador_venda_hora_id]) ";
            comando.Add(SQL);
            #endregion

            	 
            // Each statement is run independently. If one fails, for example CREATE TABLE on a
            // table that already exists, the error is logged and the loop moves on. Rerunning the
            // method therefore leaves existing tables in place and only adds what is missing.
            foreach (string comandoSQL in comando)
            {
                try
                {
                    // The statement is logged before it runs, so a failed statement appears in the
                    // log just above its error line.
                    UteisForms.ArquivoLog(LogCriarCampos, "Modulo=" + Modulo + " CriarTabela_Campo : " + comandoSQL);
                    UteisDB.ExecutaComandoSQl(comandoSQL.ToString());
                }
                catch (Exception ex)
                {
                     UteisForms.ArquivoLog(LogCriarCampos, "CriarTabela_Campo - erro : " + ex.Message);
                }
            }
        }

        #region PERMISSAO VAI CONSULTAR A TABELA TEMP PARA INSERIR NA TABELA MENU_PERMISSAO E PERMISSA MODELO
        /// <summary>
        /// For module "R", makes sure each template exists as a group permission, as a permission
        /// template and as a menu permission for every user from ListaUsuarios. For "REST", only
        /// the permission template is created. Each insert is preceded by a lookup, so running this
        /// twice does not duplicate records as long as the lookups succeed.
        /// </summary>
        private static void InserePermissaoModeloDivergente()
        {
          
            // If ListaPermissaoModeloTemp hits an error it returns null rather than an empty list.
            List<GrupoUsuarioPermissao> lista = ListaPermissaoModeloTemp("R");
            ArrayList lista_usario = ListaUsuarios();
           
            foreach (GrupoUsuarioPermissao gup in lista)
            {

                // Only groups with tipo_sistema = 1 are searched. A matching nome and nome_form
                // there means the group permission already exists.
                if (!LocalizarGrupoPermissao("select grupo_usuario_permissao_id from grupo_usuario_permissao a  inner join grupo_usuario c on a.grupo_usuario_id = c.grupo_usuario_id  where c.tipo_sistema = 1 and a.nome = '" + EscapaAspasSql(gup.nome) + "' and a.nome_form = '" + EscapaAspasSql(gup.nome_form) + "'"))
                {
                    InsereGrupoPermissao(gup);
                    UteisForms.ArquivoLog(LogCriarCampos, "InsereGrupoPermissao : inseriu " + gup.nome_form);
                }

                if (!LocalizarPermissaoModelo("select permissao_modelo_id from permissao_modelo a  where a.modulo = 'R' and a.nome = '" + EscapaAspasSql(gup.nome) + "' and a.nome_form = '" + EscapaAspasSql(gup.nome_form) + "'"))
                {
                    UteisForms.ArquivoLog(LogCriarCampos, "InserePermissaoModelo : inseriu " + gup.nome_form);
                    InserePermissaoModelo(gup, "R");
                }

                // Runs one lookup, and possibly one insert, per user for each template. With 20
                // templates and 10 users that is 200 lookups, each on its own connection.
                foreach (Login login in lista_usario)
                {
                    if (!LocalizarPermissao("select menu_permissao_id from menu_permissao a  where a.login_id = " + login.login_id.ToString() + "" +
                                " and a.modulo = 'R' and a.nome_form = '" + EscapaAspasSql(gup.nome) + "' and a.nome = '" + EscapaAspasSql(gup.nome_form) + "'"))
                    {
                        UteisForms.ArquivoLog(LogCriarCampos, "InserePermissaoUsario : inseriu " + gup.nome_form);
                        InserePermissaoUsuario(gup, login.login_id);
                    }
                                                       
                }         

            }

           
            // Same pass for the "REST" module, but only permission_modelo rows are checked and
            // inserted.
            List<GrupoUsuarioPermissao> lista_rest = ListaPermissaoModeloTemp("REST");
            ArrayList lista_usario_rest = ListaUsuarios();

            foreach (GrupoUsuarioPermissao gup in lista_rest)
            {

                if (!LocalizarPermissaoModelo("select permissao_modelo_id from permissao_modelo a  where a.modulo = 'REST' and a.nome = '" + EscapaAspasSql(gup.nome) + "' and a.nome_form = '" + EscapaAspasSql(gup.nome_form) + "'"))
                {
                    UteisForms.ArquivoLog(LogCriarCampos, "InserePermissaoModelo : inseriu " + gup.nome_form);
                    InserePermissaoModelo(gup, "REST");
                }
            }

         
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: O'Neil
        /// becomes O''Neil. Null is returned unchanged, and concatenating null into the query
        /// produces an empty literal ''.
        /// </summary>
        private static string EscapaAspasSql(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        /// <summary>
        /// Returns true when the DAO's LocalizarRegistro2 finds something for the given SQL. It
        /// returns false both when nothing is found and when an exception occurs, so a failed
        /// lookup leads the caller to insert.
        /// </summary>
        private static bool LocalizarPermissaoModelo(string sql)
        {
            bool retorno = false;

            try
            {                
                // A new connection is opened for each lookup and disposed when the using block
                // ends.
                using (SqlConnection cn = new DB.ConexaoSql().Open())
                {
                    DAO.PermissaoModeloDAO dao = new DAO.PermissaoModeloDAO(cn);

                    if (dao.LocalizarRegistro2(sql) != null)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogCriarCampos, "ListaPermissaoModeloTemp : " + ex.Message);              
            }

            return retorno;
        }

        /// <summary>
        /// Same pattern as LocalizarPermissaoModelo, but uses MenuPermissaoDAO to check
        /// menu_permission rows.
        /// </summary>
        private static bool LocalizarPermissao(string sql)
        {
            bool retorno = false;

            try
            {

                using (SqlConnection cn = new DB.ConexaoSql().Open())
                {
                    DAO.MenuPermissaoDAO dao = new DAO.MenuPermissaoDAO(cn);                   

                    if (dao.LocalizarRegistro2(sql) != null)
                    {
                        retorno = true;
                    }       

                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogCriarCampos, "ListaPermissaoModeloTemp : " + ex.Message);              
            }

            return retorno;
        }

        /// <summary>
        /// Uses ExecuteScalar directly instead of a DAO. ExecuteScalar returns null when the query
        /// yields no rows, so any returned row counts as found, even one whose first column is
        /// DBNull.
        /// </summary>
        private static bool LocalizarPermissaoUsuario(string sql)
        {
            bool retorno = false;

            try
            {                
                using (SqlConnection cn = new DB.ConexaoSql().Open())
                {
                    using (SqlCommand defcmd = new SqlCommand(sql, cn))
                    {
                        var test = defcmd.ExecuteScalar();

                        if (test != null)
                        {
                            retorno = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogCriarCampos, "LocalizarPermissaoUsuario : " + ex.Message);
            }

            return retorno;
        }

        /// <summary>
        /// Same pattern as the other Localizar helpers, using GrupoUsuarioPermissaoDAO. Errors are
        /// logged and reported as not found.
        /// </summary>
        private static bool LocalizarGrupoPermissao(string sql)
        {
            bool retorno = false;

            try
            {

                using (SqlConnection cn = new DB.ConexaoSql().Open())
                {
                    DAO.GrupoUsuarioPermissaoDAO dao = new DAO.GrupoUsuarioPermissaoDAO(cn);

                    if (dao.LocalizarRegistro2(sql) != null)
                    {
                        retorno = true;
                    }

                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogCriarCampos, "ListaPermissaoModeloTemp : " + ex.Message);
            }

            return retorno;

        }

        /// <summary>
        /// Turns every template row for the given module into a GrupoUsuarioPermissao with all
        /// seven rights set to "S". Each one is assigned to the group id from
        /// UteisForms.RetornaIdGrupoUsuarioRet.
        /// </summary>
        public static List<GrupoUsuarioPermissao> ListaPermissaoModeloTemp(string modulo)
        {
            try
            {
                // The group id is read once and shared by every item in the returned list.
                int grupo_usuario_id = UteisForms.RetornaIdGrupoUsuarioRet();

                using (SqlConnection cn = new DB.ConexaoSql().Open())
                {
                    DAO.PermissaoModeloDAO dao = new DAO.PermissaoModeloDAO(cn);
                    List<GrupoUsuarioPermissao> lista1 = new List<GrupoUsuarioPermissao>();

                    GrupoUsuarioPermissao item = null;

                    // The module value is quoted and escaped. For "R" the filter becomes WHERE
                    // modulo = 'R'.
                    foreach (PermissaoModelo i in dao.TodosRegistrosPermissaoTemp(" WHERE modulo = '" + EscapaAspasSql(modulo) + "'", null))
                    {

                        item = new GrupoUsuarioPermissao();
                        item.nome_form = i.NomeForm;
                        item.menu = i.menu;
                        item.nome = i.Nome;
                        item.insere = "S";
                        item.atualiza = "S";
                        item.deleta = "S";
                        item.auditoria = "S";
                        item.consulta = "S";
                        item.relatorio = "S";
                        item.permitir = "S";
                        item.grupo_usuario_id = grupo_usuario_id;

                        lista1.Add(item);
                    }

                    return lista1;

                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogCriarCampos, "ListaPermissaoModeloTemp : " + ex.Message);

                // On any failure the error is logged and null is returned, not an empty list.
                return null;
            }
        }
        #endregion
    }

}
