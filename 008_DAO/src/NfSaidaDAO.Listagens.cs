using System;
using System.Collections.Generic;
using System.Text;
using POJOS;
using System.Data.SqlClient;

namespace DAO
{
    public partial class NfSaidaDAO
    {
        /// <summary>
        /// Returns at most QtdeNotasCargaRapida rows of the standard query filtered by cWHERE, and
        /// that limit is never below 50. It rewrites the leading select of sSqlPadrao to insert a
        /// TOP clause, then maps every row fully. As an iterator, even the configuration check and
        /// the Replace run only on the first MoveNext, not when the method is called. A
        /// FormatException from a non-numeric setting therefore surfaces during enumeration.
        /// </summary>
        public IEnumerable<NfSaida> TodosRegistrosVendasLocalDB(string cWHERE)
        {
            // Convert.ToInt32 turns a null setting into 0, which falls into this branch, while a
            // non-numeric string throws FormatException. For example, "20" is raised to "50" and
            // "200" passes unchanged.
            if (Convert.ToInt32(ConfiguracaoSistema.QtdeNotasCargaRapida) < 50)
            {
                // This writes back into the shared ConfiguracaoSistema, so the raised value
                // persists for every later reader of the setting, not just for this query.
                ConfiguracaoSistema.QtdeNotasCargaRapida = "50";
            };


            // The setting is spliced into the SQL as text, so "50" yields "SELECT TOP  50
            // NS.nf_saida_id, ". The doubled spaces make no difference to SQL Server.
            string cSqlSelect = "SELECT TOP  " + ConfiguracaoSistema.QtdeNotasCargaRapida + "  NS.nf_saida_id, ";

            // Replace only takes effect if sSqlPadrao contains exactly "SELECT NS.nf_saida_id,"
            // with the same spacing. Otherwise the text comes back unchanged and the query runs
            // with no TOP limit. Every occurrence of that text is rewritten, not just the first.
            string sSql = sSqlPadrao.Replace("SELECT NS.nf_saida_id,", cSqlSelect);


            // No CommandTimeout is set here, so this command uses the SqlCommand default of 30
            // seconds. The other two methods take ConfiguracaoSistema.timeout_consulta instead.
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;

                // A null cWHERE is not equal to "" and takes the else branch, but concatenating
                // null adds nothing, so null and empty both run the bare query. A non-empty
                // fragment is appended with no separator and must supply its own leading space and
                // keyword, e.g. " WHERE ..." or " ORDER BY ...".
                if (cWHERE == "")
                {
                    command.CommandText = sSql;
                }
                else
                {
                    command.CommandText = sSql + cWHERE;
                }
                // The open reader keeps _connection busy until enumeration finishes or the
                // enumerator is disposed. Starting another command on the same connection while a
                // caller is still looping throws unless the connection allows multiple active
                // result sets.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Columns are read by ordinal 0 to 98, so the select list of sSqlPadrao
                        // must keep exactly this order and these SQL types, and inserting a column
                        // shifts every later index. Unguarded reads such as serie, chavenfe or
                        // status_sefaz throw SqlNullValueException on NULL. Guarded ones fall back
                        // to 0, false or "", except codigo_migracao ("0"), finNFe ("1") and Tipo
                        // ("S"). The four date columns stay null when NULL.
                        NfSaida nfSaida = new NfSaida
                        {
                            nf_saida_id = reader.GetInt32(0),                            
                            numero_nota = reader.GetInt32(1),
                            serie = reader.GetString(2),
                            data_saida = reader.IsDBNull(3) ? null : (DateTime?)reader.GetDateTime(3),
                            pessoa_id = reader.GetInt32(4),
                            Pessoa = reader.GetString(5),
                            empresa_id = reader.GetInt32(6),
                            Empresa = reader.GetString(7),
                            natureza_operacao_id = reader.GetInt32(8),
                            data_emissao = reader.IsDBNull(9) ? null : (DateTime?)reader.GetDateTime(9),
                            codigo_migracao = !reader.IsDBNull(10) ? reader.GetString(10) : "0",
                            chavenfe = reader.GetString(11),
                            pre_venda_id = !reader.IsDBNull(12) ? reader.GetInt32(12) : 0,
                            tipo_venda_id = !reader.IsDBNull(13) ? reader.GetInt32(13) : 0,
                            subserie = reader.GetString(14),
                            valor_produtos = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0,
                            valor_frete = !reader.IsDBNull(16) ? reader.GetDecimal(16) : 0,
                            valor_ipi = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0,
                            valor_despesas = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0,
                            valor_seguro = !reader.IsDBNull(19) ? reader.GetDecimal(19) : 0,
                            valor_desconto = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0,
                            valor_icms = !reader.IsDBNull(21) ? reader.GetDecimal(21) : 0,
                            valor_icms_st = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0,
                            valor_iss = !reader.IsDBNull(23) ? reader.GetDecimal(23) : 0,
                            valor_pis = !reader.IsDBNull(24) ? reader.GetDecimal(24) : 0,
                            valor_cofins = !reader.IsDBNull(25) ? reader.GetDecimal(25) : 0,
                            valor_diferenca = !reader.IsDBNull(26) ? reader.GetDecimal(26) : 0,
                            valor_nf = !reader.IsDBNull(27) ? reader.GetDecimal(27) : 0,
                            base_icms = !reader.IsDBNull(28) ? reader.GetDecimal(28) : 0,
                            base_icms_st = !reader.IsDBNull(29) ? reader.GetDecimal(29) : 0,
                            base_pis = !reader.IsDBNull(30) ? reader.GetDecimal(30) : 0,
                            base_cofins = !reader.IsDBNull(31) ? reader.GetDecimal(31) : 0,
                            observacao = reader.GetString(32),
                            status_nf_saida = reader.GetString(33),
                            data_cadastro = reader.IsDBNull(34) ? null : (DateTime?)reader.GetDateTime(34),
                            usuario_cadastro_id = !reader.IsDBNull(35) ? reader.GetInt32(35) : 0,
                            data_ultima_alteracao = reader.IsDBNull(36) ? null : (DateTime?)reader.GetDateTime(36),
                            usuario_alteracao_id = !reader.IsDBNull(37) ? reader.GetInt32(37) : 0,
                            Estado = reader.GetString(38),
                            status_sefaz = reader.GetInt32(39),
                            recibo_sefaz = reader.GetString(40),
                            protocolo_sefaz = reader.GetString(41),
                            tpEmis = reader.GetString(42),
                            finNFe = !reader.IsDBNull(43) ? reader.GetString(43) : "1",
                            indFinal = reader.GetString(44),
                            indPres = reader.GetString(45),
                            xJust = reader.GetString(46),
                            dhCont = reader.GetString(47),
                            ipi_naoincluso_baseicms = reader.GetString(48),
                            frete_naoincluso_baseicms = reader.GetString(49),
                            despesa_naoincluso_baseicms = reader.GetString(50),
                            seguro_naoincluso_baseicms = reader.GetString(51),
                            nf_importada = reader.GetString(52),
                            valor_frete_digitado = !reader.IsDBNull(53) ? reader.GetDecimal(53) : 0,
                            valor_despesas_digitado = !reader.IsDBNull(54) ? reader.GetDecimal(54) : 0,
                            valor_seguro_digitado = !reader.IsDBNull(55) ? reader.GetDecimal(55) : 0,
                            valor_desconto_digitado = !reader.IsDBNull(56) ? reader.GetDecimal(56) : 0,
                            tipo_frete = reader.GetString(57),
                            nome_natureza = reader.GetString(58),
                            orcamento_id = !reader.IsDBNull(59) ? reader.GetInt32(59) : 0,
                            FCPUFDest = !reader.IsDBNull(60) ? reader.GetDecimal(60) : 0,
                            ICMSUFDest = !reader.IsDBNull(61) ? reader.GetDecimal(61) : 0,
                            ICMSUFRemet = !reader.IsDBNull(62) ? reader.GetDecimal(62) : 0,
                            modelo = reader.GetString(63),
                            terminal_id = reader.GetInt32(64),
                            cpfcnpj = reader.GetString(65), 
                            vendedor_id = !reader.IsDBNull(66) ? reader.GetInt32(66) : 0,
                            nome_pessoa = reader.GetString(67), 
                            rota_id = !reader.IsDBNull(68) ? reader.GetInt32(68) : 0,
                            Tipo = !reader.IsDBNull(69) ? reader.GetString(69) : "S",
                            modelo_importado = !reader.IsDBNull(70) ? reader.GetString(70) : "",
                            lista_notas_importada = !reader.IsDBNull(71) ? reader.GetString(71) : "",
                            valor_fcp_st = !reader.IsDBNull(72) ? reader.GetDecimal(72) : 0,
                            valor_fcp = !reader.IsDBNull(73) ? reader.GetDecimal(73) : 0,
                            clube_desconto_transacao_id = !reader.IsDBNull(74) ? reader.GetString(74) : "",
                            clube_desconto_client_id = !reader.IsDBNull(75) ? reader.GetString(75) : "",
                            valor_icms_monoret = !reader.IsDBNull(76) ? reader.GetDecimal(76) : 0,
                            cbs_ibs_total_base = !reader.IsDBNull(77) ? reader.GetDecimal(77) : 0,
                            ibs_total_valor = !reader.IsDBNull(78) ? reader.GetDecimal(78) : 0,
                            ibs_total_credito = !reader.IsDBNull(79) ? reader.GetDecimal(79) : 0,
                            cbs_total_valor = !reader.IsDBNull(80) ? reader.GetDecimal(80) : 0,
                            cbs_total_credito = !reader.IsDBNull(81) ? reader.GetDecimal(81) : 0,
                            is_total_base = !reader.IsDBNull(82) ? reader.GetDecimal(82) : 0,
                            is_total_valor = !reader.IsDBNull(83) ? reader.GetDecimal(83) : 0,
                            cashback_aplicado = !reader.IsDBNull(84) ? reader.GetBoolean(84) : false,
                            cashback_valor_total = !reader.IsDBNull(85) ? reader.GetDecimal(85) : 0,
                            cashback_regra_id = !reader.IsDBNull(86) ? reader.GetInt32(86) : 0, // int?
                            ind_compra_gov = !reader.IsDBNull(87) ? reader.GetBoolean(87) : false,
                            compra_gov_predutor = !reader.IsDBNull(88) ? reader.GetDecimal(88) : 0,
                            cbs_total_diferimento = !reader.IsDBNull(89) ? reader.GetDecimal(89) : 0,
                            ibs_total_diferimento_uf = !reader.IsDBNull(90) ? reader.GetDecimal(90) : 0,
                            ibs_total_diferimento_mun = !reader.IsDBNull(91) ? reader.GetDecimal(91) : 0,
                            cbs_total_dev_tributos = !reader.IsDBNull(92) ? reader.GetDecimal(92) : 0,
                            ibs_total_dev_tributos_uf = !reader.IsDBNull(93) ? reader.GetDecimal(93) : 0,
                            ibs_total_dev_tributos_mun = !reader.IsDBNull(94) ? reader.GetDecimal(94) : 0,
                            cod_mun = !reader.IsDBNull(95) ? reader.GetString(95) : "",
                            xml_retorno = !reader.IsDBNull(96) ? reader.GetString(96) : "",
                            xml_cancelamento = !reader.IsDBNull(97) ? reader.GetString(97) : "",
                            xml_envio = !reader.IsDBNull(98) ? reader.GetString(98) : ""
                        };

                        // Each object is handed to the caller before the next row is read, so rows
                        // are not buffered. A caller that stops early, as with break or First,
                        // disposes the enumerator, which closes the reader and command through the
                        // using blocks.
                        yield return nfSaida;
                    }
                }
            }

        }

        public IEnumerable<NfSaida> ListaXmlRetorno(string cWHERE)
        {


            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;

                // The timeout is in seconds. Under SqlCommand rules, 0 waits without limit and a
                // negative value throws ArgumentException.
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;

                // Null and empty cWHERE both run the bare sSqlPadrao here, so an unfiltered call
                // streams every row the query returns.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        NfSaida nfSaida = new NfSaida
                        {
                            nf_saida_id = reader.GetInt32(0),
                            numero_nota = reader.GetInt32(1),
                            serie = reader.GetString(2),
                            data_saida = reader.IsDBNull(3) ? null : (DateTime?)reader.GetDateTime(3),
                            pessoa_id = reader.GetInt32(4),
                            Pessoa = reader.GetString(5),
                            empresa_id = reader.GetInt32(6),
                            Empresa = reader.GetString(7),
                            natureza_operacao_id = reader.GetInt32(8),
                            data_emissao = reader.IsDBNull(9) ? null : (DateTime?)reader.GetDateTime(9),
                            codigo_migracao = !reader.IsDBNull(10) ? reader.GetString(10) : "0",
                            chavenfe = reader.GetString(11),
                            pre_venda_id = !reader.IsDBNull(12) ? reader.GetInt32(12) : 0,
                            tipo_venda_id = !reader.IsDBNull(13) ? reader.GetInt32(13) : 0,
                            subserie = reader.GetString(14),
                            valor_produtos = !reader.IsDBNull(15) ? reader.GetDecimal(15) : 0,
                            valor_frete = !reader.IsDBNull(16) ? reader.GetDecimal(16) : 0,
                            valor_ipi = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0,
                            valor_despesas = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0,
                            valor_seguro = !reader.IsDBNull(19) ? reader.GetDecimal(19) : 0,
                            valor_desconto = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0,
                            valor_icms = !reader.IsDBNull(21) ? reader.GetDecimal(21) : 0,
                            valor_icms_st = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0,
                            valor_iss = !reader.IsDBNull(23) ? reader.GetDecimal(23) : 0,
                            valor_pis = !reader.IsDBNull(24) ? reader.GetDecimal(24) : 0,
                            valor_cofins = !reader.IsDBNull(25) ? reader.GetDecimal(25) : 0,
                            valor_diferenca = !reader.IsDBNull(26) ? reader.GetDecimal(26) : 0,
                            valor_nf = !reader.IsDBNull(27) ? reader.GetDecimal(27) : 0,
                            base_icms = !reader.IsDBNull(28) ? reader.GetDecimal(28) : 0,
                            base_icms_st = !reader.IsDBNull(29) ? reader.GetDecimal(29) : 0,
                            base_pis = !reader.IsDBNull(30) ? reader.GetDecimal(30) : 0,
                            base_cofins = !reader.IsDBNull(31) ? reader.GetDecimal(31) : 0,
                            observacao = reader.GetString(32),
                            status_nf_saida = reader.GetString(33),
                            data_cadastro = reader.IsDBNull(34) ? null : (DateTime?)reader.GetDateTime(34),
                            usuario_cadastro_id = !reader.IsDBNull(35) ? reader.GetInt32(35) : 0,
                            data_ultima_alteracao = reader.IsDBNull(36) ? null : (DateTime?)reader.GetDateTime(36),
                            usuario_alteracao_id = !reader.IsDBNull(37) ? reader.GetInt32(37) : 0,
                            Estado = reader.GetString(38),
                            status_sefaz = reader.GetInt32(39),
                            recibo_sefaz = reader.GetString(40),
                            protocolo_sefaz = reader.GetString(41),
                            tpEmis = reader.GetString(42),
                            finNFe = !reader.IsDBNull(43) ? reader.GetString(43) : "1",
                            indFinal = reader.GetString(44),
                            indPres = reader.GetString(45),
                            xJust = reader.GetString(46),
                            dhCont = reader.GetString(47),
                            ipi_naoincluso_baseicms = reader.GetString(48),
                            frete_naoincluso_baseicms = reader.GetString(49),
                            despesa_naoincluso_baseicms = reader.GetString(50),
                            seguro_naoincluso_baseicms = reader.GetString(51),
                            nf_importada = reader.GetString(52),
                            valor_frete_digitado = !reader.IsDBNull(53) ? reader.GetDecimal(53) : 0,
                            valor_despesas_digitado = !reader.IsDBNull(54) ? reader.GetDecimal(54) : 0,
                            valor_seguro_digitado = !reader.IsDBNull(55) ? reader.GetDecimal(55) : 0,
                            valor_desconto_digitado = !reader.IsDBNull(56) ? reader.GetDecimal(56) : 0,
                            tipo_frete = reader.GetString(57),
                            nome_natureza = reader.GetString(58),
                            orcamento_id = !reader.IsDBNull(59) ? reader.GetInt32(59) : 0,
                            FCPUFDest = !reader.IsDBNull(60) ? reader.GetDecimal(60) : 0,
                            ICMSUFDest = !reader.IsDBNull(61) ? reader.GetDecimal(61) : 0,
                            ICMSUFRemet = !reader.IsDBNull(62) ? reader.GetDecimal(62) : 0,
                            modelo = reader.GetString(63),
                            terminal_id = reader.GetInt32(64),
                            cpfcnpj = reader.GetString(65),  
                            vendedor_id = !reader.IsDBNull(66) ? reader.GetInt32(66) : 0,
                            nome_pessoa = reader.GetString(67), 
                            rota_id = !reader.IsDBNull(68) ? reader.GetInt32(68) : 0,
                            Tipo = !reader.IsDBNull(69) ? reader.GetString(69) : "S",

                            modelo_importado = !reader.IsDBNull(70) ? reader.GetString(70) : "",
                            lista_notas_importada = !reader.IsDBNull(71) ? reader.GetString(71) : "",
                            valor_fcp_st = !reader.IsDBNull(72) ? reader.GetDecimal(72) : 0,
                            valor_fcp = !reader.IsDBNull(73) ? reader.GetDecimal(73) : 0,
                            clube_desconto_transacao_id = !reader.IsDBNull(74) ? reader.GetString(74) : "",
                            clube_desconto_client_id = !reader.IsDBNull(75) ? reader.GetString(75) : "",
                            valor_icms_monoret = !reader.IsDBNull(76) ? reader.GetDecimal(76) : 0,
                            cbs_ibs_total_base = !reader.IsDBNull(77) ? reader.GetDecimal(77) : 0,
                            ibs_total_valor = !reader.IsDBNull(78) ? reader.GetDecimal(78) : 0,
                            ibs_total_credito = !reader.IsDBNull(79) ? reader.GetDecimal(79) : 0,
                            cbs_total_valor = !reader.IsDBNull(80) ? reader.GetDecimal(80) : 0,
                            cbs_total_credito = !reader.IsDBNull(81) ? reader.GetDecimal(81) : 0,
                            is_total_base = !reader.IsDBNull(82) ? reader.GetDecimal(82) : 0,
                            is_total_valor = !reader.IsDBNull(83) ? reader.GetDecimal(83) : 0,
                            cashback_aplicado = !reader.IsDBNull(84) ? reader.GetBoolean(84) : false,
                            cashback_valor_total = !reader.IsDBNull(85) ? reader.GetDecimal(85) : 0,
                            cashback_regra_id = !reader.IsDBNull(86) ? reader.GetInt32(86) : 0, // int?
                            ind_compra_gov = !reader.IsDBNull(87) ? reader.GetBoolean(87) : false,
                            compra_gov_predutor = !reader.IsDBNull(88) ? reader.GetDecimal(88) : 0,
                            cbs_total_diferimento = !reader.IsDBNull(89) ? reader.GetDecimal(89) : 0,
                            ibs_total_diferimento_uf = !reader.IsDBNull(90) ? reader.GetDecimal(90) : 0,
                            ibs_total_diferimento_mun = !reader.IsDBNull(91) ? reader.GetDecimal(91) : 0,
                            cbs_total_dev_tributos = !reader.IsDBNull(92) ? reader.GetDecimal(92) : 0,
                            ibs_total_dev_tributos_uf = !reader.IsDBNull(93) ? reader.GetDecimal(93) : 0,
                            ibs_total_dev_tributos_mun = !reader.IsDBNull(94) ? reader.GetDecimal(94) : 0,
                            cod_mun = !reader.IsDBNull(95) ? reader.GetString(95) : "",
                            xml_retorno = !reader.IsDBNull(96) ? reader.GetString(96) : "",
                            xml_cancelamento = !reader.IsDBNull(97) ? reader.GetString(97) : "",
                            xml_envio = !reader.IsDBNull(98) ? reader.GetString(98) : ""

                        };



                        // Rows carrying large XML strings are yielded one at a time, so only the
                        // objects the caller keeps remain in memory.
                        yield return nfSaida;
                    }
                }
            }

        }

        /// <summary>
        /// Lightweight listing that fills only nf_saida_id, chavenfe and observacao. Every other
        /// NfSaida property keeps the value the class gives it on construction, so totals, dates
        /// and SEFAZ fields from these objects carry no data from the row.
        /// </summary>
        public IEnumerable<NfSaida> ListaNotas(string cWHERE)
        {

            // The NOLOCK hint reads without shared locks, so rows from uncommitted transactions
            // can appear, and concurrent writes can cause rows to be skipped or read twice. The
            // trailing space lets cWHERE start directly with WHERE, and filter fragments must
            // refer to the table through the alias NS.
            string cSql = " SELECT NS.nf_saida_id,  NS.chavenfe,  NS.observacao   FROM  nf_saida  NS (NOLOCk) ";


            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;

                // Uses the configured query timeout in seconds, the same setting as
                // ListaXmlRetorno.
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;

                // Null or empty cWHERE returns every row of nf_saida, since this query has no TOP
                // cap.
                if (cWHERE == "")
                {
                    command.CommandText = cSql;
                }
                else
                {
                    command.CommandText = cSql + cWHERE;
                }
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // chavenfe and observacao are read without a NULL check, so a NULL in
                        // either column throws SqlNullValueException at that row.
                        NfSaida nfSaida = new NfSaida
                        {
                            nf_saida_id = reader.GetInt32(0),
                            chavenfe = reader.GetString(1),
                            observacao = reader.GetString(2)
                        };
                        // Yielded lazily like the other methods. The reader closes only when the
                        // caller finishes or disposes the enumeration.
                        yield return nfSaida;
                    }
                }
            }

        }


    
    }
}
