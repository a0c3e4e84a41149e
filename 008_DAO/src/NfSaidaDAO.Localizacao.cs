/*
 * Reads and updates rows of nf_saida and its related tables (nf_saida_xml, nf_saida_pagamentos,
 * nf_saida_itens, and pessoa with its address, document and sale joins). Every method works
 * through the SqlConnection held in _connection, which must already be open when the method runs.
 * Each method builds a text SqlCommand and binds typed parameters where it has any. It then does
 * one of three things: maps the first returned row into a fresh NfSaida, reads a single summed or
 * counted scalar, or turns every row into a small result object. The NfSaida lookups return null
 * when nothing matches, and the two sums return 0. LocalizarRegistro depends on the class-level
 * sSqlPadrao select, whose column order fixes the reader ordinals it reads, while the two iterator
 * methods only run their query once the caller starts enumerating.
 */
using DB;
using POJOS;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using System.Windows.Forms;

namespace DAO
{
    public partial class NfSaidaDAO
    {
        public NfSaida LocalizarRegistro(params Object[] Keys)
        {
            NfSaida Model = null;
            try
            {
                // The command is created from the shared _connection and disposed by the using
                // block; the connection itself stays open for later calls.
                using (SqlCommand ComSelect = _connection.CreateCommand())
                {
                    ComSelect.CommandType = System.Data.CommandType.Text;
                    // The WHERE is appended directly after sSqlPadrao, so that select must not
                    // already contain its own WHERE clause, or the combined text becomes invalid
                    // SQL.
                    ComSelect.CommandText = sSqlPadrao + @" WHERE NS.nf_saida_id=@Id";
                    // Keys[0] is an object, and the Int parameter converts it only when the
                    // command executes, so a value that cannot become an int fails at
                    // ExecuteReader rather than here.
                    ComSelect.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader Reader = ComSelect.ExecuteReader())
                    {
                        // HasRows followed by a single Read maps only the first row; if several
                        // rows shared the id, the rest would be left unread.
                        if (Reader.HasRows)
                        {
                            Model = new NfSaida();
                            Reader.Read();
                            // Columns read with a bare GetString or GetInt32 have no IsDBNull
                            // guard, so a NULL in any of them throws SqlNullValueException and
                            // aborts the whole lookup. These include ordinals 0 to 2, 4 to 8, 11,
                            // 14, 32, 33, 39 to 42, 44 to 52, 57, 58, 63 to 65 and 67. The guarded
                            // columns fall back to 0, an empty string, false or null instead.
                            Model.nf_saida_id = Reader.GetInt32(0);
                            Model.numero_nota = Reader.GetInt32(1);
                            Model.serie = Reader.GetString(2);
                            // The "as DateTime?" gives both branches of the conditional the same
                            // nullable type, so a NULL column yields null rather than
                            // DateTime.MinValue.
                            Model.data_saida = (Reader.IsDBNull(3) ? null : (Reader.GetDateTime(3)) as DateTime?);
                            Model.pessoa_id = Reader.GetInt32(4);
                            Model.Pessoa = Reader.GetString(5);
                            Model.empresa_id = Reader.GetInt32(6);
                            Model.Empresa = Reader.GetString(7);
                            Model.natureza_operacao_id = Reader.GetInt32(8);
                            Model.data_emissao = (Reader.IsDBNull(9) ? null : (Reader.GetDateTime(9)) as DateTime?);
                            // A NULL codigo_migracao becomes the text "0" rather than the empty
                            // string that most other guarded string columns use.
                            Model.codigo_migracao = (!Reader.IsDBNull(10) ? Reader.GetString(10) : "0");
                            Model.chavenfe = Reader.GetString(11);
                            Model.pre_venda_id = (!Reader.IsDBNull(12) ? Reader.GetInt32(12) : 0);
                            Model.tipo_venda_id = (!Reader.IsDBNull(13) ? Reader.GetInt32(13) : 0);
                            Model.subserie = Reader.GetString(14);
                            Model.valor_produtos = (!Reader.IsDBNull(15) ? Reader.GetDecimal(15) : 0);
                            Model.valor_frete = (!Reader.IsDBNull(16) ? Reader.GetDecimal(16) : 0);
                            Model.valor_ipi = (!Reader.IsDBNull(17) ? Reader.GetDecimal(17) : 0);
                            Model.valor_despesas = (!Reader.IsDBNull(18) ? Reader.GetDecimal(18) : 0);
                            Model.valor_seguro = (!Reader.IsDBNull(19) ? Reader.GetDecimal(19) : 0);
                            Model.valor_desconto = (!Reader.IsDBNull(20) ? Reader.GetDecimal(20) : 0);
                            Model.valor_icms = (!Reader.IsDBNull(21) ? Reader.GetDecimal(21) : 0);
                            Model.valor_icms_st = (!Reader.IsDBNull(22) ? Reader.GetDecimal(22) : 0);
                            Model.valor_iss = (!Reader.IsDBNull(23) ? Reader.GetDecimal(23) : 0);
                            Model.valor_pis = (!Reader.IsDBNull(24) ? Reader.GetDecimal(24) : 0);
                            Model.valor_cofins = (!Reader.IsDBNull(25) ? Reader.GetDecimal(25) : 0);
                            Model.valor_diferenca = (!Reader.IsDBNull(26) ? Reader.GetDecimal(26) : 0);
                            Model.valor_nf = (!Reader.IsDBNull(27) ? Reader.GetDecimal(27) : 0);
                            Model.base_icms = (!Reader.IsDBNull(28) ? Reader.GetDecimal(28) : 0);
                            Model.base_icms_st = (!Reader.IsDBNull(29) ? Reader.GetDecimal(29) : 0);
                            Model.base_pis = (!Reader.IsDBNull(30) ? Reader.GetDecimal(30) : 0);
                            Model.base_cofins = (!Reader.IsDBNull(31) ? Reader.GetDecimal(31) : 0);
                            Model.observacao = Reader.GetString(32);
                            Model.status_nf_saida = Reader.GetString(33);
                            Model.data_cadastro = (Reader.IsDBNull(34) ? null : (Reader.GetDateTime(34)) as DateTime?);
                            Model.usuario_cadastro_id = (!Reader.IsDBNull(35) ? Reader.GetInt32(35) : 0);
                            Model.data_ultima_alteracao = (Reader.IsDBNull(36) ? null : (Reader.GetDateTime(36)) as DateTime?);
                            Model.usuario_alteracao_id = (!Reader.IsDBNull(37) ? Reader.GetInt32(37) : 0);

                            Model.Estado = (!Reader.IsDBNull(38) ? Reader.GetString(38) : "");
                            // status_sefaz is read as an int, is written back as an int by
                            // AtualizaStatusSefaz, and is the column ListarParaXmlApi uses to
                            // exclude value 3.
                            Model.status_sefaz = Reader.GetInt32(39);
                            Model.recibo_sefaz = Reader.GetString(40);
                            Model.protocolo_sefaz = Reader.GetString(41);
                            Model.tpEmis = Reader.GetString(42);
                            // A NULL finNFe defaults to "1", and further down a NULL Tipo (ordinal
                            // 69) defaults to "S", so neither field is ever left null by this
                            // method.
                            Model.finNFe = (!Reader.IsDBNull(43) ? Reader.GetString(43) : "1");
                            Model.indFinal = Reader.GetString(44);
                            Model.indPres = Reader.GetString(45);
                            Model.xJust = Reader.GetString(46);
                            Model.dhCont = Reader.GetString(47);
                            Model.ipi_naoincluso_baseicms = Reader.GetString(48);
                            Model.frete_naoincluso_baseicms = Reader.GetString(49);
                            Model.despesa_naoincluso_baseicms = Reader.GetString(50);
                            Model.seguro_naoincluso_baseicms = Reader.GetString(51);
                            Model.nf_importada = Reader.GetString(52);
                            // The four *_digitado amounts are separate columns from valor_frete,
                            // valor_despesas, valor_seguro and valor_desconto (ordinals 16, 18, 19
                            // and 20); both sets default to 0 when NULL.
                            Model.valor_frete_digitado = (!Reader.IsDBNull(53) ? Reader.GetDecimal(53) : 0);
                            Model.valor_despesas_digitado = (!Reader.IsDBNull(54) ? Reader.GetDecimal(54) : 0);
                            Model.valor_seguro_digitado = (!Reader.IsDBNull(55) ? Reader.GetDecimal(55) : 0);
                            Model.valor_desconto_digitado = (!Reader.IsDBNull(56) ? Reader.GetDecimal(56) : 0);
                            Model.tipo_frete = Reader.GetString(57);
                            Model.nome_natureza = Reader.GetString(58);
                            Model.orcamento_id = (!Reader.IsDBNull(59) ? Reader.GetInt32(59) : 0);
                            Model.FCPUFDest = (!Reader.IsDBNull(60) ? Reader.GetDecimal(60) : 0);
                            Model.ICMSUFDest = (!Reader.IsDBNull(61) ? Reader.GetDecimal(61) : 0);
                            Model.ICMSUFRemet = (!Reader.IsDBNull(62) ? Reader.GetDecimal(62) : 0);
                            Model.modelo = Reader.GetString(63);
                            Model.terminal_id = Reader.GetInt32(64);
                            Model.cpfcnpj = Reader.GetString(65);

                            Model.vendedor_id = (!Reader.IsDBNull(66) ? Reader.GetInt32(66) : 0);
                            Model.nome_pessoa = Reader.GetString(67);
                            Model.rota_id = (!Reader.IsDBNull(68) ? Reader.GetInt32(68) : 0);
                            Model.Tipo = (!Reader.IsDBNull(69) ? Reader.GetString(69) : "S");
                            Model.modelo_importado = (!Reader.IsDBNull(70) ? Reader.GetString(70) : "");
                            Model.lista_notas_importada = (!Reader.IsDBNull(71) ? Reader.GetString(71) : "");
                            Model.valor_fcp_st = (!Reader.IsDBNull(72) ? Reader.GetDecimal(72) : 0);
                            Model.valor_fcp = (!Reader.IsDBNull(73) ? Reader.GetDecimal(73) : 0);
                            Model.clube_desconto_transacao_id = (!Reader.IsDBNull(74) ? Reader.GetString(74) : "");
                            Model.clube_desconto_client_id = (!Reader.IsDBNull(75) ? Reader.GetString(75) : "");
                            Model.valor_icms_monoret = (!Reader.IsDBNull(76) ? Reader.GetDecimal(76) : 0);
                            Model.cbs_ibs_total_base = (!Reader.IsDBNull(77) ? Reader.GetDecimal(77) : 0);
                            Model.ibs_total_valor = (!Reader.IsDBNull(78) ? Reader.GetDecimal(78) : 0);
                            Model.ibs_total_credito = (!Reader.IsDBNull(79) ? Reader.GetDecimal(79) : 0);
                            Model.cbs_total_valor = (!Reader.IsDBNull(80) ? Reader.GetDecimal(80) : 0);
                            Model.cbs_total_credito = (!Reader.IsDBNull(81) ? Reader.GetDecimal(81) : 0);
                            Model.is_total_base = (!Reader.IsDBNull(82) ? Reader.GetDecimal(82) : 0);
                            Model.is_total_valor = (!Reader.IsDBNull(83) ? Reader.GetDecimal(83) : 0);
                            // GetBoolean at ordinals 84 and 87 needs a bit column in the select
                            // and throws InvalidCastException for other types; NULL maps to false.
                            Model.cashback_aplicado = (!Reader.IsDBNull(84) ? Reader.GetBoolean(84) : false);
                            Model.cashback_valor_total = (!Reader.IsDBNull(85) ? Reader.GetDecimal(85) : 0);
                            Model.cashback_regra_id = (!Reader.IsDBNull(86) ? Reader.GetInt32(86) : 0);
                            Model.ind_compra_gov = (!Reader.IsDBNull(87) ? Reader.GetBoolean(87) : false);
                            Model.compra_gov_predutor = (!Reader.IsDBNull(88) ? Reader.GetDecimal(88) : 0);
                            Model.cbs_total_diferimento = (!Reader.IsDBNull(89) ? Reader.GetDecimal(89) : 0);
                            Model.ibs_total_diferimento_uf = (!Reader.IsDBNull(90) ? Reader.GetDecimal(90) : 0);
                            Model.ibs_total_diferimento_mun = (!Reader.IsDBNull(91) ? Reader.GetDecimal(91) : 0);
                            Model.cbs_total_dev_tributos = (!Reader.IsDBNull(92) ? Reader.GetDecimal(92) : 0);
                            Model.ibs_total_dev_tributos_uf = (!Reader.IsDBNull(93) ? Reader.GetDecimal(93) : 0);
                            Model.ibs_total_dev_tributos_mun = (!Reader.IsDBNull(94) ? Reader.GetDecimal(94) : 0);
                            Model.cod_mun = (!Reader.IsDBNull(95) ? Reader.GetString(95) : "");
                            // The three XML texts end the column list at ordinals 96 to 98, each
                            // defaulting to an empty string; RetornaXML reads the same-named
                            // columns directly from nf_saida_xml.
                            Model.xml_retorno = (!Reader.IsDBNull(96) ? Reader.GetString(96) : "");
                            Model.xml_cancelamento = (!Reader.IsDBNull(97) ? Reader.GetString(97) : "");
                            Model.xml_envio = (!Reader.IsDBNull(98) ? Reader.GetString(98) : "");
                        }
                    }
                }
            }
            catch (Exception Error)
            {
                // When this catch runs, the using blocks have already disposed the reader and
                // command. Any SqlException or mapping error therefore reaches the caller with no
                // resources left open.
                throw Error;
            }
            return Model;
        }

        /// <summary>
        /// Deletes every NF_SAIDA row whose SINCRONIZADO flag is 'S' and reports the outcome as a
        /// boolean instead of throwing. Any exception, including a closed or broken connection,
        /// becomes false. True means the statement ran, even if it deleted zero rows.
        /// </summary>
        public Boolean limpaNFSaida_localDb()
        {
            try
            {
                // Rows with any other SINCRONIZADO value are kept, including NULL ones, because
                // NULL = 'S' is not true in SQL.
                string strsql = @"DELETE FROM NF_SAIDA WHERE SINCRONIZADO='S'";

                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = strsql;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                return false;
            }
         
            return true;
        }

        /// <summary>
        /// Finds the nf_saida row tied to a pre_venda_id and returns an NfSaida with only
        /// nf_saida_id filled, or null when there is none. If several rows carry the same
        /// pre_venda_id, whichever the server returns first wins, since the query has no ORDER BY.
        /// </summary>
        public NfSaida LocalizarPreVenda(int IdPrevenda)
        {
            NfSaida Model = null;
            // This local sSqlPadrao hides the class-level field of the same name, so the full
            // select used by LocalizarRegistro plays no part here.
            string sSqlPadrao = @"   SELECT nf_saida_id FROM nf_saida  (NOLOCK)    WHERE pre_venda_id=@Id  ";
            try
            {
                using (SqlCommand ComSelect = _connection.CreateCommand())
                {
                    ComSelect.CommandType = System.Data.CommandType.Text;
                    ComSelect.CommandText = sSqlPadrao;
                    ComSelect.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = IdPrevenda;
                    using (SqlDataReader Reader = ComSelect.ExecuteReader())
                    {
                        if (Reader.HasRows)
                        {
                            Model = new NfSaida();
                            Reader.Read();
                            Model.nf_saida_id = Reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception Error)
            {
                throw Error;
            }
            return Model;
        }
        /// <summary>
        /// Returns SUM(valor_nf) over nf_saida, aliased NS. The base text already ends with a
        /// space, so _WHERE is appended verbatim and must be valid SQL continuing the FROM clause:
        /// typically a WHERE clause on NS columns, or empty to sum every row.
        /// </summary>
        public decimal RetornaTotalVendas(string _WHERE)
        {
            decimal Model;
            Model = 0;
            string sSqlPadrao = @"   SELECT SUM(valor_nf) FROM nf_saida NS (NOLOCK) ";
            try
            {
                using (SqlCommand ComSelect = _connection.CreateCommand())
                {
                    ComSelect.CommandType = System.Data.CommandType.Text;
                    // No parameters are added, so any values the filter needs must already be
                    // written into the _WHERE text itself.
                    ComSelect.CommandText = sSqlPadrao +_WHERE;                    
                                        
                    using (SqlDataReader Reader = ComSelect.ExecuteReader())
                    {
                        if (Reader.HasRows)
                        {                          
                            Reader.Read();
                            // SUM over zero matching rows still returns one row holding NULL,
                            // which becomes 0 here. For example, matching notes with valor_nf
                            // 10.50, 20.00 and 5.25 read back as 35.75.
                            Model = (!Reader.IsDBNull(0) ? Reader.GetDecimal(0) : 0);
                        }
                    }
                }
            }
            catch (Exception Error)
            {
                throw Error;
            }
            return Model;
        }
        /// <summary>
        /// Works the same way as RetornaTotalVendas, but sums NI.Quantidade across nf_saida_itens
        /// joined to their nf_saida header, so _WHERE may filter on NS or NI columns. Items with no
        /// matching header are dropped by the inner join.
        /// </summary>
        public decimal RetornaQuantidadeProdutosVendidos(string _WHERE)
        {
            decimal Model;
            Model = 0;
            string sSqlPadrao = @"   SELECT SUM(NI.Quantidade) from nf_saida_itens (nolock)NI  INNER JOIN nf_saida(NOLOCK) NS ON NI.nf_saida_id = NS.nf_saida_id ";
            try
            {
                using (SqlCommand ComSelect = _connection.CreateCommand())
                {
                    ComSelect.CommandType = System.Data.CommandType.Text;
                    ComSelect.CommandText = sSqlPadrao + _WHERE;

                    using (SqlDataReader Reader = ComSelect.ExecuteReader())
                    {
                        if (Reader.HasRows)
                        {
                            Reader.Read();
                            // For example, filtered items with quantities 2, 1.5 and 0.5 give 4,
                            // and a filter matching no items gives 0 through the IsDBNull branch.
                            Model = (!Reader.IsDBNull(0) ? Reader.GetDecimal(0) : 0);
                        }
                    }
                }
            }
            catch (Exception Error)
            {
                throw Error;
            }
            return Model;
        }
        /// <summary>
        /// Fills an otherwise empty NfSaida with buyer data for one pessoa id: name, state
        /// abbreviation, numeric state id as text, document number, IE and tipo_venda_id. Every
        /// join is inner, so the result is null if the pessoa lacks any of these: an address, a
        /// cidade matching codibge, an estado for that state, a document row or a pessoa_venda row.
        /// Multiple addresses or documents multiply the rows, and only the first is read.
        /// </summary>
        public NfSaida LocalizarPessoa(int CodPessoa)
        {
            NfSaida Model = null;
            string sSqlPadrao = @"   SELECT P.nome_pessoa , C.estado ,  E.estado_id , PD.cpfcnpj , PD.ie, PV.tipo_venda_id FROM pessoa P (NOLOCK)    INNER JOIN pessoa_endereco PE  (NOLOCk) ON (PE.pessoa_id = P.pessoa_id)    INNER JOIN cidade C (NOLOCk) ON (C.cod_cidade = PE.codibge)     INNER JOIN estado E (NOLOCk) ON (E.sigla_estado = C.estado)    INNER JOIN pessoa_documento PD (NOLOCk) ON (PD.pessoa_id = PE.pessoa_id)    INNER JOIN pessoa_venda PV (NOLOCk) ON (PV.pessoa_id = P.pessoa_id)    WHERE P.pessoa_id=@Id  ";
            try
            {
                using (SqlCommand ComSelect = _connection.CreateCommand())
                {
                    ComSelect.CommandType = System.Data.CommandType.Text;
                    ComSelect.CommandText = sSqlPadrao;
                    ComSelect.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = CodPessoa;
                    using (SqlDataReader Reader = ComSelect.ExecuteReader())
                    {
                        if (Reader.HasRows)
                        {
                            Model = new NfSaida();
                            Reader.Read();
                            Model.Pessoa = Reader.GetString(0);
                            Model.Estado = (!Reader.IsDBNull(1) ? Reader.GetString(1) : "");
                            // estado_id becomes its decimal text, so 35 is stored in CodigoUf as
                            // "35". Like nome_pessoa at ordinal 0, it is read without a NULL
                            // check.
                            Model.CodigoUf = Reader.GetInt32(2).ToString();
                            Model.cpfcnpj = (!Reader.IsDBNull(3) ? Reader.GetString(3): "");
                            Model.IE = (!Reader.IsDBNull(4) ? Reader.GetString(4) : "");
                            Model.tipo_venda_id = (!Reader.IsDBNull(5) ? Reader.GetInt32(5) : 0);
                        }
                    }
                }
            }
            catch (Exception Error)
            {
                throw Error;
            }
            return Model;
        }
        /// <summary>
        /// Runs caller-supplied SQL and yields one InfoVendasMobile per row, mapping ordinals 0 to
        /// 12 by position. The query must therefore return those thirteen columns in this order,
        /// with the int, decimal or string types read below; any NULL becomes 0 or an empty string.
        /// As an iterator, the method executes nothing until enumeration starts, and errors from
        /// ExecuteReader appear on the first MoveNext. The reader stays open until enumeration ends
        /// or is disposed, so no other command can run on _connection meanwhile unless MARS is
        /// enabled.
        /// </summary>
        public IEnumerable<InfoVendasMobile> CargaMobilibleInfoVendas(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each row produces a new object, and a query returning no rows yields an
                        // empty sequence rather than null.
                        yield return new InfoVendasMobile()
                        {
                            codvendedor = (!reader.IsDBNull(0) ? reader.GetInt32(0) : 0),
                            total_vendas = (!reader.IsDBNull(1) ? reader.GetDecimal(1) : 0),
                            mix_clientes = (!reader.IsDBNull(2) ? reader.GetInt32(2) : 0),
                            mix_produtos = (!reader.IsDBNull(3) ? reader.GetInt32(3) : 0),
                            total_comissao = (!reader.IsDBNull(4) ? reader.GetDecimal(4) : 0),
                            produto_vendido = (!reader.IsDBNull(5) ? reader.GetInt32(5) : 0),
                            clientes_atendido = (!reader.IsDBNull(6) ? reader.GetInt32(6) : 0),
                            quantidade_pedidos = (!reader.IsDBNull(7) ? reader.GetInt32(7) : 0),
                            clientes_inadimplentes = (!reader.IsDBNull(8) ? reader.GetInt32(8) : 0),
                            produto_mais_vendido = (!reader.IsDBNull(9) ? reader.GetString(9) : ""),
                            cliente_principal = (!reader.IsDBNull(10) ? reader.GetInt32(10) : 0),
                            total_receber = (!reader.IsDBNull(11) ? reader.GetDecimal(11) : 0),
                            total_inadimplencia = (!reader.IsDBNull(12) ? reader.GetDecimal(12) : 0),                               
                        };
                    }                    
                }
            }
        }
        /// <summary>
        /// Uses the same streaming pattern as CargaMobilibleInfoVendas for four columns, with the
        /// same open-reader rule while enumerating. The date is converted to text with
        /// ToShortDateString, which follows the current thread culture, so day and month order
        /// depends on the machine running it. A NULL date becomes an empty string.
        /// </summary>
        public IEnumerable<CargaContaCorrenteMobile> CargaMobilibleContaCorrente(string Sql)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new CargaContaCorrenteMobile()
                        {
                            codvendedor = (!reader.IsDBNull(0) ? reader.GetInt32(0) : 0),
                            data = (!reader.IsDBNull(1) ? reader.GetDateTime(1).ToShortDateString() : ""),
                            historico = (!reader.IsDBNull(2) ? reader.GetString(2) : ""),
                            valor = (!reader.IsDBNull(3) ? reader.GetDecimal(3) : 0),                            
                        };
                    }
                }
            }

        }

        /// <summary>
        /// Variant of LocalizarPessoa without the pessoa_venda join, so tipo_venda_id is not set
        /// and a pessoa lacking a pessoa_venda row can still be found. TipoPessoa names a pessoa
        /// column that must hold 'S' for the row to match; for example, cliente produces
        /// P.[cliente] = 'S'. A null TipoPessoa produces the empty identifier P.[], which the
        /// server rejects as a missing column name.
        /// </summary>
        public NfSaida LocalizarPessoa(int CodPessoa, string TipoPessoa)
        {
            NfSaida Model = null;
            // Doubling each ] keeps the whole TipoPessoa text inside one bracketed identifier: a]b
            // becomes [a]]b], which the server reads as the single column name a]b.
            string sSqlPadrao = @"   SELECT P.nome_pessoa , C.estado ,  E.estado_id , PD.cpfcnpj , PD.ie FROM pessoa P (NOLOCK)    INNER JOIN pessoa_endereco PE  (NOLOCk) ON (PE.pessoa_id = P.pessoa_id)    INNER JOIN cidade C (NOLOCk) ON (C.cod_cidade = PE.codibge)     INNER JOIN estado E (NOLOCk) ON (E.sigla_estado = C.estado)    INNER JOIN pessoa_documento PD (NOLOCk) ON (PD.pessoa_id = PE.pessoa_id)    WHERE P.pessoa_id=@Id AND P.[" + (TipoPessoa ?? "").Replace("]", "]]") + "] = 'S' ";
            try
            {
                using (SqlCommand ComSelect = _connection.CreateCommand())
                {
                    ComSelect.CommandType = System.Data.CommandType.Text;
                    ComSelect.CommandText = sSqlPadrao;
                    ComSelect.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = CodPessoa;
                    using (SqlDataReader Reader = ComSelect.ExecuteReader())
                    {
                        if (Reader.HasRows)
                        {
                            Model = new NfSaida();
                            Reader.Read();
                            Model.Pessoa = Reader.GetString(0);
                            Model.Estado = (!Reader.IsDBNull(1) ? Reader.GetString(1) : "");
                            Model.CodigoUf = Reader.GetInt32(2).ToString();
                            Model.cpfcnpj = (!Reader.IsDBNull(3) ? Reader.GetString(3): "");
                            Model.IE = (!Reader.IsDBNull(4) ? Reader.GetString(4) : "");
                        }
                    }
                }
            }
            catch (Exception Error)
            {
                throw Error;
            }
            return Model;
        }
        /// <summary>
        /// Writes model.tpEmis to the row whose id is model.nf_saida_id. The parameter is declared
        /// Int, so the value is converted to an integer when the command executes, and a
        /// non-numeric tpEmis makes ExecuteNonQuery throw. An id that matches no row updates
        /// nothing and is not reported.
        /// </summary>
        public void AtualizaTpemis(NfSaida model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = @" UPDATE nf_saida  SET tpEmis = @tpEmis   WHERE nf_saida_id = @nf_saida_id";
                    cmd.Parameters.Add("@tpEmis", System.Data.SqlDbType.Int).Value = model.tpEmis;
                    cmd.Parameters.Add("@nf_saida_id", System.Data.SqlDbType.Int).Value = model.nf_saida_id;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception Error)
            {
                
                throw Error;
            }
        }
        /// <summary>
        /// Sets status_sefaz from the model and stamps data_alteracao_status_sefaz with the
        /// server's getdate(), so the time comes from the database clock rather than the client's.
        /// Like AtualizaTpemis, it reports nothing when nf_saida_id matches no row.
        /// </summary>
        public void AtualizaStatusSefaz(NfSaida model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = @" UPDATE nf_saida  SET status_sefaz = @status_sefaz,  data_alteracao_status_sefaz = getdate()   WHERE nf_saida_id = @nf_saida_id";
                    cmd.Parameters.Add("@status_sefaz", System.Data.SqlDbType.Int).Value = model.status_sefaz;
                    cmd.Parameters.Add("@nf_saida_id", System.Data.SqlDbType.Int).Value = model.nf_saida_id;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception Error)
            {

                throw Error;
            }
        }
        /// <summary>
        /// Looks up a note by modelo, empresa_id, serie and numero_nota, all bound as parameters,
        /// and returns only numero_nota and nf_saida_id, or null if absent. When more than one row
        /// shares that combination, only the first one returned is read.
        /// </summary>
        public NfSaida LocalizarNota(string Serie, int NumNota, string Modelo, int EmpresaID) 
        {
            NfSaida Model = null;

            string strSql = @" SELECT numero_nota, nf_saida_id FROM nf_saida (NOLOCK) 
                     WHERE modelo = @modelo                   AND empresa_id =  @empresa_id                      AND serie =  @serie                        AND numero_nota =  @numero_nota   ";

            try
            {
                using (SqlCommand ComSelect = _connection.CreateCommand())
                {
                    ComSelect.CommandType = System.Data.CommandType.Text;
                    ComSelect.CommandText = strSql;
                    ComSelect.Parameters.Add("@serie", System.Data.SqlDbType.NVarChar).Value = Serie;
                    ComSelect.Parameters.Add("@numero_nota", System.Data.SqlDbType.Int).Value = NumNota;
                    ComSelect.Parameters.Add("@modelo", System.Data.SqlDbType.NVarChar).Value = Modelo;
                    ComSelect.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = EmpresaID;
                    using (SqlDataReader Reader = ComSelect.ExecuteReader())
                    {
                        if (Reader.HasRows)
                        {
                            Model = new NfSaida();
                            Reader.Read();
                            Model.numero_nota = Reader.GetInt32(0);
                            Model.nf_saida_id = Reader.GetInt32(1);                            
                        }
                    }
                }
            }
            catch (Exception Error)
            {
                throw Error;
            }
            return Model;
        }
        /// <summary>
        /// Counts the nf_saida_pagamentos rows for one note. COUNT(*) without GROUP BY always
        /// yields exactly one row, so a note with no payments returns 0 through that row, not
        /// through the HasRows guard.
        /// </summary>
        public int LocalizarNotaPagamentos(int IdNota)
        {
            int pPagamentos = 0;
            string strSql = @" SELECT count(*) FROM nf_saida_pagamentos (NOLOCK) 
                     WHERE nf_saida_id = @IdNota               ";

            try
            {
                using (SqlCommand ComSelect = _connection.CreateCommand())
                {
                    ComSelect.CommandType = System.Data.CommandType.Text;
                    ComSelect.CommandText = strSql;                    
                    ComSelect.Parameters.Add("@IdNota", System.Data.SqlDbType.Int).Value = IdNota;                    
                    using (SqlDataReader Reader = ComSelect.ExecuteReader())
                    {
                        if (Reader.HasRows)
                        {                            
                            Reader.Read();
                            pPagamentos = Reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception Error)
            {
                throw Error;
            }
            return pPagamentos;
        }
        /// <summary>
        /// Looks up a note by chavenfe and returns numero_nota, nf_saida_id and valor_nf. Here
        /// valor_nf is read without a NULL check, so a NULL amount throws rather than becoming 0.
        /// </summary>
        public NfSaida LocalizarNotaChaveNFe(string chave)
        {
            NfSaida Model = null;

            string strSql = @" SELECT numero_nota, nf_saida_id, valor_nf FROM nf_saida (NOLOCK) 
                     WHERE chavenfe =  @chave ";

            try
            {
                using (SqlCommand ComSelect = _connection.CreateCommand())
                {
                    ComSelect.CommandType = System.Data.CommandType.Text;
                    ComSelect.CommandText = strSql;
                    ComSelect.Parameters.Add("@chave", System.Data.SqlDbType.NVarChar).Value = chave;                    
                    using (SqlDataReader Reader = ComSelect.ExecuteReader())
                    {
                        if (Reader.HasRows)
                        {
                            Model = new NfSaida();
                            Reader.Read();
                            Model.numero_nota = Reader.GetInt32(0);
                            Model.nf_saida_id = Reader.GetInt32(1);
                            Model.valor_nf = Reader.GetDecimal(2);
                        }
                    }
                }
            }
            catch (Exception Error)
            {
                throw Error;
            }
            return Model;
        }

        /// <summary>
        /// Overload that also matches subserie and takes the number as text. Because numero_nota is
        /// read elsewhere as an int, the NVarChar value is converted by the server for the
        /// comparison, so "123" matches a stored 123. The inner join on nf_saida_xml means a note
        /// with no XML row is not found, even when its nf_saida row exists.
        /// </summary>
        public NfSaida LocalizarNota(string modelo, string Serie, string SubSerie, string NumNota, int EmpresaId)
        {
            NfSaida Model = null;

            string strSql = @" SELECT NS.nf_saida_id, NFX.xml_retorno, NS.chavenfe, NS.valor_nf, NS.data_emissao  FROM nf_saida NS  (NOLOCK)  
                     INNER JOIN nf_saida_xml NFX (NOLOCK) ON (NFX.nf_saida_id = NS.nf_saida_id) 
                     WHERE modelo = @modelo
                      AND serie =  @serie 
                      AND subserie =   @subserie
               AND NS.empresa_id =   @empresa_id
       AND numero_nota =  @numero_nota    ";

            try
            {
                using (SqlCommand ComSelect = _connection.CreateCommand())
                {
                    ComSelect.CommandType = System.Data.CommandType.Text;
                    ComSelect.CommandText = strSql;
                    ComSelect.Parameters.Add("@modelo", System.Data.SqlDbType.NVarChar).Value = modelo;
                    ComSelect.Parameters.Add("@serie", System.Data.SqlDbType.NVarChar).Value = Serie;
                    ComSelect.Parameters.Add("@subserie", System.Data.SqlDbType.NVarChar).Value = SubSerie;
                    ComSelect.Parameters.Add("@numero_nota", System.Data.SqlDbType.NVarChar).Value = NumNota;
                    ComSelect.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = EmpresaId;
                    using (SqlDataReader Reader = ComSelect.ExecuteReader())
                    {
                        if (Reader.HasRows)
                        {
                            Model = new NfSaida();
                            Reader.Read();

                            Model.nf_saida_id = Reader.GetInt32(0);
                            Model.xml_retorno = (!Reader.IsDBNull(1) ? Reader.GetString(1) : "");
                            Model.chavenfe = (!Reader.IsDBNull(2) ? Reader.GetString(2) : "");
                            Model.valor_nf = (!Reader.IsDBNull(3) ? Reader.GetDecimal(3) : 0);
                            Model.data_emissao = (Reader.IsDBNull(4) ? null : (Reader.GetDateTime(4)) as DateTime?);
                        }
                    }
                }
            }
            catch (Exception Error)
            {
                throw Error;
            }
            return Model;
        }
        /// <summary>
        /// Reads the three XML texts for one note straight from nf_saida_xml, turning each NULL
        /// into an empty string. It returns null when the note has no XML row, so callers can tell
        /// "no row" apart from "row with empty XML".
        /// </summary>
        public NfSaida RetornaXML(int idNota)
        {
            NfSaida Model = null;

            string strSql = @" SELECT xml_envio, xml_retorno, xml_cancelamento  FROM nf_saida_xml  (NOLOCK) 
                     WHERE nf_saida_id = @idNota  ";

            try
            {
                using (SqlCommand ComSelect = _connection.CreateCommand())
                {
                    ComSelect.CommandType = System.Data.CommandType.Text;
                    ComSelect.CommandText = strSql;
                    ComSelect.Parameters.Add("@IdNota", System.Data.SqlDbType.Int).Value = idNota;
                    using (SqlDataReader Reader = ComSelect.ExecuteReader())
                    {
                        if (Reader.HasRows)
                        {
                            Model = new NfSaida();
                            Reader.Read();
                            Model.xml_envio = (!Reader.IsDBNull(0) ? Reader.GetString(0) : "");
                            Model.xml_retorno = (!Reader.IsDBNull(1) ? Reader.GetString(1) : "");
                            Model.xml_cancelamento = (!Reader.IsDBNull(2) ? Reader.GetString(2) : "");
                        }
                    }
                }
            }
            catch (Exception Error)
            {
                throw Error;
            }
            return Model;
        }

        /// <summary>
        /// Collects every note for one empresa within an inclusive range of emission days that
        /// meets all of these: status_nf_saida 'F', status_sefaz other than 3, a non-empty
        /// chavenfe, and a non-empty return or cancellation XML. A NULL status_sefaz is excluded as
        /// well, since NULL &lt;&gt; 3 is not true. Unlike the other readers, it has no try/catch
        /// and builds the whole list before returning; an empty match gives an empty list, never
        /// null.
        /// </summary>
        public List<NfSaidaXmlNuvem> ListarParaXmlApi(int empresaId, DateTime inicio, DateTime fim)
        {
            var lista = new List<NfSaidaXmlNuvem>();

            const string strSql = @" SELECT NS.nf_saida_id, NS.chavenfe, NS.data_emissao, NS.valor_nf, NFX.xml_retorno, NFX.xml_cancelamento
                FROM nf_saida NS (NOLOCK)
                  INNER JOIN nf_saida_xml NFX (NOLOCK) ON (NFX.nf_saida_id = NS.nf_saida_id)
                WHERE NS.empresa_id = @empresa_id
                  AND NS.status_nf_saida = 'F'
                  AND NS.status_sefaz <> 3
                  AND NS.chavenfe IS NOT NULL AND NS.chavenfe <> ''
                  AND ( (NFX.xml_retorno IS NOT NULL AND NFX.xml_retorno <> '')
                     OR (NFX.xml_cancelamento IS NOT NULL AND NFX.xml_cancelamento <> '') )
                  AND NS.data_emissao BETWEEN @inicio AND @fim ";

            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandText = strSql;
                cmd.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresaId;
                // Only the date part of inicio is kept, so the range starts at that day's midnight
                // whatever time was passed. Passing the same day for inicio and fim, with any
                // times, covers that whole day.
                cmd.Parameters.Add("@inicio", System.Data.SqlDbType.DateTime).Value = inicio.Date;
                // fim inclusive do dia inteiro (ate 23:59:59)
                cmd.Parameters.Add("@fim", System.Data.SqlDbType.DateTime).Value = fim.Date.AddDays(1).AddSeconds(-1);

                using (SqlDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        // BETWEEN already drops NULL emission dates and the filter drops NULL
                        // chavenfe, so those fallbacks are not reached for rows this query
                        // returns. One of the two XML columns may still be NULL, and that one
                        // becomes an empty string.
                        lista.Add(new NfSaidaXmlNuvem
                        {
                            nf_saida_id = r.GetInt32(0),
                            chavenfe = r.IsDBNull(1) ? "" : r.GetString(1),
                            data_emissao = r.IsDBNull(2) ? DateTime.MinValue : r.GetDateTime(2),
                            valor_nf = r.IsDBNull(3) ? 0 : r.GetDecimal(3),
                            xml_retorno = r.IsDBNull(4) ? "" : r.GetString(4),
                            xml_cancelamento = r.IsDBNull(5) ? "" : r.GetString(5)
                        });
                    }
                }
            }
            // All rows are already copied and the reader is closed at this point, so callers may
            // run further commands on _connection while iterating the returned list.
            return lista;
        }
    }
}
