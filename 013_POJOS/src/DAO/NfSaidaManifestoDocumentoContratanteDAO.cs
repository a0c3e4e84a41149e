/*
 * Reads and writes four linked tables through one SqlConnection that the caller supplies and keeps
 * open: contracting parties of a manifest document, each party's payments, and each payment's
 * installments and bank data. Every insert writes the new identity back into its model and returns
 * that model. This is how a payment's id reaches the installment and bank rows inserted after it,
 * so the payment must be inserted first. Inserts and updates join the caller's transaction when
 * one is passed, while the deletes and reads never attach one. The list methods are iterators, so
 * each query runs only when its result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using NfSaidaManifestoDocumentoContratante = POJOS.NfSaidaManifestoDocumentoContratante;

namespace DAO
{
    /// <summary>
    /// Holds no state beyond the connection, and never opens, closes or disposes it, so one
    /// instance can serve many calls on that connection in sequence.
    /// </summary>
    public class NfSaidaManifestoDocumentoContratanteDAO
    {
        #region Atributos
        SqlConnection _connection;
        string sSqlPadrao = " SELECT nf_saida_manifesto_documento_contratante_id,            nf_saida_manifesto_documento_id ,         contratante_id     FROM nf_saida_manifesto_documento_contratante (NOLOCK) ";
        #endregion

        /// <summary>
        /// The connection must already be open when any method runs, because none of them opens it.
        /// </summary>
        public NfSaidaManifestoDocumentoContratanteDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public NfSaidaManifestoDocumentoContratante InserirRegistro(NfSaidaManifestoDocumentoContratante model, SqlTransaction tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // SET @id = SCOPE_IDENTITY() runs in the same batch as the INSERT. It
                    // therefore returns the identity this INSERT created in this scope, not one
                    // created by a trigger or by another session.
                    cmd.CommandText = " INSERT INTO nf_saida_manifesto_documento_contratante (contratante_id ,  nf_saida_manifesto_documento_id   ) VALUES (  @contratante_id ,  @nf_saida_manifesto_documento_id   ) SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@nf_saida_manifesto_documento_id", SqlDbType.Int).Value = model.nf_saida_manifesto_documento_id;
                    cmd.Parameters.Add("@contratante_id", SqlDbType.Int).Value = model.contratante_id;

                    // AddWithValue with 0 infers an Int parameter. As Output, it carries
                    // SCOPE_IDENTITY back once ExecuteNonQuery returns.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // With a null tran the statement runs on its own. Otherwise it joins the
                    // caller's transaction, which must belong to this same connection.
                    if (tran != null)
                        cmd.Transaction = tran;

                    cmd.ExecuteNonQuery();
                    // The identity is written into the model that the caller passed in. For
                    // example, a new row numbered 42 leaves
                    // model.nf_saida_manifesto_documento_contratante_id at 42 and returns that
                    // same object.
                    model.nf_saida_manifesto_documento_contratante_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Inserts one payment row. The id written back into the model is the
        /// nf_saida_manifesto_documento_pagamento_id that the installment and bank inserts require,
        /// so this call comes before them.
        /// </summary>
        public NfSaidaManifestoDocumentoPagamento InserirRegistroPagamento(NfSaidaManifestoDocumentoPagamento model, SqlTransaction tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " INSERT INTO nf_saida_manifesto_documento_pagamento (contratante_id ,  valor_contrato,  tipo_pagamento,  nf_saida_manifesto_documento_id   ) VALUES (  @contratante_id ,  @valor_contrato,  @tipo_pagamento,  @nf_saida_manifesto_documento_id   ) SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@nf_saida_manifesto_documento_id", SqlDbType.Int).Value = model.nf_saida_manifesto_documento_id;
                    cmd.Parameters.Add("@contratante_id", SqlDbType.Int).Value = model.contratante_id;
                    cmd.Parameters.Add("@tipo_pagamento", SqlDbType.Int).Value = model.tipo_pagamento;
                    cmd.Parameters.Add("@valor_contrato", SqlDbType.Decimal).Value = model.valor_contrato;
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (tran != null)
                        cmd.Transaction = tran;

                    cmd.ExecuteNonQuery();
                    model.nf_saida_manifesto_documento_pagamento_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Adds one installment under a payment that already exists.
        /// model.nf_saida_manifesto_documento_pagamento_id must hold the id that
        /// InserirRegistroPagamento returned.
        /// </summary>
        public NfSaidaManifestoDocumentoPagamentoFaturas InserirRegistroPagamentoFatura(NfSaidaManifestoDocumentoPagamentoFaturas model, SqlTransaction tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " INSERT INTO nf_saida_manifesto_documento_pagamento_fatura (nf_saida_manifesto_documento_pagamento_id ,  num_parcela,  valor_parcela,  vencimento_parcela   ) VALUES (  @nf_saida_manifesto_documento_pagamento_id ,  @num_parcela, @valor_parcela, @vencimento_parcela  ) SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@nf_saida_manifesto_documento_pagamento_id", SqlDbType.Int).Value = model.nf_saida_manifesto_documento_pagamento_id;
                    cmd.Parameters.Add("@num_parcela", SqlDbType.Int).Value = model.numParcela;
                    cmd.Parameters.Add("@valor_parcela", SqlDbType.Decimal).Value = model.valor_parcela;
                    // Boxing a null DateTime? yields null, so ?? sends DBNull.Value and the column
                    // is stored as NULL. A set date is sent as is.
                    cmd.Parameters.Add("@vencimento_parcela", SqlDbType.DateTime).Value = (object)model.vencimento_parcela ?? DBNull.Value;
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (tran != null)
                        cmd.Transaction = tran;

                    cmd.ExecuteNonQuery();
                    model.nf_saida_manifesto_documento_pagamento_fatura_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Adds one bank row under an existing payment. The same rule applies: the payment id must
        /// come from InserirRegistroPagamento.
        /// </summary>
        public NfSaidaManifestoDocumentoPagamentoBancos InserirRegistroPagamentoBanco(NfSaidaManifestoDocumentoPagamentoBancos model, SqlTransaction tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " INSERT INTO nf_saida_manifesto_documento_pagamento_banco (nf_saida_manifesto_documento_pagamento_id ,  cod_banco,  cod_agencia,  CNPJIPEF   ) VALUES (  @nf_saida_manifesto_documento_pagamento_id ,  @cod_banco,  @cod_agencia,  @CNPJIPEF  ) SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@nf_saida_manifesto_documento_pagamento_id", SqlDbType.Int).Value = model.nf_saida_manifesto_documento_pagamento_id;
                    // No size is given, so each parameter is sized from its string. A null string
                    // is not mapped to DBNull the way vencimento_parcela is, so the parameter is
                    // left without a value and execution throws.
                    cmd.Parameters.Add("@cod_banco", SqlDbType.NVarChar).Value = model.codBanco;
                    cmd.Parameters.Add("@cod_agencia", SqlDbType.NVarChar).Value = model.codAgencia;
                    cmd.Parameters.Add("@CNPJIPEF", SqlDbType.NVarChar).Value = model.CNPJIPEF;
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (tran != null)
                        cmd.Transaction = tran;

                    cmd.ExecuteNonQuery();
                    model.nf_saida_manifesto_documento_pagamento_banco_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        public void AtualizarRegistro(NfSaidaManifestoDocumentoContratante model, SqlTransaction Tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Only contratante_id changes; the document link stays as stored. The name
                    // @contrante_id appears in both the SQL and the Add call below, so renaming it
                    // means changing both places.
                    cmd.CommandText = " UPDATE nf_saida_manifesto_documento_contratante      SET contratante_id = @contrante_id     WHERE nf_saida_manifesto_documento_contratante_id = @nf_saida_manifesto_documento_contratante_id";

                    cmd.Parameters.Add("@contrante_id", SqlDbType.Int).Value = model.contratante_id;
                    cmd.Parameters.Add("@nf_saida_manifesto_documento_contratante_id", SqlDbType.Int).Value = model.nf_saida_manifesto_documento_contratante_id;

                    if (Tran != null)
                        cmd.Transaction = Tran;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Rewrites tipo_pagamento, valor_contrato and contratante_id of the payment whose id is in
        /// the model; the document id is left untouched. The affected-row count is ignored, so an
        /// unknown id changes nothing and raises no error.
        /// </summary>
        public void AtualizarRegistroPagamento(NfSaidaManifestoDocumentoPagamento model, SqlTransaction Tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE nf_saida_manifesto_documento_pagamento      SET tipo_pagamento = @tipo_pagamento,        valor_contrato = @valor_contrato,        contratante_id = @contrante_id     WHERE nf_saida_manifesto_documento_pagamento_id = @nf_saida_manifesto_documento_pagamento_id";

                    cmd.Parameters.Add("@contrante_id", SqlDbType.Int).Value = model.contratante_id;
                    cmd.Parameters.Add("@tipo_pagamento", SqlDbType.Int).Value = model.tipo_pagamento;
                    cmd.Parameters.Add("@valor_contrato", SqlDbType.Decimal).Value = model.valor_contrato;
                    cmd.Parameters.Add("@nf_saida_manifesto_documento_pagamento_id", SqlDbType.Int).Value = model.nf_saida_manifesto_documento_pagamento_id;

                    if (Tran != null)
                        cmd.Transaction = Tran;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Overwrites all three installment fields; a null vencimento_parcela clears the stored
        /// date. The row is found by nf_saida_manifesto_documento_pagamento_fatura_id.
        /// ListaContratantesPagamentoFatura does not fill that field, so the id must come from the
        /// insert.
        /// </summary>
        public void AtualizarRegistroPagamentoFaturas(NfSaidaManifestoDocumentoPagamentoFaturas model, SqlTransaction Tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE nf_saida_manifesto_documento_pagamento_fatura      SET num_parcela = @num_parcela,        valor_parcela = @valor_parcela,        vencimento_parcela = @vencimento_parcela   WHERE nf_saida_manifesto_documento_pagamento_fatura_id = @nf_saida_manifesto_documento_pagamento_fatura_id";
                    
                    cmd.Parameters.Add("@num_parcela", SqlDbType.Int).Value = model.numParcela;
                    cmd.Parameters.Add("@vencimento_parcela", SqlDbType.DateTime).Value = (object)model.vencimento_parcela ?? DBNull.Value;
                    cmd.Parameters.Add("@valor_parcela", SqlDbType.Decimal).Value = model.valor_parcela;
                    cmd.Parameters.Add("@nf_saida_manifesto_documento_pagamento_fatura_id", SqlDbType.Int).Value = model.nf_saida_manifesto_documento_pagamento_fatura_id;

                    if (Tran != null)
                        cmd.Transaction = Tran;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Overwrites the bank fields of the row named by
        /// nf_saida_manifesto_documento_pagamento_banco_id. ListaContratantesPagamentoBanco leaves
        /// that field at 0, so the caller must get the id from the insert.
        /// </summary>
        public void AtualizarRegistroPagamentoBancos(NfSaidaManifestoDocumentoPagamentoBancos model, SqlTransaction Tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE nf_saida_manifesto_documento_pagamento_banco      SET cod_banco = @cod_banco,        cod_agencia = @cod_agencia,        CNPJIPEF = @CNPJIPEF   WHERE nf_saida_manifesto_documento_pagamento_banco_id = @nf_saida_manifesto_documento_pagamento_banco_id";
                    
                    cmd.Parameters.Add("@cod_banco", SqlDbType.NVarChar).Value = model.codBanco;
                    cmd.Parameters.Add("@cod_agencia", SqlDbType.NVarChar).Value = model.codAgencia;
                    cmd.Parameters.Add("@CNPJIPEF", SqlDbType.NVarChar).Value = model.CNPJIPEF;
                    cmd.Parameters.Add("@nf_saida_manifesto_documento_pagamento_banco_id", SqlDbType.Int).Value = model.nf_saida_manifesto_documento_pagamento_banco_id;

                    if (Tran != null)
                        cmd.Transaction = Tran;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Only the model's own id is read. The method returns true when at least one row was
        /// deleted and false when none matched.
        /// </summary>
        public bool ExcluirRegistro(NfSaidaManifestoDocumentoContratante model)
        {
            var ret = false;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM nf_saida_manifesto_documento_contratante  WHERE nf_saida_manifesto_documento_contratante_id=@nf_saida_manifesto_documento_contratante_id";

                    cmd.Parameters.Add("@nf_saida_manifesto_documento_contratante_id", SqlDbType.Int).Value = model.nf_saida_manifesto_documento_contratante_id;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return ret;
        }

        /// <summary>
        /// Deletes only the payment row with this id. Installment and bank rows that carry the id
        /// are not touched here.
        /// </summary>
        public bool ExcluirRegistroPagamento(int idPagamento)
        {
            var ret = false;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM nf_saida_manifesto_documento_pagamento  WHERE nf_saida_manifesto_documento_pagamento_id=@id";

                    cmd.Parameters.Add("@id", SqlDbType.Int).Value = idPagamento;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return ret;
        }

        /// <summary>
        /// Only Keys[0] is used, bound as an Int id, so a call with no arguments throws
        /// IndexOutOfRangeException. The method returns null when nothing matches; otherwise it
        /// reads the first row.
        /// </summary>
        public NfSaidaManifestoDocumentoContratante LocalizarRegistro(params object[] Keys)
        {
            NfSaidaManifestoDocumentoContratante ret = null;

            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE nf_saida_manifesto_documento_contratante_id=@Id";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            ret = new NfSaidaManifestoDocumentoContratante();
                            // Checking HasRows first means a missing id yields null rather than an
                            // empty object. Read must then move to the first row before any
                            // GetInt32 call is valid.
                            dr.Read();
                            ret.nf_saida_manifesto_documento_contratante_id = dr.GetInt32(0);
                            ret.nf_saida_manifesto_documento_id = dr.GetInt32(1);
                            ret.contratante_id = dr.GetInt32(2);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return ret;
        }

        /// <summary>
        /// cWHERE is appended right after the trailing space of sSqlPadrao, so it must carry its
        /// own keyword, for example "WHERE contratante_id = 5". An empty string selects every row.
        /// A null cWHERE fails the == "" test, but concatenating null adds nothing, so it also
        /// selects every row.
        /// </summary>
        public IEnumerable<NfSaidaManifestoDocumentoContratante> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                if (cWHERE == "")
                    command.CommandText = sSqlPadrao;
                else
                    command.CommandText = sSqlPadrao + cWHERE;

                // As an iterator, the query runs on the first MoveNext, and the command and reader
                // stay open until enumeration ends or the enumerator is disposed. A second reader
                // opened on the same connection meanwhile needs MultipleActiveResultSets.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new NfSaidaManifestoDocumentoContratante
                        {
                            nf_saida_manifesto_documento_contratante_id = reader.GetInt32(0),
                            nf_saida_manifesto_documento_id = reader.GetInt32(1),
                            contratante_id = reader.GetInt32(2)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Yields one item per joined row. A contratante with several pessoa_documento rows appears
        /// several times, and one with none is dropped by the INNER JOIN. Only cpf_cnpj and
        /// contratante_id are filled; both ids of the link row stay at 0.
        /// </summary>
        public IEnumerable<NfSaidaManifestoDocumentoContratante> ListaContratantes(int idManisfesto)
        {
            string sql = "SELECT b.cpfcnpj, a.contratante_id from nf_saida_manifesto_documento_contratante (NOLOCK) a " +
                "INNER JOIN pessoa_documento b on a.contratante_id = b.pessoa_id ";
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sql + " WHERE nf_saida_manifesto_documento_id=@Id";

                command.Parameters.Add("@Id", SqlDbType.Int).Value = idManisfesto;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // NULL columns become "" and 0 instead of making GetString or GetInt32
                        // throw.
                        yield return new NfSaidaManifestoDocumentoContratante
                        {
                            cpf_cnpj = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            contratante_id = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Filters by both document and contratante. It joins pessoa for the name and
        /// pessoa_documento for cpfcnpj, so extra document rows repeat the same payment. Each
        /// result carries the payment id, while its nf_saida_manifesto_documento_id and
        /// contratante_id stay 0.
        /// </summary>
        public IEnumerable<NfSaidaManifestoDocumentoPagamento> ListaContratantesPagamento(int idManisfesto, int IdContratante)
        {
            string sql = "SELECT  a.nf_saida_manifesto_documento_pagamento_id, b.cpfcnpj, p.nome_pessoa , a.tipo_pagamento, a.valor_contrato from nf_saida_manifesto_documento_pagamento (NOLOCK) a " +
                "INNER JOIN pessoa (nolock) p on a.contratante_id = p.pessoa_id   " +
                "INNER JOIN pessoa_documento b on a.contratante_id = b.pessoa_id ";
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sql + " WHERE a.nf_saida_manifesto_documento_id=@Id and a.contratante_id = @contratante_id";

                command.Parameters.Add("@Id", SqlDbType.Int).Value = idManisfesto;
                command.Parameters.Add("@contratante_id", SqlDbType.Int).Value = IdContratante;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new NfSaidaManifestoDocumentoPagamento
                        {
                            nf_saida_manifesto_documento_pagamento_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            CNPJCPF = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            NomeContratante = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            tipo_pagamento = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0,
                            valor_contrato = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Returns every installment of one payment. The installment's own id is not selected, so
        /// nf_saida_manifesto_documento_pagamento_fatura_id stays 0 in each result.
        /// </summary>
        public IEnumerable<NfSaidaManifestoDocumentoPagamentoFaturas> ListaContratantesPagamentoFatura(int idPagamento)
        {
            string sql = "SELECT  nf_saida_manifesto_documento_pagamento_id, num_parcela, valor_parcela, vencimento_parcela from nf_saida_manifesto_documento_pagamento_fatura (NOLOCK)  ";
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sql + " WHERE nf_saida_manifesto_documento_pagamento_id=@Id ";

                command.Parameters.Add("@Id", SqlDbType.Int).Value = idPagamento;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A NULL due date becomes a null vencimento_parcela; otherwise
                        // GetSqlDateTime is cast to DateTime. This mirrors how the insert and
                        // update write null as DBNull.
                        yield return new NfSaidaManifestoDocumentoPagamentoFaturas
                        {
                            nf_saida_manifesto_documento_pagamento_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            numParcela = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,
                            valor_parcela = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                            vencimento_parcela = !reader.IsDBNull(3) ? new DateTime?((DateTime)reader.GetSqlDateTime(3)) : default(DateTime?)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Returns every bank row of one payment; the bank row's own id is not selected, so it
        /// stays 0. NULL text columns come back as "".
        /// </summary>
        public IEnumerable<NfSaidaManifestoDocumentoPagamentoBancos> ListaContratantesPagamentoBanco(int idPagamento)
        {
            string sql = "SELECT  nf_saida_manifesto_documento_pagamento_id, cod_banco, cod_agencia, CNPJIPEF from nf_saida_manifesto_documento_pagamento_banco (NOLOCK)  ";
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sql + " WHERE nf_saida_manifesto_documento_pagamento_id=@Id ";

                command.Parameters.Add("@Id", SqlDbType.Int).Value = idPagamento;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new NfSaidaManifestoDocumentoPagamentoBancos
                        {
                            nf_saida_manifesto_documento_pagamento_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            codBanco = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            codAgencia = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            CNPJIPEF = !reader.IsDBNull(3) ? reader.GetString(3) : ""
                        };
                    }
                }
            }
        }
    }
}
