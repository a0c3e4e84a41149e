/*
 * Reads and updates rows of the nf_saida table and its related tables through SqlCommand objects.
 * Instance methods run on the shared _connection field, and most of them accept an optional
 * SqlTransaction so the work joins the caller's transaction. The static methods open their own
 * connection through DB.ConexaoSql and dispose it before returning. The listing methods are
 * iterators that yield one object per row, so the command and reader stay open on the connection
 * until the caller finishes or disposes the enumeration. Single-value lookups return a fallback
 * number when no row or a NULL is read, and every catch block rethrows to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using POJOS;

namespace DAO
{
    public partial class NfSaidaDAO
    {
        /// <summary>
        /// Builds the query by appending cWHERE straight onto sSqlPadrao with no separator, so a
        /// non-empty cWHERE must carry its own leading space and keyword. Because this is an
        /// iterator, nothing runs until the caller starts enumerating, and any SQL or mapping error
        /// surfaces at that point rather than at the call.
        /// </summary>
        public IEnumerable<NfSaida> TodosRegistros_Tabela(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // CommandTimeout is in seconds and comes from the shared configuration, so every
                // listing query here shares one limit.
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;

                // A null cWHERE fails this equality test, but concatenating null adds nothing, so
                // null and "" both produce sSqlPadrao unchanged.
                if (cWHERE == "")
                    command.CommandText = sSqlPadrao;
                else
                    command.CommandText = sSqlPadrao + cWHERE;

                // The reader and command are disposed only when enumeration ends or the enumerator
                // is disposed (foreach does this), so a caller that stops early still releases
                // them.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Fields are mapped by column ordinal, so the select list in sSqlPadrao
                        // must keep exactly this order; ordinals 5, 7, 38, 58 and 59 are skipped.
                        // Columns read without an IsDBNull check (such as 0–2, 4, 11, 14, 32, 33,
                        // 39–42, 44–52, 57, 63–65 and 67) throw on NULL. Nullable columns fall
                        // back to 0, "", false or null, except codigo_migracao which becomes "0",
                        // finNFe which becomes "1", Tipo which becomes "S" and cashback_regra_id
                        // which becomes 0 rather than null.
                        var campos = new NfSaida
                        {
                            nf_saida_id = reader.GetInt32(0),
                            numero_nota = reader.GetInt32(1),
                            serie = reader.GetString(2),
                            data_saida = reader.IsDBNull(3) ? null : (DateTime?)reader.GetDateTime(3),
                            pessoa_id = reader.GetInt32(4),

                            empresa_id = reader.GetInt32(6),

                            natureza_operacao_id = reader.GetInt32(8),

                            data_emissao = reader.IsDBNull(9) ? null : (DateTime?)reader.GetDateTime(9),
                            codigo_migracao = reader.IsDBNull(10) ? "0" : reader.GetString(10),
                            chavenfe = reader.GetString(11),
                            pre_venda_id = reader.IsDBNull(12) ? 0 : reader.GetInt32(12),
                            tipo_venda_id = reader.IsDBNull(13) ? 0 : reader.GetInt32(13),
                            subserie = reader.GetString(14),
                            valor_produtos = reader.IsDBNull(15) ? 0 : reader.GetDecimal(15),
                            valor_frete = reader.IsDBNull(16) ? 0 : reader.GetDecimal(16),
                            valor_ipi = reader.IsDBNull(17) ? 0 : reader.GetDecimal(17),
                            valor_despesas = reader.IsDBNull(18) ? 0 : reader.GetDecimal(18),
                            valor_seguro = reader.IsDBNull(19) ? 0 : reader.GetDecimal(19),
                            valor_desconto = reader.IsDBNull(20) ? 0 : reader.GetDecimal(20),
                            valor_icms = reader.IsDBNull(21) ? 0 : reader.GetDecimal(21),
                            valor_icms_st = reader.IsDBNull(22) ? 0 : reader.GetDecimal(22),
                            valor_iss = reader.IsDBNull(23) ? 0 : reader.GetDecimal(23),
                            valor_pis = reader.IsDBNull(24) ? 0 : reader.GetDecimal(24),
                            valor_cofins = reader.IsDBNull(25) ? 0 : reader.GetDecimal(25),
                            valor_diferenca = reader.IsDBNull(26) ? 0 : reader.GetDecimal(26),
                            valor_nf = reader.IsDBNull(27) ? 0 : reader.GetDecimal(27),
                            base_icms = reader.IsDBNull(28) ? 0 : reader.GetDecimal(28),
                            base_icms_st = reader.IsDBNull(29) ? 0 : reader.GetDecimal(29),
                            base_pis = reader.IsDBNull(30) ? 0 : reader.GetDecimal(30),
                            base_cofins = reader.IsDBNull(31) ? 0 : reader.GetDecimal(31),
                            observacao = reader.GetString(32),
                            status_nf_saida = reader.GetString(33),
                            data_cadastro = reader.IsDBNull(34) ? null : (DateTime?)reader.GetDateTime(34),
                            usuario_cadastro_id = reader.IsDBNull(35) ? 0 : reader.GetInt32(35),
                            data_ultima_alteracao = reader.IsDBNull(36) ? null : (DateTime?)reader.GetDateTime(36),
                            usuario_alteracao_id = reader.IsDBNull(37) ? 0 : reader.GetInt32(37),

                            status_sefaz = reader.GetInt32(39),
                            recibo_sefaz = reader.GetString(40),
                            protocolo_sefaz = reader.GetString(41),
                            tpEmis = reader.GetString(42),
                            finNFe = reader.IsDBNull(43) ? "1" : reader.GetString(43),
                            indFinal = reader.GetString(44),
                            indPres = reader.GetString(45),
                            xJust = reader.GetString(46),
                            dhCont = reader.GetString(47),
                            ipi_naoincluso_baseicms = reader.GetString(48),
                            frete_naoincluso_baseicms = reader.GetString(49),
                            despesa_naoincluso_baseicms = reader.GetString(50),
                            seguro_naoincluso_baseicms = reader.GetString(51),
                            nf_importada = reader.GetString(52),
                            valor_frete_digitado = reader.IsDBNull(53) ? 0 : reader.GetDecimal(53),
                            valor_despesas_digitado = reader.IsDBNull(54) ? 0 : reader.GetDecimal(54),
                            valor_seguro_digitado = reader.IsDBNull(55) ? 0 : reader.GetDecimal(55),
                            valor_desconto_digitado = reader.IsDBNull(56) ? 0 : reader.GetDecimal(56),
                            tipo_frete = reader.GetString(57),
                            FCPUFDest = reader.IsDBNull(60) ? 0 : reader.GetDecimal(60),
                            ICMSUFDest = reader.IsDBNull(61) ? 0 : reader.GetDecimal(61),
                            ICMSUFRemet = reader.IsDBNull(62) ? 0 : reader.GetDecimal(62),
                            modelo = reader.GetString(63),
                            terminal_id = reader.GetInt32(64),
                            cpfcnpj = reader.GetString(65),
                            vendedor_id = reader.IsDBNull(66) ? 0 : reader.GetInt32(66),
                            nome_pessoa = reader.GetString(67),
                            rota_id = reader.IsDBNull(68) ? 0 : reader.GetInt32(68),
                            Tipo = reader.IsDBNull(69) ? "S" : reader.GetString(69),
                            modelo_importado = reader.IsDBNull(70) ? "" : reader.GetString(70),
                            lista_notas_importada = reader.IsDBNull(71) ? "" : reader.GetString(71),
                            valor_fcp_st = reader.IsDBNull(72) ? 0 : reader.GetDecimal(72),
                            valor_fcp = reader.IsDBNull(73) ? 0 : reader.GetDecimal(73),
                            
                            clube_desconto_transacao_id = reader.IsDBNull(74) ? "" : reader.GetString(74),
                            clube_desconto_client_id = reader.IsDBNull(75) ? "" : reader.GetString(75),
                            valor_icms_monoret = reader.IsDBNull(76) ? 0 : reader.GetDecimal(76),
                            cbs_ibs_total_base = reader.IsDBNull(77) ? 0: reader.GetDecimal(77),
                            ibs_total_valor = reader.IsDBNull(78) ? 0 : reader.GetDecimal(78),
                            ibs_total_credito = reader.IsDBNull(79) ? 0 : reader.GetDecimal(79),
                            cbs_total_valor = reader.IsDBNull(80) ? 0 : reader.GetDecimal(80),
                            cbs_total_credito = reader.IsDBNull(81) ? 0 : reader.GetDecimal(81),
                            is_total_base = reader.IsDBNull(82) ? 0 : reader.GetDecimal(82),
                            is_total_valor = reader.IsDBNull(83) ? 0 : reader.GetDecimal(83),
                            cashback_aplicado = reader.IsDBNull(84) ? false : reader.GetBoolean(84),
                            cashback_valor_total = reader.IsDBNull(85) ? 0 : reader.GetDecimal(85),
                            cashback_regra_id = reader.IsDBNull(86) ? (int?)0 : (int?)reader.GetInt32(86),
                            ind_compra_gov = reader.IsDBNull(87) ? false : reader.GetBoolean(87),
                            compra_gov_predutor = reader.IsDBNull(88) ? 0 : reader.GetDecimal(88),
                            cbs_total_diferimento = reader.IsDBNull(89) ? 0 : reader.GetDecimal(89),
                            ibs_total_diferimento_uf = reader.IsDBNull(90) ? 0 : reader.GetDecimal(90),
                            ibs_total_diferimento_mun = reader.IsDBNull(91) ? 0 : reader.GetDecimal(91),
                            cbs_total_dev_tributos = reader.IsDBNull(92) ? 0 : reader.GetDecimal(92),
                            ibs_total_dev_tributos_uf = reader.IsDBNull(93) ? 0 : reader.GetDecimal(93),
                            ibs_total_dev_tributos_mun = reader.IsDBNull(94) ? 0 : reader.GetDecimal(94),

                            cod_mun = (!reader.IsDBNull(95)) ? reader.GetString(95) : "",

                            xml_retorno = reader.IsDBNull(96) ? "" : reader.GetString(96),
							xml_cancelamento = reader.IsDBNull(97) ? "" : reader.GetString(97),
							xml_envio = reader.IsDBNull(98) ? "" : reader.GetString(98),
                        };
                          
                        // Each row is handed to the caller as soon as it is read, so a large
                        // result is never held in memory all at once.
                        yield return campos;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when a row exists for IdNfSaida and its status_nf_saida equals "F"
        /// exactly, with ordinal and case-sensitive comparison and no trimming. A missing row gives
        /// false, and a NULL status throws from GetString. The command is not given a transaction,
        /// so the call must not be made while _connection has a pending local transaction, because
        /// SqlClient rejects such a command.
        /// </summary>
        public bool VerificarStatusNota(int IdNfSaida)
        {
            // The (nolock) hint reads without taking shared locks, so the status seen may come
            // from another session's uncommitted change.
            string sSql = " SELECT a.status_nf_saida " +
" FROM nf_saida a (nolock) " +
" WHERE a.nf_saida_id = @nf_saida_id ";

            bool lRetorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        // HasRows is checked before Read so that an id with no row leaves lRetorno
                        // at false instead of reading an empty reader.
                        if (dr.HasRows)
                        {
                            dr.Read();
                            if (dr.GetString(0) == "F")
                            {
                                lRetorno = true;
                            }
                        }
                    }
                }

            }
            catch (Exception error)
            {
                throw error;
            }

            return lRetorno;

        }
        

        /// <summary>
        /// Computes the next note number as the highest numero_nota plus one within the same
        /// empresa, serie, subserie and modelo. The lookup runs inside Tran when one is given, so
        /// it can see rows the caller inserted earlier in that transaction.
        /// </summary>
        public int retornaNumeroNota( int empresaId,string Serie, string SubSerie, string Modelo, SqlTransaction Tran)
        {
            // MAX without GROUP BY always returns exactly one row, so HasRows is true even when no
            // note matches. In that case the value is NULL.
            string sSql = " SELECT MAX(numero_nota) + 1 AS numnota " +
" FROM nf_saida (NOLOCK) " +
" WHERE serie = @serie " +
" AND subserie = @subserie  " +
" AND modelo = @modelo  " +
" AND empresa_id = @empresaId ";
            int nRetorno = 0;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Tran is attached only when supplied. Without it the command runs outside any
                    // transaction.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.CommandText = sSql;
                    
                    // The NVarChar parameters have no declared size, so SqlClient infers the
                    // length from each value.
                    command.Parameters.Add("@serie", SqlDbType.NVarChar).Value = Serie;
                    command.Parameters.Add("@subserie", SqlDbType.NVarChar).Value = SubSerie;
                    command.Parameters.Add("@modelo", SqlDbType.NVarChar).Value = Modelo;
                    command.Parameters.Add("@empresaId", SqlDbType.Int).Value = empresaId;

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            dr.Read();
                            // Example: if notes 41 and 42 exist for the key, MAX+1 yields 43. With
                            // no matching notes the NULL result becomes 1, so numbering for a new
                            // serie/subserie/modelo starts at 1. The initial 0 is returned only if
                            // no row comes back at all, which the aggregate does not produce.
                            nRetorno = !dr.IsDBNull(0) ? dr.GetInt32(0) : 1;
                        }
                    }
                }

            }
            catch (Exception error)
            {
                throw error;
            }

            return nRetorno;

        }
        
        /// <summary>
        /// Looks up the rota_id stored in pessoa_venda for a customer. It returns 0 when the
        /// customer has no pessoa_venda row and 1 when the row exists but rota_id is NULL. If
        /// several rows match, the first one the reader returns is used, and that order is not
        /// specified by the query.
        /// </summary>
        public int RetornaRota(int IdCliente, SqlTransaction Tran)
        {
            string sSql = " SELECT rota_id FROM pessoa_venda (NOLOCK)  WHERE pessoa_id = @pessoa_id";
            int nRetorno = 0;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.CommandText = sSql;

                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = IdCliente;

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            dr.Read();
                            nRetorno = !dr.IsDBNull(0) ? dr.GetInt32(0) : 1;
                        }
                    }
                }

            }
            catch (Exception error)
            {
                throw error;
            }

            return nRetorno;

        }
        /// <summary>
        /// Static, so it needs no DAO instance and opens and closes its own connection. This means
        /// it does not see uncommitted changes from a caller's transaction unless the nolock read
        /// picks them up. It totals the items of one note as the sum of values minus discounts,
        /// plus freight, IPI, expenses, insurance and ICMS ST.
        /// </summary>
        public static Decimal RetornaValorNfItens(int IdNfsaida)
        {
            // Example: items totalling 100 with discount 10, freight 5, IPI 2 and the other sums 0
            // give (100 - 10) + (5 + 2 + 0 + 0 + 0) = 97. SUM ignores NULL cells, but a column
            // whose cells are all NULL, or a note with no items, makes its SUM NULL, and that
            // turns the whole expression NULL.
            string sSql = "SELECT ((SUM(valor_total)) - sum(valor_desconto)) + (Sum(valor_frete) + sum(valor_ipi)  + sum(valor_despesas) + sum(valor_seguro)  + sum(valor_icms_st)) AS valortotal " +
              "  FROM nf_saida_itens (NOLOCK) " +
              " WHERE nf_saida_id = @nf_saida_id ";
            Decimal nRetorno = 0;

            try
            {
                // The using block closes the dedicated connection on both normal return and
                // exception.
                using (var con = new DB.ConexaoSql().Open())
                {
                    var dao = new NfSaidaDAO(con);

                    using (SqlCommand command = con.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;
                        command.CommandText = sSql;
                        command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfsaida;
                        using (SqlDataReader dr = command.ExecuteReader())
                        {
                            if (dr.HasRows)
                            {
                                dr.Read();
                                // A NULL total, whether from no items or an all-NULL column, is
                                // reported as 0 rather than as an error.
                                nRetorno = !dr.IsDBNull(0) ? dr.GetDecimal(0) : 0;
                            }

                        }
                    }
                }

            }
            catch (Exception error)
            {
                throw error;
            }

            return nRetorno;
        }

        /// <summary>
        /// Marks one note by setting its promotion flag column to 'S'. The change runs inside Tran
        /// when one is given, so it is rolled back with the caller's work.
        /// </summary>
        public void AtualizaPromocao_scantech(int idNFSaida,SqlTransaction Tran)
        {

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE nf_saida  SET promocao_scantech = 'S' " +
                                          "  WHERE nf_saida_id = @nf_saida_id";

                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = idNFSaida;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    // The affected-row count is not checked, so an id that matches no row
                    // completes silently.
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception error)
            {
                throw error;
            }

        }

        /// <summary>
        /// Writes the caller's StatusSinc text into sincronizado for one note, joining Tran when
        /// supplied. The affected-row count is not checked, so an unknown id makes no change and
        /// raises no error.
        /// </summary>
        public void AtualizaSincronizacao(int idNFSaida, string StatusSinc, SqlTransaction Tran)
        {

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE nf_saida  SET sincronizado = @StatusSinc " +
                                          "  WHERE nf_saida_id = @nf_saida_id";

                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = idNFSaida;
                    command.Parameters.Add("@StatusSinc", SqlDbType.NVarChar).Value = StatusSinc;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception error)
            {
                throw error;
            }

        }

        /// <summary>
        /// Runs the given SQL text unchanged on a new dedicated connection and returns the first
        /// column of the first row as an int. GetInt32 needs that column to be a SQL int. COUNT(*)
        /// qualifies, but a bigint or decimal result throws InvalidCastException. No rows or a NULL
        /// value return 0.
        /// </summary>
        public static int RetornaDados(string cSQL)
        {
            string sSql = cSQL;
            int nRetorno = 0;

            try
            {
                using (var con = new DB.ConexaoSql().Open())
                {
                    var dao = new NfSaidaDAO(con);

                    using (SqlCommand command = con.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;

                        command.CommandText = sSql;

                        using (SqlDataReader dr = command.ExecuteReader())
                        {
                            if (dr.HasRows)
                            {
                                dr.Read();
                                nRetorno = !dr.IsDBNull(0) ? dr.GetInt32(0) : 0;
                            }
                        }

                    }
                }
            }
            catch (Exception error)
            {
                throw error;
            }

            return nRetorno;
        }
        /// <summary>
        /// Finds a note's id from its empresa, terminal and numero_nota, returning 0 when none
        /// matches. If several rows share those values, whichever row the reader returns first
        /// wins. No transaction is attached, so the same pending-transaction restriction as
        /// VerificarStatusNota applies.
        /// </summary>
        public int RetornaIdNotaServidor(int IdEmpresa, int IdTerminal, int numero_nota)
        {
            string sSql = "SELECT nf_saida_id FROM nf_saida (NOLOCK) " +
                           " WHERE empresa_id=@empresa_id AND terminal_id=@terminal_id AND numero_nota = @numero_nota";

            int nRetorno = 0;
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;
                    command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = IdTerminal;
                    command.Parameters.Add("@numero_nota", SqlDbType.Int).Value = numero_nota;
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            dr.Read();
                            nRetorno = !dr.IsDBNull(0) ? dr.GetInt32(0) : 0;
                        }
                    }
                }

            }
            catch (Exception error)
            {
                throw error;
            }

            return nRetorno;

        }
        /// <summary>
        /// Counts the notes of one empresa and modelo whose status_nf_saida is 'F', whose
        /// status_sefaz is 0, 1 or 2, and whose serie, converted to int, is below 300. It uses its
        /// own connection, so the count reflects committed data plus whatever the nolock hint lets
        /// through.
        /// </summary>
        public static int RetornaNotasNaoEmitidas(int IdEmpresa, string Modelo)
        {
            // serie is compared numerically through CAST, so serie values reached by the query
            // must be numeric strings, or SQL Server raises a conversion error.
            string sSql = "SELECT COUNT(*) AS QTDE " +
               "  FROM nf_saida (NOLOCK) " +
               " WHERE status_nf_saida = 'F' AND cast(serie as int) < 300 and modelo = @modelo AND status_sefaz IN ( 0, 1, 2) " +
               " AND empresa_id = @empresa_id";
            int nRetorno = 0;

            try
            {
                using (var con = new DB.ConexaoSql().Open())
                {
                    var dao = new NfSaidaDAO(con);

                    using (SqlCommand command = con.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;
                        command.CommandText = sSql;
                        // A null Modelo is sent as an empty string, so the count then covers only
                        // rows whose modelo is empty.
                        command.Parameters.Add("@modelo", SqlDbType.NVarChar).Value = Modelo ?? "";
                        command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;

                        using (SqlDataReader dr = command.ExecuteReader())
                        {
                            if (dr.HasRows)
                            {
                                dr.Read();
                                // COUNT(*) always returns one non-NULL int row, so the result is 0
                                // or more.
                                nRetorno = !dr.IsDBNull(0) ? dr.GetInt32(0) : 0;
                            }
                        }

                    }
                }

            }
            catch (Exception error)
            {
                throw error;
            }

            return nRetorno;

        }
        /// <summary>
        /// Overwrites data_emissao for model.nf_saida_id with model.data_emissao. Tran is assigned
        /// directly, so passing null simply runs the update outside a transaction.
        /// </summary>
        public void AtualizaDataEmissao(NfSaida model,SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE nf_saida  SET data_emissao = @data_emissao " +
                                          "  WHERE nf_saida_id = @nf_saida_id";

                    command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = model.data_emissao;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    command.Transaction = Tran;
                 
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception error)
            {
                throw error;
            }

        }
        /// <summary>
        /// Rewrites modelo, serie and numero_nota of one note in a single statement, so the three
        /// always change together. subserie is left as it is, and the new number is written as
        /// given, with no check against other notes sharing the same key.
        /// </summary>
        public void AlteraModeloSerieNumeroNota(NfSaida model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE nf_saida " +
                                          " SET modelo = @modelo, " +
                                          " serie = @serie, " +
                                          " numero_nota = @numero_nota " +
                                          "  WHERE nf_saida_id = @nf_saida_id";

                    command.Parameters.Add("@modelo", SqlDbType.NVarChar).Value = model.modelo;
                    command.Parameters.Add("@serie", SqlDbType.NVarChar).Value = model.serie;
                    command.Parameters.Add("@numero_nota", SqlDbType.Int).Value = model.numero_nota;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    command.Transaction = Tran;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception error)
            {
                throw error;
            }

        }

        /// <summary>
        /// Moves one note to another terminal by updating terminal_id. This also changes which row
        /// RetornaIdNotaServidor finds for that terminal and number.
        /// </summary>
        public void AlteraTerminalNf(int terminalId, int nfSaidaId, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE nf_saida " +
                                          " SET terminal_id = @terminalId " +
                                          "  WHERE nf_saida_id = @nf_saida_id";

                    command.Parameters.Add("@terminalId", SqlDbType.Int).Value = terminalId;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = nfSaidaId;
                    command.Transaction = Tran;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception error)
            {
                throw error;
            }

        }

        /// <summary>
        /// Links one note to a cash-register shift by writing caixa_turnos_id. It runs within Tran
        /// when provided, or with no transaction if Tran is null.
        /// </summary>
        public void AlteraTurnoNf(int turnoId, int nfSaidaId, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE nf_saida " +
                                          " SET caixa_turnos_id = @turnoId " +
                                          "  WHERE nf_saida_id = @nf_saida_id";

                    command.Parameters.Add("@turnoId", SqlDbType.Int).Value = turnoId;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = nfSaidaId;
                    command.Transaction = Tran;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception error)
            {
                throw error;
            }

        }

        /// <summary>
        /// Sets the status_pos flag of one note to 'S'. The update is not conditional, so calling
        /// it again leaves the value unchanged.
        /// </summary>
        public void AlteraStatusPOS(int nfSaidaId, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE nf_saida " +
                                          " SET status_pos = 'S' " +
                                          "  WHERE nf_saida_id = @nf_saida_id";
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = nfSaidaId;
                    command.Transaction = Tran;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception error)
            {
                throw error;
            }

        }
        /// <summary>
        /// Executes the caller's full query, despite the variable name sWhere, and maps seven
        /// columns by position. Those columns are id, pessoa id, cpfcnpj, nome, xml_envio,
        /// xml_enviado_sefaz and chavenfe, and the query must return them in that order. Ordinals 0
        /// and 1 must be non-NULL ints, while the text columns fall back to "". Every other NfSaida
        /// field keeps its default.
        /// </summary>
        public IEnumerable<NfSaida> NotasEmDigitacao(string _sql, SqlTransaction Tran)
        {
            string sWhere = _sql;            
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;                
                command.CommandText = sWhere;
                // Joining Tran lets the listing read rows the caller has written but not yet
                // committed. The transaction must stay open until enumeration finishes.
                if (Tran != null)
                {
                    command.Transaction = Tran;
                }
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var campos = new NfSaida
                        {
                            nf_saida_id = reader.GetInt32(0),
                            pessoa_id = reader.GetInt32(1),
                            cpfcnpj = (!reader.IsDBNull(2)) ? reader.GetString(2) : "",
                            nome_pessoa = (!reader.IsDBNull(3)) ? reader.GetString(3) : "",
                            xml_envio = (!reader.IsDBNull(4)) ? reader.GetString(4) : "",
                            xml_enviado_sefaz = (!reader.IsDBNull(5)) ? reader.GetString(5) : "",
                            chavenfe = (!reader.IsDBNull(6)) ? reader.GetString(6): ""
                        };
                        yield return campos;
                    }
                }
            }
        }

        /// <summary>
        /// Runs caller-supplied report SQL that must return, in order, a date, a payment-method
        /// name and a decimal amount. NULLs become null, "" and 0 respectively, so a row with a
        /// missing amount still appears, with value 0.
        /// </summary>
        public IEnumerable<RelVendasFormaPagamentoData> RelVendasFormaPagamentoData(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;

                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var campos = new RelVendasFormaPagamentoData
                        {
                            data_saida = reader.IsDBNull(0) ? null : (DateTime?)reader.GetDateTime(0),
                            nome_forma_pagamento = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            valor = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                        };

                        yield return campos;
                    }
                }
            }
        }
        
        /// <summary>
        /// Runs caller-supplied report SQL returning five columns by position: payment-method name,
        /// a decimal amount, then the tipo, destino and cartao texts. Any NULL becomes "" or 0, so
        /// no row is dropped for missing data.
        /// </summary>
        public IEnumerable<ResumoFinanceiro> RelComprasVendasFormaPagamento(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;

                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var campos = new ResumoFinanceiro
                        {
                            forma_pagamento_nome = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            valor = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0,
                            tipo = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            destino = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            cartao = !reader.IsDBNull(4) ? reader.GetString(4) : "",
                        };

                        yield return campos;
                    }
                }
            }
        }

        /// <summary>
        /// Lists the items of one empresa's notes emitted between two dates, joined to their
        /// product and note header. Items whose note has status_sefaz 101 or 3 are excluded. NOT IN
        /// also drops notes whose status_sefaz is NULL, because that comparison is unknown rather
        /// than true.
        /// </summary>
        public IEnumerable<NfSaidaItens> ListaVendasItensNeoGrid(string data_inicial, string data_final, int idEmpresa)
        {
            string sSQL = " Select NS.numero_nota, NS.serie , NI.produto_id, p.ean_principal, "
                            + " NI.quantidade,  NI.preco_venda, NI.valor_total,  NI.cfop, p.nome_produto, NS.data_emissao "
                            + " from nf_saida_itens(nolock) NI "
                            + " INNER JOIN produto(nolock) P on p.produto_id = NI.produto_id "
                            + " INNER JOIN nf_saida(nolock) NS on NS.nf_saida_id = NI.nf_saida_id "
                            + " where NS.STATUS_SEFAZ NOT IN (101,3) "
                            + " AND NS.data_emissao between @data_inicial and @data_final and NS.empresa_id=@empresa_id";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                // The date strings are parsed with Convert.ToDateTime under the current culture.
                // Because the method is an iterator, a badly formatted date throws FormatException
                // only when enumeration starts. A date without a time parses to midnight, and
                // BETWEEN is inclusive, so a data_final of just a date excludes items emitted
                // later that day.
                command.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = Convert.ToDateTime(data_inicial);
                command.Parameters.Add("@data_final", SqlDbType.DateTime).Value = Convert.ToDateTime(data_final);
                command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = idEmpresa;
                command.CommandText = sSQL;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Every column is NULL-guarded, so items with a missing EAN, CFOP or
                        // product name still come back, with "" or 0 in place of the missing
                        // values.
                        var campos = new NfSaidaItens
                        {
                            numero_nota = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            serie = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            produto_id = !reader.IsDBNull(2) ? reader.GetInt32(2) : 0,
                            EAN = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            quantidade = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            preco_venda = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            valor_total = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            cfop = !reader.IsDBNull(7) ? reader.GetString(7) : "",
                            NomeProduto = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                            data_saida = reader.IsDBNull(9) ? null : (DateTime?)reader.GetDateTime(9)
                        };

                        // Rows are yielded one at a time, so the reader keeps the connection busy
                        // until the caller finishes consuming the list.
                        yield return campos;
                    }
                }
            }
        }
    }
}
