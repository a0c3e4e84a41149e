/*
 * Reads and writes inbound invoice headers in nf_entrada, and in a few places their rows in
 * nf_entrada_itens, through a SqlConnection that the caller supplies and keeps owning. The write
 * methods build parameterized INSERT, UPDATE and DELETE text; most of them join the caller's
 * SqlTransaction when one is passed, so several calls can commit or roll back together. The
 * single-record lookups run one query, read only the first row and return null when nothing
 * matches. The listing and report methods receive SQL written by the caller and are lazy iterators
 * that map result columns by position into model objects, keeping a reader open on the shared
 * connection while the caller enumerates. RetornaValorNfItens is static and opens a connection of
 * its own; every other method works on the stored one.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace DAO
{
    /// <summary>
    /// Every instance method creates its commands from the one stored connection, so calls on the
    /// same instance share that connection's state. A reader left open by an unfinished enumeration
    /// blocks further commands on it unless the connection allows multiple active result sets. A
    /// local transaction begun on it must be handed to each command that runs while the transaction
    /// is pending, because SqlCommand refuses to execute on a connection whose pending transaction
    /// it was not given. Methods with no transaction parameter therefore cannot be used in the
    /// middle of such a transaction.
    /// </summary>
    public class NfEntradaDAO : IDisposable
    {
        #region Construtor

        /// <summary>
        /// The connection is stored as given; it is neither opened nor checked. Callers open it
        /// before using most methods. getDataTable is the exception, because SqlDataAdapter.Fill
        /// opens a closed connection for the fill and closes it again. A null connection only shows
        /// up as a NullReferenceException at the first CreateCommand call.
        /// </summary>
        public NfEntradaDAO(System.Data.SqlClient.SqlConnection connection)
        {
            this._connection = connection;
        }

        #endregion Construtor

        #region Atributos

        /// <summary>
        /// Set once in the constructor and never replaced. Nothing in the class closes it,
        /// including Dispose, so its lifetime is entirely the caller's.
        /// </summary>
        private System.Data.SqlClient.SqlConnection _connection;

        /// <summary>
        /// Base SELECT for whole-header lookups. Callers append a WHERE clause, and the string
        /// already ends with a space for that. Readers address its columns by position, from
        /// nf_entrada_id at 0 to plano_conta_id at 86. Inserting a column anywhere but the end
        /// shifts every later ordinal that LocalizarRegistro uses. For example, C.estado from the
        /// city table sits at 54, between usuario_alteracao_id and naocalcularbasecalculo. All five
        /// joins are INNER, so a header whose supplier has no address, no matching city or no
        /// document row is never returned. The NOLOCK hints let these reads see rows that other
        /// transactions have not yet committed.
        /// </summary>
        private string sSqlPadrao = " SELECT  NE.nf_entrada_id,  NE.numero_nota,  NE.serie,  NE.data_entrada,  NE.fornecedor_id,  P.nome_pessoa,  NE.empresaid,  E.nome_empresa, " +
                                    "  NE.natureza_operacao_id,  NE.data_emissao,  NE.modelo,  NE.chavenfe,  NE.valor_desconto_digitado,  PD.cpfcnpj,  NE.subserie,  NE.valor_produtos, " +
                                    "  NE.valor_frete,  NE.valor_ipi,  NE.valor_despesas,  NE.valor_seguro,  NE.valor_desconto,  NE.valor_icms,  NE.valor_icms_st,  NE.valor_iss, " +
                                    "  NE.valor_pis,  NE.valor_cofins,  NE.valor_inss,  NE.valor_bonificacao,  NE.valor_despesa_financeira,  NE.valor_diferenca,  NE.valor_nf, " +
                                    "  NE.base_icms,  NE.base_icms_st,  NE.base_pis,  NE.base_cofins,  NE.substituicao_tributacao_nao_incluso_nf,  NE.frete_naoincluso_nf, " +
                                    "  NE.despesa_naoincluso_nf,  NE.seguro_naoincluso_nf,  NE.desconto_naoincluso_nf,  NE.ipi_naoincluso_baseicms,  NE.frete_naoincluso_baseicms, " +
                                    "  NE.despesa_naoincluso_baseicms,  NE.ratear_despesa,  NE.ratear_frete,  NE.ratear_desconto,  NE.ratear_seguro,  NE.nf_importada,  NE.observacao, " +
                                    "  NE.status_nf_entrada,  NE.data_cadastro,  NE.usuario_cadastro_id,  NE.data_ultima_alteracao,  NE.usuario_alteracao_id,   C.estado , " +
                                    "  NE.naocalcularbasecalculo ,   NE.valor_frete_digitado,  NE.valor_despesas_digitado,  NE.valor_seguro_digitado  ,  NE.nf_saida_id  , " +
                                    "  NE.base_FCP,   NE.base_FCP_ST,   NE.valor_FCP,   NE.valor_FCP_ST,  NE.valor_icms_desonerado,  NE.valor_frete_nao_incluso,  NE.valor_seguro_nao_incluso, " +
                                    "  NE.valor_despesa_nao_incluso,  NE.valor_icms_st_nao_incluso,  NE.valor_icms_st_digitado,   NE.descontar_icms_desonerado,   NE.tipo_emitente, " +
                                    "  NE.nao_atualiza_preco_custo, NE.cbs_ibs_total_base,  NE.ibs_total_valor,  NE.ibs_total_credito,  NE.cbs_total_valor,  NE.cbs_total_credito, " +
                                    "  NE.is_total_base,  NE.is_total_valor,  NE.cbs_total_diferimento,  NE.ibs_total_diferimento_uf,  NE.ibs_total_diferimento_mun, " +
                                    "  NE.cbs_total_dev_tributos,  NE.ibs_total_dev_tributos_uf,  NE.ibs_total_dev_tributos_mun,  NE.plano_conta_id " +
                                    "   FROM nf_entrada  NE (NOLOCk)   INNER JOIN pessoa P (NOLOCk)  ON (P.pessoa_id = NE.fornecedor_id) " +
                                    "  INNER JOIN empresa E (nolock) ON (E.empresa_id = NE.empresaid) " +
                                    "   INNER JOIN pessoa_endereco PE  (NOLOCk) ON (PE.pessoa_id = P.pessoa_id) " +
                                    "  INNER JOIN cidade C (NOLOCk) ON (C.cod_cidade = PE.codibge) INNER JOIN pessoa_documento PD (NOLOCk)  ON (PD.pessoa_id = NE.fornecedor_id) ";

        #endregion Atributos

        #region Metodos

        #region MetodoInserir

        public NfEntrada InserirRegistro(NfEntrada model, System.Data.SqlClient.SqlTransaction tran)
        {
            try
            {
                // Each method builds a fresh command and disposes it when its using block ends, on
                // success or on exception. Parameters therefore never carry over from one call to
                // the next.
                using (System.Data.SqlClient.SqlCommand _cmd = _connection.CreateCommand())
                {
                    _cmd.CommandType = CommandType.Text;
                    // Each name in the column list pairs by position with a placeholder in VALUES.
                    // A new column must be added at the same position in both lists and then bound
                    // below under the same parameter name. SCOPE_IDENTITY returns the identity
                    // produced in this batch's own scope, so an identity generated by a trigger
                    // firing on this insert does not replace the header's key.
                    _cmd.CommandText = " INSERT INTO nf_entrada " +
                                       " (empresaid " +
                                       ",  natureza_operacao_id " +
                                       ",  data_emissao " +
                                       ",  data_entrada " +
                                       ",  fornecedor_id " +
                                       ",  chavenfe " +
                                       ",  numero_nota " +
                                       ",  serie " +
                                       ",  subserie " +
                                       ",  valor_produtos " +
                                       ",  valor_frete " +
                                       ",  valor_ipi " +
                                       ",  valor_despesas " +
                                       ",  valor_seguro " +
                                       ",  valor_desconto " +
                                       ",  valor_icms " +
                                       ",  valor_icms_st " +
                                       ",  valor_iss " +
                                       ",  valor_pis " +
                                       ",  valor_cofins " +
                                       ",  valor_inss " +
                                       ",  valor_bonificacao " +
                                       ",  valor_despesa_financeira " +
                                       ",  valor_diferenca " +
                                       ",  valor_nf " +
                                       ",  base_icms " +
                                       ",  base_icms_st " +
                                       ",  base_pis " +
                                       ",  base_cofins " +
                                       ",  substituicao_tributacao_nao_incluso_nf " +
                                       ",  frete_naoincluso_nf " +
                                       ",  despesa_naoincluso_nf " +
                                       ",  seguro_naoincluso_nf " +
                                       ",  desconto_naoincluso_nf " +
                                       ",  ipi_naoincluso_baseicms " +
                                       ",  frete_naoincluso_baseicms " +
                                       ",  despesa_naoincluso_baseicms " +
                                       ",  nf_importada " +
                                       ",  observacao " +
                                       ",  status_nf_entrada " +
                                       ",  usuario_cadastro_id" +
                                       ",  modelo " +
                                       ",   valor_frete_digitado " +
                                       ",  valor_despesas_digitado" +
                                       ",  valor_seguro_digitado " +
                                       ",  nf_saida_id " +
                                       ",  valor_desconto_digitado" +
                                       ",  base_FCP " +
                                       ",  base_FCP_ST " +
                                       ",  valor_FCP " +
                                       ",  valor_FCP_ST " +
                                       ",  valor_frete_nao_incluso " +
                                       ",  valor_seguro_nao_incluso " +
                                       ",  valor_despesa_nao_incluso " +
                                       ",  valor_icms_st_nao_incluso " +
                                       ",  valor_icms_desonerado " +
                                       ",  valor_icms_st_digitado" +
                                       ",  tipo_emitente " +
                                       ",  nao_atualiza_preco_custo " +
                                       ",  cbs_ibs_total_base" +
                                       ",  ibs_total_valor" +
                                       ",  ibs_total_credito" +
                                       ",  cbs_total_valor" +
                                       ",  cbs_total_credito" +
                                       ",  is_total_base" +
                                       ",  is_total_valor" +
                                       ",  cbs_total_diferimento" +
                                       ",  ibs_total_diferimento_uf" +
                                       ",  ibs_total_diferimento_mun" +
                                       ",  cbs_total_dev_tributos" +
                                       ",  ibs_total_dev_tributos_uf" +
                                       ",  ibs_total_dev_tributos_mun" +
                                       ",  descontar_icms_desonerado" +
                                       ",  plano_conta_id  )" +
                                       " VALUES " +
                                       " ( @empresaid, " +
                                       "  @natureza_operacao_id, " +
                                       "  @data_emissao, " +
                                       "  @data_entrada, " +
                                       "  @fornecedor_id, " +
                                       "  @chavenfe, " +
                                       "  @numero_nota, " +
                                       "  @serie, " +
                                       "  @subserie, " +
                                       "  @valor_produtos, " +
                                       "  @valor_frete, " +
                                       "  @valor_ipi, " +
                                       "  @valor_despesas, " +
                                       "  @valor_seguro, " +
                                       "  @valor_desconto, " +
                                       "  @valor_icms, " +
                                       "  @valor_icms_st, " +
                                       "  @valor_iss, " +
                                       "  @valor_pis, " +
                                       "  @valor_cofins, " +
                                       "  @valor_inss, " +
                                       "  @valor_bonificacao, " +
                                       "  @valor_despesa_financeira, " +
                                       "  @valor_diferenca, " +
                                       "  @valor_nf, " +
                                       "  @base_icms, " +
                                       "  @base_icms_st, " +
                                       "  @base_pis, " +
                                       "  @base_cofins, " +
                                       "  @substituicao_tributacao_nao_incluso_nf, " +
                                       "  @frete_naoincluso_nf, " +
                                       "  @despesa_naoincluso_nf, " +
                                       "  @seguro_naoincluso_nf, " +
                                       "  @desconto_naoincluso_nf, " +
                                       "  @ipi_naoincluso_baseicms, " +
                                       "  @frete_naoincluso_baseicms, " +
                                       "  @despesa_naoincluso_baseicms, " +
                                       "  @nf_importada, " +
                                       "  @observacao, " +
                                       "  @status_nf_entrada, " +
                                       "  @usuario_cadastro_id , @modelo, @valor_frete_digitado ,  @valor_despesas_digitado,  @valor_seguro_digitado ," +
                                       "  @nf_saida_id ,  @valor_desconto_digitado," +
                                       "  @base_FCP, " +
                                       "  @base_FCP_ST, " +
                                       "  @valor_FCP, " +
                                       "  @valor_FCP_ST , " +
                                       "  @valor_frete_nao_incluso , " +
                                       "  @valor_seguro_nao_incluso , " +
                                       "  @valor_despesa_nao_incluso , " +
                                       "  @valor_icms_st_nao_incluso , " +
                                       "  @valor_icms_desonerado , " +
                                       "  @valor_icms_st_digitado ," +
                                       "  @tipo_emitente , " +
                                       "  @nao_atualiza_preco_custo ," +
                                       "@cbs_ibs_total_base,  @ibs_total_valor,  @ibs_total_credito,  @cbs_total_valor,  @cbs_total_credito,  @is_total_base,  @is_total_valor,  @cbs_total_diferimento,  @ibs_total_diferimento_uf,  @ibs_total_diferimento_mun,  @cbs_total_dev_tributos,  @ibs_total_dev_tributos_uf,  @ibs_total_dev_tributos_mun, " +
                                       "@descontar_icms_desonerado, @plano_conta_id )" +
                                       " SET @id = SCOPE_IDENTITY()";

                    // SqlClient binds parameters by name, so these Add calls need not follow the
                    // statement's order. Every placeholder in the text must be added once. If one
                    // is missing, the server rejects the whole batch with an undeclared-variable
                    // error, and no row is inserted.
                    _cmd.Parameters.Add("@plano_conta_id", SqlDbType.Int).Value = model.plano_conta_id;
                    _cmd.Parameters.Add("@cbs_total_diferimento", SqlDbType.Decimal).Value = model.cbs_total_diferimento;
                    _cmd.Parameters.Add("@ibs_total_diferimento_uf", SqlDbType.Decimal).Value = model.ibs_total_diferimento_uf;
                    _cmd.Parameters.Add("@ibs_total_diferimento_mun", SqlDbType.Decimal).Value = model.ibs_total_diferimento_mun;
                    _cmd.Parameters.Add("@cbs_total_dev_tributos", SqlDbType.Decimal).Value = model.cbs_total_dev_tributos;
                    _cmd.Parameters.Add("@ibs_total_dev_tributos_uf", SqlDbType.Decimal).Value = model.ibs_total_dev_tributos_uf;
                    _cmd.Parameters.Add("@ibs_total_dev_tributos_mun", SqlDbType.Decimal).Value = model.ibs_total_dev_tributos_mun;
                    _cmd.Parameters.Add("@cbs_ibs_total_base", SqlDbType.Decimal).Value = model.cbs_ibs_total_base;
                    _cmd.Parameters.Add("@ibs_total_credito", SqlDbType.Decimal).Value = model.ibs_total_credito;
                    _cmd.Parameters.Add("@ibs_total_valor", SqlDbType.Decimal).Value = model.ibs_total_valor;
                    _cmd.Parameters.Add("@cbs_total_valor", SqlDbType.Decimal).Value = model.cbs_total_valor;
                    _cmd.Parameters.Add("@cbs_total_credito", SqlDbType.Decimal).Value = model.cbs_total_credito;
                    _cmd.Parameters.Add("@is_total_base", SqlDbType.Decimal).Value = model.is_total_base;
                    _cmd.Parameters.Add("@is_total_valor", SqlDbType.Decimal).Value = model.is_total_valor;

                    // These flags and tipo_emitente are sent as text. When the header is read
                    // back, LocalizarRegistro turns a NULL nao_atualiza_preco_custo or
                    // descontar_icms_desonerado into "N" and a NULL tipo_emitente into "1".
                    _cmd.Parameters.Add("@nao_atualiza_preco_custo", SqlDbType.NVarChar).Value = model.nao_atualiza_preco_custo;
                    _cmd.Parameters.Add("@tipo_emitente", SqlDbType.NVarChar).Value = model.tipo_emitente;
                    _cmd.Parameters.Add("@descontar_icms_desonerado", SqlDbType.NVarChar).Value = model.descontar_icms_desonerado;
                    _cmd.Parameters.Add("@valor_icms_st_digitado", SqlDbType.Decimal).Value = model.valor_icms_st_digitado;
                    _cmd.Parameters.Add("@valor_icms_st_nao_incluso", SqlDbType.Decimal).Value = model.valor_icms_st_nao_incluso;
                    _cmd.Parameters.Add("@valor_frete_nao_incluso", SqlDbType.Decimal).Value = model.valor_frete_nao_incluso;
                    // The column valor_despesa_nao_incluso is filled from the plural property
                    // valor_despesas_nao_incluso. LocalizarRegistro reads ordinal 67 back into
                    // that same property, and AtualizarRegistro uses the same pairing.
                    _cmd.Parameters.Add("@valor_despesa_nao_incluso", SqlDbType.Decimal).Value = model.valor_despesas_nao_incluso;
                    _cmd.Parameters.Add("@valor_seguro_nao_incluso", SqlDbType.Decimal).Value = model.valor_seguro_nao_incluso;
                    _cmd.Parameters.Add("@valor_icms_desonerado", SqlDbType.Decimal).Value = model.valor_icms_desonerado;
                    _cmd.Parameters.Add("@valor_FCP", SqlDbType.Decimal).Value = model.valor_FCP;
                    _cmd.Parameters.Add("@valor_FCP_ST", SqlDbType.Decimal).Value = model.valor_FCP_ST;
                    _cmd.Parameters.Add("@base_FCP", SqlDbType.Decimal).Value = model.base_FCP;
                    _cmd.Parameters.Add("@base_FCP_ST", SqlDbType.Decimal).Value = model.base_FCP_ST;

                    _cmd.Parameters.Add("@valor_frete_digitado", SqlDbType.Decimal).Value = model.valor_frete_digitado;
                    _cmd.Parameters.Add("@valor_despesas_digitado", SqlDbType.Decimal).Value = model.valor_despesas_digitado;
                    _cmd.Parameters.Add("@valor_seguro_digitado", SqlDbType.Decimal).Value = model.valor_seguro_digitado;
                    _cmd.Parameters.Add("@valor_desconto_digitado", SqlDbType.Decimal).Value = model.valor_desconto_digitado;
                    // These three ids go out as NVarChar, although LocalizarRegistro reads the
                    // same properties back with GetInt32. The server converts the text to each
                    // column's type during the insert.
                    _cmd.Parameters.Add("@nf_saida_id", SqlDbType.NVarChar).Value = model.nf_saida_id;
                    _cmd.Parameters.Add("@empresaid", SqlDbType.NVarChar).Value = model.empresaid;
                    _cmd.Parameters.Add("@natureza_operacao_id", SqlDbType.NVarChar).Value = model.natureza_operacao_id;

                    // A null nullable date is swapped for DBNull.Value. SqlClient treats a
                    // parameter whose Value is a plain null as not supplied, and the server would
                    // then reject the statement for a missing parameter instead of storing NULL.
                    // data_entrada below follows the same rule, as do the date parameters in
                    // AtualizarRegistro and AtualizaCabecalho.
                    if (model.data_emissao != null)
                    {
                        _cmd.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = model.data_emissao;
                    }
                    else
                    {
                        _cmd.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    if (model.data_entrada != null)
                    {
                        _cmd.Parameters.Add("@data_entrada", SqlDbType.DateTime).Value = model.data_entrada;
                    }
                    else
                    {
                        _cmd.Parameters.Add("@data_entrada", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    _cmd.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = model.fornecedor_id;
                    _cmd.Parameters.Add("@chavenfe", SqlDbType.NVarChar).Value = model.chavenfe;
                    // numero_nota is bound as Int here and in the updates. LocalizarNota compares
                    // the same column against a text parameter and relies on the server's
                    // conversion.
                    _cmd.Parameters.Add("@numero_nota", SqlDbType.Int).Value = model.numero_nota;
                    _cmd.Parameters.Add("@serie", SqlDbType.NVarChar).Value = model.serie;
                    _cmd.Parameters.Add("@subserie", SqlDbType.NVarChar).Value = model.subserie;
                    _cmd.Parameters.Add("@valor_produtos", SqlDbType.Decimal).Value = model.valor_produtos;
                    _cmd.Parameters.Add("@valor_frete", SqlDbType.Decimal).Value = model.valor_frete;
                    _cmd.Parameters.Add("@valor_ipi", SqlDbType.Decimal).Value = model.valor_ipi;
                    _cmd.Parameters.Add("@valor_despesas", SqlDbType.Decimal).Value = model.valor_despesas;
                    _cmd.Parameters.Add("@valor_seguro", SqlDbType.Decimal).Value = model.valor_seguro;
                    _cmd.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    _cmd.Parameters.Add("@valor_icms", SqlDbType.Decimal).Value = model.valor_icms;
                    _cmd.Parameters.Add("@valor_icms_st", SqlDbType.Decimal).Value = model.valor_icms_st;
                    _cmd.Parameters.Add("@valor_iss", SqlDbType.Decimal).Value = model.valor_iss;
                    _cmd.Parameters.Add("@valor_pis", SqlDbType.Decimal).Value = model.valor_pis;
                    _cmd.Parameters.Add("@valor_cofins", SqlDbType.Decimal).Value = model.valor_cofins;
                    _cmd.Parameters.Add("@valor_inss", SqlDbType.Decimal).Value = model.valor_inss;
                    _cmd.Parameters.Add("@valor_bonificacao", SqlDbType.Decimal).Value = model.valor_bonificacao;
                    _cmd.Parameters.Add("@valor_despesa_financeira", SqlDbType.Decimal).Value = model.valor_despesa_financeira;
                    _cmd.Parameters.Add("@valor_diferenca", SqlDbType.Decimal).Value = model.valor_diferenca;
                    _cmd.Parameters.Add("@valor_nf", SqlDbType.Decimal).Value = model.valor_nf;
                    _cmd.Parameters.Add("@base_icms", SqlDbType.Decimal).Value = model.base_icms;
                    _cmd.Parameters.Add("@base_icms_st", SqlDbType.Decimal).Value = model.base_icms_st;
                    _cmd.Parameters.Add("@base_pis", SqlDbType.Decimal).Value = model.base_pis;
                    _cmd.Parameters.Add("@base_cofins", SqlDbType.Decimal).Value = model.base_cofins;
                    // This group of inclusion flags is also the set that AtualizarParametrizacao
                    // rewrites on its own, without touching totals or identification fields.
                    _cmd.Parameters.Add("@substituicao_tributacao_nao_incluso_nf", SqlDbType.NVarChar).Value = model.substituicao_tributacao_nao_incluso_nf;
                    _cmd.Parameters.Add("@frete_naoincluso_nf", SqlDbType.NVarChar).Value = model.frete_naoincluso_nf;
                    _cmd.Parameters.Add("@despesa_naoincluso_nf", SqlDbType.NVarChar).Value = model.despesa_naoincluso_nf;
                    _cmd.Parameters.Add("@seguro_naoincluso_nf", SqlDbType.NVarChar).Value = model.seguro_naoincluso_nf;
                    _cmd.Parameters.Add("@desconto_naoincluso_nf", SqlDbType.NVarChar).Value = model.desconto_naoincluso_nf;
                    _cmd.Parameters.Add("@ipi_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.ipi_naoincluso_baseicms;
                    _cmd.Parameters.Add("@frete_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.frete_naoincluso_baseicms;
                    _cmd.Parameters.Add("@despesa_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.despesa_naoincluso_baseicms;
                    _cmd.Parameters.Add("@nf_importada", SqlDbType.NVarChar).Value = model.nf_importada;
                    _cmd.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    _cmd.Parameters.Add("@status_nf_entrada", SqlDbType.NVarChar).Value = model.status_nf_entrada;
                    // Only the creating user is stored on insert. The alteration user and time are
                    // filled later by AtualizarRegistro and AtualizaCabecalho from the model they
                    // receive.
                    _cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    _cmd.Parameters.Add("@modelo", SqlDbType.NVarChar).Value = model.modelo;

                    // AddWithValue with 0 creates an Int parameter. Marking it Output lets the
                    // batch's SET @id write into it, and the value can be read from the collection
                    // once ExecuteNonQuery returns. If the insert throws, control leaves before
                    // the model is changed, so nf_entrada_id keeps whatever it held.
                    _cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // Without a transaction the insert runs in autocommit mode and is committed at
                    // once. A caller that has a transaction open on this connection must pass it
                    // here, or the command refuses to execute.
                    if (tran != null)
                    {
                        _cmd.Transaction = tran;
                    }

                    //Executa
                    _cmd.ExecuteNonQuery();

                    // return Id inserido...converte sem erro
                    model.nf_entrada_id = Convert.ToInt32(_cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // The returned reference is the caller's own model instance, now carrying the
            // generated id, not a copy.
            return model;
        }

        #endregion MetodoInserir

        #region MetodoAtualizaCfop

        /// <summary>
        /// Changes the cfop of one item row, found by its nf_entrada_itens_id. It takes no
        /// transaction, so it always runs in autocommit and cannot be called while a transaction is
        /// pending on the connection. An id that matches no row updates nothing and raises no
        /// error.
        /// </summary>
        public void atualizaCfop(int IdNfEntradaItens, string Valor)
        {
            try
            {
                using (System.Data.SqlClient.SqlCommand _cmd = _connection.CreateCommand())
                {
                    string cSql = "UPDATE nf_entrada_itens SET cfop = @cfop " +
                                  "  where nf_entrada_itens_id = @nf_entrada_itens_id";

                    _cmd.CommandText = cSql;

                    // Valor is stored exactly as given. A null string leaves the parameter without
                    // a value, and the server then reports it as not supplied.
                    _cmd.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = Valor;
                    _cmd.Parameters.Add("@nf_entrada_itens_id", SqlDbType.Int).Value = IdNfEntradaItens;

                    _cmd.ExecuteNonQuery();
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        #endregion MetodoAtualizaCfop

        #region  MetodoAtualizaStatus

        /// <summary>
        /// Updates only status_nf_entrada on one header. VerificarStatusNota and the
        /// purchase-history queries (LocalizarDadosCusto, LocalizarUltimaCompraProduto,
        /// LocalizarDadosCustoPrecoVendaSugerido, AtualizaDataAlteracaoProduto) select on this
        /// column being "F", so this call decides whether a note takes part in them.
        /// </summary>
        public void AtualizaStatus(string Status, int IdNfentrda, SqlTransaction Tran)
        {
            try
            {
                using (System.Data.SqlClient.SqlCommand _cmd = _connection.CreateCommand())
                {
                    _cmd.CommandType = CommandType.Text;
                    _cmd.CommandText = " UPDATE nf_entrada " +
                                       " SET status_nf_entrada = @status_nf_entrada " +
                                       "  WHERE nf_entrada_id = @nf_entrada_id";

                    _cmd.Parameters.Add("@status_nf_entrada", SqlDbType.NVarChar).Value = Status;
                    _cmd.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = IdNfentrda;
                    // Tran is assigned without a null test. A null simply leaves the command
                    // outside any transaction, which matches what the other write methods do when
                    // they skip the assignment.
                    _cmd.Transaction = Tran;
                    //Executa
                    _cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion  MetodoAtualizaStatus

        #region AtualizarRegistro

        /// <summary>
        /// Rewrites every editable header column from the model on the row whose nf_entrada_id
        /// matches. empresaid, tipo_emitente, nf_saida_id, usuario_cadastro_id and data_cadastro
        /// are not in the SET list, so they keep the values written at insert. The ratear_ columns,
        /// naocalcularbasecalculo and remarcou_preco are not written here either. A model whose id
        /// is 0 or unknown updates nothing and raises no error, so the caller cannot detect a
        /// missing row from this method.
        /// </summary>
        public void AtualizarRegistro(NfEntrada model, System.Data.SqlClient.SqlTransaction tran)
        {
            try
            {
                using (System.Data.SqlClient.SqlCommand _cmd = _connection.CreateCommand())
                {
                    _cmd.CommandType = CommandType.Text;
                    // Every SET target needs a matching Add below. The last parameter added,
                    // nf_entrada_id, is the one the WHERE clause uses to pick the row.
                    _cmd.CommandText = " UPDATE nf_entrada " +
                                       " SET   natureza_operacao_id = @natureza_operacao_id " +
                                       ",  data_emissao = @data_emissao " +
                                       ",  data_entrada = @data_entrada " +
                                       ",  fornecedor_id = @fornecedor_id " +
                                       ",  chavenfe	 = @chavenfe " +
                                       ",  numero_nota = @numero_nota " +
                                       ",  serie = @serie " +
                                       ",  subserie = @subserie " +
                                       ",  valor_produtos = @valor_produtos " +
                                       ",  valor_frete = @valor_frete " +
                                       ",  valor_ipi = @valor_ipi " +
                                       ",  valor_despesas = @valor_despesas " +
                                       ",  valor_seguro = @valor_seguro " +
                                       ",  valor_desconto = @valor_desconto " +
                                       ",  valor_icms = @valor_icms " +
                                       ",  valor_icms_st = @valor_icms_st " +
                                       ",  valor_iss = @valor_iss " +
                                       ",  valor_pis = @valor_pis " +
                                       ",  valor_cofins = @valor_cofins " +
                                       ",  valor_inss = @valor_inss " +
                                       ",  valor_bonificacao = @valor_bonificacao " +
                                       ",  valor_despesa_financeira = @valor_despesa_financeira " +
                                       ",  valor_diferenca = @valor_diferenca " +
                                       ",  valor_nf = @valor_nf " +
                                       ",  base_icms = @base_icms " +
                                       ",  base_icms_st = @base_icms_st " +
                                       ",  base_pis = @base_pis " +
                                       ",  base_cofins = @base_cofins " +
                                       ",  substituicao_tributacao_nao_incluso_nf = @substituicao_tributacao_nao_incluso_nf " +
                                       ",  frete_naoincluso_nf = @frete_naoincluso_nf " +
                                       ",  despesa_naoincluso_nf = @despesa_naoincluso_nf " +
                                       ",  seguro_naoincluso_nf = @seguro_naoincluso_nf " +
                                       ",  desconto_naoincluso_nf = @desconto_naoincluso_nf " +
                                       ",  ipi_naoincluso_baseicms = @ipi_naoincluso_baseicms " +
                                       ",  frete_naoincluso_baseicms = @frete_naoincluso_baseicms " +
                                       ",  despesa_naoincluso_baseicms = @despesa_naoincluso_baseicms " +
                                       ",  nf_importada = @nf_importada " +
                                       ",  observacao = @observacao " +
                                       ",  status_nf_entrada = @status_nf_entrada " +
                                       ",    modelo = @modelo " +
                                       ",  valor_frete_digitado = @valor_frete_digitado " +
                                       ",  valor_despesas_digitado = @valor_despesas_digitado " +
                                       ",    valor_icms_st_digitado = @valor_icms_st_digitado " +
                                       ",    valor_seguro_digitado = @valor_seguro_digitado " +
                                       ",  valor_frete_nao_incluso = @valor_frete_nao_incluso " +
                                       ",  valor_despesa_nao_incluso = @valor_despesa_nao_incluso " +
                                       ",    valor_seguro_nao_incluso = @valor_seguro_nao_incluso " +
                                       ",  valor_icms_st_nao_incluso = @valor_icms_st_nao_incluso " +
                                       ",    usuario_alteracao_id = @usuario_alteracao_id " +
                                       ",  data_ultima_alteracao = @data_ultima_alteracao " +
                                       ",  valor_desconto_digitado = @valor_desconto_digitado" +
                                       ",   valor_FCP = @valor_FCP" +
                                       ",   valor_FCP_ST = @valor_FCP_ST" +
                                       ",   base_FCP = @base_FCP" +
                                       ",   valor_icms_desonerado = @valor_icms_desonerado" +
                                       ",   descontar_icms_desonerado = @descontar_icms_desonerado" +
                                       ",   base_FCP_ST = @base_FCP_ST " +
                                       ",   cbs_ibs_total_base = @cbs_ibs_total_base " +
                                       ",   ibs_total_credito = @ibs_total_credito " +
                                       ",   ibs_total_valor = @ibs_total_valor " +
                                       ",   cbs_total_diferimento = @cbs_total_diferimento " +
                                       ",   ibs_total_diferimento_uf = @ibs_total_diferimento_uf " +
                                       ",   ibs_total_diferimento_mun = @ibs_total_diferimento_mun " +
                                       ",   cbs_total_dev_tributos = @cbs_total_dev_tributos " +
                                       ",   ibs_total_dev_tributos_uf = @ibs_total_dev_tributos_uf " +
                                       ",   ibs_total_dev_tributos_mun = @ibs_total_dev_tributos_mun " +
                                       ",   cbs_total_valor = @cbs_total_valor " +
                                       ",   cbs_total_credito = @cbs_total_credito " +
                                       ",   is_total_base = @is_total_base " +
                                       ",   is_total_valor = @is_total_valor " +
                                       ",   plano_conta_id = @plano_conta_id," +
                                       "  nao_atualiza_preco_custo = @nao_atualiza_preco_custo " +
                                       "  WHERE nf_entrada_id = @nf_entrada_id";

                    _cmd.Parameters.Add("@plano_conta_id", SqlDbType.Int).Value = model.plano_conta_id;
                    _cmd.Parameters.Add("@cbs_total_diferimento", SqlDbType.Decimal).Value = model.cbs_total_diferimento;
                    _cmd.Parameters.Add("@ibs_total_diferimento_uf", SqlDbType.Decimal).Value = model.ibs_total_diferimento_uf;
                    _cmd.Parameters.Add("@ibs_total_diferimento_mun", SqlDbType.Decimal).Value = model.ibs_total_diferimento_mun;
                    _cmd.Parameters.Add("@cbs_total_dev_tributos", SqlDbType.Decimal).Value = model.cbs_total_dev_tributos;
                    _cmd.Parameters.Add("@ibs_total_dev_tributos_uf", SqlDbType.Decimal).Value = model.ibs_total_dev_tributos_uf;
                    _cmd.Parameters.Add("@ibs_total_dev_tributos_mun", SqlDbType.Decimal).Value = model.ibs_total_dev_tributos_mun;
                    _cmd.Parameters.Add("@cbs_ibs_total_base", SqlDbType.Decimal).Value = model.cbs_ibs_total_base;
                    _cmd.Parameters.Add("@ibs_total_credito", SqlDbType.Decimal).Value = model.ibs_total_credito;
                    _cmd.Parameters.Add("@ibs_total_valor", SqlDbType.Decimal).Value = model.ibs_total_valor;
                    _cmd.Parameters.Add("@cbs_total_valor", SqlDbType.Decimal).Value = model.cbs_total_valor;
                    _cmd.Parameters.Add("@cbs_total_credito", SqlDbType.Decimal).Value = model.cbs_total_credito;
                    _cmd.Parameters.Add("@is_total_base", SqlDbType.Decimal).Value = model.is_total_base;
                    _cmd.Parameters.Add("@is_total_valor", SqlDbType.Decimal).Value = model.is_total_valor;
                    _cmd.Parameters.Add("@nao_atualiza_preco_custo", SqlDbType.NVarChar).Value = model.nao_atualiza_preco_custo;
                    _cmd.Parameters.Add("@descontar_icms_desonerado", SqlDbType.NVarChar).Value = model.descontar_icms_desonerado;
                    _cmd.Parameters.Add("@valor_icms_st_digitado", SqlDbType.Decimal).Value = model.valor_icms_st_digitado;
                    _cmd.Parameters.Add("@valor_icms_st_nao_incluso", SqlDbType.Decimal).Value = model.valor_icms_st_nao_incluso;
                    _cmd.Parameters.Add("@valor_frete_nao_incluso", SqlDbType.Decimal).Value = model.valor_frete_nao_incluso;
                    _cmd.Parameters.Add("@valor_despesa_nao_incluso", SqlDbType.Decimal).Value = model.valor_despesas_nao_incluso;
                    _cmd.Parameters.Add("@valor_seguro_nao_incluso", SqlDbType.Decimal).Value = model.valor_seguro_nao_incluso;
                    _cmd.Parameters.Add("@valor_icms_desonerado", SqlDbType.Decimal).Value = model.valor_icms_desonerado;
                    _cmd.Parameters.Add("@valor_FCP", SqlDbType.Decimal).Value = model.valor_FCP;
                    _cmd.Parameters.Add("@valor_FCP_ST", SqlDbType.Decimal).Value = model.valor_FCP_ST;
                    _cmd.Parameters.Add("@base_FCP", SqlDbType.Decimal).Value = model.base_FCP;
                    _cmd.Parameters.Add("@base_FCP_ST", SqlDbType.Decimal).Value = model.base_FCP_ST;
                    // The method does not stamp the alteration time or user itself; whatever the
                    // model holds is written as is.
                    _cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    _cmd.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    _cmd.Parameters.Add("@valor_frete_digitado", SqlDbType.Decimal).Value = model.valor_frete_digitado;
                    _cmd.Parameters.Add("@valor_despesas_digitado", SqlDbType.Decimal).Value = model.valor_despesas_digitado;
                    _cmd.Parameters.Add("@valor_seguro_digitado", SqlDbType.Decimal).Value = model.valor_seguro_digitado;
                    _cmd.Parameters.Add("@valor_desconto_digitado", SqlDbType.Decimal).Value = model.valor_desconto_digitado;
                    _cmd.Parameters.Add("@natureza_operacao_id", SqlDbType.NVarChar).Value = model.natureza_operacao_id;

                    if (model.data_emissao != null)
                    {
                        _cmd.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = model.data_emissao;
                    }
                    else
                    {
                        _cmd.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    if (model.data_entrada != null)
                    {
                        _cmd.Parameters.Add("@data_entrada", SqlDbType.DateTime).Value = model.data_entrada;
                    }
                    else
                    {
                        _cmd.Parameters.Add("@data_entrada", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    _cmd.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = model.fornecedor_id;
                    _cmd.Parameters.Add("@modelo", SqlDbType.NVarChar).Value = model.modelo;
                    _cmd.Parameters.Add("@chavenfe", SqlDbType.NVarChar).Value = model.chavenfe;
                    _cmd.Parameters.Add("@numero_nota", SqlDbType.Int).Value = model.numero_nota;
                    _cmd.Parameters.Add("@serie", SqlDbType.NVarChar).Value = model.serie;
                    _cmd.Parameters.Add("@subserie", SqlDbType.NVarChar).Value = model.subserie;
                    _cmd.Parameters.Add("@valor_produtos", SqlDbType.Decimal).Value = model.valor_produtos;
                    _cmd.Parameters.Add("@valor_frete", SqlDbType.Decimal).Value = model.valor_frete;
                    _cmd.Parameters.Add("@valor_ipi", SqlDbType.Decimal).Value = model.valor_ipi;
                    _cmd.Parameters.Add("@valor_despesas", SqlDbType.Decimal).Value = model.valor_despesas;
                    _cmd.Parameters.Add("@valor_seguro", SqlDbType.Decimal).Value = model.valor_seguro;
                    _cmd.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    _cmd.Parameters.Add("@valor_icms", SqlDbType.Decimal).Value = model.valor_icms;
                    _cmd.Parameters.Add("@valor_icms_st", SqlDbType.Decimal).Value = model.valor_icms_st;
                    _cmd.Parameters.Add("@valor_iss", SqlDbType.Decimal).Value = model.valor_iss;
                    _cmd.Parameters.Add("@valor_pis", SqlDbType.Decimal).Value = model.valor_pis;
                    _cmd.Parameters.Add("@valor_cofins", SqlDbType.Decimal).Value = model.valor_cofins;
                    _cmd.Parameters.Add("@valor_inss", SqlDbType.Decimal).Value = model.valor_inss;
                    _cmd.Parameters.Add("@valor_bonificacao", SqlDbType.Decimal).Value = model.valor_bonificacao;
                    _cmd.Parameters.Add("@valor_despesa_financeira", SqlDbType.Decimal).Value = model.valor_despesa_financeira;
                    _cmd.Parameters.Add("@valor_diferenca", SqlDbType.Decimal).Value = model.valor_diferenca;
                    _cmd.Parameters.Add("@valor_nf", SqlDbType.Decimal).Value = model.valor_nf;
                    _cmd.Parameters.Add("@base_icms", SqlDbType.Decimal).Value = model.base_icms;
                    _cmd.Parameters.Add("@base_icms_st", SqlDbType.Decimal).Value = model.base_icms_st;
                    _cmd.Parameters.Add("@base_pis", SqlDbType.Decimal).Value = model.base_pis;
                    _cmd.Parameters.Add("@base_cofins", SqlDbType.Decimal).Value = model.base_cofins;
                    _cmd.Parameters.Add("@substituicao_tributacao_nao_incluso_nf", SqlDbType.NVarChar).Value = model.substituicao_tributacao_nao_incluso_nf;
                    _cmd.Parameters.Add("@frete_naoincluso_nf", SqlDbType.NVarChar).Value = model.frete_naoincluso_nf;
                    _cmd.Parameters.Add("@despesa_naoincluso_nf", SqlDbType.NVarChar).Value = model.despesa_naoincluso_nf;
                    _cmd.Parameters.Add("@seguro_naoincluso_nf", SqlDbType.NVarChar).Value = model.seguro_naoincluso_nf;
                    _cmd.Parameters.Add("@desconto_naoincluso_nf", SqlDbType.NVarChar).Value = model.desconto_naoincluso_nf;
                    _cmd.Parameters.Add("@ipi_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.ipi_naoincluso_baseicms;
                    _cmd.Parameters.Add("@frete_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.frete_naoincluso_baseicms;
                    _cmd.Parameters.Add("@despesa_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.despesa_naoincluso_baseicms;
                    _cmd.Parameters.Add("@nf_importada", SqlDbType.NVarChar).Value = model.nf_importada;
                    _cmd.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    _cmd.Parameters.Add("@status_nf_entrada", SqlDbType.NVarChar).Value = model.status_nf_entrada;
                    // This is the row selector. Every other value in the statement only changes
                    // the row this id points to.
                    _cmd.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = model.nf_entrada_id;

                    // As in InserirRegistro, passing tran makes this update part of the caller's
                    // unit of work. It is needed whenever the caller has a transaction open on the
                    // connection.
                    if (tran != null)
                    {
                        _cmd.Transaction = tran;
                    }

                    //Executa
                    _cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion AtualizarRegistro

        #region  AtualizarParametrizacao

        /// <summary>
        /// Rewrites only the inclusion flags and nao_atualiza_preco_custo on one header, leaving
        /// totals and identification untouched. AtualizarParametrizacao_itens copies four of these
        /// flags onto the note's item rows. Passing the same tran to both makes the header change
        /// and the item change commit or roll back together.
        /// </summary>
        public void AtualizarParametrizacao(NfEntrada model, System.Data.SqlClient.SqlTransaction tran)
        {
            try
            {
                using (System.Data.SqlClient.SqlCommand _cmd = _connection.CreateCommand())
                {
                    _cmd.CommandType = CommandType.Text;
                    _cmd.CommandText = " UPDATE nf_entrada " +
                                       " SET   substituicao_tributacao_nao_incluso_nf = @substituicao_tributacao_nao_incluso_nf " +
                                       ",  frete_naoincluso_nf = @frete_naoincluso_nf " +
                                       ",  despesa_naoincluso_nf = @despesa_naoincluso_nf " +
                                       ",  seguro_naoincluso_nf = @seguro_naoincluso_nf " +
                                       ",  desconto_naoincluso_nf = @desconto_naoincluso_nf " +
                                       ",  ipi_naoincluso_baseicms = @ipi_naoincluso_baseicms " +
                                       ",  frete_naoincluso_baseicms = @frete_naoincluso_baseicms " +
                                       ",  despesa_naoincluso_baseicms = @despesa_naoincluso_baseicms," +
                                       "  nao_atualiza_preco_custo = @nao_atualiza_preco_custo" +
                                       "  WHERE nf_entrada_id = @nf_entrada_id";

                    _cmd.Parameters.Add("@nao_atualiza_preco_custo", SqlDbType.NVarChar).Value = model.nao_atualiza_preco_custo;
                    _cmd.Parameters.Add("@substituicao_tributacao_nao_incluso_nf", SqlDbType.NVarChar).Value = model.substituicao_tributacao_nao_incluso_nf;
                    _cmd.Parameters.Add("@frete_naoincluso_nf", SqlDbType.NVarChar).Value = model.frete_naoincluso_nf;
                    _cmd.Parameters.Add("@despesa_naoincluso_nf", SqlDbType.NVarChar).Value = model.despesa_naoincluso_nf;
                    _cmd.Parameters.Add("@seguro_naoincluso_nf", SqlDbType.NVarChar).Value = model.seguro_naoincluso_nf;
                    _cmd.Parameters.Add("@desconto_naoincluso_nf", SqlDbType.NVarChar).Value = model.desconto_naoincluso_nf;
                    _cmd.Parameters.Add("@ipi_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.ipi_naoincluso_baseicms;
                    _cmd.Parameters.Add("@frete_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.frete_naoincluso_baseicms;
                    _cmd.Parameters.Add("@despesa_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.despesa_naoincluso_baseicms;
                    // The header is chosen by model.nf_entrada_id. None of the flag values are
                    // validated here, so whatever text the model holds is stored.
                    _cmd.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = model.nf_entrada_id;

                    if (tran != null)
                    {
                        _cmd.Transaction = tran;
                    }

                    //Executa
                    _cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion  AtualizarParametrizacao

        #region  AtualizarParametrizacao_itens

        /// <summary>
        /// Copies the header's substituicao_tributacao, frete, despesa and seguro "_nao_incluso_nf"
        /// flags onto every item row of the note in one statement. desconto_naoincluso_nf and the
        /// three baseicms flags are header-only and are not propagated. A note with no items
        /// updates zero rows without error.
        /// </summary>
        public void AtualizarParametrizacao_itens(NfEntrada model, System.Data.SqlClient.SqlTransaction tran)
        {
            try
            {
                using (System.Data.SqlClient.SqlCommand _cmd = _connection.CreateCommand())
                {
                    _cmd.CommandType = CommandType.Text;
                    _cmd.CommandText = " UPDATE nf_entrada_itens " +
                                       " SET   substituicao_tributacao_nao_incluso_nf = @substituicao_tributacao_nao_incluso_nf " +
                                       ",  frete_naoincluso_nf = @frete_naoincluso_nf " +
                                       ",  despesa_naoincluso_nf = @despesa_naoincluso_nf " +
                                       ",  seguro_naoincluso_nf = @seguro_naoincluso_nf" +
                                       "  WHERE nf_entrada_id = @nf_entrada_id";

                    // Selects all item rows of the note at once: with ten items, all ten receive
                    // the same four flag values.
                    _cmd.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = model.nf_entrada_id;

                    _cmd.Parameters.Add("@substituicao_tributacao_nao_incluso_nf", SqlDbType.NVarChar).Value = model.substituicao_tributacao_nao_incluso_nf;
                    _cmd.Parameters.Add("@frete_naoincluso_nf", SqlDbType.NVarChar).Value = model.frete_naoincluso_nf;
                    _cmd.Parameters.Add("@despesa_naoincluso_nf", SqlDbType.NVarChar).Value = model.despesa_naoincluso_nf;
                    _cmd.Parameters.Add("@seguro_naoincluso_nf", SqlDbType.NVarChar).Value = model.seguro_naoincluso_nf;

                    if (tran != null)
                    {
                        _cmd.Transaction = tran;
                    }

                    //Executa
                    _cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion  AtualizarParametrizacao_itens

        #region  AtualizaCabecalho

        /// <summary>
        /// Updates only the identifying header fields (operation nature, both dates, supplier,
        /// number, series, subseries, model and plano_conta_id) together with the alteration user
        /// and time. Stored totals, taxes and flags stay as they were; AtualizarRegistro is the
        /// method that rewrites those as well.
        /// </summary>
        public void AtualizaCabecalho(NfEntrada model, System.Data.SqlClient.SqlTransaction tran)
        {
            try
            {
                using (System.Data.SqlClient.SqlCommand _cmd = _connection.CreateCommand())
                {
                    _cmd.CommandType = CommandType.Text;
                    _cmd.CommandText = " UPDATE nf_entrada " +
                                       " SET   natureza_operacao_id = @natureza_operacao_id " +
                                       ",  data_emissao = @data_emissao " +
                                       ",  data_entrada = @data_entrada " +
                                       ",  fornecedor_id = @fornecedor_id " +
                                       ",  numero_nota = @numero_nota " +
                                       ",  serie = @serie " +
                                       ",  subserie = @subserie " +
                                       ",  data_ultima_alteracao = @data_ultima_alteracao " +
                                       ",    modelo = @modelo " +
                                       ",    usuario_alteracao_id = @usuario_alteracao_id," +
                                       "  plano_conta_id = @plano_conta_id" +
                                       "  WHERE nf_entrada_id = @nf_entrada_id";

                    // As in AtualizarRegistro, the audit pair comes straight from the model. This
                    // method records the alteration only if the caller has already set it there.
                    _cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    _cmd.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    _cmd.Parameters.Add("@plano_conta_id", SqlDbType.Int).Value = model.plano_conta_id;
                    _cmd.Parameters.Add("@natureza_operacao_id", SqlDbType.NVarChar).Value = model.natureza_operacao_id;

                    if (model.data_emissao != null)
                    {
                        _cmd.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = model.data_emissao;
                    }
                    else
                    {
                        _cmd.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    if (model.data_entrada != null)
                    {
                        _cmd.Parameters.Add("@data_entrada", SqlDbType.DateTime).Value = model.data_entrada;
                    }
                    else
                    {
                        _cmd.Parameters.Add("@data_entrada", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    _cmd.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = model.fornecedor_id;
                    _cmd.Parameters.Add("@modelo", SqlDbType.NVarChar).Value = model.modelo;
                    _cmd.Parameters.Add("@numero_nota", SqlDbType.Int).Value = model.numero_nota;
                    _cmd.Parameters.Add("@serie", SqlDbType.NVarChar).Value = model.serie;
                    _cmd.Parameters.Add("@subserie", SqlDbType.NVarChar).Value = model.subserie;

                    _cmd.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = model.nf_entrada_id;

                    if (tran != null)
                    {
                        _cmd.Transaction = tran;
                    }

                    //Executa
                    _cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion  AtualizaCabecalho

        #region RetonraUltimoFornecedor

        /// <summary>
        /// Returns the supplier on the highest-numbered header that contains the product, across
        /// all companies and all statuses. The result is 0 when no item row references the product.
        /// A NULL fornecedor_id on the chosen header yields 1. "Highest-numbered" means the latest
        /// by identity, not by entry or emission date. The method takes no transaction.
        /// </summary>
        public int RetonraUltimoFornecedor(int IdProduto)
        {
            // The join can produce one row per matching item of the same note. Those rows all
            // share the note's supplier, so TOP 1 returns the same value whichever of them comes
            // first.
            string sSql = " select top 1 a.fornecedor_id from nf_entrada a INNER JOIN nf_entrada_itens b ON a.nf_entrada_id = b.nf_entrada_id " +
                          " WHERE b.produto_id = @produto_id order by a.nf_entrada_id desc ";

            int iRetorno = 0;
            try
            {
                using (System.Data.SqlClient.SqlCommand _cmd = _connection.CreateCommand())
                {
                    _cmd.CommandType = CommandType.Text;
                    _cmd.CommandText = sSql;

                    _cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;

                    using (System.Data.SqlClient.SqlDataReader _dr = _cmd.ExecuteReader())
                    {
                        if (_dr.HasRows)
                        {
                            _dr.Read();

                            // For example, if headers 900 (supplier 42) and 850 (supplier 7) both
                            // contain the product, the descending order puts 900 first and the
                            // result is 42.
                            iRetorno = !_dr.IsDBNull(0) ? _dr.GetInt32(0) : 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iRetorno;
        }

        #endregion RetonraUltimoFornecedor

        #region Metodo Dispose

        /// <summary>
        /// Releases nothing. The connection belongs to the caller, so a using block around this
        /// object leaves the connection open, and the caller must still close it.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion Metodo Dispose

        #region MetodoExcluir

        /// <summary>
        /// Deletes the header row by id, inside tran when one is given. It returns true when the
        /// affected-row count is above zero and false when no row had that id. Item rows are
        /// removed separately by ExcluirRegistroNotaServico. This class does not order the two
        /// calls, so the caller decides the order within its transaction.
        /// </summary>
        public bool ExcluirRegistro(NfEntrada model, System.Data.SqlClient.SqlTransaction tran)
        {
            bool deletado = false;
            try
            {
                using (System.Data.SqlClient.SqlCommand _cmd = _connection.CreateCommand())
                {
                    _cmd.CommandType = CommandType.Text;
                    _cmd.CommandText = @"DELETE FROM nf_entrada
                        WHERE nf_entrada_id=@Id";
                    _cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.nf_entrada_id;

                    if (tran != null)
                    {
                        _cmd.Transaction = tran;
                    }

                    //Executa
                    if (_cmd.ExecuteNonQuery() > 0)
                    {
                        deletado = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return deletado;
        }

        #endregion MetodoExcluir

        #region  ExcluirRegistroNotaServico

        /// <summary>
        /// Deletes every item row of the note and leaves the header in place. It returns false both
        /// when the note has no items and when the id is unknown, so false alone does not tell the
        /// two apart.
        /// </summary>
        public bool ExcluirRegistroNotaServico(NfEntrada model, System.Data.SqlClient.SqlTransaction tran)
        {
            bool deletado = false;
            try
            {
                using (System.Data.SqlClient.SqlCommand _cmd = _connection.CreateCommand())
                {
                    _cmd.CommandType = CommandType.Text;
                    _cmd.CommandText = @"DELETE FROM nf_entrada_itens
                        WHERE nf_entrada_id=@Id";
                    _cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.nf_entrada_id;

                    if (tran != null)
                    {
                        _cmd.Transaction = tran;
                    }

                    //Executa
                    if (_cmd.ExecuteNonQuery() > 0)
                    {
                        deletado = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return deletado;
        }

        #endregion  ExcluirRegistroNotaServico

        #region ApagaNotaDevolucao

        //Apaga registro ao estornar nota de saida de devolução
        public bool ApagaNotaDevolucao(int IdNfSaida, System.Data.SqlClient.SqlTransaction tran)
        {
            // Stays false when no inbound header carries the given outbound note id, and becomes
            // true when at least one was deleted.
            bool deletado = false;
            try
            {
                using (System.Data.SqlClient.SqlCommand _cmd = _connection.CreateCommand())
                {
                    _cmd.CommandType = CommandType.Text;
                    // Every header linked to that nf_saida_id is deleted, so more than one can go
                    // at once. Their item rows are not touched by this statement.
                    _cmd.CommandText = @"DELETE FROM nf_entrada
                        WHERE nf_saida_id=@nf_saida_id";

                    _cmd.Parameters.Add("@nf_saida_id", System.Data.SqlDbType.Int).Value = IdNfSaida;

                    if (tran != null)
                    {
                        _cmd.Transaction = tran;
                    }

                    //Executa
                    if (_cmd.ExecuteNonQuery() > 0)
                    {
                        deletado = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return deletado;
        }

        #endregion ApagaNotaDevolucao

        #region  LocalizarRegistro  ! Localiza todos os campos exceto itens

        /// <summary>
        /// Loads a full header, without items, by the id in Keys[0]. It returns null when nothing
        /// matches; otherwise it builds the model from the first row read. Any further Keys entries
        /// are ignored.
        /// </summary>
        public NfEntrada LocalizarRegistro(params object[] Keys)
        {
            NfEntrada nfEntrada = null;
            try
            {
                using (System.Data.SqlClient.SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE NE.nf_entrada_id=@Id";

                    // Keys[0] is an object; SqlClient converts it to int when the command
                    // executes. An empty Keys array throws IndexOutOfRangeException before any
                    // query runs, and a value that cannot become an int fails at execution.
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (System.Data.SqlClient.SqlDataReader reader = command.ExecuteReader())
                    {
                        // One Read takes the first row only. Because sSqlPadrao joins address and
                        // document rows, a supplier with several of either produces several rows
                        // for the same note, and the query does not fix which one comes first.
                        if (reader.HasRows)
                        {
                            nfEntrada = new NfEntrada();
                            reader.Read();
                            // From here on, each ordinal must match the column's position in
                            // sSqlPadrao. A typed getter such as GetInt32 throws if the database
                            // type differs. A getter without an IsDBNull test throws when that
                            // column is NULL.
                            nfEntrada.nf_entrada_id = reader.GetInt32(0);
                            nfEntrada.numero_nota = reader.GetInt32(1);
                            nfEntrada.serie = reader.GetString(2);
                            nfEntrada.data_entrada = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3);
                            nfEntrada.fornecedor_id = reader.GetInt32(4);
                            nfEntrada.Pessoa = reader.GetString(5);
                            nfEntrada.empresaid = reader.GetInt32(6);
                            nfEntrada.Empresa = reader.GetString(7);
                            nfEntrada.natureza_operacao_id = reader.GetInt32(8);
                            nfEntrada.data_emissao = reader.IsDBNull(9) ? (DateTime?)null : reader.GetDateTime(9);
                            nfEntrada.modelo = reader.GetString(10);
                            nfEntrada.chavenfe = reader.GetString(11);
                            // Ordinal 12 holds valor_desconto_digitado, which sits among the
                            // identification columns in the SELECT. The guarded amounts that
                            // follow map NULL to 0.
                            nfEntrada.valor_desconto_digitado = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0;
                            nfEntrada.cpfCnpj = reader.GetString(13);
                            nfEntrada.subserie = reader.GetString(14);
                            nfEntrada.valor_produtos = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0;
                            nfEntrada.valor_frete = !reader.IsDBNull(16) ? reader.GetDecimal(16) : 0;
                            nfEntrada.valor_ipi = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0;
                            nfEntrada.valor_despesas = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0;
                            nfEntrada.valor_seguro = !reader.IsDBNull(19) ? reader.GetDecimal(19) : 0;
                            nfEntrada.valor_desconto = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0;
                            nfEntrada.valor_icms = !reader.IsDBNull(21) ? reader.GetDecimal(21) : 0;
                            nfEntrada.valor_icms_st = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0;
                            nfEntrada.valor_iss = !reader.IsDBNull(23) ? reader.GetDecimal(23) : 0;
                            nfEntrada.valor_pis = !reader.IsDBNull(24) ? reader.GetDecimal(24) : 0;
                            nfEntrada.valor_cofins = !reader.IsDBNull(25) ? reader.GetDecimal(25) : 0;
                            nfEntrada.valor_inss = !reader.IsDBNull(26) ? reader.GetDecimal(26) : 0;
                            nfEntrada.valor_bonificacao = !reader.IsDBNull(27) ? reader.GetDecimal(27) : 0;
                            nfEntrada.valor_despesa_financeira = !reader.IsDBNull(28) ? reader.GetDecimal(28) : 0;
                            nfEntrada.valor_diferenca = !reader.IsDBNull(29) ? reader.GetDecimal(29) : 0;
                            nfEntrada.valor_nf = !reader.IsDBNull(30) ? reader.GetDecimal(30) : 0;
                            nfEntrada.base_icms = !reader.IsDBNull(31) ? reader.GetDecimal(31) : 0;
                            nfEntrada.base_icms_st = !reader.IsDBNull(32) ? reader.GetDecimal(32) : 0;
                            nfEntrada.base_pis = !reader.IsDBNull(33) ? reader.GetDecimal(33) : 0;
                            nfEntrada.base_cofins = !reader.IsDBNull(34) ? reader.GetDecimal(34) : 0;
                            // A NULL here yields null, not an empty string or a default letter.
                            nfEntrada.substituicao_tributacao_nao_incluso_nf = (!reader.IsDBNull(35)) ? reader.GetString(35) : null;
                            nfEntrada.frete_naoincluso_nf = reader.GetString(36);
                            nfEntrada.despesa_naoincluso_nf = reader.GetString(37);
                            nfEntrada.seguro_naoincluso_nf = reader.GetString(38);
                            nfEntrada.desconto_naoincluso_nf = reader.GetString(39);
                            nfEntrada.ipi_naoincluso_baseicms = reader.GetString(40);
                            nfEntrada.frete_naoincluso_baseicms = reader.GetString(41);
                            nfEntrada.despesa_naoincluso_baseicms = reader.GetString(42);

                            // The ordinal jumps from 42 to 47 because positions 43 to 46 hold
                            // ratear_despesa, ratear_frete, ratear_desconto and ratear_seguro in
                            // the SELECT.
                            nfEntrada.nf_importada = reader.GetString(47);
                            nfEntrada.observacao = reader.GetString(48);
                            nfEntrada.status_nf_entrada = reader.GetString(49);
                            // The cadastro and alteration dates stay null when unset. The matching
                            // user ids fall back to 0.
                            nfEntrada.data_cadastro = reader.IsDBNull(50) ? (DateTime?)null : reader.GetDateTime(50);
                            nfEntrada.usuario_cadastro_id = !reader.IsDBNull(51) ? reader.GetInt32(51) : 0;
                            nfEntrada.data_ultima_alteracao = reader.IsDBNull(52) ? (DateTime?)null : reader.GetDateTime(52);
                            nfEntrada.usuario_alteracao_id = !reader.IsDBNull(53) ? reader.GetInt32(53) : 0;
                            // Estado is the state of the supplier's city, reached through
                            // pessoa_endereco and cidade. It is not a column of the note itself.
                            nfEntrada.Estado = reader.GetString(54);
                            // Ordinal 56 follows C.estado at 54 and naocalcularbasecalculo at 55
                            // in the SELECT.
                            nfEntrada.valor_frete_digitado = !reader.IsDBNull(56) ? reader.GetDecimal(56) : 0;
                            nfEntrada.valor_despesas_digitado = !reader.IsDBNull(57) ? reader.GetDecimal(57) : 0;
                            nfEntrada.valor_seguro_digitado = !reader.IsDBNull(58) ? reader.GetDecimal(58) : 0;
                            // A value of 0 means the inbound note is not tied to an outbound note.
                            // ApagaNotaDevolucao deletes headers by this same link.
                            nfEntrada.nf_saida_id = !reader.IsDBNull(59) ? reader.GetInt32(59) : 0;
                            nfEntrada.base_FCP = !reader.IsDBNull(60) ? reader.GetDecimal(60) : 0;
                            nfEntrada.base_FCP_ST = !reader.IsDBNull(61) ? reader.GetDecimal(61) : 0;
                            nfEntrada.valor_FCP = !reader.IsDBNull(62) ? reader.GetDecimal(62) : 0;
                            nfEntrada.valor_FCP_ST = !reader.IsDBNull(63) ? reader.GetDecimal(63) : 0;
                            nfEntrada.valor_icms_desonerado = !reader.IsDBNull(64) ? reader.GetDecimal(64) : 0;
                            nfEntrada.valor_frete_nao_incluso = !reader.IsDBNull(65) ? reader.GetDecimal(65) : 0;
                            nfEntrada.valor_seguro_nao_incluso = !reader.IsDBNull(66) ? reader.GetDecimal(66) : 0;
                            nfEntrada.valor_despesas_nao_incluso = !reader.IsDBNull(67) ? reader.GetDecimal(67) : 0;
                            nfEntrada.valor_icms_st_nao_incluso = !reader.IsDBNull(68) ? reader.GetDecimal(68) : 0;
                            nfEntrada.valor_icms_st_digitado = !reader.IsDBNull(69) ? reader.GetDecimal(69) : 0;
                            // Text defaults replace NULL here: "N" for the two flags and "1" for
                            // tipo_emitente. A header read through this method therefore never
                            // holds null in these three fields.
                            nfEntrada.descontar_icms_desonerado = !reader.IsDBNull(70) ? reader.GetString(70) : "N";
                            nfEntrada.tipo_emitente = !reader.IsDBNull(71) ? reader.GetString(71) : "1";
                            nfEntrada.nao_atualiza_preco_custo = !reader.IsDBNull(72) ? reader.GetString(72) : "N";
                            nfEntrada.cbs_ibs_total_base = !reader.IsDBNull(73) ? reader.GetDecimal(73) : 0;
                            nfEntrada.ibs_total_valor = !reader.IsDBNull(74) ? reader.GetDecimal(74) : 0;
                            nfEntrada.ibs_total_credito = !reader.IsDBNull(75) ? reader.GetDecimal(75) : 0;
                            nfEntrada.cbs_total_valor = !reader.IsDBNull(76) ? reader.GetDecimal(76) : 0;
                            nfEntrada.cbs_total_credito = !reader.IsDBNull(77) ? reader.GetDecimal(77) : 0;
                            nfEntrada.is_total_base = !reader.IsDBNull(78) ? reader.GetDecimal(78) : 0;
                            nfEntrada.is_total_valor = !reader.IsDBNull(79) ? reader.GetDecimal(79) : 0;
                            nfEntrada.cbs_total_diferimento = !reader.IsDBNull(80) ? reader.GetDecimal(80) : 0;
                            nfEntrada.ibs_total_diferimento_uf = !reader.IsDBNull(81) ? reader.GetDecimal(81) : 0;
                            nfEntrada.ibs_total_diferimento_mun = !reader.IsDBNull(82) ? reader.GetDecimal(82) : 0;
                            nfEntrada.cbs_total_dev_tributos = !reader.IsDBNull(83) ? reader.GetDecimal(83) : 0;
                            nfEntrada.ibs_total_dev_tributos_uf = !reader.IsDBNull(84) ? reader.GetDecimal(84) : 0;
                            nfEntrada.ibs_total_dev_tributos_mun = !reader.IsDBNull(85) ? reader.GetDecimal(85) : 0;
                            // plano_conta_id is the last column, at 86. Columns added to
                            // sSqlPadrao should go after it and be read from 87 onward, so no
                            // earlier ordinal moves.
                            nfEntrada.plano_conta_id = !reader.IsDBNull(86) ? reader.GetInt32(86) : 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return nfEntrada;
        }

        #endregion  LocalizarRegistro  ! Localiza todos os campos exceto itens

        #region LocalizarRegistroChave

        /// <summary>
        /// Finds a header by access key within a company: Keys[0] is the key and Keys[1] the
        /// company id. Only nf_entrada_id is filled; the result is null when nothing matches.
        /// Because it reuses sSqlPadrao, the INNER joins still apply, so a note whose supplier
        /// lacks an address, city or document row is reported as not found even when the key
        /// exists. LocalizarNotaChave looks up the same pair with no joins.
        /// </summary>
        public NfEntrada LocalizarRegistroChave(params object[] Keys)
        {
            NfEntrada nfEntrada = null;
            try
            {
                using (System.Data.SqlClient.SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE NE.chavenfe=@chavenfe AND NE.empresaid=@empresa_id";

                    command.Parameters.Add("@chavenfe", SqlDbType.NVarChar).Value = Keys[0];
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = Keys[1];
                    using (System.Data.SqlClient.SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            nfEntrada = new NfEntrada();
                            reader.Read();
                            nfEntrada.nf_entrada_id = reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return nfEntrada;
        }

        #endregion LocalizarRegistroChave

        #region LocalizarPessoa

        /// <summary>
        /// Loads a person's name, state, numeric state id, tax document and IE into a new
        /// NfEntrada, or returns null when no row matches. TipoPessoa is appended after "AND" as
        /// raw SQL, so it must be a complete boolean condition over the aliases P, PE, C, E or PD.
        /// An empty string leaves a dangling AND, and the server rejects the statement.
        /// </summary>
        public NfEntrada LocalizarPessoa(int CodPessoa, string TipoPessoa)
        {
            NfEntrada nfEntrada = null;
            // The chain person → address → city → state → document is all INNER joins, so a person
            // missing any of those rows yields null. The state is matched by comparing the state
            // table's sigla_estado with the city's estado text.
            string cSql = @"   SELECT P.nome_pessoa , C.estado ,  E.estado_id , PD.cpfcnpj , PD.ie FROM pessoa P (NOLOCK)   " +
                          " INNER JOIN pessoa_endereco PE  (NOLOCk) ON (PE.pessoa_id = P.pessoa_id)   " +
                          " INNER JOIN cidade C (NOLOCk) ON (C.cod_cidade = PE.codibge)  " +
                          " INNER JOIN estado E (NOLOCk) ON (E.sigla_estado = C.estado)   " +
                          " INNER JOIN pessoa_documento PD (NOLOCk) ON (PD.pessoa_id = PE.pessoa_id)" +
                          " WHERE P.pessoa_id=@Id AND " + TipoPessoa;
            try
            {
                using (System.Data.SqlClient.SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = cSql;
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = CodPessoa;
                    using (System.Data.SqlClient.SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            nfEntrada = new NfEntrada();
                            reader.Read();
                            nfEntrada.Pessoa = reader.GetString(0);
                            nfEntrada.Estado = reader.GetString(1);
                            // The numeric state id is stored as text; for example, estado_id 35
                            // becomes "35".
                            nfEntrada.CodigoUf = reader.GetInt32(2).ToString();
                            // cpfcnpj and ie map NULL to an empty string, so callers can test them
                            // with string methods directly.
                            nfEntrada.cpfCnpj = !reader.IsDBNull(3) ? reader.GetString(3) : "";
                            nfEntrada.IE = !reader.IsDBNull(4) ? reader.GetString(4) : "";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return nfEntrada;
        }

        #endregion

        #region LocalizarNota

        /// <summary>
        /// Looks up an existing header by six parts: company, supplier, model, series, subseries
        /// and number. It returns a model with only nf_entrada_id set, or null when nothing
        /// matches. If several headers share all six parts, the first row read wins.
        /// </summary>
        public NfEntrada LocalizarNota(int empresa_id, int CodFornecedor, string Modelo, string Serie, string SubSerie, string NumNota)
        {
            NfEntrada nfEntrada = null;
            // Every part must match exactly. The string parts compare as text under the column's
            // collation, so series "1" and "001" count as different notes.
            string cSql = @" SELECT nf_entrada_id FROM nf_entrada      WHERE fornecedor_id = @fornecedor_id      AND empresaid = @empresaid       " +
                          " AND modelo = @modelo                      AND serie =  @serie                       AND subserie =   @subserie" +
                          " AND numero_nota =  @numero_nota    ";
            try
            {
                using (System.Data.SqlClient.SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = cSql;
                    command.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = CodFornecedor;
                    command.Parameters.Add("@empresaid", SqlDbType.Int).Value = empresa_id;
                    command.Parameters.Add("@modelo", SqlDbType.NVarChar).Value = Modelo;
                    command.Parameters.Add("@serie", SqlDbType.NVarChar).Value = Serie;
                    command.Parameters.Add("@subserie", SqlDbType.NVarChar).Value = SubSerie;
                    // NumNota goes out as text, while InserirRegistro binds numero_nota as Int.
                    // SQL Server converts the text to the column's numeric type for the
                    // comparison, so "123" matches 123, and a string that is not a number makes
                    // the query fail.
                    command.Parameters.Add("@numero_nota", SqlDbType.NVarChar).Value = NumNota;

                    using (System.Data.SqlClient.SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            nfEntrada = new NfEntrada();
                            reader.Read();
                            nfEntrada.nf_entrada_id = reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return nfEntrada;
        }

        #endregion

        #region LocalizarNotaChave

        /// <summary>
        /// Returns the id and valor_nf of the header with this access key in the given company, or
        /// null. Unlike LocalizarRegistroChave, it has no joins and no status test, so any header
        /// with the key is found.
        /// </summary>
        public NfEntrada LocalizarNotaChave(string ChaveNfe, int idEmpresa)
        {
            NfEntrada nfEntrada = null;
            string cSql = @" SELECT nf_entrada_id, valor_nf FROM nf_entrada      WHERE chavenfe = @chavenfe  and empresaid = @idEmpresa  ";
            try
            {
                using (System.Data.SqlClient.SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = cSql;
                    command.Parameters.Add("@chavenfe", SqlDbType.NVarChar).Value = ChaveNfe;
                    command.Parameters.Add("@idEmpresa", SqlDbType.Int).Value = idEmpresa;

                    using (System.Data.SqlClient.SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            nfEntrada = new NfEntrada();
                            reader.Read();
                            nfEntrada.nf_entrada_id = reader.GetInt32(0);
                            nfEntrada.valor_nf = reader.GetDecimal(1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return nfEntrada;
        }

        #endregion

        #region getDataTable

        /// <summary>
        /// Runs whatever SQL text it receives and buffers the complete result into a new DataTable
        /// before returning, so no reader stays open afterwards. SqlDataAdapter.Fill opens the
        /// connection if it is closed and closes it again afterwards; an already open connection is
        /// left open.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (System.Data.SqlClient.SqlCommand _cmd = _connection.CreateCommand())
            {
                _cmd.CommandType = CommandType.Text;
                _cmd.CommandText = sqlConsulta;
                try
                {
                    System.Data.SqlClient.SqlDataAdapter d = new System.Data.SqlClient.SqlDataAdapter(_cmd);
                    System.Data.DataTable data = new System.Data.DataTable();
                    d.Fill(data);
                    return data;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        #endregion getDataTable

        #region AtualizaMarcacaoPreco

        /// <summary>
        /// Only model.nf_entrada_id is used from the item. The header's remarcou_preco is set to
        /// 'S', and repeating the call for each item of the same note leaves the same result.
        /// </summary>
        public void AtualizaMarcacaoPreco(NfEntradaItens model, SqlTransaction Tran)
        {
            try
            {
                using (System.Data.SqlClient.SqlCommand _cmd = _connection.CreateCommand())
                {
                    _cmd.CommandType = CommandType.Text;
                    _cmd.CommandText = " UPDATE nf_entrada " +
                                       " SET  remarcou_preco =  'S' " +
                                       "   WHERE nf_entrada_id = @nf_entrada_id";

                    _cmd.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = model.nf_entrada_id;
                    if (Tran != null)
                    {
                        _cmd.Transaction = Tran;
                    }

                    //Executa
                    _cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion  AtualizaMarcacaoPreco

        #region ListarNotasId

        /// <summary>
        /// A lazy iterator: nothing runs until the caller enumerates, so a bad cWHERE surfaces as
        /// an exception inside the caller's foreach, not at this call. While enumeration runs, the
        /// open reader keeps the connection busy. The command and reader are disposed when the
        /// foreach finishes or is left early, through the iterator's Dispose.
        /// </summary>
        public IEnumerable<NfEntrada> ListarNotasId(string cWHERE)
        {
            string sql = "SELECT nf_entrada_id from nf_entrada (nolock) ";

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // An empty cWHERE lists every header in no guaranteed order. Any other value gets
                // an ORDER BY appended, including null, which concatenates as nothing. So null
                // lists every header ordered by entry date.
                if (cWHERE == "")
                {
                    command.CommandText = sql;
                }
                else
                {
                    // cWHERE is pasted after "(nolock) " as raw SQL. It must start with WHERE or
                    // another clause valid at that point, and it must not carry its own ORDER BY.
                    command.CommandText = sql + cWHERE + " order by data_entrada";
                }

                // Each row becomes one NfEntrada holding only its id, with NULL mapped to 0.
                // Column 0 must be an int, or GetInt32 throws during enumeration.
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        yield return new NfEntrada
                        {
                            nf_entrada_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0
                        };
            }
        }

        #endregion

        #region NotasNaoConsilidadas

        /// <summary>
        /// Runs the caller's complete query and reads only column 0, which must be an int id. No
        /// timeout is set, so SqlCommand's default of 30 seconds applies.
        /// </summary>
        public IEnumerable<NfEntrada> NotasNaoConsilidadas(string cSQL)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = cSQL;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfEntrada
                        {
                            nf_entrada_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0
                        };
            }
        }

        #endregion NotasNaoConsilidadas

        #region ListagemDocumentoEntrada

        /// <summary>
        /// Maps twelve caller-supplied columns by position into NfEntrada: entry date, number,
        /// person name, invoice total, ICMS base and value, nature name, document type name, IPI,
        /// freight, ICMS ST and expenses. Each column must have the type its getter expects. For
        /// example, a SUM over an int column returns int, and GetDecimal then throws
        /// InvalidCastException during enumeration.
        /// </summary>
        public IEnumerable<NfEntrada> RelVendasNotasFiscais(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfEntrada
                        {
                            data_entrada = reader.IsDBNull(0) ? (DateTime?)null : reader.GetDateTime(0),
                            numero_nota = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,
                            Pessoa = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            valor_nf = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            base_icms = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            valor_icms = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            nome_natureza = !reader.IsDBNull(6) ? reader.GetString(6) : "",
                            nome_tipo_documento_fiscal = !reader.IsDBNull(7) ? reader.GetString(7) : "",
                            valor_ipi = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,
                            valor_frete = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0,
                            valor_icms_st = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0,
                            valor_despesas = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0
                        };
            }
        }

        #endregion ListagemDocumentoEntrada

        #region RelCompraFormaPagamento

        /// <summary>
        /// Two columns: column 0 goes into nome_forma_pagamento as text and column 1 into valor_nf
        /// as a decimal. NULL becomes "" or 0.
        /// </summary>
        public IEnumerable<NfEntrada> RelCompraFormaPagamento(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfEntrada
                        {
                            nome_forma_pagamento = !reader.IsDBNull(0) ? reader.GetString(0) : "",

                            valor_nf = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0
                        };
            }
        }

        #endregion RelCompraFormaPagamento

        #region RelCompraForncedor

        /// <summary>
        /// Same shape as RelCompraFormaPagamento: column 0 text lands in nome_forma_pagamento and
        /// column 1 in valor_nf, whatever the caller's query groups by.
        /// </summary>
        public IEnumerable<NfEntrada> RelCompraForncedor(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfEntrada
                        {
                            nome_forma_pagamento = !reader.IsDBNull(0) ? reader.GetString(0) : "",

                            valor_nf = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0
                        };
            }
        }

        #endregion RelCompraForncedor

        #region RelCompraFormaPagamentoData

        /// <summary>
        /// Three columns: an entry date (NULL stays null), a text label in nome_forma_pagamento and
        /// an amount in valor_nf.
        /// </summary>
        public IEnumerable<NfEntrada> RelCompraFormaPagamentoData(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfEntrada
                        {
                            data_entrada = reader.IsDBNull(0) ? (DateTime?)null : reader.GetDateTime(0),

                            nome_forma_pagamento = !reader.IsDBNull(1) ? reader.GetString(1) : "",

                            valor_nf = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0
                        };
            }
        }

        #endregion RelCompraFormaPagamentoData

        #region RelComprasProdutosAnalitico

        /// <summary>
        /// Maps 35 columns, ordinals 0 to 34, into NfEntradaItens, from nf_entrada_id and
        /// data_entrada through cfop and produto_id. marcacao_preco falls back to "N" and every
        /// other text field to "". Itens_Espelho_analitico reads the same sequence from
        /// ean_principal to cfop, shifted down by two ordinals and without the two leading columns
        /// and the trailing produto_id.
        /// </summary>
        public IEnumerable<NfEntradaItens> RelComprasProdutosAnalitico(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfEntradaItens
                        {
                            nf_entrada_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,

                            data_entrada = reader.IsDBNull(1) ? (DateTime?)null : reader.GetDateTime(1),

                            ean_principal = !reader.IsDBNull(2) ? reader.GetString(2) : "",

                            nome_produto = !reader.IsDBNull(3) ? reader.GetString(3) : "",

                            sigla = !reader.IsDBNull(4) ? reader.GetString(4) : "",

                            quantidade = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,

                            quantidade_embalagem = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,

                            preco_custo_fornecedor = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,

                            preco_venda_atual = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,

                            preco_venda_sugerido = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0,

                            valor_total = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0,

                            preco_custo_liquido = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0,

                            preco_custo_final = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0,

                            preco_custo_descontado = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0,

                            margem_padrao = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0,

                            margem_lucro = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0,

                            markup = !reader.IsDBNull(16) ? reader.GetDecimal(16) : 0,

                            percentual_frete = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0,

                            percentual_ipi = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0,

                            percentual_mva = !reader.IsDBNull(19) ? reader.GetDecimal(19) : 0,

                            percentual_despesas = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0,

                            percentual_desconto = !reader.IsDBNull(21) ? reader.GetDecimal(21) : 0,

                            aliquota_icms_credito = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0,

                            marcacao_preco = !reader.IsDBNull(23) ? reader.GetString(23) : "N",

                            cst = !reader.IsDBNull(24) ? reader.GetString(24) : "",

                            despesa_operacional = !reader.IsDBNull(25) ? reader.GetDecimal(25) : 0,

                            imposto_federal = !reader.IsDBNull(26) ? reader.GetDecimal(26) : 0,

                            valor_frete = !reader.IsDBNull(27) ? reader.GetDecimal(27) : 0,

                            valor_ipi = !reader.IsDBNull(28) ? reader.GetDecimal(28) : 0,

                            valor_despesas = !reader.IsDBNull(29) ? reader.GetDecimal(29) : 0,

                            valor_desconto = !reader.IsDBNull(30) ? reader.GetDecimal(30) : 0,

                            valor_icms_st = !reader.IsDBNull(31) ? reader.GetDecimal(31) : 0,

                            aliquota_icms_debito = !reader.IsDBNull(32) ? reader.GetDecimal(32) : 0,

                            cfop = !reader.IsDBNull(33) ? reader.GetString(33) : "",

                            produto_id = !reader.IsDBNull(34) ? reader.GetInt32(34) : 0
                        };
            }
        }

        #endregion RelComprasProdutosAnalitico

        #region RelComprasProdutosEstornoICMS

        /// <summary>
        /// Nine columns per item: entry date, number, series, EAN, product name, ICMS credit rate,
        /// reversed rate, reversed value and ICMS debit rate.
        /// </summary>
        public IEnumerable<NfEntradaItens> RelComprasProdutosEstornoICMS(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfEntradaItens
                        {
                            data_entrada = reader.IsDBNull(0) ? (DateTime?)null : reader.GetDateTime(0),

                            numero_nota = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,

                            serie = !reader.IsDBNull(2) ? reader.GetString(2) : "",

                            ean_principal = !reader.IsDBNull(3) ? reader.GetString(3) : "",

                            nome_produto = !reader.IsDBNull(4) ? reader.GetString(4) : "",

                            aliquota_icms_credito = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,

                            aliquota_icms_estornado = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,

                            valor_icms_estornado = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,

                            aliquota_icms_debito = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0
                        };
            }
        }

        #endregion RelComprasProdutosEstornoICMS

        #region RelComprasProdutosSintetico

        /// <summary>
        /// Six columns into RelVendasProduto: product id, name, quantity, average value, supplier
        /// cost and total. RelComprasVendasPerdasProdutos and
        /// RelComprasProdutosSinteticoQbFornecedor read these same six first and add their extras
        /// from ordinal 6.
        /// </summary>
        public IEnumerable<RelVendasProduto> RelComprasProdutosSintetico(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new RelVendasProduto
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,

                            nome_produto = !reader.IsDBNull(1) ? reader.GetString(1) : "",

                            quantidade = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,

                            valor_media = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                            custo_fornecedor = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,

                            total = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0
                        };
            }
        }

        #endregion RelComprasProdutosSintetico

        #region RelComprasVendasPerdasProdutos

        /// <summary>
        /// Extends the six-column synthetic layout with sold quantity at 6 and loss quantity at 7.
        /// Both must be decimals.
        /// </summary>
        public IEnumerable<RelVendasProduto> RelComprasVendasPerdasProdutos(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new RelVendasProduto
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,

                            nome_produto = !reader.IsDBNull(1) ? reader.GetString(1) : "",

                            quantidade = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,

                            valor_media = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                            custo_fornecedor = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,

                            total = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,

                            quantidade_venda = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,

                            quantidade_perda = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0
                        };
            }
        }

        #endregion RelComprasVendasPerdasProdutos

        #region RelComprasProdutosSinteticoQbFornecedor

        /// <summary>
        /// Extends the six-column synthetic layout with the supplier name at ordinal 6, so the
        /// caller's query groups per product and supplier.
        /// </summary>
        public IEnumerable<RelVendasProduto> RelComprasProdutosSinteticoQbFornecedor(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new RelVendasProduto
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,

                            nome_produto = !reader.IsDBNull(1) ? reader.GetString(1) : "",

                            quantidade = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,

                            valor_media = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                            custo_fornecedor = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,

                            total = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,

                            nomeFornecedor = !reader.IsDBNull(6) ? reader.GetString(6) : ""
                        };
            }
        }

        #endregion RelComprasProdutosSinteticoQbFornecedor

        #region  RelComprasCst

        /// <summary>
        /// Seven columns: cst, total, ICMS base and value, COFINS base and value, and PIS value.
        /// There is no PIS base in this layout.
        /// </summary>
        public IEnumerable<NfEntrada> RelComprasCst(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfEntrada
                        {
                            cst = !reader.IsDBNull(0) ? reader.GetString(0) : "",

                            valor_nf = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0,

                            base_icms = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,

                            valor_icms = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                            base_cofins = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,

                            valor_cofins = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,

                            valor_pis = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0
                        };
            }
        }

        #endregion RelComprasCst

        #region  RelComprasCstCfop

        /// <summary>
        /// Like RelComprasCst, but cfop and a decimal aliquota come after cst. The amount columns
        /// therefore start at ordinal 3.
        /// </summary>
        public IEnumerable<NfEntrada> RelComprasCstCfopAliquota(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfEntrada
                        {
                            cst = !reader.IsDBNull(0) ? reader.GetString(0) : "",

                            cfop = !reader.IsDBNull(1) ? reader.GetString(1) : "",

                            aliquota = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,

                            valor_nf = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                            base_icms = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,

                            valor_icms = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,

                            base_cofins = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,

                            valor_cofins = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,

                            valor_pis = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0
                        };
            }
        }

        #endregion RelComprasCstCfop

        #region  RelComprasCfop

        /// <summary>
        /// Same seven-column amounts as RelComprasCst, with cfop in the text column at ordinal 0 in
        /// place of cst.
        /// </summary>
        public IEnumerable<NfEntrada> RelComprasCfop(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfEntrada
                        {
                            cfop = !reader.IsDBNull(0) ? reader.GetString(0) : "",

                            valor_nf = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0,

                            base_icms = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,

                            valor_icms = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                            base_cofins = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,

                            valor_cofins = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,

                            valor_pis = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0
                        };
            }
        }

        #endregion RelComprasCfop

        #region RelComprasProdutoAgrupamentoSemFilro

        /// <summary>
        /// Seven columns: product name, group id (int), group name, total, cost, percentage and
        /// quantity.
        /// </summary>
        public IEnumerable<RelVendasProduto> RelComprasProdutoAgrupamentoSemFilro(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new RelVendasProduto
                        {
                            nome_produto = !reader.IsDBNull(0) ? reader.GetString(0) : "",

                            grupo_id = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,

                            nome_grupo = !reader.IsDBNull(2) ? reader.GetString(2) : "",

                            total = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                            valor_custo = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,

                            percentual = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,

                            quantidade = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0
                        };
            }
        }

        #endregion RelComprasProdutoAgrupamentoSemFilro

        #region RelVendasProdutoAgrupamentoGrupo

        /// <summary>
        /// Six columns: column 1 text goes into nome_subgrupo, followed by total, cost, percentage
        /// and quantity.
        /// </summary>
        public IEnumerable<RelVendasProduto> RelVendasProdutoAgrupamentoGrupo(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new RelVendasProduto
                        {
                            nome_produto = !reader.IsDBNull(0) ? reader.GetString(0) : "",

                            nome_subgrupo = !reader.IsDBNull(1) ? reader.GetString(1) : "",

                            total = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,

                            valor_custo = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                            percentual = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,

                            quantidade = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0
                        };
            }
        }

        #endregion RelVendasProdutoAgrupamentoGrupo

        #region  RelVendasProdutoAgrupamentoSubGrupo

        /// <summary>
        /// Same six-column layout as RelVendasProdutoAgrupamentoGrupo, except column 1 goes into
        /// nome_categoria.
        /// </summary>
        public IEnumerable<RelVendasProduto> RelVendasProdutoAgrupamentoSubGrupo(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new RelVendasProduto
                        {
                            nome_produto = !reader.IsDBNull(0) ? reader.GetString(0) : "",

                            nome_categoria = !reader.IsDBNull(1) ? reader.GetString(1) : "",

                            total = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,

                            valor_custo = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                            percentual = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,

                            quantidade = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0
                        };
            }
        }

        #endregion  RelVendasProdutoAgrupamentoSubGrupo

        #region CompraPisCofins

        /// <summary>
        /// Nine columns: PIS/COFINS type name and CST, then base, rate and value for PIS and again
        /// for COFINS, and finally the item total.
        /// </summary>
        public IEnumerable<NfEntradaItens> CompraPisCofins(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfEntradaItens
                        {
                            nome_tipo_pis_cofins = !reader.IsDBNull(0) ? reader.GetString(0) : "",

                            cst_pis_cofins = !reader.IsDBNull(1) ? reader.GetString(1) : "",

                            base_pis = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,

                            aliquota_pis = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                            valor_pis = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,

                            base_cofins = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,

                            aliquota_cofins = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,

                            valor_cofins = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,

                            valor_total = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0
                        };
            }
        }

        #endregion CompraPisCofins

        #region RelaRemarcacao

        /// <summary>
        /// Five columns: note number, EAN, product name, suggested sale price and section name.
        /// </summary>
        public IEnumerable<NfEntradaItens> RelaRemarcacao(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfEntradaItens
                        {
                            numero_nota = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,

                            ean_principal = !reader.IsDBNull(1) ? reader.GetString(1) : "",

                            nome_produto = !reader.IsDBNull(2) ? reader.GetString(2) : "",

                            preco_venda_sugerido = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                            nome_secao = !reader.IsDBNull(4) ? reader.GetString(4) : ""
                        };
            }
        }

        #endregion RelaRemarcacao

        #region Cabecalho

        /// <summary>
        /// Fourteen header columns: number, person name, ICMS and ICMS ST bases and values,
        /// freight, expenses, products, total, discount, IPI, and the emission and entry dates
        /// (NULL dates stay null).
        /// </summary>
        public IEnumerable<NfEntrada> Cabecalho(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfEntrada
                        {
                            numero_nota = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,

                            Pessoa = !reader.IsDBNull(1) ? reader.GetString(1) : "",

                            base_icms = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,

                            valor_icms = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                            base_icms_st = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,

                            valor_icms_st = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,

                            valor_frete = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,

                            valor_despesas = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,

                            valor_produtos = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,

                            valor_nf = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0,

                            valor_desconto = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0,

                            valor_ipi = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0,

                            data_emissao = reader.IsDBNull(12) ? (DateTime?)null : reader.GetDateTime(12),

                            data_entrada = reader.IsDBNull(13) ? (DateTime?)null : reader.GetDateTime(13)
                        };
            }
        }

        #endregion Cabecalho

        #region Itens_Espelho_sintetico

        /// <summary>
        /// Twelve item columns, ending with ref_fornecedor at ordinal 11. The first eleven follow
        /// the same order that Itens_Espelho_analitico starts with.
        /// </summary>
        public IEnumerable<NfEntradaItens> Itens_Espelho_sintetico(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfEntradaItens
                        {
                            ean_principal = !reader.IsDBNull(0) ? reader.GetString(0) : "",

                            nome_produto = !reader.IsDBNull(1) ? reader.GetString(1) : "",

                            sigla = !reader.IsDBNull(2) ? reader.GetString(2) : "",

                            quantidade = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                            quantidade_embalagem = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,

                            preco_custo_fornecedor = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,

                            preco_venda_atual = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,

                            preco_venda_sugerido = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,

                            valor_total = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,

                            preco_custo_liquido = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0,

                            preco_custo_final = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0,

                            ref_fornecedor = !reader.IsDBNull(11) ? reader.GetString(11) : ""
                        };
            }
        }

        #endregion Itens_Espelho_sintetico

        #region Itens_Espelho_analitico

        /// <summary>
        /// Fills EspenhoNFItens, not NfEntradaItens, from 32 columns at ordinals 0 to 31. The order
        /// matches RelComprasProdutosAnalitico shifted down by two.
        /// </summary>
        public IEnumerable<EspenhoNFItens> Itens_Espelho_analitico(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new EspenhoNFItens
                        {
                            ean_principal = !reader.IsDBNull(0) ? reader.GetString(0) : "",

                            nome_produto = !reader.IsDBNull(1) ? reader.GetString(1) : "",

                            sigla = !reader.IsDBNull(2) ? reader.GetString(2) : "",

                            quantidade = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                            quantidade_embalagem = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,

                            preco_custo_fornecedor = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,

                            preco_venda_atual = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,

                            preco_venda_sugerido = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,

                            valor_total = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,

                            preco_custo_liquido = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0,

                            preco_custo_final = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0,

                            preco_custo_descontado = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0,

                            margem_padrao = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0,

                            margem_lucro = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0,

                            markup = !reader.IsDBNull(14) ? reader.GetDecimal(14) : 0,

                            percentual_frete = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0,

                            percentual_ipi = !reader.IsDBNull(16) ? reader.GetDecimal(16) : 0,

                            percentual_mva = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0,

                            percentual_despesas = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0,

                            percentual_desconto = !reader.IsDBNull(19) ? reader.GetDecimal(19) : 0,

                            aliquota_icms_credito = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0,

                            marcacao_preco = !reader.IsDBNull(21) ? reader.GetString(21) : "N",

                            cst = !reader.IsDBNull(22) ? reader.GetString(22) : "",

                            despesa_operacional = !reader.IsDBNull(23) ? reader.GetDecimal(23) : 0,

                            imposto_federal = !reader.IsDBNull(24) ? reader.GetDecimal(24) : 0,

                            valor_frete = !reader.IsDBNull(25) ? reader.GetDecimal(25) : 0,

                            valor_ipi = !reader.IsDBNull(26) ? reader.GetDecimal(26) : 0,

                            valor_despesas = !reader.IsDBNull(27) ? reader.GetDecimal(27) : 0,

                            valor_desconto = !reader.IsDBNull(28) ? reader.GetDecimal(28) : 0,

                            valor_icms_st = !reader.IsDBNull(29) ? reader.GetDecimal(29) : 0,

                            aliquota_icms_debito = !reader.IsDBNull(30) ? reader.GetDecimal(30) : 0,

                            cfop = !reader.IsDBNull(31) ? reader.GetString(31) : ""
                        };
            }
        }

        #endregion Itens_Espelho_analitico

        #region RelLivroApuracaoIcms

        /// <summary>
        /// Four columns per line of the ICMS ledger summary: cfop, total, ICMS base, rate and ICMS
        /// value.
        /// </summary>
        public IEnumerable<LivroApuracaoIcmsEntrada> RelLivroApuracaoIcms(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // The timeout comes from ConfiguracaoSistema.timeout_consulta, in seconds.
                // Iterators higher up that set none use SqlCommand's default of 30 seconds.
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new LivroApuracaoIcmsEntrada
                        {
                            cfop = !reader.IsDBNull(0) ? reader.GetString(0) : "",

                            total = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0,

                            base_calc_icms = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,

                            aliquota = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                            valor_icms = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0
                        };
            }
        }

        #endregion RelLivroApuracaoIcms

        #region RelLivroApuracaoIcmsCfopCst

        /// <summary>
        /// Same as RelLivroApuracaoIcms, with cst inserted at ordinal 1, so the amount columns move
        /// to 2 through 5.
        /// </summary>
        public IEnumerable<LivroApuracaoIcmsEntrada> RelLivroApuracaoIcmsCfopCst(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new LivroApuracaoIcmsEntrada
                        {
                            cfop = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            cst = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            total = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                            base_calc_icms = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            aliquota = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            valor_icms = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0
                        };
            }
        }

        #endregion RelLivroApuracaoIcmsCfopCst

        #region RelLivroApuracaoIcmsCst

        /// <summary>
        /// Same as RelLivroApuracaoIcms, with cst in place of cfop at ordinal 0.
        /// </summary>
        public IEnumerable<LivroApuracaoIcmsEntrada> RelLivroApuracaoIcmsCst(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new LivroApuracaoIcmsEntrada
                        {
                            cst = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            total = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0,
                            base_calc_icms = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                            aliquota = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            valor_icms = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0
                        };
            }
        }

        #endregion RelLivroApuracaoIcmsCst

        #region RelLivroEntradaIcms

        /// <summary>
        /// Eleven columns per note line: entry date, number, UF, model, series, supplier name,
        /// accounting value, cfop, ICMS base, rate and ICMS value.
        /// </summary>
        public IEnumerable<LivroEntradaIcms> RelLivroEntradaIcms(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new LivroEntradaIcms
                        {
                            data_entrada = reader.IsDBNull(0) ? (DateTime?)null : reader.GetDateTime(0),

                            numero_nota = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,

                            uf = !reader.IsDBNull(2) ? reader.GetString(2) : "",

                            modelo = !reader.IsDBNull(3) ? reader.GetString(3) : "",

                            serie = !reader.IsDBNull(4) ? reader.GetString(4) : "",

                            fornecedor = !reader.IsDBNull(5) ? reader.GetString(5) : "",

                            valor_contabil = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,

                            cfop = !reader.IsDBNull(7) ? reader.GetString(7) : "",

                            base_calc_icms = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,

                            aliquota = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0,

                            valor_icms = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0
                        };
            }
        }

        #endregion RelLivroEntradaIcms

        #region RelLivroEntradaIcmsCfop

        /// <summary>
        /// Fills LivroSaidaIcmsCfop from six columns: cfop, accounting value, ICMS base and value,
        /// exempt/untaxed amount and other amount.
        /// </summary>
        public IEnumerable<LivroSaidaIcmsCfop> RelLivroEntradaIcmsCfop(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new LivroSaidaIcmsCfop
                        {
                            cfop = !reader.IsDBNull(0) ? reader.GetString(0) : "",

                            valor_contabil = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0,

                            base_calc_icms = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,

                            valor_icms = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                            valor_isentas_nao_tributadas = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,

                            valor_isentas_outras = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0
                        };
            }
        }

        #endregion RelLivroEntradaIcmsCfop

        #region RelLivroEntradaIcmsUf

        /// <summary>
        /// Same as RelLivroEntradaIcmsCfop, with uf added at ordinal 0, so every other column moves
        /// up by one.
        /// </summary>
        public IEnumerable<LivroSaidaIcmsCfopUf> RelLivroEntradaIcmsUf(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new LivroSaidaIcmsCfopUf
                        {
                            uf = !reader.IsDBNull(0) ? reader.GetString(0) : "",

                            cfop = !reader.IsDBNull(1) ? reader.GetString(1) : "",

                            valor_contabil = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,

                            base_calc_icms = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                            valor_icms = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,

                            valor_isentas_nao_tributadas = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,

                            valor_isentas_outras = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0
                        };
            }
        }

        #endregion RelLivroEntradaIcmsUf

        #region ApuracaoPisCofinsEntrada

        /// <summary>
        /// Eight columns: cst, total, then base, rate and value for PIS and again for COFINS.
        /// </summary>
        public IEnumerable<ApuracaoPisCofinsEntrada> ApuracaoPisCofinsEntrada(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new ApuracaoPisCofinsEntrada
                        {
                            cst = !reader.IsDBNull(0) ? reader.GetString(0) : "",

                            total = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0,

                            base_pis = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,

                            aliquota_pis = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,

                            valor_pis = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,

                            base_cofins = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,

                            aliquota_cofins = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,

                            valor_cofins = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0
                        };
            }
        }

        #endregion ApuracaoPisCofinsEntrada

        #region ListaProdutoPrecoVendaDiferentePvSugurido

        /// <summary>
        /// Reads only column 0 as a product id and yields a Produto per row. Every other Produto
        /// field is left at its default.
        /// </summary>
        public IEnumerable<Produto> ListaProdutoPrecoVendaDiferentePvSugurido(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;
                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new Produto
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                        };
            }
        }

        #endregion ListaProdutoPrecoVendaDiferentePvSugurido

        #region LocalizarDadosCusto

        /// <summary>
        /// Returns cost data from the item of the highest-numbered note of the company that
        /// contains the product, has status "F" and has a natureza_operacao_id other than 5. It
        /// returns null when no such item exists. "Highest-numbered" is the latest by identity, not
        /// by emission date: if note 500 was keyed after note 480 but carries an older emission
        /// date, note 500 is still chosen.
        /// </summary>
        public ProdutoCusto LocalizarDadosCusto(int IdProduto, int IdEmpresa)
        {
            ProdutoCusto produtoCusto = null;
            // custo_fornecedor1 is the supplier price divided by the package quantity; for
            // example, 36.00 over a package of 12 gives 3.00 per unit. A chosen row whose
            // quantidade_embalagem is 0 makes the server's division fail, and the exception leaves
            // through the catch below.
            string cSql = "SELECT " +
                          " TOP 1 E.data_emissao, I.quantidade_embalagem " +
                          " , I.quantidade, E.nf_entrada_id, " +
                          " I.preco_custo_fornecedor / I.quantidade_embalagem " +
                          "  AS custo_fornecedor1, " +
                          " I.preco_custo_descontado AS custo_fornecedor2, " +
                          " I.percentual_desconto AS desconto, " +
                          " I.aliquota_icms_credito, I.percentual_frete, I.percentual_ipi, I.percentual_despesas, " +
                          " I.percentual_seguro, i.valor_antecipacao_parcial, I.valor_icms_st, I.valor_bonificacao, " +
                          " I.preco_custo_liquido, I.preco_custo_final, I.margem_lucro, I.markup, I.percentual_mva, " +
                          " I.reducao_base_caulculo, i.aliquota_icms_st_credito, I.aliquota_icms_st_debito, I.valor_icms_st, " +
                          " I.percentual_despesa_financeira, I.margem_lucro2 , I.produto_id, E.empresaid" +
                          " FROM " +
                          " nf_entrada E (NOLOCK) " +
                          " INNER JOIN nf_entrada_itens I" +
                          " (NOLOCK) ON(I.nf_entrada_id = E.nf_entrada_id) " +
                          " WHERE E.natureza_operacao_id not in (5) and E.status_nf_entrada = 'F' AND " +
                          " E.empresaid = @empresa_id " +
                          " AND " +
                          " I.produto_id = @produto_id " +
                          " ORDER BY E.nf_entrada_id DESC ";

            try
            {
                using (System.Data.SqlClient.SqlCommand _cmd = _connection.CreateCommand())
                {
                    _cmd.CommandType = CommandType.Text;
                    _cmd.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                    _cmd.CommandText = cSql;

                    // Both filters are Int parameters. The company filter means one product can
                    // return different cost data for different companies.
                    _cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                    _cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;

                    using (System.Data.SqlClient.SqlDataReader _dr = _cmd.ExecuteReader())
                    {
                        // The query yields at most one row, so the model is filled from that row
                        // or stays null. Guarded getters turn NULL values into 0 or null dates.
                        if (_dr.HasRows)
                        {
                            produtoCusto = new ProdutoCusto();

                            _dr.Read();

                            // These ordinals follow the SELECT list above. custo_fornecedor1 at 4
                            // is the computed per-unit value, not a stored column.
                            produtoCusto.data_compra = _dr.IsDBNull(0) ? (DateTime?)null : _dr.GetDateTime(0);
                            produtoCusto.qte_emb = !_dr.IsDBNull(1) ? _dr.GetDecimal(1) : 0;
                            produtoCusto.quantidade = !_dr.IsDBNull(2) ? _dr.GetDecimal(2) : 0;
                            produtoCusto.nf_entrada_id = !_dr.IsDBNull(3) ? _dr.GetInt32(3) : 0;
                            produtoCusto.custo_fornecedor1 = !_dr.IsDBNull(4) ? _dr.GetDecimal(4) : 0;
                            produtoCusto.custo_fornecedor2 = !_dr.IsDBNull(5) ? _dr.GetDecimal(5) : 0;
                            produtoCusto.desconto = !_dr.IsDBNull(6) ? _dr.GetDecimal(6) : 0;
                            produtoCusto.icms_credito = !_dr.IsDBNull(7) ? _dr.GetDecimal(7) : 0;
                            produtoCusto.valor_frete = !_dr.IsDBNull(8) ? _dr.GetDecimal(8) : 0;
                            produtoCusto.valor_ipi = !_dr.IsDBNull(9) ? _dr.GetDecimal(9) : 0;
                            produtoCusto.valor_despesas = !_dr.IsDBNull(10) ? _dr.GetDecimal(10) : 0;
                            produtoCusto.valor_seguro = !_dr.IsDBNull(11) ? _dr.GetDecimal(11) : 0;
                            produtoCusto.valor_antecipacaoparcial = !_dr.IsDBNull(12) ? _dr.GetDecimal(12) : 0;
                            produtoCusto.valor_st = !_dr.IsDBNull(13) ? _dr.GetDecimal(13) : 0;
                            produtoCusto.valor_bonificacao = !_dr.IsDBNull(14) ? _dr.GetDecimal(14) : 0;
                            produtoCusto.custo_liquido = !_dr.IsDBNull(15) ? _dr.GetDecimal(15) : 0;
                            produtoCusto.custo_final = !_dr.IsDBNull(16) ? _dr.GetDecimal(16) : 0;
                            produtoCusto.margem_lucro1 = !_dr.IsDBNull(17) ? _dr.GetDecimal(17) : 0;
                            produtoCusto.markup = !_dr.IsDBNull(18) ? _dr.GetDecimal(18) : 0;
                            produtoCusto.mva = !_dr.IsDBNull(19) ? _dr.GetDecimal(19) : 0;
                            produtoCusto.reducao_base_calculo = !_dr.IsDBNull(20) ? _dr.GetDecimal(20) : 0;
                            produtoCusto.Icms_Credito_Mva = !_dr.IsDBNull(21) ? _dr.GetDecimal(21) : 0;
                            produtoCusto.Icms_Debito_Mva = !_dr.IsDBNull(22) ? _dr.GetDecimal(22) : 0;
                            produtoCusto.Valor_St_Mva = !_dr.IsDBNull(23) ? _dr.GetDecimal(23) : 0;
                            produtoCusto.despesa_financeira = !_dr.IsDBNull(24) ? _dr.GetDecimal(24) : 0;
                            produtoCusto.margem_lucro2 = !_dr.IsDBNull(25) ? _dr.GetDecimal(25) : 0;
                            // produto_id and empresa_id come back from the row itself, at ordinals
                            // 26 and 27, which echo the parameters.
                            produtoCusto.produto_id = !_dr.IsDBNull(26) ? _dr.GetInt32(26) : 0;
                            produtoCusto.empresa_id = !_dr.IsDBNull(27) ? _dr.GetInt32(27) : 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return produtoCusto;
        }

        #endregion LocalizarDadosCusto

        #region LocalizarUltimaCompraProduto

        /// <summary>
        /// Returns the tax data of the product's item on the highest-numbered note of the company
        /// that has status "F" and a nature other than 5. It returns null when no such note
        /// contains the product.
        /// </summary>
        public UltimaCompraProduto LocalizarUltimaCompraProduto(int IdProduto, int IdEmpresa)
        {
            UltimaCompraProduto ultimaCompraProduto = null;
            // The supplier, address and city are LEFT joins, so a note whose supplier has no
            // address still qualifies; its name or UF then comes back as "". With several
            // addresses, TOP 1 keeps just one row.
            string cSql = "SELECT " +
                          " TOP 1 E.nf_entrada_id " +
                          " , E.chavenfe, E.fornecedor_id, P.nome_pessoa, C.estado  " +
                          " , I.cst, I.cfop, I.preco_custo_fornecedor, I.base_calc_icms, I.valor_icms, I.aliquota_icms_credito " +
                          " , I.base_calc_icms_st, I.valor_icms_st, I.aliquota_icms_st_credito, I.aliquota_icms_st_debito " +
                          " , I.percentual_mva, I.reducao_base_caulculo " +
                          " FROM nf_entrada E (NOLOCK) " +
                          " INNER JOIN nf_entrada_itens I (NOLOCK) ON (I.nf_entrada_id = E.nf_entrada_id) " +
                          " LEFT JOIN pessoa P (NOLOCK) ON (P.pessoa_id = E.fornecedor_id) " +
                          " LEFT JOIN pessoa_endereco PE (NOLOCK) ON (PE.pessoa_id = P.pessoa_id) " +
                          " LEFT JOIN cidade C (NOLOCK) ON (C.cod_cidade = PE.codibge) " +
                          " WHERE E.natureza_operacao_id not in (5) and E.status_nf_entrada = 'F' AND E.empresaid = @empresa_id AND I.produto_id = @produto_id " +
                          " ORDER BY E.nf_entrada_id DESC ";

            try
            {
                using (System.Data.SqlClient.SqlCommand _cmd = _connection.CreateCommand())
                {
                    _cmd.CommandType = CommandType.Text;
                    _cmd.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                    _cmd.CommandText = cSql;

                    _cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                    _cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;

                    using (System.Data.SqlClient.SqlDataReader _dr = _cmd.ExecuteReader())
                    {
                        if (_dr.HasRows)
                        {
                            _dr.Read();
                            ultimaCompraProduto = new UltimaCompraProduto();
                            // produto_id is copied from the argument, not read from the row. Every
                            // other field comes from the ordinals listed in the SELECT.
                            ultimaCompraProduto.produto_id = IdProduto;
                            ultimaCompraProduto.nf_entrada_id = !_dr.IsDBNull(0) ? _dr.GetInt32(0) : 0;
                            ultimaCompraProduto.chavenfe = !_dr.IsDBNull(1) ? _dr.GetString(1) : "";
                            ultimaCompraProduto.fornecedor_id = !_dr.IsDBNull(2) ? _dr.GetInt32(2) : 0;
                            ultimaCompraProduto.nome_fornecedor = !_dr.IsDBNull(3) ? _dr.GetString(3) : "";
                            ultimaCompraProduto.uf_fornecedor = !_dr.IsDBNull(4) ? _dr.GetString(4) : "";
                            ultimaCompraProduto.cst = !_dr.IsDBNull(5) ? _dr.GetString(5) : "";
                            ultimaCompraProduto.cfop = !_dr.IsDBNull(6) ? _dr.GetString(6) : "";
                            ultimaCompraProduto.preco_custo_fornecedor = !_dr.IsDBNull(7) ? _dr.GetDecimal(7) : 0;
                            ultimaCompraProduto.base_calc_icms = !_dr.IsDBNull(8) ? _dr.GetDecimal(8) : 0;
                            ultimaCompraProduto.valor_icms = !_dr.IsDBNull(9) ? _dr.GetDecimal(9) : 0;
                            ultimaCompraProduto.aliquota_icms_credito = !_dr.IsDBNull(10) ? _dr.GetDecimal(10) : 0;
                            ultimaCompraProduto.base_calc_icms_st = !_dr.IsDBNull(11) ? _dr.GetDecimal(11) : 0;
                            ultimaCompraProduto.valor_icms_st = !_dr.IsDBNull(12) ? _dr.GetDecimal(12) : 0;
                            ultimaCompraProduto.aliquota_icms_st_credito = !_dr.IsDBNull(13) ? _dr.GetDecimal(13) : 0;
                            ultimaCompraProduto.aliquota_icms_st_debito = !_dr.IsDBNull(14) ? _dr.GetDecimal(14) : 0;
                            ultimaCompraProduto.percentual_mva = !_dr.IsDBNull(15) ? _dr.GetDecimal(15) : 0;
                            ultimaCompraProduto.reducao_base_caulculo = !_dr.IsDBNull(16) ? _dr.GetDecimal(16) : 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ultimaCompraProduto;
        }

        #endregion LocalizarUltimaCompraProduto

        #region LocalizarDadosCustoPrecoVendaSugerido

        /// <summary>
        /// Returns the suggested sale price from the product's item on the highest-numbered note
        /// with status "F" whose entry date falls in the range. It checks no company. The result is
        /// null when no note qualifies and a model with preco_venda 0 when the stored price is
        /// NULL.
        /// </summary>
        public ProdutoCusto LocalizarDadosCustoPrecoVendaSugerido(int IdProduto, string data_inicial, string data_final)
        {
            ProdutoCusto produtoCusto = null;
            // BETWEEN includes both ends of the range.
            string cSql = "SELECT " +
                          " TOP 1 I.preco_venda_sugerido " +
                          " FROM " +
                          " nf_entrada E (NOLOCK) " +
                          " INNER JOIN nf_entrada_itens I" +
                          " (NOLOCK) ON(I.nf_entrada_id = E.nf_entrada_id) " +
                          " WHERE E.status_nf_entrada = 'F' AND " +
                          " I.produto_id = @produto_id AND " +
                          " E.data_entrada between @data_inicial and @data_final " +
                          " ORDER BY E.nf_entrada_id DESC ";
            try
            {
                using (System.Data.SqlClient.SqlCommand _cmd = _connection.CreateCommand())
                {
                    _cmd.CommandType = CommandType.Text;
                    _cmd.CommandText = cSql;

                    _cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                    // The bounds are sent as text, and the server converts them to dates for the
                    // comparison, so the strings must be in a format the server parses. A final
                    // bound with no time part means midnight, so entries later that same day fall
                    // outside the range.
                    _cmd.Parameters.Add("@data_inicial", SqlDbType.NVarChar).Value = data_inicial;
                    _cmd.Parameters.Add("@data_final", SqlDbType.NVarChar).Value = data_final;

                    using (System.Data.SqlClient.SqlDataReader _dr = _cmd.ExecuteReader())
                    {
                        if (_dr.HasRows)
                        {
                            produtoCusto = new ProdutoCusto();

                            _dr.Read();

                            // The null result and the 0 result are distinct, so a caller can tell
                            // a product with no qualifying purchase from one whose suggested price
                            // was never stored.
                            produtoCusto.preco_venda = !_dr.IsDBNull(0) ? _dr.GetDecimal(0) : 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return produtoCusto;
        }

        #endregion LocalizarDadosCustoPrecoVendaSugerido

        #region ValidaCfop

        /// <summary>
        /// Reads only column 0 as a cfop string, with NULL becoming "".
        /// </summary>
        public IEnumerable<NfEntradaItens> ValidaCfop(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfEntradaItens
                        {
                            cfop = !reader.IsDBNull(0) ? reader.GetString(0) : ""
                        };
            }
        }

        #endregion

        #region RemoverCreditosPISCofinsPessoaFisical

        /// <summary>
        /// Yields one NfEntrada per row, holding only fornecedor_id from column 0, with NULL
        /// becoming 0.
        /// </summary>
        public IEnumerable<NfEntrada> RemoverCreditosPISCofinsPessoaFisical(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfEntrada
                        {
                            fornecedor_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0
                        };
            }
        }

        #endregion

        #region AtualizaDataAlteracaoProduto

        /// <summary>
        /// Atualiza a data do produto com base na última data de compra
        /// </summary>
        public IEnumerable<NfEntrada> AtualizaDataAlteracaoProduto(string IdEmpresa, string DataInicial, string DataFinal)
        {
            // The GROUP BY gives one row per distinct (entry date, product) pair, so a product
            // bought on three different days appears three times. ORDER BY sorts by product only,
            // so a product's rows are adjacent but their dates come in no guaranteed order.
            string sql = " SELECT " +
                         " E.data_entrada, I.produto_id" +
                         " FROM nf_entrada E(NOLOCK)" +
                         " INNER JOIN nf_entrada_itens I (NOLOCK)ON(I.nf_entrada_id = E.nf_entrada_id)" +
                         " WHERE E.empresaid = @empresaid AND E.status_nf_entrada = 'F' " +
                         " AND E.data_entrada BETWEEN @data_inicial AND @data_final" +
                         " GROUP BY E.data_entrada, I.produto_id" +
                         " ORDER BY I.produto_id";

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sql;

                // A null argument becomes DBNull. The comparison with NULL is then unknown for
                // every row, so the query yields nothing rather than failing. All three values
                // travel as text and are converted by the server.
                command.Parameters.Add("@empresaid", SqlDbType.NVarChar).Value = (object)IdEmpresa ?? DBNull.Value;
                command.Parameters.Add("@data_inicial", SqlDbType.NVarChar).Value = (object)DataInicial ?? DBNull.Value;
                command.Parameters.Add("@data_final", SqlDbType.NVarChar).Value = (object)DataFinal ?? DBNull.Value;

                // GetDateTime and GetInt32 have no IsDBNull guard. Rows with a NULL data_entrada
                // cannot pass the BETWEEN filter, so column 0 is never NULL here.
                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfEntrada
                        {
                            data_entrada = reader.GetDateTime(0),

                            produto_id = reader.GetInt32(1)
                        };
            }
        }

        #endregion

        #region RelComprasProdutoTributacao

        /// <summary>
        /// Thirteen columns: product id, name, NCM, CST, PIS/COFINS CST, cfop, ICMS, PIS and COFINS
        /// rates, the three tax values, and the total.
        /// </summary>
        public IEnumerable<RelVendasProduto> RelComprasProdutoTributacao(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new RelVendasProduto
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,

                            nome_produto = !reader.IsDBNull(1) ? reader.GetString(1) : "",

                            ncm = !reader.IsDBNull(2) ? reader.GetString(2) : "",

                            cst = !reader.IsDBNull(3) ? reader.GetString(3) : "",

                            cst_piscofins = !reader.IsDBNull(4) ? reader.GetString(4) : "",

                            cfop = !reader.IsDBNull(5) ? reader.GetString(5) : "",

                            aliquota_icms = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,

                            aliquota_pis = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,

                            aliquota_cofins = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,

                            valor_icms = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0,

                            valor_pis = !reader.IsDBNull(10) ? reader.GetDecimal(10) : 0,

                            valor_cofins = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0,

                            total = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0
                        };
            }
        }

        #endregion RelComprasProdutoTributacao

        #region CompararNfEntradaNfEntradaItens

        /// <summary>
        /// USADO EM COMPARAR TOTAIS NA LISTAGEM
        /// </summary>
        /// <returns>model</returns>
        public IEnumerable<NfEntrada> CompararNfEntradaNfEntradaItens(string Sql)
        {
            // Four columns: number, series, invoice total and header id. The summary comment says
            // these rows are used to compare header totals with item totals.
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())

                    while (reader.Read())

                        yield return new NfEntrada
                        {
                            numero_nota = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,

                            serie = !reader.IsDBNull(1) ? reader.GetString(1) : "",

                            valor_nf = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,

                            nf_entrada_id = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0
                        };
            }
        }

        #endregion CompararNfEntradaNfEntradaItens

        #region VerificarStatusNota

        /// <summary>
        /// USADO NO METODO APAGAR/EXCLUIR PARA VERIFICAR STATUS DA NOTA
        /// </summary>
        public bool VerificarStatusNota(int IdNfSaida)
        {
            // The argument named IdNfSaida is bound to nf_entrada_id, so it must be an inbound
            // header id.
            string cSql = "SELECT a.status_nf_entrada" +
                          " FROM nf_entrada a (nolock)" +
                          " WHERE a.nf_entrada_id = @nf_entrada_id ";

            // Stays false when no header has that id, so a missing note and a note with another
            // status give the same answer.
            bool Retorno = false;
            try
            {
                using (System.Data.SqlClient.SqlCommand _cmd = _connection.CreateCommand())
                {
                    _cmd.CommandType = CommandType.Text;
                    _cmd.CommandText = cSql;
                    _cmd.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = IdNfSaida;

                    using (System.Data.SqlClient.SqlDataReader _dr = _cmd.ExecuteReader())
                    {
                        if (_dr.HasRows)
                        {
                            _dr.Read();

                            // This is an exact, case-sensitive string comparison. "F" returns
                            // true; "f" or any other status returns false.
                            if (_dr.GetString(0) == "F")
                            {
                                Retorno = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return Retorno;
        }

        #endregion

        #region RetornaValorNfItens

        /// <summary>
        /// METODO USADO PARA APOIO NO CADASTRO DE NF ENTRADA
        /// </summary>
        public static decimal RetornaValorNfItens(int IdNfEntrada)
        {
            // Each item contributes quantity × supplier price + ICMS ST − discount + IPI + freight
            // + expenses + insurance + FCP ST, rounded to 2 places before summing. For example,
            // quantity 2 at 10.125 gives 20.25; with ICMS ST 1.50, discount 0.75, IPI 1.00,
            // freight 0.50 and FCP ST 0.20, the item adds 22.70. Rounding per item means two items
            // of 0.004 each add 0.00, not 0.01. An item with any NULL term evaluates to NULL, and
            // SUM skips it.
            string Sql = "SELECT " +
                         " Sum(ROUND(((quantidade * preco_custo_fornecedor)   + valor_icms_st - valor_desconto) + " +
                         "  valor_ipi + valor_frete + valor_despesas + valor_seguro + VALOR_FCP_ST, 2)) " +
                         " FROM nf_entrada_itens (NOLOCK) " +
                         " WHERE nf_entrada_id = @nf_entrada_id ";

            // The result stays 0 if no value can be read.
            decimal Resposta = 0;

            try
            {
                // The method is static and opens and closes its own connection, so it does not
                // take part in any caller transaction. Through NOLOCK it can still count item rows
                // that another session has written and not committed.
                using (System.Data.SqlClient.SqlConnection Conn = new ConexaoSql().Open())
                {
                    using (System.Data.SqlClient.SqlCommand _Cmd = Conn.CreateCommand())
                    {
                        _Cmd.CommandType = CommandType.Text;
                        _Cmd.CommandText = Sql;
                        _Cmd.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = IdNfEntrada;

                        using (System.Data.SqlClient.SqlDataReader _dr = _Cmd.ExecuteReader())
                        {
                            if (_dr.HasRows)
                            {
                                _dr.Read();
                                // An aggregate with no matching rows still returns one row,
                                // holding NULL. HasRows is therefore true, and IsDBNull maps that
                                // NULL to 0 for a note without items.
                                Resposta = !_dr.IsDBNull(0) ? _dr.GetDecimal(0) : 0;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Resposta;
        }

        #endregion

        #endregion Metodos
    }
}
