/*
 * Reads and writes outbound invoice rows in nf_saida and their companion nf_saida_xml rows through
 * a SqlConnection handed in by the caller, and adds lookups for item counts, the last price a
 * product sold at and a POS identifier. InserirRegistro is the main write path: it inserts the
 * invoice, reads back its identity, copies the account plan from the nature of operation, then
 * inserts the XML row under the same new id. The account-plan copy depends on the plano_conta_id
 * columns existing, which GarantirColunaPlanoConta can create and PlanoContaNaturezaDisponivel
 * checks, caching a positive answer in a static flag shared by every instance. Only methods that
 * take a SqlTransaction enlist their commands in it, so the lookups cannot run while the
 * connection has a pending local transaction.
 */
using POJOS;
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public partial class NfSaidaDAO
    {
        /// <summary>
        /// Every command is created from this connection, and the class never opens or closes it,
        /// so the caller must open it before calling any method and owns its lifetime.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Coluna do plano de contas vinculada a nota de saída.
        /// O script abaixo cria a coluna automaticamente quando necessaria.
        /// </summary>
        public const string SqlCriaColunaPlanoConta =
            @"IF COL_LENGTH('dbo.nf_saida', 'plano_conta_id') IS NULL
                        ALTER TABLE [dbo].[nf_saida] ADD [plano_conta_id] INT NULL ";

        /// <summary>
        /// Static, so one value serves every instance in the process whatever connection it holds.
        /// Only a true result ends further checks; a false result is not remembered, so each call
        /// queries again until both columns exist.
        /// </summary>
        private static bool _planoContaNaturezaDisponivel;

        //lista colunas da nf saída
        private string sSqlPadrao = @" SELECT
  NS.nf_saida_id,
  NS.numero_nota,
  NS.serie,
  NS.data_saida,
  NS.pessoa_id,
  P.nome_pessoa,
  NS.empresa_id,
  E.nome_empresa,
  NS.natureza_operacao_id,
  NS.data_emissao,
  P.codigo_migracao,
  NS.chavenfe,
  NS.pre_venda_id ,
 NS.tipo_venda_id , 
  NS.subserie,
  NS.valor_produtos,
  NS.valor_frete,
  NS.valor_ipi,
  NS.valor_despesas,
  NS.valor_seguro,
  NS.valor_desconto,
  NS.valor_icms,
  NS.valor_icms_st,
  NS.valor_iss,
  NS.valor_pis,
  NS.valor_cofins,
  NS.valor_diferenca,
  NS.valor_nf,
  NS.base_icms,
  NS.base_icms_st,
  NS.base_pis,
  NS.base_cofins,
  NS.observacao,
  NS.status_nf_saida,
  NS.data_cadastro,
  NS.usuario_cadastro_id,
  NS.data_ultima_alteracao,
  NS.usuario_alteracao_id,  
  C.estado ,

  NS.status_sefaz ,  
  NS.recibo_sefaz,
  NS.protocolo_sefaz,
  NS.tpEmis,
  NS.finNFe ,  
  NS.indFinal,
  NS.indPres,
  NS.xJust,
  NS.dhCont ,   
  NS.ipi_naoincluso_baseicms,
  NS.frete_naoincluso_baseicms,
  NS.despesa_naoincluso_baseicms,
  NS.seguro_naoincluso_baseicms ,  
  NS.nf_importada ,   
  NS.valor_frete_digitado,
  NS.valor_despesas_digitado,
  NS.valor_seguro_digitado,
  NS.valor_desconto_digitado ,  
  NS.tipo_frete,
  N.nome_natureza ,
  NS.orcamento_id ,
  NS.FCPUFDest ,
  NS.ICMSUFDest ,
  NS.ICMSUFRemet ,   
  NS.modelo ,
  NS.terminal_id ,
  NS.cpfcnpj ,  
  NS.vendedor_id ,
  NS.nome_pessoa  ,
  NS.rota_id ,  
  N.tipo,
  NS.modelo_importado,  
  NS.lista_notas_importada,  
  NS.valor_fcp_st,
  NS.valor_fcp,
  NS.clube_desconto_transacao_id,
  NS.clube_desconto_client_id,
NS.valor_icms_monoret,
NS.cbs_ibs_total_base,
  NS.ibs_total_valor,
  NS.ibs_total_credito,
  NS.cbs_total_valor,
  NS.cbs_total_credito,
  NS.is_total_base,
  NS.is_total_valor,
  NS.cashback_aplicado,
  NS.cashback_valor_total,
  NS.cashback_regra_id,
  NS.ind_compra_gov,
NS.compra_gov_predutor,
NS.cbs_total_diferimento,
  NS.ibs_total_diferimento_uf,
  NS.ibs_total_diferimento_mun,
  NS.cbs_total_dev_tributos,
  NS.ibs_total_dev_tributos_uf,
  NS.ibs_total_dev_tributos_mun,
  PE.CODIBGE,
  NFX.xml_retorno ,  
  NFX.xml_cancelamento ,  
  NFX.xml_envio  
  FROM  nf_saida  NS (NOLOCK)  
  INNER JOIN nf_saida_xml NFX (NOLOCK) ON (NFX.nf_saida_id = NS.nf_saida_id)  
  INNER JOIN pessoa P (NOLOCK) 
  ON (P.pessoa_id = NS.pessoa_id)  
  INNER JOIN empresa E (NOLOCK) ON (E.empresa_id = NS.empresa_id)  
  INNER JOIN pessoa_endereco PE  (NOLOCK) ON (PE.pessoa_id = P.pessoa_id)  
  LEFT JOIN cidade C (NOLOCK) ON (C.cod_cidade = PE.codibge) 
 INNER JOIN natureza_operacao N (NOLOCK) ON (N.natureza_operacao_id = NS.natureza_operacao_id) ";

        //recebe conexão
        public NfSaidaDAO(SqlConnection connection)
        {
            // The connection is stored as given, with no null or state check; a bad connection
            // only surfaces when a method first creates a command.
            _connection = connection;
        }

        /// <summary>
        /// Looks up a note by the value in Keys[0], compared against chavenfe. An empty Keys array
        /// throws inside the try and reaches the caller through the catch below.
        /// </summary>
        public NfSaida LocalizarRegistroChave(params object[] Keys)
        {
            // Stays null when no row matches, so callers must test for null before using the
            // result.
            NfSaida model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    //monta a query
                    cmd.CommandType = CommandType.Text;
                    // The base select inner-joins nf_saida_xml, pessoa, empresa, pessoa_endereco
                    // and natureza_operacao. A note missing any of those rows is not found here,
                    // and a person with several addresses produces several rows for one note.
                    cmd.CommandText = sSqlPadrao + " WHERE NS.chavenfe=@chavenfe";

                    //monta os parametros
                    cmd.Parameters.Add("@chavenfe", SqlDbType.NVarChar).Value = Keys[0];

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new NfSaida();
                            // Only the first row is read, so duplicate rows from several addresses
                            // collapse into one result.
                            dr.Read();

                            // Column 0 of the base select is nf_saida_id. It is the only field
                            // filled; every other selected column is ignored and keeps the NfSaida
                            // default.
                            model.nf_saida_id = dr.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, from a missing key to a SQL error, is passed on to the caller with
                // its original type; nothing is logged or turned into a null result.
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Returns the preco_venda of the item row on the highest nf_saida_id that contains the
        /// product. For example, if the product appears on notes 10 and 12, the price comes from
        /// note 12. The query never joins nf_saida, so the note's status has no effect. If one note
        /// holds the product twice, which of its rows TOP 1 picks is not defined.
        /// </summary>
        public ProdutoCusto LocalizarDadosUltimoPrecoVendido(int IdProduto)
        {
            string sSql = @"SELECT  TOP 1 I.preco_venda
  FROM  nf_saida_itens I (NOLOCK)
  WHERE I.produto_id = @produto_id
  ORDER BY I.nf_saida_id DESC ";

            // Stays null when the product appears on no item row.
            ProdutoCusto model = null;
            try
            {
                using (SqlCommand dc = _connection.CreateCommand())
                {
                    //monta o comando
                    dc.CommandType = CommandType.Text;
                    dc.CommandText = sSql;

                    //monta os parametros
                    dc.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;

                    using (SqlDataReader Dr = dc.ExecuteReader())
                    {
                        //verifica se retornou as linhas
                        if (Dr.HasRows)
                        {
                            model = new ProdutoCusto();
                            Dr.Read();

                            // A NULL price is read as 0, so a result of 0 can mean either a stored
                            // zero or a missing price.
                            model.preco_venda = Dr.IsDBNull(0) ? 0 : Dr.GetDecimal(0);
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
        /// Runs the DDL outside any transaction. The COL_LENGTH test makes it idempotent, so
        /// repeated calls do nothing once the column exists. It does not set the static flag,
        /// because that flag also needs the column on natureza_operacao.
        /// </summary>
        public void GarantirColunaPlanoConta()
        {
            using (SqlCommand dc = _connection.CreateCommand())
            {
                dc.CommandText = SqlCriaColunaPlanoConta;
                dc.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reports whether both nf_saida.plano_conta_id and natureza_operacao.plano_conta_id exist.
        /// A cached true skips the query; otherwise the query runs and its result is stored.
        /// </summary>
        private bool PlanoContaNaturezaDisponivel(SqlTransaction tran)
        {
            if (_planoContaNaturezaDisponivel)
            {
                return true;
            }

            using (SqlCommand dc = _connection.CreateCommand())
            {
                // The command must carry the caller's transaction. When the connection has a
                // pending local transaction, SqlClient refuses to execute a command that is not
                // enlisted in it.
                dc.Transaction = tran;
                dc.CommandText =
                    @"SELECT CASE WHEN COL_LENGTH('dbo.nf_saida', 'plano_conta_id') IS NOT NULL
              AND COL_LENGTH('dbo.natureza_operacao', 'plano_conta_id') IS NOT NULL THEN 1 ELSE 0 END";

                // The CASE yields 1 only when both COL_LENGTH calls are non-null, so one missing
                // column gives false.
                _planoContaNaturezaDisponivel = Convert.ToInt32(dc.ExecuteScalar()) == 1;
            }

            return _planoContaNaturezaDisponivel;
        }

        /// <summary>
        /// Copia o plano definido na natureza para a nota. Com SomenteSeNaturezaMudou, só copia quando a natureza da nota for diferente.
        /// </summary>
        private void AplicarPlanoContaNatureza(int IdNfSaida, int IdNatureza,
            bool SomenteSeNaturezaMudou, SqlTransaction tran)
        {
            // Ids of zero or below are skipped, so callers can pass an unsaved model without
            // effect.
            if (IdNfSaida <= 0)
            {
                return;
            }

            // With either column missing, the copy is skipped silently instead of failing the
            // surrounding insert or update.
            if (!PlanoContaNaturezaDisponivel(tran))
            {
                return;
            }

            using (SqlCommand dc = _connection.CreateCommand())
            {
                dc.Transaction = tran;
                // The subquery yields NULL when the nature has no plan, when the nature does not
                // exist, or when the linked plan's inativo is not 'N'; in each case the note's
                // plano_conta_id is overwritten with NULL. With SomenteSeNaturezaMudou the note's
                // stored nature must differ from IdNatureza. For example, stored 5 and new 7
                // updates; stored 7 does nothing. A stored NULL nature never matches <>. The
                // method must therefore run before the note's own nature is changed.
                dc.CommandText =
                    @" UPDATE nf_saida SET plano_conta_id =
   (SELECT pc.plano_conta_id FROM natureza_operacao n (NOLOCK)
      INNER JOIN plano_conta pc (NOLOCK) ON (pc.plano_conta_id = n.plano_conta_id AND pc.inativo = 'N')
      WHERE n.natureza_operacao_id = @natureza_operacao_id)
   WHERE nf_saida_id = @nf_saida_id " +
                    (SomenteSeNaturezaMudou
                        ? " AND natureza_operacao_id <> @natureza_operacao_id "
                        : "");

                // The same parameter feeds both the subquery and the optional change test.
                dc.Parameters.Add("@natureza_operacao_id", SqlDbType.Int).Value = IdNatureza;
                dc.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;
                dc.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Inserts the note and then its XML row, and returns the same model instance. That
        /// instance now has nf_saida_id set and may have xml_retorno and tipo_frete replaced by
        /// defaults. Both inserts and the plan copy join tran when one is given; with a null tran
        /// each statement commits on its own.
        /// </summary>
        public NfSaida InserirRegistro(NfSaida model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    //monta a query
                    cmd.CommandType = CommandType.Text;
                    // sincronizado is always written as the literal 'T', not taken from the model.
                    // SCOPE_IDENTITY() is read in the same batch, so identities generated by
                    // triggers on other tables do not leak into @id.
                    cmd.CommandText = @" INSERT INTO nf_saida 
  (empresa_id , 
  natureza_operacao_id , 
  data_emissao , 
  data_saida , 
  pessoa_id , 
  chavenfe , 
  numero_nota , 
  serie , 
  subserie , 
  valor_produtos , 
  valor_frete , 
  valor_ipi , 
  valor_despesas , 
  valor_seguro , 
  valor_desconto , 
  valor_icms , 
  valor_icms_st , 
  valor_iss , 
  valor_pis , 
  valor_cofins , 
  valor_diferenca , 
  valor_nf , 
  base_icms , 
  base_icms_st , 
  base_pis , 
  base_cofins , 
  observacao , 
  status_nf_saida , 
  usuario_cadastro_id , 
  modelo , 
  status_sefaz , 
  recibo_sefaz , 
  protocolo_sefaz , 
  tpEmis , 
  finNFe , 
  indFinal , 
  indPres , 
  xJust , 
  ipi_naoincluso_baseicms , 
  frete_naoincluso_baseicms , 
  despesa_naoincluso_baseicms , 
  seguro_naoincluso_baseicms , 
  nf_importada , 
valor_frete_digitado , 
  valor_despesas_digitado , 
  valor_seguro_digitado , 
  valor_desconto_digitado , 
  tipo_frete , 
 FCPUFDest , 
  ICMSUFDest , 
  ICMSUFRemet , 
  terminal_id , 
  cpfcnpj , 
  vendedor_id , 
  nome_pessoa , 
  rota_id , 
  orcamento_id , 
  pre_venda_id  , 
  tipo_venda_id , 
  sincronizado,   
  modelo_importado,   
  lista_notas_importada,   
  valor_fcp_st , 
 valor_fcp,
 clube_desconto_transacao_id,
 clube_desconto_client_id,  
cbs_ibs_total_base , 
  ibs_total_credito , 
  ibs_total_valor , 
  cbs_total_diferimento , 
  ibs_total_diferimento_uf , 
  ibs_total_diferimento_mun , 
  cbs_total_dev_tributos , 
  ibs_total_dev_tributos_uf , 
  ibs_total_dev_tributos_mun , 
  cbs_total_valor , 
  cbs_total_credito , 
  is_total_base , 
  is_total_valor ,
 dhCont
  ) VALUES 
 (@empresa_id , 
  @natureza_operacao_id , 
  @data_emissao , 
  @data_saida , 
  @pessoa_id , 
  @chavenfe , 
  @numero_nota , 
  @serie , 
  @subserie , 
  @valor_produtos , 
  @valor_frete , 
  @valor_ipi , 
  @valor_despesas , 
  @valor_seguro , 
  @valor_desconto , 
  @valor_icms , 
  @valor_icms_st , 
  @valor_iss , 
  @valor_pis , 
  @valor_cofins , 
  @valor_diferenca , 
  @valor_nf , 
  @base_icms , 
  @base_icms_st , 
  @base_pis , 
  @base_cofins , 
  @observacao , 
  @status_nf_saida , 
  @usuario_cadastro_id , 
  @modelo , 
  @status_sefaz , 
  @recibo_sefaz , 
  @protocolo_sefaz , 
  @tpEmis , 
  @finNFe , 
  @indFinal , 
  @indPres , 
  @xJust , 
  @ipi_naoincluso_baseicms , 
  @frete_naoincluso_baseicms , 
  @despesa_naoincluso_baseicms , 
  @seguro_naoincluso_baseicms , 
  @nf_importada , 
 @valor_frete_digitado , 
  @valor_despesas_digitado , 
  @valor_seguro_digitado , 
  @valor_desconto_digitado , 
  @tipo_frete , 
 @FCPUFDest , 
  @ICMSUFDest , 
  @ICMSUFRemet , 
  @terminal_id , 
  @cpfcnpj , 
  @vendedor_id , 
  @nome_pessoa , 
  @rota_id , 
  @orcamento_id , 
  @pre_venda_id  , 
  @tipo_venda_id , 
 'T',  
  @modelo_importado,   
  @lista_notas_importada,   
  @valor_fcp_st , 
 @valor_fcp,
 @clube_desconto_transacao_id,
 @clube_desconto_client_id, 
 @cbs_ibs_total_base , 
  @ibs_total_credito , 
  @ibs_total_valor , 
  @cbs_total_diferimento , 
  @ibs_total_diferimento_uf , 
  @ibs_total_diferimento_mun , 
  @cbs_total_dev_tributos , 
  @ibs_total_dev_tributos_uf , 
  @ibs_total_dev_tributos_mun , 
  @cbs_total_valor , 
  @cbs_total_credito , 
  @is_total_base , 
  @is_total_valor ,
 @dhCont
 ) SET @id = SCOPE_IDENTITY()";

                    // The empty string is written back onto the caller's model before the XML
                    // insert reads it.
                    if (model.xml_retorno == null)
                    {
                        model.xml_retorno = "";
                    }

                    //montar os parametros
                    cmd.Parameters.Add("@cbs_total_diferimento", SqlDbType.Decimal).Value =
                        model.cbs_total_diferimento;
                    cmd.Parameters.Add("@ibs_total_diferimento_uf", SqlDbType.Decimal).Value =
                        model.ibs_total_diferimento_uf;
                    cmd.Parameters.Add("@ibs_total_diferimento_mun", SqlDbType.Decimal).Value =
                        model.ibs_total_diferimento_mun;
                    cmd.Parameters.Add("@cbs_total_dev_tributos", SqlDbType.Decimal).Value =
                        model.cbs_total_dev_tributos;
                    cmd.Parameters.Add("@ibs_total_dev_tributos_uf", SqlDbType.Decimal).Value =
                        model.ibs_total_dev_tributos_uf;
                    cmd.Parameters.Add("@ibs_total_dev_tributos_mun", SqlDbType.Decimal).Value =
                        model.ibs_total_dev_tributos_mun;
                    cmd.Parameters.Add("@cbs_ibs_total_base", SqlDbType.Decimal).Value =
                        model.cbs_ibs_total_base;
                    cmd.Parameters.Add("@ibs_total_credito", SqlDbType.Decimal).Value =
                        model.ibs_total_credito;
                    cmd.Parameters.Add("@ibs_total_valor", SqlDbType.Decimal).Value =
                        model.ibs_total_valor;
                    cmd.Parameters.Add("@cbs_total_valor", SqlDbType.Decimal).Value =
                        model.cbs_total_valor;
                    cmd.Parameters.Add("@cbs_total_credito", SqlDbType.Decimal).Value =
                        model.cbs_total_credito;
                    cmd.Parameters.Add("@is_total_base", SqlDbType.Decimal).Value =
                        model.is_total_base;
                    cmd.Parameters.Add("@is_total_valor", SqlDbType.Decimal).Value =
                        model.is_total_valor;

                    // A null client id is stored as "N" instead of NULL.
                    if (model.clube_desconto_client_id == null)
                    {
                        cmd.Parameters.Add("@clube_desconto_client_id", SqlDbType.NVarChar).Value = "N";
                    }
                    else
                    {
                        cmd.Parameters.Add("@clube_desconto_client_id", SqlDbType.NVarChar).Value =
                            model.clube_desconto_client_id;
                    }

                    // A null transaction id is stored as an empty string.
                    if (model.clube_desconto_transacao_id == null)
                    {
                        cmd.Parameters.Add("@clube_desconto_transacao_id", SqlDbType.NVarChar).Value = "";
                    }
                    else
                    {
                        cmd.Parameters.Add("@clube_desconto_transacao_id", SqlDbType.NVarChar).Value =
                            model.clube_desconto_transacao_id;
                    }

                    cmd.Parameters.Add("@valor_fcp", SqlDbType.Decimal).Value = model.valor_fcp;
                    cmd.Parameters.Add("@valor_fcp_st", SqlDbType.Decimal).Value = model.valor_fcp_st;
                    // Parameters from here on are passed straight from the model. A string field
                    // left null becomes a C# null Value, which SqlClient treats as a parameter
                    // that was not supplied, and the insert fails.
                    cmd.Parameters.Add("@modelo_importado", SqlDbType.NVarChar).Value = model.modelo_importado;
                    cmd.Parameters.Add("@lista_notas_importada", SqlDbType.NVarChar).Value = model.lista_notas_importada;
                    cmd.Parameters.Add("@orcamento_id", SqlDbType.Int).Value = model.orcamento_id;
                    cmd.Parameters.Add("@pre_venda_id", SqlDbType.Int).Value = model.pre_venda_id;
                    cmd.Parameters.Add("@tipo_venda_id", SqlDbType.Int).Value = model.tipo_venda_id;
                    cmd.Parameters.Add("@rota_id", SqlDbType.Int).Value = model.rota_id;
                    cmd.Parameters.Add("@nome_pessoa", SqlDbType.NVarChar).Value = model.nome_pessoa;
                    cmd.Parameters.Add("@vendedor_id", SqlDbType.Int).Value = model.vendedor_id;
                    cmd.Parameters.Add("@terminal_id", SqlDbType.Int).Value = model.terminal_id;
                    cmd.Parameters.Add("@cpfcnpj", SqlDbType.NVarChar).Value = model.cpfcnpj;
                    cmd.Parameters.Add("@FCPUFDest", SqlDbType.Decimal).Value = model.FCPUFDest;
                    cmd.Parameters.Add("@ICMSUFDest", SqlDbType.Decimal).Value = model.ICMSUFDest;
                    cmd.Parameters.Add("@ICMSUFRemet", SqlDbType.Decimal).Value = model.ICMSUFRemet;
                    cmd.Parameters.Add("@valor_frete_digitado", SqlDbType.Decimal).Value = model.valor_frete_digitado;
                    cmd.Parameters.Add("@valor_despesas_digitado", SqlDbType.Decimal).Value = model.valor_despesas_digitado;
                    cmd.Parameters.Add("@valor_seguro_digitado", SqlDbType.Decimal).Value = model.valor_seguro_digitado;
                    cmd.Parameters.Add("@valor_desconto_digitado", SqlDbType.Decimal).Value = model.valor_desconto_digitado;

                    // A null or empty freight type becomes "9", both in the inserted row and on
                    // the caller's model.
                    if(model.tipo_frete == "" || model.tipo_frete == null)
                    {
                        model.tipo_frete = "9";
                    }

                    cmd.Parameters.Add("@tipo_frete", SqlDbType.NVarChar).Value = model.tipo_frete;
                    cmd.Parameters.Add("@nf_importada", SqlDbType.NVarChar).Value = model.nf_importada;
                    cmd.Parameters.Add("@ipi_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.ipi_naoincluso_baseicms;
                    cmd.Parameters.Add("@frete_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.frete_naoincluso_baseicms;
                    cmd.Parameters.Add("@despesa_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.despesa_naoincluso_baseicms;
                    cmd.Parameters.Add("@seguro_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.seguro_naoincluso_baseicms;
                    // empresa_id and natureza_operacao_id are sent typed as NVarChar, so SQL
                    // Server converts the text to the column type on insert.
                    cmd.Parameters.Add("@empresa_id", SqlDbType.NVarChar).Value = model.empresa_id;
                    cmd.Parameters.Add("@natureza_operacao_id", SqlDbType.NVarChar).Value = model.natureza_operacao_id;

                    // A nullable date without a value must become DBNull.Value. Otherwise the
                    // boxed null would count as a missing parameter and the insert would fail.
                    if (model.data_emissao.HasValue)
                    {
                        cmd.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = model.data_emissao;
                    }
                    else
                    {
                        cmd.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    if (model.data_saida.HasValue)
                    {
                        cmd.Parameters.Add("@data_saida", SqlDbType.DateTime).Value = model.data_saida;
                    }
                    else
                    {
                        cmd.Parameters.Add("@data_saida", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    cmd.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    cmd.Parameters.Add("@chavenfe", SqlDbType.NVarChar).Value = model.chavenfe;
                    cmd.Parameters.Add("@numero_nota", SqlDbType.Int).Value = model.numero_nota;
                    cmd.Parameters.Add("@serie", SqlDbType.NVarChar).Value = model.serie;
                    cmd.Parameters.Add("@subserie", SqlDbType.NVarChar).Value = model.subserie;
                    cmd.Parameters.Add("@valor_produtos", SqlDbType.Decimal).Value = model.valor_produtos;
                    cmd.Parameters.Add("@valor_frete", SqlDbType.Decimal).Value = model.valor_frete;
                    cmd.Parameters.Add("@valor_ipi", SqlDbType.Decimal).Value = model.valor_ipi;
                    cmd.Parameters.Add("@valor_despesas", SqlDbType.Decimal).Value = model.valor_despesas;
                    cmd.Parameters.Add("@valor_seguro", SqlDbType.Decimal).Value = model.valor_seguro;
                    cmd.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    cmd.Parameters.Add("@valor_icms", SqlDbType.Decimal).Value = model.valor_icms;
                    cmd.Parameters.Add("@valor_icms_st", SqlDbType.Decimal).Value = model.valor_icms_st;
                    cmd.Parameters.Add("@valor_iss", SqlDbType.Decimal).Value = model.valor_iss;
                    cmd.Parameters.Add("@valor_pis", SqlDbType.Decimal).Value = model.valor_pis;
                    cmd.Parameters.Add("@valor_cofins", SqlDbType.Decimal).Value = model.valor_cofins;
                    cmd.Parameters.Add("@valor_diferenca", SqlDbType.Decimal).Value = model.valor_diferenca;
                    cmd.Parameters.Add("@valor_nf", SqlDbType.Decimal).Value = model.valor_nf;
                    cmd.Parameters.Add("@base_icms", SqlDbType.Decimal).Value = model.base_icms;
                    cmd.Parameters.Add("@base_icms_st", SqlDbType.Decimal).Value = model.base_icms_st;
                    cmd.Parameters.Add("@base_pis", SqlDbType.Decimal).Value = model.base_pis;
                    cmd.Parameters.Add("@base_cofins", SqlDbType.Decimal).Value = model.base_cofins;
                    cmd.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    cmd.Parameters.Add("@status_nf_saida", SqlDbType.NVarChar).Value = model.status_nf_saida;
                    cmd.Parameters.Add("@status_sefaz", SqlDbType.Int).Value = model.status_sefaz;
                    cmd.Parameters.Add("@recibo_sefaz", SqlDbType.NVarChar).Value = model.recibo_sefaz;
                    cmd.Parameters.Add("@protocolo_sefaz", SqlDbType.NVarChar).Value = model.protocolo_sefaz;
                    cmd.Parameters.Add("@tpEmis", SqlDbType.NVarChar).Value = model.tpEmis;
                    cmd.Parameters.Add("@finNFe", SqlDbType.NVarChar).Value = model.finNFe;
                    cmd.Parameters.Add("@indFinal", SqlDbType.NVarChar).Value = model.indFinal;
                    cmd.Parameters.Add("@indPres", SqlDbType.NVarChar).Value = model.indPres;
                    // dhCont is sent as text, so its format is whatever the model already holds.
                    cmd.Parameters.Add("@dhCont", SqlDbType.NVarChar).Value = model.dhCont;
                    cmd.Parameters.Add("@xJust", SqlDbType.NVarChar).Value = model.xJust;
                    cmd.Parameters.Add("@modelo", SqlDbType.NVarChar).Value = model.modelo;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // AddWithValue with 0 infers an Int parameter; the Output direction lets
                    // SCOPE_IDENTITY() come back through it.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    //atualiza o campo transacao manual do object
                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }


                    //executa o comando
                    cmd.ExecuteNonQuery();

                    // The new id must be set here, before the plan copy, because
                    // AplicarPlanoContaNatureza ignores ids of zero or below. The copy runs
                    // unconditionally on the new row, so the note takes whatever active plan its
                    // nature points to at this moment.
                    model.nf_saida_id = Convert.ToInt32(cmd.Parameters["@id"].Value);

                    // Grava o plano definido na natureza de operação na nota recem-criada.
                    AplicarPlanoContaNatureza(model.nf_saida_id, model.natureza_operacao_id,
                        SomenteSeNaturezaMudou: false, tran: tran);
                }

                //xmls da NF de Saída
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // One XML row per note is needed because the base select inner-joins
                    // nf_saida_xml. Without this row, LocalizarRegistroChave cannot find the note.
                    cmd.CommandText = @"INSERT INTO nf_saida_xml(nf_saida_id, xml_envio ,   xml_cancelamento , xml_retorno) 
 VALUES(@nf_saida_id, 
        @xml_envio , 
   @xml_cancelamento ,
@xml_retorno )";

                    // Each XML field falls back to an empty string, so the row always stores text,
                    // never NULL.
                    if (model.xml_envio == null)
                    {
                        cmd.Parameters.Add("@xml_envio", SqlDbType.NVarChar).Value = "";
                    }
                    else
                    {
                        cmd.Parameters.Add("@xml_envio", SqlDbType.NVarChar).Value = model.xml_envio;
                    }
                    if (model.xml_cancelamento == null)
                    {
                        cmd.Parameters.Add("@xml_cancelamento", SqlDbType.NVarChar).Value = "";
                    }
                    else
                    {
                        cmd.Parameters.Add("@xml_cancelamento", SqlDbType.NVarChar).Value = model.xml_cancelamento;
                    }
                    if (model.xml_retorno == null)
                    {
                        cmd.Parameters.Add("@xml_retorno", SqlDbType.NVarChar).Value = "";
                    }
                    else
                    {
                        cmd.Parameters.Add("@xml_retorno", SqlDbType.NVarChar).Value = model.xml_retorno;
                    }

                    // Uses the id just read from @id, tying this row to the note inserted above.
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;

                    //atualiza o campo transacao manual do object
                    if (tran != null)
                    {
                        // Must join the same transaction as the first insert, or the new nf_saida
                        // row may be invisible to, or blocked from, this statement.
                        cmd.Transaction = tran;
                    }
                    //executa o comando
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Maps a POS identifier to its note id and returns 0 when nothing matches. No transaction
        /// is attached, so calling it while the connection has a pending local transaction fails.
        /// If several notes share the identifier, ExecuteScalar returns the id from the first row
        /// the server sends.
        /// </summary>
        public int BuscarNfSaidaIdPorGuidPOS(string guidPOS)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    //monta a query
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @"SELECT nf_saida_id FROM nf_saida WHERE guid_pos = @guid_pos";

                    //monta os parametros
                    cmd.Parameters.Add("@guid_pos", SqlDbType.VarChar, 50).Value = guidPOS;

                    //executa o comando e retorna o ID
                    object resultado = cmd.ExecuteScalar();

                    // ExecuteScalar gives null when no row matches and DBNull when the matched
                    // value is NULL; both cases fall through to 0.
                    if (resultado != null && resultado != DBNull.Value)
                    {
                        return Convert.ToInt32(resultado);
                    }

                    return 0;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Stores the POS identifier on an existing note. The command is always given tran, which
        /// may be null. A nonexistent nfSaidaId updates no row and raises no error.
        /// </summary>
        public void GravarGuidPOS(int nfSaidaId, string guidPOS, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    //atualiza o campo transacao manual do object
                    cmd.Transaction = tran;

                    //monta a query
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @"UPDATE nf_saida 
                                    SET guid_pos = @guid_pos 
                                    WHERE nf_saida_id = @nf_saida_id";

                    //monta os parametros
                    cmd.Parameters.Add("@guid_pos", SqlDbType.VarChar, 50).Value = guidPOS;
                    // The note id is the only filter, so any identifier already stored on that
                    // note is replaced.
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = nfSaidaId;

                    //executa o comando
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Counts the item rows of one note; a note with no items, or an id with no note, yields 0.
        /// </summary>
        public int TotalRegistros(int IdNota)
        {
            int Total = 0;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    //monta a query
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" SELECT COUNT(*) AS subtotal
  FROM nf_saida_itens (NOLOCK) WHERE nf_saida_id =@Id";

                    //monta os parametros
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = IdNota;

                    //executa o comando
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        // COUNT(*) without GROUP BY always returns exactly one row, so this branch
                        // runs even when no items match.
                        if (dr.HasRows)
                        {
                            dr.Read();

                            // COUNT(*) returns an int, which is why GetInt32 is the right
                            // accessor; the DBNull test never fires for a plain count.
                            Total = dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Returns the count read above, or the initial 0 if no row was read.
            return Total;
        }
    }
}
