using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    /// <summary>
    /// Holds no state besides the connection and the fixed SELECT text. It never opens, closes or
    /// disposes the connection, which stays owned by the caller.
    /// </summary>
    public class FormaPagamentoDAO
    {
        /// <summary>
        /// Shared by every command built here through CreateCommand; it is set once in the
        /// constructor and never replaced.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Column list whose positions define the ordinals used by every reader below: 0 is
        /// forma_pagamento_id, 1 the name, 2–15 the account, centre, bank and hitorico ids, 16–22
        /// text columns, 23–30 department and document-type ids, 31–32 troco and tipo, 33–34
        /// decimals, 35 administradora_cartao_id, 36–38 text codes, 39 comissao_venda and 40
        /// finaliza_pv. The string ends with a space after the NOLOCK hint so a WHERE clause can be
        /// appended directly.
        /// </summary>
        string sSqlPadrao = "SELECT forma_pagamento_id " +
        ",         nome_forma_pagamento " +
        ",         plano_conta_venda_id  " +
        ",        centro_receita_venda_id  " +
        ",        conta_bancaria_venda_Id  " +
        ",        plano_conta_compra_id  " +
        ",        centro_custo_compra_id  " +
        ",        conta_bancaria_compra_Id  " +
        ",        plano_conta_pagamento_id  " +
        ",        centro_custo_pagamento_id  " +
        ",        conta_bancaria_pagamento_Id  " +
        ",        hitorico_pagamento_Id  " +
        ",        plano_conta_recebimento_id  " +
        ",        centro_receita_recebimento_id  " +
        ",        conta_bancaria_recebimento_Id  " +
        ",        hitorico_recebimento_Id  " +
        ",        destino " +
        ",         exibir_conta_pagamento " +
        ",        exibir_conta_recebimento " +
        ",        tecla_fechamento " +
        ",       cartao " +
        ",       tef " +
        ",        inativo " +
        ",        departamento_venda_id " +
        ",        departamento_compra_id " +
        ",        departamento_recebimento_Id " +
        ",        departamento_pagamento_id " +
        ",        tipo_documento_id_compra_id " +
        ",        tipo_documento_id_recebimento_Id " +
        ",        tipo_documento_id_pagamento_Id " +
        ",        tipo_documento_id_venda_id " +
        ",        troco " +
        ",        tipo " +
        ",        valor_minimo_venda  " +
        ",       percentual_desconto" +
        ",        administradora_cartao_id " +
        ",       forma_pagamento_nfe_id " +
        ",      codigo_adm_mfe_sat" +
        ",       pix_direto" +
        ",       comissao_venda" +
        ",       finaliza_pv" +
        " FROM forma_pagamento (NOLOCK) ";
        /// <summary>
        /// Stores the connection without checking it; a null argument only surfaces later, as a
        /// NullReferenceException from CreateCommand.
        /// </summary>
        public FormaPagamentoDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        public FormaPagamento InserirRegistro(FormaPagamento model,SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand _CommandSql = _connection.CreateCommand())
                {
                    _CommandSql.CommandType = CommandType.Text;
                    // SET IDENTITY_INSERT ON lets the batch write an explicit value into the
                    // identity column; the matching OFF is appended after the INSERT so the
                    // setting does not stay active on the session, since SQL Server allows it on
                    // only one table per session at a time.
                    string varIdSql = "SET IDENTITY_INSERT[dbo].[forma_pagamento] ON ";
                    string varIdSql2 = "SET IDENTITY_INSERT[dbo].[forma_pagamento] OFF ";
                    // varIdSql3 and varIdSql4 are the optional key column and its @id placeholder;
                    // while they stay empty the INSERT omits forma_pagamento_id and the identity
                    // column generates it.
                    string varIdSql3 = "";
                    string varIdSql4 = "";
                    // The key is written explicitly when auto-increment is disabled or when
                    // SetarConexao is "2". Example: SetarConexao "2" with
                    // DesativarAutoIncrementoPM false includes the column but, per the branch
                    // below, sends no IDENTITY_INSERT, so the INSERT succeeds only if that
                    // database's forma_pagamento_id accepts explicit values without it.
                    if (DB.ConexaoSql.DesativarAutoIncrementoPM == true || DB.ConexaoSql.SetarConexao == "2")
                    {
                        varIdSql3 = " forma_pagamento_id , ";
                        varIdSql4 = "@id , ";
                    }
                    // The column and VALUES lists must keep the same order and length; varIdSql3
                    // and varIdSql4 are prefixed to both so the key, when present, is the first
                    // pair. Parameters bind by name, so the Add calls below need not follow this
                    // order.
                    string varIdSql5 = "INSERT INTO forma_pagamento(" + varIdSql3 + "" +
                        "       nome_forma_pagamento," +
                        "          plano_conta_venda_id  ," +
                        "        centro_receita_venda_id  ," +
                        "        conta_bancaria_venda_Id  ," +
                        "        plano_conta_compra_id  ," +
                        "        centro_custo_compra_id  ," +
                        "        conta_bancaria_compra_Id  ," +
                        "        plano_conta_pagamento_id  ," +
                        "        centro_custo_pagamento_id  ," +
                        "        conta_bancaria_pagamento_Id  ," +
                        "        hitorico_pagamento_Id  ," +
                        "        plano_conta_recebimento_id  ," +
                        "        centro_receita_recebimento_id  ," +
                        "        conta_bancaria_recebimento_Id  ," +
                        "        hitorico_recebimento_Id  ," +
                        "        exibir_conta_pagamento ," +
                        "        exibir_conta_recebimento ," +
                        "        tecla_fechamento ," +
                        "        tef ," +
                        "       cartao ," +
                        "       destino " +
                        " , " +
                        "  departamento_venda_id ," +
                        "  departamento_compra_id ," +
                        "  departamento_recebimento_Id ," +
                        "  departamento_pagamento_id ," +
                        "  tipo_documento_id_compra_id ," +
                        "  tipo_documento_id_recebimento_Id ," +
                        "  tipo_documento_id_pagamento_Id ," +
                        "  tipo_documento_id_venda_id " +
                        " , " +
                        "  troco ," +
                        "  tipo ," +
                        "  valor_minimo_venda ," +
                        "  percentual_desconto ," +
                        "  administradora_cartao_id," +
                        "  inativo, " +
                        "forma_pagamento_nfe_id," +
                        "  codigo_adm_mfe_sat," +
                        "  pix_direto," +
                        "  comissao_venda," +
                        "  finaliza_pv" +
                        "  )" +
                        " VALUES( " + varIdSql4 +
                        "  @nome_forma_pagamento," +
                        "     @plano_conta_venda_id  ," +
                        "   @centro_receita_venda_id  ," +
                        "   @conta_bancaria_venda_Id  ," +
                        "   @plano_conta_compra_id  ," +
                        "   @centro_custo_compra_id  ," +
                        "   @conta_bancaria_compra_Id  ," +
                        "   @plano_conta_pagamento_id  ," +
                        "   @centro_custo_pagamento_id  ," +
                        "   @conta_bancaria_pagamento_Id  ," +
                        "   @hitorico_pagamento_Id  ," +
                        "   @plano_conta_recebimento_id  ," +
                        "   @centro_receita_recebimento_id  ," +
                        "   @conta_bancaria_recebimento_Id  ," +
                        "   @hitorico_recebimento_Id  ," +
                        "   @exibir_conta_pagamento ," +
                        "   @exibir_conta_recebimento ," +
                        "   @tecla_fechamento ," +
                        "   @tef ," +
                        "  @cartao ," +
                        "  @destino " +
                        " , " +
                        "  @departamento_venda_id ," +
                        "  @departamento_compra_id ," +
                        "  @departamento_recebimento_Id ," +
                        "  @departamento_pagamento_id ," +
                        "  @tipo_documento_id_compra_id ," +
                        "  @tipo_documento_id_recebimento_Id ," +
                        "  @tipo_documento_id_pagamento_Id ," +
                        "  @tipo_documento_id_venda_id " +
                        " , " +
                        "   @troco ," +
                        "  @tipo ," +
                        "  @valor_minimo_venda ," +
                        "  @percentual_desconto ," +
                        "  @administradora_cartao_id," +
                        "  @inativo" +
                        ", @forma_pagamento_nfe_id" +
                        ", @codigo_adm_mfe_sat," +
                        "  @pix_direto," +
                        "  @comissao_venda," +
                        "  @finaliza_pv" +
                        " );";
                    // Chooses the final batch: an IDENTITY_INSERT wrapper whenever auto-increment
                    // is disabled, otherwise a plain INSERT, with SCOPE_IDENTITY captured only
                    // when SetarConexao is "1".
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        // The explicit-key path needs IDENTITY_INSERT because the key is an
                        // identity column here; the value written is the model's incoming
                        // forma_pagamento_id.
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM == true)
                        {
                            _CommandSql.CommandText = varIdSql + varIdSql5 + varIdSql2;
                        }
                        else
                        {
                            // SCOPE_IDENTITY returns the identity generated by this INSERT in the
                            // current scope, not rows added by triggers; assigning it to @id,
                            // which is InputOutput in this mode, is how the new key reaches the
                            // caller.
                            _CommandSql.CommandText = varIdSql5 + " SET @id = SCOPE_IDENTITY()";
                        }
                    }
                    else
                    {
                        // Any SetarConexao other than "1" lands here; the IDENTITY_INSERT wrapper
                        // follows the same flag as in the "1" branch.
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM == true)
                        {
                            _CommandSql.CommandText = varIdSql + varIdSql5 + varIdSql2;
                        }
                        else
                        {
                            // With SetarConexao "2" this inserts the model's key explicitly; for
                            // any other value besides "1" the key column is absent and the
                            // generated id is not read back, so the returned model keeps its
                            // incoming forma_pagamento_id.
                            _CommandSql.CommandText = varIdSql5;
                        }
                    }
                    // Each model property is sent as-is; a property holding C# null, rather than
                    // DBNull.Value, is treated by SqlClient as an unsupplied parameter and the
                    // command fails. Decimal parameters set no precision or scale, so SqlClient
                    // derives them from each value.
                    _CommandSql.Parameters.Add("@finaliza_pv", SqlDbType.NVarChar).Value = model.finaliza_pv;
                    _CommandSql.Parameters.Add("@pix_direto", SqlDbType.NVarChar).Value = model.pix_direto;
                    _CommandSql.Parameters.Add("@codigo_adm_mfe_sat", SqlDbType.NVarChar).Value = model.codigo_adm_mfe_sat;
                    _CommandSql.Parameters.Add("@forma_pagamento_nfe_id", SqlDbType.NVarChar).Value = model.forma_pagamento_nfe_id;
                    _CommandSql.Parameters.Add("@administradora_cartao_id", SqlDbType.Int).Value = model.administradora_cartao_id;
                    _CommandSql.Parameters.Add("@comissao_venda", SqlDbType.Decimal).Value = model.comissao_venda;
                    _CommandSql.Parameters.Add("@percentual_desconto", SqlDbType.Decimal).Value = model.percentual_desconto;
                    _CommandSql.Parameters.Add("@valor_minimo_venda", SqlDbType.Decimal).Value = model.valor_minimo_venda;
                    _CommandSql.Parameters.Add("@departamento_venda_id", SqlDbType.Int).Value = model.departamento_venda_id;
                    _CommandSql.Parameters.Add("@departamento_compra_id", SqlDbType.Int).Value = model.departamento_compra_id;
                    _CommandSql.Parameters.Add("@departamento_recebimento_Id", SqlDbType.Int).Value = model.departamento_recebimento_Id;
                    _CommandSql.Parameters.Add("@departamento_pagamento_id", SqlDbType.Int).Value = model.departamento_pagamento_id;
                    _CommandSql.Parameters.Add("@tipo_documento_id_compra_id", SqlDbType.Int).Value = model.tipo_documento_id_compra_id;
                    _CommandSql.Parameters.Add("@tipo_documento_id_recebimento_Id", SqlDbType.Int).Value = model.tipo_documento_id_recebimento_Id;
                    _CommandSql.Parameters.Add("@tipo_documento_id_pagamento_Id", SqlDbType.Int).Value = model.tipo_documento_id_pagamento_Id;
                    _CommandSql.Parameters.Add("@tipo_documento_id_venda_id", SqlDbType.Int).Value = model.tipo_documento_id_venda_id;
                    _CommandSql.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = model.tipo;
                    _CommandSql.Parameters.Add("@troco", SqlDbType.NVarChar).Value = model.troco;
                    _CommandSql.Parameters.Add("@inativo", SqlDbType.NVarChar).Value = model.inativo;
                    _CommandSql.Parameters.Add("@tef", SqlDbType.NVarChar).Value = model.tef;
                    _CommandSql.Parameters.Add("@cartao", SqlDbType.NVarChar).Value = model.cartao;
                    _CommandSql.Parameters.Add("@tecla_fechamento", SqlDbType.NVarChar).Value = model.tecla_fechamento;
                    _CommandSql.Parameters.Add("@exibir_conta_pagamento", SqlDbType.NVarChar).Value = model.exibir_conta_pagamento;
                    _CommandSql.Parameters.Add("@exibir_conta_recebimento", SqlDbType.NVarChar).Value = model.exibir_conta_recebimento;
                    _CommandSql.Parameters.Add("@nome_forma_pagamento", SqlDbType.NVarChar).Value = model.nome_forma_pagamento;
                    _CommandSql.Parameters.Add("@plano_conta_venda_id", SqlDbType.Int).Value = model.plano_conta_venda_id;
                    _CommandSql.Parameters.Add("@centro_receita_venda_id", SqlDbType.Int).Value = model.centro_receita_venda_id;
                    _CommandSql.Parameters.Add("@conta_bancaria_venda_Id", SqlDbType.Int).Value = model.conta_bancaria_venda_Id;
                    _CommandSql.Parameters.Add("@plano_conta_compra_id", SqlDbType.Int).Value = model.plano_conta_compra_id;
                    _CommandSql.Parameters.Add("@centro_custo_compra_id", SqlDbType.Int).Value = model.centro_custo_compra_id;
                    _CommandSql.Parameters.Add("@conta_bancaria_compra_Id", SqlDbType.Int).Value = model.conta_bancaria_compra_Id;
                    _CommandSql.Parameters.Add("@plano_conta_pagamento_id", SqlDbType.Int).Value = model.plano_conta_pagamento_id;
                    _CommandSql.Parameters.Add("@centro_custo_pagamento_id", SqlDbType.Int).Value = model.centro_custo_pagamento_id;
                    _CommandSql.Parameters.Add("@conta_bancaria_pagamento_Id", SqlDbType.Int).Value = model.conta_bancaria_pagamento_Id;
                    _CommandSql.Parameters.Add("@hitorico_pagamento_Id", SqlDbType.Int).Value = model.hitorico_pagamento_Id;
                    _CommandSql.Parameters.Add("@plano_conta_recebimento_id", SqlDbType.Int).Value = model.plano_conta_recebimento_id;
                    _CommandSql.Parameters.Add("@centro_receita_recebimento_id", SqlDbType.Int).Value = model.centro_receita_recebimento_id;
                    _CommandSql.Parameters.Add("@conta_bancaria_recebimento_Id", SqlDbType.Int).Value = model.conta_bancaria_recebimento_Id;
                    _CommandSql.Parameters.Add("@hitorico_recebimento_Id", SqlDbType.Int).Value = model.hitorico_recebimento_Id;
                    _CommandSql.Parameters.Add("@destino", SqlDbType.NVarChar).Value = model.destino;
                    // @id is added under both branches so the read after ExecuteNonQuery always
                    // finds it.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        // InputOutput is what lets SET @id = SCOPE_IDENTITY() flow back;
                        // AddWithValue infers the SQL type from the CLR type of
                        // forma_pagamento_id. When auto-increment is disabled in this mode the
                        // batch never assigns @id, so it comes back with its input value.
                        _CommandSql.Parameters.AddWithValue("@id", model.forma_pagamento_id).Direction = ParameterDirection.InputOutput;
                    }
                    else
                    {
                        // Input-only: supplies the value for the key column when that column is
                        // included, and is not referenced by the batch otherwise.
                        _CommandSql.Parameters.Add("@id", SqlDbType.Int).Value = model.forma_pagamento_id;
                    }

                    // SqlClient requires a command on a connection with a pending local
                    // transaction to carry that transaction, so callers inside one must pass it;
                    // null runs the insert outside any explicit transaction.
                    if (Tran != null)
                    {
                        _CommandSql.Transaction = Tran;
                    }

                    // Runs the whole batch in one round trip, so IDENTITY_INSERT ON, the INSERT
                    // and OFF all execute on the same session.
                    _CommandSql.ExecuteNonQuery();
                    // Convert.ToInt32 turns the parameter's value into the model's int key; for
                    // example, a new row given identity 57 returns the model with
                    // forma_pagamento_id 57.
                    model.forma_pagamento_id = Convert.ToInt32(_CommandSql.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Returns the instance that was passed in, modified in place.
            return model;
        }

        /// <summary>
        /// Overwrites every column except the key on the row whose forma_pagamento_id equals the
        /// model's; the column set matches what InserirRegistro writes. If no row has that id the
        /// UPDATE affects zero rows and the method still returns normally, since the row count is
        /// discarded.
        /// </summary>
        public void AtualizarRegistro(FormaPagamento model,SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand _CommandSql = _connection.CreateCommand())
                {
                    _CommandSql.CommandType = CommandType.Text;
                    _CommandSql.CommandText = " UPDATE forma_pagamento " +
                     "SET nome_forma_pagamento = @nome_forma_pagamento ," +
                     "   plano_conta_venda_id = @plano_conta_venda_id  ," +
                     "  centro_receita_venda_id =  @centro_receita_venda_id  ," +
                     "  conta_bancaria_venda_Id =  @conta_bancaria_venda_Id  ," +
                     "  plano_conta_compra_id = @plano_conta_compra_id  ," +
                     "  centro_custo_compra_id = @centro_custo_compra_id  ," +
                     "  conta_bancaria_compra_Id = @conta_bancaria_compra_Id  ," +
                     "  plano_conta_pagamento_id = @plano_conta_pagamento_id  ," +
                     "  centro_custo_pagamento_id =  @centro_custo_pagamento_id  ," +
                     "  conta_bancaria_pagamento_Id = @conta_bancaria_pagamento_Id  ," +
                     "  hitorico_pagamento_Id =  @hitorico_pagamento_Id  ," +
                     "  plano_conta_recebimento_id = @plano_conta_recebimento_id  ," +
                     "  centro_receita_recebimento_id = @centro_receita_recebimento_id  ," +
                     "  conta_bancaria_recebimento_Id = @conta_bancaria_recebimento_Id  ," +
                     "  hitorico_recebimento_Id = @hitorico_recebimento_Id  ," +
                     "  exibir_conta_pagamento = @exibir_conta_pagamento  ," +
                     "  exibir_conta_recebimento = @exibir_conta_recebimento  ," +
                     "  tecla_fechamento = @tecla_fechamento  ," +
                     "  cartao = @cartao  ," +
                     "  tef = @tef ," +
                     "  destino = @destino ," +
                     "  departamento_venda_id = @departamento_venda_id ," +
                     "   departamento_compra_id = @departamento_compra_id ," +
                     "   departamento_recebimento_Id = @departamento_recebimento_Id ," +
                     "   departamento_pagamento_id = @departamento_pagamento_id ," +
                     "   tipo_documento_id_compra_id =  @tipo_documento_id_compra_id ," +
                     "   tipo_documento_id_recebimento_Id = @tipo_documento_id_recebimento_Id ," +
                     "   tipo_documento_id_pagamento_Id = @tipo_documento_id_pagamento_Id ," +
                     "   tipo_documento_id_venda_id = @tipo_documento_id_venda_id ," +
                     "   troco = @troco ," +
                     "   tipo = @tipo ," +
                     "   valor_minimo_venda = @valor_minimo_venda ," +
                     "   forma_pagamento_nfe_id = @forma_pagamento_nfe_id," +
                     "   administradora_cartao_id = @administradora_cartao_id," +
                     "  codigo_adm_mfe_sat =  @codigo_adm_mfe_sat," +
                     "   percentual_desconto = @percentual_desconto ," +
                     "   finaliza_pv = @finaliza_pv ," +
                     "   comissao_venda = @comissao_venda ," +
                     " inativo = @inativo," +
                     "   pix_direto = @pix_direto " +
                     "    WHERE forma_pagamento_id = @forma_pagamento_id";
                    // Same named parameters as the insert plus @forma_pagamento_id for the WHERE
                    // clause; names, not positions, bind them to the text, and the same rule about
                    // C# null values applies.
                    _CommandSql.Parameters.Add("@finaliza_pv", SqlDbType.NVarChar).Value = model.finaliza_pv;
                    _CommandSql.Parameters.Add("@pix_direto", SqlDbType.NVarChar).Value = model.pix_direto;
                    _CommandSql.Parameters.Add("@codigo_adm_mfe_sat", SqlDbType.NVarChar).Value = model.codigo_adm_mfe_sat;
                    _CommandSql.Parameters.Add("@forma_pagamento_nfe_id", SqlDbType.NVarChar).Value = model.forma_pagamento_nfe_id;
                    _CommandSql.Parameters.Add("@administradora_cartao_id", SqlDbType.Int).Value = model.administradora_cartao_id;
                    _CommandSql.Parameters.Add("@comissao_venda", SqlDbType.Decimal).Value = model.comissao_venda;
                    _CommandSql.Parameters.Add("@percentual_desconto", SqlDbType.Decimal).Value = model.percentual_desconto;
                    _CommandSql.Parameters.Add("@valor_minimo_venda", SqlDbType.Decimal).Value = model.valor_minimo_venda;
                    _CommandSql.Parameters.Add("@troco", SqlDbType.NVarChar).Value = model.troco;
                    _CommandSql.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = model.tipo;

                    _CommandSql.Parameters.Add("@departamento_venda_id", SqlDbType.Int).Value = model.departamento_venda_id;
                    _CommandSql.Parameters.Add("@departamento_compra_id", SqlDbType.Int).Value = model.departamento_compra_id;
                    _CommandSql.Parameters.Add("@departamento_recebimento_Id", SqlDbType.Int).Value = model.departamento_recebimento_Id;
                    _CommandSql.Parameters.Add("@departamento_pagamento_id", SqlDbType.Int).Value = model.departamento_pagamento_id;
                    _CommandSql.Parameters.Add("@tipo_documento_id_compra_id", SqlDbType.Int).Value = model.tipo_documento_id_compra_id;
                    _CommandSql.Parameters.Add("@tipo_documento_id_recebimento_Id", SqlDbType.Int).Value = model.tipo_documento_id_recebimento_Id;
                    _CommandSql.Parameters.Add("@tipo_documento_id_pagamento_Id", SqlDbType.Int).Value = model.tipo_documento_id_pagamento_Id;
                    _CommandSql.Parameters.Add("@tipo_documento_id_venda_id", SqlDbType.Int).Value = model.tipo_documento_id_venda_id;



                    _CommandSql.Parameters.Add("@inativo", SqlDbType.NVarChar).Value = model.inativo;
                    _CommandSql.Parameters.Add("@tef", SqlDbType.NVarChar).Value = model.tef;
                    _CommandSql.Parameters.Add("@cartao", SqlDbType.NVarChar).Value = model.cartao;
                    _CommandSql.Parameters.Add("@tecla_fechamento", SqlDbType.NVarChar).Value = model.tecla_fechamento;
                    _CommandSql.Parameters.Add("@exibir_conta_pagamento", SqlDbType.NVarChar).Value = model.exibir_conta_pagamento;
                    _CommandSql.Parameters.Add("@exibir_conta_recebimento", SqlDbType.NVarChar).Value = model.exibir_conta_recebimento;
                    _CommandSql.Parameters.Add("@nome_forma_pagamento", SqlDbType.NVarChar).Value = model.nome_forma_pagamento;
                    _CommandSql.Parameters.Add("@plano_conta_venda_id", SqlDbType.Int).Value = model.plano_conta_venda_id;
                    _CommandSql.Parameters.Add("@centro_receita_venda_id", SqlDbType.Int).Value = model.centro_receita_venda_id;
                    _CommandSql.Parameters.Add("@conta_bancaria_venda_Id", SqlDbType.Int).Value = model.conta_bancaria_venda_Id;
                    _CommandSql.Parameters.Add("@plano_conta_compra_id", SqlDbType.Int).Value = model.plano_conta_compra_id;
                    _CommandSql.Parameters.Add("@centro_custo_compra_id", SqlDbType.Int).Value = model.centro_custo_compra_id;
                    _CommandSql.Parameters.Add("@conta_bancaria_compra_Id", SqlDbType.Int).Value = model.conta_bancaria_compra_Id;
                    _CommandSql.Parameters.Add("@plano_conta_pagamento_id", SqlDbType.Int).Value = model.plano_conta_pagamento_id;
                    _CommandSql.Parameters.Add("@centro_custo_pagamento_id", SqlDbType.Int).Value = model.centro_custo_pagamento_id;
                    _CommandSql.Parameters.Add("@conta_bancaria_pagamento_Id", SqlDbType.Int).Value = model.conta_bancaria_pagamento_Id;
                    _CommandSql.Parameters.Add("@hitorico_pagamento_Id", SqlDbType.Int).Value = model.hitorico_pagamento_Id;
                    _CommandSql.Parameters.Add("@plano_conta_recebimento_id", SqlDbType.Int).Value = model.plano_conta_recebimento_id;
                    _CommandSql.Parameters.Add("@centro_receita_recebimento_id", SqlDbType.Int).Value = model.centro_receita_recebimento_id;
                    _CommandSql.Parameters.Add("@conta_bancaria_recebimento_Id", SqlDbType.Int).Value = model.conta_bancaria_recebimento_Id;
                    _CommandSql.Parameters.Add("@hitorico_recebimento_Id", SqlDbType.Int).Value = model.hitorico_recebimento_Id;
                    _CommandSql.Parameters.Add("@destino", SqlDbType.NVarChar).Value = model.destino;
                    // Binds the WHERE clause; a key with no matching row, such as 0 for an unsaved
                    // model, simply updates nothing.
                    _CommandSql.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.forma_pagamento_id;

                    // Same transaction rule as in InserirRegistro: a command on a connection with
                    // a pending local transaction must be given it.
                    if (Tran != null)
                    {
                        _CommandSql.Transaction = Tran;
                    }
                    _CommandSql.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes the row keyed by model.forma_pagamento_id and returns true when at least one row
        /// was removed, false when none matched. Only the key is read from model, so a model with
        /// just the id set is enough. No transaction is attached, so calling this while the
        /// connection has a pending local transaction makes SqlClient throw.
        /// </summary>
        public Boolean ExcluirRegistro(FormaPagamento model)
        {
            Boolean retorno = false;
            try
            {
                using (SqlCommand _CommandSql = _connection.CreateCommand())
                {
                    _CommandSql.CommandType = CommandType.Text;
                    _CommandSql.CommandText = "DELETE FROM forma_pagamento WHERE forma_pagamento_id=@Id";
                    _CommandSql.Parameters.Add("@Id", SqlDbType.Int).Value = model.forma_pagamento_id;

                    // ExecuteNonQuery returns the number of rows deleted; any positive count
                    // yields true.
                    if (_CommandSql.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Loads one row by key and returns a filled FormaPagamento, or null when no row has
        /// IdFormaPagamento.
        /// </summary>
        public FormaPagamento LocalizarRegistro(int IdFormaPagamento,SqlTransaction tran)
        {

            FormaPagamento retorno = null;
            try
            {
                using (SqlCommand _CommandSql = _connection.CreateCommand())
                {
                    _CommandSql.CommandType = CommandType.Text;
                    // Appends the key filter to the shared column list, so the ordinals read below
                    // follow sSqlPadrao.
                    _CommandSql.CommandText = sSqlPadrao + " WHERE forma_pagamento_id=@Id";
                    _CommandSql.Parameters.Add("@Id", SqlDbType.Int).Value = IdFormaPagamento;
                    if (tran != null)
                    {
                        _CommandSql.Transaction = tran;
                    }
                    using (SqlDataReader leitura = _CommandSql.ExecuteReader())
                    {
                        // HasRows is checked before Read so an empty result leaves retorno null
                        // instead of producing an empty object.
                        if (leitura.HasRows)
                        {
                            retorno = new FormaPagamento();
                            // Moves to the first row; any further rows are left unread and
                            // discarded when the reader is disposed.
                            leitura.Read();
                            // The key and name, ordinals 0 and 1, are read without a DBNull check,
                            // so a NULL name makes GetString throw. Nullable id columns map to 0
                            // and nullable text columns to "".
                            retorno.forma_pagamento_id = leitura.GetInt32(0);
                            retorno.nome_forma_pagamento = leitura.GetString(1);
                            retorno.plano_conta_venda_id = !leitura.IsDBNull(2) ? leitura.GetInt32(2) : 0;
                            retorno.centro_receita_venda_id = !leitura.IsDBNull(3) ? leitura.GetInt32(3) : 0;
                            retorno.conta_bancaria_venda_Id = !leitura.IsDBNull(4) ? leitura.GetInt32(4) : 0;
                            retorno.plano_conta_compra_id = !leitura.IsDBNull(5) ? leitura.GetInt32(5) : 0;
                            retorno.centro_custo_compra_id = !leitura.IsDBNull(6) ? leitura.GetInt32(6) : 0;
                            retorno.conta_bancaria_compra_Id = !leitura.IsDBNull(7) ? leitura.GetInt32(7) : 0;
                            retorno.plano_conta_pagamento_id = !leitura.IsDBNull(8) ? leitura.GetInt32(8) : 0;
                            retorno.centro_custo_pagamento_id = !leitura.IsDBNull(9) ? leitura.GetInt32(9) : 0;
                            retorno.conta_bancaria_pagamento_Id = !leitura.IsDBNull(10) ? leitura.GetInt32(10) : 0;
                            retorno.hitorico_pagamento_Id = !leitura.IsDBNull(11) ? leitura.GetInt32(11) : 0;
                            retorno.plano_conta_recebimento_id = !leitura.IsDBNull(12) ? leitura.GetInt32(12) : 0;
                            retorno.centro_receita_recebimento_id = !leitura.IsDBNull(13) ? leitura.GetInt32(13) : 0;
                            retorno.conta_bancaria_recebimento_Id = !leitura.IsDBNull(14) ? leitura.GetInt32(14) : 0;
                            retorno.hitorico_recebimento_Id = !leitura.IsDBNull(15) ? leitura.GetInt32(15) : 0;
                            retorno.destino = !leitura.IsDBNull(16) ? leitura.GetString(16) : "";
                            retorno.exibir_conta_pagamento = !leitura.IsDBNull(17) ? leitura.GetString(17) : "";
                            retorno.exibir_conta_recebimento = !leitura.IsDBNull(18) ? leitura.GetString(18) : "";
                            retorno.tecla_fechamento = !leitura.IsDBNull(19) ? leitura.GetString(19) : "";
                            retorno.cartao = !leitura.IsDBNull(20) ? leitura.GetString(20) : "";
                            retorno.tef = !leitura.IsDBNull(21) ? leitura.GetString(21) : "";
                            retorno.inativo = !leitura.IsDBNull(22) ? leitura.GetString(22) : "";
                            retorno.departamento_venda_id = leitura.GetInt32(23);
                            retorno.departamento_compra_id = leitura.GetInt32(24);
                            retorno.departamento_recebimento_Id = leitura.GetInt32(25);
                            retorno.departamento_pagamento_id = leitura.GetInt32(26);
                            retorno.tipo_documento_id_compra_id = leitura.GetInt32(27);
                            retorno.tipo_documento_id_recebimento_Id = leitura.GetInt32(28);
                            retorno.tipo_documento_id_pagamento_Id = leitura.GetInt32(29);
                            retorno.tipo_documento_id_venda_id = leitura.GetInt32(30);
                            retorno.troco = !leitura.IsDBNull(31) ? leitura.GetString(31) : "";
                            retorno.tipo = !leitura.IsDBNull(32) ? leitura.GetString(32) : "";
                            retorno.valor_minimo_venda = !leitura.IsDBNull(33) ? leitura.GetDecimal(33) : 0;
                            retorno.percentual_desconto = !leitura.IsDBNull(34) ? leitura.GetDecimal(34) : 0;
                            retorno.administradora_cartao_id = !leitura.IsDBNull(35) ? leitura.GetInt32(35) : 0;
                            retorno.forma_pagamento_nfe_id = !leitura.IsDBNull(36) ? leitura.GetString(36) : "";
                            retorno.codigo_adm_mfe_sat = !leitura.IsDBNull(37) ? leitura.GetString(37) : "";
                            retorno.pix_direto = !leitura.IsDBNull(38) ? leitura.GetString(38) : "";
                            retorno.comissao_venda = !leitura.IsDBNull(39) ? leitura.GetDecimal(39) : 0;
                            // finaliza_pv falls back to "N" rather than the empty string used for
                            // the other text columns, so a NULL comes back as "N".
                            retorno.finaliza_pv = !leitura.IsDBNull(40) ? leitura.GetString(40) : "N";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // null when the key was not found, so callers must check before use.
            return retorno;
        }

        /// <summary>
        /// Returns the key of a row whose name contains every space-separated word of nomeForma, or
        /// 0 when none match. Matching is substring-based through LIKE, the words may appear in any
        /// order, and case sensitivity follows the column's collation. With several matching rows,
        /// ExecuteScalar returns the first column of whichever row the server returns first, as the
        /// query has no ORDER BY.
        /// </summary>
        public int LocalizarIdPorNomeForma(string nomeForma)
        {
            try
            {
                using (SqlCommand _CommandSql = _connection.CreateCommand())
                {
                    _CommandSql.CommandType = CommandType.Text;
                    // Quebra a busca em palavras; todas precisam constar no nome
                    // ex: "Pix Qr Santander" casa "PIX QR Code Santander"
                    string[] palavras = nomeForma.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // One LIKE clause per word, joined with AND below.
                    List<string> clausulas = new List<string>();
                    for (int i = 0; i < palavras.Length; i++)
                    {
                        clausulas.Add(string.Format("nome_forma_pagamento LIKE @p{0}", i));
                        // Each word becomes its own numbered parameter wrapped in % wildcards.
                        // Example: "Pix Qr Santander" yields @p0 = "%Pix%", @p1 = "%Qr%" and @p2 =
                        // "%Santander%". Characters such as % or _ inside a word keep their LIKE
                        // meaning.
                        _CommandSql.Parameters.Add(string.Format("@p{0}", i), SqlDbType.VarChar).Value = "%" + palavras[i] + "%";
                    }
                    // An empty or all-space nomeForma produces no clauses, leaving the statement
                    // ending in WHERE, which SQL Server rejects, so the call throws; a null
                    // nomeForma throws at Trim before any query runs.
                    _CommandSql.CommandText = "SELECT forma_pagamento_id FROM forma_pagamento (NOLOCK) WHERE " + string.Join(" AND ", clausulas);
                    object resultado = _CommandSql.ExecuteScalar();
                    // ExecuteScalar returns null when no row matches; the DBNull test covers a
                    // NULL value in the first column.
                    if (resultado == null || resultado == DBNull.Value)
                    {
                        return 0;
                    }
                    return Convert.ToInt32(resultado);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public FormaPagamento LocalizarRegistroPorNomeForma(string FormaPagamento, SqlTransaction tran)
        {

            FormaPagamento retorno = null;
            try
            {
                using (SqlCommand _CommandSql = _connection.CreateCommand())
                {
                    _CommandSql.CommandType = CommandType.Text;
                    // Exact match, not LIKE: case handling follows the column's collation, and SQL
                    // Server ignores trailing spaces in = comparisons.
                    _CommandSql.CommandText = sSqlPadrao + " WHERE nome_forma_pagamento=@Id";
                    _CommandSql.Parameters.Add("@Id", SqlDbType.NVarChar).Value = FormaPagamento;
                    if (tran != null)
                    {
                        _CommandSql.Transaction = tran;
                    }
                    using (SqlDataReader leitura = _CommandSql.ExecuteReader())
                    {
                        // Only the first row is mapped, with the same ordinals and defaults as
                        // LocalizarRegistro, including the reads at 0, 1 and 23–30 that have no
                        // DBNull check.
                        if (leitura.HasRows)
                        {
                            retorno = new FormaPagamento();
                            leitura.Read();
                            retorno.forma_pagamento_id = leitura.GetInt32(0);
                            retorno.nome_forma_pagamento = leitura.GetString(1);
                            retorno.plano_conta_venda_id = !leitura.IsDBNull(2) ? leitura.GetInt32(2) : 0;
                            retorno.centro_receita_venda_id = !leitura.IsDBNull(3) ? leitura.GetInt32(3) : 0;
                            retorno.conta_bancaria_venda_Id = !leitura.IsDBNull(4) ? leitura.GetInt32(4) : 0;
                            retorno.plano_conta_compra_id = !leitura.IsDBNull(5) ? leitura.GetInt32(5) : 0;
                            retorno.centro_custo_compra_id = !leitura.IsDBNull(6) ? leitura.GetInt32(6) : 0;
                            retorno.conta_bancaria_compra_Id = !leitura.IsDBNull(7) ? leitura.GetInt32(7) : 0;
                            retorno.plano_conta_pagamento_id = !leitura.IsDBNull(8) ? leitura.GetInt32(8) : 0;
                            retorno.centro_custo_pagamento_id = !leitura.IsDBNull(9) ? leitura.GetInt32(9) : 0;
                            retorno.conta_bancaria_pagamento_Id = !leitura.IsDBNull(10) ? leitura.GetInt32(10) : 0;
                            retorno.hitorico_pagamento_Id = !leitura.IsDBNull(11) ? leitura.GetInt32(11) : 0;
                            retorno.plano_conta_recebimento_id = !leitura.IsDBNull(12) ? leitura.GetInt32(12) : 0;
                            retorno.centro_receita_recebimento_id = !leitura.IsDBNull(13) ? leitura.GetInt32(13) : 0;
                            retorno.conta_bancaria_recebimento_Id = !leitura.IsDBNull(14) ? leitura.GetInt32(14) : 0;
                            retorno.hitorico_recebimento_Id = !leitura.IsDBNull(15) ? leitura.GetInt32(15) : 0;
                            retorno.destino = !leitura.IsDBNull(16) ? leitura.GetString(16) : "";
                            retorno.exibir_conta_pagamento = !leitura.IsDBNull(17) ? leitura.GetString(17) : "";
                            retorno.exibir_conta_recebimento = !leitura.IsDBNull(18) ? leitura.GetString(18) : "";
                            retorno.tecla_fechamento = !leitura.IsDBNull(19) ? leitura.GetString(19) : "";
                            retorno.cartao = !leitura.IsDBNull(20) ? leitura.GetString(20) : "";
                            retorno.tef = !leitura.IsDBNull(21) ? leitura.GetString(21) : "";
                            retorno.inativo = !leitura.IsDBNull(22) ? leitura.GetString(22) : "";
                            retorno.departamento_venda_id = leitura.GetInt32(23);
                            retorno.departamento_compra_id = leitura.GetInt32(24);
                            retorno.departamento_recebimento_Id = leitura.GetInt32(25);
                            retorno.departamento_pagamento_id = leitura.GetInt32(26);
                            retorno.tipo_documento_id_compra_id = leitura.GetInt32(27);
                            retorno.tipo_documento_id_recebimento_Id = leitura.GetInt32(28);
                            retorno.tipo_documento_id_pagamento_Id = leitura.GetInt32(29);
                            retorno.tipo_documento_id_venda_id = leitura.GetInt32(30);
                            retorno.troco = !leitura.IsDBNull(31) ? leitura.GetString(31) : "";
                            retorno.tipo = !leitura.IsDBNull(32) ? leitura.GetString(32) : "";
                            retorno.valor_minimo_venda = !leitura.IsDBNull(33) ? leitura.GetDecimal(33) : 0;
                            retorno.percentual_desconto = !leitura.IsDBNull(34) ? leitura.GetDecimal(34) : 0;
                            retorno.administradora_cartao_id = !leitura.IsDBNull(35) ? leitura.GetInt32(35) : 0;
                            retorno.forma_pagamento_nfe_id = !leitura.IsDBNull(36) ? leitura.GetString(36) : "";
                            retorno.codigo_adm_mfe_sat = !leitura.IsDBNull(37) ? leitura.GetString(37) : "";
                            retorno.pix_direto = !leitura.IsDBNull(38) ? leitura.GetString(38) : "";
                            retorno.comissao_venda = !leitura.IsDBNull(39) ? leitura.GetDecimal(39) : 0;
                            retorno.finaliza_pv = !leitura.IsDBNull(40) ? leitura.GetString(40) : "N";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Runs sqlConsulta as written and returns its rows in a new DataTable whose columns come
        /// from the result set. SqlDataAdapter.Fill opens the connection if it is closed and closes
        /// it again afterwards, so this method also works on a closed connection. No parameters or
        /// transaction are attached, so any values must already be in the text.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand _CommandSql = _connection.CreateCommand())
            {
                _CommandSql.CommandType = CommandType.Text;
                _CommandSql.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(_CommandSql);
                    DataTable dt = new DataTable();
                    // Fill loads the first result set; an empty result yields a table with its
                    // columns and zero rows.
                    da.Fill(dt);
                    return dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Lazily yields one FormaPagamento per row of sSqlPadrao followed by cWHERE. Because of
        /// yield return nothing runs until the caller enumerates, and the command and reader stay
        /// open until enumeration finishes or the enumerator is disposed; the connection must be
        /// open at that time, and without MARS no other command can run on it during the loop.
        /// </summary>
        public IEnumerable<FormaPagamento> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // An empty cWHERE reads the whole table; otherwise cWHERE is appended verbatim
                // after sSqlPadrao's trailing space, so it must form valid SQL after the FROM
                // clause, such as "WHERE forma_pagamento_id > 10". A null cWHERE fails the == ""
                // test but concatenates as nothing, giving the same full-table query.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }
                // Breaking out of a foreach disposes the iterator, which runs these using blocks
                // and closes the reader; an enumerator that is never disposed keeps the reader,
                // and so the connection, busy.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Here every nullable column, departments and document types included,
                        // falls back to 0, "" or "N"; only ordinals 0 and 1 are read without a
                        // check. Each row builds a new object, so callers may keep earlier items
                        // after the loop advances.
                        yield return new POJOS.FormaPagamento()
                        {
                            forma_pagamento_id = reader.GetInt32(0),
                            nome_forma_pagamento = reader.GetString(1),
                            plano_conta_venda_id = !reader.IsDBNull(2) ? reader.GetInt32(2) : 0,
                            centro_receita_venda_id = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0,
                            conta_bancaria_venda_Id = !reader.IsDBNull(4) ? reader.GetInt32(4) : 0,
                            plano_conta_compra_id = !reader.IsDBNull(5) ? reader.GetInt32(5) : 0,
                            centro_custo_compra_id = !reader.IsDBNull(6) ? reader.GetInt32(6) : 0,
                            conta_bancaria_compra_Id = !reader.IsDBNull(7) ? reader.GetInt32(7) : 0,
                            plano_conta_pagamento_id = !reader.IsDBNull(8) ? reader.GetInt32(8) : 0,
                            centro_custo_pagamento_id = !reader.IsDBNull(9) ? reader.GetInt32(9) : 0,
                            conta_bancaria_pagamento_Id = !reader.IsDBNull(10) ? reader.GetInt32(10) : 0,
                            hitorico_pagamento_Id = !reader.IsDBNull(11) ? reader.GetInt32(11) : 0,
                            plano_conta_recebimento_id = !reader.IsDBNull(12) ? reader.GetInt32(12) : 0,
                            centro_receita_recebimento_id = !reader.IsDBNull(13) ? reader.GetInt32(13) : 0,
                            conta_bancaria_recebimento_Id = !reader.IsDBNull(14) ? reader.GetInt32(14) : 0,
                            hitorico_recebimento_Id = !reader.IsDBNull(15) ? reader.GetInt32(15) : 0,
                            destino = !reader.IsDBNull(16) ? reader.GetString(16) : "",
                            exibir_conta_pagamento = !reader.IsDBNull(17) ? reader.GetString(17) : "",
                            exibir_conta_recebimento = !reader.IsDBNull(18) ? reader.GetString(18) : "",
                            tecla_fechamento = !reader.IsDBNull(19) ? reader.GetString(19) : "",
                            cartao = !reader.IsDBNull(20) ? reader.GetString(20) : "",
                            tef = !reader.IsDBNull(21) ? reader.GetString(21) : "",
                            inativo = !reader.IsDBNull(22) ? reader.GetString(22) : "",
                            departamento_venda_id = !reader.IsDBNull(23) ? reader.GetInt32(23) : 0,
                            departamento_compra_id = !reader.IsDBNull(24) ? reader.GetInt32(24) : 0,
                            departamento_recebimento_Id = !reader.IsDBNull(25) ? reader.GetInt32(25) : 0,
                            departamento_pagamento_id = !reader.IsDBNull(26) ? reader.GetInt32(26) : 0,
                            tipo_documento_id_compra_id = !reader.IsDBNull(27) ? reader.GetInt32(27) : 0,
                            tipo_documento_id_recebimento_Id = !reader.IsDBNull(28) ? reader.GetInt32(28) : 0,
                            tipo_documento_id_pagamento_Id = !reader.IsDBNull(29) ? reader.GetInt32(29) : 0,
                            tipo_documento_id_venda_id = !reader.IsDBNull(30) ? reader.GetInt32(30) : 0,
                            troco = !reader.IsDBNull(31) ? reader.GetString(31) : "",
                            tipo = !reader.IsDBNull(32) ? reader.GetString(32) : "",
                            valor_minimo_venda = !reader.IsDBNull(33) ? reader.GetDecimal(33) : 0,
                            percentual_desconto = !reader.IsDBNull(34) ? reader.GetDecimal(34) : 0,
                            administradora_cartao_id = !reader.IsDBNull(35) ? reader.GetInt32(35) : 0,
                            forma_pagamento_nfe_id = !reader.IsDBNull(36) ? reader.GetString(36) : "",
                            codigo_adm_mfe_sat = !reader.IsDBNull(37) ? reader.GetString(37) : "",
                            pix_direto = !reader.IsDBNull(38) ? reader.GetString(38) : "",
                            comissao_venda = !reader.IsDBNull(39) ? reader.GetDecimal(39) : 0,
                            finaliza_pv = !reader.IsDBNull(40) ? reader.GetString(40) : "N",

                        };
                    }
                }
            }
        }

        public IEnumerable<POJOS.CargaMobileFormaPagamento> CargaMobileFormaPagamento(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // The text runs unchanged, with no parameters and no transaction attached.
                command.CommandText = Sql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new POJOS.CargaMobileFormaPagamento()
                        {
                            codcondpagto = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            descricao = !reader.IsDBNull(1) ? reader.GetString(1) : "",

                        };
                    }
                }
            }
        }
    }
}
