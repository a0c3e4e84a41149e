using POJOS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace DAO
{
    public partial class ProdutoDAO
    {
        /// <summary>
        /// Runs the class's base product query, with cWHERE appended, and returns an ArrayList
        /// whose items are Produto objects. cWHERE is concatenated verbatim with no separator, so
        /// it must carry its own leading space and keyword, e.g. " WHERE P.produto_id = 5". An
        /// empty result gives an empty list, never null.
        /// </summary>
        public ArrayList TodosRegistros(string cWHERE)
        {
            // Rows are added one at a time. If any column read throws, the exception leaves the
            // method and the partly filled list is discarded.
            ArrayList objetos = new ArrayList();
            Produto objeto = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // Only the exact empty string takes this branch. A null cWHERE takes the else
                    // branch, but concatenating null in C# adds nothing, so the query text is the
                    // same.
                    if (cWHERE == "")
                    {
                        command.CommandText = sSqlPadraoProduto;
                    }
                    else
                    {
                        command.CommandText = sSqlPadraoProduto + cWHERE;
                    }

                    // The reader is drained completely before the method returns, unlike the
                    // iterator methods below. The connection is therefore free for other commands
                    // as soon as this call ends.
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        int ct = 0;

                        while (reader.Read())
                        {
                            if (reader.HasRows)
                            {
                                // Each row gets new Produto and ProdutoCusto instances, so list
                                // items never share nested objects.
                                objeto = new Produto();
                                // Collects the cost, price and tax columns that are scattered
                                // through the row. It is attached to objeto further down, but some
                                // of its fields are filled only after that.
                                ProdutoCusto custoCalc = new ProdutoCusto();

                                // Null policy for this mapping: nullable columns fall back to 0,
                                // "" or null. Columns 108, 144 to 147 and 149 fall back to "N",
                                // and column 132 falls back to "M". Column 0 belongs to the cost
                                // part, not to Produto.
                                custoCalc.empresa_id = (reader.IsDBNull(0) == false) ? reader.GetInt32(0) : 0;
                                // Read without a null check, as are columns 24, 25, 83, 84, 94 and
                                // 97 to 99. A NULL in any of them makes the Get call throw and
                                // fails the whole call, so the base query must return values
                                // there.
                                objeto.produto_id = reader.GetInt32(1);
                                objeto.nome_produto = (reader.IsDBNull(2) == false) ? reader.GetString(2) : "";
                                objeto.ean_principal = (reader.IsDBNull(3) == false) ? reader.GetString(3) : "";
                                objeto.categoria_id = (reader.IsDBNull(4) == false) ? reader.GetInt32(4) : 0;
                                objeto.grupo_tributacao_id = (reader.IsDBNull(5) == false) ? reader.GetInt32(5) : 0;
                                objeto.ncm = (reader.IsDBNull(6) == false) ? reader.GetString(6) : "";
                                objeto.cod_genero_sped = (reader.IsDBNull(7) == false) ? reader.GetString(7) : "";
                                objeto.cod_tipo_produto_sped = (reader.IsDBNull(8) == false) ? reader.GetString(8) : "";
                                objeto.trunca_arredonda = (reader.IsDBNull(9) == false) ? reader.GetString(9) : "";
                                objeto.IPPT = (reader.IsDBNull(10) == false) ? reader.GetString(10) : "";
                                objeto.referencia = (reader.IsDBNull(11) == false) ? reader.GetString(11) : "";
                                objeto.unidade_medida_id = (reader.IsDBNull(12) == false) ? reader.GetInt32(12) : 0;
                                custoCalc.aliquota_ecf_id = (reader.IsDBNull(13) == false) ? reader.GetInt32(13) : 0;
                                objeto.fornecedor_id = (reader.IsDBNull(14) == false) ? reader.GetInt32(14) : 0;
                                objeto.fabricante_id = (reader.IsDBNull(15) == false) ? reader.GetInt32(15) : 0;
                                objeto.caminhoFoto = (reader.IsDBNull(16) == false) ? reader.GetString(16) : "";
                                // Binary data has no typed getter call here, so the value is read
                                // through the indexer and cast to byte[]. A missing photo becomes
                                // null, not an empty array.
                                objeto.foto = (reader.IsDBNull(17) == false) ? (byte[])reader[17] : null;
                                objeto.produto_localizacao_id = (reader.IsDBNull(18) == false) ? reader.GetInt32(18) : 0;
                                objeto.validade_balanca = (reader.IsDBNull(19) == false) ? reader.GetInt32(19) : 0;
                                objeto.peso = (reader.IsDBNull(20) == false) ? reader.GetDecimal(20) : 0;
                                objeto.observacao = (reader.IsDBNull(21) == false) ? reader.GetString(21) : "";
                                custoCalc.tipo_piscofins_id = (reader.IsDBNull(22) == false) ? reader.GetInt32(22) : 0;
                                custoCalc.cod_natureza_receita = (reader.IsDBNull(23) == false) ? reader.GetString(23) : "";
                                objeto.estoque_minimo = reader.GetDecimal(24);
                                objeto.estoque_ideal = reader.GetDecimal(25);
                                // Missing dates stay null instead of a default date, so callers
                                // can tell an unknown date apart from a real one.
                                objeto.data_cadastro = (reader.IsDBNull(26) == false) ? reader.GetDateTime(26) : (DateTime?)null;
                                objeto.data_ultima_alteracao = (reader.IsDBNull(27) == false) ? reader.GetDateTime(27) : (DateTime?)null;
                                objeto.usuario_cadastro_id = (reader.IsDBNull(28) == false) ? reader.GetInt32(28) : 0;
                                objeto.usuario_alteracao_id = (reader.IsDBNull(29) == false) ? reader.GetInt32(29) : 0;
                                custoCalc.produto_id = (reader.IsDBNull(30) == false) ? reader.GetInt32(30) : 0;
                                custoCalc.data_compra = (reader.IsDBNull(31) == false) ? reader.GetDateTime(31) : (DateTime?)null;
                                custoCalc.qte_emb = (reader.IsDBNull(32) == false) ? reader.GetDecimal(32) : 0;
                                custoCalc.quantidade = (reader.IsDBNull(33) == false) ? reader.GetDecimal(33) : 0;
                                custoCalc.nf_entrada_id = (reader.IsDBNull(34) == false) ? reader.GetInt32(34) : 0;
                                custoCalc.custo_fornecedor1 = (reader.IsDBNull(35) == false) ? reader.GetDecimal(35) : 0;
                                custoCalc.desconto = (reader.IsDBNull(36) == false) ? reader.GetDecimal(36) : 0;
                                custoCalc.custo_fornecedor2 = (reader.IsDBNull(37) == false) ? reader.GetDecimal(37) : 0;
                                custoCalc.icms_credito = (reader.IsDBNull(38) == false) ? reader.GetDecimal(38) : 0;
                                custoCalc.pis_credito = (reader.IsDBNull(39) == false) ? reader.GetDecimal(39) : 0;
                                custoCalc.cofins_credito = (reader.IsDBNull(40) == false) ? reader.GetDecimal(40) : 0;
                                custoCalc.valor_frete = (reader.IsDBNull(41) == false) ? reader.GetDecimal(41) : 0;
                                custoCalc.valor_ipi = (reader.IsDBNull(42) == false) ? reader.GetDecimal(42) : 0;
                                custoCalc.valor_despesas = (reader.IsDBNull(43) == false) ? reader.GetDecimal(43) : 0;
                                custoCalc.valor_seguro = (reader.IsDBNull(44) == false) ? reader.GetDecimal(44) : 0;
                                custoCalc.valor_antecipacaoparcial = (reader.IsDBNull(45) == false) ? reader.GetDecimal(45) : 0;
                                custoCalc.valor_st = (reader.IsDBNull(46) == false) ? reader.GetDecimal(46) : 0;
                                custoCalc.valor_bonificacao = (reader.IsDBNull(47) == false) ? reader.GetDecimal(47) : 0;
                                custoCalc.custo_liquido = (reader.IsDBNull(48) == false) ? reader.GetDecimal(48) : 0;
                                custoCalc.despesa_operacional = (reader.IsDBNull(49) == false) ? reader.GetDecimal(49) : 0;
                                custoCalc.simples_nacional = (reader.IsDBNull(50) == false) ? reader.GetDecimal(50) : 0;
                                custoCalc.icms_debito = (reader.IsDBNull(51) == false) ? reader.GetDecimal(51) : 0;
                                custoCalc.ipi_debito = (reader.IsDBNull(52) == false) ? reader.GetDecimal(52) : 0;
                                custoCalc.iss_debito = (reader.IsDBNull(53) == false) ? reader.GetDecimal(53) : 0;
                                custoCalc.pis_debito = (reader.IsDBNull(54) == false) ? reader.GetDecimal(54) : 0;
                                custoCalc.cofins_debito = (reader.IsDBNull(55) == false) ? reader.GetDecimal(55) : 0;
                                custoCalc.ir_debito = (reader.IsDBNull(56) == false) ? reader.GetDecimal(56) : 0;
                                custoCalc.cs_debito = (reader.IsDBNull(57) == false) ? reader.GetDecimal(57) : 0;
                                custoCalc.comissao_debito = (reader.IsDBNull(58) == false) ? reader.GetDecimal(58) : 0;
                                custoCalc.custo_final = (reader.IsDBNull(59) == false) ? reader.GetDecimal(59) : 0;
                                custoCalc.margem_lucro1 = (reader.IsDBNull(60) == false) ? reader.GetDecimal(60) : 0;
                                custoCalc.margem_lucro2 = (reader.IsDBNull(61) == false) ? reader.GetDecimal(61) : 0;
                                custoCalc.markup = (reader.IsDBNull(62) == false) ? reader.GetDecimal(62) : 0;
                                custoCalc.preco_venda = (reader.IsDBNull(63) == false) ? reader.GetDecimal(63) : 0;
                                custoCalc.preco_venda2 = (reader.IsDBNull(64) == false) ? reader.GetDecimal(64) : 0;
                                custoCalc.preco_venda3 = (reader.IsDBNull(65) == false) ? reader.GetDecimal(65) : 0;
                                custoCalc.preco_venda4 = (reader.IsDBNull(66) == false) ? reader.GetDecimal(66) : 0;
                                custoCalc.preco_venda5 = (reader.IsDBNull(67) == false) ? reader.GetDecimal(67) : 0;
                                custoCalc.preco_minimo = (reader.IsDBNull(68) == false) ? reader.GetDecimal(68) : 0;
                                custoCalc.preco_atacado = (reader.IsDBNull(69) == false) ? reader.GetDecimal(69) : 0;
                                custoCalc.mva = (reader.IsDBNull(70) == false) ? reader.GetDecimal(70) : 0;
                                custoCalc.reducao_base_calculo = (reader.IsDBNull(71) == false) ? reader.GetDecimal(71) : 0;
                                // Ordinals 72 to 80 are flag and text columns. The mapping then
                                // jumps to 83, so columns 81 and 82 of the base query are not
                                // read, but they still fix the position of every column after
                                // them.
                                objeto.inativo = (reader.IsDBNull(72) == false) ? reader.GetString(72) : "";
                                objeto.produto_uso = (reader.IsDBNull(73) == false) ? reader.GetString(73) : "";
                                objeto.produto_balanca = (reader.IsDBNull(74) == false) ? reader.GetString(74) : "";
                                objeto.produto_acabado = (reader.IsDBNull(75) == false) ? reader.GetString(75) : "";
                                objeto.produto_kit = (reader.IsDBNull(76) == false) ? reader.GetString(76) : "";
                                objeto.produto_anvisa = (reader.IsDBNull(77) == false) ? reader.GetString(77) : "";
                                objeto.permitir_alteracao_pv_pdv = (reader.IsDBNull(78) == false) ? reader.GetString(78) : "";
                                objeto.permitir_alteracao_descricao_pdv = (reader.IsDBNull(79) == false) ? reader.GetString(79) : "";
                                objeto.nao_listar_tabela_preco = (reader.IsDBNull(80) == false) ? reader.GetString(80) : "";
                                // Unchecked decimals. custo_medio and pauta_fiscal must be
                                // non-NULL numeric columns, or GetDecimal throws.
                                objeto.custo_medio = reader.GetDecimal(83);
                                objeto.pauta_fiscal = reader.GetDecimal(84);
                                custoCalc.preco_especial = (reader.IsDBNull(85) == false) ? reader.GetDecimal(85) : 0;
                                custoCalc.Icms_Credito_Mva = (reader.IsDBNull(86) == false) ? reader.GetDecimal(86) : 0;
                                custoCalc.Icms_Debito_Mva = (reader.IsDBNull(87) == false) ? reader.GetDecimal(87) : 0;
                                custoCalc.Base_Calculo_St_Mva = (reader.IsDBNull(88) == false) ? reader.GetDecimal(88) : 0;
                                custoCalc.Valor_St_Mva = (reader.IsDBNull(89) == false) ? reader.GetDecimal(89) : 0;
                                objeto.secao_id = (reader.IsDBNull(90) == false) ? reader.GetInt32(90) : 0;
                                objeto.grupo_id = (reader.IsDBNull(91) == false) ? reader.GetInt32(91) : 0;
                                objeto.subgrupo_id = (reader.IsDBNull(92) == false) ? reader.GetInt32(92) : 0;
                                objeto.ncm_excecao = (reader.IsDBNull(93) == false) ? reader.GetString(93) : "";
                                // Unchecked int at 94. Ordinal 95 is never read, so cest comes
                                // from 96.
                                objeto.unidade_medida_ult_compra_id = reader.GetInt32(94);
                                objeto.cest = (reader.IsDBNull(96) == false) ? reader.GetString(96) : "";
                                objeto.estoque_atual = reader.GetDecimal(97);
                                objeto.aliquota_FCP = reader.GetDecimal(98);
                                objeto.desconto_maximo_venda = reader.GetDecimal(99);
                                objeto.UnidadeMedida = (reader.IsDBNull(100) == false) ? reader.GetString(100) : "";
                                objeto.NomeAliquotaEcf = (reader.IsDBNull(101) == false) ? reader.GetString(101) : "";
                                custoCalc.despesa_financeira = (reader.IsDBNull(102) == false) ? reader.GetDecimal(102) : 0;
                                objeto.tipo_ipi_id = (reader.IsDBNull(103) == false) ? reader.GetInt32(103) : 0;
                                objeto.enquadramento_ipi = (reader.IsDBNull(104) == false) ? reader.GetInt32(104) : 0;
                                objeto.brinde = (reader.IsDBNull(105) == false) ? reader.GetString(105) : "";
                                objeto.desconto_por_quantidade = (reader.IsDBNull(106) == false) ? reader.GetDecimal(106) : 0;
                                objeto.quantidade_desconto = (reader.IsDBNull(107) == false) ? reader.GetDecimal(107) : 0;
                                // ler_peso defaults to "N" rather than "" when the column is NULL.
                                objeto.ler_peso = (reader.IsDBNull(108) == false) ? reader.GetString(108) : "N";
                                objeto.cfop_saida_nfe = (reader.IsDBNull(109) == false) ? reader.GetString(109) : "";
                                objeto.cfop_saida_nfce = (reader.IsDBNull(110) == false) ? reader.GetString(110) : "";
                                objeto.cst_saida = (reader.IsDBNull(111) == false) ? reader.GetString(111) : "";
                                objeto.aliquota_icms_saida = (reader.IsDBNull(112) == false) ? reader.GetDecimal(112) : 0;
                                objeto.reducao_base_saida = (reader.IsDBNull(113) == false) ? reader.GetDecimal(113) : 0;
                                objeto.codigo_anp = (reader.IsDBNull(114) == false) ? reader.GetString(114) : "";
                                objeto.estoque_grade = (reader.IsDBNull(115) == false) ? reader.GetString(115) : "";
                                objeto.metro_cubico = (reader.IsDBNull(116) == false) ? reader.GetDecimal(116) : 0;
                                objeto.altura = (reader.IsDBNull(117) == false) ? reader.GetDecimal(117) : 0;
                                objeto.largura = (reader.IsDBNull(118) == false) ? reader.GetDecimal(118) : 0;
                                objeto.comprimento = (reader.IsDBNull(119) == false) ? reader.GetDecimal(119) : 0;
                                // Only the reference is stored. The custoCalc assignments from 192
                                // onward therefore still appear on objeto.ProdutoCusto.
                                objeto.ProdutoCusto = custoCalc;

                                // Built for every row from columns 120 to 129. A product with no
                                // medication data still gets an object whose fields hold 0 or "",
                                // never a null ProdutoMedicamento.
                                ProdutoMedicamento medicamento = new ProdutoMedicamento();

                                medicamento.registro_ms = (reader.IsDBNull(120) == false) ? reader.GetString(120) : "";
                                medicamento.classe_terapeutica = (reader.IsDBNull(121) == false) ? reader.GetString(121) : "";
                                medicamento.laboratorio_id = (reader.IsDBNull(122) == false) ? reader.GetInt32(122) : 0;
                                medicamento.unidade_medida_id = (reader.IsDBNull(123) == false) ? reader.GetInt32(123) : 0;
                                medicamento.principio_ativo = (reader.IsDBNull(124) == false) ? reader.GetString(124) : "";
                                medicamento.substancia_id = (reader.IsDBNull(125) == false) ? reader.GetInt32(125) : 0;
                                // GetInt32 requires this column to be an integer type; a decimal
                                // column here would throw InvalidCastException. The cost part's
                                // qte_emb at 32 is read as decimal instead.
                                medicamento.qte_emb = (reader.IsDBNull(126) == false) ? reader.GetInt32(126) : 0;
                                medicamento.valor_comprimido = (reader.IsDBNull(127) == false) ? reader.GetDecimal(127) : 0;
                                medicamento.farmacia_popular = (reader.IsDBNull(128) == false) ? reader.GetString(128) : "";
                                medicamento.uso_medicamento = (reader.IsDBNull(129) == false) ? reader.GetInt32(129) : 0;

                                objeto.ProdutoMedicamento = medicamento;

                                objeto.familia_preco_id = (reader.IsDBNull(130) == false) ? reader.GetInt32(130) : 0;
                                objeto.data_validade = (reader.IsDBNull(131) == false) ? reader.GetDateTime(131) : (DateTime?)null;
                                // An unset discount type becomes "M", while the other flags in
                                // this block default to "N" or "".
                                objeto.tipo_desconto_por_quantidade = (reader.IsDBNull(132) == false) ? reader.GetString(132) : "M";
                                objeto.quantidade_limite_desconto_por_quantidade = (reader.IsDBNull(133) == false) ? reader.GetDecimal(133) : 0;
                                objeto.cfop_entrada = (reader.IsDBNull(134) == false) ? reader.GetString(134) : "";
                                objeto.cst_entrada = (reader.IsDBNull(135) == false) ? reader.GetString(135) : "";
                                objeto.produto_notavel = (reader.IsDBNull(136) == false) ? reader.GetString(136) : "";
                                objeto.departamento_id = (reader.IsDBNull(137) == false) ? reader.GetInt32(137) : 0;
                                objeto.cbenef = (reader.IsDBNull(138) == false) ? reader.GetString(138) : "";
                                objeto.cod_ajuste_cbenef = (reader.IsDBNull(139) == false) ? reader.GetString(139) : "";
                                objeto.aliquota_icms_desoneracao = (reader.IsDBNull(140) == false) ? reader.GetDecimal(140) : 0;
                                objeto.motivo_desoneracao = (reader.IsDBNull(141) == false) ? reader.GetString(141) : "";
                                // These cost fields are filled after objeto.ProdutoCusto was
                                // assigned. They still land on the product because custoCalc is
                                // the same instance.
                                custoCalc.cst_pis_cofins_entrada = (reader.IsDBNull(142) == false) ? reader.GetString(142) : "";
                                custoCalc.cst_pis_cofins_saida = (reader.IsDBNull(143) == false) ? reader.GetString(143) : "";
                                objeto.baixar_materia_prima_venda = (reader.IsDBNull(144) == false) ? reader.GetString(144) : "N"; 
                                objeto.produto_kit_insumos = (reader.IsDBNull(145) == false) ? reader.GetString(145) : "N";
                                objeto.gtin_valido = (reader.IsDBNull(146) == false) ? reader.GetString(146) : "N";
                                objeto.tamanho = (reader.IsDBNull(147) == false) ? reader.GetString(147) : "N";
                                custoCalc.valor_fcp_st = (reader.IsDBNull(148) == false) ? reader.GetDecimal(148) : 0;
                                objeto.replicar_preco_custo_para_kit = (reader.IsDBNull(149) == false) ? reader.GetString(149) : "N"; 
                                custoCalc.mva_saida = (reader.IsDBNull(150) == false) ? reader.GetDecimal(150) : 0;
                                objeto.mensagem_aviso_venda = (reader.IsDBNull(151) == false) ? reader.GetString(151) : "";
                                custoCalc.beneficio_id_padrao = (reader.IsDBNull(152) == false) ? reader.GetInt32(152) : 0;
                                custoCalc.regime_especial_id_padrao = (reader.IsDBNull(153) == false) ? reader.GetInt32(153) : 0;
                                custoCalc.cclasstrib_codigo = (reader.IsDBNull(154) == false) ? reader.GetString(154) : "";
                                custoCalc.cst_codigo = (reader.IsDBNull(155) == false) ? reader.GetString(155) : "";
                                custoCalc.aliquota_padrao_ibs = (reader.IsDBNull(156) == false) ? reader.GetDecimal(156) : 0;
                                custoCalc.aliquota_padrao_cbs = (reader.IsDBNull(157) == false) ? reader.GetDecimal(157) : 0;
                                custoCalc.credito_padrao_ibs = (reader.IsDBNull(158) == false) ? reader.GetDecimal(158) : 0;
                                custoCalc.credito_padrao_cbs = (reader.IsDBNull(159) == false) ? reader.GetDecimal(159) : 0;
                                // GetBoolean and GetByte need bit and tinyint columns
                                // respectively. A mismatched SQL type throws InvalidCastException
                                // even when the value is not NULL.
                                custoCalc.is_flag_aplicavel = (reader.IsDBNull(160) == false) ? reader.GetBoolean(160) : false;
                                custoCalc.is_tipo = (reader.IsDBNull(161) == false) ? reader.GetByte(161) : (byte)0;
                                custoCalc.indicador_essencialidade = (reader.IsDBNull(162) == false) ? reader.GetByte(162) : (byte)0;
                                custoCalc.flag_cesta_basica = (reader.IsDBNull(163) == false) ? reader.GetBoolean(163) : false;
                                custoCalc.obs_fiscal = (reader.IsDBNull(164) == false) ? reader.GetString(164) : "";
                                custoCalc.is_aliquota_padrao = (reader.IsDBNull(165) == false) ? reader.GetDecimal(165) : 0;
                                custoCalc.ibs_reducao_aliquota = (reader.IsDBNull(166) == false) ? reader.GetDecimal(166) : 0;
                                custoCalc.cbs_reducao_aliquota = (reader.IsDBNull(167) == false) ? reader.GetDecimal(167) : 0;
                               
                                // Added only after all 168 ordinals up to 167 have been read, so a
                                // row that fails partway is never in the list.
                                objetos.Add(objeto);

                                ct++;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure, from the command or from a column cast, goes back to the caller;
                // nothing is returned in that case.
                throw ex;
            }

            return objetos;
        }

        /// <summary>
        /// Deletes every produto_custo row of the given company. It returns false without touching
        /// the database when DB.ConexaoSql.SetarConexao equals "1". It also returns false when the
        /// delete throws, because the exception is swallowed. Otherwise it returns true, even when
        /// no row matched. A false result therefore does not tell the caller which of the two cases
        /// happened.
        /// </summary>
        public bool limpa_ProdutoCusto_localDb(int IdEmpresa)
        {

            if (DB.ConexaoSql.SetarConexao == "1")
                return false;

            // The only filter is the company, so all products' cost rows for that company are
            // removed in one statement.
            string sSql = @"DELETE FROM PRODUTO_CUSTO WHERE empresa_id=@empresa_id";

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.Parameters.Add("@empresa_id", SqlDbType.NVarChar).Value = IdEmpresa;

                    command.CommandText = sSql;

                    // The command has no transaction attached, so the delete commits on its own as
                    // soon as it runs.
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lazy list of the products in one group that have a cost row for the given company,
        /// ordered by name. Only produto_id, nome_produto and valor_venda are filled; valor_venda
        /// takes the company's preco_venda. IdGrupo is written into the text as an integer literal,
        /// e.g. 7 becomes "P.grupo_id = 7", while the company goes in as a parameter.
        /// </summary>
        public IEnumerable<Produto> ProdutoGrupo(int IdGrupo, int IdEmpresa)
        {
            // The inner join drops products with no produto_custo row for the company. The NOLOCK
            // hints let the read see uncommitted rows and not wait on locks.
            string sSql = @"SELECT P.produto_id , P.nome_produto , PC.preco_venda  FROM produto P (NOLOCK) "
            + " INNER JOIN produto_custo PC (NOLOCK)ON(PC.produto_id = P.produto_id)"
            + "  WHERE PC.empresa_id=@empresa_id and P.grupo_id =  " + IdGrupo + " ORDER BY P.nome_produto ";

            // No database work happens until the first MoveNext. The command and reader then stay
            // open between yields and are disposed when the foreach finishes or the enumerator is
            // disposed early, so the connection is busy for that whole time.
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.Parameters.Add("@empresa_id", SqlDbType.NVarChar).Value = IdEmpresa;

                command.CommandText = sSql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Produto
                        {
                            produto_id = reader.GetInt32(0),
                            nome_produto = (reader.IsDBNull(1) == false) ? reader.GetString(1) : "",
                            valor_venda = (reader.IsDBNull(2) == false) ? reader.GetDecimal(2) : 0,

                        };
                    }
                }
            }
        }

        /// <summary>
        /// Lazy report of at most 30 products with their unit name, supplier cost and sale price
        /// for one company. TOP is applied after ORDER BY, so these are the first 30 by name that
        /// also have both a unit row and a cost row for the company.
        /// </summary>
        public IEnumerable<ProdutoRelatorio> RelProduto(int IdEmpresa)
        {
            string sSql = @" SELECT TOP 30  p.produto_id ,          p.nome_produto ,            p.ean_principal ,           p.ncm ,             p.cest ,              p.referencia ,              UN.nome_unidade_medida ,  
		  pc.custo_fornecedor2 ,           pc.preco_venda        FROM produto p (NOLOCK) " + 

	 @"     INNER  JOIN unidade_medida UN (NOLOCK) ON (UN.unidade_medida_id=  p.unidade_medida_id)  " +

	 @"    INNER  JOIN produto_custo pc (NOLOCK) ON ( pc.produto_id = p.produto_id)  " + 

   @" WHERE pc.empresa_id=@empresa_id  ORDER BY    p.nome_produto ";


            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.Parameters.Add("@empresa_id", SqlDbType.NVarChar).Value = IdEmpresa;

                command.CommandText = sSql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Every column is read without a null check. A NULL in, for example,
                        // ean_principal or cest throws during enumeration, after earlier rows have
                        // already been yielded. PrecoCusto comes from custo_fornecedor2.
                        yield return new ProdutoRelatorio
                        {

                            IdProduto = reader.GetInt32(0),
                            Descricao = reader.GetString(1),
                            EanPrincipal = reader.GetString(2),
                            Ncm = reader.GetString(3),
                            Cest = reader.GetString(4),
                            Referencia = reader.GetString(5),
                            UnidadeMedida = reader.GetString(6),
                            PrecoCusto = reader.GetDecimal(7),
                            PrecoVenda = reader.GetDecimal(8),
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Lazy report of at most 30 products with their unit name and minimum margin. It has no
        /// company filter. The ordering is only by unit id, so which products fill the 30 rows
        /// within a unit is not fixed by the query.
        /// </summary>
        public IEnumerable<RelProdutoUnidade> RelProdutoUnidade()
        {
            string sSql = @"select top 30  u.nome_unidade_medida  , p.nome_produto ,  p.margem_minima " +
              " from produto p (nolock) " +
              " inner join unidade_medida u (nolock) on (u.unidade_medida_id = p.unidade_medida_id) "
              + "   order by p.unidade_medida_id ";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.CommandText = sSql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // All three columns are read unchecked, so a product with a NULL
                        // margem_minima or name makes the enumeration throw at that row.
                        yield return new RelProdutoUnidade
                        {
                            UnidadeMedida = reader.GetString(0),
                            Descricao = reader.GetString(1),
                            MargemMinima = reader.GetDecimal(2)

                        };
                    }
                }
            }
        }


        /// <summary>
        /// Applies a PIS/COFINS type and revenue-nature code by NCM, in two separate statements
        /// that match differently. The first updates cost rows of every company whose product NCM
        /// starts with NCM. The second zeroes the PIS/COFINS credits and debits only where the NCM
        /// is exactly NCM. For NCM "2202", a product with "22021000" gets the new type but keeps
        /// its credit and debit values.
        /// </summary>
        public void reprocessaProdutos(ProdutoCusto model,string NCM)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // Has no empresa filter, so all companies' cost rows for the matched products
                    // change together.
                    command.CommandText = " UPDATE a " +
                      "      SET a.tipo_piscofins_id = @tipo_piscofins_id,   " +
                      "          a.cod_natureza_receita=@cod_natureza_receita  " +
                      "from produto_custo a " +

                       "  INNER JOIN produto p on (p.produto_id=a.produto_id)   " +
                      "WHERE p.ncm like @ncm_prefixo";

                    command.Parameters.Add("@tipo_piscofins_id", SqlDbType.Int).Value = model.tipo_piscofins_id;
                    command.Parameters.Add("@cod_natureza_receita", SqlDbType.NVarChar).Value = model.cod_natureza_receita;
                    // The trailing % turns the value into a prefix pattern. Any % or _ inside NCM
                    // also acts as a LIKE wildcard, and an empty NCM gives "%", which matches
                    // every non-NULL ncm.
                    command.Parameters.Add("@ncm_prefixo", SqlDbType.NVarChar).Value = NCM + "%";

                    command.ExecuteNonQuery();
                }

                // Runs as a separate command after the first. Any failure here leaves the first
                // update in place, because no transaction spans the two.
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // The join condition carries the NCM test itself, which has the same effect as
                    // a WHERE clause on an inner join.
                    command.CommandText = " UPDATE produto_custo set pis_credito = 0 , cofins_credito = 0 ,  pis_debito = 0 , produto_custo.cofins_debito = 0 " +
                                        "  from produto_custo " +
                                        "  INNER JOIN produto  on ( produto.produto_id = produto_custo.produto_id ) " +
                                        "  AND produto.ncm = @ncm ";

                    command.Parameters.Add("@ncm", SqlDbType.NVarChar).Value = NCM;

                   

                    command.ExecuteNonQuery();
                }


            }
            catch (Exception ex)
            {

                throw ex;
            }

        }


        /// <summary>
        /// For one company, moves every cost row that has the given revenue-nature code to
        /// PIS/COFINS type 1 and clears the code. Only cod_natureza_receita and empresa_id are
        /// taken from the model to pick rows. The written values are the literals in the statement.
        /// </summary>
        public void reprocessaProdutoTributadoPisCofins(ProdutoCusto model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // After this runs, the same call matches no rows again unless the code it
                    // filters on is empty, because the matched rows now hold an empty code.
                    command.CommandText = " UPDATE produto_custo " +
                      "      SET tipo_piscofins_id = 1,   " +
                      "          cod_natureza_receita= ''  " +
                      "WHERE cod_natureza_receita=@cod_natureza_receita and empresa_id=@empresa_id";

                    command.Parameters.Add("@tipo_piscofins_id", SqlDbType.Int).Value = model.tipo_piscofins_id;
                    command.Parameters.Add("@cod_natureza_receita", SqlDbType.NVarChar).Value = model.cod_natureza_receita;

                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;

                    command.ExecuteNonQuery();
                }



            }
            catch (Exception ex)
            {

                throw ex;
            }

        }

        /// <summary>
        /// Records a purchase on a product inside the caller's transaction. The product is
        /// reactivated, its last-change time is set to the server clock and the last purchase unit
        /// is stored. The supplier is overwritten only when one is given.
        /// </summary>
        public void AtualizaDadosCompra(int IdFornecedor, int Idproduto, int IdUnidadeMedida,SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // IdFornecedor 0 means "keep the current supplier". This branch's text leaves
                    // fornecedor_id out, so it is never reset to 0.
                    if (IdFornecedor == 0)
                    {
                        command.CommandText = " UPDATE produto " +
                       "      SET inativo = 'N',  " +
                       "   data_ultima_alteracao = GETDATE() , " +
                       "         unidade_medida_ult_compra_id = @unidade_medida_ult_compra_id  " +
                       "WHERE produto_id = @produto_id ";
                    }
                    else
                    {
                        command.CommandText = " UPDATE produto " +
                       "      SET inativo = 'N', fornecedor_id = @fornecedor_id ,  " +
                       "   data_ultima_alteracao = GETDATE() , " +
                       "         unidade_medida_ult_compra_id = @unidade_medida_ult_compra_id  " +
                       "WHERE produto_id = @produto_id ";
                    }

    
                    command.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = IdFornecedor;
                    command.Parameters.Add("@unidade_medida_ult_compra_id", SqlDbType.Int).Value = IdUnidadeMedida;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = Idproduto;
                    // Tran must belong to _connection. Under SqlClient, if that connection has an
                    // open transaction, a command without it throws InvalidOperationException on
                    // execute.
                    command.Transaction = Tran;

                    command.ExecuteNonQuery();
                }



            }
            catch (Exception ex)
            {

                throw ex;
            }

        }

        /// <summary>
        /// Sets the product's inactive flag back to 'N' within the caller's transaction. It changes
        /// nothing else, not even data_ultima_alteracao, and an unknown id updates zero rows
        /// without error.
        /// </summary>
        public void AtivarProduto(int Idproduto, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE produto " +
                                          "      SET inativo = 'N'  " +
                                          "WHERE produto_id = @produto_id ";

                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = Idproduto;
                    command.Transaction = Tran;

                    command.ExecuteNonQuery();
                }



            }
            catch (Exception ex)
            {

                throw ex;
            }

        }

        /// <summary>
        /// Writes one CEST to every product whose NCM equals NCM exactly, across the whole produto
        /// table. No transaction is attached, so the change commits on its own, and zero matches is
        /// not an error.
        /// </summary>
        public void atualizaCest(string Cest, string NCM)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE produto " +
                      "      SET cest = @cest " +
                          "WHERE ncm = @ncm";

                    command.Parameters.Add("@cest", SqlDbType.NVarChar).Value = Cest;
                    command.Parameters.Add("@ncm", SqlDbType.NVarChar).Value = NCM;
                    command.ExecuteNonQuery();
                }



            }
            catch (Exception ex)
            {

                throw ex;
            }

        }


        /// <summary>
        /// Replaces one product's referencia within the caller's transaction. A null Referencia
        /// would fail here, since SqlClient requires DBNull.Value rather than null for a parameter
        /// value.
        /// </summary>
        public void AtualizaReferencia(string Referencia, int IdProduto, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE produto " +
                      "      SET referencia = @referencia " +
                      "WHERE produto_id = @produto_id";

                    command.Parameters.Add("@referencia", SqlDbType.NVarChar).Value = Referencia;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                    command.Transaction = Tran;


                    command.ExecuteNonQuery();
                }



            }
            catch (Exception ex)
            {

                throw ex;
            }

        }

        /// <summary>
        /// Sets the PIS/COFINS type and revenue-nature code of a single product for a single
        /// company. If no produto_custo row exists for that pair, nothing is inserted and no error
        /// is raised.
        /// </summary>
        public void AtualizaTributacaoPisCofins(int IdTipoPisCofins, string CodNaturezaReceita, int IdProduto,int IdEmpresa)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE produto_custo " +
                     "      SET cod_natureza_receita = @codigo_natureza_receita , " +
                     "       tipo_piscofins_id = @tipo_piscofins_id " +
                     "   WHERE produto_id = @produto_id and empresa_id = @empresa_id";

                    command.Parameters.Add("@codigo_natureza_receita", SqlDbType.NVarChar).Value = CodNaturezaReceita;
                    command.Parameters.Add("@tipo_piscofins_id", SqlDbType.Int).Value = IdTipoPisCofins;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = IdEmpresa;


                    command.ExecuteNonQuery();
                }



            }
            catch (Exception ex)
            {

                throw ex;
            }

        }

        /// <summary>
        /// Changes one product's NCM. The transaction is optional: the command joins Tran when
        /// given and otherwise commits on its own.
        /// </summary>
        public void atualizaNCM(int ProdutoId, string NCM,SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE produto " +
                        "      SET ncm = @ncm"+
                        "    WHERE produto_id = @ProdutoId";

                    command.Parameters.Add("@ProdutoId", SqlDbType.NVarChar).Value = ProdutoId;
                    command.Parameters.Add("@ncm", SqlDbType.NVarChar).Value = NCM;
                    // Assigning only when non-null lets the same method serve callers with and
                    // without a transaction. It still requires that _connection has no other
                    // transaction open when Tran is null.
                    if(Tran != null)
                        command.Transaction = Tran;

                    command.ExecuteNonQuery();
                }



            }
            catch (Exception ex)
            {

                throw ex;
            }

        }

        /// <summary>
        /// Lazy list of every product's id, NCM and CEST, with NULLs turned into "". Ordering by
        /// NCM puts products that share an NCM next to each other, so a consumer can handle them
        /// group by group.
        /// </summary>
        public IEnumerable<Produto> listaProdutoCEST()
        {
            string sSql = " SELECT produto_id, NCM, CEST FROM produto ORDER BY NCM";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.CommandText = sSql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Produto
                        {
                            produto_id = reader.GetInt32(0),
                            ncm = (reader.IsDBNull(1) == false) ? reader.GetString(1) : "",
                            cest = (reader.IsDBNull(2) == false) ? reader.GetString(2) : ""
                        };
                    }
                }
            }
        }

    }
}
