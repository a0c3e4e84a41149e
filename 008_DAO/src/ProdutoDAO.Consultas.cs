/*
 * Queries for single products and related product data in SQL Server, all run on the shared
 * `_connection` of the partial `ProdutoDAO` class. Every method runs its own `SqlCommand`. Most
 * use `ExecuteReader`, which needs `_connection` to be open already; `getDataTable` goes through
 * `SqlDataAdapter.Fill`, which can open and close the connection itself. The methods fall into two
 * groups: lookups that map one row by column position into `Produto`, `ProdutoCusto` and
 * `ProdutoMedicamento` objects, and small helpers that return a single CST code, rate, price, cost
 * or flag. When no row is found, these return a default (`null`, `""`, `0` or `"N"`) instead of
 * throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using DB;
using POJOS;

namespace DAO
{
    public partial class ProdutoDAO
    {
        /// <summary>
        /// Loads one finished product (`produto_acabado = 'S'`) together with its cost row for a
        /// given company. Returns `null` when no row matches, for example when the product exists
        /// but is not flagged 'S' or has no `pc` row for that `empresa_id`. Only the first row of
        /// the result is mapped.
        /// </summary>
        public Produto LocalizarProdutoAcabado(int Idproduto, int IdEmpresa)
        {
            Produto tPo = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // `sSqlPadraoProduto` supplies the `SELECT` and joins, including the aliases
                    // `p` and `pc`. The filter below is appended to it, so that text must end
                    // where a `WHERE` clause can follow.
                    command.CommandText = sSqlPadraoProduto + " WHERE p.produto_id = @produto_id " +
                                          " AND pc.empresa_id = @empresa_id AND p.produto_acabado = 'S'  " ;
                    command.Parameters.Add("@produto_id", SqlDbType.NVarChar).Value = Idproduto;
                    command.Parameters.Add("@empresa_id", SqlDbType.NVarChar).Value = IdEmpresa;
                   
                    // Any exception from the query or from the mapping reaches the catch below and
                    // is rethrown to the caller, so callers see database and conversion errors
                    // directly.
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            
                            // `tPo`, `tC` and `tMe` are filled from the same row and then linked,
                            // so the caller gets one `Produto` with its cost and medication parts
                            // already attached.
                            tPo = new Produto();
                            ProdutoCusto tC = new ProdutoCusto();
                            reader.Read();
                            // Every value is read by ordinal, so these positions must match the
                            // column order of `sSqlPadraoProduto` exactly. Inserting or removing a
                            // column there shifts every later assignment, and a type mismatch then
                            // raises an `InvalidCastException`. Nullable columns fall back to `""`
                            // for text, `0` for numbers and `null` for dates.
                            tC.empresa_id                  = (!reader.IsDBNull(0)) ? reader.GetInt32(0) : 0;
                            // `produto_id` has no `IsDBNull` guard because it is the filter key.
                            // The row is expected to carry it.
                            tPo.produto_id                 = reader.GetInt32(1);
                            tPo.nome_produto               = (!reader.IsDBNull(2)) ? reader.GetString(2) : "";
                            tPo.ean_principal              = (!reader.IsDBNull(3)) ? reader.GetString(3) : "";
                            tPo.categoria_id               = (!reader.IsDBNull(4)) ? reader.GetInt32(4) : 0;
                            tPo.grupo_tributacao_id        = (!reader.IsDBNull(5)) ? reader.GetInt32(5) : 0;
                            tPo.ncm                        = (!reader.IsDBNull(6)) ? reader.GetString(6) : "";
                            tPo.cod_genero_sped            = (!reader.IsDBNull(7)) ? reader.GetString(7) : "";
                            tPo.cod_tipo_produto_sped      = (!reader.IsDBNull(8)) ? reader.GetString(8) : "";
                            tPo.trunca_arredonda           = (!reader.IsDBNull(9)) ? reader.GetString(9) : "";
                            tPo.IPPT                       = (!reader.IsDBNull(10)) ? reader.GetString(10) : "";
                            tPo.referencia                 = (!reader.IsDBNull(11)) ? reader.GetString(11) : "";
                            tPo.unidade_medida_id          = (!reader.IsDBNull(12)) ? reader.GetInt32(12) : 0;
                            tC.aliquota_ecf_id             = (!reader.IsDBNull(13)) ? reader.GetInt32(13) : 0;
                            tPo.fornecedor_id              = (!reader.IsDBNull(14)) ? reader.GetInt32(14) : 0;
                            tPo.fabricante_id              = (!reader.IsDBNull(15)) ? reader.GetInt32(15) : 0;
                            tPo.caminhoFoto                = (!reader.IsDBNull(16)) ? reader.GetString(16) : "";
                            tPo.foto                       = (!reader.IsDBNull(17)) ? (byte[])reader[17] : null;
                            tPo.produto_localizacao_id     = (!reader.IsDBNull(18)) ? reader.GetInt32(18) : 0;
                            tPo.validade_balanca           = (!reader.IsDBNull(19)) ? reader.GetInt32(19) : 0;
                            tPo.peso                       = (!reader.IsDBNull(20)) ? reader.GetDecimal(20) : 0;
                            tPo.observacao                 = (!reader.IsDBNull(21)) ? reader.GetString(21) : "";
                            tC.tipo_piscofins_id           = (!reader.IsDBNull(22)) ? reader.GetInt32(22) : 0;
                            tC.cod_natureza_receita        = (!reader.IsDBNull(23)) ? reader.GetString(23) : "";
                            // The two stock columns are read without a null check, so the query
                            // must return non-null values here. A `NULL` makes `GetDecimal` throw,
                            // and the whole lookup then fails.
                            tPo.estoque_minimo             = reader.GetDecimal(24);
                            tPo.estoque_ideal              = reader.GetDecimal(25);
                            tPo.data_cadastro              = (!reader.IsDBNull(26)) ? reader.GetDateTime(26) : (DateTime?)null;
                            tPo.data_ultima_alteracao      = (!reader.IsDBNull(27)) ? reader.GetDateTime(27) : (DateTime?)null;
                            tPo.usuario_cadastro_id        = (!reader.IsDBNull(28)) ? reader.GetInt32(28) : 0;
                            tPo.usuario_alteracao_id       = (!reader.IsDBNull(29)) ? reader.GetInt32(29) : 0;
                            tC.produto_id                  = (!reader.IsDBNull(30)) ? reader.GetInt32(30) : 0;
                            tC.data_compra                 = (!reader.IsDBNull(31)) ? reader.GetDateTime(31) : (DateTime?)null;
                            tC.qte_emb                     = (!reader.IsDBNull(32)) ? reader.GetDecimal(32) : 0;
                            tC.quantidade                  = (!reader.IsDBNull(33)) ? reader.GetDecimal(33) : 0;
                            tC.nf_entrada_id               = (!reader.IsDBNull(34)) ? reader.GetInt32(34) : 0;
                            tC.custo_fornecedor1           = (!reader.IsDBNull(35)) ? reader.GetDecimal(35) : 0;
                            tC.desconto                    = (!reader.IsDBNull(36)) ? reader.GetDecimal(36) : 0;
                            tC.custo_fornecedor2           = (!reader.IsDBNull(37)) ? reader.GetDecimal(37) : 0;
                            tC.icms_credito                = (!reader.IsDBNull(38)) ? reader.GetDecimal(38) : 0;
                            tC.pis_credito                 = (!reader.IsDBNull(39)) ? reader.GetDecimal(39) : 0;
                            tC.cofins_credito              = (!reader.IsDBNull(40)) ? reader.GetDecimal(40) : 0;
                            tC.valor_frete                 = (!reader.IsDBNull(41)) ? reader.GetDecimal(41) : 0;
                            tC.valor_ipi                   = (!reader.IsDBNull(42)) ? reader.GetDecimal(42) : 0;
                            tC.valor_despesas              = (!reader.IsDBNull(43)) ? reader.GetDecimal(43) : 0;
                            tC.valor_seguro                = (!reader.IsDBNull(44)) ? reader.GetDecimal(44) : 0;
                            tC.valor_antecipacaoparcial    = (!reader.IsDBNull(45)) ? reader.GetDecimal(45) : 0;
                            tC.valor_st                    = (!reader.IsDBNull(46)) ? reader.GetDecimal(46) : 0;
                            tC.valor_bonificacao           = (!reader.IsDBNull(47)) ? reader.GetDecimal(47) : 0;
                            tC.custo_liquido               = (!reader.IsDBNull(48)) ? reader.GetDecimal(48) : 0;
                            tC.despesa_operacional         = (!reader.IsDBNull(49)) ? reader.GetDecimal(49) : 0;
                            tC.simples_nacional            = (!reader.IsDBNull(50)) ? reader.GetDecimal(50) : 0;
                            tC.icms_debito                 = (!reader.IsDBNull(51)) ? reader.GetDecimal(51) : 0;
                            tC.ipi_debito                  = (!reader.IsDBNull(52)) ? reader.GetDecimal(52) : 0;
                            tC.iss_debito                  = (!reader.IsDBNull(53)) ? reader.GetDecimal(53) : 0;
                            tC.pis_debito                  = (!reader.IsDBNull(54)) ? reader.GetDecimal(54) : 0;
                            tC.cofins_debito               = (!reader.IsDBNull(55)) ? reader.GetDecimal(55) : 0;
                            tC.ir_debito                   = (!reader.IsDBNull(56)) ? reader.GetDecimal(56) : 0;
                            tC.cs_debito                   = (!reader.IsDBNull(57)) ? reader.GetDecimal(57) : 0;
                            tC.comissao_debito             = (!reader.IsDBNull(58)) ? reader.GetDecimal(58) : 0;
                            tC.custo_final                 = (!reader.IsDBNull(59)) ? reader.GetDecimal(59) : 0;
                            tC.margem_lucro1               = (!reader.IsDBNull(60)) ? reader.GetDecimal(60) : 0;
                            tC.margem_lucro2               = (!reader.IsDBNull(61)) ? reader.GetDecimal(61) : 0;
                            tC.markup                      = (!reader.IsDBNull(62)) ? reader.GetDecimal(62) : 0;
                            tC.preco_venda                 = (!reader.IsDBNull(63)) ? reader.GetDecimal(63) : 0;
                            tC.preco_venda2                = (!reader.IsDBNull(64)) ? reader.GetDecimal(64) : 0;
                            tC.preco_venda3                = (!reader.IsDBNull(65)) ? reader.GetDecimal(65) : 0;
                            tC.preco_venda4                = (!reader.IsDBNull(66)) ? reader.GetDecimal(66) : 0;
                            tC.preco_venda5                = (!reader.IsDBNull(67)) ? reader.GetDecimal(67) : 0;
                            tC.preco_minimo                = (!reader.IsDBNull(68)) ? reader.GetDecimal(68) : 0;
                            tC.preco_atacado               = (!reader.IsDBNull(69)) ? reader.GetDecimal(69) : 0;
                            tC.mva                         = (!reader.IsDBNull(70)) ? reader.GetDecimal(70) : 0;
                            tC.reducao_base_calculo        = (!reader.IsDBNull(71)) ? reader.GetDecimal(71) : 0;
                            tPo.inativo                    = (!reader.IsDBNull(72)) ? reader.GetString(72) : "";
                            tPo.produto_uso                = (!reader.IsDBNull(73)) ? reader.GetString(73) : "";
                            tPo.produto_balanca            = (!reader.IsDBNull(74)) ? reader.GetString(74) : "";
                            tPo.produto_acabado            = (!reader.IsDBNull(75)) ? reader.GetString(75) : "";
                            tPo.produto_kit                = (!reader.IsDBNull(76)) ? reader.GetString(76) : "";
                            tPo.produto_anvisa             = (!reader.IsDBNull(77)) ? reader.GetString(77) : "";
                            tPo.permitir_alteracao_pv_pdv  = (!reader.IsDBNull(78)) ? reader.GetString(78) : "";
                            tPo.permitir_alteracao_descricao_pdv = (!reader.IsDBNull(79)) ? reader.GetString(79) : "";
                            tPo.nao_listar_tabela_preco    = (!reader.IsDBNull(80)) ? reader.GetString(80) : "";
                            // Positions 81 and 82 are skipped and never read. `custo_medio` and
                            // `pauta_fiscal` have no null fallback, so a `NULL` in either aborts
                            // the load.
                            tPo.custo_medio                = reader.GetDecimal(83);
                            tPo.pauta_fiscal               = reader.GetDecimal(84);
                            tC.preco_especial              = (!reader.IsDBNull(85)) ? reader.GetDecimal(85) : 0;
                            tC.Icms_Credito_Mva            = (!reader.IsDBNull(86)) ? reader.GetDecimal(86) : 0;
                            tC.Icms_Debito_Mva             = (!reader.IsDBNull(87)) ? reader.GetDecimal(87) : 0;
                            tC.Base_Calculo_St_Mva         = (!reader.IsDBNull(88)) ? reader.GetDecimal(88) : 0;
                            tC.Valor_St_Mva                = (!reader.IsDBNull(89)) ? reader.GetDecimal(89) : 0;
                            tPo.secao_id                   = (!reader.IsDBNull(90)) ? reader.GetInt32(90) : 0;
                            tPo.grupo_id                   = (!reader.IsDBNull(91)) ? reader.GetInt32(91) : 0;
                            tPo.subgrupo_id                = (!reader.IsDBNull(92)) ? reader.GetInt32(92) : 0;
                            tPo.ncm_excecao                = (!reader.IsDBNull(93)) ? reader.GetString(93) : "";
                            // Read without a null guard, like position 94 itself. Position 95 is
                            // skipped, and columns 97 to 99 below must also be non-null.
                            tPo.unidade_medida_ult_compra_id = reader.GetInt32(94);
                            tPo.cest                       = (!reader.IsDBNull(96)) ? reader.GetString(96) : "";
                            tPo.estoque_atual              = reader.GetDecimal(97);
                            tPo.aliquota_FCP               = reader.GetDecimal(98);
                            tPo.desconto_maximo_venda      = reader.GetDecimal(99);
                            tPo.UnidadeMedida              = (!reader.IsDBNull(100)) ? reader.GetString(100) : "";
                            tPo.NomeAliquotaEcf            = (!reader.IsDBNull(101)) ? reader.GetString(101) : "";
                            tC.despesa_financeira          = (!reader.IsDBNull(102)) ? reader.GetDecimal(102) : 0;                            
                            tPo.tipo_ipi_id                = (!reader.IsDBNull(103)) ? reader.GetInt32(103) : 0;
                            tPo.enquadramento_ipi          = (!reader.IsDBNull(104)) ? reader.GetInt32(104) : 0;
                            tPo.brinde                     = (!reader.IsDBNull(105)) ? reader.GetString(105) : "";
                            tPo.desconto_por_quantidade    = (!reader.IsDBNull(106)) ? reader.GetDecimal(106) : 0;
                            tPo.quantidade_desconto        = (!reader.IsDBNull(107)) ? reader.GetDecimal(107) : 0;
                            // Some text flags fall back to `"N"` instead of `""` when the column
                            // is `NULL`, so callers comparing against `"S"`/`"N"` see a definite
                            // value.
                            tPo.ler_peso                   = (!reader.IsDBNull(108)) ? reader.GetString(108) : "N";
                            tPo.cfop_saida_nfe             = (!reader.IsDBNull(109)) ? reader.GetString(109) : "";
                            tPo.cfop_saida_nfce            = (!reader.IsDBNull(110)) ? reader.GetString(110) : "";
                            tPo.cst_saida                  = (!reader.IsDBNull(111)) ? reader.GetString(111) : "";
                            tPo.aliquota_icms_saida        = (!reader.IsDBNull(112)) ? reader.GetDecimal(112) : 0;
                            tPo.reducao_base_saida         = (!reader.IsDBNull(113)) ? reader.GetDecimal(113) : 0;
                            tPo.codigo_anp                 = (!reader.IsDBNull(114)) ? reader.GetString(114) : "";
                            tPo.estoque_grade              = (!reader.IsDBNull(115)) ? reader.GetString(115) : "";
                            tPo.metro_cubico               = (!reader.IsDBNull(116)) ? reader.GetDecimal(116) : 0;
                            tPo.altura                     = (!reader.IsDBNull(117)) ? reader.GetDecimal(117) : 0;
                            tPo.largura                    = (!reader.IsDBNull(118)) ? reader.GetDecimal(118) : 0;
                            tPo.comprimento                = (!reader.IsDBNull(119)) ? reader.GetDecimal(119) : 0;

                            // The cost object is attached only after all of its fields above are
                            // set. Columns past this point still fill `tC`, and the change is
                            // visible through `tPo.ProdutoCusto` because it is the same object.
                            tPo.ProdutoCusto               = tC;

                            // The medication fields come from positions 120 to 129 of the same
                            // row. A `ProdutoMedicamento` is always attached, even for
                            // non-medication products, with defaults where the columns are `NULL`.
                            ProdutoMedicamento tMe = new ProdutoMedicamento();
                            tMe.registro_ms = (!reader.IsDBNull(120)) ? reader.GetString(120) : "";
                            tMe.classe_terapeutica = (!reader.IsDBNull(121)) ? reader.GetString(121) : "";
                            tMe.laboratorio_id = (!reader.IsDBNull(122)) ? reader.GetInt32(122) : 0;
                            tMe.unidade_medida_id = (!reader.IsDBNull(123)) ? reader.GetInt32(123) : 0;
                            tMe.principio_ativo = (!reader.IsDBNull(124)) ? reader.GetString(124) : "";
                            tMe.substancia_id = (!reader.IsDBNull(125)) ? reader.GetInt32(125) : 0;
                            tMe.qte_emb = (!reader.IsDBNull(126)) ? reader.GetInt32(126) : 0;
                            tMe.valor_comprimido = (!reader.IsDBNull(127)) ? reader.GetDecimal(127) : 0;
                            tMe.farmacia_popular = (!reader.IsDBNull(128)) ? reader.GetString(128) : "";
                            tMe.uso_medicamento = (!reader.IsDBNull(129)) ? reader.GetInt32(129) : 0;

                            tPo.ProdutoMedicamento = tMe;

                            tPo.familia_preco_id = (!reader.IsDBNull(130)) ? reader.GetInt32(130) : 0;
                            tPo.data_validade = (!reader.IsDBNull(131)) ? reader.GetDateTime(131) : (DateTime?)null;
                            // A `NULL` discount type defaults to `"M"`, unlike most other text
                            // columns, which default to `""`.
                            tPo.tipo_desconto_por_quantidade = (!reader.IsDBNull(132)) ? reader.GetString(132) : "M";
                            tPo.quantidade_limite_desconto_por_quantidade = (!reader.IsDBNull(133)) ? reader.GetDecimal(133) : 0;
                            tPo.cfop_entrada               = (!reader.IsDBNull(134)) ? reader.GetString(134) : "";
                            tPo.cst_entrada                = (!reader.IsDBNull(135)) ? reader.GetString(135) : "";
                            tPo.produto_notavel            = (!reader.IsDBNull(136)) ? reader.GetString(136) : "";
                            tPo.departamento_id            = (!reader.IsDBNull(137)) ? reader.GetInt32(137) : 0;
                            tPo.cbenef                     = (!reader.IsDBNull(138)) ? reader.GetString(138) : "";
                            tPo.cod_ajuste_cbenef          = (!reader.IsDBNull(139)) ? reader.GetString(139) : "";
                            tPo.aliquota_icms_desoneracao  = (!reader.IsDBNull(140)) ? reader.GetDecimal(140) : 0;
                            tPo.motivo_desoneracao         = (!reader.IsDBNull(141)) ? reader.GetString(141) : "";
                            tC.cst_pis_cofins_entrada      = (!reader.IsDBNull(142)) ? reader.GetString(142) : "";
                            tC.cst_pis_cofins_saida        = (!reader.IsDBNull(143)) ? reader.GetString(143) : "";
                            tPo.baixar_materia_prima_venda = (!reader.IsDBNull(144)) ? reader.GetString(144) : "N";
                            tPo.produto_kit_insumos        = (!reader.IsDBNull(145)) ? reader.GetString(145) : "N";
                            tPo.gtin_valido                = (!reader.IsDBNull(146)) ? reader.GetString(146) : "N";
                            tPo.tamanho                    = (!reader.IsDBNull(147)) ? reader.GetString(147) : "";
                            tC.valor_fcp_st                = (!reader.IsDBNull(148)) ? reader.GetDecimal(148) : 0;
                            tPo.replicar_preco_custo_para_kit = (!reader.IsDBNull(149)) ? reader.GetString(149) : "N";
                            tC.mva_saida                   = (!reader.IsDBNull(150)) ? reader.GetDecimal(150) : 0;
                            tPo.mensagem_aviso_venda       = (!reader.IsDBNull(151)) ? reader.GetString(151) : "";
                            tC.beneficio_id_padrao         = (!reader.IsDBNull(152)) ? reader.GetInt32(152) : 0;
                            tC.regime_especial_id_padrao   = (!reader.IsDBNull(153)) ? reader.GetInt32(153) : 0;
                            tC.cclasstrib_codigo           = (!reader.IsDBNull(154)) ? reader.GetString(154) : "";
                            tC.cst_codigo                  = (!reader.IsDBNull(155)) ? reader.GetString(155) : "";
                            tC.aliquota_padrao_ibs         = (!reader.IsDBNull(156)) ? reader.GetDecimal(156) : 0;
                            tC.aliquota_padrao_cbs         = (!reader.IsDBNull(157)) ? reader.GetDecimal(157) : 0;
                            tC.credito_padrao_ibs          = (!reader.IsDBNull(158)) ? reader.GetDecimal(158) : 0;
                            tC.credito_padrao_cbs          = (!reader.IsDBNull(159)) ? reader.GetDecimal(159) : 0;
                            // These columns are read as SQL `bit` (`GetBoolean`) and `tinyint`
                            // (`GetByte`). The database types must match, or the typed getters
                            // throw `InvalidCastException`.
                            tC.is_flag_aplicavel           = (!reader.IsDBNull(160)) ? reader.GetBoolean(160) : false;
                            tC.is_tipo                     = (!reader.IsDBNull(161)) ? reader.GetByte(161) : (byte)0;
                            tC.indicador_essencialidade    = (!reader.IsDBNull(162)) ? reader.GetByte(162) : (byte)0;
                            tC.flag_cesta_basica           = (!reader.IsDBNull(163)) ? reader.GetBoolean(163) : false;
                            tC.obs_fiscal                  = (!reader.IsDBNull(164)) ? reader.GetString(164) : "";
                            tC.is_aliquota_padrao          = (!reader.IsDBNull(165)) ? reader.GetDecimal(165) : 0;
                            tC.ibs_reducao_aliquota        = (!reader.IsDBNull(166)) ? reader.GetDecimal(166) : 0;
                            tC.cbs_reducao_aliquota        = (!reader.IsDBNull(167)) ? reader.GetDecimal(167) : 0;

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return tPo;
        }

        /// <summary>
        /// Returns a `Produto` whose only filled fields are `nome_grupo` and `nome_secao`. Because
        /// both joins are inner joins, a product lacking a matching `grupo` or `secao` row yields
        /// `null`, just like a missing product.
        /// </summary>
        public Produto LocalizarProdutoGrupoSecao(int Idproduto)
        {
            Produto tPo = null;
            // The id is an `int` turned into text, so the SQL is built from digits only. The
            // `nolock` hints read without waiting on locks held by other transactions.
            String vSql = "select g.nome_grupo, s.nome_secao from produto(nolock) P " +
                          " inner join grupo (nolock) g on (p.grupo_id = g.grupo_id) " +
                          " inner join secao (nolock) s on (p.secao_id = s.secao_id)" +
                          " where produto_id = " + Idproduto.ToString();

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = vSql;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            tPo = new Produto();                            
                            reader.Read();
                            tPo.nome_grupo   = (!reader.IsDBNull(0)) ? reader.GetString(0) : "";
                            tPo.nome_secao   = (!reader.IsDBNull(1)) ? reader.GetString(1) : "";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return tPo;
        }

        /// <summary>
        /// Checks whether a product id exists and returns a `Produto` carrying only `produto_id`,
        /// or `null` when the id is absent.
        /// </summary>
        public Produto LocalizarRegistro_localDB(int idProduto, System.Data.SqlClient.SqlTransaction Tran)
        {
            Produto tPo = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    String s = "SELECT produto_id from Produto (nolock) WHERE produto_id=" + idProduto.ToString();
                    // When the caller has a local transaction open on this connection, `SqlClient`
                    // rejects a command that is not enlisted in it. Attaching `Tran` lets this
                    // check run inside that transaction. A `null` runs the command without one.
                    if (Tran != null) { command.Transaction = Tran; }
                    command.CommandText = s;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            tPo = new Produto();                            
                            reader.Read();
                            tPo.produto_id   = reader.GetInt32(0);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return tPo;
        }

        /// <summary>
        /// Returns `cod_cst` of the `aliquota_ecf` row with the given id, or `""` when no row
        /// exists. A `NULL` column also becomes `""`, because `DBNull.ToString()` is empty.
        /// </summary>
        public string getCST(int IdAliquota)
        {
            String cSql = "SELECT A.cod_cst " +
                          " FROM aliquota_ecf A (NOLOCK) " +
                          " WHERE A.aliquota_ecf_id = @aliquota_ecf_id ";
            String cCST = "";

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = cSql;
                    command.Parameters.Add("@aliquota_ecf_id", SqlDbType.Int).Value = IdAliquota;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            cCST = reader["cod_cst"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return cCST;
        }

        /// <summary>
        /// Returns the product's `cst_entrada` as text. It yields `""` both when the product is
        /// missing and when the column is `NULL`, so callers cannot tell these cases apart.
        /// </summary>
        public string getCSTEntrada(int produto_id)
        {
            String cSql = "SELECT cst_entrada " +
                          " FROM produto (NOLOCK) " +
                          " WHERE produto_id = @produto_id ";
            String cCST = "";

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = cSql;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = produto_id;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            cCST = reader["cst_entrada"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return cCST;
        }



        /// <summary>
        /// Despite the parameter name, the value is matched against `aliquota_ecf_id`. Returns the
        /// `icms` rate of that row, or `0` when the row does not exist.
        /// </summary>
        public decimal getAliquotaIcms(int IdCst)
        {
            String cSql = "SELECT A.icms" +
                          " FROM aliquota_ecf A (NOLOCK) " +
                          " WHERE A.aliquota_ecf_id = @aliquota_ecf_id ";
            Decimal nAliqIcms = 0;

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = cSql;
                    command.Parameters.Add("@aliquota_ecf_id", SqlDbType.Int).Value = IdCst;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            // The value goes through `ToString` and back via `Convert.ToDecimal`,
                            // both using the current culture, so the round trip keeps the number.
                            // A `NULL` `icms` gives an empty string, which `Convert.ToDecimal`
                            // cannot parse, so a `FormatException` reaches the caller.
                            nAliqIcms = Convert.ToDecimal(reader["icms"].ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return nAliqIcms;
        }

        /// <summary>
        /// Returns the ICMS rate after applying the row's base reduction percentage as a cut to the
        /// rate itself. Returns `0` when the `aliquota_ecf` row is missing.
        /// </summary>
        public decimal getAliquotaIcmsReduzida(int IdCst)
        {
            String cSql = "SELECT A.icms, A.REDUCAO_BASE_CALCULO " +
                          " FROM aliquota_ecf A (NOLOCK) " +
                          " WHERE A.aliquota_ecf_id = @aliquota_ecf_id ";
            Decimal nAliqIcmsReduzida = 0;

            Decimal nAliqIcms=0;
            Decimal nRedBaseCalc=0;

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = cSql;
                    command.Parameters.Add("@aliquota_ecf_id", SqlDbType.Int).Value = IdCst;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            nAliqIcms = Convert.ToDecimal(reader["icms"].ToString());
                            // The indexer finds `reducao_base_calculo` even though the `SELECT`
                            // spells it in upper case, because `SqlDataReader` falls back to a
                            // case-insensitive name match. As with `icms`, a `NULL` here makes the
                            // conversion throw.
                            nRedBaseCalc = Convert.ToDecimal(reader["reducao_base_calculo"].ToString());
                            // A reduction of zero or less leaves the rate unchanged.
                            if (nRedBaseCalc > 0)
                            {
                                // Example: `icms` 18 and reduction 40 give 18 - (18 * 40 / 100) =
                                // 18 - 7.2 = 10.8. A reduction of 100 gives 0.
                                nAliqIcms = nAliqIcms - ((nAliqIcms * nRedBaseCalc) / 100);
                            }
                            nAliqIcmsReduzida = nAliqIcms;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return nAliqIcmsReduzida;
        }

        /// <summary>
        /// Runs whatever SQL text it receives and returns all rows in a new `DataTable`.
        /// `SqlDataAdapter.Fill` opens the connection if it is closed and restores its previous
        /// state afterwards, so this method does not need `_connection` to be open beforehand.
        /// </summary>
        public DataTable getDataTable(String sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;

                try
                {
                    // An empty result still returns a `DataTable` with the query's columns and no
                    // rows. Errors from `Fill` are rethrown to the caller.
                    SqlDataAdapter adap = new SqlDataAdapter(command);
                    DataTable tBase = new DataTable();
                    adap.Fill(tBase);
                    return tBase;

                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Lazily lists id and main EAN of products, ordered by id. Because this is an iterator,
        /// the query does not run until enumeration starts. The reader and command stay open until
        /// the loop ends or the enumerator is disposed.
        /// </summary>
        public IEnumerable<Produto> buscaIdProdutos(string cWHERE)
        {
            String vSql = "SELECT P.produto_id , P.ean_principal " +
                          " FROM produto P (NOLOCK) ";

            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                // An empty filter lists every product. A `null` filter gives the same SQL, since
                // concatenating `null` adds nothing.
                if (cWHERE == "")
                {
                    command.CommandText = vSql + " order by P.produto_id ";
                }
                else
                {
                    // `cWHERE` is appended verbatim after `FROM produto P (NOLOCK) `, so it must
                    // begin with the `WHERE` keyword (or a join) and may refer to the alias `P`.
                    // It must not contain its own `ORDER BY`, because one is added here.
                    command.CommandText = vSql + cWHERE + " order by P.produto_id ";
                }
                // While enumeration is in progress this open reader holds the connection. Running
                // another command on `_connection` inside a `foreach` over this result needs
                // Multiple Active Result Sets to be enabled.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each row produces a new `Produto` with only `produto_id` and
                        // `ean_principal` set. An `ean_principal` of `NULL` becomes `""`.
                        yield return new Produto
                        {
                          produto_id   = ( reader.GetInt32 (0) ),
                          ean_principal = ( (!reader.IsDBNull(1)) ? reader.GetString(1) : "" )
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Returns the main EAN of a product, or `""` when the product is missing or its EAN is
        /// `NULL`. The loop keeps overwriting `cEan`, so if several rows matched, the last row read
        /// would be returned.
        /// </summary>
        public String Retorna_ean_principal(int idProduto)
        {
            String cEan = "";
            var vSql = "SELECT  P.ean_principal " +
                       " FROM produto P (NOLOCK) " +
                       "where P.produto_id = @Id";
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                command.CommandText = vSql;
                command.Parameters.Add("@Id", SqlDbType.Int).Value = idProduto;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        cEan = (!reader.IsDBNull(0)) ? reader.GetString(0) : "";
                    }
                }

                return cEan;
            }
        }

        /// <summary>
        /// Looks up a product id by its main EAN and returns `0` when no product has that EAN.
        /// Callers therefore treat `0` as not found.
        /// </summary>
        public int Retorna_Id_Produto(string Ean)
        {
            int idProduto=0;
            var vSql = "SELECT  P.produto_id " +
                       "  FROM produto P (NOLOCK) " +
                       "where  P.ean_principal = @Id";
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                command.CommandText = vSql;
                command.Parameters.Add("@Id", SqlDbType.NVarChar).Value = Ean;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // If more than one product shares the EAN, every row is read and the id of the
                    // last row returned by the server wins. Without an `ORDER BY`, which one that
                    // is is not fixed.
                    while (reader.Read())
                    {
                        idProduto = reader.GetInt32(0);
                    }
                }

                return idProduto;
            }
        }


        /// <summary>
        /// Returns `custo_liquido` from `produto_custo` for one product and company. It yields `0`
        /// both when no cost row exists and when the column is `NULL`.
        /// </summary>
        public Decimal RetornaCustoLiquido(int idProduto, int idEmpresa)
        {
            Decimal nCusto = 0M;
            var vSql = "SELECT  custo_liquido" +
                       " FROM produto_custo  (NOLOCK) " +
                       "where  empresa_id = @IdEmpresa and produto_id = @Id";
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                command.CommandText = vSql;
                command.Parameters.Add("@Id", SqlDbType.Int).Value = idProduto;
                command.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = idEmpresa;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        nCusto = (!reader.IsDBNull(0)) ? reader.GetDecimal(0) : 0;
                    }
                }

                return nCusto;
            }
        }

        /// <summary>
        /// Returns a `ProdutoCusto` holding only the price columns for the product and company, or
        /// `null` when there is no cost row. All other `ProdutoCusto` fields stay at their
        /// defaults.
        /// </summary>
        public ProdutoCusto RetornaPrecoVenda(int idProduto, int idEmpresa)
        {
            ProdutoCusto tC = null;
            var vSql = "SELECT  preco_venda, preco_venda2, preco_venda3, preco_venda4, preco_venda5, preco_atacado, preco_minimo, preco_especial" +
                       " FROM produto_custo  (NOLOCK) " +
                       "where  empresa_id = @IdEmpresa and produto_id = @Id";
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                command.CommandText = vSql;
                command.Parameters.Add("@Id", SqlDbType.Int).Value = idProduto;
                command.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = idEmpresa;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A new object is created for each row read, so with several matching rows
                        // only the last one is returned. Each `NULL` price becomes `0`.
                        tC = new ProdutoCusto();
                        tC.preco_venda = (!reader.IsDBNull(0)) ? reader.GetDecimal(0) : 0;
                        tC.preco_venda2 = (!reader.IsDBNull(1)) ? reader.GetDecimal(1) : 0;
                        tC.preco_venda3 = (!reader.IsDBNull(2)) ? reader.GetDecimal(2) : 0;
                        tC.preco_venda4 = (!reader.IsDBNull(3)) ? reader.GetDecimal(3) : 0;
                        tC.preco_venda5 = (!reader.IsDBNull(4)) ? reader.GetDecimal(4) : 0;
                        tC.preco_atacado = (!reader.IsDBNull(5)) ? reader.GetDecimal(5) : 0;
                        tC.preco_minimo = (!reader.IsDBNull(6)) ? reader.GetDecimal(6) : 0;
                        tC.preco_especial = (!reader.IsDBNull(7)) ? reader.GetDecimal(7) : 0;
                    }
                }

                return tC;
            }
        }

        /// <summary>
        /// Returns the `produto_kit` flag of a product, defaulting to `"N"` when the product does
        /// not exist. The column is read without a null check, so a `NULL` value makes `GetString`
        /// throw instead of returning the default.
        /// </summary>
        public String Retorna_ProdutoKit(int ProdutoId)
        {
            String cKit="N";
            var vSql = "SELECT  P.produto_kit " +
                       "  FROM produto P (NOLOCK) " +
                       "where  P.PRODUTO_ID = @Id";
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                command.CommandText = vSql;
                command.Parameters.Add("@Id", SqlDbType.Int).Value = ProdutoId;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        cKit = reader.GetString(0);
                    }
                }

                return cKit;
            }
        }

    }
}
