/*
 * Reads and writes product data on a SQL Server connection that the caller supplies, including an
 * optional plano_conta_id column on the produto table. A flag shared by every instance in the
 * process records whether that column exists: GarantirColunaPlanoConta creates it and sets the
 * flag, and PlanoContaDisponivel checks the schema once and caches a positive answer.
 * BuscarPlanoConta and AtualizarPlanoConta consult that check before touching the column, so they
 * degrade to 0 or false instead of failing when the column is absent. The long SELECT text is the
 * shared base query for loading full product rows.
 */
using MySql.Data.MySqlClient;
using POJOS;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace DAO
{
    public partial class ProdutoDAO
    {
        /// <summary>
        /// Injected by the constructor and used as-is by every command, so the caller must open it
        /// before calling any method that executes SQL.
        /// </summary>
        SqlConnection _connection;
        /// <summary>
        /// The COL_LENGTH guard makes this DDL idempotent: running it when the column already
        /// exists does nothing.
        /// </summary>
        public const string SqlCriaColunaPlanoConta = @"IF COL_LENGTH('dbo.produto', 'plano_conta_id') IS NULL
                        ALTER TABLE [dbo].[produto] ADD [plano_conta_id] INT NULL ";

        /// <summary>
        /// Static, so one successful check or creation is remembered by all ProdutoDAO instances
        /// for the process lifetime; it is never reset to false after becoming true.
        /// </summary>
        private static bool _colunaPlanoContaDisponivel = false;
        /// <summary>
        /// Inner joins to produto_custo, unidade_medida and aliquota_ecf drop any product lacking a
        /// matching row in those tables, while the left join keeps products with no
        /// produto_medicamento row, whose pm columns come back NULL. A product appears once per
        /// matching produto_custo row. The text ends after the joins so callers can append WHERE or
        /// ORDER BY clauses.
        /// </summary>
        String sSqlPadraoProduto = "SELECT  " +
                    "pc.empresa_id,  " +
                    "p.produto_id , " +
                    "p.nome_produto , " +
                    "p.ean_principal, " +
                    "p.categoria_id,  " +
                    "p.grupo_tributacao_id , " +
                    "p.ncm , " +
                    "p.cod_genero_sped, " +
                    "p.cod_tipo_produto_sped,   " +
                    "p.trunca_arredonda,  " +
                    "p.IPPT,    " +
                    "p.referencia,   " +
                    "p.unidade_medida_id,  " +
                    "pc.aliquota_ecf_id,   " +
                    "p.fornecedor_id,    " +
                    "p.fabricante_id,   " +
                    "p.caminhoFoto,   " +
                    "p.foto,   " +
                    "p.produto_localizacao_id,  " +
                    "p.validade_balanca peso,   " +
                    "p.peso,   " +
                    "p.observacao,  " +
                    "pc.tipo_piscofins_id,  " +
                    "pc.cod_natureza_receita,  " +
                    "p.estoque_minimo,  " +
                    "p.estoque_ideal,  " +
                    "p.data_cadastro,  " +
                    "p.data_ultima_alteracao,  " +
                    "p.usuario_cadastro_id,  " +
                    "p.usuario_alteracao_id,  " +

                    "pc.produto_id  ," +
                    "pc.data_compra  ," +
                    "pc.qte_emb  ," +
                    "pc.quantidade  ," +
                    "pc.nf_entrada_id  ," +
                    "pc.custo_fornecedor1  ," +
                    "pc.desconto  ," +
                    "pc.custo_fornecedor2  ," +
                    "pc.icms_credito  ," +
                    "pc.pis_credito  ," +
                    "pc.cofins_credito  ," +
                    "pc.valor_frete  ," +
                    "pc.valor_ipi  ," +
                    "pc.valor_despesas  ," +
                    "pc.valor_seguro  ," +
                    "pc.valor_antecipacaoparcial  ," +
                    "pc.valor_st  ," +
                    "pc.valor_bonificacao  ," +
                    "pc.custo_liquido  ," +
                    "pc.despesa_operacional  ," +
                    "pc.simples_nacional  ," +
                    "pc.icms_debito  ," +
                    "pc.ipi_debito  ," +
                    "pc.iss_debito  ," +
                    "pc.pis_debito  ," +
                    "pc.cofins_debito  ," +
                    "pc.ir_debito  ," +
                    "pc.cs_debito  ," +
                    "pc.comissao_debito  ," +
                    "pc.custo_final  ," +
                    "pc.margem_lucro1  ," +
                    "pc.margem_lucro2  ," +
                    "pc.markup  ," +
                    "pc.preco_venda  ," +
                    "pc.preco_venda2  ," +
                    "pc.preco_venda3  ," +
                    "pc.preco_venda4  ," +
                    "pc.preco_venda5  ," +
                    "pc.preco_minimo  ," +
                    "pc.preco_atacado  ," +
                    "pc.mva  ," +
                    "pc.reducao_base_calculo , " +
                    "p.inativo , " +
                    "p.produto_uso ,  " +
                    "p.produto_balanca ,  " +
                    "p.produto_acabado ,  " +
                    "p.produto_kit ,  " +
                    "p.produto_anvisa , " +  
                    "p.permitir_alteracao_pv_pdv, " +
                    "p.permitir_alteracao_descricao_pdv ,  " +
                    "p.nao_listar_tabela_preco , " +
                    "p.margem_minima ,     " +
                    "p.margem_maxima ,     " +
                    "p.custo_medio ,     " +
                    "p.pauta_fiscal,     " +
                    "pc.preco_especial,     " +
                    "pc.Icms_Credito_Mva,  " +
                    "pc.Icms_Debito_Mva,  " +
                    "pc.Base_Calculo_St_Mva,   " +
                    "pc.Valor_St_Mva,  " +
                    "p.secao_id ,  " +
                    "p.grupo_id ,  " +
                    "p.subgrupo_id," +
                    "p.ncm_excecao ,  " +
                    "p.unidade_medida_ult_compra_id, " +
                    "p.margem_padrao, " +
                    "p.cest ,  " +
                    "p.estoque_atual ,  " +
                    "p.aliquota_FCP ,  " +
                    "p.desconto_maximo_venda ," +
                    "U.sigla_saida  ," +
                    "a.nome_aliquota_ecf , " +
                    "pc.despesa_financeira , " +
                    "p.tipo_ipi_id, " +
                    "p.enquadramento_ipi , " +
                    "p.brinde, " +
                    "p.desconto_por_quantidade, " +
                    "p.quantidade_desconto , " +
                    "p.ler_peso ,  " +
                    "A.cfop_venda_nfe, " +
                    "A.cfop_venda, " +
                    "A.cod_cst ,   " +
                    "A.icms ,  " +
                    "A.reducao_base_calculo as reducao_saida, " +
                    "p.codigo_anp , " +
                    "p.estoque_grade , " +
                    "p.metro_cubico,  " +
                    "p.altura,  " +
                    "p.largura,  " +
                    "p.comprimento, " +
                    "pm.registro_ms  , " +
                    "pm.classe_terapeutica  , " +
                    "pm.laboratorio_id  , " +
                    "pm.unidade_medida_id  , " +
                    "pm.principio_ativo  , " +
                    "pm.substancia_id  , " +
                    "pm.qte_emb  , " +
                    "pm.valor_comprimido  ," +
                    "pm.farmacia_popular , " +
                    "pm.uso_medicamento,  " +
                    "p.familia_preco_id,  " +
                    "p.data_validade , " +
                    "p.tipo_desconto_por_quantidade, " +
                    "p.quantidade_limite_desconto_por_quantidade, " +
                    "p.cfop_entrada, " +
                    "p.cst_entrada, " +
                    "p.produto_notavel, " +
                    "p.departamento_id,  " +
                    "p.cbenef, " +
                    "p.cod_ajuste_cbenef, " +
                    "p.aliquota_icms_desoneracao, " +
                    "p.motivo_desoneracao, " +
                    "pc.cst_pis_cofins_entrada, " +
                    "pc.cst_pis_cofins_saida, " +  
                    "p.baixar_materia_prima_venda, " +
                    "p.produto_kit_insumos, " +
                    "p.gtin_valido, " +
                    "p.tamanho, " +
                    "pc.valor_fcp_st, " + 
                    "p.replicar_preco_custo_para_kit, " +
                    "pc.mva_saida, " +
                    "p.mensagem_aviso_venda , " +
                    "pc.beneficio_id_padrao , " +
                    "pc.regime_especial_id_padrao , " +
                    "pc.cclasstrib_codigo , " +
                    "pc.cst_codigo , " +
                    "pc.aliquota_padrao_ibs , " +
                    "pc.aliquota_padrao_cbs , " +
                    "pc.credito_padrao_ibs , " +
                    "pc.credito_padrao_cbs , " +
                    "pc.is_flag_aplicavel , " +
                    "pc.is_tipo , " +
                    "pc.indicador_essencialidade , " +
                    "pc.flag_cesta_basica , " +
                    "pc.obs_fiscal , " +
                    "pc.is_aliquota_padrao , " +
                    "pc.ibs_reducao_aliquota , " +
                    "pc.cbs_reducao_aliquota " +
                    "FROM produto p (NOLOCK) " +  
                    "INNER JOIN produto_custo pc (NOLOCK) ON (pc.produto_id = p.produto_id)  " +
                    "INNER JOIN unidade_medida U (NOLOCK) ON (U.unidade_medida_id = p.unidade_medida_id) " +
                    "INNER JOIN aliquota_ecf A (NOLOCK) ON  (pc.aliquota_ecf_id = A.aliquota_ecf_id) "+
                    "LEFT JOIN produto_medicamento pm (NOLOCK) ON (pm.produto_id = p.produto_id) " +
                    "";

        public string _NomeForm = "";
         
        #region Configurações Gerais da Classe

        //MÉTODO CONSTRUTOR DA CLASSE RECEBENDO A CONEXÃO 
        public ProdutoDAO(SqlConnection connection)
        {
            // Only stores the reference; no connection state is checked or changed here.
            _connection = connection;
        }

        /// <summary>
        /// Runs the DDL without assigning a transaction, so per SqlClient rules it must be called
        /// while no local transaction is pending on this connection.
        /// </summary>
        public void GarantirColunaPlanoConta()
        {
            // Once the column is known to exist, the database round-trip is skipped entirely.
            if (_colunaPlanoContaDisponivel)
            {
                return;
            }

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandText = SqlCriaColunaPlanoConta;
                command.ExecuteNonQuery();
            }

            // Set only after ExecuteNonQuery returns; if the DDL throws, the flag stays false and
            // the next call tries again.
            _colunaPlanoContaDisponivel = true;
        }

        /// <summary>
        /// Unlike GarantirColunaPlanoConta, this only inspects the schema and never creates the
        /// column.
        /// </summary>
        public bool PlanoContaDisponivel(SqlTransaction tran)
        {
            if (_colunaPlanoContaDisponivel)
            {
                return true;
            }

            // A false result is stored but not treated as final, so each later call queries again
            // until the column appears, after which true is cached.
            using (SqlCommand command = _connection.CreateCommand())
            {
                // The command is enlisted in the caller's transaction because SqlClient rejects
                // commands on a connection with a pending transaction unless they carry it; a null
                // tran is fine when none is pending.
                command.Transaction = tran;
                // Yields 1 when the column exists and 0 otherwise, which is then compared to 1.
                command.CommandText = @"SELECT CASE WHEN COL_LENGTH('dbo.produto', 'plano_conta_id') IS NULL THEN 0 ELSE 1 END";
                _colunaPlanoContaDisponivel = Convert.ToInt32(command.ExecuteScalar()) == 1;
            }

            return _colunaPlanoContaDisponivel;
        }

        /// <summary>
        /// Returns 0 for any of four cases: a non-positive id, a missing column, no matching
        /// product, or a NULL plano_conta_id. For example, IdProduto 0 returns 0 without any query.
        /// </summary>
        public int BuscarPlanoConta(int IdProduto, SqlTransaction tran)
        {
            // The id test comes first, so an invalid id never triggers the schema lookup.
            if (IdProduto <= 0 || !PlanoContaDisponivel(tran)) return 0;

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.Transaction = tran;
                command.CommandText = "SELECT plano_conta_id FROM produto (NOLOCK) WHERE produto_id = @produto_id";
                command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;

                object resultado = command.ExecuteScalar();
                // ExecuteScalar gives null when no row matches and DBNull.Value when the row
                // exists but the column is NULL; both map to 0.
                return resultado == null || resultado == DBNull.Value ? 0 : Convert.ToInt32(resultado);
            }
        }

        /// <summary>
        /// Returns false only when the id is non-positive or the column is absent. Otherwise it
        /// returns true whether or not any row was updated, because the affected-row count is
        /// ignored.
        /// </summary>
        public bool AtualizarPlanoConta(int IdProduto, int IdPlanoConta, SqlTransaction tran)
        {
            if (IdProduto <= 0 || !PlanoContaDisponivel(tran)) return false;

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.Transaction = tran;
                command.CommandText = "UPDATE produto SET plano_conta_id = @plano_conta_id WHERE produto_id = @produto_id";
                // A non-positive IdPlanoConta clears the column to NULL, which BuscarPlanoConta
                // reads back as 0. For example, passing 0 stores NULL, and a later lookup returns
                // 0. The cast to object is needed so the conditional has a common type for int and
                // DBNull.
                command.Parameters.Add("@plano_conta_id", SqlDbType.Int).Value = IdPlanoConta > 0 ? IdPlanoConta : (object)DBNull.Value;
                command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;
                // Runs inside the caller's transaction, so the change is committed or rolled back
                // with it.
                command.ExecuteNonQuery();
            }

            return true;
        }
        #endregion
    }
}
