/*
 * Writes an edited product back to SQL Server as three UPDATE statements, run one after another on
 * the shared _connection: first the main produto row, then the produto_custo row for the model's
 * company, then the produto_medicamento row. Each statement gets its own SqlCommand, with
 * parameters filled from the Produto model and its ProdutoCusto and ProdutoMedicamento children.
 * Each command joins the caller's transaction when one is passed. A global connection-mode flag,
 * DB.ConexaoSql.SetarConexao, chooses between two texts of the produto statement, and it also
 * decides whether the modification and purchase dates come from the model or are written as NULL.
 * Any failure is reported through MsgErroException and then rethrown, so the caller decides
 * whether to roll back.
 */
using POJOS;
using System;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace DAO
{
    public partial class ProdutoDAO
    {
		/// <summary>
		/// Updates the rows keyed by model.produto_id in three tables, always in the order produto,
		/// produto_custo, produto_medicamento, and returns nothing. The row counts from
		/// ExecuteNonQuery are discarded, so a missing row in any table is skipped without notice.
		/// Preconditions: _connection must already be open, model.ProdutoCusto and
		/// model.ProdutoMedicamento must be non-null, and Tran, when given, must belong to
		/// _connection. The method never commits or rolls back Tran; that stays with the caller.
		/// </summary>
		public void AtualizarRegistro(Produto model, SqlTransaction Tran)
		{
			// One try block covers all three statements. An exception in a later UPDATE therefore
			// arrives after the earlier ones have already run. Only rolling back Tran undoes them;
			// without Tran they stay written.
			try
			{

				// Each using block disposes its own command after executing it but leaves
				// _connection open, because the next block reuses the same connection.
				using (SqlCommand objCommand = _connection.CreateCommand())
				{

					objCommand.CommandType = System.Data.CommandType.Text;
					// Mode "1" picks the longer statement. It also writes three envio_ columns
					// with the fixed values 'N', 'S' and 'N', plus the data_ultima_alteracao and
					// carga_produto columns, which the other text leaves untouched. The same flag
					// is checked again further down for the date parameters, so the two checks
					// must stay in agreement.
					if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        // The SET list is built by concatenation. Every fragment must end in a
                        // comma except the last one before WHERE. Every @name used here needs a
                        // matching Parameters.Add below, or SQL Server rejects the command for a
                        // missing parameter. Every listed column is overwritten with the model's
                        // value, so the model must hold the current values of fields the user did
                        // not edit.
                        objCommand.CommandText =
                        " UPDATE produto   " +
                        "	SET " +
                        "categoria_id = @categoria_id, " +
                        " envio_mixfiscal = 'N', envio_mercadapp = 'S', envio_mercafacil = 'N', grupo_tributacao_id = @grupo_tributacao_id, " +
                        " ncm = @ncm, " +
                        " nome_produto = @nome_produto, " +
                        " ean_principal = @ean_principal, " +
                        " cod_genero_sped = @cod_genero_sped, " +
                        " cod_tipo_produto_sped = @cod_tipo_produto_sped, " +
                        " trunca_arredonda = @trunca_arredonda, " +
                        " IPPT = @IPPT, " +
                        " referencia = @referencia, " +
                        " unidade_medida_id = @unidade_medida_id, " +
                        " fornecedor_id = @fornecedor_id," +
                        " fabricante_id = @fabricante_id, " +
                        " caminhoFoto = @caminhoFoto, " +
                        " foto = @foto, " +
                        " produto_localizacao_id = @produto_localizacao_id, " +
                        " validade_balanca = @validade_balanca, " +
                        " peso = @peso, " +
                        " observacao = @observacao, " +
                        " estoque_minimo = @estoque_minimo, " +
                        " estoque_ideal = @estoque_ideal, " +
                        " data_ultima_alteracao = @data_ultima_alteracao, " +
                        " usuario_alteracao_id = @usuario_alteracao_id, " +
                        " inativo = @inativo," +
                        " produto_uso = @produto_uso," +
                        " produto_notavel = @produto_notavel," +
                        " departamento_id = @departamento_id," +
                        " produto_balanca = @produto_balanca," +
                        " produto_acabado = @produto_acabado, " +
                        " produto_kit = @produto_kit, " +
                        " produto_anvisa = @produto_anvisa, " +
                        " permitir_alteracao_pv_pdv = @permitir_alteracao_pv_pdv," +
                        " permitir_alteracao_descricao_pdv = @permitir_alteracao_descricao_pdv, " +
                        " nao_listar_tabela_preco = @nao_listar_tabela_preco, custo_medio = @custo_medio, " +
						" pauta_fiscal = @pauta_fiscal," +
                        " secao_id = @secao_id, " +
                        " grupo_id = @grupo_id, " +
                        " subgrupo_id = @subgrupo_id," +
						" ncm_excecao = @ncm_excecao, " +
                        " unidade_medida_ult_compra_id = @unidade_medida_ult_compra_id, " +
                        " carga_produto = @carga_produto, " +
                        " aliquota_FCP = @aliquota_FCP, " +
                        " desconto_maximo_venda = @desconto_maximo_venda, " +
                        " enquadramento_ipi = @enquadramento_ipi, " +
                        " tipo_ipi_id = @tipo_ipi_id, " +
                        " brinde = @brinde," +
                        " desconto_por_quantidade = @desconto_por_quantidade," +
                        " quantidade_desconto = @quantidade_desconto," +
                        " cest = @cest," +
                        " codigo_anp = @codigo_anp," +
                        " estoque_grade = @estoque_grade," +
                        " metro_cubico = @metro_cubico," +
                        " largura = @largura," +
                        " altura = @altura," +
                        " comprimento = @comprimento," +
                        " tipo_desconto_por_quantidade = @tipo_desconto_por_quantidade," +
                        " quantidade_limite_desconto_por_quantidade = @quantidade_limite_desconto_por_quantidade," +
                        " familia_preco_id = @familia_preco_id," +
                        " data_validade = @data_validade," +
                        " cfop_entrada = @cfop_entrada," +
                        " cst_entrada = @cst_entrada," +
                        " cbenef = @cbenef," +
                        " cod_ajuste_cbenef = @cod_ajuste_cbenef," +
                        " aliquota_icms_desoneracao = @aliquota_icms_desoneracao," +
                        " motivo_desoneracao = @motivo_desoneracao," +
                        " mensagem_aviso_venda = @mensagem_aviso_venda," +
                        " margem_padrao=@margem_padrao," +
                        " baixar_materia_prima_venda=@baixar_materia_prima_venda," +
                        " produto_kit_insumos=@produto_kit_insumos," +
                        " gtin_valido=@gtin_valido," +
                        " replicar_preco_custo_para_kit=@replicar_preco_custo_para_kit," +
                        " tamanho=@tamanho," +
                        " ler_peso=@ler_peso" +
                        "" +
                        "	WHERE produto_id = @produto_id ";
					}
					else
					{
                        // Same columns as the mode "1" text, minus the three envio_ columns,
                        // data_ultima_alteracao and carga_produto. A few columns appear in a
                        // different order, which has no effect on an UPDATE. A column added to one
                        // text must also be added to the other if both modes should write it.
                        objCommand.CommandText =
                    " UPDATE produto   " +
                    "	SET " +
                    "categoria_id = @categoria_id, " +
                    " grupo_tributacao_id = @grupo_tributacao_id, " +
                    " ncm = @ncm, " +
                    " nome_produto = @nome_produto, " +
                    " ean_principal = @ean_principal, " +
                    " cod_genero_sped = @cod_genero_sped, " +
                    " cod_tipo_produto_sped = @cod_tipo_produto_sped, " +
                    " trunca_arredonda = @trunca_arredonda, " +
                    " IPPT = @IPPT, " +
                    " referencia = @referencia, " +
                    " unidade_medida_id = @unidade_medida_id, " +
                    " fornecedor_id = @fornecedor_id," +
                    " fabricante_id = @fabricante_id, " +
                    " caminhoFoto = @caminhoFoto, " +
                    " foto = @foto, " +
                    " produto_localizacao_id = @produto_localizacao_id, " +
                    " validade_balanca = @validade_balanca, " +
                    " peso = @peso, " +
                    " observacao = @observacao, " +
                    " estoque_minimo = @estoque_minimo, " +
                    " estoque_ideal = @estoque_ideal, " +
                    " usuario_alteracao_id = @usuario_alteracao_id, " +
                    " inativo = @inativo," +
                    " produto_uso = @produto_uso," +
                    " produto_notavel = @produto_notavel," +
                    " departamento_id = @departamento_id," +
                    " produto_balanca = @produto_balanca," +
                    " produto_acabado = @produto_acabado, " +
                    " produto_kit = @produto_kit, " +
                    " produto_anvisa = @produto_anvisa, " +
                    " permitir_alteracao_pv_pdv = @permitir_alteracao_pv_pdv," +
                    " permitir_alteracao_descricao_pdv = @permitir_alteracao_descricao_pdv, " +
                    " nao_listar_tabela_preco = @nao_listar_tabela_preco, custo_medio = @custo_medio, " +
					" pauta_fiscal = @pauta_fiscal," +
                    " secao_id = @secao_id, " +
                    " grupo_id = @grupo_id, " +
                    " subgrupo_id = @subgrupo_id," +
					" ncm_excecao = @ncm_excecao, " +
                    " unidade_medida_ult_compra_id = @unidade_medida_ult_compra_id, " +
                    " aliquota_FCP = @aliquota_FCP, " +
                    " desconto_maximo_venda = @desconto_maximo_venda, " +
                    " enquadramento_ipi = @enquadramento_ipi, " +
                    " tipo_ipi_id = @tipo_ipi_id, " +
                    " brinde = @brinde," +
                    " desconto_por_quantidade = @desconto_por_quantidade," +
                    " quantidade_desconto = @quantidade_desconto," +
                    " cest = @cest," +
                    " codigo_anp = @codigo_anp," +
                    " estoque_grade = @estoque_grade," +
                    " margem_padrao=@margem_padrao," +
                    " metro_cubico = @metro_cubico," +
                    " largura = @largura," +
                    " altura = @altura," +
                    " tipo_desconto_por_quantidade = @tipo_desconto_por_quantidade," +
                    " quantidade_limite_desconto_por_quantidade = @quantidade_limite_desconto_por_quantidade," +
                    " cfop_entrada = @cfop_entrada," +
                    " cst_entrada = @cst_entrada," +
                    " comprimento = @comprimento," +
                    " familia_preco_id = @familia_preco_id," +
                    " data_validade = @data_validade," +
                    " cbenef = @cbenef," +
                    " cod_ajuste_cbenef = @cod_ajuste_cbenef," +
                    " aliquota_icms_desoneracao = @aliquota_icms_desoneracao," +
                    " motivo_desoneracao = @motivo_desoneracao," +
                    " mensagem_aviso_venda = @mensagem_aviso_venda," +
                    " baixar_materia_prima_venda=@baixar_materia_prima_venda," +
                    " produto_kit_insumos=@produto_kit_insumos," +
                    " gtin_valido=@gtin_valido," +
                    " replicar_preco_custo_para_kit=@replicar_preco_custo_para_kit," +
                    " tamanho=@tamanho," +
                    " ler_peso=@ler_peso" +
                    "" +
                    "	WHERE produto_id = @produto_id ";
					}

					// Parameters are bound by name, so their order here need not match the SET
					// list. String values from the model are assigned as they are. Only
					// data_validade, foto and the date fields below map null to DBNull.Value, and
					// SqlClient treats a parameter whose Value is null as not supplied, so these
					// string properties must be non-null.
					objCommand.Parameters.Add("@replicar_preco_custo_para_kit", System.Data.SqlDbType.NVarChar).Value = model.replicar_preco_custo_para_kit;
					objCommand.Parameters.Add("@tamanho", System.Data.SqlDbType.NVarChar).Value = model.tamanho;
					objCommand.Parameters.Add("@mensagem_aviso_venda", System.Data.SqlDbType.NVarChar).Value = model.mensagem_aviso_venda;
					objCommand.Parameters.Add("@gtin_valido", System.Data.SqlDbType.NVarChar).Value = model.gtin_valido;
					objCommand.Parameters.Add("@baixar_materia_prima_venda", System.Data.SqlDbType.NVarChar).Value = model.baixar_materia_prima_venda;
					objCommand.Parameters.Add("@produto_kit_insumos", System.Data.SqlDbType.NVarChar).Value = model.produto_kit_insumos;
					objCommand.Parameters.Add("@motivo_desoneracao", System.Data.SqlDbType.NVarChar).Value = model.motivo_desoneracao;
					objCommand.Parameters.Add("@aliquota_icms_desoneracao", System.Data.SqlDbType.Decimal).Value = model.aliquota_icms_desoneracao;
					objCommand.Parameters.Add("@cod_ajuste_cbenef", System.Data.SqlDbType.NVarChar).Value = model.cod_ajuste_cbenef;
					objCommand.Parameters.Add("@departamento_id ", System.Data.SqlDbType.Int).Value = model.departamento_id;
					objCommand.Parameters.Add("@cbenef", System.Data.SqlDbType.NVarChar).Value = model.cbenef;
					objCommand.Parameters.Add("@cfop_entrada", System.Data.SqlDbType.NVarChar).Value = model.cfop_entrada;
					objCommand.Parameters.Add("@cst_entrada", System.Data.SqlDbType.NVarChar).Value = model.cst_entrada;
					objCommand.Parameters.Add("@tipo_desconto_por_quantidade", System.Data.SqlDbType.NVarChar).Value = model.tipo_desconto_por_quantidade;
					objCommand.Parameters.Add("@quantidade_limite_desconto_por_quantidade", System.Data.SqlDbType.Decimal).Value = model.quantidade_limite_desconto_por_quantidade;
					objCommand.Parameters.Add("@familia_preco_id", System.Data.SqlDbType.Int).Value = model.familia_preco_id;
					objCommand.Parameters.Add("@metro_cubico", System.Data.SqlDbType.Decimal).Value = model.metro_cubico;
					objCommand.Parameters.Add("@altura", System.Data.SqlDbType.Decimal).Value = model.altura;
					objCommand.Parameters.Add("@largura", System.Data.SqlDbType.Decimal).Value = model.largura;
					objCommand.Parameters.Add("@comprimento", System.Data.SqlDbType.Decimal).Value = model.comprimento;
					objCommand.Parameters.Add("@estoque_grade", System.Data.SqlDbType.NVarChar).Value = model.estoque_grade;
					objCommand.Parameters.Add("@codigo_anp", System.Data.SqlDbType.NVarChar).Value = model.codigo_anp;
					objCommand.Parameters.Add("@secao_id", System.Data.SqlDbType.Int).Value = model.secao_id;
					// carga_produto is the constant "S", not a model value, so in mode "1" every
					// update sets it to "S" whatever the model holds. In the other mode the
					// parameter is still added but the statement never references it, and SQL
					// Server accepts an unreferenced parameter.
					objCommand.Parameters.Add("@carga_produto", System.Data.SqlDbType.NVarChar).Value = "S";
					objCommand.Parameters.Add("@brinde", System.Data.SqlDbType.NVarChar).Value = model.brinde;
					objCommand.Parameters.Add("@enquadramento_ipi", System.Data.SqlDbType.Int).Value = model.enquadramento_ipi;
					objCommand.Parameters.Add("@tipo_ipi_id", System.Data.SqlDbType.Int).Value = model.tipo_ipi_id;
					objCommand.Parameters.Add("@quantidade_desconto", System.Data.SqlDbType.Decimal).Value = model.quantidade_desconto;
					objCommand.Parameters.Add("@desconto_por_quantidade", System.Data.SqlDbType.Decimal).Value = model.desconto_por_quantidade;
					objCommand.Parameters.Add("@desconto_maximo_venda", System.Data.SqlDbType.Decimal).Value = model.desconto_maximo_venda;
					objCommand.Parameters.Add("@aliquota_FCP", System.Data.SqlDbType.Decimal).Value = model.aliquota_FCP;
					objCommand.Parameters.Add("@ncm_excecao", System.Data.SqlDbType.NVarChar).Value = model.ncm_excecao;
					objCommand.Parameters.Add("@unidade_medida_ult_compra_id", System.Data.SqlDbType.Int).Value = model.unidade_medida_ult_compra_id;
					objCommand.Parameters.Add("@margem_padrao", System.Data.SqlDbType.Decimal).Value = model.margem_padrao;
					objCommand.Parameters.Add("@cest", System.Data.SqlDbType.NVarChar).Value = model.cest;
					objCommand.Parameters.Add("@ler_peso", System.Data.SqlDbType.NVarChar).Value = model.ler_peso;

                    // ------------------- FKs sem TRN--------------------------
                    objCommand.Parameters.Add("@grupo_id", System.Data.SqlDbType.Int).Value = model.grupo_id;
					objCommand.Parameters.Add("@subgrupo_id", System.Data.SqlDbType.Int).Value = model.subgrupo_id;
					objCommand.Parameters.Add("@categoria_id", System.Data.SqlDbType.Int).Value = model.categoria_id;
					objCommand.Parameters.Add("@grupo_tributacao_id", System.Data.SqlDbType.Int).Value = model.grupo_tributacao_id;
					objCommand.Parameters.Add("@ncm", System.Data.SqlDbType.NVarChar).Value = model.ncm;
					objCommand.Parameters.Add("@nome_produto", System.Data.SqlDbType.NVarChar).Value = model.nome_produto;
					objCommand.Parameters.Add("@ean_principal", System.Data.SqlDbType.NVarChar).Value = model.ean_principal;
					objCommand.Parameters.Add("@cod_genero_sped", System.Data.SqlDbType.NVarChar).Value = model.cod_genero_sped;
					objCommand.Parameters.Add("@cod_tipo_produto_sped", System.Data.SqlDbType.NVarChar).Value = model.cod_tipo_produto_sped;
					objCommand.Parameters.Add("@trunca_arredonda", System.Data.SqlDbType.NVarChar).Value = model.trunca_arredonda;
					objCommand.Parameters.Add("@IPPT", System.Data.SqlDbType.NVarChar).Value = model.IPPT;
					objCommand.Parameters.Add("@referencia", System.Data.SqlDbType.NVarChar).Value = model.referencia;
					objCommand.Parameters.Add("@unidade_medida_id", System.Data.SqlDbType.Int).Value = model.unidade_medida_id;
					objCommand.Parameters.Add("@fornecedor_id", System.Data.SqlDbType.Int).Value = model.fornecedor_id;
					objCommand.Parameters.Add("@fabricante_id", System.Data.SqlDbType.Int).Value = model.fabricante_id;
					objCommand.Parameters.Add("@produto_localizacao_id", System.Data.SqlDbType.Int).Value = model.produto_localizacao_id;
					objCommand.Parameters.Add("@validade_balanca", System.Data.SqlDbType.Int).Value = model.validade_balanca;
					objCommand.Parameters.Add("@peso", System.Data.SqlDbType.Decimal).Value = model.peso;
					objCommand.Parameters.Add("@observacao", System.Data.SqlDbType.NVarChar).Value = model.observacao;
					objCommand.Parameters.Add("@estoque_minimo", System.Data.SqlDbType.Decimal).Value = model.estoque_minimo;
					objCommand.Parameters.Add("@estoque_ideal", System.Data.SqlDbType.Decimal).Value = model.estoque_ideal;
					// inativo and the other product flags that follow are sent as NVarChar text,
					// not Bit, so the model carries them as string values.
					objCommand.Parameters.Add("@inativo", System.Data.SqlDbType.NVarChar).Value = model.inativo;
					objCommand.Parameters.Add("@produto_notavel", System.Data.SqlDbType.NVarChar).Value = model.produto_notavel;
					objCommand.Parameters.Add("@produto_uso", System.Data.SqlDbType.NVarChar).Value = model.produto_uso;
					objCommand.Parameters.Add("@produto_balanca", System.Data.SqlDbType.NVarChar).Value = model.produto_balanca;
					objCommand.Parameters.Add("@produto_acabado", System.Data.SqlDbType.NVarChar).Value = model.produto_acabado;
					objCommand.Parameters.Add("@produto_kit", System.Data.SqlDbType.NVarChar).Value = model.produto_kit;
					objCommand.Parameters.Add("@produto_anvisa", System.Data.SqlDbType.NVarChar).Value = model.produto_anvisa;
					objCommand.Parameters.Add("@permitir_alteracao_pv_pdv", System.Data.SqlDbType.NVarChar).Value = model.permitir_alteracao_pv_pdv;
					objCommand.Parameters.Add("@permitir_alteracao_descricao_pdv", System.Data.SqlDbType.NVarChar).Value = model.permitir_alteracao_descricao_pdv;
					objCommand.Parameters.Add("@nao_listar_tabela_preco", System.Data.SqlDbType.NVarChar).Value = model.nao_listar_tabela_preco;
					objCommand.Parameters.Add("@custo_medio", System.Data.SqlDbType.Decimal).Value = model.custo_medio;
					objCommand.Parameters.Add("@pauta_fiscal", System.Data.SqlDbType.Decimal).Value = model.pauta_fiscal;

					// A null data_validade is sent as DBNull.Value, so the column becomes SQL
					// NULL. Assigning null directly would leave the parameter without a value and
					// make the command fail.
					if (model.data_validade != null)
						objCommand.Parameters.Add("@data_validade", System.Data.SqlDbType.DateTime).Value = model.data_validade;
					else
						objCommand.Parameters.Add("@data_validade", System.Data.SqlDbType.DateTime).Value = DBNull.Value;



					// caminhoFoto is always written as NULL, so any stored path is cleared on
					// every update. The image itself travels in the foto column as a binary Image
					// parameter.
					objCommand.Parameters.Add("@caminhoFoto", System.Data.SqlDbType.NVarChar).Value = DBNull.Value;
					// Because foto is always in the SET list, a null foto clears the stored image
					// instead of keeping the old one.
					if (model.foto != null)
						objCommand.Parameters.Add("@foto", System.Data.SqlDbType.Image).Value = model.foto;
					else
						objCommand.Parameters.Add("@foto", System.Data.SqlDbType.Image).Value = DBNull.Value;
					
					//ONLINE---------
					if (DB.ConexaoSql.SetarConexao == "1")
                    {
						// In mode "1" the modification timestamp comes from the model, so the
						// caller must set data_ultima_alteracao before calling. A null value
						// stores NULL.
						if (model.data_ultima_alteracao != null)
							objCommand.Parameters.Add("@data_ultima_alteracao", System.Data.SqlDbType.DateTime).Value = model.data_ultima_alteracao;
						else
							objCommand.Parameters.Add("@data_ultima_alteracao", System.Data.SqlDbType.DateTime).Value = DBNull.Value;
					}
					else
					{
						// The other mode's statement has no data_ultima_alteracao column. This
						// parameter is added only so both texts see the same parameter set, and
						// its value is never used.
						objCommand.Parameters.Add("@data_ultima_alteracao", System.Data.SqlDbType.DateTime).Value = DBNull.Value;
					}
					//---------------

					objCommand.Parameters.Add("@usuario_alteracao_id", System.Data.SqlDbType.Int).Value = model.usuario_alteracao_id;
					// produto_id is the only WHERE key for produto. If it matches no row,
					// ExecuteNonQuery affects zero rows and raises no error.
					objCommand.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;


					// When Tran is null the command runs on its own and commits at once. SqlClient
					// raises an error when _connection has a pending local transaction that the
					// command is not assigned to, so a caller with an open transaction must pass
					// it here.
					if (Tran != null)
						objCommand.Transaction = Tran;

					// Runs the produto update first. If it throws, the cost and medication updates
					// are never attempted.
					objCommand.ExecuteNonQuery();

				}

				//produto_custo

				using (SqlCommand objCommand = _connection.CreateCommand())
				{

					objCommand.CommandType = System.Data.CommandType.Text;
					string xsql;
					// The produto_custo statement is the same in both connection modes; only the
					// value of @data_compra differs. Its SET list mixes cost, tax, margin and
					// price columns with fiscal classification codes, rates, credits and flags,
					// all taken from model.ProdutoCusto.
					xsql = " UPDATE produto_custo  " +
					" SET " +
					" data_compra = @data_compra," +
					" qte_emb = @qte_emb, " +
					" quantidade = @quantidade, " +
					" nf_entrada_id = @nf_entrada_id,  " +
					" custo_fornecedor1 = @custo_fornecedor1, " +
					" desconto= @desconto, " +
					" custo_fornecedor2 = @custo_fornecedor2, " +
					" icms_credito = @icms_credito, " +
					" pis_credito = @pis_credito, " +
					" cofins_credito= @cofins_credito, " +
					" valor_frete = @valor_frete,  " +
					" valor_ipi = @valor_ipi, " +
					" valor_despesas = @valor_despesas,  " +
					" valor_seguro = @valor_seguro,  " +
					" valor_antecipacaoparcial= @valor_antecipacaoparcial, " +
					" valor_st = @valor_st,  " +
					" valor_bonificacao = @valor_bonificacao,  " +
					" custo_liquido = @custo_liquido, " +
					" despesa_operacional= @despesa_operacional, " +
					" simples_nacional = @simples_nacional,  " +
					" icms_debito = @icms_debito,  " +
					" ipi_debito = @ipi_debito, " +
					" iss_debito = @iss_debito,  " +
					" pis_debito = @pis_debito,  " +
					" cofins_debito = @cofins_debito,  " +
					" ir_debito = @ir_debito,  " +
					" cs_debito = @cs_debito,  " +
					" comissao_debito = @comissao_debito,  " +
					" custo_final = @custo_final,  " +
					" margem_lucro1 = @margem_lucro1,  " +
					" margem_lucro2= @margem_lucro2, " +
					" markup= @markup, " +
					" preco_venda= @preco_venda," +
					" preco_venda2= @preco_venda2," +
					" preco_venda3= @preco_venda3," +
					" preco_venda4= @preco_venda4," +
					" preco_venda5= @preco_venda5," +
					" preco_minimo = @preco_minimo, " +
					" preco_atacado = @preco_atacado," +
					" valor_fcp_st = @valor_fcp_st," +
					" mva= @mva, " +
					" mva_saida= @mva_saida, " +
					" reducao_base_calculo = @reducao_base_calculo," +
					" preco_especial = @preco_especial, " +
					" Icms_Credito_Mva = @Icms_Credito_Mva, " +
					" Icms_Debito_Mva   = @Icms_Debito_Mva, " +
					" Base_Calculo_St_Mva    = @Base_Calculo_St_Mva, " +
					" despesa_financeira = @despesa_financeira, " +
					" cod_natureza_receita = @cod_natureza_receita, " +
					" tipo_piscofins_id = @tipo_piscofins_id, " +
					" aliquota_ecf_id = @aliquota_ecf_id, " +
					" cst_pis_cofins_entrada = @cst_pis_cofins_entrada, " +
					" cst_pis_cofins_saida = @cst_pis_cofins_saida, " +
					" beneficio_id_padrao = @beneficio_id_padrao, " +
					" regime_especial_id_padrao = @regime_especial_id_padrao, " +
					" cclasstrib_codigo = @cclasstrib_codigo, " +
					" cst_codigo = @cst_codigo, " +
					" aliquota_padrao_ibs = @aliquota_padrao_ibs, " +
					" aliquota_padrao_cbs = @aliquota_padrao_cbs, " +
					" credito_padrao_ibs = @credito_padrao_ibs, " +
					" credito_padrao_cbs = @credito_padrao_cbs, " +
					" is_flag_aplicavel = @is_flag_aplicavel, " +
					" is_tipo= @is_tipo, " +
					" indicador_essencialidade = @indicador_essencialidade, " +
					" flag_cesta_basica = @flag_cesta_basica,  " +
					" obs_fiscal = @obs_fiscal, " +
					" is_aliquota_padrao = @is_aliquota_padrao, " +
					" ibs_reducao_aliquota = @ibs_reducao_aliquota, " +
					" cbs_reducao_aliquota = @cbs_reducao_aliquota, " +
					" Valor_St_Mva  = @Valor_St_Mva  ";
					// The WHERE clause adds empresa_id, so only the cost row of the company given
					// in model.ProdutoCusto.empresa_id changes. For example, with produto_id 10
					// and empresa_id 2, the empresa_id 1 row of product 10 keeps its values.
					xsql += " WHERE produto_id = @produto_id and empresa_id=@empresa_id";

					objCommand.CommandText = xsql;
					// The purchase date follows the same mode rule as data_ultima_alteracao: in
					// mode "1" it comes from the model, or is NULL when the model holds null; in
					// any other mode it is always NULL.
					if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        if (model.ProdutoCusto.data_compra != null)
                            objCommand.Parameters.Add("@data_compra", System.Data.SqlDbType.DateTime).Value = model.ProdutoCusto.data_compra;
                        else
                            objCommand.Parameters.Add("@data_compra", System.Data.SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    else
                    {
                        // Unlike data_ultima_alteracao in the produto statement, data_compra is in
                        // this statement in both modes. In the non-"1" mode, each update therefore
                        // overwrites the stored purchase date with NULL.
                        objCommand.Parameters.Add("@data_compra", System.Data.SqlDbType.DateTime).Value = DBNull.Value;
                    }


                    // Every value from here on is read from model.ProdutoCusto without a null
                    // check. A null child throws NullReferenceException into the catch after the
                    // produto row has already been updated, and only Tran can undo that.
                    objCommand.Parameters.Add("@ibs_reducao_aliquota", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.ibs_reducao_aliquota;
					objCommand.Parameters.Add("@cbs_reducao_aliquota", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.cbs_reducao_aliquota;
					objCommand.Parameters.Add("@is_aliquota_padrao", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.is_aliquota_padrao;
					objCommand.Parameters.Add("@beneficio_id_padrao", System.Data.SqlDbType.Int).Value = model.ProdutoCusto.beneficio_id_padrao;
					objCommand.Parameters.Add("@regime_especial_id_padrao", System.Data.SqlDbType.Int).Value = model.ProdutoCusto.regime_especial_id_padrao;
					objCommand.Parameters.Add("@cst_codigo", System.Data.SqlDbType.NVarChar).Value = model.ProdutoCusto.cst_codigo;
					objCommand.Parameters.Add("@cclasstrib_codigo", System.Data.SqlDbType.NVarChar).Value = model.ProdutoCusto.cclasstrib_codigo;
					objCommand.Parameters.Add("@aliquota_padrao_ibs", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.aliquota_padrao_ibs;
					objCommand.Parameters.Add("@aliquota_padrao_cbs", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.aliquota_padrao_cbs;
					objCommand.Parameters.Add("@credito_padrao_ibs", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.credito_padrao_ibs;
					objCommand.Parameters.Add("@credito_padrao_cbs", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.credito_padrao_cbs;
					// is_flag_aplicavel, flag_cesta_basica and is_tipo are sent as Bit, and
					// indicador_essencialidade as SmallInt. The model values must convert to those
					// SQL types when the command executes.
					objCommand.Parameters.Add("@is_flag_aplicavel", System.Data.SqlDbType.Bit).Value = model.ProdutoCusto.is_flag_aplicavel;
					objCommand.Parameters.Add("@indicador_essencialidade", System.Data.SqlDbType.SmallInt).Value = model.ProdutoCusto.indicador_essencialidade;
					objCommand.Parameters.Add("@flag_cesta_basica", System.Data.SqlDbType.Bit).Value = model.ProdutoCusto.flag_cesta_basica;
					objCommand.Parameters.Add("@obs_fiscal", System.Data.SqlDbType.NVarChar).Value = model.ProdutoCusto.obs_fiscal;
					objCommand.Parameters.Add("@is_tipo", System.Data.SqlDbType.Bit).Value = model.ProdutoCusto.is_tipo;
					objCommand.Parameters.Add("@mva_saida", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.mva_saida;
					objCommand.Parameters.Add("@valor_fcp_st", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.valor_fcp_st;
					objCommand.Parameters.Add("@cst_pis_cofins_entrada", System.Data.SqlDbType.NVarChar).Value = model.ProdutoCusto.cst_pis_cofins_entrada;
					objCommand.Parameters.Add("@cst_pis_cofins_saida", System.Data.SqlDbType.NVarChar).Value = model.ProdutoCusto.cst_pis_cofins_saida;
					objCommand.Parameters.Add("@tipo_piscofins_id", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.tipo_piscofins_id;
					objCommand.Parameters.Add("@aliquota_ecf_id", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.aliquota_ecf_id;
					objCommand.Parameters.Add("@cod_natureza_receita", System.Data.SqlDbType.NVarChar).Value = model.ProdutoCusto.cod_natureza_receita;
					objCommand.Parameters.Add("@despesa_financeira", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.despesa_financeira;
					// qte_emb here is the cost row's Decimal value. The medication statement below
					// binds its own Int qte_emb from ProdutoMedicamento. Each command has its own
					// parameter collection, so the shared names do not clash.
					objCommand.Parameters.Add("@qte_emb", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.qte_emb;
					objCommand.Parameters.Add("@quantidade", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.quantidade;
					objCommand.Parameters.Add("@nf_entrada_id", System.Data.SqlDbType.Int).Value = model.ProdutoCusto.nf_entrada_id;
					objCommand.Parameters.Add("@custo_fornecedor1", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.custo_fornecedor1;
					objCommand.Parameters.Add("@desconto", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.desconto;
					objCommand.Parameters.Add("@custo_fornecedor2", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.custo_fornecedor2;
					objCommand.Parameters.Add("@icms_credito", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.icms_credito;
					objCommand.Parameters.Add("@pis_credito", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.pis_credito;
					objCommand.Parameters.Add("@cofins_credito", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.cofins_credito;
					objCommand.Parameters.Add("@valor_frete", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.valor_frete;
					objCommand.Parameters.Add("@valor_ipi", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.valor_ipi;
					objCommand.Parameters.Add("@valor_despesas", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.valor_despesas;
					objCommand.Parameters.Add("@valor_seguro", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.valor_seguro;
					objCommand.Parameters.Add("@valor_antecipacaoparcial", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.valor_antecipacaoparcial;
					objCommand.Parameters.Add("@valor_st", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.valor_st;
					objCommand.Parameters.Add("@valor_bonificacao", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.valor_bonificacao;
					objCommand.Parameters.Add("@custo_liquido", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.custo_liquido;
					objCommand.Parameters.Add("@despesa_operacional", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.despesa_operacional;
					objCommand.Parameters.Add("@simples_nacional", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.simples_nacional;
					objCommand.Parameters.Add("@icms_debito", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.icms_debito;
					objCommand.Parameters.Add("@ipi_debito", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.ipi_debito;
					objCommand.Parameters.Add("@iss_debito", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.iss_debito;
					objCommand.Parameters.Add("@pis_debito", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.pis_debito;
					objCommand.Parameters.Add("@cofins_debito", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.cofins_debito;
					objCommand.Parameters.Add("@ir_debito", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.ir_debito;
					objCommand.Parameters.Add("@cs_debito", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.cs_debito;
					objCommand.Parameters.Add("@comissao_debito", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.comissao_debito;
					objCommand.Parameters.Add("@custo_final", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.custo_final;
					objCommand.Parameters.Add("@margem_lucro1", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.margem_lucro1;
					objCommand.Parameters.Add("@margem_lucro2", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.margem_lucro2;
					objCommand.Parameters.Add("@markup", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.markup;
					objCommand.Parameters.Add("@preco_venda", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.preco_venda;
					objCommand.Parameters.Add("@preco_venda2", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.preco_venda2;
					objCommand.Parameters.Add("@preco_venda3", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.preco_venda3;
					objCommand.Parameters.Add("@preco_venda4", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.preco_venda4;
					objCommand.Parameters.Add("@preco_venda5", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.preco_venda5;
					objCommand.Parameters.Add("@preco_minimo", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.preco_minimo;
					objCommand.Parameters.Add("@preco_atacado", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.preco_atacado;
					objCommand.Parameters.Add("@mva", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.mva;
					objCommand.Parameters.Add("@reducao_base_calculo", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.reducao_base_calculo;
					objCommand.Parameters.Add("@preco_especial", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.preco_especial;
					objCommand.Parameters.Add("@Icms_Credito_Mva", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.Icms_Credito_Mva;
					objCommand.Parameters.Add("@Icms_Debito_Mva", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.Icms_Debito_Mva;
					objCommand.Parameters.Add("@Base_Calculo_St_Mva", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.Base_Calculo_St_Mva;
					objCommand.Parameters.Add("@Valor_St_Mva", System.Data.SqlDbType.Decimal).Value = model.ProdutoCusto.Valor_St_Mva;

					// @produto_id is added again because this is a new command with an empty
					// parameter collection. It carries the same model.produto_id that keyed the
					// produto row.
					objCommand.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
					// empresa_id is read from the cost child, not from the product, so the child
					// must carry the company of the row being edited.
					objCommand.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.ProdutoCusto.empresa_id;


					// Joining the same Tran as the produto update is what lets the caller roll
					// both updates back together.
					if (Tran != null)
						objCommand.Transaction = Tran;

					// A zero-row result passes without notice, for example when the product has no
					// cost row for that company, and execution continues with the medication
					// table.
					objCommand.ExecuteNonQuery();

				}
				// tabela FKS COM A PRODUTO_MEDICAMENTO 
				using (SqlCommand objCommand = _connection.CreateCommand())
				{

					objCommand.CommandType = System.Data.CommandType.Text;
					// The medication row is keyed only by produto_id, with no empresa_id, so one
					// row serves every company. This block runs unconditionally, so every product
					// update rewrites that row whether or not the product is a medication.
					objCommand.CommandText =
					" UPDATE produto_medicamento  " +
					" SET " +
					" registro_ms = @registro_ms," +
					" classe_terapeutica = @classe_terapeutica, " +
					" laboratorio_id= @laboratorio_id, " +
					" unidade_medida_id = @unidade_medida_id, " +
					" principio_ativo = @principio_ativo, " +
					" substancia_id = @substancia_id, " +
					" qte_emb = @qte_emb, " +
					" valor_comprimido = @valor_comprimido, " +
					" uso_medicamento =@uso_medicamento" +
					" , farmacia_popular = @farmacia_popular " +
					"	WHERE produto_id = @produto_id ";

					// All values come from model.ProdutoMedicamento, which must be non-null even
					// for products that are not medications. When no produto_medicamento row
					// exists, the update changes nothing.
					objCommand.Parameters.Add("@registro_ms", System.Data.SqlDbType.NVarChar).Value = model.ProdutoMedicamento.registro_ms;
					objCommand.Parameters.Add("@classe_terapeutica", System.Data.SqlDbType.NVarChar).Value = model.ProdutoMedicamento.classe_terapeutica;
					objCommand.Parameters.Add("@laboratorio_id", System.Data.SqlDbType.Int).Value = model.ProdutoMedicamento.laboratorio_id;
					// unidade_medida_id here is the medication's own unit from ProdutoMedicamento,
					// separate from the product unit bound in the first command.
					objCommand.Parameters.Add("@unidade_medida_id", System.Data.SqlDbType.Int).Value = model.ProdutoMedicamento.unidade_medida_id;
					objCommand.Parameters.Add("@principio_ativo", System.Data.SqlDbType.NVarChar).Value = model.ProdutoMedicamento.principio_ativo;
					objCommand.Parameters.Add("@substancia_id", System.Data.SqlDbType.Decimal).Value = model.ProdutoMedicamento.substancia_id;
					objCommand.Parameters.Add("@qte_emb", System.Data.SqlDbType.Int).Value = model.ProdutoMedicamento.qte_emb;
					objCommand.Parameters.Add("@valor_comprimido", System.Data.SqlDbType.Decimal).Value = model.ProdutoMedicamento.valor_comprimido;
					objCommand.Parameters.Add("@uso_medicamento", System.Data.SqlDbType.Int).Value = model.ProdutoMedicamento.uso_medicamento;
					objCommand.Parameters.Add("@farmacia_popular", System.Data.SqlDbType.NVarChar).Value = model.ProdutoMedicamento.farmacia_popular;
					objCommand.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
					// Last of the three commands to join Tran; all three must share it for the
					// whole update to succeed or fail as one.
					if (Tran != null)
						objCommand.Transaction = Tran;

					// Final statement. Returning normally means all three statements ran, not that
					// each one matched a row.
					objCommand.ExecuteNonQuery();

				}


			}
			catch (Exception x)
			{
				// The message is prefixed with the method name so the report shows where the
				// failure happened. Only x.Message is passed, not the inner exception or the
				// stack.
				MsgErroException.GeraMsgException("Metodo : ProdutoDAO.AtualizarRegistro\n Erro :" + x.Message);
				// Rethrowing after the report lets the caller roll back Tran. The object thrown is
				// the one caught, so callers that catch specific exception types still see its
				// type.
				throw x;
			}
		}

	}
}
