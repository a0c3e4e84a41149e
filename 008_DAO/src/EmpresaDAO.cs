using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using POJOS;
using DB;
using System.Collections;
using System.Data;

namespace DAO
{
   public class EmpresaDAO
    {
        /// <summary>
        /// Never opened, closed or disposed here; each method creates its commands from it, so
        /// whether it is open and how long it lives are up to the caller.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Shared SELECT for full-record reads, read back by ordinal: 0 empresa_id to 15 cnae, 16
        /// to 19 the audit dates and user ids, 20 estado and 21 nome_cidade from cidade, then 22
        /// NFE_VERSAOMANUAL to 49 cnpj_autorizado3. The INNER JOIN drops any empresa whose codibge
        /// has no matching cidade.cod_cidade. NOLOCK reads without shared locks, so rows changed by
        /// another open transaction can be seen. The string ends with a space after the join, so a
        /// WHERE clause can be appended to it directly.
        /// </summary>
        private string sSqlPadrao = " SELECT E.empresa_id,  E.nome_empresa ,  E.razao_social ,  E.cnpj ,  E.logradouro ,  E.numero ,  E.complemento ,  E.referencia ,  E.bairro ,  E.cep ,  E.codibge ,  E.email ,  E.telefone ,  E.ie ,  E.im ,  E.cnae ,  E.data_cadastro ,  E.usuario_cadastro_id ,  E.data_ultima_alteracao ,  E.usuario_alteracao_id , " +
        " \tc.estado,  c.nome_cidade,  E.NFE_VERSAOMANUAL ,  E.NFE_AMBIENTE ,  E.NFE_NOMECERTIFICADO ,  E.DANFE_IMPRIMIRDUPLICATAS ,  E.NFE_TIMEOUT ,  " +
        "  E.website ,  " +
        "  E.IdToken,   E.Token ," +
        "  E.logo ,  E.ie_substituto ,  E.suframa ,  E.ind_perfil,  E.ind_ativ,  E.bloquear_venda_nfce ,  E.NumeroInicial ,  E.Serie ,  E.ind_ativ_pis_cofins ,  E.ind_nat_pj_pis_cofins ,  " +
        "  E.cnpj_matriz ,  " +
        "  E.numero_inicial_cte ,  E.serie_cte ,  " +
        "  E.numero_inicial_mdfe ,  E.serie_mdfe ,  E.tpAmb_mdfe, " +
        "  E.inativa, " +
        " E.cnpj_autorizado1," +
        " E.cnpj_autorizado2," +
        " E.cnpj_autorizado3 " +
        "  FROM empresa E (NOLOCK) " +
        "   INNER JOIN cidade C ON (C.cod_cidade = E.codibge) ";

        /// <summary>
        /// Only stores the connection; it does not check whether the connection is null or open, so
        /// any such problem shows up at the first command.
        /// </summary>
        public EmpresaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public POJOS.Empresa  InserirRegistro(POJOS.Empresa model, SqlTransaction tran)
        {
            try
            {
                // Wrapping the INSERT between IDENTITY_INSERT ON and OFF lets an explicit
                // empresa_id be stored in the identity column, and the OFF sits in the same batch,
                // after the insert.
                string cSqlAutoIncremento = "SET IDENTITY_INSERT[dbo].[empresa] ON ";
                string cSqlRestauraAutoInc = "SET IDENTITY_INSERT[dbo].[empresa] OFF ";
                string cSqlCabecalho = "";
                string cSqlRodape = "";

                // empresa_id goes into the column list, bound to @id, whenever the caller supplies
                // the key: with DesativarAutoIncrementoPM set on any SetarConexao, or with
                // SetarConexao "2" even when that flag is clear.
                if ((ConexaoSql.DesativarAutoIncrementoPM) || (ConexaoSql.SetarConexao=="2"))
                {
                    cSqlCabecalho = "empresa_id , ";
                    cSqlRodape = "@id , ";
                }

                // The column list and the VALUES list pair up by position, so they must keep the
                // same order; parameters are matched by name, so the order of the Parameters.Add
                // calls below does not matter.
                string cSql = " INSERT INTO empresa " +
                     " ( " + cSqlCabecalho +
                     " nome_empresa ," +
                     " razao_social ," +
                     " logradouro ," +
                     " numero ," +
                     " complemento ," +
                     " referencia ," +
                     " bairro ," +
                     " cep ," +
                     " codibge ," +
                     " email ," +
                     " telefone ," +
                     " ie ," +
                     " im ," +
                     " cnpj ," +
                     " cnae ," +
                  " NFE_VERSAOMANUAL " +
                       " , NFE_AMBIENTE " +
                       " , NFE_NOMECERTIFICADO " +
                       " , DANFE_IMPRIMIRDUPLICATAS " +
                       " , NFE_TIMEOUT " +
                       " , website " +
                         " , IdToken" +
                         " , Token " +
                         " , logo " +
                         " , ie_substituto" +
                         " , suframa" +
                         " , ind_perfil," +
                         " ind_ativ, bloquear_venda_nfce" +

                  ", NumeroInicial " +
                  ", Serie" +
                  ",ind_ativ_pis_cofins " +
                  ",ind_nat_pj_pis_cofins " +

                    ",cnpj_matriz " +
                    ",numero_inicial_cte " +
                    ",serie_cte" +
                    ",numero_inicial_mdfe " +
                    ",serie_mdfe" +
                    ",tpAmb_mdfe " +
                    ",usuario_cadastro_id)" +
                     " VALUES " +
                     " (" + cSqlRodape +
                     "  @nome_empresa ," +
                     "  @razao_social ," +
                     "  @logradouro ," +
                     "  @numero ," +
                     "  @complemento ," +
                     "  @referencia ," +
                     "  @bairro ," +
                     "  @cep ," +
                     "  @codibge ," +
                     "  @email ," +
                     "  @telefone ," +
                     "  @ie ," +
                     "  @im ," +
                     "  @cnpj ," +
                     "  @cnae ," +
                  "  @NFE_VERSAOMANUAL " +
                     "  , @NFE_AMBIENTE " +
                     "  , @NFE_NOMECERTIFICADO " +
                     "  , @DANFE_IMPRIMIRDUPLICATAS " +
                     "  , @NFE_TIMEOUT " +
                     "  , @website " +
                     "  , @IdToken" +
                     "  , @Token " +
                     "  , @logo " +
                     "  , @ie_substituto" +
                     "  , @suframa" +
                     "  , @ind_perfil," +
                     "  @ind_ativ, @bloquear_venda_nfce" +

                  ", @NumeroInicial " +
                  ", @Serie" +
                  ",@ind_ativ_pis_cofins " +
                  ",@ind_nat_pj_pis_cofins " +

                  ",@cnpj_matriz " +
                    ",@numero_inicial_cte " +
                    ",@serie_cte" +
                    ",@numero_inicial_mdfe " +
                    ",@serie_mdfe" +
                    ", @tpAmb_mdfe " +
                    ",@usuario_cadastro_id) "
                     ;

                // The using disposes the command once the insert has run, also when an exception
                // leaves the block.
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Four cases: SetarConexao "1" with the flag clear appends SET @id =
                    // SCOPE_IDENTITY() so the new key comes back through @id; the flag set, under
                    // any SetarConexao, runs the explicit-key INSERT between IDENTITY_INSERT ON
                    // and OFF; any other SetarConexao with the flag clear runs the bare INSERT,
                    // which carries empresa_id only when SetarConexao is "2".
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        if (ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            command.CommandText = cSqlAutoIncremento + cSql + cSqlRestauraAutoInc ;
                        }
                        else
                        {
                            command.CommandText = cSql + " SET @id = SCOPE_IDENTITY()";
                        }
                    }
                    else
                    {
                        if (ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            command.CommandText = cSqlAutoIncremento + cSql + cSqlRestauraAutoInc;
                        }
                        else
                        {
                            command.CommandText = cSql;
                        }
                    }
 
                    // Each value is taken from the model as it is; nothing here trims, validates
                    // or replaces empty strings.
                    command.Parameters.Add("@tpAmb_mdfe", System.Data.SqlDbType.Int).Value = model.tpAmb_mdfe;
                    command.Parameters.Add("@serie_mdfe", System.Data.SqlDbType.NVarChar).Value = model.serie_mdfe;
                    command.Parameters.Add("@numero_inicial_mdfe", System.Data.SqlDbType.Int).Value = model.numero_inicial_mdfe;
                    command.Parameters.Add("@serie_cte", System.Data.SqlDbType.NVarChar).Value = model.serie_cte;
                    command.Parameters.Add("@numero_inicial_cte", System.Data.SqlDbType.Int).Value = model.numero_inicial_cte;
                    command.Parameters.Add("@cnpj_matriz", System.Data.SqlDbType.NVarChar).Value = model.cnpj_matriz;
                    command.Parameters.Add("@ind_ativ_pis_cofins", System.Data.SqlDbType.Int).Value = model.ind_ativ_pis_cofins;
                    command.Parameters.Add("@ind_nat_pj_pis_cofins", System.Data.SqlDbType.NVarChar).Value = model.ind_nat_pj_pis_cofins;
                    command.Parameters.Add("@NumeroInicial", System.Data.SqlDbType.Int).Value = model.NumeroInicial;
                    command.Parameters.Add("@Serie", System.Data.SqlDbType.NVarChar).Value = model.Serie;
                    command.Parameters.Add("@bloquear_venda_nfce", System.Data.SqlDbType.NVarChar).Value = model.bloquear_venda_nfce;
                    command.Parameters.Add("@suframa", System.Data.SqlDbType.NVarChar).Value = model.suframa;
                    command.Parameters.Add("@ind_perfil", System.Data.SqlDbType.Int).Value = model.ind_perfil;
                    command.Parameters.Add("@ind_ativ", System.Data.SqlDbType.Int).Value = model.ind_ativ;
                    
                     command.Parameters.Add("@ie_substituto", System.Data.SqlDbType.NVarChar).Value = model.ie_substituto;
                     command.Parameters.Add("@IdToken", System.Data.SqlDbType.NVarChar).Value = model.IdToken;
                     command.Parameters.Add("@Token", System.Data.SqlDbType.NVarChar).Value = model.Token;
                    command.Parameters.Add("@website", System.Data.SqlDbType.NVarChar).Value = model.website;
                    command.Parameters.Add("@NFE_VERSAOMANUAL", System.Data.SqlDbType.NVarChar).Value = model.NFE_VERSAOMANUAL;
                    command.Parameters.Add("@NFE_AMBIENTE", System.Data.SqlDbType.NVarChar).Value = model.NFE_AMBIENTE;
                    command.Parameters.Add("@NFE_NOMECERTIFICADO", System.Data.SqlDbType.NVarChar).Value = model.NFE_NOMECERTIFICADO;
                    command.Parameters.Add("@DANFE_IMPRIMIRDUPLICATAS", System.Data.SqlDbType.NVarChar).Value = model.DANFE_IMPRIMIRDUPLICATAS;
                    command.Parameters.Add("@NFE_TIMEOUT", System.Data.SqlDbType.NVarChar).Value = model.NFE_TIMEOUT;

                    command.Parameters.Add("@nome_empresa", System.Data.SqlDbType.NVarChar).Value = model.nome_empresa;
                    command.Parameters.Add("@razao_social", System.Data.SqlDbType.NVarChar).Value = model.razao_social;
                    command.Parameters.Add("@logradouro", System.Data.SqlDbType.NVarChar).Value = model.logradouro;
                    command.Parameters.Add("@numero", System.Data.SqlDbType.NVarChar).Value = model.numero;
                    command.Parameters.Add("@complemento", System.Data.SqlDbType.NVarChar).Value = model.complemento;
                    command.Parameters.Add("@referencia", System.Data.SqlDbType.NVarChar).Value = model.referencia;
                    command.Parameters.Add("@bairro", System.Data.SqlDbType.NVarChar).Value = model.bairro;
                    command.Parameters.Add("@cep", System.Data.SqlDbType.NVarChar).Value = model.cep;
                    command.Parameters.Add("@codibge", System.Data.SqlDbType.NVarChar).Value = model.codibge;
                    command.Parameters.Add("@email", System.Data.SqlDbType.NVarChar).Value = model.email;
                    command.Parameters.Add("@telefone", System.Data.SqlDbType.NVarChar).Value = model.telefone;
                    command.Parameters.Add("@ie", System.Data.SqlDbType.NVarChar).Value = model.ie;
                    command.Parameters.Add("@im", System.Data.SqlDbType.NVarChar).Value = model.im;
                    command.Parameters.Add("@cnpj", System.Data.SqlDbType.NVarChar).Value = model.cnpj;
                    command.Parameters.Add("@cnae", System.Data.SqlDbType.NVarChar).Value = model.cnae;
                    command.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;

                    // @id is an output parameter only in the SCOPE_IDENTITY case, where
                    // AddWithValue with 0 makes it an int. In every other case it is an input
                    // holding model.empresa_id, so reading it back at the end leaves the id as it
                    // was, for example 57 in and 57 out.
                    if (ConexaoSql.SetarConexao == "1" && !ConexaoSql.DesativarAutoIncrementoPM)
                    {
                        command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    }
                    else
                    {
                        command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = model.empresa_id;
                    } 

                    // The logo image is stored only when SetarConexao is "1" and model.logo is not
                    // null; under any other SetarConexao @logo is always DBNull, so the new row's
                    // logo is NULL.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        if (model.logo != null)
                        {
                            command.Parameters.Add("@logo", System.Data.SqlDbType.Image).Value = (object)model.logo;
                        }
                        else
                        {
                            command.Parameters.Add("@logo", System.Data.SqlDbType.Image).Value = DBNull.Value;
                        }

                    }
                    else
                    {
                        command.Parameters.Add("@logo", System.Data.SqlDbType.Image).Value = DBNull.Value;
                    }


                    // A null tran leaves Transaction unset, so the insert runs on its own; a given
                    // tran makes it part of the caller's commit or rollback.
                    if (tran != null)
                    {
                        command.Transaction = tran;
                    };
                    // The batch can hold up to three statements (IDENTITY_INSERT ON, INSERT, OFF,
                    // or INSERT and SET), and all of them run in this one call.
                    command.ExecuteNonQuery();

                    
                        // In the SCOPE_IDENTITY case the server sends the new key back through @id
                        // and it becomes model.empresa_id here, for example a new key 12 gives 12;
                        // in the other cases it is the value the caller put in.
                        model.empresa_id = Convert.ToInt32(command.Parameters["@id"].Value);
                    
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Overwrites every listed column of the row whose empresa_id equals model.empresa_id and
        /// returns nothing; an id with no row changes nothing and raises no error. Unlike the
        /// insert it also writes inativa and cnpj_autorizado1 to 3, and it never changes
        /// empresa_id, data_cadastro or usuario_cadastro_id.
        /// </summary>
        public void AtualizarRegistro(POJOS.Empresa model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                     
                        // With SetarConexao "1" the statement also sets NFE_NOMECERTIFICADO, logo
                        // and data_ultima_alteracao; under any other value the second statement
                        // runs and those three columns keep their stored values.
                        if (ConexaoSql.SetarConexao == "1")
                        {
                            command.CommandText = " UPDATE empresa " +
                            "     SET nome_empresa = @nome_empresa, " +
                            "          razao_social=@razao_social, " +
                            "         logradouro=@logradouro, " +
                            "         numero=@numero, " +
                            "         complemento=@complemento, " +
                            "         referencia=@referencia, " +
                            "         bairro=@bairro, " +
                            "         cep=@cep, " +
                            "         codibge=@codibge , " +
                            "          email=@email, " +
                            "         telefone=@telefone, " +
                            "         inativa=@inativa, " +
                            "         ie=@ie, " +
                            "         im=@im, " +
                            "         cnpj=@cnpj, "
                            + " cnpj_autorizado1=@cnpj_autorizado1,"
                              + " cnpj_autorizado2=@cnpj_autorizado2,"
                                + " cnpj_autorizado3=@cnpj_autorizado3,"
                            + "         cnae=@cnae, "+

                            "       NFE_VERSAOMANUAL   = @NFE_VERSAOMANUAL " +
                            "       ,  NFE_AMBIENTE   = @NFE_AMBIENTE " +
                            "       , NFE_NOMECERTIFICADO   = @NFE_NOMECERTIFICADO " +
                            "       , DANFE_IMPRIMIRDUPLICATAS   = @DANFE_IMPRIMIRDUPLICATAS " +
                            "       , NFE_TIMEOUT   = @NFE_TIMEOUT " + 
                            "       , IdToken   = @IdToken " +
                            "       , Token   = @Token " +
                        "       , website = @website " +
                        "       , logo = @logo "+
                        "       , ie_substituto = @ie_substituto " +
                        "       , data_ultima_alteracao=@data_ultima_alteracao" +
                        " , suframa = @suframa " +
                        " , ind_perfil = @ind_perfil " +
                        " , bloquear_venda_nfce=@bloquear_venda_nfce"+

                    ",NumeroInicial=@NumeroInicial"+
                    ",Serie=@Serie"+
                    ",ind_ativ_pis_cofins=@ind_ativ_pis_cofins"+
                    ",ind_nat_pj_pis_cofins=@ind_nat_pj_pis_cofins" +
                           ",cnpj_matriz = @cnpj_matriz " +
                    ",serie_cte = @serie_cte " +
                    ",numero_inicial_cte = @numero_inicial_cte " +
                    ",serie_mdfe = @serie_mdfe " +
                    ",numero_inicial_mdfe = @numero_inicial_mdfe " +
                    ",tpAmb_mdfe= @tpAmb_mdfe "+
                    ",ind_ativ=@ind_ativ "+

                            " WHERE empresa_id = @empresa_id";

                            // Added only in this branch, because only this statement uses
                            // @data_ultima_alteracao; the time comes from the model, not from the
                            // server clock.
                            command.Parameters.Add("@data_ultima_alteracao", System.Data.SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                        }
                        else
                        {
                            command.CommandText = " UPDATE empresa " +
                            "     SET nome_empresa = @nome_empresa, " +
                            "          razao_social=@razao_social, " +
                            "         logradouro=@logradouro, " +
                            "         numero=@numero, " +
                            "         complemento=@complemento, " +
                            "         referencia=@referencia, " +
                            "         bairro=@bairro, " +
                            "         cep=@cep, " +
                            "         codibge=@codibge , " +
                            "          email=@email, " +
                            "         telefone=@telefone, " +
                            "         inativa=@inativa, " +

                            "         ie=@ie, " +
                            "         im=@im, " +
                            "         cnpj=@cnpj, "
                            + " cnpj_autorizado1=@cnpj_autorizado1,"
                            + " cnpj_autorizado2=@cnpj_autorizado2,"
                            + " cnpj_autorizado3=@cnpj_autorizado3,"
                            + " cnae=@cnae, " +

                            "       NFE_VERSAOMANUAL   = @NFE_VERSAOMANUAL " +
                            "       ,  NFE_AMBIENTE   = @NFE_AMBIENTE " +
                            "       , DANFE_IMPRIMIRDUPLICATAS   = @DANFE_IMPRIMIRDUPLICATAS " +
                            "       , NFE_TIMEOUT   = @NFE_TIMEOUT " +
                            "       , IdToken   = @IdToken " +
                            "       , Token   = @Token " +
                        "       , website = @website " +
                        "       , ie_substituto = @ie_substituto " +
                         " , suframa = @suframa " +
                        " , ind_perfil = @ind_perfil " +
                        " , bloquear_venda_nfce=@bloquear_venda_nfce" +

                        ",NumeroInicial=@NumeroInicial" +
                        ",Serie=@Serie" +
                        ",ind_ativ_pis_cofins=@ind_ativ_pis_cofins" +
                        ",ind_nat_pj_pis_cofins=@ind_nat_pj_pis_cofins" +

                          ",cnpj_matriz = @cnpj_matriz " +
                    ",serie_cte = @serie_cte " +
                    ",numero_inicial_cte = @numero_inicial_cte " +
                    ",serie_mdfe = @serie_mdfe " +
                    ",numero_inicial_mdfe = @numero_inicial_mdfe " +
                         ",tpAmb_mdfe = @tpAmb_mdfe" +
                         ",ind_ativ=@ind_ativ " +
 
                            " WHERE empresa_id = @empresa_id";
                        }


                    // Parameters are matched by name, so this one block serves both UPDATE
                    // statements.
                    command.Parameters.Add("@cnpj_autorizado1", System.Data.SqlDbType.NVarChar).Value = model.cnpj_autorizado1;
                    command.Parameters.Add("@cnpj_autorizado2", System.Data.SqlDbType.NVarChar).Value = model.cnpj_autorizado2;
                    command.Parameters.Add("@cnpj_autorizado3", System.Data.SqlDbType.NVarChar).Value = model.cnpj_autorizado3;
                    command.Parameters.Add("@inativa", System.Data.SqlDbType.NVarChar).Value = model.inativa;
                    command.Parameters.Add("@tpAmb_mdfe", System.Data.SqlDbType.Int).Value = model.tpAmb_mdfe;
                    command.Parameters.Add("@serie_mdfe", System.Data.SqlDbType.NVarChar).Value = model.serie_mdfe;
                    command.Parameters.Add("@numero_inicial_mdfe", System.Data.SqlDbType.Int).Value = model.numero_inicial_mdfe;
                    command.Parameters.Add("@serie_cte", System.Data.SqlDbType.NVarChar).Value = model.serie_cte;
                    command.Parameters.Add("@numero_inicial_cte", System.Data.SqlDbType.Int).Value = model.numero_inicial_cte;
                    command.Parameters.Add("@cnpj_matriz", System.Data.SqlDbType.NVarChar).Value = model.cnpj_matriz;

                    command.Parameters.Add("@ind_ativ_pis_cofins", System.Data.SqlDbType.Int).Value = model.ind_ativ_pis_cofins;
                    command.Parameters.Add("@ind_nat_pj_pis_cofins", System.Data.SqlDbType.NVarChar).Value = model.ind_nat_pj_pis_cofins;
                    command.Parameters.Add("@NumeroInicial", System.Data.SqlDbType.Int).Value = model.NumeroInicial;
                    command.Parameters.Add("@Serie", System.Data.SqlDbType.NVarChar).Value = model.Serie;
                    command.Parameters.Add("@bloquear_venda_nfce", System.Data.SqlDbType.NVarChar).Value = model.bloquear_venda_nfce;
                    command.Parameters.Add("@suframa", System.Data.SqlDbType.NVarChar).Value = model.suframa;
                    command.Parameters.Add("@ind_perfil", System.Data.SqlDbType.Int).Value = model.ind_perfil;
                    command.Parameters.Add("@ind_ativ", System.Data.SqlDbType.Int).Value = model.ind_ativ;

                    command.Parameters.Add("@ie_substituto", System.Data.SqlDbType.NVarChar).Value = model.ie_substituto;
                     command.Parameters.Add("@IdToken", System.Data.SqlDbType.NVarChar).Value = model.IdToken;
                     command.Parameters.Add("@Token", System.Data.SqlDbType.NVarChar).Value = model.Token;
                    
                    command.Parameters.Add("@website", System.Data.SqlDbType.NVarChar).Value = model.website;
                    command.Parameters.Add("@NFE_VERSAOMANUAL", System.Data.SqlDbType.NVarChar).Value = model.NFE_VERSAOMANUAL;
                    command.Parameters.Add("@NFE_AMBIENTE", System.Data.SqlDbType.NVarChar).Value = model.NFE_AMBIENTE;
                    command.Parameters.Add("@NFE_NOMECERTIFICADO", System.Data.SqlDbType.NVarChar).Value = model.NFE_NOMECERTIFICADO;
                    command.Parameters.Add("@DANFE_IMPRIMIRDUPLICATAS", System.Data.SqlDbType.NVarChar).Value = model.DANFE_IMPRIMIRDUPLICATAS;
                    command.Parameters.Add("@NFE_TIMEOUT", System.Data.SqlDbType.NVarChar).Value = model.NFE_TIMEOUT;
                    command.Parameters.Add("@nome_empresa", System.Data.SqlDbType.NVarChar).Value = model.nome_empresa;
                    command.Parameters.Add("@razao_social", System.Data.SqlDbType.NVarChar).Value = model.razao_social;
                    command.Parameters.Add("@logradouro", System.Data.SqlDbType.NVarChar).Value = model.logradouro;
                    command.Parameters.Add("@numero", System.Data.SqlDbType.NVarChar).Value = model.numero;
                    command.Parameters.Add("@complemento", System.Data.SqlDbType.NVarChar).Value = model.complemento;
                    command.Parameters.Add("@referencia", System.Data.SqlDbType.NVarChar).Value = model.referencia;
                    command.Parameters.Add("@bairro", System.Data.SqlDbType.NVarChar).Value = model.bairro;
                    command.Parameters.Add("@cep", System.Data.SqlDbType.NVarChar).Value = model.cep;
                    command.Parameters.Add("@codibge", System.Data.SqlDbType.NVarChar).Value = model.codibge;
                    command.Parameters.Add("@email", System.Data.SqlDbType.NVarChar).Value = model.email;
                    command.Parameters.Add("@telefone", System.Data.SqlDbType.NVarChar).Value = model.telefone;
                    command.Parameters.Add("@ie", System.Data.SqlDbType.NVarChar).Value = model.ie;
                    command.Parameters.Add("@im", System.Data.SqlDbType.NVarChar).Value = model.im;
                    command.Parameters.Add("@cnpj", System.Data.SqlDbType.NVarChar).Value = model.cnpj;
                    command.Parameters.Add("@cnae", System.Data.SqlDbType.NVarChar).Value = model.cnae;
                    command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.empresa_id;
                    // @logo is bound only for SetarConexao "1", the branch whose UPDATE sets logo;
                    // there a null model.logo clears the stored image to NULL rather than keeping
                    // it.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        if (model.logo != null)
                        {
                            command.Parameters.Add("@logo", System.Data.SqlDbType.Image).Value = model.logo;
                        }
                        else
                        {
                            command.Parameters.Add("@logo", System.Data.SqlDbType.Image).Value = DBNull.Value;
                        }
                    }
                    
                    // As in the insert, the command joins tran only when one is given.
                    if (tran != null)
                    {
                        command.Transaction = tran;
                    };
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Deletes the row with model.empresa_id and returns true only when ExecuteNonQuery reports
        /// at least one row removed, false when none matched. It takes no transaction and sets none
        /// on the command.
        /// </summary>
        public bool ExcluirRegistro(POJOS.Empresa model)
        {
            bool bRetorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " DELETE FROM empresa " +
                    "  WHERE empresa_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.empresa_id;
                    if (command.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    };
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bRetorno;
        }

        /// <summary>
        /// Deletes every row of empresa. Any exception is caught and turned into false; true means
        /// the statement ran, including on a table that was already empty.
        /// </summary>
        public bool limpa_localDb()
        {
            string sSql = "DELETE FROM empresa";

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql;

                    command.ExecuteNonQuery();
                };
            } catch(Exception) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only Keys[0] is used, as the empresa_id, and an empty Keys array throws. Returns null
        /// when no row matches, which also happens when the company's codibge has no row in cidade,
        /// because of the inner join.
        /// </summary>
        public POJOS.Empresa LocalizarRegistro(params Object[] Keys)
        {
            POJOS.Empresa model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE e.empresa_id=@Id";

                    // Keys[0] is an object; SqlDbType.Int makes the value be converted when the
                    // command executes, so a value that cannot become an int fails at
                    // ExecuteReader, not here.
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new POJOS.Empresa();
                            // Read is called once: empresa_id is expected to pick a single row,
                            // and any further rows are ignored.
                            reader.Read();

                            // Ordinals 0 to 15 and 20 to 21 are read with no NULL check, so a NULL
                            // in any of those columns throws and the whole lookup fails instead of
                            // returning a partial model.
                            model.empresa_id = reader.GetInt32(0);
                            model.nome_empresa = reader.GetString(1);
                            model.razao_social = reader.GetString(2);
                            model.cnpj = reader.GetString(3);
                            model.logradouro = reader.GetString(4);
                            model.numero = reader.GetString(5);
                            model.complemento = reader.GetString(6);
                            model.referencia = reader.GetString(7);
                            model.bairro = reader.GetString(8);
                            model.cep = reader.GetString(9);
                            model.codibge = reader.GetString(10);
                            model.email = reader.GetString(11);
                            model.telefone = reader.GetString(12);
                            model.ie = reader.GetString(13);
                            model.im = reader.GetString(14);
                            model.cnae = reader.GetString(15);
                            // NULL audit dates become null; NULL user ids become 0.
                            model.data_cadastro = (reader.IsDBNull(16)) ? (DateTime?)null : reader.GetDateTime(16);
                            model.usuario_cadastro_id = (!reader.IsDBNull(17)) ? reader.GetInt32(17) : 0;
                            model.data_ultima_alteracao = (reader.IsDBNull(18)) ? (DateTime?)null : reader.GetDateTime(18);
                            model.usuario_alteracao_id = (!reader.IsDBNull(19)) ? reader.GetInt32(19) : 0;

                            // estado and nome_cidade come from the joined cidade row, and
                            // nome_cidade lands in the model's cidade field.
                            model.estado = reader.GetString(20);
                            model.cidade = reader.GetString(21);

                             model.NFE_VERSAOMANUAL = (!reader.IsDBNull(22)) ? reader.GetString(22) : "";
                            model.NFE_AMBIENTE = (!reader.IsDBNull(23)) ? reader.GetString(23) : "";
                            model.NFE_NOMECERTIFICADO = (!reader.IsDBNull(24)) ? reader.GetString(24) : "";
                            model.DANFE_IMPRIMIRDUPLICATAS = (!reader.IsDBNull(25)) ? reader.GetString(25) : "";
                            model.NFE_TIMEOUT = (!reader.IsDBNull(26)) ? reader.GetString(26) : "";
                            model.website = (!reader.IsDBNull(27)) ? reader.GetString(27) : "";
                             model.IdToken = (!reader.IsDBNull(28)) ? reader.GetString(28) : "";
                             model.Token  = (!reader.IsDBNull(29)) ? reader.GetString(29) : "";
                            // A non-NULL logo comes back as the raw byte array, a NULL one as a
                            // null array; the (bool) cast does not change the test.
                            model.logo = ((bool)!reader.IsDBNull(30)) ? (byte[])reader[30] : null;
                            model.ie_substituto = (!reader.IsDBNull(31)) ? reader.GetString(31) : "";
                            model.suframa = (!reader.IsDBNull(32)) ? reader.GetString(32) : "";
                            model.ind_perfil = (!reader.IsDBNull(33)) ? reader.GetInt32(33) : 0;
                            model.ind_ativ = (!reader.IsDBNull(34)) ? reader.GetInt32(34) : 0;
                            model.bloquear_venda_nfce = (!reader.IsDBNull(35)) ? reader.GetString(35) : "N";
                            model.NumeroInicial = (!reader.IsDBNull(36)) ? reader.GetInt32(36) : 0;
                            model.Serie = (!reader.IsDBNull(37)) ? reader.GetString(37) : "";
                            model.ind_ativ_pis_cofins = (!reader.IsDBNull(38)) ? reader.GetInt32(38) : -1;
                            model.ind_nat_pj_pis_cofins = (!reader.IsDBNull(39)) ? reader.GetString(39) : "";


                            model.cnpj_matriz = (!reader.IsDBNull(40)) ? reader.GetString(40) : "";
                            model.numero_inicial_cte = (!reader.IsDBNull(41)) ? reader.GetInt32(41) : 0;
                            model.serie_cte = (!reader.IsDBNull(42)) ? reader.GetString(42) : "";
                            model.numero_inicial_mdfe = (!reader.IsDBNull(43)) ? reader.GetInt32(43) : 0;
                            model.serie_mdfe = (!reader.IsDBNull(44)) ? reader.GetString(44) : "";
                            model.tpAmb_mdfe = (!reader.IsDBNull(45)) ? reader.GetInt32(45) : 2;
                            
                            // inativa is read as a string and becomes empty when NULL;
                            // AtualizarRegistro writes it back as NVarChar.
                            model.inativa = (!reader.IsDBNull(46)) ? reader.GetString(46) : "";

                            model.cnpj_autorizado1 = (!reader.IsDBNull(47)) ? reader.GetString(47) : "";
                            model.cnpj_autorizado2 = (!reader.IsDBNull(48)) ? reader.GetString(48) : "";
                            model.cnpj_autorizado3 = (!reader.IsDBNull(49)) ? reader.GetString(49) : "";

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return model;


        }

        /// <summary>
        /// Existence check: returns a model holding only empresa_id, every other field left at its
        /// default, or null when no row has that id. Unlike LocalizarRegistro it reads empresa
        /// alone, so a company with no matching cidade row is still found.
        /// </summary>
        public POJOS.Empresa LocalizarRegistro_localDB(int IdEmpresa)
        {
            POJOS.Empresa model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // The id is an int, so its text is only digits and an optional minus sign; the
                    // SQL is built by concatenation rather than with a parameter.
                    command.CommandText = "SELECT empresa_id from Empresa WHERE empresa_id="+IdEmpresa.ToString();
                     
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new POJOS.Empresa();
                            reader.Read();
                            model.empresa_id = reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return model;


        }

        /// <summary>
        /// COUNT(*) always returns exactly one row, so the loop runs once; an empty table gives 0.
        /// </summary>
        public int TotalEmpresas()
        {
            int retorno = 0;
            // NOLOCK makes the count include rows that other open transactions have not yet
            // committed.
            string sSql = "SELECT COUNT(*) FROM empresa  (NOLOCK)  ";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sSql; 

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        retorno = reader.GetInt32(0);
                    }
                };
            }


                return retorno;

        }

        /// <summary>
        /// MIN over an empty table yields a single NULL row, which the IsDBNull check turns into 0,
        /// so 0 means there is no company at all.
        /// </summary>
        public int PrimeiraEmprsa()
        {
            int retorno = 0;
            string sSql = "SELECT Min(empresa_id) FROM empresa  (NOLOCK)  ";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sSql; 

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        retorno = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                    }
                };
            }


                return retorno;

        }


        /// <summary>
        /// An iterator: no SQL runs until the result is enumerated, and the command and reader stay
        /// open until enumeration ends or the enumerator is disposed. The connection must be open
        /// at that time, and without multiple active result sets it cannot run another command
        /// while the loop is in progress.
        /// </summary>
        public IEnumerable<Empresa> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                
                // cWHERE is appended verbatim after the join and must carry its own keyword: "
                // WHERE E.empresa_id > 1" gives "... ON (C.cod_cidade = E.codibge)  WHERE
                // E.empresa_id > 1". A null cWHERE also gives the bare query, because
                // concatenating null adds nothing.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE ;
                }
                

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each row gets a new model, yielded before the next Read, so a caller can
                        // stop early without reading every row; ordinals and NULL handling match
                        // LocalizarRegistro, including the throw on NULL in 0 to 15 and 20 to 21.
                        var model = new POJOS.Empresa
                        {

                            empresa_id = reader.GetInt32(0),
                            nome_empresa = reader.GetString(1),
                            razao_social = reader.GetString(2),
                            cnpj = reader.GetString(3),
                            logradouro = reader.GetString(4),
                            numero = reader.GetString(5),
                            complemento = reader.GetString(6),
                            referencia = reader.GetString(7),
                            bairro = reader.GetString(8),
                            cep = reader.GetString(9),
                            codibge = reader.GetString(10),
                            email = reader.GetString(11),
                            telefone = reader.GetString(12),
                            ie = reader.GetString(13),
                            im = reader.GetString(14),
                            cnae = reader.GetString(15),
                           
                        };

                        model.data_cadastro = (reader.IsDBNull(16)) ? (DateTime?)null : reader.GetDateTime(16);
                        model.usuario_cadastro_id = (!reader.IsDBNull(17)) ? reader.GetInt32(17) : 0;
                        model.data_ultima_alteracao = (reader.IsDBNull(18)) ? (DateTime?)null : reader.GetDateTime(18);
                        model.usuario_alteracao_id = (!reader.IsDBNull(19)) ? reader.GetInt32(19) : 0;

                        model.estado = reader.GetString(20);
                        model.cidade = reader.GetString(21);

                        model.NFE_VERSAOMANUAL = (!reader.IsDBNull(22)) ? reader.GetString(22) : "";
                        model.NFE_AMBIENTE = (!reader.IsDBNull(23)) ? reader.GetString(23) : "";
                        model.NFE_NOMECERTIFICADO = (!reader.IsDBNull(24)) ? reader.GetString(24) : "";
                        model.DANFE_IMPRIMIRDUPLICATAS = (!reader.IsDBNull(25)) ? reader.GetString(25) : "";
                        model.NFE_TIMEOUT = (!reader.IsDBNull(26)) ? reader.GetString(26) : "";
                        model.website = (!reader.IsDBNull(27)) ? reader.GetString(27) : "";
                        model.IdToken = (!reader.IsDBNull(28)) ? reader.GetString(28) : "";
                        model.Token = (!reader.IsDBNull(29)) ? reader.GetString(29) : "";
                        model.logo = ((bool)!reader.IsDBNull(30)) ? (byte[])reader[30] : null;
                        model.ie_substituto = (!reader.IsDBNull(31)) ? reader.GetString(31) : "";
                        model.suframa = (!reader.IsDBNull(32)) ? reader.GetString(32) : "";
                        // This is the one NULL default that differs from LocalizarRegistro, which
                        // uses 0 for ind_perfil.
                        model.ind_perfil = (!reader.IsDBNull(33)) ? reader.GetInt32(33) : -1;
                        model.ind_ativ = (!reader.IsDBNull(34)) ? reader.GetInt32(34) : 0;
                        model.bloquear_venda_nfce = (!reader.IsDBNull(35)) ? reader.GetString(35) : "N";
                        model.NumeroInicial = (!reader.IsDBNull(36)) ? reader.GetInt32(36) : 0;
                        model.Serie = (!reader.IsDBNull(37)) ? reader.GetString(37) : "";
                        model.ind_ativ_pis_cofins = (!reader.IsDBNull(38)) ? reader.GetInt32(38) : -1;
                        model.ind_nat_pj_pis_cofins = (!reader.IsDBNull(39)) ? reader.GetString(39) : "";

                        model.cnpj_matriz = (!reader.IsDBNull(40)) ? reader.GetString(40) : "";
                        model.numero_inicial_cte = (!reader.IsDBNull(41)) ? reader.GetInt32(41) : 0;
                        model.serie_cte = (!reader.IsDBNull(42)) ? reader.GetString(42) : "";
                        model.numero_inicial_mdfe = (!reader.IsDBNull(43)) ? reader.GetInt32(43) : 0;
                        model.serie_mdfe = (!reader.IsDBNull(44)) ? reader.GetString(44) : "";
                        model.tpAmb_mdfe = (!reader.IsDBNull(45)) ? reader.GetInt32(45) : 2;

                        model.inativa = (!reader.IsDBNull(46)) ? reader.GetString(46) : "";

                         model.cnpj_autorizado1 = (!reader.IsDBNull(47)) ? reader.GetString(47) : "";
                        model.cnpj_autorizado2 = (!reader.IsDBNull(48)) ? reader.GetString(48) : "";
                        model.cnpj_autorizado3 = (!reader.IsDBNull(49)) ? reader.GetString(49) : "";
                        yield return model;

                         
                    }

                }
            };
        }

        public IEnumerable<Empresa> ListaEstoqueLojas(string cSQL)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = cSQL;  

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var model = new POJOS.Empresa
                        {
                            empresa_id = (!reader.IsDBNull(0)) ? reader.GetInt32(0) : 0,
                          EstoqueLoja = (!reader.IsDBNull(1)) ? reader.GetDecimal(1) : 0
                        };

                        yield return model;
                    }
                }
            };
        }


        /// <summary>
        /// Looks up a company by exact cnpj text, sending a null cnpj as an empty string. 0 means
        /// no match; if several rows share the cnpj, the last one read wins.
        /// </summary>
        public int RetornaIdEmpresa(string cnpj)
        {
            int codigo = 0;

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                string cSql = "SELECT  empresa_id FROM empresa (NOLOCK) where cnpj = @cnpj";

                command.CommandText = cSql;
                command.Parameters.Add("@cnpj", System.Data.SqlDbType.NVarChar).Value = cnpj ?? "";

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        codigo = reader.GetInt32(0);
                    };
                }
            };

            return codigo;
        }

        /// <summary>
        /// Returns the cnpj of the single row picked by TOP 1 without ORDER BY, so SQL Server does
        /// not fix which row that is when there are several. An empty table gives an empty string;
        /// a NULL cnpj makes GetString throw.
        /// </summary>
        public string RetornaCnpjMatriz()
        {
            string codigo = "";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                string cSql = "SELECT  top 1 cnpj FROM empresa (NOLOCK) ";

                command.CommandText = cSql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        codigo = reader.GetString(0);
                    };
                }
            };

            return codigo;
        }

        /// <summary>
        /// ExecuteScalar returns null when no row has that id and DBNull when the column is NULL;
        /// both become an empty string, so a missing company and an unset value look the same to
        /// the caller.
        /// </summary>
        public string LerGuidRallavik(int empresaId)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = "SELECT guid_rallavik FROM empresa (NOLOCK) WHERE empresa_id = @empresa_id";
                command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresaId;

                object result = command.ExecuteScalar();
                return (result == null || result == DBNull.Value) ? "" : (string)result;
            }
        }

        /// <summary>
        /// Sets guid_rallavik on one row and joins no transaction. A null guidRallavik is stored as
        /// NULL, which LerGuidRallavik reads back as an empty string; an empresaId with no row
        /// changes nothing and raises no error.
        /// </summary>
        public void AtualizarGuidRallavik(int empresaId, string guidRallavik)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = "UPDATE empresa SET guid_rallavik = @guid_rallavik WHERE empresa_id = @empresa_id";
                command.Parameters.Add("@guid_rallavik", System.Data.SqlDbType.VarChar, 50).Value = (object)guidRallavik ?? DBNull.Value;
                command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresaId;
                command.ExecuteNonQuery();
            }
        }

        public int QuantidadeRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                string cSql = sSqlPadrao;
                if (!string.IsNullOrEmpty(cWHERE))
                    cSql += " " + cWHERE;
                command.CommandText = "SELECT COUNT(*) FROM (" + cSql + ") AS SubQuery";
                // COUNT(*) returns an int, so the (int) unboxing matches the scalar's type; it
                // throws if the server sends back a different type.
                return (int)command.ExecuteScalar();
            }
        }

    }


}
