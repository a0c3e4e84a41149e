using System;
using POJOS;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace DAO
{
    /// <summary>
    /// Data-access class for one manifest table; it holds no state beyond the connection and the
    /// SELECT text.
    /// </summary>
    public class NfSaidaManifestoDocumentoDAO 
    {
        private SqlConnection _connection;
        string sSqlPadrao = @" SELECT A.nf_saida_manifesto_documento_id,
            A.tpEmit ,
         A.modelo ,
         A.serie ,
         A.nMDF ,
         A.dhEmi ,
         A.UFIni ,
         A.UFFim ,
         A.qCTe ,
         A.vCarga ,
         A.cUnid ,
         A.qCarga ,
         A.chave_mdfe ,
         A.status_sefaz ,
         A.recibo_sefaz ,
         A.protocolo_sefaz , 
         A.protocolo_cancelamento , 
         A.encerrado , 
         A.qNFe,
         A.produto_id,
         A.tipo_carga,
         B.EAN_PRINCIPAL,
         B.NOME_PRODUTO,
        B.NCM  FROM nf_saida_manifesto_documento A (NOLOCK) LEFT JOIN PRODUTO B (NOLOCK) ON A.PRODUTO_ID = B.PRODUTO_ID";
        
        /// <summary>
        /// Keeps the caller's connection; no query runs until a method is called.
        /// </summary>
        public NfSaidaManifestoDocumentoDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        /// <summary>
        /// Runs two inserts in sequence: the manifest row first, then its companion XML row. The
        /// second insert needs the identity produced by the first, so the order cannot be swapped.
        /// Both commands join tran when it is not null, so a caller that rolls back undoes both.
        /// The returned object is the same instance passed in, now carrying the new
        /// nf_saida_manifesto_documento_id.
        /// </summary>
        public NfSaidaManifestoDocumento InserirRegistro(NfSaidaManifestoDocumento model, SqlTransaction tran)
        {  
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    // status_sefaz, chave_mdfe, the receipts and the protocols are not in this
                    // column list; they are written later by the AtualizaConhecimento* and
                    // AtualizaEncerramento methods. SET @id = SCOPE_IDENTITY() hands back the
                    // identity created by this statement in this scope, not one created by
                    // triggers or other sessions.
                    cmd.CommandText = @" INSERT INTO nf_saida_manifesto_documento 
        (tpEmit , 
         modelo , 
         serie , 
         nMDF , 
         dhEmi , 
         UFIni , 
         UFFim , 
         qCTe , 
         vCarga , 
         cUnid , 
         qCarga ,
         usuario_cadastro_id ,
         qNFe ,
         produto_id ,  
         tipo_carga ,  
         empresa_id   
        ) VALUES 
        (@tpEmit , 
         @modelo , 
         @serie , 
         @nMDF , 
         @dhEmi , 
         @UFIni , 
         @UFFim , 
         @qCTe , 
         @vCarga , 
         @cUnid , 
         @qCarga ,
          @usuario_cadastro_id ,
           @qNFe ,
            @produto_id ,  
         @tipo_carga ,  
         @empresa_id   
        ) SET @id = SCOPE_IDENTITY()";
                    // Parameters are bound by name, so the order of these Add calls does not have
                    // to match the column order in the INSERT text.
                    cmd.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@tipo_carga", System.Data.SqlDbType.Int).Value = model.tipo_carga;
                    cmd.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.empresa_id;

                    cmd.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;
 cmd.Parameters.Add("@tpEmit", System.Data.SqlDbType.Int).Value = model.tpEmit;
 cmd.Parameters.Add("@modelo", System.Data.SqlDbType.NVarChar).Value = model.modelo;
 cmd.Parameters.Add("@serie", System.Data.SqlDbType.NVarChar).Value = model.serie;
 cmd.Parameters.Add("@nMDF", System.Data.SqlDbType.Int).Value = model.nMDF;
                    // A nullable emission date is sent as DBNull rather than left unset, so the
                    // column stores SQL NULL when dhEmi has no value.
                    if (model.dhEmi.HasValue)
                    {
 cmd.Parameters.Add("@dhEmi", System.Data.SqlDbType.DateTime).Value = model.dhEmi;
                    }
                    else
                    {
 cmd.Parameters.Add("@dhEmi", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    }
                    cmd.Parameters.Add("@qNFe", System.Data.SqlDbType.Int).Value = model.qNFe;
 cmd.Parameters.Add("@UFIni", System.Data.SqlDbType.NVarChar).Value = model.UFIni;
 cmd.Parameters.Add("@UFFim", System.Data.SqlDbType.NVarChar).Value = model.UFFim;
 cmd.Parameters.Add("@qCTe", System.Data.SqlDbType.Int).Value = model.qCTe;
 cmd.Parameters.Add("@vCarga", System.Data.SqlDbType.Decimal).Value = model.vCarga;
 cmd.Parameters.Add("@cUnid", System.Data.SqlDbType.NVarChar).Value = model.cUnid;
 cmd.Parameters.Add("@qCarga", System.Data.SqlDbType.Decimal).Value = model.qCarga;
                    // Declared as an output parameter with a seed of 0. After ExecuteNonQuery, its
                    // Value holds the SCOPE_IDENTITY result, which comes back as a decimal, hence
                    // the Convert.ToInt32 on the next read.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    if (tran != null)
                        cmd.Transaction = tran;

                    cmd.ExecuteNonQuery();
                    // Written back onto the model before the second command is built, because that
                    // command uses this id as the foreign key of the XML row.
                    model.nf_saida_manifesto_documento_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }

                // Creates exactly one XML row per manifest. The later XML update methods modify
                // this row by manifest id and never insert one.
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText =
                        @"INSERT INTO nf_saida_manifesto_documento_xml(nf_saida_manifesto_documento_id, xml_envio ,   xml_cancelamento , xml_retorno) 
 VALUES(@nf_saida_manifesto_documento_id, @xml_envio ,   @xml_cancelamento , @xml_retorno ) ";
                    // Each of the three XML strings may be null at insert time. Null is swapped
                    // for DBNull so the column is stored as SQL NULL. A typical case is a new
                    // manifest with no cancellation or response XML yet.
                    if (model.xml_envio == null)
                    {
                        cmd.Parameters.Add("@xml_envio", System.Data.SqlDbType.NVarChar).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@xml_envio", System.Data.SqlDbType.NVarChar).Value = model.xml_envio;
                    }
                    if (model.xml_cancelamento == null)
                    {
                        cmd.Parameters.Add("@xml_cancelamento", System.Data.SqlDbType.NVarChar).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@xml_cancelamento", System.Data.SqlDbType.NVarChar).Value = model.xml_cancelamento;
                    }
                    if (model.xml_retorno == null)
                    {
                        cmd.Parameters.Add("@xml_retorno", System.Data.SqlDbType.NVarChar).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@xml_retorno", System.Data.SqlDbType.NVarChar).Value = model.xml_retorno;
                    }
 // Uses the id obtained from the first insert; if that insert had failed, the exception would
 // already have left the method.
 cmd.Parameters.Add("@nf_saida_manifesto_documento_id", System.Data.SqlDbType.Int).Value = model.nf_saida_manifesto_documento_id;

                    if (tran != null)
                        cmd.Transaction = tran;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return model;
        }
        /// <summary>
        /// Rewrites the editable header fields of one manifest by id, including the audit pair
        /// data_ultima_alteracao / usuario_alteracao_id. It leaves empresa_id, usuario_cadastro_id,
        /// the SEFAZ status columns and the XML table unchanged. Nothing is returned, so a
        /// non-existent id simply updates zero rows.
        /// </summary>
        public void AtualizarRegistro(NfSaidaManifestoDocumento model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = @" UPDATE nf_saida_manifesto_documento 
     SET tpEmit = @tpEmit, 
          modelo = @modelo , 
         serie = @serie , 
         nMDF=@nMDF, 
         dhEmi=@dhEmi, 
         UFIni=@UFIni , 
        UFFim = @UFFim , 
         qCTe=@qCTe, 
         vCarga=@vCarga , 
          cUnid = @cUnid , 
         qCarga=@qCarga,
         tipo_carga=@tipo_carga,
         produto_id=@produto_id,
         qNFe=@qNFe,
         data_ultima_alteracao=@data_ultima_alteracao,
         usuario_alteracao_id=@usuario_alteracao_id WHERE nf_saida_manifesto_documento_id = @nf_saida_manifesto_documento_id";

                    cmd.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@tipo_carga", System.Data.SqlDbType.Int).Value = model.tipo_carga;
                    cmd.Parameters.Add("@qNFe", System.Data.SqlDbType.Int).Value = model.qNFe;
                    // Bound directly from the model, so the caller sets the alteration timestamp;
                    // this class never fills it in.
                    cmd.Parameters.Add("@data_ultima_alteracao", System.Data.SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    cmd.Parameters.Add("@usuario_alteracao_id", System.Data.SqlDbType.Int).Value = model.usuario_alteracao_id;

                    cmd.Parameters.Add("@tpEmit", System.Data.SqlDbType.Int).Value = model.tpEmit;
cmd.Parameters.Add("@modelo", System.Data.SqlDbType.NVarChar).Value = model.modelo;
cmd.Parameters.Add("@serie", System.Data.SqlDbType.NVarChar).Value = model.serie;
cmd.Parameters.Add("@nMDF", System.Data.SqlDbType.Int).Value = model.nMDF;
                    if (model.dhEmi.HasValue)
                    {
cmd.Parameters.Add("@dhEmi", System.Data.SqlDbType.DateTime).Value = model.dhEmi;
                    }
                    else
                    {
cmd.Parameters.Add("@dhEmi", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    }
cmd.Parameters.Add("@UFIni", System.Data.SqlDbType.NVarChar).Value = model.UFIni;
cmd.Parameters.Add("@UFFim", System.Data.SqlDbType.NVarChar).Value = model.UFFim;
cmd.Parameters.Add("@qCTe", System.Data.SqlDbType.Int).Value = model.qCTe;
cmd.Parameters.Add("@vCarga", System.Data.SqlDbType.Decimal).Value = model.vCarga;
cmd.Parameters.Add("@cUnid", System.Data.SqlDbType.NVarChar).Value = model.cUnid;
cmd.Parameters.Add("@qCarga", System.Data.SqlDbType.Decimal).Value = model.qCarga;
cmd.Parameters.Add("@nf_saida_manifesto_documento_id", System.Data.SqlDbType.Int).Value = model.nf_saida_manifesto_documento_id;

                    if (Tran != null)
                        cmd.Transaction = Tran;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes only the row in nf_saida_manifesto_documento; the companion XML row is not
        /// touched by this statement. Returns true when at least one row was removed and false when
        /// the id matched nothing.
        /// </summary>
        public bool ExcluirRegistro(NfSaidaManifestoDocumento model)
        {
            bool result = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "DELETE FROM nf_saida_manifesto_documento " +
                        " WHERE nf_saida_manifesto_documento_id=@nf_saida_manifesto_documento_id";
                    cmd.Parameters.Add("@nf_saida_manifesto_documento_id", System.Data.SqlDbType.Int).Value = model.nf_saida_manifesto_documento_id;
                    if (cmd.ExecuteNonQuery() > 0)
                        result = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Looks up one manifest by primary key. Only Keys[0] is read, so an empty argument list
        /// throws IndexOutOfRangeException before any SQL runs. Returns null when no row matches;
        /// otherwise it returns a fully mapped model that includes the joined product data.
        /// </summary>
        public NfSaidaManifestoDocumento LocalizarRegistro(params object[] Keys)
        {
            NfSaidaManifestoDocumento model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE nf_saida_manifesto_documento_id=@Id";
                    // The key is boxed as object and sent as an Int parameter, so it must be
                    // convertible to int by SqlClient.
                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // HasRows followed by a single Read maps only the first row, which is
                        // enough because the filter is on the primary key.
                        if (reader.HasRows)
                        {
                            model = new NfSaidaManifestoDocumento();
                            reader.Read();
                            model.nf_saida_manifesto_documento_id = reader.GetInt32(0);
                            model.tpEmit = reader.GetInt32(1);
                            model.modelo = reader.GetString(2);
                            model.serie = reader.GetString(3);
                            model.nMDF = reader.GetInt32(4);
                            // Only this column among the non-joined ones becomes a null DateTime;
                            // the string columns below are turned into "" instead of null.
                            model.dhEmi = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5);
                            model.UFIni = reader.GetString(6);
                            model.UFFim = reader.GetString(7);
                            model.qCTe = reader.GetInt32(8);
                            model.vCarga = reader.GetDecimal(9);
                            model.cUnid = reader.GetString(10);
                            model.qCarga = reader.GetDecimal(11);
                            // chave_mdfe, recibo_sefaz and the protocols stay NULL until the
                            // manifest is authorized, cancelled or closed. They are mapped to ""
                            // so callers never see null for these fields.
                            model.chave_mdfe = !reader.IsDBNull(12) ? reader.GetString(12) : "";
                            model.status_sefaz = reader.GetInt32(13);
                            model.recibo_sefaz = !reader.IsDBNull(14) ? reader.GetString(14) : "";
                            model.protocolo_sefaz = !reader.IsDBNull(15) ? reader.GetString(15) : "";
                            model.protocolo_cancelamento = !reader.IsDBNull(16) ? reader.GetString(16) : "";
                            model.encerrado = !reader.IsDBNull(17) ? reader.GetString(17) : "";
                            model.qNFe = reader.GetInt32(18);
                            // A manifest without a product reads back as produto_id 0 and
                            // tipo_carga 0, not null.
                            model.produto_id = !reader.IsDBNull(19) ? reader.GetInt32(19) : 0;
                            model.tipo_carga = !reader.IsDBNull(20) ? reader.GetInt32(20) : 0;

                            // Columns 21–23 come from the PRODUTO join, so they are "" whenever
                            // produto_id is NULL or has no matching product.
                            model.ean = !reader.IsDBNull(21) ? reader.GetString(21) : "";
                            model.nome_produto = !reader.IsDBNull(22) ? reader.GetString(22) : "";
                            model.ncm = !reader.IsDBNull(23) ? reader.GetString(23) : "";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Iterator method. The command and reader are created only when enumeration starts, and
        /// they are disposed when the loop ends or the enumerator is disposed. Each row is mapped
        /// to a new model with the same column rules as LocalizarRegistro.
        /// </summary>
        public IEnumerable<NfSaidaManifestoDocumento> TodosRegistros(string cWHERE)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = System.Data.CommandType.Text;
                // cWHERE is appended verbatim after the join, so it must begin with a space and a
                // complete clause, for example " WHERE A.status_sefaz = 100" (using the A/B
                // aliases). An empty string returns every row, and null concatenates to the base
                // query as well.
                if (cWHERE == "")
                {
                    cmd.CommandText = sSqlPadrao;
                }
                else
                {
                    cmd.CommandText = sSqlPadrao + cWHERE;
                }
                // The reader stays open between yields, so the connection is busy until
                // enumeration finishes.
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new NfSaidaManifestoDocumento()
                        {
                            nf_saida_manifesto_documento_id = reader.GetInt32(0),
                            tpEmit = reader.GetInt32(1),
                            modelo = reader.GetString(2),
                            serie = reader.GetString(3),
                            nMDF = reader.GetInt32(4),
                            dhEmi = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5),
                            UFIni = reader.GetString(6),
                            UFFim = reader.GetString(7),
                            qCTe = reader.GetInt32(8),
                            vCarga = reader.GetDecimal(9),
                            cUnid = reader.GetString(10),
                            qCarga = reader.GetDecimal(11),
                            chave_mdfe = !reader.IsDBNull(12) ? reader.GetString(12) : "",
                            status_sefaz = reader.GetInt32(13),
                            recibo_sefaz = !reader.IsDBNull(14) ? reader.GetString(14) : "",
                            protocolo_sefaz = !reader.IsDBNull(15) ? reader.GetString(15) : "",
                            protocolo_cancelamento = !reader.IsDBNull(16) ? reader.GetString(16) : "",
                            encerrado = !reader.IsDBNull(17) ? reader.GetString(17) : "",
                            qNFe = reader.GetInt32(18),
                            produto_id = !reader.IsDBNull(19) ? reader.GetInt32(19) : 0,
                            tipo_carga = !reader.IsDBNull(20) ? reader.GetInt32(20) : 0,

                            ean = !reader.IsDBNull(21) ? reader.GetString(21) : "",
                            nome_produto = !reader.IsDBNull(22) ? reader.GetString(22) : "",
                            ncm = !reader.IsDBNull(23) ? reader.GetString(23) : ""
                        };
                    }
                }
            }
        }



        /// <summary>
        /// Proposes the next manifest number for a company, serie and modelo. For example, existing
        /// numbers 7, 8 and 12 give 13. With no prior rows, MAX returns NULL and NULL + 1 stays
        /// NULL, which the reader turns into 1.
        /// </summary>
        public int retornaNmdf(int IdEmpresa, string Serie, string Modelo, SqlTransaction Tran)
        {
            // An aggregate without GROUP BY returns one row even when nothing matches, so the 0
            // initializer below is kept only if no row is read at all.
            string sSql = @" SELECT MAX(nMDF) + 1 AS nCT
   FROM nf_saida_manifesto_documento (NOLOCK) WHERE serie = @serie AND modelo = @modelo 
 AND empresa_id = @empresa_id ";
            int nMDF = 0;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    if (Tran != null)
                        cmd.Transaction = Tran;

                    cmd.CommandText = sSql;
                    cmd.Parameters.Add("@serie", System.Data.SqlDbType.NVarChar).Value = Serie;
                    cmd.Parameters.Add("@modelo", System.Data.SqlDbType.NVarChar).Value = Modelo;
                    cmd.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = IdEmpresa;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            // The result column is int because nMDF is read with GetInt32
                            // elsewhere. A DBNull here means "no earlier number", which maps to 1.
                            nMDF = !reader.IsDBNull(0) ? reader.GetInt32(0) : 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return nMDF;
        }
        /// <summary>
        /// Stores the cancellation protocol and sets status_sefaz to the literal 101 in the same
        /// statement, so both change together. The cancellation XML is written separately by
        /// AtualizaConhecimentoXmlCancelado.
        /// </summary>
        public void AtualizaConhecimentoCancelado(NfSaidaManifestoDocumento model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    // Unlike AtualizaConhecimentoAutorizado, the status value is fixed in the SQL
                    // text, not taken from the model.
                    cmd.CommandText = @" UPDATE nf_saida_manifesto_documento 
 SET protocolo_cancelamento = @protocolo_cancelamento , 
    status_sefaz = 101 
  WHERE nf_saida_manifesto_documento_id = @nf_saida_manifesto_documento_id";

cmd.Parameters.Add("@protocolo_cancelamento", System.Data.SqlDbType.NVarChar).Value = model.protocolo_cancelamento;
cmd.Parameters.Add("@nf_saida_manifesto_documento_id", System.Data.SqlDbType.Int).Value = model.nf_saida_manifesto_documento_id;

                    if (Tran != null)
                        cmd.Transaction = Tran;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Writes the status, the access key, the receipt and the protocol from the model into the
        /// columns that InserirRegistro leaves unset. After this call, LocalizarRegistro returns
        /// these values instead of "".
        /// </summary>
        public void AtualizaConhecimentoAutorizado(NfSaidaManifestoDocumento model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = @" UPDATE nf_saida_manifesto_documento 
 SET status_sefaz = @status_sefaz , 
    chave_mdfe = @chave_mdfe , 
   recibo_sefaz = @recibo_sefaz , 
   protocolo_sefaz = @protocolo_sefaz 
   WHERE nf_saida_manifesto_documento_id = @nf_saida_manifesto_documento_id";
cmd.Parameters.Add("@recibo_sefaz", System.Data.SqlDbType.NVarChar).Value = model.recibo_sefaz;
cmd.Parameters.Add("@chave_mdfe", System.Data.SqlDbType.NVarChar).Value = model.chave_mdfe;
cmd.Parameters.Add("@protocolo_sefaz", System.Data.SqlDbType.NVarChar).Value = model.protocolo_sefaz;
cmd.Parameters.Add("@status_sefaz", System.Data.SqlDbType.Int).Value = model.status_sefaz;
cmd.Parameters.Add("@nf_saida_manifesto_documento_id", System.Data.SqlDbType.Int).Value = model.nf_saida_manifesto_documento_id;

                    if (Tran != null)
                        cmd.Transaction = Tran;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Overwrites xml_retorno on the XML row created by InserirRegistro, matched by manifest
        /// id. If that row does not exist, zero rows change and no error is raised.
        /// </summary>
        public void AtualizaConhecimentoXml(NfSaidaManifestoDocumento model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = @" UPDATE nf_saida_manifesto_documento_xml 
 SET xml_retorno = @xml_retorno  
  WHERE nf_saida_manifesto_documento_id = @nf_saida_manifesto_documento_id";
                    // Passed as is, without the null-to-DBNull step that InserirRegistro applies.
                    cmd.Parameters.Add("@xml_retorno", System.Data.SqlDbType.NVarChar).Value = model.xml_retorno;
                    cmd.Parameters.Add("@nf_saida_manifesto_documento_id", System.Data.SqlDbType.Int).Value = model.nf_saida_manifesto_documento_id;

                    if (Tran != null)
                        cmd.Transaction = Tran;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AtualizaEncerramento(NfSaidaManifestoDocumento model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = @" UPDATE nf_saida_manifesto_documento 
 SET encerrado = @encerrado  ,
    protocolo_encerramento = @protocolo_encerramento  
   WHERE nf_saida_manifesto_documento_id = @nf_saida_manifesto_documento_id";
                    cmd.Parameters.Add("@encerrado", System.Data.SqlDbType.NVarChar).Value = model.encerrado;
                    cmd.Parameters.Add("@protocolo_encerramento", System.Data.SqlDbType.NVarChar).Value = model.protocolo_encerramento;
                    cmd.Parameters.Add("@nf_saida_manifesto_documento_id", System.Data.SqlDbType.Int).Value = model.nf_saida_manifesto_documento_id;

                    if (Tran != null)
                        cmd.Transaction = Tran;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same pattern as AtualizaConhecimentoXml, but for xml_cancelamento. It is typically
        /// paired with AtualizaConhecimentoCancelado under one transaction, so the protocol and the
        /// XML stay consistent.
        /// </summary>
        public void AtualizaConhecimentoXmlCancelado(NfSaidaManifestoDocumento model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = @" UPDATE nf_saida_manifesto_documento_xml 
 SET xml_cancelamento = @xml_cancelamento  
  WHERE nf_saida_manifesto_documento_id = @nf_saida_manifesto_documento_id";
                    cmd.Parameters.Add("@xml_cancelamento", System.Data.SqlDbType.NVarChar).Value = model.xml_cancelamento;
                    cmd.Parameters.Add("@nf_saida_manifesto_documento_id", System.Data.SqlDbType.Int).Value = model.nf_saida_manifesto_documento_id;

                    if (Tran != null)
                        cmd.Transaction = Tran;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns a model with only nMDF filled in (every other field keeps its default), or null
        /// when no row for that company, serie and number has modelo 58. A non-null result
        /// therefore only tells that the number is already recorded.
        /// </summary>
        public NfSaidaManifestoDocumento LocalizarMdfe(string Serie, int NumNota, int EmpresaID)
        {
            NfSaidaManifestoDocumento model = null;
            // The modelo filter is written into the SQL text; only empresa_id, serie and nMDF are
            // parameters.
            string sSql = @" SELECT nMDF FROM nf_saida_manifesto_documento (NOLOCK)
      WHERE modelo = 58
                      AND empresa_id =  @empresa_id
                      AND serie =  @serie  
                      AND nMDF =  @nMDF   ";
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = sSql;
                    cmd.Parameters.Add("@serie", System.Data.SqlDbType.NVarChar).Value = Serie;
                    cmd.Parameters.Add("@nMDF", System.Data.SqlDbType.Int).Value = NumNota;
                    cmd.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = EmpresaID;

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new NfSaidaManifestoDocumento();
                            reader.Read();
                            // If several rows match, only the first is read, and the others are
                            // ignored.
                            model.nMDF = reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }


            return model;
        }

    }
}
