/*
 * Reads and writes rows of the sngpc_movimento table and answers quantity sums per product and lot
 * through ADO.NET commands on one SqlConnection supplied by the caller. InserirRegistro creates a
 * movement linked to a pre-sale, AtualizarPreVendaID can relink a single movement, and
 * AtualizarNF_SaidaID later stamps every movement of a pre-sale with an outgoing invoice id. That
 * stamp changes which sum a row feeds: rows with no invoice and a non-empty motivo_baixa count in
 * RetornaQuantidadeBaixa, and rows with a positive invoice id count in RetornaQuantidadeVenda. The
 * read methods share one SELECT whose column order the readers rely on by ordinal.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    /// <summary>
    /// Data access object for sngpc_movimento; every method runs synchronously on the shared
    /// connection, which must already be open when a method is called.
    /// </summary>
    public class SNGPC_MovimentoDAO : IDao<SNGPC_Movimento>, IDisposable
    {
        /// <summary>
        /// Connection supplied by the caller; this class never opens or closes it.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT a.sngpc_movimento_id,   a.nf_saida_id,   a.pre_venda_id,   a.produto_id,   P.nome_produto,    u.sigla_saida,     b.registro_ms,     b.classe_terapeutica,    a.lote,    a.data_movimento,  a.quantidade,   a.medico_id,   a.tipo_receituario,   a.numeracao_notificacao,   a.data_prescricao,   a.nome_comprador,   a.tipo_documento,   a.numero_documento,   a.orgao_expedidor,   a.uf_documento,   a.tipo_uso,   a.idade,   a.sexo,   a.cid,   a.nome_paciente,   a.motivo_baixa   FROM SNGPC_MOVIMENTO A(NOLOCK)  INNER JOIN PRODUTO P(NOLOCK) ON A.PRODUTO_ID = P.PRODUTO_ID  INNER JOIN PRODUTO_MEDICAMENTO B (NOLOCK) ON A.PRODUTO_ID = B.PRODUTO_ID  INNER JOIN UNIDADE_MEDIDA U (NOLOCK) ON B.UNIDADE_MEDIDA_ID = U.UNIDADE_MEDIDA_ID ";
        /// <summary>
        /// Only stores the reference; no query runs until a method is called.
        /// </summary>
        public SNGPC_MovimentoDAO(SqlConnection connection)
        {
            this._connection = connection;
        }
        /// <summary>
        /// Inserts one movement, writes the new identity into model.sngpc_movimento_id and returns
        /// the same instance. nf_saida_id is not part of the insert; AtualizarNF_SaidaID sets it
        /// later by pre-sale.
        /// </summary>
        public SNGPC_Movimento InserirRegistro(SNGPC_Movimento model)
        {
            try
            {
                // No transaction is assigned, so SqlClient rejects this command if the connection
                // has a pending local transaction; the insert and update run outside any caller
                // transaction.
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = System.Data.CommandType.Text;
                    // SCOPE_IDENTITY runs in the same batch, so it returns the identity created by
                    // this INSERT in this scope and not one created by a trigger.
                    Command.CommandText = "INSERT INTO sngpc_movimento(pre_venda_id,produto_id,lote,medico_id,tipo_receituario,numeracao_notificacao,data_prescricao,nome_comprador,  tipo_documento, numero_documento, orgao_expedidor, uf_documento, tipo_uso, idade, sexo, cid, nome_paciente, quantidade, motivo_baixa,  data_movimento, usuario_cadastro_id, empresa_id )  VALUES(@pre_venda_id,@produto_id,@lote,@medico_id,@tipo_receituario,@numeracao_notificacao,@data_prescricao,@nome_comprador,  @tipo_documento, @numero_documento, @orgao_expedidor, @uf_documento, @tipo_uso, @idade, @sexo, @cid, @nome_paciente, @quantidade, @motivo_baixa,  @data_movimento, @usuario_cadastro_id, @empresa_id); SET @id = SCOPE_IDENTITY()";
                    Command.Parameters.Add("@pre_venda_id", System.Data.SqlDbType.Int).Value = model.pre_venda_id;
                    Command.Parameters.Add("@medico_id", System.Data.SqlDbType.Int).Value = model.medico_id;
                    Command.Parameters.Add("@motivo_baixa", System.Data.SqlDbType.NVarChar).Value = model.motivo_baixa;
                    Command.Parameters.Add("@tipo_receituario", System.Data.SqlDbType.NVarChar).Value = model.tipo_receituario;
                    Command.Parameters.Add("@numeracao_notificacao", System.Data.SqlDbType.NVarChar).Value = model.numeracao_notificacao;                   
                    Command.Parameters.Add("@nome_comprador", System.Data.SqlDbType.NVarChar).Value = model.nome_comprador;
                    Command.Parameters.Add("@tipo_documento", System.Data.SqlDbType.NVarChar).Value = model.tipo_documento;
                    Command.Parameters.Add("@numero_documento", System.Data.SqlDbType.NVarChar).Value = model.numero_documento;
                    Command.Parameters.Add("@orgao_expedidor", System.Data.SqlDbType.NVarChar).Value = model.orgao_expedidor;
                    Command.Parameters.Add("@uf_documento", System.Data.SqlDbType.NVarChar).Value = model.uf_documento;
                    Command.Parameters.Add("@tipo_uso", System.Data.SqlDbType.NVarChar).Value = model.tipo_uso;
                    Command.Parameters.Add("@idade", System.Data.SqlDbType.Int).Value = model.idade;
                    Command.Parameters.Add("@sexo", System.Data.SqlDbType.NVarChar).Value = model.sexo;
                    Command.Parameters.Add("@cid", System.Data.SqlDbType.NVarChar).Value = model.cid;                   
                    Command.Parameters.Add("@nome_paciente", System.Data.SqlDbType.NVarChar).Value = model.nome_paciente;
                    Command.Parameters.Add("@quantidade", System.Data.SqlDbType.Decimal).Value = model.quantidade;
                    Command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    Command.Parameters.Add("@lote", System.Data.SqlDbType.NVarChar).Value = model.lote;
                    Command.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;
                    Command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.empresa_id;
                    Command.Parameters.Add("@data_movimento", System.Data.SqlDbType.DateTime).Value = model.data_movimento;
                    // A null Value on a SqlParameter counts as a parameter that was never
                    // supplied, so a missing prescription date has to be sent as DBNull.Value to
                    // store SQL NULL.
                    if (model.data_prescricao != null)
                    {
                        Command.Parameters.Add("@data_prescricao", System.Data.SqlDbType.DateTime).Value = model.data_prescricao;
                    }
                    else
                    {
                        Command.Parameters.Add("@data_prescricao", System.Data.SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    // AddWithValue with the int 0 creates an Int parameter; marking it Output lets
                    // the SET @id in the batch send the identity back.
                    Command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    Command.ExecuteNonQuery();
                    // The output value is only filled after ExecuteNonQuery returns, for example
                    // an identity of 57 becomes model.sngpc_movimento_id = 57.
                    model.sngpc_movimento_id = Convert.ToInt32(Command.Parameters["@id"].Value);
                }
            }
            catch (Exception Erro)
            {

                // Passes the method label and error text to MsgErroException before rethrowing, so
                // the caller still receives the failure.
                MsgErroException.GeraMsgException("Metodo : sngpc_inventario.InsereRegistro\n Erro :" + Erro.Message);
                throw Erro;
            }

            return model;
        }
        /// <summary>
        /// Overwrites the listed columns of the row whose id is model.sngpc_movimento_id.
        /// pre_venda_id, nf_saida_id, data_prescricao, usuario_cadastro_id and empresa_id are not
        /// in the SET list and keep their stored values. A missing id updates nothing and raises no
        /// error.
        /// </summary>
        public void AtualizarRegistro(SNGPC_Movimento model)
        {
            try
            {
                using (SqlCommand Command = this._connection.CreateCommand())
                {
                    Command.CommandType = System.Data.CommandType.Text;
                    Command.CommandText = " UPDATE sngpc_movimento " +
                     "     SET quantidade = @quantidade, " +
                     "       produto_id = @produto_id, " +
                     "       medico_id = @medico_id ,  " +
                     "       tipo_receituario = @tipo_receituario ,  " +
                     "       numeracao_notificacao = @numeracao_notificacao ,  " +
                     "       nome_comprador = @nome_comprador ,  " +
                     "       tipo_documento = @tipo_documento ,  " +
                     "       numero_documento = @numero_documento ,  " +
                     "       orgao_expedidor = @orgao_expedidor ,  " +
                     "       uf_documento = @uf_documento ,  " +
                     "       tipo_uso = @tipo_uso ,  " +
                     "       idade = @idade ,   " +
                     "       motivo_baixa = @motivo_baixa,  " +
                     "       sexo = @sexo ,   " +
                     "       cid = @cid ,   " +
                     "       nome_paciente = @nome_paciente ,  " +
                     "       lote = @lote,  " +
                     "    data_movimento = @data_movimento  " +
                     "   WHERE sngpc_movimento_id = @sngpc_movimento_id";

                    Command.Parameters.Add("@motivo_baixa", System.Data.SqlDbType.NVarChar).Value = model.motivo_baixa;
                    Command.Parameters.Add("@pre_venda_id", System.Data.SqlDbType.Int).Value = model.pre_venda_id;
                    Command.Parameters.Add("@medico_id", System.Data.SqlDbType.Int).Value = model.medico_id;
                    Command.Parameters.Add("@tipo_receituario", System.Data.SqlDbType.NVarChar).Value = model.tipo_receituario;
                    Command.Parameters.Add("@numeracao_notificacao", System.Data.SqlDbType.NVarChar).Value = model.numeracao_notificacao;
                    Command.Parameters.Add("@nome_comprador", System.Data.SqlDbType.NVarChar).Value = model.nome_comprador;
                    Command.Parameters.Add("@tipo_documento", System.Data.SqlDbType.NVarChar).Value = model.tipo_documento;
                    Command.Parameters.Add("@numero_documento", System.Data.SqlDbType.NVarChar).Value = model.numero_documento;
                    Command.Parameters.Add("@orgao_expedidor", System.Data.SqlDbType.NVarChar).Value = model.orgao_expedidor;
                    Command.Parameters.Add("@uf_documento", System.Data.SqlDbType.NVarChar).Value = model.uf_documento;
                    Command.Parameters.Add("@tipo_uso", System.Data.SqlDbType.NVarChar).Value = model.tipo_uso;
                    Command.Parameters.Add("@idade", System.Data.SqlDbType.Int).Value = model.idade;
                    Command.Parameters.Add("@sexo", System.Data.SqlDbType.NVarChar).Value = model.sexo;
                    Command.Parameters.Add("@cid", System.Data.SqlDbType.NVarChar).Value = model.cid;
                    Command.Parameters.Add("@nome_paciente", System.Data.SqlDbType.NVarChar).Value = model.nome_paciente;
                    Command.Parameters.Add("@quantidade", System.Data.SqlDbType.Decimal).Value = model.quantidade;
                    Command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    Command.Parameters.Add("@lote", System.Data.SqlDbType.NVarChar).Value = model.lote;
                    Command.Parameters.Add("@data_movimento", System.Data.SqlDbType.DateTime).Value = model.data_movimento;
                    // The WHERE key; when it is 0 or an unknown id, no row matches.
                    Command.Parameters.Add("@sngpc_movimento_id", System.Data.SqlDbType.Int).Value = model.sngpc_movimento_id;
                    Command.ExecuteNonQuery();
                }
            }
            catch (Exception Erro)
            {

                MsgErroException.GeraMsgException("Metodo : sngpc_inventario.AtualizarRegistro\n Erro :" + Erro.Message);
                throw Erro;
            }

        }
        /// <summary>
        /// Releases nothing; the connection stays open and remains the caller's to close.
        /// </summary>
        public void Dispose()
        {
        }
        /// <summary>
        /// Deletes one movement by model.sngpc_movimento_id and returns true only when a row was
        /// removed. A non-null Tran enlists the command in the caller's transaction, so the delete
        /// commits or rolls back with it.
        /// </summary>
        public bool ExcluirRegistro(SNGPC_Movimento model, SqlTransaction Tran)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand Command = this._connection.CreateCommand())
                {
                    Command.CommandType = System.Data.CommandType.Text;
                    Command.CommandText = "DELETE FROM sngpc_movimento WHERE sngpc_movimento_id=@Id";
                    Command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.sngpc_movimento_id;
                    // SqlClient requires the command to carry the connection's open transaction,
                    // so callers inside a transaction must pass it here.
                    if (Tran != null)
                    {
                        Command.Transaction = Tran;
                    }

                    // ExecuteNonQuery reports affected rows; 0 means the id was not found and the
                    // method returns false.
                    if (Command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }

                }
            }
            catch (Exception Erro)
            {
                throw Erro;
            }
            return retorno;
        }
        /// <summary>
        /// Deletes every movement of one pre-sale and returns true if at least one was removed.
        /// </summary>
        public bool ExcluirRegistroTudoPV(int pre_venda_id, SqlTransaction Tran)
        {
            bool retorno = false;
            // 0 is what the readers map a NULL pre_venda_id to, so it is rejected before any SQL
            // runs and never matches a real pre-sale.
            if (pre_venda_id == 0)
                return false;

            try
            {
                using (SqlCommand Command = this._connection.CreateCommand())
                {
                    Command.CommandType = System.Data.CommandType.Text;
                    Command.CommandText = "DELETE FROM sngpc_movimento WHERE pre_venda_id=@Id";
                    Command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = pre_venda_id;
                    if (Tran != null)
                    {
                        Command.Transaction = Tran;
                    }

                    if (Command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }

                }
            }
            catch (Exception Erro)
            {
                throw Erro;
            }
            return retorno;
        }
        /// <summary>
        /// Deletes every movement stamped with one outgoing invoice and returns true if at least
        /// one was removed.
        /// </summary>
        public bool ExcluirRegistroTudoNF(int nf_saida_id, SqlTransaction Tran)
        {
            bool retorno = false;
            // Same guard as the pre-sale delete: 0 stands for no invoice and returns false without
            // touching the database.
            if (nf_saida_id == 0)
                return false;
            try
            {
                using (SqlCommand Command = this._connection.CreateCommand())
                {
                    Command.CommandType = System.Data.CommandType.Text;
                    Command.CommandText = "DELETE FROM sngpc_movimento WHERE nf_saida_id=@Id";
                    Command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = nf_saida_id;
                    if (Tran != null)
                    {
                        Command.Transaction = Tran;
                    }

                    if (Command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }

                }
            }
            catch (Exception Erro)
            {
                throw Erro;
            }
            return retorno;
        }
        /// <summary>
        /// Points a single movement at a pre-sale, matched by movement id; returns false when that
        /// id does not exist.
        /// </summary>
        public bool AtualizarPreVendaID(int pre_venda_id,int sngpc_movimento_id, SqlTransaction Tran)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand Command = this._connection.CreateCommand())
                {
                    Command.CommandType = System.Data.CommandType.Text;
                    Command.CommandText = "update sngpc_movimento set pre_venda_id =  @pre_venda_id WHERE sngpc_movimento_id=@Id";
                    Command.Parameters.Add("@pre_venda_id", System.Data.SqlDbType.Int).Value = pre_venda_id;
                    Command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = sngpc_movimento_id;
                    if (Tran != null)
                    {
                        Command.Transaction = Tran;
                    }

                    if (Command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }

                }
            }
            catch (Exception Erro)
            {
                throw Erro;
            }
            return retorno;
        }
        /// <summary>
        /// Stamps an outgoing invoice id on every movement of a pre-sale, matched by pre_venda_id
        /// and not by movement id. After this, those rows count in RetornaQuantidadeVenda instead
        /// of RetornaQuantidadeBaixa. Returns true if at least one row was updated.
        /// </summary>
        public bool AtualizarNF_SaidaID(int pre_venda_id, int nf_saida_id, SqlTransaction Tran)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand Command = this._connection.CreateCommand())
                {
                    Command.CommandType = System.Data.CommandType.Text;
                    // Writing one invoice id to all rows of the pre-sale keeps them together, so
                    // ExcluirRegistroTudoNF can later delete them as a group.
                    Command.CommandText = "update sngpc_movimento set nf_saida_id =  @nf_saida_id WHERE pre_venda_id=@Id";
                    Command.Parameters.Add("@nf_saida_id", System.Data.SqlDbType.Int).Value = nf_saida_id;
                    Command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = pre_venda_id;
                    if (Tran != null)
                    {
                        Command.Transaction = Tran;
                    }

                    if (Command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }

                }
            }
            catch (Exception Erro)
            {
                throw Erro;
            }
            return retorno;
        }
        /// <summary>
        /// Looks up one movement by primary key, using only Keys[0]; extra keys are ignored and an
        /// empty array throws IndexOutOfRangeException. Returns null when no row matches.
        /// </summary>
        public SNGPC_Movimento LocalizarRegistro(params object[] Keys)
        {
            SNGPC_Movimento retorno = null;
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = System.Data.CommandType.Text;
                    Command.CommandText = sSqlPadrao + " WHERE sngpc_movimento_id=@Id";
                    // Keys[0] is boxed, so it has to convert to an int when the command executes,
                    // or the call fails at that point.
                    Command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader resultado = Command.ExecuteReader())
                    {
                        // HasRows is false when the id is unknown, so retorno stays null and no
                        // object is built.
                        if (resultado.HasRows)
                        {
                            retorno = new SNGPC_Movimento();
                            resultado.Read();
                            // Columns 0 and 3 are read without a null check: 0 is the primary key
                            // and 3 is a join key that the INNER JOIN guarantees is present.
                            retorno.sngpc_movimento_id = resultado.GetInt32(0);
                            retorno.nf_saida_id = !resultado.IsDBNull(1) ? resultado.GetInt32(1) : 0;
                            retorno.pre_venda_id = !resultado.IsDBNull(2) ? resultado.GetInt32(2) : 0;
                            retorno.produto_id = resultado.GetInt32(3);
                            retorno.nome_produto = !resultado.IsDBNull(4) ? resultado.GetString(4) : "";
                            // Column 5 is the unit's sigla_saida and is stored in unidade_anvisa.
                            retorno.unidade_anvisa = !resultado.IsDBNull(5) ? resultado.GetString(5) : "";
                            retorno.registro_ms = !resultado.IsDBNull(6) ? resultado.GetString(6) : "";
                            retorno.classe_terapeutica = !resultado.IsDBNull(7) ? resultado.GetString(7) : "";
                            retorno.lote = !resultado.IsDBNull(8) ? resultado.GetString(8) : "";
                            // NULL dates become null rather than a default date; NULL numbers
                            // become 0 and NULL texts become "", so callers cannot tell a stored 0
                            // or empty text from NULL.
                            retorno.data_movimento = !resultado.IsDBNull(9) ? resultado.GetDateTime(9) : (DateTime?)null; ;
                            retorno.quantidade = !resultado.IsDBNull(10) ? resultado.GetDecimal(10) : 0;
                            retorno.medico_id = !resultado.IsDBNull(11) ? resultado.GetInt32(11) : 0;
                            retorno.tipo_receituario = !resultado.IsDBNull(12) ? resultado.GetString(12) : "";
                            retorno.numeracao_notificacao = !resultado.IsDBNull(13) ? resultado.GetString(13) : "";
                            retorno.data_prescricao = !resultado.IsDBNull(14) ? resultado.GetDateTime(14) : (DateTime?)null;
                            retorno.nome_comprador = !resultado.IsDBNull(15) ? resultado.GetString(15) : "";                           
                            retorno.tipo_documento = !resultado.IsDBNull(16) ? resultado.GetString(16) : "";
                            retorno.numero_documento = !resultado.IsDBNull(17) ? resultado.GetString(17) : "";
                            retorno.orgao_expedidor = !resultado.IsDBNull(18) ? resultado.GetString(18) : "";
                            retorno.uf_documento = !resultado.IsDBNull(19) ? resultado.GetString(19) : "";
                            retorno.tipo_uso = !resultado.IsDBNull(20) ? resultado.GetString(20) : "";
                            retorno.idade = !resultado.IsDBNull(21) ? resultado.GetInt32(21) : 0;
                            retorno.sexo = !resultado.IsDBNull(22) ? resultado.GetString(22) : "";
                            retorno.cid = !resultado.IsDBNull(23) ? resultado.GetString(23) : "";
                            retorno.nome_paciente = !resultado.IsDBNull(24) ? resultado.GetString(24) : "";
                            retorno.motivo_baixa = !resultado.IsDBNull(25) ? resultado.GetString(25) : "";
                        }
                    }
                }
            }
            catch (Exception Erro)
            {
                throw Erro;
            }
            return retorno;
        }

        /// <summary>
        /// Returns the most recent data_inventario for the company from sngpc_inventario, or null
        /// if it has no inventory rows or the latest date is NULL.
        /// </summary>
        public DateTime? UltimaDataInventario(int EmpresaID)
        {
            DateTime? retorno = null;
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = System.Data.CommandType.Text;
                    // ORDER BY DESC with TOP 1 picks the latest date. The RetornaQuantidade
                    // methods take a non-nullable DateTime for the same role, so a null result
                    // here has to be handled before calling them.
                    string cw = "SELECT TOP 1  data_inventario FROM sngpc_inventario (nolock) where empresa_id = @empresa_id ORDER BY data_inventario DESC";
                    Command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = EmpresaID;
                    Command.CommandText = cw;
                    using (SqlDataReader resultado = Command.ExecuteReader())
                    {
                        // With no inventory rows the reader is empty and retorno stays null.
                        if (resultado.HasRows)
                        {
                            resultado.Read();
                            retorno = !resultado.IsDBNull(0) ? resultado.GetDateTime(0) : (DateTime?)null;                            
                        }
                    }
                }
            }
            catch (Exception Erro)
            {
                throw Erro;
            }
            return retorno;
        }

        /// <summary>
        /// Sums quantidade of movements for the product, lot and company dated on or after the
        /// given date that have no invoice and a non-empty motivo_baixa. Returns 0 when nothing
        /// matches.
        /// </summary>
        public decimal RetornaQuantidadeBaixa(int produto_id, string _lote, int EmpresaID, DateTime DataUltimoInventario)
        {
            decimal retorno = 0;
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = System.Data.CommandType.Text;
                    // A SUM without GROUP BY always returns one row, which is NULL when no rows
                    // match. motivo_baixa <> '' also leaves out NULL reasons, because a comparison
                    // with NULL is not true. The date bound is inclusive, so a movement stamped
                    // exactly at the inventory time is counted.
                    string cw = "SELECT sum(quantidade)   FROM sngpc_movimento (nolock) where data_movimento >= @data_inventario and empresa_id = @empresa_id and lote = @lote AND produto_id = @produto_id and nf_saida_id is null and motivo_baixa <> ''";
                    Command.Parameters.Add("@lote", System.Data.SqlDbType.NVarChar).Value = _lote;
                    Command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = produto_id;
                    Command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = EmpresaID;                   
                    Command.Parameters.Add("@data_inventario", System.Data.SqlDbType.DateTime).Value = DataUltimoInventario;
                    Command.CommandText = cw;
                    using (SqlDataReader resultado = Command.ExecuteReader())
                    {
                        if (resultado.HasRows)
                        {
                            resultado.Read();
                            // The NULL sum of an empty match becomes 0; for example rows of 3 and
                            // 2.5 give 5.5, and no rows give 0.
                            retorno = !resultado.IsDBNull(0) ? resultado.GetDecimal(0) : 0;                          
                        }
                    }
                }
            }
            catch (Exception Erro)
            {
                throw Erro;
            }
            return retorno;
        }
        /// <summary>
        /// Sums quantidade of movements for the product, lot and company dated on or after the
        /// given date that carry an invoice id above 0. A row stamped by AtualizarNF_SaidaID moves
        /// into this sum even if it has a motivo_baixa.
        /// </summary>
        public decimal RetornaQuantidadeVenda(int produto_id, string _lote, int EmpresaID, DateTime DataUltimoInventario)
        {
            decimal retorno = 0;
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = System.Data.CommandType.Text;
                    // nf_saida_id > 0 excludes NULL and 0, so rows still waiting for an invoice
                    // are not counted here.
                    string cw = "SELECT sum(quantidade)   FROM sngpc_movimento (nolock) where data_movimento >= @data_inventario and empresa_id = @empresa_id AND lote = @lote AND produto_id = @produto_id and nf_saida_id > 0 ";
                    Command.Parameters.Add("@lote", System.Data.SqlDbType.NVarChar).Value = _lote;
                    Command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = produto_id;
                    Command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = EmpresaID;
                    Command.Parameters.Add("@data_inventario", System.Data.SqlDbType.DateTime).Value = DataUltimoInventario;
                    Command.CommandText = cw;
                    using (SqlDataReader resultado = Command.ExecuteReader())
                    {
                        if (resultado.HasRows)
                        {
                            resultado.Read();
                            retorno = !resultado.IsDBNull(0) ? resultado.GetDecimal(0) : 0;
                        }
                    }
                }
            }
            catch (Exception Erro)
            {
                throw Erro;
            }
            return retorno;
        }
        /// <summary>
        /// Sums quantidade_unitaria of incoming invoice items for the product and lot. The date and
        /// company filters use the invoice header joined through nf_entrada_id, whose company
        /// column is empresaid. Returns 0 when nothing matches.
        /// </summary>
        public decimal RetornaQuantidadeEntrada(int produto_id, string _lote, int EmpresaID, DateTime DataUltimoInventario)
        {
            decimal retorno = 0;
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = System.Data.CommandType.Text;
                    // An item counts only when its header's data_entrada is on or after the given
                    // date; an item whose header row is missing is dropped by the INNER JOIN.
                    string cw = "SELECT sum(quantidade_unitaria)   FROM nf_entrada_itens a  (nolock)  INNER JOIN nf_entrada b  (nolock)  on a.nf_entrada_id = b.nf_entrada_id where b.data_entrada >= @data_inventario and b.empresaid = @empresa_id AND a.lote = @lote AND a.produto_id = @produto_id ";
                    Command.Parameters.Add("@lote", System.Data.SqlDbType.NVarChar).Value = _lote;
                    Command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = produto_id;
                    Command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = EmpresaID;
                    Command.Parameters.Add("@data_inventario", System.Data.SqlDbType.DateTime).Value = DataUltimoInventario;
                    Command.CommandText = cw;
                    using (SqlDataReader resultado = Command.ExecuteReader())
                    {
                        if (resultado.HasRows)
                        {
                            resultado.Read();
                            retorno = !resultado.IsDBNull(0) ? resultado.GetDecimal(0) : 0;
                        }
                    }
                }
            }
            catch (Exception Erro)
            {
                throw Erro;
            }
            return retorno;
        }
        /// <summary>
        /// Sums every sngpc_inventario quantity for the product, lot and company with no date
        /// filter, so each inventory date for that lot adds to the total. Returns 0 when there are
        /// none.
        /// </summary>
        public decimal RetornaQuantidadeInventario(int produto_id, string _lote, int EmpresaID)
        {
            decimal retorno = 0;
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = System.Data.CommandType.Text;
                    // Like the other sums, an empty match gives one NULL row, which the reader
                    // turns into 0.
                    string cw = "SELECT sum(quantidade)   FROM sngpc_inventario (nolock) where empresa_id = @empresa_id AND lote = @lote AND produto_id = @produto_id ";
                    Command.Parameters.Add("@lote", System.Data.SqlDbType.NVarChar).Value = _lote;
                    Command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = produto_id;
                    Command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = EmpresaID;
                    Command.CommandText = cw;
                    using (SqlDataReader resultado = Command.ExecuteReader())
                    {
                        if (resultado.HasRows)
                        {
                            resultado.Read();
                            retorno = !resultado.IsDBNull(0) ? resultado.GetDecimal(0) : 0;
                        }
                    }
                }
            }
            catch (Exception Erro)
            {
                throw Erro;
            }
            return retorno;
        }
        /// <summary>
        /// Iterator that streams movements from the base SELECT with cWHERE appended as raw SQL.
        /// Nothing executes until enumeration starts, and the connection must still be open then.
        /// The reader keeps the connection busy until the enumeration ends or the enumerator is
        /// disposed.
        /// </summary>
        public IEnumerable<SNGPC_Movimento> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // An empty cWHERE returns all rows. A null cWHERE gives the same text, since
                // concatenating null adds nothing. Otherwise cWHERE must start with a clause such
                // as WHERE, because it is appended right after the last join.
                if(cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }              
                // The reader stays open across each yield return, so the caller must finish or
                // dispose the enumeration before running another command on the connection unless
                // it allows multiple active result sets.
                using (SqlDataReader resultado = command.ExecuteReader())
                {
                    while (resultado.Read())
                    {
                        // Uses the same ordinal mapping and NULL defaults as LocalizarRegistro;
                        // both must change together if sSqlPadrao changes.
                        SNGPC_Movimento retorno = new SNGPC_Movimento
                        {
                            sngpc_movimento_id = resultado.GetInt32(0),
                            nf_saida_id = !resultado.IsDBNull(1) ? resultado.GetInt32(1) : 0,
                            pre_venda_id = !resultado.IsDBNull(2) ? resultado.GetInt32(2) : 0,
                            produto_id = resultado.GetInt32(3)
                        };
                        retorno.nome_produto = !resultado.IsDBNull(4) ? resultado.GetString(4) : "";
                        retorno.unidade_anvisa = !resultado.IsDBNull(5) ? resultado.GetString(5) : "";
                        retorno.registro_ms = !resultado.IsDBNull(6) ? resultado.GetString(6) : "";
                        retorno.classe_terapeutica = !resultado.IsDBNull(7) ? resultado.GetString(7) : "";
                        retorno.lote = !resultado.IsDBNull(8) ? resultado.GetString(8) : "";
                        retorno.data_movimento = !resultado.IsDBNull(9) ? resultado.GetDateTime(9) : (DateTime?)null; ;
                        retorno.quantidade = !resultado.IsDBNull(10) ? resultado.GetDecimal(10) : 0;
                        retorno.medico_id = !resultado.IsDBNull(11) ? resultado.GetInt32(11) : 0;
                        retorno.tipo_receituario = !resultado.IsDBNull(12) ? resultado.GetString(12) : "";
                        retorno.numeracao_notificacao = !resultado.IsDBNull(13) ? resultado.GetString(13) : "";
                        retorno.data_prescricao = !resultado.IsDBNull(14) ? resultado.GetDateTime(14) : (DateTime?)null;
                        retorno.nome_comprador = !resultado.IsDBNull(15) ? resultado.GetString(15) : "";
                        retorno.tipo_documento = !resultado.IsDBNull(16) ? resultado.GetString(16) : "";
                        retorno.numero_documento = !resultado.IsDBNull(17) ? resultado.GetString(17) : "";
                        retorno.orgao_expedidor = !resultado.IsDBNull(18) ? resultado.GetString(18) : "";
                        retorno.uf_documento = !resultado.IsDBNull(19) ? resultado.GetString(19) : "";
                        retorno.tipo_uso = !resultado.IsDBNull(20) ? resultado.GetString(20) : "";
                        retorno.idade = !resultado.IsDBNull(21) ? resultado.GetInt32(21) : 0;
                        retorno.sexo = !resultado.IsDBNull(22) ? resultado.GetString(22) : "";
                        retorno.cid = !resultado.IsDBNull(23) ? resultado.GetString(23) : "";
                        retorno.nome_paciente = !resultado.IsDBNull(24) ? resultado.GetString(24) : "";
                        retorno.motivo_baixa = !resultado.IsDBNull(25) ? resultado.GetString(25) : "";
                        // One new object per row, so the caller may keep earlier items while
                        // enumeration continues.
                        yield return retorno;
                    }
                }
            }
           
        }
        /// <summary>
        /// Materializes every movement with no filter into a list, which runs the whole query and
        /// closes the reader before returning.
        /// </summary>
        public List<SNGPC_Movimento> ListaTodosRegistros(SNGPC_Movimento model)
        {
            return new List<SNGPC_Movimento>(TodosRegistros(""));
        }
        /// <summary>
        /// Overload without a transaction; it deletes outside any transaction by passing null.
        /// </summary>
        public bool ExcluirRegistro(SNGPC_Movimento model)
        {
            return ExcluirRegistro(model, null);
        }
    }
}
