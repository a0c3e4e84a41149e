/*
 * Runs read-only queries over nf_saida and maps each result row into POJOS objects by column
 * position, using text SqlCommands created on the shared _connection field. BuscarParaXmlApi and
 * LocalizarNota_Simplificado run at once and return null when nothing matches. The other methods
 * are iterators: their SQL runs only when the caller starts enumerating, and the reader stays open
 * until the loop ends or the enumerator is disposed. Several methods append SQL text from the
 * caller to a fixed select, either their own or the class's sSqlPadrao. The queries written out
 * here use NOLOCK hints, so they can see uncommitted rows.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace DAO
{
    public partial class NfSaidaDAO
    {
        /// <summary>
        /// Loads the key, emission date, value and stored XML of one issued note, or returns null
        /// when the note fails the filters below. The query is run and read before the method
        /// returns, so no reader is left open on the connection.
        /// </summary>
        public POJOS.NfSaidaXmlNuvem BuscarParaXmlApi(int nfSaidaId)
        {
            // A row comes back only when the note has status_nf_saida 'F', a status_sefaz other
            // than 3, a non-empty key, and a matching nf_saida_xml row in which at least one XML
            // column is non-empty. A note whose xml_retorno is '' but whose xml_cancelamento is
            // filled is still returned. The INNER JOIN drops notes that have no nf_saida_xml row.
            string sqlLocal = @" SELECT NS.nf_saida_id, NS.chavenfe, NS.data_emissao, NS.valor_nf, NFX.xml_retorno, NFX.xml_cancelamento " +
                              "  FROM nf_saida NS (NOLOCK) "+
                              "    INNER JOIN nf_saida_xml NFX (NOLOCK) ON (NFX.nf_saida_id = NS.nf_saida_id)" +
                              "  WHERE NS.nf_saida_id = @nf_saida_id " +
                              "    AND NS.status_nf_saida = 'F' " +
                              "    AND NS.status_sefaz <> 3 " +
                              "    AND NS.chavenfe IS NOT NULL AND NS.chavenfe <> '' " +
                              "    AND ( (NFX.xml_retorno IS NOT NULL AND NFX.xml_retorno <> '') " +
                              "       OR (NFX.xml_cancelamento IS NOT NULL AND NFX.xml_cancelamento <> '') ) ";

            // The command is created on the shared _connection, which must already be open when
            // ExecuteReader runs. Disposing the command does not close that connection.
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = sqlLocal;
                // The id is bound as a typed Int parameter, so it is sent as a value and not
                // placed in the SQL text.
                command.Parameters.Add("@nf_saida_id", System.Data.SqlDbType.Int).Value = nfSaidaId;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // No row means either that the id does not exist or that a filter failed. The
                    // caller gets null, not an empty object, and must check for it.
                    if (!reader.Read())
                    {
                        return null;
                    }

                    // Only the first row is read. If nf_saida_xml holds several rows for the note,
                    // there is no ORDER BY, so which row is used depends on the order SQL Server
                    // returns them. NULL columns become "", DateTime.MinValue or 0m. Column 0 has
                    // no NULL check because the join on nf_saida_id guarantees a value.
                    POJOS.NfSaidaXmlNuvem resultado = new POJOS.NfSaidaXmlNuvem
                    {
                        nf_saida_id       = reader.GetInt32(0),
                        chavenfe          = reader.IsDBNull(1) ? "" : reader.GetString(1),
                        data_emissao      = reader.IsDBNull(2) ? DateTime.MinValue : reader.GetDateTime(2),
                        valor_nf          = reader.IsDBNull(3) ? 0m : reader.GetDecimal(3),
                        xml_retorno       = reader.IsDBNull(4) ? "" : reader.GetString(4),
                        xml_cancelamento  = reader.IsDBNull(5) ? "" : reader.GetString(5)
                    };

                    return resultado;
                }
            }
        }

        /// <summary>
        /// Tests whether a note with this company, model, series and number exists. It returns null
        /// when none matches. Otherwise it returns an NfSaida whose only filled field is
        /// numero_nota, which equals NumNota, so the result works as an existence check and not as
        /// a loaded note.
        /// </summary>
        public POJOS.NfSaida LocalizarNota_Simplificado(string Modelo, string Serie, int NumNota, int EmpresaID)
        {
         

            POJOS.NfSaida objNota = null;
            // All four conditions must hold, so a note is found only when company, model, series
            // and number all agree.
            string str_Sql = @" SELECT numero_nota FROM nf_saida (NOLOCK)  " +
                             " WHERE empresa_id =  @empresa_id " +
                             "       AND modelo =  @modelo " +
                             "       AND serie =  @serie " +
                             "       AND numero_nota =  @numero_nota  ";
            // Any exception from creating or running the command is caught and thrown again, so a
            // database error always reaches the caller.
            try
            {
             
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = str_Sql;
                    // Series and model are sent as NVarChar with no explicit size, so each
                    // parameter's size comes from the string passed in.
                    command.Parameters.Add("@serie", System.Data.SqlDbType.NVarChar).Value = Serie;
                    command.Parameters.Add("@modelo", System.Data.SqlDbType.NVarChar).Value = Modelo;
                    command.Parameters.Add("@numero_nota", System.Data.SqlDbType.Int).Value = NumNota;
                    command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = EmpresaID;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // HasRows is true when at least one row matches. Read then moves to the
                        // first row, and any further matching rows are ignored.
                        if (reader.HasRows)
                        {
                            objNota = new POJOS.NfSaida();
                            reader.Read();
                            objNota.numero_nota = reader.GetInt32(0);
                        }
                      
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }


            // Stays null when no row matched.
            return objNota;

        }

        /// <summary>
        /// Lists the access keys that appear on more than one note of the given company. Each
        /// yielded NfSaida carries only chavenfe. As an iterator, the query runs on the first
        /// enumeration and holds a reader on _connection until the loop finishes.
        /// </summary>
        public IEnumerable<POJOS.NfSaida> TodosRegistros_ChaveNFeDuplicada(int idEmpresa)
        {
            // GROUP BY with HAVING COUNT(*) > 1 keeps only repeated keys. With key A on three
            // notes and key B on one, a single row for A comes back. The count in column 0 is not
            // read. The WHERE excludes empty keys, and under the default ANSI_NULLS setting NULL
            // keys also fail the <> comparison.
            string str_Sql = "SELECT COUNT(*) , chavenfe from  NF_SAIDA(NOLOCK) WHERE empresa_id = @idEmpresa and chavenfe <> '' group by chavenfe having  COUNT(*) > 1";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = str_Sql;
                command.Parameters.Add("@idEmpresa", System.Data.SqlDbType.Int).Value = idEmpresa;

                // While the caller is enumerating, this reader occupies the connection. Another
                // command on _connection then fails unless the connection enables multiple active
                // result sets.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {


                        yield return new POJOS.NfSaida
                        {


                            chavenfe = (!reader.IsDBNull(1)) ? reader.GetString(1) : ""
                        };
                    }
                }
            }
        }

        public IEnumerable<POJOS.NfSaida> ConsultaNf_chavenfe(string ChaveNFe) 
        {
            string str_Sql = "SELECT nf_saida_id, status_sefaz from  NF_SAIDA(NOLOCK) WHERE chavenfe = @chavenfe";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = str_Sql;
                // The key is bound as an NVarChar parameter sized from the string. An empty string
                // matches notes whose key was saved as ''.
                command.Parameters.Add("@chavenfe", System.Data.SqlDbType.NVarChar).Value = ChaveNFe;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {


                        // A NULL id or status becomes 0, so a 0 here cannot be told apart from a
                        // stored zero.
                        yield return new POJOS.NfSaida
                        {
                           
                           
                            nf_saida_id = (!reader.IsDBNull(0)) ? reader.GetInt32(0) : 0,
                            status_sefaz = (!reader.IsDBNull(1)) ? reader.GetInt32(1) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Runs the complete SQL text supplied by the caller and yields one NfSaida per row,
        /// holding only nf_saida_id. Column 0 of that query must be an int, or GetInt32 throws
        /// InvalidCastException. Other columns are ignored, and a NULL id comes back as 0.
        /// </summary>
        public IEnumerable<POJOS.NfSaida> NotasNaoConsilidadas(string cSQL)
        {
        
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // The caller's text runs exactly as given, with no parameters, so every filter
                // value has to be written into cSQL itself.
                command.CommandText = cSQL;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // Each object is built from the current row before the reader moves on, so the
                    // caller can keep the objects after enumeration ends.
                    while (reader.Read())
                    {
                        yield return new POJOS.NfSaida
                        {
                            
                            nf_saida_id =  (!reader.IsDBNull(0)) ? reader.GetInt32(0) : 0                          
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Yields fully populated NfSaida objects from the class-level sSqlPadrao select,
        /// optionally narrowed by a clause from the caller. Nothing runs until enumeration, and
        /// each object is built as its row is read.
        /// </summary>
        public IEnumerable<POJOS.NfSaida> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;


                // An empty string runs sSqlPadrao alone. A null cWHERE fails this test, but
                // appending null adds nothing, so null also runs sSqlPadrao alone.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    // cWHERE is appended with no separator and no parameters. It must therefore
                    // supply its own leading space, keywords and literal values, and it can refer
                    // only to names that sSqlPadrao defines.
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                // The reader opens on the caller's first MoveNext. If the caller stops early,
                // disposing the enumerator, as foreach does, closes this reader and the command.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {


                        // Columns 0 to 98 are read by position, so the select list of sSqlPadrao
                        // must keep this exact order and these types; inserting a column shifts
                        // every later index. Columns read without an IsDBNull check, such as
                        // serie, chavenfe, observacao and status_sefaz, throw
                        // SqlNullValueException when NULL. NULL dates become null and NULL numbers
                        // become 0 or false. codigo_migracao defaults to "0", finNFe to "1" and
                        // Tipo to "S".
                        yield return new POJOS.NfSaida
                        {
                            nf_saida_id = reader.GetInt32(0),
                            numero_nota = reader.GetInt32(1),
                            serie = reader.GetString(2),
                            data_saida = (!reader.IsDBNull(3)) ? reader.GetDateTime(3) : (DateTime?)null,
                            pessoa_id = reader.GetInt32(4),
                            Pessoa = reader.GetString(5),
                            empresa_id = reader.GetInt32(6),
                            Empresa = reader.GetString(7),
                            natureza_operacao_id = reader.GetInt32(8),
                            data_emissao = (!reader.IsDBNull(9)) ? reader.GetDateTime(9) : (DateTime?)null,
                            codigo_migracao = (!reader.IsDBNull(10)) ? reader.GetString(10) : "0",
                            chavenfe = reader.GetString(11),
                            pre_venda_id = (!reader.IsDBNull(12)) ? reader.GetInt32(12) : 0,
                            tipo_venda_id = (!reader.IsDBNull(13)) ? reader.GetInt32(13) : 0,
                            subserie = reader.GetString(14),
                            valor_produtos = (!reader.IsDBNull(15)) ? reader.GetDecimal(15) : 0,
                            valor_frete = (!reader.IsDBNull(16)) ? reader.GetDecimal(16) : 0,
                            valor_ipi = (!reader.IsDBNull(17)) ? reader.GetDecimal(17) : 0,
                            valor_despesas = (!reader.IsDBNull(18)) ? reader.GetDecimal(18) : 0,
                            valor_seguro = (!reader.IsDBNull(19)) ? reader.GetDecimal(19) : 0,
                            valor_desconto = (!reader.IsDBNull(20)) ? reader.GetDecimal(20) : 0,
                            valor_icms = (!reader.IsDBNull(21)) ? reader.GetDecimal(21) : 0,
                            valor_icms_st = (!reader.IsDBNull(22)) ? reader.GetDecimal(22) : 0,
                            valor_iss = (!reader.IsDBNull(23)) ? reader.GetDecimal(23) : 0,
                            valor_pis = (!reader.IsDBNull(24)) ? reader.GetDecimal(24) : 0,
                            valor_cofins = (!reader.IsDBNull(25)) ? reader.GetDecimal(25) : 0,
                            valor_diferenca = (!reader.IsDBNull(26)) ? reader.GetDecimal(26) : 0,
                            valor_nf = (!reader.IsDBNull(27)) ? reader.GetDecimal(27) : 0,
                            base_icms = (!reader.IsDBNull(28)) ? reader.GetDecimal(28) : 0,
                            base_icms_st = (!reader.IsDBNull(29)) ? reader.GetDecimal(29) : 0,
                            base_pis = (!reader.IsDBNull(30)) ? reader.GetDecimal(30) : 0,
                            base_cofins = (!reader.IsDBNull(31)) ? reader.GetDecimal(31) : 0,
                            observacao = reader.GetString(32),
                            status_nf_saida = reader.GetString(33),
                            data_cadastro = (!reader.IsDBNull(34)) ? reader.GetDateTime(34) : (DateTime?)null,
                            usuario_cadastro_id = (!reader.IsDBNull(35)) ? reader.GetInt32(35) : 0,
                            data_ultima_alteracao = (!reader.IsDBNull(36)) ? reader.GetDateTime(36) : (DateTime?)null,
                            usuario_alteracao_id = (!reader.IsDBNull(37)) ? reader.GetInt32(37) : 0,
                            Estado = reader.GetString(38),
                            status_sefaz = reader.GetInt32(39),
                            recibo_sefaz = reader.GetString(40),
                            protocolo_sefaz = reader.GetString(41),
                            tpEmis = reader.GetString(42),
                            finNFe = (!reader.IsDBNull(43)) ? reader.GetString(43) : "1",
                            indFinal = reader.GetString(44),
                            indPres = reader.GetString(45),
                            xJust = reader.GetString(46),
                            dhCont = reader.GetString(47),
                            ipi_naoincluso_baseicms = reader.GetString(48),
                            frete_naoincluso_baseicms = reader.GetString(49),
                            despesa_naoincluso_baseicms = reader.GetString(50),
                            seguro_naoincluso_baseicms = reader.GetString(51),
                            nf_importada = reader.GetString(52),
                            valor_frete_digitado = (!reader.IsDBNull(53)) ? reader.GetDecimal(53) : 0,
                            valor_despesas_digitado = (!reader.IsDBNull(54)) ? reader.GetDecimal(54) : 0,
                            valor_seguro_digitado = (!reader.IsDBNull(55)) ? reader.GetDecimal(55) : 0,
                            valor_desconto_digitado = (!reader.IsDBNull(56)) ? reader.GetDecimal(56) : 0,
                            tipo_frete = reader.GetString(57),
                            nome_natureza = reader.GetString(58),
                            orcamento_id = (!reader.IsDBNull(59)) ? reader.GetInt32(59) : 0,
                            FCPUFDest = (!reader.IsDBNull(60)) ? reader.GetDecimal(60) : 0,
                            ICMSUFDest = (!reader.IsDBNull(61)) ? reader.GetDecimal(61) : 0,
                            ICMSUFRemet = (!reader.IsDBNull(62)) ? reader.GetDecimal(62) : 0,
                            modelo = reader.GetString(63),
                            terminal_id = reader.GetInt32(64),
                            cpfcnpj = reader.GetString(65),

                            vendedor_id = (!reader.IsDBNull(66)) ? reader.GetInt32(66) : 0,
                            nome_pessoa = reader.GetString(67),
                            rota_id = (!reader.IsDBNull(68)) ? reader.GetInt32(68) : 0,
                            Tipo = (!reader.IsDBNull(69)) ? reader.GetString(69) : "S",
                            modelo_importado = (!reader.IsDBNull(70)) ? reader.GetString(70) : "",
                            lista_notas_importada = (!reader.IsDBNull(71)) ? reader.GetString(71) : "",
                            valor_fcp_st = (!reader.IsDBNull(72)) ? reader.GetDecimal(72) : 0,
                            valor_fcp = (!reader.IsDBNull(73)) ? reader.GetDecimal(73) : 0,
                            clube_desconto_transacao_id = (!reader.IsDBNull(74)) ? reader.GetString(74) : "",
                            clube_desconto_client_id = (!reader.IsDBNull(75)) ? reader.GetString(75) : "",
                            valor_icms_monoret = (!reader.IsDBNull(76)) ? reader.GetDecimal(76) : 0,
                            cbs_ibs_total_base = (!reader.IsDBNull(77)) ? reader.GetDecimal(77) : 0,
                            ibs_total_valor = (!reader.IsDBNull(78)) ? reader.GetDecimal(78) : 0,
                            ibs_total_credito = (!reader.IsDBNull(79)) ? reader.GetDecimal(79) : 0,
                            cbs_total_valor = (!reader.IsDBNull(80)) ? reader.GetDecimal(80) : 0,
                            cbs_total_credito = (!reader.IsDBNull(81)) ? reader.GetDecimal(81) : 0,
                            is_total_base = (!reader.IsDBNull(82)) ? reader.GetDecimal(82) : 0,
                            is_total_valor = (!reader.IsDBNull(83)) ? reader.GetDecimal(83) : 0,
                            cashback_aplicado = (!reader.IsDBNull(84)) ? reader.GetBoolean(84) : false,
                            cashback_valor_total = (!reader.IsDBNull(85)) ? reader.GetDecimal(85) : 0,
                            cashback_regra_id = (!reader.IsDBNull(86)) ? reader.GetInt32(86) : 0,
                            ind_compra_gov = (!reader.IsDBNull(87)) ? reader.GetBoolean(87): false,
                            compra_gov_predutor = (!reader.IsDBNull(88)) ? reader.GetDecimal(88) : 0,
                            cbs_total_diferimento = (!reader.IsDBNull(89)) ? reader.GetDecimal(89) : 0,
                            ibs_total_diferimento_uf = (!reader.IsDBNull(90)) ? reader.GetDecimal(90) : 0,
                            ibs_total_diferimento_mun = (!reader.IsDBNull(91)) ? reader.GetDecimal(91) : 0,
                            cbs_total_dev_tributos = (!reader.IsDBNull(92)) ? reader.GetDecimal(92) : 0,
                            ibs_total_dev_tributos_uf = (!reader.IsDBNull(93)) ? reader.GetDecimal(93) : 0,
                            ibs_total_dev_tributos_mun = (!reader.IsDBNull(94)) ? reader.GetDecimal(94) : 0,
                            cod_mun = (!reader.IsDBNull(95)) ? reader.GetString(95) : "",
                            xml_retorno = (!reader.IsDBNull(96)) ? reader.GetString(96) : "",
                            xml_cancelamento = (!reader.IsDBNull(97)) ? reader.GetString(97) : "",
                            xml_envio = (!reader.IsDBNull(98)) ? reader.GetString(98) : ""       
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Yields only the ids of notes chosen by a fixed select on nf_saida, aliased NS, with
        /// cWHERE appended. As with the other iterators, the query runs only when enumeration
        /// starts.
        /// </summary>
        public IEnumerable<POJOS.NfSaida> ListarNotasId(string cWHERE)
        {
            // The text ends with a space, so cWHERE can start directly with its keyword. For
            // example, "WHERE NS.empresa_id = 1" gives " SELECT NS.nf_saida_id FROM  nf_saida  NS
            // (NOLOCk) WHERE NS.empresa_id = 1". Conditions use the NS alias or bare column names.
            string sSqlID = " SELECT NS.nf_saida_id FROM  nf_saida  NS (NOLOCk) ";
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;


                if (cWHERE == "")
                {
                    command.CommandText = sSqlID;
                }
                else
                {
                    command.CommandText = sSqlID + cWHERE;
                }

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {


                        // Only column 0 is read, as an int, with no NULL check.
                        yield return new POJOS.NfSaida
                        {
                            nf_saida_id = reader.GetInt32(0)
                        };
                    }
                }
            }

        }

        public IEnumerable<POJOS.NfSaida> DataEmissaoXmlRetorno(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;


                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                // This reader holds the connection until enumeration ends or the enumerator is
                // disposed, which also closes it on an early exit.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {


                        yield return new POJOS.NfSaida
                        {
                            nf_saida_id = reader.GetInt32(0),
                            numero_nota = reader.GetInt32(1),
                            serie = reader.GetString(2),
                            data_saida = (!reader.IsDBNull(3)) ? reader.GetDateTime(3) : (DateTime?)null,
                            pessoa_id = reader.GetInt32(4),
                            Pessoa = reader.GetString(5),
                            empresa_id = reader.GetInt32(6),
                            Empresa = reader.GetString(7),
                            natureza_operacao_id = reader.GetInt32(8),
                            data_emissao = (!reader.IsDBNull(9)) ? reader.GetDateTime(9) : (DateTime?)null,
                            codigo_migracao = (!reader.IsDBNull(10)) ? reader.GetString(10) : "0",
                            chavenfe = reader.GetString(11),
                            pre_venda_id = (!reader.IsDBNull(12)) ? reader.GetInt32(12) : 0,
                            tipo_venda_id = (!reader.IsDBNull(13)) ? reader.GetInt32(13) : 0,
                            subserie = reader.GetString(14),
                            valor_produtos = (!reader.IsDBNull(15)) ? reader.GetDecimal(15) : 0,
                            valor_frete = (!reader.IsDBNull(16)) ? reader.GetDecimal(16) : 0,
                            valor_ipi = (!reader.IsDBNull(17)) ? reader.GetDecimal(17) : 0,
                            valor_despesas = (!reader.IsDBNull(18)) ? reader.GetDecimal(18) : 0,
                            valor_seguro = (!reader.IsDBNull(19)) ? reader.GetDecimal(19) : 0,
                            valor_desconto = (!reader.IsDBNull(20)) ? reader.GetDecimal(20) : 0,
                            valor_icms = (!reader.IsDBNull(21)) ? reader.GetDecimal(21) : 0,
                            valor_icms_st = (!reader.IsDBNull(22)) ? reader.GetDecimal(22) : 0,
                            valor_iss = (!reader.IsDBNull(23)) ? reader.GetDecimal(23) : 0,
                            valor_pis = (!reader.IsDBNull(24)) ? reader.GetDecimal(24) : 0,
                            valor_cofins = (!reader.IsDBNull(25)) ? reader.GetDecimal(25) : 0,
                            valor_diferenca = (!reader.IsDBNull(26)) ? reader.GetDecimal(26) : 0,
                            valor_nf = (!reader.IsDBNull(27)) ? reader.GetDecimal(27) : 0,
                            base_icms = (!reader.IsDBNull(28)) ? reader.GetDecimal(28) : 0,
                            base_icms_st = (!reader.IsDBNull(29)) ? reader.GetDecimal(29) : 0,
                            base_pis = (!reader.IsDBNull(30)) ? reader.GetDecimal(30) : 0,
                            base_cofins = (!reader.IsDBNull(31)) ? reader.GetDecimal(31) : 0,
                            observacao = reader.GetString(32),
                            status_nf_saida = reader.GetString(33),
                            data_cadastro = (!reader.IsDBNull(34)) ? reader.GetDateTime(34) : (DateTime?)null,
                            usuario_cadastro_id = (!reader.IsDBNull(35)) ? reader.GetInt32(35) : 0,
                            data_ultima_alteracao = (!reader.IsDBNull(36)) ? reader.GetDateTime(36) : (DateTime?)null,
                            usuario_alteracao_id = (!reader.IsDBNull(37)) ? reader.GetInt32(37) : 0,
                            Estado = reader.GetString(38),
                            status_sefaz = reader.GetInt32(39),
                            recibo_sefaz = reader.GetString(40),
                            protocolo_sefaz = reader.GetString(41),
                            tpEmis = reader.GetString(42),
                            finNFe = (!reader.IsDBNull(43)) ? reader.GetString(43) : "1",
                            indFinal = reader.GetString(44),
                            indPres = reader.GetString(45),
                            xJust = reader.GetString(46),
                            dhCont = reader.GetString(47),
                            ipi_naoincluso_baseicms = reader.GetString(48),
                            frete_naoincluso_baseicms = reader.GetString(49),
                            despesa_naoincluso_baseicms = reader.GetString(50),
                            seguro_naoincluso_baseicms = reader.GetString(51),
                            nf_importada = reader.GetString(52),
                            valor_frete_digitado = (!reader.IsDBNull(53)) ? reader.GetDecimal(53) : 0,
                            valor_despesas_digitado = (!reader.IsDBNull(54)) ? reader.GetDecimal(54) : 0,
                            valor_seguro_digitado = (!reader.IsDBNull(55)) ? reader.GetDecimal(55) : 0,
                            valor_desconto_digitado = (!reader.IsDBNull(56)) ? reader.GetDecimal(56) : 0,
                            tipo_frete = reader.GetString(57),
                            nome_natureza = reader.GetString(58),
                            orcamento_id = (!reader.IsDBNull(59)) ? reader.GetInt32(59) : 0,
                            FCPUFDest = (!reader.IsDBNull(60)) ? reader.GetDecimal(60) : 0,
                            ICMSUFDest = (!reader.IsDBNull(61)) ? reader.GetDecimal(61) : 0,
                            ICMSUFRemet = (!reader.IsDBNull(62)) ? reader.GetDecimal(62) : 0,
                            modelo = reader.GetString(63),
                            terminal_id = reader.GetInt32(64),
                            cpfcnpj = reader.GetString(65),

                            vendedor_id = (!reader.IsDBNull(66)) ? reader.GetInt32(66) : 0,
                            nome_pessoa = reader.GetString(67),
                            rota_id = (!reader.IsDBNull(68)) ? reader.GetInt32(68) : 0,
                            Tipo = (!reader.IsDBNull(69)) ? reader.GetString(69) : "S",
                            modelo_importado = (!reader.IsDBNull(70)) ? reader.GetString(70) : "",
                            lista_notas_importada = (!reader.IsDBNull(71)) ? reader.GetString(71) : "",
                            valor_fcp_st = (!reader.IsDBNull(72)) ? reader.GetDecimal(72) : 0,
                            valor_fcp = (!reader.IsDBNull(73)) ? reader.GetDecimal(73) : 0,
                            clube_desconto_transacao_id = (!reader.IsDBNull(74)) ? reader.GetString(74) : "",
                            clube_desconto_client_id = (!reader.IsDBNull(75)) ? reader.GetString(75) : "",
                            valor_icms_monoret = (!reader.IsDBNull(76)) ? reader.GetDecimal(76) : 0,
                            cbs_ibs_total_base = (!reader.IsDBNull(77)) ? reader.GetDecimal(77) : 0,
                            ibs_total_valor = (!reader.IsDBNull(78)) ? reader.GetDecimal(78) : 0,
                            ibs_total_credito = (!reader.IsDBNull(79)) ? reader.GetDecimal(79) : 0,
                            cbs_total_valor = (!reader.IsDBNull(80)) ? reader.GetDecimal(80) : 0,
                            cbs_total_credito = (!reader.IsDBNull(81)) ? reader.GetDecimal(81) : 0,
                            is_total_base = (!reader.IsDBNull(82)) ? reader.GetDecimal(82) : 0,
                            is_total_valor = (!reader.IsDBNull(83)) ? reader.GetDecimal(83) : 0,
                            cashback_aplicado = (!reader.IsDBNull(84)) ? reader.GetBoolean(84) : false,
                            cashback_valor_total = (!reader.IsDBNull(85)) ? reader.GetDecimal(85) : 0,
                            cashback_regra_id = (!reader.IsDBNull(86)) ? reader.GetInt32(86) : 0,
                            ind_compra_gov = (!reader.IsDBNull(87)) ? reader.GetBoolean(87): false,
                            compra_gov_predutor = (!reader.IsDBNull(88)) ? reader.GetDecimal(88) : 0,
                            cbs_total_diferimento = (!reader.IsDBNull(89)) ? reader.GetDecimal(89) : 0,
                            ibs_total_diferimento_uf = (!reader.IsDBNull(90)) ? reader.GetDecimal(90) : 0,
                            ibs_total_diferimento_mun = (!reader.IsDBNull(91)) ? reader.GetDecimal(91) : 0,
                            cbs_total_dev_tributos = (!reader.IsDBNull(92)) ? reader.GetDecimal(92) : 0,
                            ibs_total_dev_tributos_uf = (!reader.IsDBNull(93)) ? reader.GetDecimal(93) : 0,
                            ibs_total_dev_tributos_mun = (!reader.IsDBNull(94)) ? reader.GetDecimal(94) : 0,
                            cod_mun = (!reader.IsDBNull(95)) ? reader.GetString(95) : "",
                            xml_retorno = (!reader.IsDBNull(96)) ? reader.GetString(96) : "",
                            xml_cancelamento = (!reader.IsDBNull(97)) ? reader.GetString(97) : "",
                            xml_envio = (!reader.IsDBNull(98)) ? reader.GetString(98) : ""         
                        };
                    }
                }
            }

        }


    }
}
