/*
 * Reads and writes the stored totals and header of outgoing invoice rows through SQL Server
 * commands created on the class's shared _connection. One query sums 33 value columns over the
 * nf_saida_itens rows of an invoice and returns them as an ArrayList of decimals ordered by
 * select-list position. Three UPDATE methods copy fields from an NfSaida model into the nf_saida
 * row whose nf_saida_id matches the model, computing nothing themselves. Every method takes an
 * optional SqlTransaction and attaches it only when it is not null, so a caller with a transaction
 * open on _connection must pass it in. The two header-writing methods first call
 * AplicarPlanoContaNatureza with that same transaction, before the row is changed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DB;
using System.Collections;
using POJOS;
using System.Windows.Forms;
using MySql.Data.MySqlClient;

namespace DAO
{
    public partial class NfSaidaDAO
    {
        /// <summary>
        /// Returns the summed item values of one invoice in the fixed positional order of the
        /// SELECT below. No names travel with the values, so callers must index the list by
        /// position. Tran may be null, and then the query runs outside any transaction.
        /// </summary>
        public ArrayList TotaisNfSaida(SqlTransaction Tran, int IdNfSaida)
        {
            // Each SUM is wrapped in ISNULL(...,0) because SUM over zero rows yields NULL, so an
            // invoice with no items gives 0 at every position. From valor_fcp onward each item
            // value is rounded to 2 places before summing: two items of 0.004 give 0.00 + 0.00 =
            // 0.00, where rounding the sum 0.008 would give 0.01. NOLOCK reads without shared
            // locks, so item rows changed by other sessions and not yet committed can be counted.
            string sql = @" SELECT 
                            ISNULL(SUM(valor_total),0) AS valor_total , 
                            ISNULL(SUM (valor_desconto),0) AS valor_desconto , 
                            ISNULL(SUM(valor_icms),0) AS valor_icms,
                            ISNULL(SUM(valor_pis) , 0) AS valor_pis , 
                            ISNULL(SUM (valor_cofins),0) AS valor_cofins,
                            ISNULL(SUM(valor_seguro),0) AS valor_seguro , 
                            ISNULL(SUM (valor_despesas),0) AS valor_despesas , 
                            ISNULL(SUM(base_calc_icms),0) , 
                            ISNULL(SUM(base_pis),0) AS base_pis , 
                            ISNULL(SUM(base_cofins),0) AS base_cofins ,
                            ISNULL(SUM(valor_frete),0) AS valor_frete , 
                            ISNULL(SUM(valor_ipi),0) as valor_ipi , 
                            ISNULL(SUM(valor_icms_st),0) AS valor_icms_st, 
                            ISNULL(SUM(base_calc_icms_st) , 0) AS base_calc_icms_st,
                            ISNULL(SUM(valor_icms_rem) , 0) AS valor_icms_rem,
                            ISNULL(SUM(valor_icms_dest) , 0) AS valor_icms_dest,
                            ISNULL(SUM(VFCPUFDEST) , 0) AS VFCPUFDEST,
                            ISNULL(SUM(valor_fcp_st) , 0) AS valor_fcp_st,
                            ISNULL(SUM(round(valor_fcp,2)) , 0) AS valor_fcp,
                            ISNULL(SUM(round(valor_icms_monoret,2)) , 0) AS valor_icms_monoret,
                            ISNULL(SUM(round(cbs_ibs_base,2)) , 0) AS ibs_base,
                            ISNULL(SUM(round(ibs_valor,2)) , 0) AS ibs_valor,
                            ISNULL(SUM(round(ibs_credito_valor,2)) , 0) AS ibs_credito_valor,
                            ISNULL(SUM(round(cbs_valor_diferimento,2)) , 0) AS cbs_total_diferimento,
                            ISNULL(SUM(round(cbs_valor,2)) , 0) AS cbs_valor,
                            ISNULL(SUM(round(cbs_credito_valor,2)) , 0) AS cbs_credito_valor,
                            ISNULL(SUM(round(is_base_valor,2)) , 0) AS is_base,
                            ISNULL(SUM(round(is_valor,2)) , 0) AS is_valor, 
                            ISNULL(SUM(round(cbs_valor_tributo_dev,2)) , 0) AS cbs_total_diferimento,
                            ISNULL(SUM(round(ibs_valor_tributo_dev_uf,2)) , 0) AS ibs_valor_tributo_dev_uf,
                            ISNULL(SUM(round(ibs_valor_tributo_dev_mun,2)) , 0) AS ibs_valor_tributo_dev_mun,
                            ISNULL(SUM(round(ibs_valor_diferimento_uf,2)) , 0) AS ibs_valor_diferimento_uf,
                            ISNULL(SUM(round(ibs_valor_diferimento_mun,2)) , 0) AS ibs_valor_diferimento_mun
                            FROM nf_saida_itens (NOLOCK)
                            WHERE nf_saida_id = @nf_saida_id
                            ";

            // Created before the query so that the method can return a list even if no row is
            // read.
            ArrayList n = new ArrayList();

            try
            {
                // _connection must already be open; this method creates a command on it but never
                // opens or closes it.
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sql;
                    // The id goes in as a typed Int parameter and is never spliced into the SQL
                    // text.
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;

                    // SqlClient rejects a command whose Transaction is unset while _connection has
                    // a pending local transaction, so the caller must pass that transaction here
                    // rather than null. Under Tran the sums also include this transaction's own
                    // uncommitted item changes.
                    if (Tran != null) command.Transaction = Tran;

                    // The reader is disposed before the command. That closes it, and _connection
                    // can then run the next command.
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        // An aggregate SELECT with no GROUP BY returns exactly one row even when
                        // no item matches, so this branch is taken on every successful run and the
                        // list ends with 33 entries.
                        if (dr.HasRows)
                        {
                            // Only the single aggregate row exists, so one Read is enough and its
                            // return value needs no check.
                            dr.Read();
                            // Positions 0 to 16 hold the sums of valor_total, valor_desconto,
                            // valor_icms, valor_pis, valor_cofins, valor_seguro, valor_despesas,
                            // base_calc_icms, base_pis, base_cofins, valor_frete, valor_ipi,
                            // valor_icms_st, base_calc_icms_st, valor_icms_rem, valor_icms_dest
                            // and VFCPUFDEST. GetDecimal throws InvalidCastException if a column
                            // does not come back as a decimal type, so a type change in
                            // nf_saida_itens surfaces here.
                            n.Add(dr.GetDecimal(0));
                            n.Add(dr.GetDecimal(1));
                            n.Add(dr.GetDecimal(2));
                            n.Add(dr.GetDecimal(3));
                            n.Add(dr.GetDecimal(4));
                            n.Add(dr.GetDecimal(5));
                            n.Add(dr.GetDecimal(6));
                            // Position 7 is the sum of base_calc_icms. It has no alias in the
                            // SELECT, which does not matter because every read goes by ordinal.
                            n.Add(dr.GetDecimal(7));
                            n.Add(dr.GetDecimal(8));
                            n.Add(dr.GetDecimal(9));
                            n.Add(dr.GetDecimal(10));
                            n.Add(dr.GetDecimal(11));
                            n.Add(dr.GetDecimal(12));
                            n.Add(dr.GetDecimal(13));
                            n.Add(dr.GetDecimal(14));
                            n.Add(dr.GetDecimal(15));
                            n.Add(dr.GetDecimal(16));
                            // Positions 17 to 32 hold the sums of valor_fcp_st, valor_fcp,
                            // valor_icms_monoret, cbs_ibs_base, ibs_valor, ibs_credito_valor,
                            // cbs_valor_diferimento, cbs_valor, cbs_credito_valor, is_base_valor,
                            // is_valor, cbs_valor_tributo_dev, ibs_valor_tributo_dev_uf,
                            // ibs_valor_tributo_dev_mun, ibs_valor_diferimento_uf and
                            // ibs_valor_diferimento_mun. These are source column names, not the
                            // aliases.
                            n.Add(dr.GetDecimal(17));
                            // This is the first of the positions whose item values are rounded to
                            // 2 places before summing.
                            n.Add(dr.GetDecimal(18));
                            n.Add(dr.GetDecimal(19));
                            n.Add(dr.GetDecimal(20));
                            n.Add(dr.GetDecimal(21));
                            n.Add(dr.GetDecimal(22));
                            n.Add(dr.GetDecimal(23));
                            n.Add(dr.GetDecimal(24));
                            n.Add(dr.GetDecimal(25));
                            n.Add(dr.GetDecimal(26));
                            n.Add(dr.GetDecimal(27));
                            // Position 28 is the sum of cbs_valor_tributo_dev, even though its
                            // alias is the same as the one at position 23. Only the ordinal
                            // decides what the caller receives.
                            n.Add(dr.GetDecimal(28));
                            n.Add(dr.GetDecimal(29));
                            n.Add(dr.GetDecimal(30));
                            n.Add(dr.GetDecimal(31));
                            // Position 32 is the last column. Adding a column to the SELECT needs
                            // a matching read here, and inserting one earlier shifts every later
                            // index callers rely on.
                            n.Add(dr.GetDecimal(32));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any SQL or cast failure reaches the caller as an exception, so a partly filled
                // list is never returned.
                throw ex;
            }
            // The entries are boxed decimals, and callers cast each one back to decimal.
            return n;
        }

        /// <summary>
        /// Writes the invoice-level totals already held on the model into the nf_saida row with
        /// model.nf_saida_id, together with the last-change date and user. Nothing is summed or
        /// derived here. If no row has that id, the UPDATE affects zero rows and raises no error.
        /// </summary>
        public void AtualizaTotaisSaida(NfSaida model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Only totals, observacao, the typed-in freight, expense and discount values
                    // and the change stamp are set. Customer, dates, numbering and status keep
                    // their stored values.
                    command.CommandText = @" UPDATE nf_saida 
                                                SET 
                                                    valor_produtos = @valor_produtos, 
                                                    valor_desconto = @valor_desconto, 
                                                    valor_despesas = @valor_despesas, 
                                                    valor_icms_monoret = @valor_icms_monoret, 
                                                    valor_icms = @valor_icms, 
                                                    valor_pis = @valor_pis, 
                                                    valor_cofins = @valor_cofins, 
                                                    valor_nf = @valor_nf, 
                                                    base_icms = @base_icms, 
                                                    base_pis = @base_pis, 
                                                    base_cofins = @base_cofins, 
                                                    data_ultima_alteracao = @data_ultima_alteracao, 
                                                    valor_frete = @valor_frete ,
                                                    valor_ipi = @valor_ipi ,
                                                    base_icms_st = @base_icms_st ,
                                                    valor_icms_st = @valor_icms_st ,
                                                    ICMSUFRemet = @ICMSUFRemet ,
                                                    ICMSUFDest = @ICMSUFDest ,
                                                    FCPUFDest = @FCPUFDest ,
                                                    valor_seguro = @valor_seguro ,
                                                    observacao = @observacao ,
                                                    valor_desconto_digitado = @valor_desconto_digitado, 
                                                    valor_frete_digitado = @valor_frete_digitado, 
                                                    valor_fcp_st = @valor_fcp_st ,
                                                    valor_fcp = @valor_fcp ,
                                                    valor_despesas_digitado = @valor_despesas_digitado ,
                                                    cbs_ibs_total_base = @cbs_ibs_total_base ,
                                                    ibs_total_credito = @ibs_total_credito ,
                                                    ibs_total_valor = @ibs_total_valor ,
                                                    cbs_total_diferimento = @cbs_total_diferimento ,
                                                    ibs_total_diferimento_uf = @ibs_total_diferimento_uf ,
                                                    ibs_total_diferimento_mun = @ibs_total_diferimento_mun ,
                                                    cbs_total_dev_tributos = @cbs_total_dev_tributos ,
                                                    ibs_total_dev_tributos_uf = @ibs_total_dev_tributos_uf ,
                                                    ibs_total_dev_tributos_mun = @ibs_total_dev_tributos_mun ,
                                                    cbs_total_valor = @cbs_total_valor ,
                                                    cbs_total_credito = @cbs_total_credito ,
                                                    is_total_base = @is_total_base ,
                                                    is_total_valor = @is_total_valor ,
                                                    usuario_alteracao_id = @usuario_alteracao_id    
                                                    WHERE nf_saida_id = @nf_saida_id";


                    // Parameters are matched to the SQL by name, so their order here does not have
                    // to follow the SET list.
                    command.Parameters.Add("@cbs_total_diferimento", SqlDbType.Decimal).Value = model.cbs_total_diferimento;
                    command.Parameters.Add("@ibs_total_diferimento_uf", SqlDbType.Decimal).Value = model.ibs_total_diferimento_uf;
                    command.Parameters.Add("@ibs_total_diferimento_mun", SqlDbType.Decimal).Value = model.ibs_total_diferimento_mun;
                    command.Parameters.Add("@cbs_total_dev_tributos", SqlDbType.Decimal).Value = model.cbs_total_dev_tributos;
                    command.Parameters.Add("@ibs_total_dev_tributos_uf", SqlDbType.Decimal).Value = model.ibs_total_dev_tributos_uf;
                    command.Parameters.Add("@ibs_total_dev_tributos_mun", SqlDbType.Decimal).Value = model.ibs_total_dev_tributos_mun;
                    command.Parameters.Add("@cbs_ibs_total_base", SqlDbType.Decimal).Value = model.cbs_ibs_total_base;
                    command.Parameters.Add("@ibs_total_credito", SqlDbType.Decimal).Value = model.ibs_total_credito;
                    command.Parameters.Add("@ibs_total_valor", SqlDbType.Decimal).Value = model.ibs_total_valor;
                    command.Parameters.Add("@cbs_total_valor", SqlDbType.Decimal).Value = model.cbs_total_valor;
                    command.Parameters.Add("@cbs_total_credito", SqlDbType.Decimal).Value = model.cbs_total_credito;
                    command.Parameters.Add("@is_total_base", SqlDbType.Decimal).Value = model.is_total_base;
                    command.Parameters.Add("@is_total_valor", SqlDbType.Decimal).Value = model.is_total_valor;

                    // SqlDbType.Decimal is used without Precision or Scale, so SqlClient infers
                    // both from each value it is given.
                    command.Parameters.Add("@valor_fcp", SqlDbType.Decimal).Value = model.valor_fcp;
                    command.Parameters.Add("@valor_fcp_st", SqlDbType.Decimal).Value = model.valor_fcp_st;
                    command.Parameters.Add("@valor_frete_digitado", SqlDbType.Decimal).Value = model.valor_frete_digitado;
                    command.Parameters.Add("@valor_despesas_digitado", SqlDbType.Decimal).Value = model.valor_despesas_digitado;
                    command.Parameters.Add("@valor_desconto_digitado", SqlDbType.Decimal).Value = model.valor_desconto_digitado;
                    // If model.observacao is a null reference, SqlClient treats the parameter as
                    // not supplied and the UPDATE fails. An empty note must be an empty string or
                    // DBNull.Value.
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@valor_seguro", SqlDbType.Decimal).Value = model.valor_seguro;
                    command.Parameters.Add("@base_icms_st", SqlDbType.Decimal).Value = model.base_icms_st;
                    command.Parameters.Add("@valor_icms_st", SqlDbType.Decimal).Value = model.valor_icms_st;
                    command.Parameters.Add("@valor_ipi", SqlDbType.Decimal).Value = model.valor_ipi;
                    command.Parameters.Add("@base_icms", SqlDbType.Decimal).Value = model.base_icms;
                    command.Parameters.Add("@valor_icms", SqlDbType.Decimal).Value = model.valor_icms;
                    command.Parameters.Add("@valor_icms_monoret", SqlDbType.Decimal).Value = model.valor_icms_monoret;
                    command.Parameters.Add("@base_pis", SqlDbType.Decimal).Value = model.base_pis;
                    command.Parameters.Add("@valor_pis", SqlDbType.Decimal).Value = model.valor_pis;
                    command.Parameters.Add("@base_cofins", SqlDbType.Decimal).Value = model.base_cofins;
                    command.Parameters.Add("@valor_cofins", SqlDbType.Decimal).Value = model.valor_cofins;
                    command.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    command.Parameters.Add("@valor_despesas", SqlDbType.Decimal).Value = model.valor_despesas;
                    command.Parameters.Add("@valor_produtos", SqlDbType.Decimal).Value = model.valor_produtos;
                    command.Parameters.Add("@ICMSUFDest", SqlDbType.Decimal).Value = model.ICMSUFDest;
                    command.Parameters.Add("@ICMSUFRemet", SqlDbType.Decimal).Value = model.ICMSUFRemet;
                    command.Parameters.Add("@FCPUFDest", SqlDbType.Decimal).Value = model.FCPUFDest;
                    command.Parameters.Add("@valor_nf", SqlDbType.Decimal).Value = model.valor_nf;
                    command.Parameters.Add("@valor_frete", SqlDbType.Decimal).Value = model.valor_frete;
                    // The date is bound without the HasValue branch that AtualizaCabecalho uses,
                    // so data_ultima_alteracao must hold a value before this call. A null value
                    // would go in as an unsupplied parameter.
                    command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    // This is the WHERE key; a wrong id changes nothing instead of failing.
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    
                    // This must be the transaction open on _connection, if there is one, for the
                    // same reason as in TotaisNfSaida.
                    if (Tran != null) command.Transaction = Tran;
                    // The affected-row count is discarded, so callers cannot learn from this
                    // method whether the row existed.
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Errors from the UPDATE reach the caller; rolling back Tran is left to whoever
                // opened it.
                throw ex;
            }
        }

        /// <summary>
        /// Updates the descriptive header of one nf_saida row, namely natureza_operacao_id, dates,
        /// pessoa_id, vendedor_id, numbering, modelo, finNFe, indFinal, indPres, tipo_frete,
        /// cpfcnpj, nome_pessoa and the change stamp. No total column is touched.
        /// </summary>
        public void AtualizaCabecalho(NfSaida model, SqlTransaction tran)
        {
            try
            {
                // This runs before the UPDATE, while the row still holds its previous header, and
                // it receives the same transaction. If it throws, the header UPDATE below is never
                // issued.
                AplicarPlanoContaNatureza(model.nf_saida_id, model.natureza_operacao_id, true, tran);

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    // numero_nota and nome_pessoa are written by this statement but not by
                    // AtualizarRegistro, so changes to them only persist through this method.
                    command.CommandText = @" UPDATE nf_saida 
                                            SET 
                                            natureza_operacao_id = @natureza_operacao_id , 
                                            data_emissao = @data_emissao , 
                                            data_saida = @data_saida , 
                                            pessoa_id = @pessoa_id , 
                                            vendedor_id = @vendedor_id , 
                                            numero_nota = @numero_nota , 
                                            serie = @serie , 
                                            subserie = @subserie , 
                                            data_ultima_alteracao = @data_ultima_alteracao ,  
                                            finNFe  = @finNFe,
                                            indFinal = @indFinal,
                                            indPres = @indPres,
                                            tipo_frete = @tipo_frete , 
                                            modelo = @modelo , 
                                            cpfcnpj = @cpfcnpj , 
                                            nome_pessoa = @nome_pessoa , 
                                            usuario_alteracao_id = @usuario_alteracao_id  
                                    WHERE nf_saida_id = @nf_saida_id";



                    command.Parameters.Add("@indPres", SqlDbType.NVarChar).Value = model.indPres;
                    command.Parameters.Add("@cpfcnpj", SqlDbType.NVarChar).Value = model.cpfcnpj;
                    command.Parameters.Add("@nome_pessoa", SqlDbType.NVarChar).Value = model.nome_pessoa;
                    command.Parameters.Add("@finNFe", SqlDbType.Int).Value = model.finNFe;
                    command.Parameters.Add("@indFinal", SqlDbType.Int).Value = model.indFinal;
                    // An empty or null tipo_frete is replaced by "9" before binding. The
                    // replacement is stored on the caller's model, so the caller sees "9" after
                    // the call.
                    if (model.tipo_frete == "" || model.tipo_frete == null) model.tipo_frete = "9";

                    // The value is a string bound as SqlDbType.Int, so SqlClient converts it at
                    // execution: "9" becomes 9, while a non-numeric string such as "X" makes the
                    // call fail.
                    command.Parameters.Add("@tipo_frete", SqlDbType.Int).Value = model.tipo_frete;

                    // A missing date is sent as DBNull.Value, which sets the column to NULL.
                    // Binding the empty Nullable directly would count as an unsupplied parameter.
                    if (model.data_ultima_alteracao.HasValue) command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    else command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = DBNull.Value;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@natureza_operacao_id", SqlDbType.NVarChar).Value = model.natureza_operacao_id;
                    command.Parameters.Add("@vendedor_id", SqlDbType.NVarChar).Value = model.vendedor_id;
                    // data_emissao and data_saida follow the same rule, so no value means NULL in
                    // the row.
                    if (model.data_emissao.HasValue) command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = model.data_emissao;
                    else command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = DBNull.Value;
                    if (model.data_saida.HasValue) command.Parameters.Add("@data_saida", SqlDbType.DateTime).Value = model.data_saida;
                    else command.Parameters.Add("@data_saida", SqlDbType.DateTime).Value = DBNull.Value;
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@modelo", SqlDbType.NVarChar).Value = model.modelo;
                    command.Parameters.Add("@numero_nota", SqlDbType.Int).Value = model.numero_nota;
                    command.Parameters.Add("@serie", SqlDbType.NVarChar).Value = model.serie;
                    command.Parameters.Add("@subserie", SqlDbType.NVarChar).Value = model.subserie;
                    // This is the key of the row to change; a key that matches nothing raises no
                    // error.
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;

                    // The same tran given to AplicarPlanoContaNatureza is attached here, so when
                    // it is not null both statements run under one transaction.
                    if (tran != null) command.Transaction = tran;
                    // The row count is ignored, as in the other UPDATE methods.
                    command.ExecuteNonQuery();



                }




            }
            catch (Exception ex)
            {
                // Failures from either AplicarPlanoContaNatureza or the UPDATE reach the caller.
                // With a transaction, rolling back is the caller's job.
                throw ex;
            }

        }


        /// <summary>
        /// Overwrites most of the nf_saida row from the model in one UPDATE. It covers header
        /// fields, the stored totals, the four naoincluso_baseicms flags, the typed-in values, the
        /// cashback and ind_compra_gov fields, status and the import markers.
        /// </summary>
        public void AtualizarRegistro(NfSaida model, SqlTransaction tran)
        {
            try
            {
                // As in AtualizaCabecalho, this runs first, with the model's natureza_operacao_id
                // and the same transaction, before the row is changed.
                AplicarPlanoContaNatureza(model.nf_saida_id, model.natureza_operacao_id, true, tran);

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Every listed column takes whatever value the model currently holds,
                    // including status_nf_saida, valor_iss, valor_diferenca and the import fields.
                    // A model the caller only partly filled therefore overwrites stored values
                    // with its unset ones.
                    command.CommandText = @" UPDATE nf_saida 
                                                SET 
                                                     natureza_operacao_id = @natureza_operacao_id, 
                                                     data_emissao = @data_emissao, 
                                                     data_saida = @data_saida,
                                                    pessoa_id = @pessoa_id, 
                                                    modelo_importado = @modelo_importado , 
                                                    lista_notas_importada = @lista_notas_importada , 
                                                    serie = @serie, 
                                                    subserie = @subserie, 
                                                     valor_produtos = @valor_produtos, 
                                                     valor_frete = @valor_frete, 
                                                     valor_ipi = @valor_ipi, 
                                                     valor_despesas = @valor_despesas, 
                                                     valor_seguro = @valor_seguro, 
                                                     valor_desconto = @valor_desconto, 
                                                     valor_icms = @valor_icms, 
                                                     valor_icms_st = @valor_icms_st, 
                                                     valor_iss = @valor_iss, 
                                                     valor_pis = @valor_pis, 
                                                     valor_cofins = @valor_cofins, 
                                                     valor_diferenca = @valor_diferenca, 
                                                     valor_nf = @valor_nf, 
                                                     base_icms = @base_icms, 
                                                     base_icms_st = @base_icms_st, 
                                                     base_pis = @base_pis, 
                                                     base_cofins = @base_cofins, 
                                                     observacao = @observacao,  
                                                    status_nf_saida = @status_nf_saida,  
                                                    data_ultima_alteracao = @data_ultima_alteracao , 
                                                     usuario_alteracao_id = @usuario_alteracao_id , 
                                                     modelo = @modelo, 
                                                     ipi_naoincluso_baseicms = @ipi_naoincluso_baseicms,  
                                                    frete_naoincluso_baseicms = @frete_naoincluso_baseicms, 
                                                    despesa_naoincluso_baseicms = @despesa_naoincluso_baseicms,  
                                                    seguro_naoincluso_baseicms = @seguro_naoincluso_baseicms, 
                                                    valor_frete_digitado = @valor_frete_digitado , 
                                                    valor_despesas_digitado = @valor_despesas_digitado , 
                                                    valor_seguro_digitado = @valor_seguro_digitado , 
                                                    valor_desconto_digitado = @valor_desconto_digitado , 
                                                    cashback_aplicado = @cashback_aplicado , 
                                                    cashback_valor_total = @cashback_valor_total , 
                                                    ind_compra_gov = @ind_compra_gov , 
                                                    compra_gov_predutor = @compra_gov_predutor , 
                                                    tipo_frete = @tipo_frete , 
                                                    FCPUFDest = @FCPUFDest , 
                                                    ICMSUFDest = @ICMSUFDest , 
                                                    ICMSUFRemet = @ICMSUFRemet , 
                                                    terminal_id = @terminal_id , 
                                                    cpfcnpj = @cpfcnpj , 
                                                    vendedor_id = @vendedor_id , 
                                                    cbs_ibs_total_base = @cbs_ibs_total_base , 
                                                    ibs_total_credito = @ibs_total_credito , 
                                                    ibs_total_valor = @ibs_total_valor , 
                                                    cbs_total_diferimento = @cbs_total_diferimento , 
                                                    ibs_total_diferimento_uf = @ibs_total_diferimento_uf , 
                                                    ibs_total_diferimento_mun = @ibs_total_diferimento_mun , 
                                                    cbs_total_dev_tributos = @cbs_total_dev_tributos , 
                                                    ibs_total_dev_tributos_uf = @ibs_total_dev_tributos_uf , 
                                                    ibs_total_dev_tributos_mun = @ibs_total_dev_tributos_mun , 
                                                    cbs_total_valor = @cbs_total_valor , 
                                                    cbs_total_credito = @cbs_total_credito , 
                                                    is_total_base = @is_total_base , 
                                                    is_total_valor = @is_total_valor ,
                                                    nf_importada = @nf_importada  
                                                    WHERE nf_saida_id = @nf_saida_id";
            
            // The tax total parameters match those of AtualizaTotaisSaida and are bound by name,
            // so their position in this block is free.
            command.Parameters.Add("@cbs_total_diferimento", SqlDbType.Decimal).Value = model.cbs_total_diferimento;
                    command.Parameters.Add("@ibs_total_diferimento_uf", SqlDbType.Decimal).Value = model.ibs_total_diferimento_uf;
                    command.Parameters.Add("@ibs_total_diferimento_mun", SqlDbType.Decimal).Value = model.ibs_total_diferimento_mun;
                    command.Parameters.Add("@cbs_total_dev_tributos", SqlDbType.Decimal).Value = model.cbs_total_dev_tributos;
                    command.Parameters.Add("@ibs_total_dev_tributos_uf", SqlDbType.Decimal).Value = model.ibs_total_dev_tributos_uf;
                    command.Parameters.Add("@ibs_total_dev_tributos_mun", SqlDbType.Decimal).Value = model.ibs_total_dev_tributos_mun;
                    command.Parameters.Add("@cbs_ibs_total_base", SqlDbType.Decimal).Value = model.cbs_ibs_total_base;
                    command.Parameters.Add("@ibs_total_credito", SqlDbType.Decimal).Value = model.ibs_total_credito;
                    command.Parameters.Add("@ibs_total_valor", SqlDbType.Decimal).Value = model.ibs_total_valor;
                    command.Parameters.Add("@cbs_total_valor", SqlDbType.Decimal).Value = model.cbs_total_valor;
                    command.Parameters.Add("@cbs_total_credito", SqlDbType.Decimal).Value = model.cbs_total_credito;
                    command.Parameters.Add("@is_total_base", SqlDbType.Decimal).Value = model.is_total_base;
                    command.Parameters.Add("@is_total_valor", SqlDbType.Decimal).Value = model.is_total_valor;

                    command.Parameters.Add("@cashback_aplicado", SqlDbType.Int).Value = model.cashback_aplicado;
                    command.Parameters.Add("@cashback_valor_total", SqlDbType.Decimal).Value = model.cashback_valor_total;
                    command.Parameters.Add("@ind_compra_gov", SqlDbType.Int).Value = model.ind_compra_gov;
                    command.Parameters.Add("@compra_gov_predutor", SqlDbType.Decimal).Value = model.compra_gov_predutor;

                    // String fields such as modelo_importado, lista_notas_importada, observacao
                    // and cpfcnpj must be non-null references or DBNull.Value. A null Value counts
                    // as an unsupplied parameter and makes the UPDATE fail.
                    command.Parameters.Add("@modelo_importado", SqlDbType.NVarChar).Value = model.modelo_importado;
                    command.Parameters.Add("@lista_notas_importada", SqlDbType.NVarChar).Value = model.lista_notas_importada;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@vendedor_id", SqlDbType.Int).Value = model.vendedor_id;
                    command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = model.terminal_id;
                    command.Parameters.Add("@cpfcnpj", SqlDbType.NVarChar).Value = model.cpfcnpj;
                    command.Parameters.Add("@FCPUFDest", SqlDbType.Decimal).Value = model.FCPUFDest;
                    command.Parameters.Add("@ICMSUFDest", SqlDbType.Decimal).Value = model.ICMSUFDest;
                    command.Parameters.Add("@ICMSUFRemet", SqlDbType.Decimal).Value = model.ICMSUFRemet;
                    command.Parameters.Add("@valor_frete_digitado", SqlDbType.Decimal).Value = model.valor_frete_digitado;
                    command.Parameters.Add("@valor_despesas_digitado", SqlDbType.Decimal).Value = model.valor_despesas_digitado;
                    command.Parameters.Add("@valor_seguro_digitado", SqlDbType.Decimal).Value = model.valor_seguro_digitado;
                    command.Parameters.Add("@valor_desconto_digitado", SqlDbType.Decimal).Value = model.valor_desconto_digitado;
                    // tipo_frete is bound as NVarChar and passed as it stands. The "9" default
                    // that AtualizaCabecalho applies to an empty value does not happen here.
                    command.Parameters.Add("@tipo_frete", SqlDbType.NVarChar).Value = model.tipo_frete;
                    command.Parameters.Add("@nf_importada", SqlDbType.NVarChar).Value = model.nf_importada;

                    // The four naoincluso_baseicms flags are bound as text, and their values are
                    // not checked before writing.
                    command.Parameters.Add("@ipi_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.ipi_naoincluso_baseicms;
                    command.Parameters.Add("@frete_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.frete_naoincluso_baseicms;
                    command.Parameters.Add("@despesa_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.despesa_naoincluso_baseicms;
                    command.Parameters.Add("@seguro_naoincluso_baseicms", SqlDbType.NVarChar).Value = model.seguro_naoincluso_baseicms;
                    command.Parameters.Add("@empresa_id", SqlDbType.NVarChar).Value = model.empresa_id;
                    command.Parameters.Add("@natureza_operacao_id", SqlDbType.NVarChar).Value = model.natureza_operacao_id;
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@serie", SqlDbType.NVarChar).Value = model.serie;
                    command.Parameters.Add("@subserie", SqlDbType.NVarChar).Value = model.subserie;
                    command.Parameters.Add("@valor_produtos", SqlDbType.Decimal).Value = model.valor_produtos;
                    command.Parameters.Add("@valor_frete", SqlDbType.Decimal).Value = model.valor_frete;
                    command.Parameters.Add("@valor_ipi", SqlDbType.Decimal).Value = model.valor_ipi;
                    command.Parameters.Add("@valor_despesas", SqlDbType.Decimal).Value = model.valor_despesas;
                    command.Parameters.Add("@valor_seguro", SqlDbType.Decimal).Value = model.valor_seguro;
                    command.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    command.Parameters.Add("@valor_icms", SqlDbType.Decimal).Value = model.valor_icms;
                    command.Parameters.Add("@valor_icms_st", SqlDbType.Decimal).Value = model.valor_icms_st;
                    command.Parameters.Add("@valor_iss", SqlDbType.Decimal).Value = model.valor_iss;
                    command.Parameters.Add("@valor_pis", SqlDbType.Decimal).Value = model.valor_pis;
                    command.Parameters.Add("@valor_cofins", SqlDbType.Decimal).Value = model.valor_cofins;
                    command.Parameters.Add("@valor_diferenca", SqlDbType.Decimal).Value = model.valor_diferenca;
                    command.Parameters.Add("@valor_nf", SqlDbType.Decimal).Value = model.valor_nf;
                    command.Parameters.Add("@base_icms", SqlDbType.Decimal).Value = model.base_icms;
                    command.Parameters.Add("@base_icms_st", SqlDbType.Decimal).Value = model.base_icms_st;
                    command.Parameters.Add("@base_pis", SqlDbType.Decimal).Value = model.base_pis;
                    command.Parameters.Add("@base_cofins", SqlDbType.Decimal).Value = model.base_cofins;
                    // status_nf_saida comes from the model, so saving through this method can also
                    // change the invoice's status.
                    command.Parameters.Add("@status_nf_saida", SqlDbType.NVarChar).Value = model.status_nf_saida;
                    command.Parameters.Add("@modelo", SqlDbType.NVarChar).Value = model.modelo;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    // This is the key of the row to overwrite; if no row has this id, nothing
                    // changes and no error is raised.
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    // An empty data_emissao is sent as DBNull.Value, so the stored date is cleared
                    // rather than kept.
                    if (model.data_emissao.HasValue) command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = model.data_emissao;
                    else command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = DBNull.Value;


                    // As in AtualizaCabecalho, data_ultima_alteracao is nullable and can be
                    // cleared.
                    if (model.data_ultima_alteracao.HasValue) command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    else command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = DBNull.Value;

                    // data_saida follows the same nullable rule: no value clears the column.
                    if (model.data_saida.HasValue) command.Parameters.Add("@data_saida", SqlDbType.DateTime).Value = model.data_saida;
                    else command.Parameters.Add("@data_saida", SqlDbType.DateTime).Value = DBNull.Value;
                    // This is the same transaction that was passed to AplicarPlanoContaNatureza
                    // above, and it is attached only when it is not null.
                    if (tran != null) command.Transaction = tran;
                    // The affected-row count is not checked, so an unknown nf_saida_id leaves the
                    // table unchanged without an error.
                    command.ExecuteNonQuery();


                }




            }
            catch (Exception ex)
            {
                // Exceptions from either step reach the caller; rollback is left to the owner of
                // the transaction.
                throw ex;
            }

        }
    }
}
