/*
 * Reads and writes rows of the nf_entrada_itens table on SQL Server through one SqlConnection
 * supplied by the caller, mapping each row to and from an NfEntradaItens object. Writes are a full
 * insert or update, small updates of a few cost or flag columns, and a delete. The full reads
 * share one SELECT whose column order every mapper follows by position. Other queries compute
 * costs from a product's past items, number items, or run SQL text the caller passes in. An insert
 * first makes sure the ind_tot column exists, and a flag shared across the process records that
 * check.
 */
using MySql.Data.MySqlClient;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;

namespace DAO
{
    /// <summary>
    /// Keeps no command or reader open between calls: every method creates its own command from the
    /// shared connection and disposes it before returning. The iterator methods are the exception,
    /// since their command and reader stay alive until enumeration ends. Methods that take a
    /// SqlTransaction attach it to their command; the rest run without one. Values are bound as
    /// parameters, except where a caller passes whole statement text or an int is written into the
    /// text as digits.
    /// </summary>
    public class NfEntradaItensDAO
    {
        /// <summary>
        /// Static, so one check covers every instance for the life of the process. It is set only
        /// after the ALTER statement returns outside a transaction, so a failed or rolled-back check
        /// runs again on the next insert.
        /// </summary>
        private static bool _colunaIndTotVerificada;
        /// <summary>
        /// Every command is created from this connection. It is set once in the constructor and
        /// never opened, closed or disposed here, so its state and lifetime belong to the caller.
        /// The methods that take no transaction can run only while no local transaction is pending
        /// on it, because SqlClient refuses a command with no Transaction set on such a connection.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>Migração única: a coluna ind_tot (IndTot da NF-e — item entra no total da NFe) passou a ser gravada no INSERT do item. Bases antigas não têm a coluna e o INSERT quebrava. Idempotente, roda uma vez por execução.</summary>
        public const string SqlCriaColunaIndTot =
                        @"IF COL_LENGTH('dbo.nf_entrada_itens', 'ind_tot') IS NULL
                        ALTER TABLE [dbo].[nf_entrada_itens] ADD [ind_tot] CHAR(1) NOT NULL CONSTRAINT DF_nf_entrada_itens_ind_tot DEFAULT 'S' ";

        /// <summary>
        /// Runs the schema check for ind_tot before an insert. It does any work only while the
        /// static flag is false. Once a check has completed outside a transaction, every later call
        /// on any instance in the process returns at once. The statement it runs is the public
        /// constant SqlCriaColunaIndTot.
        /// </summary>
        private void GarantirColunaIndTot(SqlTransaction tran)
        {
            // Fast path: after the flag is set, no further round trip is made for the rest of the
            // process.
            if (_colunaIndTotVerificada)
                return;

            using (var cmd = _connection.CreateCommand())
            {
                // The command must join the caller's transaction when one is pending on the
                // connection. With a null tran, the ALTER runs in autocommit mode and takes effect
                // immediately.
                cmd.Transaction = tran;
                // COL_LENGTH returns NULL only when the column is missing, so on a table that
                // already has ind_tot the statement changes nothing. When it does add the column,
                // a NOT NULL column with a DEFAULT fills every existing row with 'S'. That is the
                // same value InserirRegistro sends for anything other than 'N'.
                cmd.CommandText = SqlCriaColunaIndTot;
                // Any SQL error here, for example from missing ALTER rights, escapes before the
                // flag is set. The INSERT that follows is then never attempted, and the next call
                // tries the check again.
                cmd.ExecuteNonQuery();
            }

            // With a transaction passed, the flag stays false, so each InserirRegistro call
            // repeats the COL_LENGTH probe. Once the column exists, that probe does nothing.
            if (tran == null)
                _colunaIndTotVerificada = true;
        }

        /// <summary>
        /// Full path of a text file in the application's startup folder, built once per instance
        /// from the WinForms Application.StartupPath. Its name ends in log_SQL.txt, which is not
        /// one of the two names ArquivoLog exempts, so a message written to this path would get the
        /// timestamp prefix.
        /// </summary>
        private string _ArquivoLOG = Application.StartupPath + @"\log_SQL.txt";

        private string sSqlPadrao = @" SELECT I.nf_entrada_itens_id , 
 I.nf_entrada_id , 
 I.produto_id , 
 I.ref_fornecedor , 
 I.unidademedida_id , 
 I.quantidade , 
 I.quantidade_embalagem , 
 I.preco_custo_fornecedor , 
 I.preco_custo_descontado , 
 I.preco_custo_liquido , 
 I.preco_custo_final , 
 I.preco_venda_atual , 
 I.preco_venda_sugerido , 
 I.margem_padrao , 
 I.margem_lucro , 
 I.markup , 
 I.valor_frete , 
 I.valor_ipi , 
 I.valor_despesas , 
 I.valor_seguro , 
 I.valor_desconto , 
 I.valor_icms , 
 I.valor_iss , 
 I.valor_pis , 
 I.valor_cofins , 
 I.valor_inss , 
 I.valor_bonificacao , 
 I.valor_despesa_financeira , 
 I.valor_icms_st , 
 I.valor_pauta_fiscal , 
 I.valor_antecipacao_parcial , 
 I.valor_simples_nacional , 
 I.percentual_frete , 
 I.percentual_ipi , 
 I.percentual_despesas , 
 I.percentual_seguro , 
 I.percentual_desconto , 
 I.percentual_mva , 
 I.percentual_inss , 
 I.percentual_antecipacao_parcial , 
 I.percentual_despesa_financeira , 
 I.aliquota_icms_credito , 
 I.aliquota_icms_debito , 
 I.aliquota_icms_st_credito , 
 I.aliquota_icms_st_debito , 
 I.aliquota_iss , 
 I.aliquota_pis , 
 I.aliquota_cofins , 
 I.aliquota_simples_nacional , 
 I.base_calc_simples_nacional , 
 I.base_calc_icms , 
 I.base_calc_icms_st , 
 I.base_pis , 
 I.base_cofins , 
 I.cfop , 
 I.cst , 
 I.cst_pis_cofins , 
 I.tipo_pis_cofins_id , 
 I.cod_natureza_receita , 
 I.reducao_base_caulculo , 
 I.local_estoque_id , 
 I.marcacao_preco , 
 I.data_validade , 
 I.lote , 
 I.consolida_estoque , 
 I.quantidade_anterior , 
 I.valor_total , 
 I.margem_lucro2 , 
 I.natureza_base_calculo_pis_cofins , 
 I.tipo_credito_pis_cofins , 
 I.quantidade_unitaria , 
 I.conferido, 
 I.base_FCP, 
 I.base_FCP_ST, 
 I.valor_FCP, 
 I.valor_FCP_ST, 
 I.aliquota_FCP, 
 I.aliquota_FCP_ST , 
 I.valor_icms_desonerado, 
 I.valor_frete_nao_incluso, 
 I.valor_seguro_nao_incluso, 
 I.valor_despesa_nao_incluso, 
 I.valor_icms_st_nao_incluso, 
 I.substituicao_tributacao_nao_incluso_nf, 
 I.despesa_naoincluso_nf , 
 I.frete_naoincluso_nf, 
 I.seguro_naoincluso_nf , 
 I.mva, 
 I.base_icms_MVA, 
 NE.data_entrada, 
 P.ean_principal, 
 I.margem_lucro1, 
 I.aliquota_icms_estornado, 
 I.valor_icms_estornado, 
 I.cbs_ibs_base, 
 I.ibs_aliquota_uf, 
 I.ibs_valor_uf, 
 I.ibs_aliquota_mun, 
 I.ibs_valor_mun, 
 I.ibs_credito_percent_uf, 
 I.ibs_credito_valor_uf, 
 I.cbs_valor_diferimento, 
 I.cbs_aliquota, 
 I.cbs_valor, 
 I.cbs_credito_percent, 
 I.cbs_credito_valor, 
 I.is_base_tipo, 
 I.is_base_valor, 
 I.is_aliquota, 
 I.is_valor, 
 I.ibs_reducao_aliquota, 
 I.cbs_reducao_aliquota, 
 I.cst_ibs_cbs, 
 I.cclasstrib_codigo, 
 I.cbs_percentual_diferimento, 
 I.cbs_valor_tributo_dev, 
 I.ibs_valor_tributo_dev_uf, 
 I.ibs_valor_tributo_dev_mun, 
 I.ibs_percentual_diferimento_uf, 
 I.ibs_percentual_diferimento_mun, 
 I.ibs_valor_diferimento_uf, 
 I.ibs_valor_diferimento_mun, 
 I.cbs_cod_credito_presumido, 
 I.ibs_cod_credito_presumido 
 FROM nf_entrada_itens (NOLOCK) I 
 INNER JOIN nf_entrada (NOLOCK) NE ON (I.nf_entrada_id = NE.nf_entrada_id) 
 INNER JOIN produto (NOLOCK) P ON (I.produto_id = P.produto_id) ";

        /// <summary>
        /// Stores the caller's connection without opening it. Each method expects the connection to
        /// be open already, except getDataTable: its SqlDataAdapter opens a closed connection for
        /// the fill and closes it again.
        /// </summary>
        public NfEntradaItensDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one item and returns the same model object with nf_entrada_itens_id set to the
        /// new identity. It ensures the ind_tot column exists, binds every column from the model,
        /// runs the INSERT, and reads the identity from an output parameter. numero_item is
        /// inserted as it stands on the model; NumeroItem computes the next number for an entry.
        /// consolida_estoque and quantidade_anterior are not in the column list, so the table
        /// supplies their values. On failure the exception reaches the caller and the model's id is
        /// left unchanged.
        /// </summary>
        public NfEntradaItens InserirRegistro(NfEntradaItens model, SqlTransaction tran)
        {
            try
            {
                // This must come before the INSERT, because the column list names ind_tot and
                // would fail on a table without it. It sits inside the same try, so a failure here
                // stops the insert.
                GarantirColunaIndTot(tran);

                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The INSERT and SET @id = SCOPE_IDENTITY() run as one batch. The identity
                    // captured is therefore the one this INSERT generated in this scope, not one
                    // created by a trigger writing to another table.
                    cmd.CommandText = @" INSERT INTO nf_entrada_itens (nf_entrada_id , 
 produto_id , 
 ref_fornecedor , 
 unidademedida_id , 
 quantidade , 
 quantidade_embalagem , 
 preco_custo_fornecedor , 
 preco_custo_descontado , 
 preco_custo_liquido , 
 preco_custo_final , 
 preco_venda_atual , 
 preco_venda_sugerido , 
 margem_padrao , 
 margem_lucro , 
 markup , 
 valor_frete , 
 valor_ipi , 
 valor_despesas , 
 valor_seguro , 
 valor_desconto , 
 valor_icms , 
 valor_iss , 
 valor_pis , 
 valor_cofins , 
 valor_inss , 
 valor_bonificacao , 
 valor_despesa_financeira , 
 valor_icms_st , 
 valor_pauta_fiscal , 
 valor_antecipacao_parcial , 
 valor_simples_nacional , 
 percentual_frete , 
 percentual_ipi , 
 percentual_despesas , 
 percentual_seguro , 
 percentual_desconto , 
 percentual_mva , 
 percentual_inss , 
 percentual_antecipacao_parcial , 
 percentual_despesa_financeira , 
 aliquota_icms_credito , 
 aliquota_icms_debito , 
 aliquota_icms_st_credito , 
 aliquota_icms_st_debito , 
 aliquota_iss , 
 aliquota_pis , 
 aliquota_cofins , 
 aliquota_simples_nacional , 
 base_calc_simples_nacional , 
 base_calc_icms , 
 base_calc_icms_st , 
 base_pis , 
 base_cofins , 
 cfop , 
 cst , 
 cst_pis_cofins , 
 tipo_pis_cofins_id , 
 cod_natureza_receita , 
 reducao_base_caulculo , 
 local_estoque_id , 
 marcacao_preco , 
 data_validade , 
 valor_total , 
 margem_lucro2 , 
 natureza_base_calculo_pis_cofins , 
 tipo_credito_pis_cofins , 
 conferido , 
 quantidade_unitaria , 
 numero_item , 
 lote,
  base_FCP,
  base_FCP_ST,
  valor_FCP,
  valor_FCP_ST, 
 aliquota_FCP,
  aliquota_FCP_ST ,
 valor_icms_desonerado, 
 valor_frete_nao_incluso, 
 valor_seguro_nao_incluso, 
 valor_despesa_nao_incluso, 
 valor_icms_st_nao_incluso, 
 substituicao_tributacao_nao_incluso_nf, 
 frete_naoincluso_nf, 
 despesa_naoincluso_nf, 
 seguro_naoincluso_nf ,
 mva,
 margem_lucro1,
 aliquota_icms_estornado,
 valor_icms_estornado,
cbs_ibs_base , 
 ibs_aliquota_uf , 
 ibs_valor_uf , 
 ibs_aliquota_mun , 
 ibs_valor_mun , 
 ibs_credito_percent_uf , 
 ibs_credito_valor_uf , 
 cbs_percentual_diferimento,
 cbs_aliquota , 
 cbs_valor_diferimento , 
 cbs_valor , 
 cbs_credito_percent , 
 cbs_credito_valor , 
 is_base_tipo , 
 is_base_valor , 
 is_aliquota , 
 is_valor , 
 ibs_reducao_aliquota,
 cbs_reducao_aliquota,
 cst_ibs_cbs , 
 cclasstrib_codigo , 
 cbs_valor_tributo_dev,
 ibs_valor_tributo_dev_uf,
 ibs_valor_tributo_dev_mun,
 ibs_percentual_diferimento_uf,
 ibs_percentual_diferimento_mun,
 ibs_valor_diferimento_uf,
 ibs_valor_diferimento_mun,
 cbs_cod_credito_presumido,
 ibs_cod_credito_presumido,
 ind_tot,
 base_icms_MVA 
) 
 VALUES (@nf_entrada_id , 
 @produto_id , 
 @ref_fornecedor , 
 @unidademedida_id , 
 @quantidade , 
 @quantidade_embalagem , 
 @preco_custo_fornecedor , 
 @preco_custo_descontado , 
 @preco_custo_liquido , 
 @preco_custo_final , 
 @preco_venda_atual , 
 @preco_venda_sugerido , 
 @margem_padrao , 
 @margem_lucro , 
 @markup , 
 @valor_frete , 
 @valor_ipi , 
 @valor_despesas , 
 @valor_seguro , 
 @valor_desconto , 
 @valor_icms , 
 @valor_iss , 
 @valor_pis , 
 @valor_cofins , 
 @valor_inss , 
 @valor_bonificacao , 
 @valor_despesa_financeira , 
 @valor_icms_st , 
 @valor_pauta_fiscal , 
 @valor_antecipacao_parcial , 
 @valor_simples_nacional , 
 @percentual_frete , 
 @percentual_ipi , 
 @percentual_despesas , 
 @percentual_seguro , 
 @percentual_desconto , 
 @percentual_mva , 
 @percentual_inss , 
 @percentual_antecipacao_parcial , 
 @percentual_despesa_financeira , 
 @aliquota_icms_credito , 
 @aliquota_icms_debito , 
 @aliquota_icms_st_credito , 
 @aliquota_icms_st_debito , 
 @aliquota_iss , 
 @aliquota_pis , 
 @aliquota_cofins , 
 @aliquota_simples_nacional , 
 @base_calc_simples_nacional , 
 @base_calc_icms , 
 @base_calc_icms_st , 
 @base_pis , 
 @base_cofins , 
 @cfop , 
 @cst , 
 @cst_pis_cofins , 
 @tipo_pis_cofins_id , 
 @cod_natureza_receita , 
 @reducao_base_caulculo , 
 @local_estoque_id , 
 @marcacao_preco , 
 @data_validade , 
 @valor_total , 
 @margem_lucro2 , 
 @natureza_base_calculo_pis_cofins , 
 @tipo_credito_pis_cofins , 
 @conferido , 
 @quantidade_unitaria , 
 @numero_item , 
 @lote ,  
 @base_FCP,  
 @base_FCP_ST,  
 @valor_FCP,  
 @valor_FCP_ST, 
 @aliquota_FCP,  
 @aliquota_FCP_ST ,
 @valor_icms_desonerado, 
 @valor_frete_nao_incluso, 
 @valor_seguro_nao_incluso, 
 @valor_despesa_nao_incluso, 
 @valor_icms_st_nao_incluso, 
 @substituicao_tributacao_nao_incluso_nf, 
 @frete_naoincluso_nf, 
 @despesa_naoincluso_nf, 
 @seguro_naoincluso_nf ,
 @mva,
 @margem_lucro1 ,
 @aliquota_icms_estornado ,
 @valor_icms_estornado,
 @cbs_ibs_base , 
 @ibs_aliquota_uf , 
 @ibs_valor_uf , 
 @ibs_aliquota_mun , 
 @ibs_valor_mun , 
 @ibs_credito_percent_uf , 
 @ibs_credito_valor_uf , 
@cbs_percentual_diferimento ,
 @cbs_aliquota , 
 @cbs_valor_diferimento , 
 @cbs_valor , 
 @cbs_credito_percent , 
 @cbs_credito_valor , 
 @is_base_tipo , 
 @is_base_valor , 
 @is_aliquota , 
 @is_valor , 
 @ibs_reducao_aliquota,
 @cbs_reducao_aliquota,
 @cst_ibs_cbs , 
 @cclasstrib_codigo , 
 @cbs_valor_tributo_dev,
 @ibs_valor_tributo_dev_uf,
 @ibs_valor_tributo_dev_mun,
 @ibs_percentual_diferimento_uf,
 @ibs_percentual_diferimento_mun,
 @ibs_valor_diferimento_uf,
 @ibs_valor_diferimento_mun,
 @cbs_cod_credito_presumido,
 @ibs_cod_credito_presumido,
 @ind_tot,
 @base_icms_mva 
 ) 
 SET @id = SCOPE_IDENTITY()";

                    // ind_tot is forced to exactly 'N' or 'S'. Only the string "N" gives 'N';
                    // anything else, including null, an empty string or a lowercase "n", gives
                    // 'S'. As a result, this Char(1) parameter never carries a null.
                    cmd.Parameters.Add("@ind_tot", SqlDbType.Char, 1).Value = model.ind_tot == "N" ? "N" : "S";
                    // SqlClient binds parameters by name, so these Add calls need not follow the
                    // column or VALUES order. What must match is each @name here and the same name
                    // in the statement text. A name left unbound fails when the statement runs,
                    // with an error that the scalar variable must be declared.
                    cmd.Parameters.Add("@cbs_cod_credito_presumido", SqlDbType.Int).Value = model.cbs_cod_credito_presumido;
                    cmd.Parameters.Add("@ibs_cod_credito_presumido", SqlDbType.Int).Value = model.ibs_cod_credito_presumido;
                    cmd.Parameters.Add("@cbs_valor_tributo_dev", SqlDbType.Decimal).Value = model.cbs_valor_tributo_dev;
                    cmd.Parameters.Add("@ibs_valor_tributo_dev_uf", SqlDbType.Decimal).Value = model.ibs_valor_tributo_dev_uf;
                    cmd.Parameters.Add("@ibs_valor_tributo_dev_mun", SqlDbType.Decimal).Value = model.ibs_valor_tributo_dev_mun;
                    cmd.Parameters.Add("@ibs_percentual_diferimento_uf", SqlDbType.Decimal).Value = model.ibs_percentual_diferimento_uf;
                    cmd.Parameters.Add("@ibs_percentual_diferimento_mun", SqlDbType.Decimal).Value = model.ibs_percentual_diferimento_mun;
                    cmd.Parameters.Add("@cbs_percentual_diferimento", SqlDbType.Decimal).Value = model.cbs_percentual_diferimento;
                    cmd.Parameters.Add("@ibs_valor_diferimento_uf", SqlDbType.Decimal).Value = model.ibs_valor_diferimento_uf;
                    cmd.Parameters.Add("@ibs_valor_diferimento_mun", SqlDbType.Decimal).Value = model.ibs_valor_diferimento_mun;
                    cmd.Parameters.Add("@cbs_valor_diferimento", SqlDbType.Decimal).Value = model.cbs_valor_diferimento;
                    cmd.Parameters.Add("@ibs_aliquota_uf", SqlDbType.Decimal).Value = model.ibs_aliquota_uf;
                    cmd.Parameters.Add("@ibs_valor_uf", SqlDbType.Decimal).Value = model.ibs_valor_uf;
                    cmd.Parameters.Add("@ibs_credito_percent_uf", SqlDbType.Decimal).Value = model.ibs_credito_percent_uf;
                    cmd.Parameters.Add("@ibs_credito_valor_uf", SqlDbType.Decimal).Value = model.ibs_credito_valor_uf;
                    cmd.Parameters.Add("@ibs_aliquota_mun", SqlDbType.Decimal).Value = model.ibs_aliquota_mun;
                    cmd.Parameters.Add("@ibs_valor_mun", SqlDbType.Decimal).Value = model.ibs_valor_mun;
                    cmd.Parameters.Add("@cbs_ibs_base", SqlDbType.Decimal).Value = model.cbs_ibs_base;
                    cmd.Parameters.Add("@cbs_aliquota", SqlDbType.Decimal).Value = model.cbs_aliquota;
                    cmd.Parameters.Add("@cbs_valor", SqlDbType.Decimal).Value = model.cbs_valor;
                    cmd.Parameters.Add("@cbs_credito_percent", SqlDbType.Decimal).Value = model.cbs_credito_percent;
                    cmd.Parameters.Add("@cbs_credito_valor", SqlDbType.Decimal).Value = model.cbs_credito_valor;
                    // String values bound as NVarChar without a size take their length from the
                    // value. A string property that is null leaves its parameter with no value,
                    // which SqlClient treats as not supplied, and the statement fails. Text fields
                    // therefore need at least an empty string.
                    cmd.Parameters.Add("@is_base_tipo", SqlDbType.NVarChar).Value = model.is_base_tipo;
                    cmd.Parameters.Add("@is_base_valor", SqlDbType.Decimal).Value = model.is_base_valor;
                    cmd.Parameters.Add("@is_aliquota", SqlDbType.Decimal).Value = model.is_aliquota;
                    cmd.Parameters.Add("@is_valor", SqlDbType.Decimal).Value = model.is_valor;
                    cmd.Parameters.Add("@ibs_reducao_aliquota", SqlDbType.Decimal).Value = model.ibs_reducao_aliquota;
                    cmd.Parameters.Add("@cbs_reducao_aliquota", SqlDbType.Decimal).Value = model.cbs_reducao_aliquota;
                    cmd.Parameters.Add("@cst_ibs_cbs", SqlDbType.NVarChar).Value = model.cst_ibs_cbs;
                    cmd.Parameters.Add("@cclasstrib_codigo", SqlDbType.NVarChar).Value = model.cclasstrib_codigo;
                    cmd.Parameters.Add("@aliquota_icms_estornado", SqlDbType.Decimal).Value = model.aliquota_icms_estornado;
                    cmd.Parameters.Add("@valor_icms_estornado", SqlDbType.Decimal).Value = model.valor_icms_estornado;
                    cmd.Parameters.Add("@margem_lucro1", SqlDbType.Decimal).Value = model.margem_lucro1;
                    cmd.Parameters.Add("@base_icms_mva", SqlDbType.Decimal).Value = model.base_icms_MVA;
                    cmd.Parameters.Add("@mva", SqlDbType.Decimal).Value = model.MVA;
                    cmd.Parameters.Add("@substituicao_tributacao_nao_incluso_nf", SqlDbType.NVarChar).Value = model.substituicao_tributacao_nao_incluso_nf;
                    cmd.Parameters.Add("@frete_naoincluso_nf", SqlDbType.NVarChar).Value = model.frete_naoincluso_nf;
                    cmd.Parameters.Add("@despesa_naoincluso_nf", SqlDbType.NVarChar).Value = model.despesa_naoincluso_nf;
                    cmd.Parameters.Add("@seguro_naoincluso_nf", SqlDbType.NVarChar).Value = model.seguro_naoincluso_nf;
                    cmd.Parameters.Add("@valor_icms_st_nao_incluso", SqlDbType.Decimal).Value = model.valor_icms_st_nao_incluso;
                    cmd.Parameters.Add("@valor_frete_nao_incluso", SqlDbType.Decimal).Value = model.valor_frete_nao_incluso;
                    // The model property is valor_despesas_nao_incluso (plural), while the column
                    // and parameter are valor_despesa_nao_incluso. Every mapper in this class uses
                    // the plural property, so renaming either side means changing all of them.
                    cmd.Parameters.Add("@valor_despesa_nao_incluso", SqlDbType.Decimal).Value = model.valor_despesas_nao_incluso;
                    cmd.Parameters.Add("@valor_seguro_nao_incluso", SqlDbType.Decimal).Value = model.valor_seguro_nao_incluso;
                    cmd.Parameters.Add("@valor_icms_desonerado", SqlDbType.Decimal).Value = model.valor_icms_desonerado;
                    cmd.Parameters.Add("@valor_FCP", SqlDbType.Decimal).Value = model.valor_FCP;
                    cmd.Parameters.Add("@valor_FCP_ST", SqlDbType.Decimal).Value = model.valor_FCP_ST;
                    cmd.Parameters.Add("@base_FCP", SqlDbType.Decimal).Value = model.base_FCP;
                    cmd.Parameters.Add("@base_FCP_ST", SqlDbType.Decimal).Value = model.base_FCP_ST;
                    cmd.Parameters.Add("@aliquota_FCP", SqlDbType.Decimal).Value = model.aliquota_FCP;
                    cmd.Parameters.Add("@aliquota_FCP_ST", SqlDbType.Decimal).Value = model.aliquota_FCP_ST;
                    // numero_item is written here but is not part of sSqlPadrao, so none of the
                    // full readers load it back. Among the updates in this class, only
                    // AtualizaNumeroItens changes it later.
                    cmd.Parameters.Add("@numero_item", SqlDbType.Int).Value = model.numero_item;
                    cmd.Parameters.Add("@quantidade_unitaria", SqlDbType.Decimal).Value = model.quantidade_unitaria;
                    cmd.Parameters.Add("@conferido", SqlDbType.NVarChar).Value = model.conferido;
                    cmd.Parameters.Add("@natureza_base_calculo_pis_cofins", SqlDbType.NVarChar).Value = model.natureza_base_calculo_pis_cofins;
                    cmd.Parameters.Add("@tipo_credito_pis_cofins", SqlDbType.NVarChar).Value = model.tipo_credito_pis_cofins;
                    cmd.Parameters.Add("@margem_lucro2", SqlDbType.Decimal).Value = model.margem_lucro2;
                    cmd.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = model.nf_entrada_id;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@ref_fornecedor", SqlDbType.NVarChar).Value = model.ref_fornecedor;
                    cmd.Parameters.Add("@unidademedida_id", SqlDbType.Int).Value = model.unidademedida_id;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@quantidade_embalagem", SqlDbType.Decimal).Value = model.quantidade_embalagem;
                    cmd.Parameters.Add("@preco_custo_fornecedor", SqlDbType.Decimal).Value = model.preco_custo_fornecedor;
                    cmd.Parameters.Add("@valor_total", SqlDbType.Decimal).Value = model.valor_total;
                    cmd.Parameters.Add("@preco_custo_descontado", SqlDbType.Decimal).Value = model.preco_custo_descontado;
                    cmd.Parameters.Add("@preco_custo_liquido", SqlDbType.Decimal).Value = model.preco_custo_liquido;
                    cmd.Parameters.Add("@preco_custo_final", SqlDbType.Decimal).Value = model.preco_custo_final;
                    cmd.Parameters.Add("@preco_venda_atual", SqlDbType.Decimal).Value = model.preco_venda_atual;
                    cmd.Parameters.Add("@preco_venda_sugerido", SqlDbType.Decimal).Value = model.preco_venda_sugerido;
                    cmd.Parameters.Add("@margem_padrao", SqlDbType.Decimal).Value = model.margem_padrao;
                    cmd.Parameters.Add("@margem_lucro", SqlDbType.Decimal).Value = model.margem_lucro;
                    cmd.Parameters.Add("@markup", SqlDbType.Decimal).Value = model.markup;
                    cmd.Parameters.Add("@valor_frete", SqlDbType.Decimal).Value = model.valor_frete;
                    cmd.Parameters.Add("@valor_ipi", SqlDbType.Decimal).Value = model.valor_ipi;
                    cmd.Parameters.Add("@valor_despesas", SqlDbType.Decimal).Value = model.valor_despesas;
                    cmd.Parameters.Add("@valor_seguro", SqlDbType.Decimal).Value = model.valor_seguro;
                    cmd.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    cmd.Parameters.Add("@valor_icms", SqlDbType.Decimal).Value = model.valor_icms;
                    cmd.Parameters.Add("@valor_iss", SqlDbType.Decimal).Value = model.valor_iss;
                    // PIS and COFINS are rounded to two places in C# before the insert.
                    // decimal.Round without a mode rounds halves to even, so 1.245 and 1.235 both
                    // become 1.24. AtualizarRegistro instead rounds in SQL with ROUND, which
                    // rounds halves away from zero, so the same 1.245 is stored as 1.25 on an
                    // update.
                    cmd.Parameters.Add("@valor_pis", SqlDbType.Decimal).Value = decimal.Round(model.valor_pis, 2); ;
                    cmd.Parameters.Add("@valor_cofins", SqlDbType.Decimal).Value = decimal.Round(model.valor_cofins, 2); ;
                    cmd.Parameters.Add("@valor_inss", SqlDbType.Decimal).Value = model.valor_inss;
                    cmd.Parameters.Add("@valor_bonificacao", SqlDbType.Decimal).Value = model.valor_bonificacao;
                    cmd.Parameters.Add("@valor_despesa_financeira", SqlDbType.Decimal).Value = model.valor_despesa_financeira;
                    cmd.Parameters.Add("@valor_icms_st", SqlDbType.Decimal).Value = model.valor_icms_st;
                    cmd.Parameters.Add("@valor_pauta_fiscal", SqlDbType.Decimal).Value = model.valor_pauta_fiscal;
                    cmd.Parameters.Add("@valor_antecipacao_parcial", SqlDbType.Decimal).Value = model.valor_antecipacao_parcial;
                    cmd.Parameters.Add("@valor_simples_nacional", SqlDbType.Decimal).Value = model.valor_simples_nacional;
                    cmd.Parameters.Add("@percentual_frete", SqlDbType.Decimal).Value = model.percentual_frete;
                    cmd.Parameters.Add("@percentual_ipi", SqlDbType.Decimal).Value = model.percentual_ipi;
                    cmd.Parameters.Add("@percentual_despesas", SqlDbType.Decimal).Value = model.percentual_despesas;
                    cmd.Parameters.Add("@percentual_seguro", SqlDbType.Decimal).Value = model.percentual_seguro;
                    cmd.Parameters.Add("@percentual_desconto", SqlDbType.Decimal).Value = model.percentual_desconto;
                    cmd.Parameters.Add("@percentual_mva", SqlDbType.Decimal).Value = model.percentual_mva;
                    cmd.Parameters.Add("@percentual_inss", SqlDbType.Decimal).Value = model.percentual_inss;
                    cmd.Parameters.Add("@percentual_antecipacao_parcial", SqlDbType.Decimal).Value = model.percentual_antecipacao_parcial;
                    cmd.Parameters.Add("@percentual_despesa_financeira", SqlDbType.Decimal).Value = model.percentual_despesa_financeira;
                    cmd.Parameters.Add("@aliquota_icms_credito", SqlDbType.Decimal).Value = model.aliquota_icms_credito;
                    cmd.Parameters.Add("@aliquota_icms_debito", SqlDbType.Decimal).Value = model.aliquota_icms_debito;
                    cmd.Parameters.Add("@aliquota_icms_st_credito", SqlDbType.Decimal).Value = model.aliquota_icms_st_credito;
                    cmd.Parameters.Add("@aliquota_icms_st_debito", SqlDbType.Decimal).Value = model.aliquota_icms_st_debito;
                    cmd.Parameters.Add("@aliquota_iss", SqlDbType.Decimal).Value = model.aliquota_iss;
                    cmd.Parameters.Add("@aliquota_pis", SqlDbType.Decimal).Value = model.aliquota_pis;
                    cmd.Parameters.Add("@aliquota_cofins", SqlDbType.Decimal).Value = model.aliquota_cofins;
                    cmd.Parameters.Add("@aliquota_simples_nacional", SqlDbType.Decimal).Value = model.aliquota_simples_nacional;
                    cmd.Parameters.Add("@base_calc_simples_nacional", SqlDbType.Decimal).Value = model.base_calc_simples_nacional;
                    cmd.Parameters.Add("@base_calc_icms", SqlDbType.Decimal).Value = model.base_calc_icms;
                    cmd.Parameters.Add("@base_calc_icms_st", SqlDbType.Decimal).Value = model.base_calc_icms_st;
                    cmd.Parameters.Add("@base_pis", SqlDbType.Decimal).Value = model.base_pis;
                    cmd.Parameters.Add("@base_cofins", SqlDbType.Decimal).Value = model.base_cofins;
                    cmd.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = model.cfop;
                    cmd.Parameters.Add("@cst", SqlDbType.NVarChar).Value = model.cst;
                    cmd.Parameters.Add("@cst_pis_cofins", SqlDbType.NVarChar).Value = model.cst_pis_cofins;
                    cmd.Parameters.Add("@tipo_pis_cofins_id", SqlDbType.Int).Value = model.tipo_pis_cofins_id;
                    cmd.Parameters.Add("@cod_natureza_receita", SqlDbType.NVarChar).Value = model.cod_natureza_receita;
                    cmd.Parameters.Add("@reducao_base_caulculo", SqlDbType.Decimal).Value = model.reducao_base_caulculo;
                    cmd.Parameters.Add("@local_estoque_id", SqlDbType.Int).Value = model.local_estoque_id;
                    cmd.Parameters.Add("@marcacao_preco", SqlDbType.NVarChar).Value = model.marcacao_preco;
                    // data_validade is a nullable DateTime. An item with no expiry is stored as
                    // SQL NULL by binding DBNull.Value, and the readers turn that NULL back into a
                    // null.
                    if (model.data_validade != null)
                    {
                        cmd.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = model.data_validade;
                    }
                    else
                    {
                        cmd.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    cmd.Parameters.Add("@lote", SqlDbType.NVarChar).Value = model.lote;
                    // Output parameter that carries the new identity. AddWithValue infers Int from
                    // the literal 0. The direction must be Output for the value assigned by SET
                    // @id to come back after ExecuteNonQuery.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // The transaction is attached only when one is given. A caller holding a
                    // transaction on this connection must pass it, because SqlClient rejects a
                    // command without it. With null, the insert commits at once.
                    if (tran != null)
                        cmd.Transaction = tran;
                    cmd.ExecuteNonQuery();
                    // The output value is available only after ExecuteNonQuery completes. It is
                    // written into the caller's model, so the object returned and the argument are
                    // one instance carrying the new id.
                    model.nf_entrada_itens_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // Errors from the schema check, the parameter binding or the INSERT all reach the
                // caller from here. Nothing is rolled back in this method, so the caller's
                // transaction decides what is undone.
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Rewrites every listed column of one item, found by nf_entrada_itens_id, from the model.
        /// Unlike InserirRegistro it also writes quantidade_anterior and consolida_estoque. It
        /// leaves numero_item and ind_tot untouched, so it needs no schema check. An id that
        /// matches no row updates nothing and raises no error.
        /// </summary>
        public void AtualizarRegistro(NfEntradaItens model, SqlTransaction tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // PIS and COFINS are rounded inside the statement, while every other value is
                    // stored as bound. nf_entrada_id and produto_id are in the SET list, so this
                    // update can also move an item to another entry or another product.
                    cmd.CommandText = @" UPDATE nf_entrada_itens 
 SET        nf_entrada_id = @nf_entrada_id , 
 produto_id =  @produto_id  , 
 ref_fornecedor =  @ref_fornecedor  , 
 unidademedida_id =  @unidademedida_id  , 
 quantidade =  @quantidade  , 
quantidade_unitaria = @quantidade_unitaria ,
 quantidade_embalagem =  @quantidade_embalagem  , 
 preco_custo_fornecedor =  @preco_custo_fornecedor  , 
 preco_custo_descontado =  @preco_custo_descontado  , 
 preco_custo_liquido =  @preco_custo_liquido  , 
 preco_custo_final =  @preco_custo_final  , 
 preco_venda_atual =  @preco_venda_atual  , 
 preco_venda_sugerido =  @preco_venda_sugerido  , 
 margem_padrao =  @margem_padrao  , 
 margem_lucro =  @margem_lucro  , 
 markup =  @markup  , 
 valor_frete =  @valor_frete  , 
 valor_ipi =  @valor_ipi  , 
 valor_despesas =  @valor_despesas  , 
 valor_seguro =  @valor_seguro  , 
 valor_desconto =  @valor_desconto  , 
 valor_icms =  @valor_icms  , 
 valor_iss =  @valor_iss  , 
 valor_pis =  round(@valor_pis,2)  , 
 valor_cofins =  round(@valor_cofins,2)  , 
 valor_inss =  @valor_inss  , 
 valor_bonificacao =  @valor_bonificacao  , 
 valor_despesa_financeira =  @valor_despesa_financeira  , 
 valor_icms_st =  @valor_icms_st  , 
 valor_pauta_fiscal =  @valor_pauta_fiscal  , 
 valor_antecipacao_parcial =  @valor_antecipacao_parcial  , 
 valor_simples_nacional =  @valor_simples_nacional  , 
 percentual_frete =  @percentual_frete  , 
 percentual_ipi =  @percentual_ipi  , 
 percentual_despesas =  @percentual_despesas  , 
 percentual_seguro =  @percentual_seguro  , 
 percentual_desconto =  @percentual_desconto  , 
 percentual_mva =  @percentual_mva  , 
 percentual_inss =  @percentual_inss  , 
 percentual_antecipacao_parcial =  @percentual_antecipacao_parcial  , 
 percentual_despesa_financeira =  @percentual_despesa_financeira  , 
 aliquota_icms_credito =  @aliquota_icms_credito  , 
 aliquota_icms_debito =  @aliquota_icms_debito  , 
 aliquota_icms_st_credito =  @aliquota_icms_st_credito  , 
 aliquota_icms_st_debito =  @aliquota_icms_st_debito  , 
 aliquota_iss =  @aliquota_iss  , 
 aliquota_pis =  @aliquota_pis  , 
 aliquota_cofins =  @aliquota_cofins  , 
 aliquota_simples_nacional =  @aliquota_simples_nacional  , 
 base_calc_simples_nacional =  @base_calc_simples_nacional  , 
 base_calc_icms =  @base_calc_icms  , 
 base_calc_icms_st =  @base_calc_icms_st  , 
 base_pis =  @base_pis  , 
 base_cofins =  @base_cofins  , 
 cfop =  @cfop  , 
 cst =  @cst  , 
 cst_pis_cofins =  @cst_pis_cofins  , 
 tipo_pis_cofins_id =  @tipo_pis_cofins_id  , 
 cod_natureza_receita =  @cod_natureza_receita  , 
 reducao_base_caulculo =  @reducao_base_caulculo  , 
 local_estoque_id =  @local_estoque_id  , 
 marcacao_preco =  @marcacao_preco  , 
 data_validade =  @data_validade  , 
 lote  = @lote ,
quantidade_anterior = @quantidade_anterior,
 valor_total = @valor_total,
 consolida_estoque = @consolida_estoque ,
margem_lucro2 = @margem_lucro2 ,  
natureza_base_calculo_pis_cofins = @natureza_base_calculo_pis_cofins ,
valor_frete_nao_incluso = @valor_frete_nao_incluso ,
valor_despesa_nao_incluso = @valor_despesa_nao_incluso ,   
valor_seguro_nao_incluso = @valor_seguro_nao_incluso ,
valor_icms_st_nao_incluso = @valor_icms_st_nao_incluso ,   
substituicao_tributacao_nao_incluso_nf = @substituicao_tributacao_nao_incluso_nf,   
frete_naoincluso_nf = @frete_naoincluso_nf ,   
despesa_naoincluso_nf = @despesa_naoincluso_nf ,   
seguro_naoincluso_nf = @seguro_naoincluso_nf ,   
conferido = @conferido ,
valor_FCP = @valor_FCP,  
 valor_FCP_ST = @valor_FCP_ST,  
 base_FCP = @base_FCP,  
 base_FCP_ST = @base_FCP_ST,  
 aliquota_FCP = @aliquota_FCP,  
 aliquota_FCP_ST = @aliquota_FCP_ST,  
 valor_icms_desonerado = @valor_icms_desonerado, 
 ibs_aliquota_uf = @ibs_aliquota_uf,
 ibs_valor_uf = @ibs_valor_uf,
 ibs_aliquota_mun = @ibs_aliquota_mun,
 ibs_valor_mun = @ibs_valor_mun,
 ibs_credito_percent_uf = @ibs_credito_percent_uf,
 ibs_credito_valor_uf = @ibs_credito_valor_uf,
 cbs_ibs_base = @cbs_ibs_base,
 cbs_aliquota = @cbs_aliquota,
 cbs_valor_diferimento = @cbs_valor_diferimento,
 cbs_valor = @cbs_valor,
 cbs_valor_tributo_dev = @cbs_valor_tributo_dev,
 ibs_valor_tributo_dev_uf = @ibs_valor_tributo_dev_uf,
 ibs_valor_tributo_dev_mun = @ibs_valor_tributo_dev_mun,
 cbs_percentual_diferimento = @cbs_percentual_diferimento,
 ibs_valor_diferimento_uf = @ibs_valor_diferimento_uf,
 ibs_valor_diferimento_mun = @ibs_valor_diferimento_mun,
 ibs_percentual_diferimento_uf = @ibs_percentual_diferimento_uf,
 ibs_percentual_diferimento_mun = @ibs_percentual_diferimento_mun,
 cbs_credito_percent = @cbs_credito_percent,
 cbs_credito_valor = @cbs_credito_valor,
 is_base_tipo = @is_base_tipo,
 is_base_valor = @is_base_valor,
 is_aliquota = @is_aliquota,
 is_valor = @is_valor,
 ibs_reducao_aliquota = @ibs_reducao_aliquota,
 cbs_reducao_aliquota = @cbs_reducao_aliquota,
 cbs_cod_credito_presumido = @cbs_cod_credito_presumido,
 ibs_cod_credito_presumido = @ibs_cod_credito_presumido,
 cst_ibs_cbs = @cst_ibs_cbs,
 cclasstrib_codigo = @cclasstrib_codigo,
 mva = @mva,
  margem_lucro1 = @margem_lucro1,
  aliquota_icms_estornado = @aliquota_icms_estornado,
  valor_icms_estornado = @valor_icms_estornado,
 base_icms_mva = @base_icms_mva,
 tipo_credito_pis_cofins = @tipo_credito_pis_cofins  
 WHERE nf_entrada_itens_id = @nf_entrada_itens_id";

                    cmd.Parameters.Add("@cbs_cod_credito_presumido", SqlDbType.Int).Value = model.cbs_cod_credito_presumido;
                    cmd.Parameters.Add("@ibs_cod_credito_presumido", SqlDbType.Int).Value = model.ibs_cod_credito_presumido;
                    cmd.Parameters.Add("@cbs_valor_tributo_dev", SqlDbType.Decimal).Value = model.cbs_valor_tributo_dev;
                    cmd.Parameters.Add("@ibs_valor_tributo_dev_uf", SqlDbType.Decimal).Value = model.ibs_valor_tributo_dev_uf;
                    cmd.Parameters.Add("@ibs_valor_tributo_dev_mun", SqlDbType.Decimal).Value = model.ibs_valor_tributo_dev_mun;
                    cmd.Parameters.Add("@ibs_percentual_diferimento_uf", SqlDbType.Decimal).Value = model.ibs_percentual_diferimento_uf;
                    cmd.Parameters.Add("@ibs_percentual_diferimento_mun", SqlDbType.Decimal).Value = model.ibs_percentual_diferimento_mun;
                    cmd.Parameters.Add("@cbs_percentual_diferimento", SqlDbType.Decimal).Value = model.cbs_percentual_diferimento;
                    cmd.Parameters.Add("@ibs_valor_diferimento_uf", SqlDbType.Decimal).Value = model.ibs_valor_diferimento_uf;
                    cmd.Parameters.Add("@ibs_valor_diferimento_mun", SqlDbType.Decimal).Value = model.ibs_valor_diferimento_mun;
                    cmd.Parameters.Add("@cbs_valor_diferimento", SqlDbType.Decimal).Value = model.cbs_valor_diferimento;
                    cmd.Parameters.Add("@ibs_aliquota_uf", SqlDbType.Decimal).Value = model.ibs_aliquota_uf;
                    cmd.Parameters.Add("@ibs_valor_uf", SqlDbType.Decimal).Value = model.ibs_valor_uf;
                    cmd.Parameters.Add("@ibs_aliquota_mun", SqlDbType.Decimal).Value = model.ibs_aliquota_mun;
                    cmd.Parameters.Add("@ibs_valor_mun", SqlDbType.Decimal).Value = model.ibs_valor_mun;
                    cmd.Parameters.Add("@ibs_credito_percent_uf", SqlDbType.Decimal).Value = model.ibs_credito_percent_uf;
                    cmd.Parameters.Add("@ibs_credito_valor_uf", SqlDbType.Decimal).Value = model.ibs_credito_valor_uf;
                    cmd.Parameters.Add("@cbs_ibs_base", SqlDbType.Decimal).Value = model.cbs_ibs_base;
                    cmd.Parameters.Add("@cbs_aliquota", SqlDbType.Decimal).Value = model.cbs_aliquota;
                    cmd.Parameters.Add("@cbs_valor", SqlDbType.Decimal).Value = model.cbs_valor;
                    cmd.Parameters.Add("@cbs_credito_percent", SqlDbType.Decimal).Value = model.cbs_credito_percent;
                    cmd.Parameters.Add("@cbs_credito_valor", SqlDbType.Decimal).Value = model.cbs_credito_valor;
                    cmd.Parameters.Add("@is_base_tipo", SqlDbType.NVarChar).Value = model.is_base_tipo;
                    cmd.Parameters.Add("@is_base_valor", SqlDbType.Decimal).Value = model.is_base_valor;
                    cmd.Parameters.Add("@is_aliquota", SqlDbType.Decimal).Value = model.is_aliquota;
                    cmd.Parameters.Add("@is_valor", SqlDbType.Decimal).Value = model.is_valor;
                    cmd.Parameters.Add("@ibs_reducao_aliquota", SqlDbType.Decimal).Value = model.ibs_reducao_aliquota;
                    cmd.Parameters.Add("@cbs_reducao_aliquota", SqlDbType.Decimal).Value = model.cbs_reducao_aliquota;
                    cmd.Parameters.Add("@cst_ibs_cbs", SqlDbType.NVarChar).Value = model.cst_ibs_cbs;
                    cmd.Parameters.Add("@cclasstrib_codigo", SqlDbType.NVarChar).Value = model.cclasstrib_codigo;
                    cmd.Parameters.Add("@aliquota_icms_estornado", SqlDbType.Decimal).Value = model.aliquota_icms_estornado;
                    cmd.Parameters.Add("@valor_icms_estornado", SqlDbType.Decimal).Value = model.valor_icms_estornado;
                    cmd.Parameters.Add("@margem_lucro1", SqlDbType.Decimal).Value = model.margem_lucro1;
                    cmd.Parameters.Add("@base_icms_mva", SqlDbType.Decimal).Value = model.base_icms_MVA;
                    cmd.Parameters.Add("@mva", SqlDbType.Decimal).Value = model.MVA;
                    cmd.Parameters.Add("@substituicao_tributacao_nao_incluso_nf", SqlDbType.NVarChar).Value = model.substituicao_tributacao_nao_incluso_nf;
                    cmd.Parameters.Add("@frete_naoincluso_nf", SqlDbType.NVarChar).Value = model.frete_naoincluso_nf;
                    cmd.Parameters.Add("@despesa_naoincluso_nf", SqlDbType.NVarChar).Value = model.despesa_naoincluso_nf;
                    cmd.Parameters.Add("@seguro_naoincluso_nf", SqlDbType.NVarChar).Value = model.seguro_naoincluso_nf;
                    cmd.Parameters.Add("@valor_icms_st_nao_incluso", SqlDbType.Decimal).Value = model.valor_icms_st_nao_incluso;
                    cmd.Parameters.Add("@valor_frete_nao_incluso", SqlDbType.Decimal).Value = model.valor_frete_nao_incluso;
                    cmd.Parameters.Add("@valor_despesa_nao_incluso", SqlDbType.Decimal).Value = model.valor_despesas_nao_incluso;
                    cmd.Parameters.Add("@valor_seguro_nao_incluso", SqlDbType.Decimal).Value = model.valor_seguro_nao_incluso;
                    cmd.Parameters.Add("@valor_icms_desonerado", SqlDbType.Decimal).Value = model.valor_icms_desonerado;
                    cmd.Parameters.Add("@valor_FCP", SqlDbType.Decimal).Value = model.valor_FCP;
                    cmd.Parameters.Add("@valor_FCP_ST", SqlDbType.Decimal).Value = model.valor_FCP_ST;
                    cmd.Parameters.Add("@base_FCP", SqlDbType.Decimal).Value = model.base_FCP;
                    cmd.Parameters.Add("@base_FCP_ST", SqlDbType.Decimal).Value = model.base_FCP_ST;
                    cmd.Parameters.Add("@aliquota_FCP", SqlDbType.Decimal).Value = model.aliquota_FCP;
                    cmd.Parameters.Add("@aliquota_FCP_ST", SqlDbType.Decimal).Value = model.aliquota_FCP_ST;
                    cmd.Parameters.Add("@quantidade_unitaria", SqlDbType.Decimal).Value = model.quantidade_unitaria;
                    cmd.Parameters.Add("@conferido", SqlDbType.NVarChar).Value = model.conferido;
                    cmd.Parameters.Add("@natureza_base_calculo_pis_cofins", SqlDbType.NVarChar).Value = model.natureza_base_calculo_pis_cofins;
                    cmd.Parameters.Add("@tipo_credito_pis_cofins", SqlDbType.NVarChar).Value = model.tipo_credito_pis_cofins;
                    cmd.Parameters.Add("@margem_lucro2", SqlDbType.Decimal).Value = model.margem_lucro2;
                    cmd.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = model.nf_entrada_id;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@ref_fornecedor", SqlDbType.NVarChar).Value = model.ref_fornecedor;
                    cmd.Parameters.Add("@unidademedida_id", SqlDbType.Int).Value = model.unidademedida_id;
                    cmd.Parameters.Add("@quantidade_anterior", SqlDbType.Decimal).Value = model.quantidade_anterior;
                    cmd.Parameters.Add("@consolida_estoque", SqlDbType.NVarChar).Value = model.consolida_estoque;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@quantidade_embalagem", SqlDbType.Decimal).Value = model.quantidade_embalagem;
                    cmd.Parameters.Add("@preco_custo_fornecedor", SqlDbType.Decimal).Value = model.preco_custo_fornecedor;
                    cmd.Parameters.Add("@valor_total", SqlDbType.Decimal).Value = model.valor_total;
                    cmd.Parameters.Add("@preco_custo_descontado", SqlDbType.Decimal).Value = model.preco_custo_descontado;
                    cmd.Parameters.Add("@preco_custo_liquido", SqlDbType.Decimal).Value = model.preco_custo_liquido;
                    cmd.Parameters.Add("@preco_custo_final", SqlDbType.Decimal).Value = model.preco_custo_final;
                    cmd.Parameters.Add("@preco_venda_atual", SqlDbType.Decimal).Value = model.preco_venda_atual;
                    cmd.Parameters.Add("@preco_venda_sugerido", SqlDbType.Decimal).Value = model.preco_venda_sugerido;
                    cmd.Parameters.Add("@margem_padrao", SqlDbType.Decimal).Value = model.margem_padrao;
                    cmd.Parameters.Add("@margem_lucro", SqlDbType.Decimal).Value = model.margem_lucro;
                    cmd.Parameters.Add("@markup", SqlDbType.Decimal).Value = model.markup;
                    cmd.Parameters.Add("@valor_frete", SqlDbType.Decimal).Value = model.valor_frete;
                    cmd.Parameters.Add("@valor_ipi", SqlDbType.Decimal).Value = model.valor_ipi;
                    cmd.Parameters.Add("@valor_despesas", SqlDbType.Decimal).Value = model.valor_despesas;
                    cmd.Parameters.Add("@valor_seguro", SqlDbType.Decimal).Value = model.valor_seguro;
                    cmd.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    cmd.Parameters.Add("@valor_icms", SqlDbType.Decimal).Value = model.valor_icms;
                    cmd.Parameters.Add("@valor_iss", SqlDbType.Decimal).Value = model.valor_iss;
                    // Bound unrounded, because the statement's round(@valor_pis,2) and
                    // round(@valor_cofins,2) do the rounding. A value of 2.005, for example, is
                    // stored as 2.01.
                    cmd.Parameters.Add("@valor_pis", SqlDbType.Decimal).Value = model.valor_pis;
                    cmd.Parameters.Add("@valor_cofins", SqlDbType.Decimal).Value = model.valor_cofins;
                    cmd.Parameters.Add("@valor_inss", SqlDbType.Decimal).Value = model.valor_inss;
                    cmd.Parameters.Add("@valor_bonificacao", SqlDbType.Decimal).Value = model.valor_bonificacao;
                    cmd.Parameters.Add("@valor_despesa_financeira", SqlDbType.Decimal).Value = model.valor_despesa_financeira;
                    cmd.Parameters.Add("@valor_icms_st", SqlDbType.Decimal).Value = model.valor_icms_st;
                    cmd.Parameters.Add("@valor_pauta_fiscal", SqlDbType.Decimal).Value = model.valor_pauta_fiscal;
                    cmd.Parameters.Add("@valor_antecipacao_parcial", SqlDbType.Decimal).Value = model.valor_antecipacao_parcial;
                    cmd.Parameters.Add("@valor_simples_nacional", SqlDbType.Decimal).Value = model.valor_simples_nacional;
                    cmd.Parameters.Add("@percentual_frete", SqlDbType.Decimal).Value = model.percentual_frete;
                    cmd.Parameters.Add("@percentual_ipi", SqlDbType.Decimal).Value = model.percentual_ipi;
                    cmd.Parameters.Add("@percentual_despesas", SqlDbType.Decimal).Value = model.percentual_despesas;
                    cmd.Parameters.Add("@percentual_seguro", SqlDbType.Decimal).Value = model.percentual_seguro;
                    cmd.Parameters.Add("@percentual_desconto", SqlDbType.Decimal).Value = model.percentual_desconto;
                    cmd.Parameters.Add("@percentual_mva", SqlDbType.Decimal).Value = model.percentual_mva;
                    cmd.Parameters.Add("@percentual_inss", SqlDbType.Decimal).Value = model.percentual_inss;
                    cmd.Parameters.Add("@percentual_antecipacao_parcial", SqlDbType.Decimal).Value = model.percentual_antecipacao_parcial;
                    cmd.Parameters.Add("@percentual_despesa_financeira", SqlDbType.Decimal).Value = model.percentual_despesa_financeira;
                    cmd.Parameters.Add("@aliquota_icms_credito", SqlDbType.Decimal).Value = model.aliquota_icms_credito;
                    cmd.Parameters.Add("@aliquota_icms_debito", SqlDbType.Decimal).Value = model.aliquota_icms_debito;
                    cmd.Parameters.Add("@aliquota_icms_st_credito", SqlDbType.Decimal).Value = model.aliquota_icms_st_credito;
                    cmd.Parameters.Add("@aliquota_icms_st_debito", SqlDbType.Decimal).Value = model.aliquota_icms_st_debito;
                    cmd.Parameters.Add("@aliquota_iss", SqlDbType.Decimal).Value = model.aliquota_iss;
                    cmd.Parameters.Add("@aliquota_pis", SqlDbType.Decimal).Value = model.aliquota_pis;
                    cmd.Parameters.Add("@aliquota_cofins", SqlDbType.Decimal).Value = model.aliquota_cofins;
                    cmd.Parameters.Add("@aliquota_simples_nacional", SqlDbType.Decimal).Value = model.aliquota_simples_nacional;
                    cmd.Parameters.Add("@base_calc_simples_nacional", SqlDbType.Decimal).Value = model.base_calc_simples_nacional;
                    cmd.Parameters.Add("@base_calc_icms", SqlDbType.Decimal).Value = model.base_calc_icms;
                    cmd.Parameters.Add("@base_calc_icms_st", SqlDbType.Decimal).Value = model.base_calc_icms_st;
                    cmd.Parameters.Add("@base_pis", SqlDbType.Decimal).Value = model.base_pis;
                    cmd.Parameters.Add("@base_cofins", SqlDbType.Decimal).Value = model.base_cofins;
                    cmd.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = model.cfop;
                    cmd.Parameters.Add("@cst", SqlDbType.NVarChar).Value = model.cst;
                    cmd.Parameters.Add("@cst_pis_cofins", SqlDbType.NVarChar).Value = model.cst_pis_cofins;
                    cmd.Parameters.Add("@tipo_pis_cofins_id", SqlDbType.Int).Value = model.tipo_pis_cofins_id;
                    cmd.Parameters.Add("@cod_natureza_receita", SqlDbType.NVarChar).Value = model.cod_natureza_receita;
                    cmd.Parameters.Add("@reducao_base_caulculo", SqlDbType.Decimal).Value = model.reducao_base_caulculo;
                    cmd.Parameters.Add("@local_estoque_id", SqlDbType.Int).Value = model.local_estoque_id;
                    cmd.Parameters.Add("@marcacao_preco", SqlDbType.NVarChar).Value = model.marcacao_preco;
                    // Same null handling as the insert, so a null data_validade on the model
                    // clears the stored date rather than keeping the old one.
                    if (model.data_validade != null)
                    {
                        cmd.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = model.data_validade;
                    }
                    else
                    {
                        cmd.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    cmd.Parameters.Add("@lote", SqlDbType.NVarChar).Value = model.lote;
                    // The key is the only value in the WHERE clause. Every other property
                    // overwrites its column, so a partly filled model writes its defaults over the
                    // row, for example 0 for every unset number.
                    cmd.Parameters.Add("@nf_entrada_itens_id", SqlDbType.Int).Value = model.nf_entrada_itens_id;
                    if (tran != null)
                        cmd.Transaction = tran;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets marcacao_preco to 'S' on one item and leaves the other columns as they are. Only
        /// the model's nf_entrada_itens_id is read, and running it twice gives the same result.
        /// </summary>
        public void AtualizaMarcacao(NfEntradaItens model, SqlTransaction Tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE nf_entrada_itens 
 SET  marcacao_preco =  'S' 
    WHERE nf_entrada_itens_id = @nf_entrada_itens_id";

                    cmd.Parameters.Add("@nf_entrada_itens_id", SqlDbType.Int).Value = model.nf_entrada_itens_id;
                    if (Tran != null)
                        cmd.Transaction = Tran;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets consolida_estoque to 'S' on one item. After this the item no longer matches
        /// ItensNaoConsolidado, which selects 'N', and it can now appear in ListarNotas, which
        /// selects 'S'. Only the model's id is read.
        /// </summary>
        public void AtualizaConsolidadaEstoque(NfEntradaItens model, SqlTransaction Tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE nf_entrada_itens 
 SET  consolida_estoque  =  'S' 
    WHERE nf_entrada_itens_id = @nf_entrada_itens_id";

                    cmd.Parameters.Add("@nf_entrada_itens_id", SqlDbType.Int).Value = model.nf_entrada_itens_id;
                    // The transaction is attached only when supplied. Inside a caller's
                    // transaction, the flag change commits or rolls back together with it.
                    if (Tran != null)
                        cmd.Transaction = Tran;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes one item by id and reports whether a row was removed. It returns true when
        /// ExecuteNonQuery counts at least one deleted row, and false when the id matched nothing.
        /// Errors from SQL Server surface as exceptions rather than as false.
        /// </summary>
        public bool ExcluirRegistro(NfEntradaItens model, SqlTransaction tran)
        {
            bool retorno = false;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @"DELETE FROM nf_entrada_itens 
 WHERE nf_entrada_itens_id=@Id";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.nf_entrada_itens_id;

                    if (tran != null)
                        cmd.Transaction = tran;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Writes the pricing results for one item: suggested sale price, the three margin fields,
        /// markup and final cost. Other cost and tax columns are not touched, so values computed
        /// for them must be saved through another update.
        /// </summary>
        public void AtualizarPrecoMargem(NfEntradaItens model, SqlTransaction Tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE nf_entrada_itens 
    SET preco_venda_sugerido = @preco_venda_sugerido,
        margem_lucro         = @margem_lucro,
        margem_lucro1        = @margem_lucro1,
        margem_lucro2        = @margem_lucro2,
        markup               = @markup,
        preco_custo_final    = @preco_custo_final
  WHERE nf_entrada_itens_id  = @nf_entrada_itens_id";

                    cmd.Parameters.Add("@preco_venda_sugerido", SqlDbType.Decimal).Value = model.preco_venda_sugerido;
                    cmd.Parameters.Add("@margem_lucro", SqlDbType.Decimal).Value = model.margem_lucro;
                    cmd.Parameters.Add("@margem_lucro1", SqlDbType.Decimal).Value = model.margem_lucro1;
                    cmd.Parameters.Add("@margem_lucro2", SqlDbType.Decimal).Value = model.margem_lucro2;
                    cmd.Parameters.Add("@markup", SqlDbType.Decimal).Value = model.markup;
                    cmd.Parameters.Add("@preco_custo_final", SqlDbType.Decimal).Value = model.preco_custo_final;
                    cmd.Parameters.Add("@nf_entrada_itens_id", SqlDbType.Int).Value = model.nf_entrada_itens_id;
                    // Attached to the caller's transaction when given, so this pricing change is
                    // undone along with everything else if that transaction rolls back.
                    if (Tran != null)
                        cmd.Transaction = Tran;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Loads one full item by id, or returns null when no row matches. Only Keys[0] is used, as
        /// the item id, and calling with no keys throws IndexOutOfRangeException. Columns are
        /// mapped by moving a running ordinal through the sSqlPadrao columns in order. The command
        /// carries no transaction.
        /// </summary>
        public NfEntradaItens LocalizarRegistro(params object[] Keys)
        {
            NfEntradaItens model = null;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + @" WHERE nf_entrada_itens_id=@Id";
                    // The Int parameter receives the raw object from Keys[0]. SqlClient converts
                    // it to int only when the command runs, so a key that cannot be converted
                    // fails at that point.
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    // r is the column ordinal: each field reads position r and then advances it.
                    // The assignments below must therefore stay in exactly the order of
                    // sSqlPadrao. An extra read or a missing r++ moves every later field onto the
                    // wrong column, which typically shows up as an InvalidCastException.
                    var r = 0;
                    using (var reader = cmd.ExecuteReader())
                    {
                        // HasRows separates no match, where model stays null, from a match. Only
                        // the first row is read.
                        if (reader.HasRows)
                        {
                            model = new NfEntradaItens();

                            reader.Read();
                            // Some columns are read without an IsDBNull check: the three ids,
                            // ref_fornecedor, unidademedida_id, quantidade, cfop, cst,
                            // cst_pis_cofins, tipo_pis_cofins_id, cod_natureza_receita,
                            // local_estoque_id, marcacao_preco, lote and consolida_estoque. Each
                            // must be non-NULL in the row, because a NULL there throws
                            // SqlNullValueException instead of falling back to a default.
                            model.nf_entrada_itens_id = reader.GetInt32(r);
                            r++;
                            model.nf_entrada_id = reader.GetInt32(r);
                            r++;
                            model.produto_id = reader.GetInt32(r);
                            r++;
                            model.ref_fornecedor = reader.GetString(r);
                            r++;
                            model.unidademedida_id = reader.GetInt32(r);
                            r++;
                            model.quantidade = reader.GetDecimal(r);
                            r++;
                            // Nullable numeric columns fall back to 0, so a stored NULL and a
                            // stored zero look the same on the model.
                            model.quantidade_embalagem = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.preco_custo_fornecedor = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.preco_custo_descontado = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.preco_custo_liquido = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.preco_custo_final = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.preco_venda_atual = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.preco_venda_sugerido = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.margem_padrao = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.margem_lucro = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.markup = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_frete = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_ipi = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_despesas = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_seguro = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_desconto = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_icms = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_iss = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_pis = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_cofins = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_inss = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_bonificacao = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_despesa_financeira = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_icms_st = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_pauta_fiscal = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_antecipacao_parcial = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_simples_nacional = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.percentual_frete = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.percentual_ipi = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.percentual_despesas = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.percentual_seguro = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.percentual_desconto = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.percentual_mva = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.percentual_inss = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.percentual_antecipacao_parcial = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.percentual_despesa_financeira = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_icms_credito = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_icms_debito = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_icms_st_credito = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_icms_st_debito = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_iss = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_pis = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_cofins = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_simples_nacional = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.base_calc_simples_nacional = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.base_calc_icms = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.base_calc_icms_st = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.base_pis = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.base_cofins = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cfop = reader.GetString(r);
                            r++;
                            model.cst = reader.GetString(r);
                            r++;
                            model.cst_pis_cofins = reader.GetString(r);
                            r++;
                            model.tipo_pis_cofins_id = reader.GetInt32(r);
                            r++;
                            model.cod_natureza_receita = reader.GetString(r);
                            r++;
                            model.reducao_base_caulculo = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.local_estoque_id = reader.GetInt32(r);
                            r++;
                            model.marcacao_preco = reader.GetString(r);
                            r++;
                            // data_validade keeps NULL as a null DateTime? rather than some
                            // default date, which matches how the insert and update write it.
                            model.data_validade = (!reader.IsDBNull(r) ? reader.GetDateTime(r) : default(DateTime?));
                            r++;
                            // lote is read and the ordinal advanced on one line; that advance is
                            // still needed before consolida_estoque is read.
                            model.lote = reader.GetString(r); r++;
                            model.consolida_estoque = reader.GetString(r);
                            r++;
                            model.quantidade_anterior = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_total = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.margem_lucro2 = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.natureza_base_calculo_pis_cofins = (!reader.IsDBNull(r) ? reader.GetString(r) : "");
                            r++;
                            model.tipo_credito_pis_cofins = (!reader.IsDBNull(r) ? reader.GetString(r) : "");
                            r++;
                            model.quantidade_unitaria = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            // conferido and the four not-included flags fall back to "N" when
                            // NULL. Other nullable text falls back to an empty string, except the
                            // two IBS/CBS codes further down, which get fixed codes.
                            model.conferido = (!reader.IsDBNull(r) ? reader.GetString(r) : "N");
                            r++;
                            model.base_FCP = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.base_FCP_ST = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_FCP = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_FCP_ST = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_FCP = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_FCP_ST = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_icms_desonerado = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_frete_nao_incluso = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_seguro_nao_incluso = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_despesas_nao_incluso = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_icms_st_nao_incluso = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            // The four flags are read in select order: ICMS ST, expense, freight,
                            // insurance. The INSERT lists freight before expense, but only the
                            // order in sSqlPadrao matters to this reader.
                            model.substituicao_tributacao_nao_incluso_nf = (!reader.IsDBNull(r) ? reader.GetString(r) : "N");
                            r++;
                            model.despesa_naoincluso_nf = (!reader.IsDBNull(r) ? reader.GetString(r) : "N");
                            r++;
                            model.frete_naoincluso_nf = (!reader.IsDBNull(r) ? reader.GetString(r) : "N");
                            r++;
                            model.seguro_naoincluso_nf = (!reader.IsDBNull(r) ? reader.GetString(r) : "N");
                            r++;

                            // MVA and base_icms_MVA are ordinals 87 and 88, read after the flags
                            // and before the columns from the joined tables.
                            model.MVA = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.base_icms_MVA = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;

                            // Ordinal 89 comes from nf_entrada through the join, and ordinal 90
                            // from produto. Neither column is written by InserirRegistro or
                            // AtualizarRegistro, so on the model they are context that is only
                            // read.
                            model.data_entrada = (!reader.IsDBNull(r) ? reader.GetDateTime(r) : default(DateTime?));
                            r++;

                            model.ean_principal = (!reader.IsDBNull(r) ? reader.GetString(r) : "");
                            r++;
                            model.margem_lucro1 = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_icms_estornado = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_icms_estornado = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            // From here the IBS, CBS and IS fields follow the select order, which
                            // differs from the INSERT column order; cbs_valor_diferimento, for
                            // example, is read before cbs_aliquota. Only the select order matters
                            // to this mapper.
                            model.cbs_ibs_base = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_aliquota_uf = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_valor_uf = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_aliquota_mun = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_valor_mun = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_credito_percent_uf = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_credito_valor_uf = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cbs_valor_diferimento = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cbs_aliquota = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cbs_valor = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cbs_credito_percent = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cbs_credito_valor = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.is_base_tipo = (!reader.IsDBNull(r) ? reader.GetString(r) : "");
                            r++;
                            model.is_base_valor = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.is_aliquota = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.is_valor = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_reducao_aliquota = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cbs_reducao_aliquota = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            // A NULL in cst_ibs_cbs or cclasstrib_codigo becomes the fixed codes
                            // "000" and "000001", so after a read these two properties are never
                            // empty because of a NULL column.
                            model.cst_ibs_cbs = (!reader.IsDBNull(r) ? reader.GetString(r) : "000");
                            r++;
                            model.cclasstrib_codigo = (!reader.IsDBNull(r) ? reader.GetString(r) : "000001");
                            r++;

                            // cbs_percentual_diferimento through ibs_valor_diferimento_mun are
                            // ordinals 114 to 121. The last two reads, 122 and 123, are the int
                            // credit codes, which fall back to 0.
                            model.cbs_percentual_diferimento = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cbs_valor_tributo_dev = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_valor_tributo_dev_uf = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_valor_tributo_dev_mun = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_percentual_diferimento_uf = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_percentual_diferimento_mun = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_valor_diferimento_uf = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_valor_diferimento_mun = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cbs_cod_credito_presumido = (!reader.IsDBNull(r) ? reader.GetInt32(r) : 0);
                            r++;
                            model.ibs_cod_credito_presumido = (!reader.IsDBNull(r) ? reader.GetInt32(r) : 0);
                            r++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Null when no row matched; otherwise a model with every column of sSqlPadrao set.
            return model;
        }

        /// <summary>
        /// Same full read as LocalizarRegistro, but the row must also belong to the given entry. An
        /// item id that exists under a different nf_entrada_id gives null.
        /// </summary>
        public NfEntradaItens LocalizarRegistroProduto(int nf_entrada_itens_id, int nf_entrada_id)
        {
            NfEntradaItens model = null;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + @" WHERE NE.nf_entrada_id=@nf_entrada_id and nf_entrada_itens_id=@nf_entrada_itens_id";
                    cmd.Parameters.Add("@nf_entrada_itens_id", SqlDbType.Int).Value = nf_entrada_itens_id;
                    // Both ids are bound as Int from typed arguments, so no conversion happens
                    // when the command runs, and a mismatched pair simply returns no row.
                    cmd.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = nf_entrada_id;
                    var r = 0;
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new NfEntradaItens();

                            reader.Read();
                            model.nf_entrada_itens_id = reader.GetInt32(r);
                            r++;
                            model.nf_entrada_id = reader.GetInt32(r);
                            r++;
                            model.produto_id = reader.GetInt32(r);
                            r++;
                            model.ref_fornecedor = reader.GetString(r);
                            r++;
                            model.unidademedida_id = reader.GetInt32(r);
                            r++;
                            model.quantidade = reader.GetDecimal(r);
                            r++;
                            model.quantidade_embalagem = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.preco_custo_fornecedor = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.preco_custo_descontado = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.preco_custo_liquido = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.preco_custo_final = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.preco_venda_atual = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.preco_venda_sugerido = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.margem_padrao = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.margem_lucro = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.markup = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_frete = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_ipi = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_despesas = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_seguro = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_desconto = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_icms = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_iss = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_pis = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_cofins = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_inss = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_bonificacao = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_despesa_financeira = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_icms_st = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_pauta_fiscal = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_antecipacao_parcial = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_simples_nacional = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.percentual_frete = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.percentual_ipi = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.percentual_despesas = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.percentual_seguro = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.percentual_desconto = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.percentual_mva = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.percentual_inss = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.percentual_antecipacao_parcial = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.percentual_despesa_financeira = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_icms_credito = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_icms_debito = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_icms_st_credito = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_icms_st_debito = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_iss = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_pis = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_cofins = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_simples_nacional = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.base_calc_simples_nacional = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.base_calc_icms = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.base_calc_icms_st = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.base_pis = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.base_cofins = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cfop = reader.GetString(r);
                            r++;
                            model.cst = reader.GetString(r);
                            r++;
                            model.cst_pis_cofins = reader.GetString(r);
                            r++;
                            model.tipo_pis_cofins_id = reader.GetInt32(r);
                            r++;
                            model.cod_natureza_receita = reader.GetString(r);
                            r++;
                            model.reducao_base_caulculo = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.local_estoque_id = reader.GetInt32(r);
                            r++;
                            model.marcacao_preco = reader.GetString(r);
                            r++;
                            model.data_validade = (!reader.IsDBNull(r) ? reader.GetDateTime(r) : default(DateTime?));
                            r++;
                            model.lote = reader.GetString(r); r++;
                            model.consolida_estoque = reader.GetString(r);
                            r++;
                            model.quantidade_anterior = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_total = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.margem_lucro2 = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.natureza_base_calculo_pis_cofins = (!reader.IsDBNull(r) ? reader.GetString(r) : "");
                            r++;
                            model.tipo_credito_pis_cofins = (!reader.IsDBNull(r) ? reader.GetString(r) : "");
                            r++;
                            model.quantidade_unitaria = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.conferido = (!reader.IsDBNull(r) ? reader.GetString(r) : "N");
                            r++;
                            model.base_FCP = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.base_FCP_ST = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_FCP = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_FCP_ST = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_FCP = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_FCP_ST = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_icms_desonerado = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_frete_nao_incluso = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_seguro_nao_incluso = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_despesas_nao_incluso = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_icms_st_nao_incluso = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.substituicao_tributacao_nao_incluso_nf = (!reader.IsDBNull(r) ? reader.GetString(r) : "N");
                            r++;
                            model.despesa_naoincluso_nf = (!reader.IsDBNull(r) ? reader.GetString(r) : "N");
                            r++;
                            model.frete_naoincluso_nf = (!reader.IsDBNull(r) ? reader.GetString(r) : "N");
                            r++;
                            model.seguro_naoincluso_nf = (!reader.IsDBNull(r) ? reader.GetString(r) : "N");
                            r++;

                            model.MVA = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.base_icms_MVA = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;

                            model.data_entrada = (!reader.IsDBNull(r) ? reader.GetDateTime(r) : default(DateTime?));
                            r++;

                            model.ean_principal = (!reader.IsDBNull(r) ? reader.GetString(r) : "");
                            r++;
                            model.margem_lucro1 = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.aliquota_icms_estornado = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.valor_icms_estornado = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cbs_ibs_base = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_aliquota_uf = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_valor_uf = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_aliquota_mun = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_valor_mun = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_credito_percent_uf = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_credito_valor_uf = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cbs_valor_diferimento = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cbs_aliquota = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cbs_valor = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cbs_credito_percent = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cbs_credito_valor = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.is_base_tipo = (!reader.IsDBNull(r) ? reader.GetString(r) : "");
                            r++;
                            model.is_base_valor = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.is_aliquota = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.is_valor = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_reducao_aliquota = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cbs_reducao_aliquota = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cst_ibs_cbs = (!reader.IsDBNull(r) ? reader.GetString(r) : "000");
                            r++;
                            model.cclasstrib_codigo = (!reader.IsDBNull(r) ? reader.GetString(r) : "000001");
                            r++;

                            model.cbs_percentual_diferimento = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cbs_valor_tributo_dev = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_valor_tributo_dev_uf = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_valor_tributo_dev_mun = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_percentual_diferimento_uf = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_percentual_diferimento_mun = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_valor_diferimento_uf = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.ibs_valor_diferimento_mun = (!reader.IsDBNull(r) ? reader.GetDecimal(r) : 0);
                            r++;
                            model.cbs_cod_credito_presumido = (!reader.IsDBNull(r) ? reader.GetInt32(r) : 0);
                            r++;
                            model.ibs_cod_credito_presumido = (!reader.IsDBNull(r) ? reader.GetInt32(r) : 0);
                            r++;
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
        /// Finds the most recent item a supplier sent under a given reference. It returns a model
        /// holding only produto_id, quantidade_embalagem and unidademedida_id, or null if that pair
        /// was never seen. Most recent means the highest nf_entrada_itens_id, not the latest date:
        /// items 40 and 57 with the same supplier and reference give the values of item 57. NULLs
        /// in the three columns become 0.
        /// </summary>
        public NfEntradaItens LocalizarReferencia(int CodFornecedor, string Referencia)
        {
            // The supplier is stored on the entry header and the reference on the item, so the
            // join links each item to its header's supplier. TOP 1 with the descending id order
            // keeps a single row.
            var Sql = "SELECT TOP 1 NI.produto_id, quantidade_embalagem, unidademedida_id " +
                      "  FROM nf_entrada NE	(NOLOCK)" +
                      "  INNER JOIN nf_entrada_itens NI (NOLOCK) ON (NI.nf_entrada_id = NE.nf_entrada_id) " +
                      "   WHERE NE.fornecedor_id =  @fornecedor_id AND NI.ref_fornecedor = @ref_fornecedor  " +
                      "  ORDER BY NI.nf_entrada_itens_id DESC ";

            // Stays null unless a row comes back, so a null return means that supplier never sent
            // that reference on any entry.
            NfEntradaItens model = null;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = Sql;
                    cmd.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = CodFornecedor;
                    // The reference is compared exactly, as NVarChar, under the column's
                    // collation.
                    cmd.Parameters.Add("@ref_fornecedor", SqlDbType.NVarChar).Value = Referencia;
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new NfEntradaItens();
                            reader.Read();
                            // Only these three properties are set; every other property of the
                            // returned model keeps its type's default.
                            model.produto_id = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                            model.quantidade_embalagem = reader.IsDBNull(1) ? 0 : reader.GetDecimal(1);
                            model.unidademedida_id = reader.IsDBNull(2) ? 0 : reader.GetInt32(2);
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
        /// Runs any SQL text the caller passes and returns every result row in a new DataTable.
        /// SqlDataAdapter.Fill opens the connection if it is closed and restores it afterwards, so
        /// this is the only method here that works on a closed connection. The text runs exactly as
        /// given, with no parameters or transaction attached, so the caller builds the whole
        /// statement.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;
                try
                {
                    // The adapter uses this command as its SelectCommand. Fill runs it and loads
                    // every row before returning, so unlike the iterators nothing is left open
                    // afterwards.
                    var adapter = new SqlDataAdapter(command);

                    DataTable data = new DataTable();
                    adapter.Fill(data);

                    return data;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }


        /// <summary>
        /// Checks whether a product already appears on an entry. It returns a model carrying only
        /// produto_id when at least one item matches, and null otherwise, so the result works as a
        /// yes or no. Only the first matching row is read; repeats are not counted.
        /// </summary>
        public NfEntradaItens verificaDuplidade(int IdProduto, int IdNfEntrada)
        {
            var Sql = "SELECT produto_id FROM nf_entrada_itens (NOLOCK) WHERE produto_id = @produto_id AND nf_entrada_id = @nf_entrada_id ";

            NfEntradaItens model = null;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = Sql;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                    cmd.Parameters.Add("@nf_entrada_id", SqlDbType.NVarChar).Value = IdNfEntrada;
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new NfEntradaItens();
                            reader.Read();
                            // Only produto_id is set, and it always equals IdProduto when a row
                            // comes back, because the WHERE clause fixes it.
                            model.produto_id = reader.GetInt32(0);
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
        /// Yields every item of one entry as a fully mapped model, in no set order since the query
        /// has no ORDER BY. This is an iterator: nothing runs until enumeration starts, and the
        /// command and reader stay open until it finishes or the enumerator is disposed. Without
        /// MARS, no other command can run on the connection meanwhile, so a caller that updates
        /// items inside the loop must first materialize the list, for example with ToList. An entry
        /// with no items yields nothing.
        /// </summary>
        public IEnumerable<NfEntradaItens> TodosRegistros(int IdNfEntrada)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sSqlPadrao + @" WHERE NE.nf_entrada_id=@Id";
                // The entry id is matched against the header's id, which through the join equals
                // the item's nf_entrada_id.
                command.Parameters.Add("@Id", SqlDbType.Int).Value = IdNfEntrada;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Ordinals here are fixed numbers rather than a running counter, and they
                        // must match the positions in sSqlPadrao. Ordinals 0 to 5 are read without
                        // a NULL check, as in LocalizarRegistro.
                        NfEntradaItens model = new NfEntradaItens()
                        {
                            nf_entrada_itens_id = reader.GetInt32(0),
                            nf_entrada_id = reader.GetInt32(1),
                            produto_id = reader.GetInt32(2),
                            ref_fornecedor = reader.GetString(3),
                            unidademedida_id = reader.GetInt32(4),
                            quantidade = reader.GetDecimal(5)
                        };
                        model.quantidade_embalagem = ((!reader.IsDBNull(6)) ? reader.GetDecimal(6) : 0);
                        model.preco_custo_fornecedor = ((!reader.IsDBNull(7)) ? reader.GetDecimal(7) : 0);
                        model.preco_custo_descontado = ((!reader.IsDBNull(8)) ? reader.GetDecimal(8) : 0);
                        model.preco_custo_liquido = ((!reader.IsDBNull(9)) ? reader.GetDecimal(9) : 0);
                        model.preco_custo_final = ((!reader.IsDBNull(10)) ? reader.GetDecimal(10) : 0);
                        model.preco_venda_atual = ((!reader.IsDBNull(11)) ? reader.GetDecimal(11) : 0);
                        model.preco_venda_sugerido = ((!reader.IsDBNull(12)) ? reader.GetDecimal(12) : 0);
                        model.margem_padrao = ((!reader.IsDBNull(13)) ? reader.GetDecimal(13) : 0);
                        model.margem_lucro = ((!reader.IsDBNull(14)) ? reader.GetDecimal(14) : 0);
                        model.markup = ((!reader.IsDBNull(15)) ? reader.GetDecimal(15) : 0);
                        model.valor_frete = ((!reader.IsDBNull(16)) ? reader.GetDecimal(16) : 0);
                        model.valor_ipi = ((!reader.IsDBNull(17)) ? reader.GetDecimal(17) : 0);
                        model.valor_despesas = ((!reader.IsDBNull(18)) ? reader.GetDecimal(18) : 0);
                        model.valor_seguro = ((!reader.IsDBNull(19)) ? reader.GetDecimal(19) : 0);
                        model.valor_desconto = ((!reader.IsDBNull(20)) ? reader.GetDecimal(20) : 0);
                        model.valor_icms = ((!reader.IsDBNull(21)) ? reader.GetDecimal(21) : 0);
                        model.valor_iss = ((!reader.IsDBNull(22)) ? reader.GetDecimal(22) : 0);
                        model.valor_pis = ((!reader.IsDBNull(23)) ? reader.GetDecimal(23) : 0);
                        model.valor_cofins = ((!reader.IsDBNull(24)) ? reader.GetDecimal(24) : 0);
                        model.valor_inss = ((!reader.IsDBNull(25)) ? reader.GetDecimal(25) : 0);
                        model.valor_bonificacao = ((!reader.IsDBNull(26)) ? reader.GetDecimal(26) : 0);
                        model.valor_despesa_financeira = ((!reader.IsDBNull(27)) ? reader.GetDecimal(27) : 0);
                        model.valor_icms_st = ((!reader.IsDBNull(28)) ? reader.GetDecimal(28) : 0);
                        model.valor_pauta_fiscal = ((!reader.IsDBNull(29)) ? reader.GetDecimal(29) : 0);
                        model.valor_antecipacao_parcial = ((!reader.IsDBNull(30)) ? reader.GetDecimal(30) : 0);
                        model.valor_simples_nacional = ((!reader.IsDBNull(31)) ? reader.GetDecimal(31) : 0);
                        model.percentual_frete = ((!reader.IsDBNull(32)) ? reader.GetDecimal(32) : 0);
                        model.percentual_ipi = ((!reader.IsDBNull(33)) ? reader.GetDecimal(33) : 0);
                        model.percentual_despesas = ((!reader.IsDBNull(34)) ? reader.GetDecimal(34) : 0);
                        model.percentual_seguro = ((!reader.IsDBNull(35)) ? reader.GetDecimal(35) : 0);
                        model.percentual_desconto = ((!reader.IsDBNull(36)) ? reader.GetDecimal(36) : 0);
                        model.percentual_mva = ((!reader.IsDBNull(37)) ? reader.GetDecimal(37) : 0);
                        model.percentual_inss = ((!reader.IsDBNull(38)) ? reader.GetDecimal(38) : 0);
                        model.percentual_antecipacao_parcial = ((!reader.IsDBNull(39)) ? reader.GetDecimal(39) : 0);
                        model.percentual_despesa_financeira = ((!reader.IsDBNull(40)) ? reader.GetDecimal(40) : 0);
                        model.aliquota_icms_credito = ((!reader.IsDBNull(41)) ? reader.GetDecimal(41) : 0);
                        model.aliquota_icms_debito = ((!reader.IsDBNull(42)) ? reader.GetDecimal(42) : 0);
                        model.aliquota_icms_st_credito = ((!reader.IsDBNull(43)) ? reader.GetDecimal(43) : 0);
                        model.aliquota_icms_st_debito = ((!reader.IsDBNull(44)) ? reader.GetDecimal(44) : 0);
                        model.aliquota_iss = ((!reader.IsDBNull(45)) ? reader.GetDecimal(45) : 0);
                        model.aliquota_pis = ((!reader.IsDBNull(46)) ? reader.GetDecimal(46) : 0);
                        model.aliquota_cofins = ((!reader.IsDBNull(47)) ? reader.GetDecimal(47) : 0);
                        model.aliquota_simples_nacional = ((!reader.IsDBNull(48)) ? reader.GetDecimal(48) : 0);
                        model.base_calc_simples_nacional = ((!reader.IsDBNull(49)) ? reader.GetDecimal(49) : 0);
                        model.base_calc_icms = ((!reader.IsDBNull(50)) ? reader.GetDecimal(50) : 0);
                        model.base_calc_icms_st = ((!reader.IsDBNull(51)) ? reader.GetDecimal(51) : 0);
                        model.base_pis = ((!reader.IsDBNull(52)) ? reader.GetDecimal(52) : 0);
                        model.base_cofins = ((!reader.IsDBNull(53)) ? reader.GetDecimal(53) : 0);
                        model.cfop = reader.GetString(54);
                        model.cst = reader.GetString(55);
                        model.cst_pis_cofins = reader.GetString(56);
                        model.tipo_pis_cofins_id = reader.GetInt32(57);
                        model.cod_natureza_receita = reader.GetString(58);
                        model.reducao_base_caulculo = ((!reader.IsDBNull(59)) ? reader.GetDecimal(59) : 0);
                        model.local_estoque_id = reader.GetInt32(60);
                        model.marcacao_preco = reader.GetString(61);
                        // Same NULL rules as the counter-based readers: data_validade stays null,
                        // and the columns at 54 to 58, 60, 61, 63 and 64 throw if NULL.
                        model.data_validade = ((!reader.IsDBNull(62)) ? reader.GetDateTime(62) : default(DateTime?));
                        model.lote = reader.GetString(63);
                        model.consolida_estoque = reader.GetString(64);
                        model.quantidade_anterior = ((!reader.IsDBNull(65)) ? reader.GetDecimal(65) : 0);
                        model.valor_total = ((!reader.IsDBNull(66)) ? reader.GetDecimal(66) : 0);
                        model.margem_lucro2 = ((!reader.IsDBNull(67)) ? reader.GetDecimal(67) : 0);
                        model.natureza_base_calculo_pis_cofins = ((!reader.IsDBNull(68)) ? reader.GetString(68) : "");
                        model.tipo_credito_pis_cofins = ((!reader.IsDBNull(69)) ? reader.GetString(69) : "");
                        model.quantidade_unitaria = ((!reader.IsDBNull(70)) ? reader.GetDecimal(70) : 0);
                        model.conferido = (!reader.IsDBNull(71) ? reader.GetString(71) : "N");
                        model.base_FCP = (!reader.IsDBNull(72) ? reader.GetDecimal(72) : 0);
                        model.base_FCP_ST = (!reader.IsDBNull(73) ? reader.GetDecimal(73) : 0);
                        model.valor_FCP = (!reader.IsDBNull(74) ? reader.GetDecimal(74) : 0);
                        model.valor_FCP_ST = (!reader.IsDBNull(75) ? reader.GetDecimal(75) : 0);
                        model.aliquota_FCP = (!reader.IsDBNull(76) ? reader.GetDecimal(76) : 0);
                        model.aliquota_FCP_ST = (!reader.IsDBNull(77) ? reader.GetDecimal(77) : 0);
                        model.valor_icms_desonerado = (!reader.IsDBNull(78) ? reader.GetDecimal(78) : 0);
                        model.valor_frete_nao_incluso = (!reader.IsDBNull(79) ? reader.GetDecimal(79) : 0);
                        model.valor_seguro_nao_incluso = (!reader.IsDBNull(80) ? reader.GetDecimal(80) : 0);
                        model.valor_despesas_nao_incluso = (!reader.IsDBNull(81) ? reader.GetDecimal(81) : 0);
                        model.valor_icms_st_nao_incluso = (!reader.IsDBNull(82) ? reader.GetDecimal(82) : 0);
                        model.substituicao_tributacao_nao_incluso_nf = (!reader.IsDBNull(83) ? reader.GetString(83) : "N");
                        model.despesa_naoincluso_nf = (!reader.IsDBNull(84) ? reader.GetString(84) : "N");
                        model.frete_naoincluso_nf = (!reader.IsDBNull(85) ? reader.GetString(85) : "N");
                        model.seguro_naoincluso_nf = (!reader.IsDBNull(86) ? reader.GetString(86) : "N");
                        model.MVA = (!reader.IsDBNull(87) ? reader.GetDecimal(87) : 0);
                        model.base_icms_MVA = (!reader.IsDBNull(88) ? reader.GetDecimal(88) : 0);
                        // Ordinals 89 and 90 come from the joined header and product, so every
                        // yielded item carries its entry date and the product's main EAN.
                        model.data_entrada = (!reader.IsDBNull(89) ? reader.GetDateTime(89) : default(DateTime?));

                        model.ean_principal = (!reader.IsDBNull(90) ? reader.GetString(90) : "");
                        model.margem_lucro1 = (!reader.IsDBNull(91) ? reader.GetDecimal(91) : 0);
                        model.aliquota_icms_estornado = (!reader.IsDBNull(92) ? reader.GetDecimal(92) : 0);
                        model.valor_icms_estornado = (!reader.IsDBNull(93) ? reader.GetDecimal(93) : 0);

                        // Ordinals 94 to 123 hold the IBS, CBS and IS fields in sSqlPadrao order.
                        // Their fallbacks match LocalizarRegistro, including the fixed codes at
                        // 112 and 113.
                        model.cbs_ibs_base = (!reader.IsDBNull(94) ? reader.GetDecimal(94) : 0);
                        model.ibs_aliquota_uf = (!reader.IsDBNull(95) ? reader.GetDecimal(95) : 0);
                        model.ibs_valor_uf = (!reader.IsDBNull(96) ? reader.GetDecimal(96) : 0);
                        model.ibs_aliquota_mun = (!reader.IsDBNull(97) ? reader.GetDecimal(97) : 0);
                        model.ibs_valor_mun = (!reader.IsDBNull(98) ? reader.GetDecimal(98) : 0);
                        model.ibs_credito_percent_uf = (!reader.IsDBNull(99) ? reader.GetDecimal(99) : 0);
                        model.ibs_credito_valor_uf = (!reader.IsDBNull(100) ? reader.GetDecimal(100) : 0);
                        model.cbs_valor_diferimento = (!reader.IsDBNull(101) ? reader.GetDecimal(101) : 0);
                        model.cbs_aliquota = (!reader.IsDBNull(102) ? reader.GetDecimal(102) : 0);
                        model.cbs_valor = (!reader.IsDBNull(103) ? reader.GetDecimal(103) : 0);
                        model.cbs_credito_percent = (!reader.IsDBNull(104) ? reader.GetDecimal(104) : 0);
                        model.cbs_credito_valor = (!reader.IsDBNull(105) ? reader.GetDecimal(105) : 0);
                        model.is_base_tipo = (!reader.IsDBNull(106) ? reader.GetString(106) : "");
                        model.is_base_valor = (!reader.IsDBNull(107) ? reader.GetDecimal(107) : 0);
                        model.is_aliquota = (!reader.IsDBNull(108) ? reader.GetDecimal(108) : 0);
                        model.is_valor = (!reader.IsDBNull(109) ? reader.GetDecimal(109) : 0);
                        model.ibs_reducao_aliquota = (!reader.IsDBNull(110) ? reader.GetDecimal(110) : 0);
                        model.cbs_reducao_aliquota = (!reader.IsDBNull(111) ? reader.GetDecimal(111) : 0);
                        model.cst_ibs_cbs = (!reader.IsDBNull(112) ? reader.GetString(112) : "000");
                        model.cclasstrib_codigo = (!reader.IsDBNull(113) ? reader.GetString(113) : "000001");

                        model.cbs_percentual_diferimento = (!reader.IsDBNull(114) ? reader.GetDecimal(114) : 0);
                        model.cbs_valor_tributo_dev = (!reader.IsDBNull(115) ? reader.GetDecimal(115) : 0);
                        model.ibs_valor_tributo_dev_uf = (!reader.IsDBNull(116) ? reader.GetDecimal(116) : 0);
                        model.ibs_valor_tributo_dev_mun = (!reader.IsDBNull(117) ? reader.GetDecimal(117) : 0);
                        model.ibs_percentual_diferimento_uf = (!reader.IsDBNull(118) ? reader.GetDecimal(118) : 0);
                        model.ibs_percentual_diferimento_mun = (!reader.IsDBNull(119) ? reader.GetDecimal(119) : 0);
                        model.ibs_valor_diferimento_uf = (!reader.IsDBNull(120) ? reader.GetDecimal(120) : 0);
                        model.ibs_valor_diferimento_mun = (!reader.IsDBNull(121) ? reader.GetDecimal(121) : 0);
                        model.cbs_cod_credito_presumido = (!reader.IsDBNull(122) ? reader.GetInt32(122) : 0);
                        model.ibs_cod_credito_presumido = (!reader.IsDBNull(123) ? reader.GetInt32(123) : 0);
                        // Each row becomes a new model instance, handed to the caller before the
                        // next row is read.
                        yield return model;
                    }
                }
            }
        }

        public IEnumerable<NfEntradaItens> ItensNaoConsolidado(int IdNfEntrada)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // sSqlPadrao ends with its joins and has no WHERE of its own, so appending a full
                // WHERE clause here is all that is needed.
                command.CommandText = sSqlPadrao + @" WHERE  consolida_estoque = 'N' and  NE.nf_entrada_id=@Id";
                command.Parameters.Add("@Id", SqlDbType.Int).Value = IdNfEntrada;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        NfEntradaItens model = new NfEntradaItens()
                        {
                            nf_entrada_itens_id = reader.GetInt32(0),
                            nf_entrada_id = reader.GetInt32(1),
                            produto_id = reader.GetInt32(2),
                            ref_fornecedor = reader.GetString(3),
                            unidademedida_id = reader.GetInt32(4),
                            quantidade = reader.GetDecimal(5)
                        };
                        model.quantidade_embalagem = ((!reader.IsDBNull(6)) ? reader.GetDecimal(6) : 0);
                        model.preco_custo_fornecedor = ((!reader.IsDBNull(7)) ? reader.GetDecimal(7) : 0);
                        model.preco_custo_descontado = ((!reader.IsDBNull(8)) ? reader.GetDecimal(8) : 0);
                        model.preco_custo_liquido = ((!reader.IsDBNull(9)) ? reader.GetDecimal(9) : 0);
                        model.preco_custo_final = ((!reader.IsDBNull(10)) ? reader.GetDecimal(10) : 0);
                        model.preco_venda_atual = ((!reader.IsDBNull(11)) ? reader.GetDecimal(11) : 0);
                        model.preco_venda_sugerido = ((!reader.IsDBNull(12)) ? reader.GetDecimal(12) : 0);
                        model.margem_padrao = ((!reader.IsDBNull(13)) ? reader.GetDecimal(13) : 0);
                        model.margem_lucro = ((!reader.IsDBNull(14)) ? reader.GetDecimal(14) : 0);
                        model.markup = ((!reader.IsDBNull(15)) ? reader.GetDecimal(15) : 0);
                        model.valor_frete = ((!reader.IsDBNull(16)) ? reader.GetDecimal(16) : 0);
                        model.valor_ipi = ((!reader.IsDBNull(17)) ? reader.GetDecimal(17) : 0);
                        model.valor_despesas = ((!reader.IsDBNull(18)) ? reader.GetDecimal(18) : 0);
                        model.valor_seguro = ((!reader.IsDBNull(19)) ? reader.GetDecimal(19) : 0);
                        model.valor_desconto = ((!reader.IsDBNull(20)) ? reader.GetDecimal(20) : 0);
                        model.valor_icms = ((!reader.IsDBNull(21)) ? reader.GetDecimal(21) : 0);
                        model.valor_iss = ((!reader.IsDBNull(22)) ? reader.GetDecimal(22) : 0);
                        model.valor_pis = ((!reader.IsDBNull(23)) ? reader.GetDecimal(23) : 0);
                        model.valor_cofins = ((!reader.IsDBNull(24)) ? reader.GetDecimal(24) : 0);
                        model.valor_inss = ((!reader.IsDBNull(25)) ? reader.GetDecimal(25) : 0);
                        model.valor_bonificacao = ((!reader.IsDBNull(26)) ? reader.GetDecimal(26) : 0);
                        model.valor_despesa_financeira = ((!reader.IsDBNull(27)) ? reader.GetDecimal(27) : 0);
                        model.valor_icms_st = ((!reader.IsDBNull(28)) ? reader.GetDecimal(28) : 0);
                        model.valor_pauta_fiscal = ((!reader.IsDBNull(29)) ? reader.GetDecimal(29) : 0);
                        model.valor_antecipacao_parcial = ((!reader.IsDBNull(30)) ? reader.GetDecimal(30) : 0);
                        model.valor_simples_nacional = ((!reader.IsDBNull(31)) ? reader.GetDecimal(31) : 0);
                        model.percentual_frete = ((!reader.IsDBNull(32)) ? reader.GetDecimal(32) : 0);
                        model.percentual_ipi = ((!reader.IsDBNull(33)) ? reader.GetDecimal(33) : 0);
                        model.percentual_despesas = ((!reader.IsDBNull(34)) ? reader.GetDecimal(34) : 0);
                        model.percentual_seguro = ((!reader.IsDBNull(35)) ? reader.GetDecimal(35) : 0);
                        model.percentual_desconto = ((!reader.IsDBNull(36)) ? reader.GetDecimal(36) : 0);
                        model.percentual_mva = ((!reader.IsDBNull(37)) ? reader.GetDecimal(37) : 0);
                        model.percentual_inss = ((!reader.IsDBNull(38)) ? reader.GetDecimal(38) : 0);
                        model.percentual_antecipacao_parcial = ((!reader.IsDBNull(39)) ? reader.GetDecimal(39) : 0);
                        model.percentual_despesa_financeira = ((!reader.IsDBNull(40)) ? reader.GetDecimal(40) : 0);
                        model.aliquota_icms_credito = ((!reader.IsDBNull(41)) ? reader.GetDecimal(41) : 0);
                        model.aliquota_icms_debito = ((!reader.IsDBNull(42)) ? reader.GetDecimal(42) : 0);
                        model.aliquota_icms_st_credito = ((!reader.IsDBNull(43)) ? reader.GetDecimal(43) : 0);
                        model.aliquota_icms_st_debito = ((!reader.IsDBNull(44)) ? reader.GetDecimal(44) : 0);
                        model.aliquota_iss = ((!reader.IsDBNull(45)) ? reader.GetDecimal(45) : 0);
                        model.aliquota_pis = ((!reader.IsDBNull(46)) ? reader.GetDecimal(46) : 0);
                        model.aliquota_cofins = ((!reader.IsDBNull(47)) ? reader.GetDecimal(47) : 0);
                        model.aliquota_simples_nacional = ((!reader.IsDBNull(48)) ? reader.GetDecimal(48) : 0);
                        model.base_calc_simples_nacional = ((!reader.IsDBNull(49)) ? reader.GetDecimal(49) : 0);
                        model.base_calc_icms = ((!reader.IsDBNull(50)) ? reader.GetDecimal(50) : 0);
                        model.base_calc_icms_st = ((!reader.IsDBNull(51)) ? reader.GetDecimal(51) : 0);
                        model.base_pis = ((!reader.IsDBNull(52)) ? reader.GetDecimal(52) : 0);
                        model.base_cofins = ((!reader.IsDBNull(53)) ? reader.GetDecimal(53) : 0);
                        model.cfop = reader.GetString(54);
                        model.cst = reader.GetString(55);
                        model.cst_pis_cofins = reader.GetString(56);
                        model.tipo_pis_cofins_id = reader.GetInt32(57);
                        model.cod_natureza_receita = reader.GetString(58);
                        model.reducao_base_caulculo = ((!reader.IsDBNull(59)) ? reader.GetDecimal(59) : 0);
                        model.local_estoque_id = reader.GetInt32(60);
                        model.marcacao_preco = reader.GetString(61);
                        model.data_validade = ((!reader.IsDBNull(62)) ? reader.GetDateTime(62) : default(DateTime?));
                        model.lote = reader.GetString(63);
                        model.consolida_estoque = reader.GetString(64);
                        model.quantidade_anterior = ((!reader.IsDBNull(65)) ? reader.GetDecimal(65) : 0);
                        model.valor_total = ((!reader.IsDBNull(66)) ? reader.GetDecimal(66) : 0);
                        model.margem_lucro2 = ((!reader.IsDBNull(67)) ? reader.GetDecimal(67) : 0);
                        model.natureza_base_calculo_pis_cofins = ((!reader.IsDBNull(68)) ? reader.GetString(68) : "");
                        model.tipo_credito_pis_cofins = ((!reader.IsDBNull(69)) ? reader.GetString(69) : "");
                        model.quantidade_unitaria = ((!reader.IsDBNull(70)) ? reader.GetDecimal(70) : 0);
                        model.conferido = (!reader.IsDBNull(71) ? reader.GetString(71) : "N");
                        model.base_FCP = (!reader.IsDBNull(72) ? reader.GetDecimal(72) : 0);
                        model.base_FCP_ST = (!reader.IsDBNull(73) ? reader.GetDecimal(73) : 0);
                        model.valor_FCP = (!reader.IsDBNull(74) ? reader.GetDecimal(74) : 0);
                        model.valor_FCP_ST = (!reader.IsDBNull(75) ? reader.GetDecimal(75) : 0);
                        model.aliquota_FCP = (!reader.IsDBNull(76) ? reader.GetDecimal(76) : 0);
                        model.aliquota_FCP_ST = (!reader.IsDBNull(77) ? reader.GetDecimal(77) : 0);
                        model.valor_icms_desonerado = (!reader.IsDBNull(78) ? reader.GetDecimal(78) : 0);
                        model.valor_frete_nao_incluso = (!reader.IsDBNull(79) ? reader.GetDecimal(79) : 0);
                        model.valor_seguro_nao_incluso = (!reader.IsDBNull(80) ? reader.GetDecimal(80) : 0);
                        model.valor_despesas_nao_incluso = (!reader.IsDBNull(81) ? reader.GetDecimal(81) : 0);
                        model.valor_icms_st_nao_incluso = (!reader.IsDBNull(82) ? reader.GetDecimal(82) : 0);
                        model.substituicao_tributacao_nao_incluso_nf = (!reader.IsDBNull(83) ? reader.GetString(83) : "N");
                        model.despesa_naoincluso_nf = (!reader.IsDBNull(84) ? reader.GetString(84) : "N");
                        model.frete_naoincluso_nf = (!reader.IsDBNull(85) ? reader.GetString(85) : "N");
                        model.seguro_naoincluso_nf = (!reader.IsDBNull(86) ? reader.GetString(86) : "N");
                        model.MVA = (!reader.IsDBNull(87) ? reader.GetDecimal(87) : 0);
                        model.base_icms_MVA = (!reader.IsDBNull(88) ? reader.GetDecimal(88) : 0);
                        model.data_entrada = (!reader.IsDBNull(89) ? reader.GetDateTime(89) : default(DateTime?));

                        model.ean_principal = (!reader.IsDBNull(90) ? reader.GetString(90) : "");
                        model.margem_lucro1 = (!reader.IsDBNull(91) ? reader.GetDecimal(91) : 0);
                        model.aliquota_icms_estornado = (!reader.IsDBNull(92) ? reader.GetDecimal(92) : 0);
                        model.valor_icms_estornado = (!reader.IsDBNull(93) ? reader.GetDecimal(93) : 0);

                        model.cbs_ibs_base = (!reader.IsDBNull(94) ? reader.GetDecimal(94) : 0);
                        model.ibs_aliquota_uf = (!reader.IsDBNull(95) ? reader.GetDecimal(95) : 0);
                        model.ibs_valor_uf = (!reader.IsDBNull(96) ? reader.GetDecimal(96) : 0);
                        model.ibs_aliquota_mun = (!reader.IsDBNull(97) ? reader.GetDecimal(97) : 0);
                        model.ibs_valor_mun = (!reader.IsDBNull(98) ? reader.GetDecimal(98) : 0);
                        model.ibs_credito_percent_uf = (!reader.IsDBNull(99) ? reader.GetDecimal(99) : 0);
                        model.ibs_credito_valor_uf = (!reader.IsDBNull(100) ? reader.GetDecimal(100) : 0);
                        model.cbs_valor_diferimento = (!reader.IsDBNull(101) ? reader.GetDecimal(101) : 0);
                        model.cbs_aliquota = (!reader.IsDBNull(102) ? reader.GetDecimal(102) : 0);
                        model.cbs_valor = (!reader.IsDBNull(103) ? reader.GetDecimal(103) : 0);
                        model.cbs_credito_percent = (!reader.IsDBNull(104) ? reader.GetDecimal(104) : 0);
                        model.cbs_credito_valor = (!reader.IsDBNull(105) ? reader.GetDecimal(105) : 0);
                        model.is_base_tipo = (!reader.IsDBNull(106) ? reader.GetString(106) : "");
                        model.is_base_valor = (!reader.IsDBNull(107) ? reader.GetDecimal(107) : 0);
                        model.is_aliquota = (!reader.IsDBNull(108) ? reader.GetDecimal(108) : 0);
                        model.is_valor = (!reader.IsDBNull(109) ? reader.GetDecimal(109) : 0);
                        model.ibs_reducao_aliquota = (!reader.IsDBNull(110) ? reader.GetDecimal(110) : 0);
                        model.cbs_reducao_aliquota = (!reader.IsDBNull(111) ? reader.GetDecimal(111) : 0);
                        model.cst_ibs_cbs = (!reader.IsDBNull(112) ? reader.GetString(112) : "000");
                        model.cclasstrib_codigo = (!reader.IsDBNull(113) ? reader.GetString(113) : "000001");

                        model.cbs_percentual_diferimento = (!reader.IsDBNull(114) ? reader.GetDecimal(114) : 0);
                        model.cbs_valor_tributo_dev = (!reader.IsDBNull(115) ? reader.GetDecimal(115) : 0);
                        model.ibs_valor_tributo_dev_uf = (!reader.IsDBNull(116) ? reader.GetDecimal(116) : 0);
                        model.ibs_valor_tributo_dev_mun = (!reader.IsDBNull(117) ? reader.GetDecimal(117) : 0);
                        model.ibs_percentual_diferimento_uf = (!reader.IsDBNull(118) ? reader.GetDecimal(118) : 0);
                        model.ibs_percentual_diferimento_mun = (!reader.IsDBNull(119) ? reader.GetDecimal(119) : 0);
                        model.ibs_valor_diferimento_uf = (!reader.IsDBNull(120) ? reader.GetDecimal(120) : 0);
                        model.ibs_valor_diferimento_mun = (!reader.IsDBNull(121) ? reader.GetDecimal(121) : 0);
                        model.cbs_cod_credito_presumido = (!reader.IsDBNull(122) ? reader.GetInt32(122) : 0);
                        model.ibs_cod_credito_presumido = (!reader.IsDBNull(123) ? reader.GetInt32(123) : 0);
                        yield return model;
                    }
                }
            }
        }

        /// <summary>
        /// Yields the consolidated items of one product in one stock location whose entry date
        /// equals DataInicial. The test is equality, not a range, so an entry dated with a time of
        /// day matches only that exact instant. Each model carries the two ids, unit quantity,
        /// location, net cost, cfop, the flag and the header's data_entrada; every other property
        /// keeps its default. Only the item table is read with NOLOCK.
        /// </summary>
        public IEnumerable<NfEntradaItens> ListarNotas(int local_estoqueid, int idProduto, DateTime DataInicial)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText =
                    @"SELECT a.nf_entrada_itens_id, a.nf_entrada_id,  a.quantidade_unitaria , a.local_estoque_id, a.preco_custo_liquido, a.cfop, a.consolida_estoque, b.data_entrada " +
                       "from nf_entrada_itens a  (nolock) " +
                       "INNER JOIN nf_entrada b on a.nf_entrada_id = b.nf_entrada_id " +
                       " WHERE b.data_entrada=@DataInicial and a.consolida_estoque = 'S' and a.local_estoque_id=@IdLocalEstoque and  a.produto_id=@Id";
                command.Parameters.Add("@Id", SqlDbType.Int).Value = idProduto;
                command.Parameters.Add("@IdLocalEstoque", SqlDbType.Int).Value = local_estoqueid;
                // DataInicial is bound as DateTime with its time part, so the equality compares
                // the full date and time.
                command.Parameters.Add("@DataInicial", SqlDbType.DateTime).Value = DataInicial;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        NfEntradaItens model = new NfEntradaItens()
                        {
                            nf_entrada_itens_id = reader.GetInt32(0),
                            nf_entrada_id = reader.GetInt32(1)

                        };

                        // Every read after the two ids checks for NULL and falls back to 0, an
                        // empty string or a null date.
                        model.quantidade_unitaria = ((!reader.IsDBNull(2)) ? reader.GetDecimal(2) : 0);
                        model.local_estoque_id = ((!reader.IsDBNull(3)) ? reader.GetInt32(3) : 0);
                        model.preco_custo_liquido = ((!reader.IsDBNull(4)) ? reader.GetDecimal(4) : 0);
                        model.cfop = ((!reader.IsDBNull(5)) ? reader.GetString(5) : "");
                        model.consolida_estoque = ((!reader.IsDBNull(6)) ? reader.GetString(6) : "");
                        model.data_entrada = ((!reader.IsDBNull(7)) ? reader.GetDateTime(7) : default(DateTime?));

                        yield return model;
                    }
                }
            }
        }

        /// <summary>
        /// Yields conferido, nome_produto and ean_principal for each item of an entry, joined to
        /// produto. All three are read with GetString and no NULL check. Every item therefore needs
        /// a conferido value, and its product a name and a main EAN, or enumeration throws. No
        /// other property is set.
        /// </summary>
        public IEnumerable<NfEntradaItens> NotasConferidas(int IdNfEntrada)
        {
            var Sql = @" SELECT I.conferido , P.nome_produto , P.ean_principal " +
                       "FROM nf_entrada_itens I (NOLOCK) " +
                       " INNER JOIN produto P(NOLOCK) ON(P.produto_id = I.produto_id) " +
                       "  WHERE I.nf_entrada_id = @nf_entrada_id";

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                command.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = IdNfEntrada;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        NfEntradaItens model = new NfEntradaItens()
                        {
                            conferido = reader.GetString(0),
                            nome_produto = reader.GetString(1),
                            ean_principal = reader.GetString(2)
                        };
                        yield return model;
                    }
                }
            }
        }

        /// <summary>
        /// Runs SQL built by the caller and maps each row by position: 0 tipo_pis_cofins_id, 1
        /// nome_tipo_pis_cofins, 2 produto_id, 3 nome_produto, 4 base_cofins, 5 valor_pis, 6
        /// valor_cofins, 7 valor_total, 8 cst_pis_cofins, 9 cfop, 10 ref_fornecedor. The query must
        /// return at least these eleven columns with matching types, and each one falls back to a
        /// default when NULL. As with the other iterators, the reader stays open during
        /// enumeration.
        /// </summary>
        public IEnumerable<NfEntradaItens> CompraProdutoPisCofins(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                // The reader opens on the caller's first MoveNext, so an error in the supplied SQL
                // surfaces there.
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A column of the wrong type at any position throws InvalidCastException
                        // on the first row, because GetInt32, GetString and GetDecimal do not
                        // convert between types.
                        NfEntradaItens model = new NfEntradaItens()
                        {
                            tipo_pis_cofins_id = ((!reader.IsDBNull(0)) ? reader.GetInt32(0) : 0),
                            nome_tipo_pis_cofins = ((!reader.IsDBNull(1)) ? reader.GetString(1) : ""),
                            produto_id = ((!reader.IsDBNull(2)) ? reader.GetInt32(2) : 0),
                            nome_produto = ((!reader.IsDBNull(3)) ? reader.GetString(3) : ""),
                            base_cofins = ((!reader.IsDBNull(4)) ? reader.GetDecimal(4) : 0),
                            valor_pis = ((!reader.IsDBNull(5)) ? reader.GetDecimal(5) : 0),
                            valor_cofins = ((!reader.IsDBNull(6)) ? reader.GetDecimal(6) : 0),
                            valor_total = ((!reader.IsDBNull(7)) ? reader.GetDecimal(7) : 0),
                            cst_pis_cofins = ((!reader.IsDBNull(8)) ? reader.GetString(8) : ""),
                            cfop = ((!reader.IsDBNull(9)) ? reader.GetString(9) : ""),
                            ref_fornecedor = ((!reader.IsDBNull(10)) ? reader.GetString(10) : "")
                        };
                        yield return model;
                    }
                }
            }
        }

        /// <summary>
        /// Same as CompraProdutoPisCofins but maps only positions 0 to 7. Extra columns in the
        /// caller's query are ignored, and a query returning fewer than eight throws
        /// IndexOutOfRangeException on the first row.
        /// </summary>
        public IEnumerable<NfEntradaItens> VendaProdutoPisCofins(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        NfEntradaItens model = new NfEntradaItens()
                        {
                            tipo_pis_cofins_id = ((!reader.IsDBNull(0)) ? reader.GetInt32(0) : 0),
                            nome_tipo_pis_cofins = ((!reader.IsDBNull(1)) ? reader.GetString(1) : ""),
                            produto_id = ((!reader.IsDBNull(2)) ? reader.GetInt32(2) : 0),
                            nome_produto = ((!reader.IsDBNull(3)) ? reader.GetString(3) : ""),
                            base_cofins = ((!reader.IsDBNull(4)) ? reader.GetDecimal(4) : 0),
                            valor_pis = ((!reader.IsDBNull(5)) ? reader.GetDecimal(5) : 0),
                            valor_cofins = ((!reader.IsDBNull(6)) ? reader.GetDecimal(6) : 0),
                            valor_total = ((!reader.IsDBNull(7)) ? reader.GetDecimal(7) : 0)
                        };
                        yield return model;
                    }
                }
            }
        }

        /// <summary>
        /// Returns an average cost for a product over its past entries other than nf_entrada_id,
        /// optionally combined with a pending amount not yet saved. The SQL gives one
        /// quantity-weighted cost per entry, highest entry id first, limited to topReg entries
        /// unless topReg is 0. The C# part then averages those per-entry costs without weighting.
        /// When TotalNaoProcessado is positive, TotalNaoProcessado divided by QteNaoProcessada
        /// counts as one more entry. If all this gives 0, the pending unit cost alone is returned,
        /// or 0 when there is none.
        /// </summary>
        public decimal CalculaMedia(int IdProduto, decimal TotalNaoProcessado, decimal QteNaoProcessada, int nf_entrada_id, int topReg, SqlTransaction tran)
        {

            decimal Media = 0;
            // topReg is an int, so the TOP clause is built from its digits alone; for topReg 3 the
            // text reads "SELECT  TOP 3 (SUM(...". A topReg of 0 drops the clause, and every past
            // entry of the product is averaged.
            string TopReg = " TOP " + topReg.ToString();

            if(topReg == 0)
            {
                TopReg = "";
            }

            // Within each entry, every line's preco_custo_descontado is weighted by
            // quantidade_unitaria, with a weight of 1 used when that is 0. An entry with 10 units
            // at 4.00 and 10 at 6.00 gives 5.00, and an entry with one line at 3.00 and quantity 0
            // gives 3.00. TOP applies to the grouped rows, so topReg counts entries, not lines.
            var Sql = "SELECT " + TopReg + " (SUM(preco_custo_descontado* case when quantidade_unitaria <>"+
                      " 0 then quantidade_unitaria else 1 end )) / "+
                      "(SUM(case when quantidade_unitaria <> 0 then quantidade_unitaria "+
                      "else 1 end) ) AS media "+
                      " FROM nf_entrada_itens (NOLOCK) "+
                      " WHERE produto_id = @produto_id and nf_entrada_id not IN(@nf_entrada_id) group by nf_entrada_id order by nf_entrada_id desc ";

            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The command joins the caller's transaction when one is given, so the read
                    // also sees that transaction's own uncommitted items. NOLOCK lets it see other
                    // sessions' uncommitted rows as well.
                    if (tran != null)
                        cmd.Transaction = tran;

                    cmd.CommandText = Sql;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                    cmd.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = nf_entrada_id;
                    // Each row is one past entry's weighted cost, highest entry id first; the
                    // order matters only for which entries TOP keeps.
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                          // TotalReg counts entries and SomaCusto adds up their per-entry costs;
                          // both are decimal, so the later division stays in decimal.
                          decimal TotalReg = 0, SomaCusto = 0;

                            while (reader.Read())
                            {
                                TotalReg++;
                                // An entry whose lines all have a NULL cost gives a NULL average,
                                // which GetDecimal cannot read.
                                SomaCusto += reader.GetDecimal(0);
                            }

                            // The pending amount joins as one more entry. Continuing the example,
                            // entries at 5.00 and 3.00 plus a pending 80.00 over 10 units (8.00)
                            // give (5 + 3 + 8) / 3, about 5.33. QteNaoProcessada must be nonzero
                            // whenever TotalNaoProcessado is positive, or this division throws
                            // DivideByZeroException.
                            if (TotalNaoProcessado > 0)
                            {
                                TotalReg++;
                                SomaCusto += (TotalNaoProcessado / QteNaoProcessada);
                            }

                            if (SomaCusto > 0)
                            {
                                // A simple mean of the collected costs: each entry counts once,
                                // whatever its quantity. If the sum is not positive, Media stays
                                // at 0.
                                Media = SomaCusto / TotalReg;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs after the try in every case. On a normal return where no average was found
                // and a pending amount exists, its unit cost becomes the result. With no past
                // entries and 80.00 over 10 units, for example, the method returns 8.00.
                if (Media == 0 && TotalNaoProcessado > 0)
                {
                    Media = (TotalNaoProcessado / QteNaoProcessada);
                }
            }

            return Media;
        }

        /// <summary>
        /// Estimates the average cost of the units now in stock. It walks the product's item lines,
        /// highest entry id first, taking units at each line's preco_custo_descontado until
        /// EstoqueAtual is covered, and returns total cost over units taken. With EstoqueAtual 15
        /// and lines of 10 units at 4.00 then 8 at 5.00, it takes 10 and 5 units: (40 + 25) / 15,
        /// about 4.33. If the lines run out first, it averages over every unit found. Lines within
        /// one entry come in no set order.
        /// </summary>
        public decimal CalculaPrecoMedioPonderado(int IdProduto, decimal EstoqueAtual, SqlTransaction tran)
        {
            decimal Media = 0;

            // No entry is left out and no TOP is used; the loop below decides how many lines to
            // use, and any rows after it stops are never read.
            var Sql =
                      "SELECT preco_custo_descontado, quantidade_unitaria FROM nf_entrada_itens (NOLOCK) "+
                      " WHERE produto_id = @produto_id order by nf_entrada_id desc " ;

            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    if (tran != null)
                        cmd.Transaction = tran;

                    cmd.CommandText = Sql;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            // TotalEstoque counts units taken so far and SomaCusto their cost;
                            // both start at 0.
                            decimal TotalEstoque = 0, SomaCusto = 0;

                            while (reader.Read())
                            {
                                // Both columns are read without a NULL check, so a line with a
                                // NULL cost or quantity throws.
                                var Preco = reader.GetDecimal(0);
                                var Estoque = reader.GetDecimal(1);

                                // A single line that covers the whole remaining stock on its own
                                // adds the units still needed at its price and stops. If the newest
                                // line already covers the stock, the result is that line's
                                // preco_custo_descontado. For example, with EstoqueAtual 10 and a
                                // newest line of 12 units at 5.00, the result is 5.00.
                                if (Estoque >= EstoqueAtual)
                                {
                                    SomaCusto += ((EstoqueAtual - TotalEstoque) * Preco);
                                    TotalEstoque += (EstoqueAtual - TotalEstoque);
                                    break;
                                }

                                decimal qtd = Estoque;

                                // When this line would go past EstoqueAtual, only part of it is
                                // counted. That part is what is still needed to reach
                                // EstoqueAtual after the running total.
                                if(EstoqueAtual < (TotalEstoque + Estoque))
                                {
                                    qtd = (EstoqueAtual - TotalEstoque);
                                }

                                // Adds the counted units at this line's price. A line with
                                // quantidade_unitaria 0 adds nothing, and the walk moves on to the
                                // next line.
                                SomaCusto += (qtd * Preco);
                                TotalEstoque += qtd;

                                // Stops once the running units reach the stock, so no line after
                                // this one is read.
                                if(EstoqueAtual <= TotalEstoque)
                                {
                                    break;
                                }
                            }

                            // Guards the division. With no units counted, or an EstoqueAtual of 0
                            // or less, SomaCusto is not positive and the method returns 0. For
                            // EstoqueAtual 0, the first line takes (0 - 0) units, the sum stays 0,
                            // and the result is 0.
                            if (SomaCusto > 0)
                            {
                                Media = SomaCusto / TotalEstoque;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Media;
        }

        /// <summary>
        /// Writes only the freight fields of one item: valor_frete, valor_frete_nao_incluso,
        /// percentual_frete and the frete_naoincluso_nf flag. Final cost, totals and every other
        /// column keep their stored values.
        /// </summary>
        public void AtualizarCustoFrete(NfEntradaItens model, SqlTransaction Tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE nf_entrada_itens 
 SET  valor_frete =  @valor_frete , 
    valor_frete_nao_incluso =  @valor_frete_nao_incluso, 
     percentual_frete =  @percentual_frete, 
     frete_naoincluso_nf =  @frete_naoincluso_nf    
    WHERE nf_entrada_itens_id = @nf_entrada_itens_id";

                    cmd.Parameters.Add("@frete_naoincluso_nf", SqlDbType.NVarChar).Value = model.frete_naoincluso_nf;
                    cmd.Parameters.Add("@valor_frete", SqlDbType.Decimal).Value = model.valor_frete;
                    cmd.Parameters.Add("@valor_frete_nao_incluso", SqlDbType.Decimal).Value = model.valor_frete_nao_incluso;
                    cmd.Parameters.Add("@percentual_frete", SqlDbType.Decimal).Value = model.percentual_frete;
                    cmd.Parameters.Add("@nf_entrada_itens_id", SqlDbType.Int).Value = model.nf_entrada_itens_id;
                    if (Tran != null)
                        cmd.Transaction = Tran;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes the ICMS ST value, the not-included ST value and its flag, and percentual_mva for
        /// one item. It leaves the ST base, the ST rates and the MVA columns alone;
        /// AtualizarCustoICMSST_rateio writes those as well.
        /// </summary>
        public void AtualizarCustoICMSST(NfEntradaItens model, SqlTransaction Tran )
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE nf_entrada_itens 
 SET  valor_icms_st =  @valor_icms_st , 
    valor_icms_st_nao_incluso =  @valor_icms_st_nao_incluso, 
    substituicao_tributacao_nao_incluso_nf = @substituicao_tributacao_nao_incluso_nf,
    percentual_mva =  @percentual_mva    
    WHERE nf_entrada_itens_id = @nf_entrada_itens_id";
                    cmd.Parameters.Add("@substituicao_tributacao_nao_incluso_nf", SqlDbType.NVarChar).Value = model.substituicao_tributacao_nao_incluso_nf;
                    cmd.Parameters.Add("@valor_icms_st", SqlDbType.Decimal).Value = model.valor_icms_st;
                    cmd.Parameters.Add("@valor_icms_st_nao_incluso", SqlDbType.Decimal).Value = model.valor_icms_st_nao_incluso;
                    cmd.Parameters.Add("@percentual_mva", SqlDbType.Decimal).Value = model.percentual_mva;
                    cmd.Parameters.Add("@nf_entrada_itens_id", SqlDbType.Int).Value = model.nf_entrada_itens_id;
                    if (Tran != null)
                        cmd.Transaction = Tran;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Wider form of AtualizarCustoICMSST that also stores the ST debit and credit rates, the
        /// ST base, base_icms_MVA and MVA, so one statement saves an item's whole ST result.
        /// percentual_mva and MVA are separate columns, and both are written.
        /// </summary>
        public void AtualizarCustoICMSST_rateio(NfEntradaItens model, SqlTransaction Tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE nf_entrada_itens 
 SET  valor_icms_st =  @valor_icms_st , 
    valor_icms_st_nao_incluso =  @valor_icms_st_nao_incluso, 
    substituicao_tributacao_nao_incluso_nf = @substituicao_tributacao_nao_incluso_nf,
    percentual_mva =  @percentual_mva,  
    aliquota_icms_st_debito =  @aliquota_icms_st_debito,  
    base_calc_icms_st =  @base_calc_icms_st,  
    base_icms_MVA =  @base_icms_MVA,  
    MVA =  @MVA,  
    aliquota_icms_st_credito =  @aliquota_icms_st_credito 
    WHERE nf_entrada_itens_id = @nf_entrada_itens_id";
                    cmd.Parameters.Add("@substituicao_tributacao_nao_incluso_nf", SqlDbType.NVarChar).Value = model.substituicao_tributacao_nao_incluso_nf;
                    cmd.Parameters.Add("@valor_icms_st", SqlDbType.Decimal).Value = model.valor_icms_st;
                    cmd.Parameters.Add("@valor_icms_st_nao_incluso", SqlDbType.Decimal).Value = model.valor_icms_st_nao_incluso;
                    cmd.Parameters.Add("@percentual_mva", SqlDbType.Decimal).Value = model.percentual_mva;
                    cmd.Parameters.Add("@nf_entrada_itens_id", SqlDbType.Int).Value = model.nf_entrada_itens_id;
                    cmd.Parameters.Add("@aliquota_icms_st_credito", SqlDbType.Decimal).Value = model.aliquota_icms_st_credito;
                    cmd.Parameters.Add("@aliquota_icms_st_debito", SqlDbType.Decimal).Value = model.aliquota_icms_st_debito;
                    cmd.Parameters.Add("@base_calc_icms_st", SqlDbType.Decimal).Value = model.base_calc_icms_st;
                    cmd.Parameters.Add("@base_icms_MVA", SqlDbType.Decimal).Value = model.base_icms_MVA;
                    cmd.Parameters.Add("@MVA", SqlDbType.Decimal).Value = model.MVA;
                    if (Tran != null)
                        cmd.Transaction = Tran;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AtualizarCustoDespesa(NfEntradaItens model, SqlTransaction Tran )
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE nf_entrada_itens 
 SET  valor_despesas =  @valor_despesas , 
    valor_despesa_nao_incluso =  @valor_despesas_nao_incluso, 
    despesa_naoincluso_nf = @despesa_naoincluso_nf,
    percentual_despesas =  @percentual_despesas    
    WHERE nf_entrada_itens_id = @nf_entrada_itens_id";
                    cmd.Parameters.Add("@despesa_naoincluso_nf", SqlDbType.NVarChar).Value = model.despesa_naoincluso_nf;
                    cmd.Parameters.Add("@valor_despesas", SqlDbType.Decimal).Value = model.valor_despesas;
                    cmd.Parameters.Add("@valor_despesas_nao_incluso", SqlDbType.Decimal).Value = model.valor_despesas_nao_incluso;
                    cmd.Parameters.Add("@percentual_despesas", SqlDbType.Decimal).Value = model.percentual_despesas;
                    cmd.Parameters.Add("@nf_entrada_itens_id", SqlDbType.Int).Value = model.nf_entrada_itens_id;
                    if (Tran != null)
                        cmd.Transaction = Tran;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes only valor_seguro and percentual_seguro. Unlike the freight and expense updates,
        /// it leaves valor_seguro_nao_incluso and the seguro_naoincluso_nf flag unchanged.
        /// </summary>
        public void AtualizarCustoSeguro(NfEntradaItens model, SqlTransaction Tran )
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE nf_entrada_itens 
 SET  valor_seguro =  @valor_seguro , 
    percentual_seguro =  @percentual_seguro    
    WHERE nf_entrada_itens_id = @nf_entrada_itens_id";
                    cmd.Parameters.Add("@valor_seguro", SqlDbType.Decimal).Value = model.valor_seguro;
                    cmd.Parameters.Add("@percentual_seguro", SqlDbType.Decimal).Value = model.percentual_seguro;
                    cmd.Parameters.Add("@nf_entrada_itens_id", SqlDbType.Int).Value = model.nf_entrada_itens_id;
                    if (Tran != null)
                        cmd.Transaction = Tran;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes only valor_desconto and percentual_desconto for one item. preco_custo_descontado
        /// and the other cost columns keep their stored values.
        /// </summary>
        public void AtualizarCustoDesconto(NfEntradaItens model, SqlTransaction Tran )
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE nf_entrada_itens 
 SET  valor_desconto =  @valor_desconto , 
    percentual_desconto =  @percentual_desconto    
    WHERE nf_entrada_itens_id = @nf_entrada_itens_id";
                    cmd.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    cmd.Parameters.Add("@percentual_desconto", SqlDbType.Decimal).Value = model.percentual_desconto;
                    cmd.Parameters.Add("@nf_entrada_itens_id", SqlDbType.Int).Value = model.nf_entrada_itens_id;
                    if (Tran != null)
                        cmd.Transaction = Tran;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the next item number for an entry: the highest numero_item plus 1, or 1 when the
        /// entry has no items yet, because MAX over no rows is NULL and ISNULL turns it into 0.
        /// With existing numbers 1, 2 and 5 it returns 6, so gaps are never reused. The number is
        /// only read, not reserved, and NOLOCK lets the query see uncommitted items.
        /// </summary>
        public int NumeroItem(int IdEntrada, SqlTransaction Tran)
        {
            var Sql = "SELECT  ISNULL(MAX(numero_item) , 0) + 1 FROM nf_entrada_itens (nolock)  WHERE nf_entrada_id = @nf_entrada_id   ";

            int NumeroItem = 0;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = Sql;
                    cmd.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = IdEntrada;
                    // Assigned even when null, which just leaves the command without a
                    // transaction.
                    cmd.Transaction = Tran;
                    using (var reader = cmd.ExecuteReader())
                    {
                        // An aggregate with no GROUP BY always returns one row, so on a successful
                        // query HasRows is true and the value read replaces the initial 0.
                        if (reader.HasRows)
                        {
                            reader.Read();
                            // ISNULL(MAX(numero_item), 0) + 1 is an int expression, so GetInt32
                            // reads it directly.
                            NumeroItem = reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return NumeroItem;
        }

        /// <summary>
        /// Counts an entry's items whose cst is one of the three codes in the statement. COUNT
        /// gives 0, never NULL, for an entry with no such items, so the method returns 0 in that
        /// case.
        /// </summary>
        public int RetornaTotalST(int IdEntrada, SqlTransaction Tran)
        {
            var Sql = "SELECT  ISNULL(COUNT(*) , 0)  FROM nf_entrada_itens (nolock)  " +
                      "WHERE nf_entrada_id = @nf_entrada_id and cst in('060','070','010')  ";

            int Total = 0;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = Sql;
                    cmd.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = IdEntrada;
                    cmd.Transaction = Tran;
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            Total = reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Total;
        }

        /// <summary>
        /// Yields the ids of entries whose data_entrada lies between the two strings, both ends
        /// included, in no set order. The strings are sent as nvarchar, and SQL Server converts
        /// them to the column's type using its own date-format settings, so a string it cannot
        /// parse fails when enumeration starts. A null argument is sent as an empty string, which
        /// SQL Server converts to its base date.
        /// </summary>
        public IEnumerable<NfEntrada> GeraNumeroItem(string DataInicial, string DataFinal)
        {
            var Sql = " SELECT nf_entrada_id FROM nf_entrada WHERE data_entrada  BETWEEN @DataInicial AND  @DataFinal";

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                // AddWithValue infers nvarchar from the string. The (object) cast lets ?? replace
                // a null argument with an empty string.
                command.Parameters.AddWithValue("@DataInicial", (object)DataInicial ?? "");
                command.Parameters.AddWithValue("@DataFinal", (object)DataFinal ?? "");

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Returns NfEntrada, the header type, with only its id set.
                        NfEntrada model = new NfEntrada()
                        {
                            nf_entrada_id = reader.GetInt32(0)
                        };
                        yield return model;
                    }
                }
            }
        }

        /// <summary>
        /// Yields the item ids of one entry, in no set order since there is no ORDER BY. The int id
        /// is written into the statement text as digits, so no parameter is bound. Together with
        /// GeraNumeroItem and AtualizaNumeroItens, it gives the entry ids, item ids and number
        /// update needed to renumber items entry by entry.
        /// </summary>
        public IEnumerable<NfEntradaItens> GeraNumeroItemItens(int IdEntrada)
        {
            var Sql = " SELECT nf_entrada_itens_id FROM nf_entrada_itens WHERE nf_entrada_id = "+IdEntrada.ToString();

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        NfEntradaItens model = new NfEntradaItens()
                        {
                            nf_entrada_itens_id = reader.GetInt32(0)
                        };
                        yield return model;
                    }
                }
            }
        }

        /// <summary>
        /// Stores a new numero_item for one item, reading only numero_item and nf_entrada_itens_id
        /// from the model. It does not check whether that number is already used within the entry.
        /// </summary>
        public void AtualizaNumeroItens(NfEntradaItens model, SqlTransaction Tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE nf_entrada_itens 
 SET  numero_item =  @numero_item 
    WHERE nf_entrada_itens_id = @nf_entrada_itens_id";

                    cmd.Parameters.Add("@numero_item", SqlDbType.Int).Value = model.numero_item;
                    cmd.Parameters.Add("@nf_entrada_itens_id", SqlDbType.Int).Value = model.nf_entrada_itens_id;
                    if (Tran != null)
                        cmd.Transaction = Tran;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Appends one line to a text file, creating the file on first use. Messages get a
        /// DateTime.Now prefix, except in files whose names end in xml_log.txt or LogNotaErro.txt,
        /// which receive the message as given. An empty path writes nothing. Every exception,
        /// whether from the suffix checks or the file I/O, is swallowed, so a logging problem never
        /// reaches the caller.
        /// </summary>
        private void ArquivoLog(string Caminho, string Mensagem)
        {
            // Captured once at entry, so the prefix shows when the call began.
            DateTime data = DateTime.Now;

            try
            {
                if (Caminho == "") { return; }

                // Suffix test by substring. For "C:\app\log_SQL.txt" neither suffix matches, so
                // the line becomes the date and time, " - ", then the message. A path shorter than
                // 15 characters that does not end in xml_log.txt throws inside Substring, the
                // catch below takes it, and nothing is written.
                if ((Caminho.ToString().Substring(Caminho.ToString().Length - 11) != "xml_log.txt") && (Caminho.ToString().Substring(Caminho.ToString().Length - 15) != "LogNotaErro.txt"))
                {
                    // DateTime.ToString() uses the thread's current culture, so the prefix format
                    // depends on the machine's settings.
                    Mensagem = data.ToString() + " - " + Mensagem;
                }

                // File.Create plus a new writer handles the first write and every later call
                // appends; both branches write exactly one line, ended by a newline.
                if (!File.Exists(Caminho))
                {
                    using (var stream = File.Create(Caminho))
                    {
                        using (StreamWriter escreve = new StreamWriter(stream))
                        {
                            escreve.WriteLine(Mensagem);
                        }
                    }
                }
                else
                {
                    // AppendText opens the existing file for appending. The explicit Close and
                    // Dispose end the writer before the using block disposes it again, which has
                    // no further effect.
                    using (StreamWriter escreve = File.AppendText(Caminho))
                    {
                        escreve.WriteLine(Mensagem);
                        escreve.Close();
                        escreve.Dispose();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reports unit-of-measure ids used by items of finished ('F') entries of one company
        /// within a date range, limited by the listed document models and operation natures, that
        /// have no row in unidade_medida. GROUP BY makes each pair of unit id and package quantity
        /// appear once. An empty result means every such unit id exists. If the subquery returned
        /// any NULL unidade_medida_id, NOT IN would match nothing and the method would yield no
        /// rows.
        /// </summary>
        public IEnumerable<NfEntradaItens> ValidaUnidadeMedidaEntrada(string IdEmpresa, string DataInicial, string DataFinal)
        {
            // Only entries with status 'F', of the given company and inside the date range, count.
            // The model and operation-nature lists are fixed in the statement text.
            var Sql = " SELECT I.unidademedida_id , I.quantidade_embalagem AS tipo FROM nf_entrada E (NOLOCK) " +
                       " INNER JOIN nf_entrada_itens I(NOLOCK) ON(I.nf_entrada_id = E.nf_entrada_id) " +
                       " WHERE E.status_nf_entrada = 'F' " +
                       "       AND E.empresaid = @IdEmpresa " +
                       "       AND E.data_entrada BETWEEN @DataInicial AND  @DataFinal " +
                       "       AND E.modelo NOT IN('65', '6', '28', '29') " +
                       "       AND E.natureza_operacao_id in (1 , 2, 5, 11, 13, 14, 16, 24, 26, 27, 34)"+
                       "   AND I.unidademedida_id " +
                       " NOT IN (SELECT unidade_medida_id FROM unidade_medida (NOLOCK))" +
                       " GROUP BY  I.unidademedida_id ,  I.quantidade_embalagem  ";

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                // IdEmpresa arrives as a string but is bound as Int. SqlClient converts it when
                // the command runs, so a non-numeric value fails at that point.
                command.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = IdEmpresa;
                // Convert.ToDateTime parses with the current culture, so day and month order
                // follow the machine's settings, and a string it cannot parse throws
                // FormatException. Because this is an iterator, that happens on the first
                // MoveNext, not at the call.
                command.Parameters.Add("@DataInicial", SqlDbType.DateTime).Value = Convert.ToDateTime(DataInicial);
                command.Parameters.Add("@DataFinal", SqlDbType.DateTime).Value = Convert.ToDateTime(DataFinal);

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The second column is aliased tipo in the SQL but read by position into
                        // quantidade_embalagem. Both columns are read without a NULL check, so a
                        // NULL unit id or package quantity throws.
                        NfEntradaItens model = new NfEntradaItens()
                        {
                            unidademedida_id = reader.GetInt32(0),
                            quantidade_embalagem = reader.GetDecimal(1)
                        };

                        yield return model;
                    }
                }
            }
        }
    }    
}
