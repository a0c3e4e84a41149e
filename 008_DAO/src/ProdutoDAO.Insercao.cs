/*
 * Inserts a new product and its dependent rows through the shared _connection, in three stages
 * that must run in this order: one row in produto, then one produto_custo row for each company
 * returned by CarregaListaEmpresa, then one produto_medicamento row. The key of the new produto
 * row is resolved first and written back to model.produto_id, and the later stages read it from
 * there, so reordering them would link the child rows to a stale id. Two DB.ConexaoSql settings,
 * SetarConexao and DesativarAutoIncrementoPM, decide whether that key is generated by the database
 * or supplied by the caller. Each command joins the optional transaction, and a failure in any
 * stage is reported through MsgErroException and then thrown on to the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

using POJOS;

namespace DAO
{
    public partial class ProdutoDAO
    {
        /// <summary>
        /// Returns the instance it was given, with produto_id, ProdutoCusto.produto_id and
        /// ProdutoMedicamento.produto_id set to the new key. ProdutoMedicamento must be non-null,
        /// and so must ProdutoCusto whenever at least one company is listed, because their fields
        /// are read without checks; a null there raises NullReferenceException, which goes through
        /// the catch below. With a null Tran the commands carry no transaction, so a failure in a
        /// later stage does not undo rows already written by earlier ones; passing a transaction of
        /// _connection lets the caller roll back all of them together.
        /// </summary>
        public Produto InserirRegistro(Produto model, SqlTransaction Tran)
        {
            // Turning IDENTITY_INSERT on for produto lets the INSERT give produto_id an explicit
            // value instead of letting the identity column generate one. The OFF text is appended
            // after the insert so the setting does not stay on for the session, since SQL Server
            // allows it on for only one table at a time.
            string _identity = "SET IDENTITY_INSERT[dbo].[produto] ON ";
            string _identityOFF = "SET IDENTITY_INSERT[dbo].[produto] OFF ";
            // Both fragments stay empty unless the caller's key must be written. In that case the
            // column list gains produto_id and the VALUES list gains @id at the same first
            // position, so the two lists stay aligned.
            string _oidentity = "";
            string _oidentity1 = "";

            // The try covers all three stages, so an error in any of them reaches the same catch.
            try
            {

                // Each stage takes its own SqlCommand from the shared _connection, which must
                // already be open for ExecuteNonQuery to run. The using block disposes only the
                // command and leaves the connection open for the next stage.
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // This test must stay in step with the later one that adds @id as an input.
                    // Whenever produto_id is in the column list, @id carries model.produto_id;
                    // otherwise @id is an output filled by SCOPE_IDENTITY(). Example: SetarConexao
                    // "2" with auto-increment on gives "( produto_id , categoria_id, ..." and "(
                    // @id , @categoria_id, ...".
                    if (DB.ConexaoSql.DesativarAutoIncrementoPM || DB.ConexaoSql.SetarConexao == "2")
                    {
                        _oidentity = "produto_id , ";
                        _oidentity1 = "@id , ";
                    }

                    string sql = "";

                    // The column list and the VALUES list are matched by position, so a column
                    // added to one must be added at the same place in the other. A parameter of
                    // the same name must also be added below, because a placeholder with no
                    // parameter makes the execution fail.
                    sql =
                        " INSERT INTO produto " +
                        " (" + _oidentity + " categoria_id, " +
                        "  grupo_tributacao_id,  " +
                        "  ncm,  " +
                        "  nome_produto,  " +
                        "  ean_principal,  " +
                        "  cod_genero_sped,  " +
                        "  cod_tipo_produto_sped,  " +
                        "  trunca_arredonda,  " +
                        "  IPPT,  " +
                        "  referencia,  " +
                        "  unidade_medida_id,  " +
                        "  fornecedor_id,  " +
                        "  fabricante_id,  " +
                        "  caminhoFoto,  " +
                        "  foto,  " +
                        "  produto_localizacao_id,  " +
                        "  validade_balanca,  " +
                        "  peso,  " +
                        "  observacao,  " +
                        "  estoque_minimo,  " +
                        "  estoque_ideal , " +
                        " inativo , " +
                        " produto_uso , " +
                        "  produto_balanca , " +
                        "  produto_acabado , " +
                        "  produto_kit , " +
                        "  produto_anvisa , " +
                        "  permitir_alteracao_pv_pdv, " +
                        "  permitir_alteracao_descricao_pdv , " +
                        "  nao_listar_tabela_preco , " +
                        " custo_medio , " +
                        "    pauta_fiscal , " +
                        " secao_id , " +
                        " grupo_id, " +
                        " subgrupo_id , " +
                        " ncm_excecao , " +
                        " unidade_medida_ult_compra_id, " +
                        " carga_produto , " +
                        " aliquota_FCP , " +
                        " desconto_maximo_venda, " +
                        " tipo_ipi_id , " +
                        "enquadramento_ipi , " +
                        " brinde , " +
                        " desconto_por_quantidade , " +
                        " quantidade_desconto , " +
                        " cest , " +
                        " codigo_anp , " +
                        " estoque_grade, " +
                        " ler_peso,  " +
                        " metro_cubico,  " +
                        " altura,  " +
                        " largura,  " +
                        " comprimento , " +
                        " familia_preco_id, " +
                        " data_validade, " +
                        " tipo_desconto_por_quantidade, " +
                        " cfop_entrada, " +
                        " cst_entrada, " +
                        " quantidade_limite_desconto_por_quantidade, " +
                        " produto_notavel, " +
                        " departamento_id, " +
                        " cbenef, " +
                        " cod_ajuste_cbenef, " +
                        " aliquota_icms_desoneracao, " +
                        " baixar_materia_prima_venda, " +
                        " produto_kit_insumos, " +
                        " gtin_valido, " +
                        " tamanho, " +
                        " margem_padrao, " +
                        " replicar_preco_custo_para_kit, " +
                        " motivo_desoneracao, " +
                        " mensagem_aviso_venda, " +
                        " usuario_cadastro_id " +
                        " )  " +

                        " VALUES " +
                        " (" + _oidentity1 + " @categoria_id,  " +
                        "@grupo_tributacao_id,  " +
                        "@ncm,  " +
                        "@nome_produto,  " +
                        "@ean_principal,  " +
                        "@cod_genero_sped,  " +
                        "@cod_tipo_produto_sped,  " +
                        "@trunca_arredonda,  " +
                        "@IPPT,  " +
                        "@referencia,  " +
                        "@unidade_medida_id,  " +
                        "@fornecedor_id,  " +
                        "@fabricante_id,  " +
                        "@caminhoFoto,  " +
                        "@foto,  " +
                        "@produto_localizacao_id,  " +
                        "@validade_balanca,  " +
                        "@peso,  " +
                        "@observacao,  " +
                        "@estoque_minimo,  " +
                        "@estoque_ideal , " +
                        "@inativo , " +
                        "@produto_uso , " +
                        " @produto_balanca , " +
                        " @produto_acabado , " +
                        " @produto_kit , " +
                        " @produto_anvisa , " +
                        " @permitir_alteracao_pv_pdv, " +
                        " @permitir_alteracao_descricao_pdv , " +
                        " @nao_listar_tabela_preco , " +
                        "@custo_medio , " +
                        "   @pauta_fiscal , " +
                        "  @secao_id , " +
                        "  @grupo_id , " +
                        " @subgrupo_id , " +
                        " @ncm_excecao , " +
                        " @unidade_medida_ult_compra_id, " +
                        " @carga_produto , " +
                        "@aliquota_FCP , " +
                        "@desconto_maximo_venda, " +
                        "@tipo_ipi_id , " +
                        "@enquadramento_ipi , " +
                        "@brinde , " +
                        " @desconto_por_quantidade , " +
                        " @quantidade_desconto , " +
                        " @cest , " +
                        " @codigo_anp , " +
                        " @estoque_grade , " +
                        " @ler_peso,  " +
                        "@metro_cubico,  " +
                        "@altura,  " +
                        "@largura,  " +
                        "@comprimento,  " +
                        "@familia_preco_id, " +
                        "@data_validade, " +
                        "@tipo_desconto_por_quantidade, " +
                        "@cfop_entrada, " +
                        "@cst_entrada, " +
                        "@quantidade_limite_desconto_por_quantidade, " +
                        "@produto_notavel, " +
                        "@departamento_id, " +
                        "@cbenef, " +
                        "@cod_ajuste_cbenef, " +
                        "@aliquota_icms_desoneracao, " +
                        "@baixar_materia_prima_venda, " +
                        "@produto_kit_insumos, " +
                        "@gtin_valido, " +
                        "@tamanho, " +
                        "@margem_padrao, " +
                        "@replicar_preco_custo_para_kit, " +
                        "@motivo_desoneracao, " +
                        "@mensagem_aviso_venda, " +
                        "@usuario_cadastro_id " +
                        "  " +
                        "  )   ";

                    // The text is chosen by two settings. With auto-increment disabled,
                    // IDENTITY_INSERT wraps the insert so an explicit produto_id can be written,
                    // whatever SetarConexao is. Under SetarConexao "1" with auto-increment on,
                    // SCOPE_IDENTITY() reads back the new key through the output @id, as it also
                    // does under any other SetarConexao except "2", which sends the plain insert
                    // with the caller's key.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            command.CommandText = _identity + sql + _identityOFF;
                        }
                        else
                        {
                            // SCOPE_IDENTITY() returns the last identity value made in this scope,
                            // so an insert done by a trigger on another table does not change what
                            // @id receives.
                            command.CommandText = sql + " SET @id = SCOPE_IDENTITY()";
                        }
                    }
                    else
                    {
                        // Outside SetarConexao "1", disabled auto-increment still takes precedence
                        // over SetarConexao "2". Both send produto_id explicitly, but only this
                        // branch wraps the insert in IDENTITY_INSERT.
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            command.CommandText = _identity + sql + _identityOFF;
                        }
                        else if (DB.ConexaoSql.SetarConexao == "2")
                        {
                            // Under "2" the produto_id column is already in the list but
                            // IDENTITY_INSERT is never set, so SQL Server accepts the explicit
                            // value only where produto_id is not an identity column.
                            command.CommandText = sql;
                        }
                        else
                        {
                            command.CommandText = sql + " SET @id = SCOPE_IDENTITY()";
                        }
                    }

                    // SqlClient binds these parameters by name, not by position, so the order of
                    // the Add calls need not follow the column order. Only the names must match
                    // the placeholders in the text.
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    command.Parameters.Add("@mensagem_aviso_venda", SqlDbType.NVarChar).Value = model.mensagem_aviso_venda;
                    command.Parameters.Add("@tamanho", SqlDbType.NVarChar).Value = model.tamanho;
                    command.Parameters.Add("@replicar_preco_custo_para_kit", SqlDbType.NVarChar).Value = model.replicar_preco_custo_para_kit;
                    command.Parameters.Add("@gtin_valido", SqlDbType.NVarChar).Value = model.gtin_valido;
                    command.Parameters.Add("@produto_kit_insumos", SqlDbType.NVarChar).Value = model.produto_kit_insumos;
                    command.Parameters.Add("@baixar_materia_prima_venda", SqlDbType.NVarChar).Value = model.baixar_materia_prima_venda;
                    command.Parameters.Add("@motivo_desoneracao", SqlDbType.NVarChar).Value = model.motivo_desoneracao;
                    command.Parameters.Add("@aliquota_icms_desoneracao", SqlDbType.Decimal).Value = model.aliquota_icms_desoneracao;
                    command.Parameters.Add("@cod_ajuste_cbenef", SqlDbType.NVarChar).Value = model.cod_ajuste_cbenef;
                    command.Parameters.Add("@cbenef", SqlDbType.NVarChar).Value = model.cbenef;
                    command.Parameters.Add("@departamento_id ", SqlDbType.Int).Value = model.departamento_id;
                    command.Parameters.Add("@produto_notavel", SqlDbType.NVarChar).Value = model.produto_notavel;
                    command.Parameters.Add("@cfop_entrada", SqlDbType.NVarChar).Value = model.cfop_entrada;
                    command.Parameters.Add("@cst_entrada", SqlDbType.NVarChar).Value = model.cst_entrada;
                    command.Parameters.Add("@tipo_desconto_por_quantidade", SqlDbType.NVarChar).Value = model.tipo_desconto_por_quantidade;
                    command.Parameters.Add("@quantidade_limite_desconto_por_quantidade", SqlDbType.Decimal).Value = model.quantidade_limite_desconto_por_quantidade;
                    command.Parameters.Add("@familia_preco_id", SqlDbType.Int).Value = model.familia_preco_id;
                    command.Parameters.Add("@metro_cubico", SqlDbType.Decimal).Value = model.metro_cubico;
                    command.Parameters.Add("@altura", SqlDbType.Decimal).Value = model.altura;
                    command.Parameters.Add("@largura", SqlDbType.Decimal).Value = model.largura;
                    command.Parameters.Add("@comprimento", SqlDbType.Decimal).Value = model.comprimento;
                    command.Parameters.Add("@estoque_grade", SqlDbType.NVarChar).Value = model.estoque_grade;
                    command.Parameters.Add("@codigo_anp", SqlDbType.NVarChar).Value = model.codigo_anp;
                    // carga_produto is written as "S" for every new product, whatever the model
                    // holds.
                    command.Parameters.Add("@carga_produto", SqlDbType.NVarChar).Value = "S";
                    command.Parameters.Add("@brinde", SqlDbType.NVarChar).Value = model.brinde;
                    command.Parameters.Add("@enquadramento_ipi", SqlDbType.Int).Value = model.enquadramento_ipi;
                    command.Parameters.Add("@tipo_ipi_id", SqlDbType.Int).Value = model.tipo_ipi_id;
                    command.Parameters.Add("@quantidade_desconto", SqlDbType.Decimal).Value = model.quantidade_desconto;
                    command.Parameters.Add("@desconto_por_quantidade", SqlDbType.Decimal).Value = model.desconto_por_quantidade;
                    command.Parameters.Add("@desconto_maximo_venda", SqlDbType.Decimal).Value = model.desconto_maximo_venda;
                    command.Parameters.Add("@aliquota_FCP", SqlDbType.Decimal).Value = model.aliquota_FCP;
                    command.Parameters.Add("@categoria_id", SqlDbType.Int).Value = model.categoria_id;
                    command.Parameters.Add("@grupo_tributacao_id", SqlDbType.Int).Value = model.grupo_tributacao_id;
                    command.Parameters.Add("@ncm", SqlDbType.NVarChar).Value = model.ncm;
                    command.Parameters.Add("@nome_produto", SqlDbType.NVarChar).Value = model.nome_produto;
                    command.Parameters.Add("@ean_principal", SqlDbType.NVarChar).Value = model.ean_principal;
                    command.Parameters.Add("@IPPT", SqlDbType.NVarChar).Value = model.IPPT;
                    command.Parameters.Add("@cod_tipo_produto_sped", SqlDbType.NVarChar).Value = model.cod_tipo_produto_sped;
                    command.Parameters.Add("@trunca_arredonda", SqlDbType.NVarChar).Value = model.trunca_arredonda;
                    command.Parameters.Add("@cod_genero_sped", SqlDbType.NVarChar).Value = model.cod_genero_sped;
                    command.Parameters.Add("@referencia", SqlDbType.NVarChar).Value = model.referencia;
                    command.Parameters.Add("@unidade_medida_id", SqlDbType.Int).Value = model.unidade_medida_id;
                    command.Parameters.Add("@fornecedor_id", SqlDbType.Int).Value = model.fornecedor_id;
                    command.Parameters.Add("@fabricante_id", SqlDbType.Int).Value = model.fabricante_id;
                    command.Parameters.Add("@inativo", SqlDbType.NVarChar).Value = model.inativo;
                    command.Parameters.Add("@produto_uso", SqlDbType.NVarChar).Value = model.produto_uso;
                    command.Parameters.Add("@produto_balanca", SqlDbType.NVarChar).Value = model.produto_balanca;
                    command.Parameters.Add("@produto_acabado", SqlDbType.NVarChar).Value = model.produto_acabado;
                    command.Parameters.Add("@produto_kit", SqlDbType.NVarChar).Value = model.produto_kit;
                    command.Parameters.Add("@produto_anvisa", SqlDbType.NVarChar).Value = model.produto_anvisa;
                    command.Parameters.Add("@permitir_alteracao_pv_pdv", SqlDbType.NVarChar).Value = model.permitir_alteracao_pv_pdv;
                    command.Parameters.Add("@permitir_alteracao_descricao_pdv", SqlDbType.NVarChar).Value = model.permitir_alteracao_descricao_pdv;
                    command.Parameters.Add("@nao_listar_tabela_preco", SqlDbType.NVarChar).Value = model.nao_listar_tabela_preco;
                    command.Parameters.Add("@custo_medio", SqlDbType.Decimal).Value = model.custo_medio;
                    command.Parameters.Add("@pauta_fiscal", SqlDbType.Decimal).Value = model.pauta_fiscal;
                    command.Parameters.Add("@ler_peso", SqlDbType.NVarChar).Value = model.ler_peso;
                    // caminhoFoto is always stored as NULL, and the model's value is not read.
                    command.Parameters.Add("@caminhoFoto", SqlDbType.NVarChar).Value = DBNull.Value;

                    // A parameter whose Value is null counts as not supplied and the command
                    // fails. A missing photo is therefore sent as DBNull.Value, which writes SQL
                    // NULL.
                    if (model.foto != null)
                    {
                        command.Parameters.Add("@foto", SqlDbType.Image).Value = model.foto;
                    }
                    else
                    {
                        command.Parameters.Add("@foto", SqlDbType.Image).Value = DBNull.Value;
                    }

                    command.Parameters.Add("@produto_localizacao_id", SqlDbType.Int).Value = model.produto_localizacao_id;
                    command.Parameters.Add("@validade_balanca", SqlDbType.Int).Value = model.validade_balanca;
                    command.Parameters.Add("@peso", SqlDbType.Decimal).Value = model.peso;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@estoque_minimo", SqlDbType.Decimal).Value = model.estoque_minimo;
                    command.Parameters.Add("@estoque_ideal", SqlDbType.Decimal).Value = model.estoque_ideal;
                    command.Parameters.Add("@secao_id", SqlDbType.Int).Value = model.secao_id;
                    command.Parameters.Add("@grupo_id", SqlDbType.Int).Value = model.grupo_id;
                    command.Parameters.Add("@subgrupo_id", SqlDbType.Int).Value = model.subgrupo_id;
                    command.Parameters.Add("@ncm_excecao", SqlDbType.NVarChar).Value = model.ncm_excecao;
                    command.Parameters.Add("@unidade_medida_ult_compra_id", SqlDbType.Int).Value = model.unidade_medida_ult_compra_id;
                    command.Parameters.Add("@margem_padrao", SqlDbType.Decimal).Value = model.margem_padrao;
                    command.Parameters.Add("@cest", SqlDbType.NVarChar).Value = model.cest;
                    // This follows the same rule as the photo: when the model has no date,
                    // DBNull.Value writes NULL into data_validade.
                    if (model.data_validade != null)
                    {
                        command.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = model.data_validade;

                    }
                    else
                    {
                        command.Parameters.Add("@data_validade", SqlDbType.DateTime).Value = DBNull.Value;

                    }

                    // @id is always added so that the read after execution has a value to convert.
                    // In the SCOPE_IDENTITY paths it is an output parameter that starts at 0 and is
                    // filled by the batch. In every other path it is an input carrying
                    // model.produto_id, so the value read back is the caller's own id.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            command.Parameters.Add("@id", SqlDbType.NVarChar).Value = model.produto_id;
                        }
                        else
                        {
                            command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                        }
                    }
                    else if (DB.ConexaoSql.DesativarAutoIncrementoPM || DB.ConexaoSql.SetarConexao == "2")
                    {
                        // Outside SetarConexao "1", the caller's key is sent whenever produto_id
                        // is in the column list, that is with auto-increment disabled or under
                        // "2". This matches the test that built the column list.
                        command.Parameters.Add("@id", SqlDbType.NVarChar).Value = model.produto_id;
                    }
                    else
                    {
                        // AddWithValue with 0 makes @id an Int parameter. The numeric value from
                        // SCOPE_IDENTITY() is converted to int when the batch assigns it.
                        command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    }

                    // The transaction must be one opened on _connection, because SqlClient refuses
                    // to run a command whose transaction belongs to another connection.
                    if (Tran != null)
                    {
                        //Executa toda a váriavel SQLCommand dentro da Tran.
                        command.Transaction = Tran;
                    }

                    // ExecuteNonQuery runs the whole batch, including any IDENTITY_INSERT
                    // switches. In the SCOPE_IDENTITY paths the output @id holds the new key only
                    // after this call returns.
                    command.ExecuteNonQuery();
                    // Example: with auto-increment on and SetarConexao "1", @id starts at 0, and
                    // if the database assigns 57 then model.produto_id becomes 57. With
                    // SetarConexao "2", a caller's 1234 is written to produto_id and read back
                    // unchanged as 1234. The two later stages depend on this assignment.
                    model.produto_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }

                // One produto_custo row is written per company. All rows take the same cost, price
                // and tax values from model.ProdutoCusto and differ only in empresa_id. With an
                // empty company list no cost row is written and ProdutoCusto is never read.
                foreach (Empresa empresa in CarregaListaEmpresa())
                {
                    // A new command per company starts with an empty parameter collection, so the
                    // same parameter names are added again for each row.
                    using (SqlCommand command = _connection.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;
                        // The same positional matching as in the produto insert applies here.
                        // Columns and VALUES placeholders must stay aligned, and each placeholder
                        // needs a parameter of the same name.
                        command.CommandText = " INSERT INTO produto_custo " +
                                " (produto_id , " +
                                "  empresa_id, " +
                                "  data_compra, " +
                                "  qte_emb, " +
                                "  quantidade, " +
                                "  nf_entrada_id, " +
                                "  custo_fornecedor1, " +
                                "  desconto, " +
                                "  custo_fornecedor2, " +
                                "  icms_credito, " +
                                "  pis_credito, " +
                                "  cofins_credito, " +
                                "  valor_frete, " +
                                "  valor_ipi, " +
                                "  valor_despesas, " +
                                "  valor_seguro, " +
                                "  valor_antecipacaoparcial, " +
                                "  valor_st, " +
                                "  valor_bonificacao, " +
                                "  custo_liquido, " +
                                "  despesa_operacional, " +
                                "  simples_nacional, " +
                                "  icms_debito, " +
                                "  ipi_debito, " +
                                "  iss_debito, " +
                                "  pis_debito, " +
                                "  cofins_debito, " +
                                "  ir_debito, " +
                                "  cs_debito, " +
                                "  comissao_debito, " +
                                "  custo_final, " +
                                "  margem_lucro1, " +
                                "  margem_lucro2, " +
                                "  markup, " +
                                "  preco_venda, " +
                                "  preco_venda2, " +
                                "  preco_venda3, " +
                                "  preco_venda4, " +
                                "  preco_venda5, " +
                                "  preco_minimo, " +
                                "  preco_atacado, " +
                                "  mva, " +
                                "  reducao_base_calculo , " +
                                "  preco_especial , " +
                                "  Icms_Credito_Mva, " +
                                "  Icms_Debito_Mva, " +
                                "  Base_Calculo_St_Mva , " +
                                "   despesa_financeira , " +
                                "   tipo_piscofins_id, " +
                                "  aliquota_ecf_id, " +
                                "  cod_natureza_receita, " +
                                "  cst_pis_cofins_entrada, " +
                                "  cst_pis_cofins_saida, " +
                                "  valor_fcp_st, " +
                                "  mva_saida, " +
                                "  beneficio_id_padrao, " +
                                "  regime_especial_id_padrao, " +
                                "  cclasstrib_codigo, " +
                                "  cst_codigo, " +
                                "  aliquota_padrao_ibs, " +
                                "  aliquota_padrao_cbs, " +
                                "  credito_padrao_ibs, " +
                                "  credito_padrao_cbs, " +
                                "  is_flag_aplicavel, " +
                                "  is_tipo, " +
                                "  indicador_essencialidade, " +
                                "  flag_cesta_basica, " +
                                "  obs_fiscal, " +
                                "  is_aliquota_padrao, " +
                                "  ibs_reducao_aliquota, " +
                                "  cbs_reducao_aliquota, " +
                                "  Valor_St_Mva " +
                                " )  VALUES (@produto_id , " +
                                " @empresa_id, " +
                                " @data_compra , " +
                                " @qte_emb , " +
                                " @quantidade , " +
                                " @nf_entrada_id , " +
                                " @custo_fornecedor1 , " +
                                " @desconto , " +
                                " @custo_fornecedor2 , " +
                                " @icms_credito , " +
                                " @pis_credito , " +
                                " @cofins_credito , " +
                                " @valor_frete , " +
                                " @valor_ipi , " +
                                " @valor_despesas , " +
                                " @valor_seguro , " +
                                " @valor_antecipacaoparcial , " +
                                " @valor_st , " +
                                " @valor_bonificacao , " +
                                " @custo_liquido , " +
                                " @despesa_operacional , " +
                                " @simples_nacional , " +
                                " @icms_debito , " +
                                " @ipi_debito , " +
                                " @iss_debito , " +
                                " @pis_debito , " +
                                " @cofins_debito , " +
                                " @ir_debito , " +
                                " @cs_debito , " +
                                " @comissao_debito , " +
                                " @custo_final , " +
                                " @margem_lucro1 , " +
                                " @margem_lucro2 , " +
                                " @markup , " +
                                " @preco_venda , " +
                                " @preco_venda2 , " +
                                " @preco_venda3 , " +
                                " @preco_venda4 , " +
                                " @preco_venda5 , " +
                                " @preco_minimo , " +
                                " @preco_atacado , " +
                                " @mva , " +
                                " @reducao_base_calculo , " +
                                " @preco_especial , " +
                                " @Icms_Credito_Mva, " +
                                " @Icms_Debito_Mva, " +
                                " @Base_Calculo_St_Mva , " +
                                "  @despesa_financeira ," +
                                " @tipo_piscofins_id, " +
                                " @aliquota_ecf_id, " +
                                " @cod_natureza_receita, " +
                                " @cst_pis_cofins_entrada, " +
                                " @cst_pis_cofins_saida, " +
                                " @valor_fcp_st, " +
                                " @mva_saida,@beneficio_id_padrao,@regime_especial_id_padrao, " +
                                " @cclasstrib_codigo, " +
                                " @cst_codigo, " +
                                " @aliquota_padrao_ibs, " +
                                " @aliquota_padrao_cbs, " +
                                " @credito_padrao_ibs, " +
                                " @credito_padrao_cbs, " +
                                " @is_flag_aplicavel, " +
                                " @is_tipo, " +
                                " @indicador_essencialidade, " +
                                " @flag_cesta_basica, " +
                                " @obs_fiscal, " +
                                " @is_aliquota_padrao, " +
                                " @ibs_reducao_aliquota, " +
                                " @cbs_reducao_aliquota, " +
                                " @Valor_St_Mva ) ";

                        command.Parameters.Add("@is_tipo", SqlDbType.Bit).Value = model.ProdutoCusto.is_tipo;
                        command.Parameters.Add("@ibs_reducao_aliquota", SqlDbType.Decimal).Value = model.ProdutoCusto.ibs_reducao_aliquota;
                        command.Parameters.Add("@cbs_reducao_aliquota", SqlDbType.Decimal).Value = model.ProdutoCusto.cbs_reducao_aliquota; command.Parameters.Add("@beneficio_id_padrao", SqlDbType.Int).Value = model.ProdutoCusto.beneficio_id_padrao;
                        command.Parameters.Add("@regime_especial_id_padrao", SqlDbType.Int).Value = model.ProdutoCusto.regime_especial_id_padrao;
                        command.Parameters.Add("@cclasstrib_codigo", SqlDbType.NVarChar).Value = model.ProdutoCusto.cclasstrib_codigo;
                        command.Parameters.Add("@cst_codigo", SqlDbType.NVarChar).Value = model.ProdutoCusto.cst_codigo;
                        command.Parameters.Add("@aliquota_padrao_ibs", SqlDbType.Decimal).Value = model.ProdutoCusto.aliquota_padrao_ibs;
                        command.Parameters.Add("@aliquota_padrao_cbs", SqlDbType.Decimal).Value = model.ProdutoCusto.aliquota_padrao_cbs;
                        command.Parameters.Add("@credito_padrao_ibs", SqlDbType.Decimal).Value = model.ProdutoCusto.credito_padrao_ibs;
                        command.Parameters.Add("@credito_padrao_cbs", SqlDbType.Decimal).Value = model.ProdutoCusto.credito_padrao_cbs;
                        command.Parameters.Add("@is_flag_aplicavel", SqlDbType.Bit).Value = model.ProdutoCusto.is_flag_aplicavel;
                        command.Parameters.Add("@indicador_essencialidade", SqlDbType.Int).Value = model.ProdutoCusto.indicador_essencialidade;
                        command.Parameters.Add("@flag_cesta_basica", SqlDbType.Bit).Value = model.ProdutoCusto.flag_cesta_basica;
                        command.Parameters.Add("@obs_fiscal", SqlDbType.NVarChar).Value = model.ProdutoCusto.obs_fiscal;
                        command.Parameters.Add("@is_aliquota_padrao", SqlDbType.Decimal).Value = model.ProdutoCusto.is_aliquota_padrao;
                        // Copying the new key into the child model keeps ProdutoCusto consistent
                        // with the rows written. The copy runs on every iteration with the same
                        // value.
                        model.ProdutoCusto.produto_id = model.produto_id;
                        command.Parameters.Add("@mva_saida", SqlDbType.Decimal).Value = model.ProdutoCusto.mva_saida;
                        command.Parameters.Add("@valor_fcp_st", SqlDbType.Decimal).Value = model.ProdutoCusto.valor_fcp_st;
                        // produto_id comes from the key resolved by the first INSERT and
                        // empresa_id from the current loop item; together they tie each cost row
                        // to one product and one company.
                        command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                        command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresa.empresa_id;
                        command.Parameters.Add("@cod_natureza_receita", SqlDbType.NVarChar).Value = model.ProdutoCusto.cod_natureza_receita;
                        // data_compra is taken from the model only under SetarConexao "1", and
                        // there only when it is set. Under any other setting the cost row is
                        // created with a NULL purchase date, whatever the model holds.
                        if (DB.ConexaoSql.SetarConexao == "1")
                        {
                            if (model.ProdutoCusto.data_compra != null)
                            {
                                command.Parameters.Add("@data_compra", SqlDbType.DateTime).Value = model.ProdutoCusto.data_compra;
                            }
                            else
                            {
                                command.Parameters.Add("@data_compra", SqlDbType.DateTime).Value = DBNull.Value;

                            }
                        }
                        else
                        {
                            command.Parameters.Add("@data_compra", SqlDbType.DateTime).Value = DBNull.Value;
                        }
                        command.Parameters.Add("@cst_pis_cofins_entrada", SqlDbType.NVarChar).Value = model.ProdutoCusto.cst_pis_cofins_entrada;
                        command.Parameters.Add("@cst_pis_cofins_saida", SqlDbType.NVarChar).Value = model.ProdutoCusto.cst_pis_cofins_saida;
                        command.Parameters.Add("@aliquota_ecf_id", SqlDbType.Int).Value = model.ProdutoCusto.aliquota_ecf_id;
                        command.Parameters.Add("@tipo_piscofins_id", SqlDbType.Int).Value = model.ProdutoCusto.tipo_piscofins_id;
                        command.Parameters.Add("@qte_emb", SqlDbType.Decimal).Value = model.ProdutoCusto.qte_emb;
                        command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.ProdutoCusto.quantidade;
                        command.Parameters.Add("@nf_entrada_id", SqlDbType.Decimal).Value = model.ProdutoCusto.nf_entrada_id;
                        command.Parameters.Add("@custo_fornecedor1", SqlDbType.Decimal).Value = model.ProdutoCusto.custo_fornecedor1;
                        command.Parameters.Add("@desconto", SqlDbType.Decimal).Value = model.ProdutoCusto.desconto;
                        command.Parameters.Add("@custo_fornecedor2", SqlDbType.Decimal).Value = model.ProdutoCusto.custo_fornecedor2;
                        command.Parameters.Add("@icms_credito", SqlDbType.Decimal).Value = model.ProdutoCusto.icms_credito;
                        command.Parameters.Add("@pis_credito", SqlDbType.Decimal).Value = model.ProdutoCusto.pis_credito;
                        command.Parameters.Add("@cofins_credito", SqlDbType.Decimal).Value = model.ProdutoCusto.cofins_credito;
                        command.Parameters.Add("@valor_frete", SqlDbType.Decimal).Value = model.ProdutoCusto.valor_frete;
                        command.Parameters.Add("@valor_ipi", SqlDbType.Decimal).Value = model.ProdutoCusto.valor_ipi;
                        command.Parameters.Add("@valor_despesas", SqlDbType.Decimal).Value = model.ProdutoCusto.valor_despesas;
                        command.Parameters.Add("@valor_seguro", SqlDbType.Decimal).Value = model.ProdutoCusto.valor_seguro;
                        command.Parameters.Add("@valor_antecipacaoparcial", SqlDbType.Decimal).Value = model.ProdutoCusto.valor_antecipacaoparcial;
                        command.Parameters.Add("@valor_st", SqlDbType.Decimal).Value = model.ProdutoCusto.valor_st;
                        command.Parameters.Add("@valor_bonificacao", SqlDbType.Decimal).Value = model.ProdutoCusto.valor_bonificacao;
                        command.Parameters.Add("@custo_liquido", SqlDbType.Decimal).Value = model.ProdutoCusto.custo_liquido;
                        command.Parameters.Add("@despesa_operacional", SqlDbType.Decimal).Value = model.ProdutoCusto.despesa_operacional;
                        command.Parameters.Add("@simples_nacional", SqlDbType.Decimal).Value = model.ProdutoCusto.simples_nacional;
                        command.Parameters.Add("@icms_debito", SqlDbType.Decimal).Value = model.ProdutoCusto.icms_debito;
                        command.Parameters.Add("@ipi_debito", SqlDbType.Decimal).Value = model.ProdutoCusto.ipi_debito;
                        command.Parameters.Add("@iss_debito", SqlDbType.Decimal).Value = model.ProdutoCusto.iss_debito;
                        command.Parameters.Add("@pis_debito", SqlDbType.Decimal).Value = model.ProdutoCusto.pis_debito;
                        command.Parameters.Add("@cofins_debito", SqlDbType.Decimal).Value = model.ProdutoCusto.cofins_debito;
                        command.Parameters.Add("@ir_debito", SqlDbType.Decimal).Value = model.ProdutoCusto.ir_debito;
                        command.Parameters.Add("@cs_debito", SqlDbType.Decimal).Value = model.ProdutoCusto.cs_debito;
                        command.Parameters.Add("@comissao_debito", SqlDbType.Decimal).Value = model.ProdutoCusto.comissao_debito;
                        command.Parameters.Add("@custo_final", SqlDbType.Decimal).Value = model.ProdutoCusto.custo_final;
                        command.Parameters.Add("@margem_lucro1", SqlDbType.Decimal).Value = model.ProdutoCusto.margem_lucro1;
                        command.Parameters.Add("@margem_lucro2", SqlDbType.Decimal).Value = model.ProdutoCusto.margem_lucro2;
                        command.Parameters.Add("@markup", SqlDbType.Decimal).Value = model.ProdutoCusto.markup;
                        command.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = model.ProdutoCusto.preco_venda;
                        command.Parameters.Add("@preco_venda2", SqlDbType.Decimal).Value = model.ProdutoCusto.preco_venda2;
                        command.Parameters.Add("@preco_venda3", SqlDbType.Decimal).Value = model.ProdutoCusto.preco_venda3;
                        command.Parameters.Add("@preco_venda4", SqlDbType.Decimal).Value = model.ProdutoCusto.preco_venda4;
                        command.Parameters.Add("@preco_venda5", SqlDbType.Decimal).Value = model.ProdutoCusto.preco_venda5;
                        command.Parameters.Add("@preco_minimo", SqlDbType.Decimal).Value = model.ProdutoCusto.preco_minimo;
                        command.Parameters.Add("@preco_atacado", SqlDbType.Decimal).Value = model.ProdutoCusto.preco_atacado;
                        command.Parameters.Add("@mva", SqlDbType.Decimal).Value = model.ProdutoCusto.mva;
                        command.Parameters.Add("@reducao_base_calculo", SqlDbType.Decimal).Value = model.ProdutoCusto.reducao_base_calculo;
                        command.Parameters.Add("@preco_especial", SqlDbType.Decimal).Value = model.ProdutoCusto.preco_especial;
                        command.Parameters.Add("@Icms_Credito_Mva", SqlDbType.Decimal).Value = model.ProdutoCusto.Icms_Credito_Mva;
                        command.Parameters.Add("@Icms_Debito_Mva", SqlDbType.Decimal).Value = model.ProdutoCusto.Icms_Debito_Mva;
                        command.Parameters.Add("@Base_Calculo_St_Mva", SqlDbType.Decimal).Value = model.ProdutoCusto.Base_Calculo_St_Mva;
                        command.Parameters.Add("@despesa_financeira", SqlDbType.Decimal).Value = model.ProdutoCusto.despesa_financeira;
                        command.Parameters.Add("@Valor_St_Mva", SqlDbType.Decimal).Value = model.ProdutoCusto.Valor_St_Mva;

                        if (Tran != null)
                        {
                            //Executa toda a váriavel SQLCommand dentro da Tran.
                            command.Transaction = Tran;
                        }

                        // A failure for any company stops the loop and jumps to the catch. Rows
                        // already written for earlier companies and the produto row stay in place
                        // unless the caller rolls back Tran.
                        command.ExecuteNonQuery();
                    }
                }



                // A produto_medicamento row is written once for every new product, whether or not
                // it is a medicine. This is why ProdutoMedicamento must always be set on the model
                // before the call.
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " INSERT INTO produto_medicamento " +
                        " (produto_id, " +
                        "  registro_ms, " +
                        "  classe_terapeutica, " +
                        "  laboratorio_id, " +
                        "  unidade_medida_id, " +
                        "  principio_ativo, " +
                        "  substancia_id, " +
                        "  qte_emb, " +
                        "  valor_comprimido, " +
                        "  uso_medicamento , " +
                        " farmacia_popular ) " +
                        "VALUES " +
                        " (@produto_id, " +
                        "  @registro_ms, " +
                        "  @classe_terapeutica, " +
                        "  @laboratorio_id, " +
                        "  @unidade_medida_id, " +
                        "  @principio_ativo, " +
                        "  @substancia_id, " +
                        "  @qte_emb, " +
                        "  @valor_comprimido, " +
                        "  @uso_medicamento , " +
                        " @farmacia_popular )";
                    // Setting the child's key before binding means both the parameter below and
                    // the returned model carry the new produto_id.
                    model.ProdutoMedicamento.produto_id = model.produto_id;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.ProdutoMedicamento.produto_id;
                    command.Parameters.Add("@registro_ms", SqlDbType.NVarChar).Value = model.ProdutoMedicamento.registro_ms;
                    command.Parameters.Add("@classe_terapeutica", SqlDbType.NVarChar).Value = model.ProdutoMedicamento.classe_terapeutica;
                    command.Parameters.Add("@laboratorio_id", SqlDbType.Int).Value = model.ProdutoMedicamento.laboratorio_id;
                    command.Parameters.Add("@unidade_medida_id", SqlDbType.Int).Value = model.ProdutoMedicamento.unidade_medida_id;
                    command.Parameters.Add("@principio_ativo", SqlDbType.NVarChar).Value = model.ProdutoMedicamento.principio_ativo;
                    command.Parameters.Add("@substancia_id", SqlDbType.Decimal).Value = model.ProdutoMedicamento.substancia_id;
                    command.Parameters.Add("@qte_emb", SqlDbType.Int).Value = model.ProdutoMedicamento.qte_emb;
                    command.Parameters.Add("@valor_comprimido", SqlDbType.Decimal).Value = model.ProdutoMedicamento.valor_comprimido;
                    command.Parameters.Add("@uso_medicamento", SqlDbType.Int).Value = model.ProdutoMedicamento.uso_medicamento;
                    command.Parameters.Add("@farmacia_popular", SqlDbType.NVarChar).Value = model.ProdutoMedicamento.farmacia_popular;
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    }
                    else
                    {
                        command.Parameters.Add("@id", SqlDbType.Int).Value = model.produto_id;
                    }
                    if (Tran != null)
                    {
                        //Executa toda a váriavel SQLCommand dentro da Tran.
                        command.Transaction = Tran;
                    }

                    // This is the last stage. Nothing is committed in this method when Tran is
                    // given, so committing or rolling back all three stages is left to the caller.
                    command.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                // The message names the method and carries only ex.Message. The inner exception
                // and stack trace are not part of the text shown.
                MsgErroException.GeraMsgException("Metodo : ProdutoDAO.InsereRegistro\n Erro :" + ex.Message);
                // The exception is thrown on after the message so the caller learns of the failure
                // and can roll back Tran. No model is returned on this path.
                throw ex;
            }

            // Reached only after all three stages succeed. The returned object is the caller's own
            // instance, now holding the new key.
            return model;
        }
    }
}
