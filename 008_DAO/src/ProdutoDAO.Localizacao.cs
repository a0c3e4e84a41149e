/*
 * Looks up product data on SQL Server through the shared _connection, and reads each result by
 * column position into POJOS objects. LocalizarRegistro adds a company filter and a caller-chosen
 * column filter to the shared select text sSqlPadraoProduto. It maps the first row into a Produto
 * that carries a nested ProdutoCusto and a nested ProdutoMedicamento. LocalizarProdutoDescricao
 * fetches only the EAN and name for one EAN. ValidaUnidadeMedida lazily streams the unit ids that
 * products point to but that are missing from unidade_medida. SqlCommand.ExecuteReader needs
 * _connection to be open, so the caller must open it before calling any of these methods, or
 * before enumerating ValidaUnidadeMedida.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;
using MySql.Data.MySqlClient;
using System.Linq;

namespace DAO
{
    public partial class ProdutoDAO
    {
        #region [LOCALIZA REGISTRO]
        /// <summary>
        /// Finds one product of company IdEmpresa whose column _Campo (on alias P) equals
        /// _Paramero, and returns null when no row matches. When several rows match, only the first
        /// row the server returns is mapped, because the query has no ORDER BY. With ProdutoAtivo
        /// true, the match is limited to products that are in use and not inactive. Tran is
        /// attached to the command only when it is not null.
        /// </summary>
        public Produto LocalizarRegistro(string _Paramero, string _Campo, SqlTransaction Tran, int IdEmpresa, bool ProdutoAtivo)
        {

            // Stays null unless the reader has rows, so callers must handle a null result as "not
            // found".
            Produto _Produto = null;

            try
            {
                // Only the command is disposed here; _connection is shared with the rest of the
                // class and stays open.
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    // A column name can't be sent as a parameter, so it is spliced in as a
                    // bracketed identifier. Doubling every ']' keeps the name inside the brackets:
                    // "a]b" becomes P.[a]]b]. A null _Campo is treated as an empty string. This
                    // text assumes sSqlPadraoProduto ends where a WHERE clause can follow and that
                    // it defines the aliases PC and P.
                    string query = sSqlPadraoProduto + " WHERE PC.empresa_id= @idEmpresa AND P.[" + (_Campo ?? "").Replace("]", "]]") + "]=@Parametro";

                    if (ProdutoAtivo)
                    {
                        // The leading space keeps this clause apart from "=@Parametro". The filter
                        // keeps only rows whose produto_uso and inativo are both 'N'.
                        query += " AND p.produto_uso = 'N' AND p.inativo = 'N' ";
                    }

                    command.CommandText = query;


                    // The value is always sent as NVarChar, even when _Campo names a numeric
                    // column such as produto_id. SQL Server then converts it to the column type,
                    // so "42" matches 42, while a non-numeric text makes the query fail at run
                    // time.
                    command.Parameters.Add("@Parametro", SqlDbType.NVarChar).Value = _Paramero;
                    command.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = IdEmpresa;

                    // When the caller has a local transaction open on _connection, it must pass
                    // that transaction here. SqlClient refuses to run a command on a connection
                    // with a pending transaction unless the command is enlisted in it.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // HasRows decides whether anything is built; the single Read call below
                        // then places the reader on the first row only.
                        if (reader.HasRows)
                        {
                            _Produto = new Produto();
                            ProdutoCusto _ProdutoCusto = new ProdutoCusto();

                            reader.Read();

                            // Every ordinal from here on depends on the exact column order of
                            // sSqlPadraoProduto. Adding, removing or moving a column in that
                            // select shifts every index after it, and a type mismatch then throws
                            // InvalidCastException. Column 0 is the company id of the cost row, so
                            // it goes into the ProdutoCusto object.
                            _ProdutoCusto.empresa_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0;
                            // No DBNull check is made here, so a null produto_id would throw
                            // instead of defaulting to 0.
                            _Produto.produto_id = reader.GetInt32(1);
                            _Produto.nome_produto = !reader.IsDBNull(2) ? reader.GetString(2) : "";
                            _Produto.ean_principal = !reader.IsDBNull(3) ? reader.GetString(3) : "";
                            _Produto.categoria_id = !reader.IsDBNull(4) ? reader.GetInt32(4) : 0;
                            _Produto.grupo_tributacao_id = !reader.IsDBNull(5) ? reader.GetInt32(5) : 0;
                            _Produto.ncm = !reader.IsDBNull(6) ? reader.GetString(6) : "";
                            _Produto.cod_genero_sped = !reader.IsDBNull(7) ? reader.GetString(7) : "";
                            _Produto.cod_tipo_produto_sped = !reader.IsDBNull(8) ? reader.GetString(8) : "";
                            _Produto.trunca_arredonda = !reader.IsDBNull(9) ? reader.GetString(9) : "";
                            _Produto.IPPT = !reader.IsDBNull(10) ? reader.GetString(10) : "";
                            _Produto.referencia = !reader.IsDBNull(11) ? reader.GetString(11) : "";
                            _Produto.unidade_medida_id = !reader.IsDBNull(12) ? reader.GetInt32(12) : 0;
                            _ProdutoCusto.aliquota_ecf_id = !reader.IsDBNull(13) ? reader.GetInt32(13) : 0;
                            _Produto.fornecedor_id = !reader.IsDBNull(14) ? reader.GetInt32(14) : 0;
                            _Produto.fabricante_id = !reader.IsDBNull(15) ? reader.GetInt32(15) : 0;
                            _Produto.caminhoFoto = !reader.IsDBNull(16) ? reader.GetString(16) : "";
                            // The raw value is cast straight to byte[], so this column must come
                            // back as a binary type.
                            _Produto.foto = !reader.IsDBNull(17) ? (byte[])reader[17] : null;
                            _Produto.produto_localizacao_id = !reader.IsDBNull(18) ? reader.GetInt32(18) : 0;
                            _Produto.validade_balanca = !reader.IsDBNull(19) ? reader.GetInt32(19) : 0;
                            _Produto.peso = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0;
                            _Produto.observacao = !reader.IsDBNull(21) ? reader.GetString(21) : "";
                            _ProdutoCusto.tipo_piscofins_id = !reader.IsDBNull(22) ? reader.GetInt32(22) : 0;
                            _ProdutoCusto.cod_natureza_receita = !reader.IsDBNull(23) ? reader.GetString(23) : "";
                            // estoque_minimo and estoque_ideal are read without null checks, so
                            // these columns must never be NULL in the result.
                            _Produto.estoque_minimo = reader.GetDecimal(24);
                            _Produto.estoque_ideal = reader.GetDecimal(25);
                            // Null dates stay null rather than becoming DateTime.MinValue, which
                            // is why the Produto date members are nullable.
                            _Produto.data_cadastro = !reader.IsDBNull(26) ? reader.GetDateTime(26) : (DateTime?)null;
                            _Produto.data_ultima_alteracao = !reader.IsDBNull(27) ? reader.GetDateTime(27) : (DateTime?)null;
                            _Produto.usuario_cadastro_id = !reader.IsDBNull(28) ? reader.GetInt32(28) : 0;
                            _Produto.usuario_alteracao_id = !reader.IsDBNull(29) ? reader.GetInt32(29) : 0;
                            _ProdutoCusto.produto_id = !reader.IsDBNull(30) ? reader.GetInt32(30) : 0;
                            _ProdutoCusto.data_compra = !reader.IsDBNull(31) ? reader.GetDateTime(31) : (DateTime?)null;
                            _ProdutoCusto.qte_emb = !reader.IsDBNull(32) ? reader.GetDecimal(32) : 0;
                            _ProdutoCusto.quantidade = !reader.IsDBNull(33) ? reader.GetDecimal(33) : 0;
                            _ProdutoCusto.nf_entrada_id = !reader.IsDBNull(34) ? reader.GetInt32(34) : 0;
                            _ProdutoCusto.custo_fornecedor1 = !reader.IsDBNull(35) ? reader.GetDecimal(35) : 0;
                            _ProdutoCusto.desconto = !reader.IsDBNull(36) ? reader.GetDecimal(36) : 0;
                            _ProdutoCusto.custo_fornecedor2 = !reader.IsDBNull(37) ? reader.GetDecimal(37) : 0;
                            _ProdutoCusto.icms_credito = !reader.IsDBNull(38) ? reader.GetDecimal(38) : 0;
                            _ProdutoCusto.pis_credito = !reader.IsDBNull(39) ? reader.GetDecimal(39) : 0;
                            _ProdutoCusto.cofins_credito = !reader.IsDBNull(40) ? reader.GetDecimal(40) : 0;
                            _ProdutoCusto.valor_frete = !reader.IsDBNull(41) ? reader.GetDecimal(41) : 0;
                            _ProdutoCusto.valor_ipi = !reader.IsDBNull(42) ? reader.GetDecimal(42) : 0;
                            _ProdutoCusto.valor_despesas = !reader.IsDBNull(43) ? reader.GetDecimal(43) : 0;
                            _ProdutoCusto.valor_seguro = !reader.IsDBNull(44) ? reader.GetDecimal(44) : 0;
                            _ProdutoCusto.valor_antecipacaoparcial = !reader.IsDBNull(45) ? reader.GetDecimal(45) : 0;
                            _ProdutoCusto.valor_st = !reader.IsDBNull(46) ? reader.GetDecimal(46) : 0;
                            _ProdutoCusto.valor_bonificacao = !reader.IsDBNull(47) ? reader.GetDecimal(47) : 0;
                            _ProdutoCusto.custo_liquido = !reader.IsDBNull(48) ? reader.GetDecimal(48) : 0;
                            _ProdutoCusto.despesa_operacional = !reader.IsDBNull(49) ? reader.GetDecimal(49) : 0;
                            _ProdutoCusto.simples_nacional = !reader.IsDBNull(50) ? reader.GetDecimal(50) : 0;
                            _ProdutoCusto.icms_debito = !reader.IsDBNull(51) ? reader.GetDecimal(51) : 0;
                            _ProdutoCusto.ipi_debito = !reader.IsDBNull(52) ? reader.GetDecimal(52) : 0;
                            _ProdutoCusto.iss_debito = !reader.IsDBNull(53) ? reader.GetDecimal(53) : 0;
                            _ProdutoCusto.pis_debito = !reader.IsDBNull(54) ? reader.GetDecimal(54) : 0;
                            _ProdutoCusto.cofins_debito = !reader.IsDBNull(55) ? reader.GetDecimal(55) : 0;
                            _ProdutoCusto.ir_debito = !reader.IsDBNull(56) ? reader.GetDecimal(56) : 0;
                            _ProdutoCusto.cs_debito = !reader.IsDBNull(57) ? reader.GetDecimal(57) : 0;
                            _ProdutoCusto.comissao_debito = !reader.IsDBNull(58) ? reader.GetDecimal(58) : 0;
                            _ProdutoCusto.custo_final = !reader.IsDBNull(59) ? reader.GetDecimal(59) : 0;
                            _ProdutoCusto.margem_lucro1 = !reader.IsDBNull(60) ? reader.GetDecimal(60) : 0;
                            _ProdutoCusto.margem_lucro2 = !reader.IsDBNull(61) ? reader.GetDecimal(61) : 0;
                            _ProdutoCusto.markup = !reader.IsDBNull(62) ? reader.GetDecimal(62) : 0;
                            _ProdutoCusto.preco_venda = !reader.IsDBNull(63) ? reader.GetDecimal(63) : 0;
                            _ProdutoCusto.preco_venda2 = !reader.IsDBNull(64) ? reader.GetDecimal(64) : 0;
                            _ProdutoCusto.preco_venda3 = !reader.IsDBNull(65) ? reader.GetDecimal(65) : 0;
                            _ProdutoCusto.preco_venda4 = !reader.IsDBNull(66) ? reader.GetDecimal(66) : 0;
                            _ProdutoCusto.preco_venda5 = !reader.IsDBNull(67) ? reader.GetDecimal(67) : 0;
                            _ProdutoCusto.preco_minimo = !reader.IsDBNull(68) ? reader.GetDecimal(68) : 0;
                            _ProdutoCusto.preco_atacado = !reader.IsDBNull(69) ? reader.GetDecimal(69) : 0;
                            _ProdutoCusto.mva = !reader.IsDBNull(70) ? reader.GetDecimal(70) : 0;
                            _ProdutoCusto.reducao_base_calculo = !reader.IsDBNull(71) ? reader.GetDecimal(71) : 0;
                            _Produto.inativo = !reader.IsDBNull(72) ? reader.GetString(72) : "";
                            _Produto.produto_uso = !reader.IsDBNull(73) ? reader.GetString(73) : "";
                            _Produto.produto_balanca = !reader.IsDBNull(74) ? reader.GetString(74) : "";
                            _Produto.produto_acabado = !reader.IsDBNull(75) ? reader.GetString(75) : "";
                            _Produto.produto_kit = !reader.IsDBNull(76) ? reader.GetString(76) : "";
                            _Produto.produto_anvisa = !reader.IsDBNull(77) ? reader.GetString(77) : "";
                            _Produto.permitir_alteracao_pv_pdv = !reader.IsDBNull(78) ? reader.GetString(78) : "";
                            _Produto.permitir_alteracao_descricao_pdv = !reader.IsDBNull(79) ? reader.GetString(79) : "";
                            _Produto.nao_listar_tabela_preco = !reader.IsDBNull(80) ? reader.GetString(80) : "";
                            // Ordinals 81 and 82 are skipped and never read. custo_medio and
                            // pauta_fiscal have no null guard, so a NULL in either one throws.
                            _Produto.custo_medio = reader.GetDecimal(83);
                            _Produto.pauta_fiscal = reader.GetDecimal(84);
                            _ProdutoCusto.preco_especial = !reader.IsDBNull(85) ? reader.GetDecimal(85) : 0;
                            _ProdutoCusto.Icms_Credito_Mva = !reader.IsDBNull(86) ? reader.GetDecimal(86) : 0;
                            _ProdutoCusto.Icms_Debito_Mva = !reader.IsDBNull(87) ? reader.GetDecimal(87) : 0;
                            _ProdutoCusto.Base_Calculo_St_Mva = !reader.IsDBNull(88) ? reader.GetDecimal(88) : 0;
                            _ProdutoCusto.Valor_St_Mva = !reader.IsDBNull(89) ? reader.GetDecimal(89) : 0;
                            _Produto.secao_id = !reader.IsDBNull(90) ? reader.GetInt32(90) : 0;
                            _Produto.grupo_id = !reader.IsDBNull(91) ? reader.GetInt32(91) : 0;
                            _Produto.subgrupo_id = !reader.IsDBNull(92) ? reader.GetInt32(92) : 0;
                            _Produto.ncm_excecao = !reader.IsDBNull(93) ? reader.GetString(93) : "";
                            // This column and estoque_atual at ordinal 97 are also read without
                            // null checks.
                            _Produto.unidade_medida_ult_compra_id = reader.GetInt32(94);
                            _Produto.margem_padrao = !reader.IsDBNull(95) ? reader.GetDecimal(95) : 0;
                            _Produto.cest = !reader.IsDBNull(96) ? reader.GetString(96) : "";
                            _Produto.estoque_atual = reader.GetDecimal(97);
                            _Produto.aliquota_FCP = !reader.IsDBNull(98) ? reader.GetDecimal(98) : 0;
                            _Produto.desconto_maximo_venda = !reader.IsDBNull(99) ? reader.GetDecimal(99) : 0;
                            _Produto.UnidadeMedida = !reader.IsDBNull(100) ? reader.GetString(100) : "";
                            _Produto.NomeAliquotaEcf = !reader.IsDBNull(101) ? reader.GetString(101) : "";
                            _ProdutoCusto.despesa_financeira = !reader.IsDBNull(102) ? reader.GetDecimal(102) : 0;
                            _Produto.tipo_ipi_id = !reader.IsDBNull(103) ? reader.GetInt32(103) : 0;
                            _Produto.enquadramento_ipi = !reader.IsDBNull(104) ? reader.GetInt32(104) : 0;
                            _Produto.brinde = !reader.IsDBNull(105) ? reader.GetString(105) : "";
                            _Produto.desconto_por_quantidade = !reader.IsDBNull(106) ? reader.GetDecimal(106) : 0;
                            _Produto.quantidade_desconto = !reader.IsDBNull(107) ? reader.GetDecimal(107) : 0;
                            // Unlike most text flags, which default to "", a NULL here becomes
                            // "N". The same pattern applies with "M" for
                            // tipo_desconto_por_quantidade and "0" for classe_terapeutica.
                            _Produto.ler_peso = !reader.IsDBNull(108) ? reader.GetString(108) : "N";
                            _Produto.cfop_saida_nfe = !reader.IsDBNull(109) ? reader.GetString(109) : "";
                            _Produto.cfop_saida_nfce = !reader.IsDBNull(110) ? reader.GetString(110) : "";
                            _Produto.cst_saida = !reader.IsDBNull(111) ? reader.GetString(111) : "";
                            _Produto.aliquota_icms_saida = !reader.IsDBNull(112) ? reader.GetDecimal(112) : 0;
                            _Produto.reducao_base_saida = !reader.IsDBNull(113) ? reader.GetDecimal(113) : 0;
                            _Produto.codigo_anp = !reader.IsDBNull(114) ? reader.GetString(114) : "";
                            _Produto.estoque_grade = !reader.IsDBNull(115) ? reader.GetString(115) : "";
                            _Produto.metro_cubico = !reader.IsDBNull(116) ? reader.GetDecimal(116) : 0;
                            _Produto.altura = !reader.IsDBNull(117) ? reader.GetDecimal(117) : 0;
                            _Produto.largura = !reader.IsDBNull(118) ? reader.GetDecimal(118) : 0;
                            _Produto.comprimento = !reader.IsDBNull(119) ? reader.GetDecimal(119) : 0;

                            // The same ProdutoCusto reference is attached here. The cost fields
                            // filled later, from ordinal 142 onward, are therefore still visible
                            // through _Produto.ProdutoCusto.
                            _Produto.ProdutoCusto = _ProdutoCusto;
                            // A ProdutoMedicamento is always created and attached, so every
                            // product returned has one, with default values when columns 120 to
                            // 129 are NULL.
                            ProdutoMedicamento _ProdutoMedicamento = new ProdutoMedicamento();

                            _ProdutoMedicamento.registro_ms = !reader.IsDBNull(120) ? reader.GetString(120) : "";
                            _ProdutoMedicamento.classe_terapeutica = !reader.IsDBNull(121) ? reader.GetString(121) : "0";
                            _ProdutoMedicamento.laboratorio_id = !reader.IsDBNull(122) ? reader.GetInt32(122) : 0;
                            _ProdutoMedicamento.unidade_medida_id = !reader.IsDBNull(123) ? reader.GetInt32(123) : 0;
                            _ProdutoMedicamento.principio_ativo = !reader.IsDBNull(124) ? reader.GetString(124) : "";
                            _ProdutoMedicamento.substancia_id = !reader.IsDBNull(125) ? reader.GetInt32(125) : 0;
                            // This qte_emb is read as an int, while ProdutoCusto.qte_emb at
                            // ordinal 32 is read as a decimal, so each column must come back with
                            // the matching SQL type.
                            _ProdutoMedicamento.qte_emb = !reader.IsDBNull(126) ? reader.GetInt32(126) : 0;
                            _ProdutoMedicamento.valor_comprimido = !reader.IsDBNull(127) ? reader.GetDecimal(127) : 0;
                            _ProdutoMedicamento.farmacia_popular = !reader.IsDBNull(128) ? reader.GetString(128) : "";
                            _ProdutoMedicamento.uso_medicamento = !reader.IsDBNull(129) ? reader.GetInt32(129) : 0;
                            _Produto.ProdutoMedicamento = _ProdutoMedicamento;
                            _Produto.familia_preco_id = !reader.IsDBNull(130) ? reader.GetInt32(130) : 0;
                            // data_validade keeps a NULL as null, in the same way as the other
                            // nullable dates.
                            _Produto.data_validade = !reader.IsDBNull(131) ? reader.GetDateTime(131) : (DateTime?)null;
                            _Produto.tipo_desconto_por_quantidade = !reader.IsDBNull(132) ? reader.GetString(132) : "M";
                            _Produto.quantidade_limite_desconto_por_quantidade = !reader.IsDBNull(133) ? reader.GetDecimal(133) : 0;
                            _Produto.cfop_entrada = !reader.IsDBNull(134) ? reader.GetString(134) : "";
                            _Produto.cst_entrada = !reader.IsDBNull(135) ? reader.GetString(135) : "";
                            _Produto.produto_notavel = !reader.IsDBNull(136) ? reader.GetString(136) : "";
                            _Produto.departamento_id = !reader.IsDBNull(137) ? reader.GetInt32(137) : 0;
                            _Produto.cbenef = !reader.IsDBNull(138) ? reader.GetString(138) : "";
                            _Produto.cod_ajuste_cbenef = !reader.IsDBNull(139) ? reader.GetString(139) : "";
                            _Produto.aliquota_icms_desoneracao = !reader.IsDBNull(140) ? reader.GetDecimal(140) : 0;
                            _Produto.motivo_desoneracao = !reader.IsDBNull(141) ? reader.GetString(141) : "";
                            _ProdutoCusto.cst_pis_cofins_entrada = !reader.IsDBNull(142) ? reader.GetString(142) : "";
                            _ProdutoCusto.cst_pis_cofins_saida = !reader.IsDBNull(143) ? reader.GetString(143) : "";
                            _Produto.baixar_materia_prima_venda = !reader.IsDBNull(144) ? reader.GetString(144) : "N";
                            _Produto.produto_kit_insumos = !reader.IsDBNull(145) ? reader.GetString(145) : "N";
                            _Produto.gtin_valido = !reader.IsDBNull(146) ? reader.GetString(146) : "N";
                            _Produto.tamanho = !reader.IsDBNull(147) ? reader.GetString(147) : "";
                            _ProdutoCusto.valor_fcp_st = !reader.IsDBNull(148) ? reader.GetDecimal(148) : 0;
                            _Produto.replicar_preco_custo_para_kit = !reader.IsDBNull(149) ? reader.GetString(149) : "N";
                            _ProdutoCusto.mva_saida = !reader.IsDBNull(150) ? reader.GetDecimal(150) : 0;
                            _Produto.mensagem_aviso_venda = !reader.IsDBNull(151) ? reader.GetString(151) : "";
                            _ProdutoCusto.beneficio_id_padrao = !reader.IsDBNull(152) ? reader.GetInt32(152) : 0;
                            _ProdutoCusto.regime_especial_id_padrao = !reader.IsDBNull(153) ? reader.GetInt32(153) : 0;
                            _ProdutoCusto.cclasstrib_codigo = !reader.IsDBNull(154) ? reader.GetString(154) : "";
                            _ProdutoCusto.cst_codigo = !reader.IsDBNull(155) ? reader.GetString(155) : "";
                            _ProdutoCusto.aliquota_padrao_ibs = !reader.IsDBNull(156) ? reader.GetDecimal(156) : 0;
                            _ProdutoCusto.aliquota_padrao_cbs = !reader.IsDBNull(157) ? reader.GetDecimal(157) : 0;
                            _ProdutoCusto.credito_padrao_ibs = !reader.IsDBNull(158) ? reader.GetDecimal(158) : 0;
                            _ProdutoCusto.credito_padrao_cbs = !reader.IsDBNull(159) ? reader.GetDecimal(159) : 0;
                            // GetBoolean and GetByte do not convert values. These columns must be
                            // bit and tinyint respectively, or the call throws
                            // InvalidCastException even for a value such as 1.
                            _ProdutoCusto.is_flag_aplicavel = !reader.IsDBNull(160) ? reader.GetBoolean(160) : false;
                            _ProdutoCusto.is_tipo = !reader.IsDBNull(161) ? reader.GetByte(161) : (byte)0;
                            _ProdutoCusto.indicador_essencialidade = !reader.IsDBNull(162) ? reader.GetByte(162) : (byte)0;
                            _ProdutoCusto.flag_cesta_basica = !reader.IsDBNull(163) ? reader.GetBoolean(163) : false;
                            _ProdutoCusto.obs_fiscal = !reader.IsDBNull(164) ? reader.GetString(164) : "";
                            _ProdutoCusto.is_aliquota_padrao = !reader.IsDBNull(165) ? reader.GetDecimal(165) : 0;
                            _ProdutoCusto.ibs_reducao_aliquota = !reader.IsDBNull(166) ? reader.GetDecimal(166) : 0;
                            _ProdutoCusto.cbs_reducao_aliquota = !reader.IsDBNull(167) ? reader.GetDecimal(167) : 0;


                        }
                    }
                }
                

            }
            catch (Exception ex)
            {

                // Any failure reaches the caller, including an unknown column name in _Campo, a
                // failed value conversion or a cast mismatch, and no partially filled Produto is
                // returned.
                throw ex;
            }

            // This is null when nothing matched, otherwise a fully mapped product with its cost
            // and medicine objects.
            return _Produto;
        }
        #endregion

        #region [LOCALIZAR DESCRIÇÃO PRODUTO]

        /// <summary>
        /// Busca no banco de dados o EAN ID e Descrição desejada
        /// </summary>
        public Produto LocalizarProdutoDescricao(string Ean)
        {
            
            // Follows the same contract as LocalizarRegistro: it stays null when the EAN is not
            // found.
            Produto _Produto = null;

            // NOLOCK reads without taking shared locks, so it can see rows that are not yet
            // committed. The query has no company filter, so the EAN is looked up across all
            // companies.
            string query = "SELECT ean_principal, nome_produto from produto (nolock) ";

            try
            {
                // No transaction is attached here. This call therefore works only while
                // _connection has no pending local transaction, because SqlClient rejects the
                // command otherwise.
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    string querycomplete = query + " WHERE ean_principal=@Ean";
                    command.CommandText = querycomplete;
                    // The EAN is sent as an NVarChar parameter and compared as text, so leading
                    // zeros and other formatting must match the stored value exactly.
                    command.Parameters.Add("@Ean", SqlDbType.NVarChar).Value = Ean;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            _Produto = new Produto();

                            // When several products share this EAN, the first row the server
                            // returns is used, because the query has no ORDER BY.
                            reader.Read();

                            // Only these two members are filled; every other member of the
                            // returned Produto keeps its default value.
                            _Produto.ean_principal = !reader.IsDBNull(0) ? reader.GetString(0) : "";
                            _Produto.nome_produto = !reader.IsDBNull(1) ? reader.GetString(1) : "";

                        }

                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return _Produto;

        }

        #endregion

        /// <summary>
        /// Returns each distinct unidade_medida_id used by any product that has no matching row in
        /// unidade_medida. Because this is an iterator, nothing runs until the caller enumerates
        /// the result. The command and reader then stay open until enumeration ends or the
        /// enumerator is disposed, which also ends the using blocks early. While they are open, the
        /// reader keeps _connection busy, so another command can't run on it in the meantime
        /// without MARS. No try/catch is used, so errors surface inside the caller's foreach.
        /// </summary>
        public IEnumerable<UnidadeMedida> ValidaUnidadeMedida()
        {
            // Each string piece starts with a space so the joined SQL stays valid. Under NOT IN
            // rules, if unidade_medida holds even one NULL id, the condition is never true and
            // nothing is returned. GROUP BY makes each missing id appear once, however many
            // products use it.
            string query = " SELECT p.unidade_medida_id FROM produto p(NOLOCK)" +
                           "   WHERE p.unidade_medida_id NOT IN(SELECT unidade_medida_id FROM unidade_medida(NOLOCK))" +
                           "  GROUP BY  p.unidade_medida_id ";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = query;

                // Rows are read one at a time as the caller asks for them, so the results are not
                // buffered in memory.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Only the id is set; the other UnidadeMedida members keep their defaults.
                        // A product row with a NULL unit id that reaches this point would make
                        // GetInt32 throw.
                        yield return new UnidadeMedida
                        {
                            unidade_medida_id = reader.GetInt32(0)//unidade_medida_id
                            
                        };
                    }
                }
            }
                }
            
        }
}
