/*
 * Stores and updates manifestacao_nota rows, each keyed by manifestacao_nota_id and also located
 * by chave_nfe, over a caller-supplied SqlConnection. Most write methods and LocalizarChaveNfe
 * accept a SqlTransaction and attach it only when it is non-null, so several calls can share one
 * transaction the caller owns; UltimoNSU attaches whatever it receives. Methods without a
 * transaction parameter cannot run while a local transaction is pending on the connection, because
 * SqlCommand then requires its Transaction to be set. UltimoNSU and UltimoIdManifestacao return
 * per-empresa maxima, and each Atualizar method changes one or two columns, selected by chave_nfe
 * or by id.
 */
using POJOS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace DAO
{
    /// <summary>
    /// Declares no interfaces, so it is used directly rather than through IDao, and a using
    /// statement cannot call its Dispose.
    /// </summary>
    public class ManifestacaoNotaDAO
    {
        /// <summary>
        /// Shared by every method. Commands created on it must be given the pending transaction, if
        /// there is one, before they execute.
        /// </summary>
        SqlConnection _connection;
        string sSqlPadrao = " SELECT manifestacao_nota_id " +
        "         , chave_nfe " +
        "         , serie " +
        "         , numero_nota " +
        "         , cpfcnpj_emitente " +
        "         , razao_social " +
        "         , ie " +
        "         , data_emissao " +
        "         , tipo_operacao " +
        "         ,valor_nf " +
        "         , situacao_nfe " +
        "         , nsu " +
        "         , aceito " +
       
        "         , data_cadastro " +
        "         , usuario_cadastro_id " +
        "     FROM manifestacao_nota (NOLOCK) "
        ;

        public ManifestacaoNotaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one note with the fields the caller supplies. Situacao_nfe, aceito,
        /// data_cadastro, ciencia_nota and nota_lancada are not in the column list, so they start
        /// with whatever the table gives omitted columns. The new identity is copied into
        /// manifestacao_nota_id, and the same model is returned.
        /// </summary>
        public ManifestacaoNota InserirRegistro(ManifestacaoNota model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " INSERT INTO manifestacao_nota"
                        + "( " +
                            "        " +
                            "        chave_nfe " +
                            "       , serie " +
                            "       , numero_nota " +
                            "       , cpfcnpj_emitente " +
                            "       , razao_social " +
                            "       , ie " +
                            "       , data_emissao " +
                            "       , tipo_operacao " +
                            "      ,valor_nf " +
                            "       , nsu " +

                        "          ,natureza_operacao"+
                        
                        "        	,usuario_cadastro_id"+

                        "            ,empresa_id " +
                        " )" 
                   
                    + " VALUES"
                    + "( " 
                   
                    + "       @chave_nfe " +
                    "       ,@serie " +
                    "       ,@numero_nota " +
                    "       ,@cpfcnpj_emitente " +
                    "       ,@razao_social " +
                    "       ,@ie " +
                    "       ,@data_emissao " +
                    "       ,@tipo_operacao " +
                    "      ,@valor_nf " +
                    "       ,@nsu " +

                    "        ,@natureza_operacao" +

                    "	    ,@usuario_cadastro_id" +



                    "       , @empresa_id " +
                    " ); SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@empresa_id", SqlDbType.NVarChar).Value = model.empresa_id;
                    cmd.Parameters.Add("@natureza_operacao", SqlDbType.NVarChar).Value = model.natureza_operacao;
                    cmd.Parameters.Add("@chave_nfe", SqlDbType.NVarChar).Value = model.chave_nfe;
                    cmd.Parameters.Add("@serie", SqlDbType.NVarChar).Value = model.serie;
                    cmd.Parameters.Add("@numero_nota", SqlDbType.Int).Value = model.numero_nota;
                    cmd.Parameters.Add("@cpfcnpj_emitente", SqlDbType.NVarChar).Value = model.cpfcnpj_emitente;
                    cmd.Parameters.Add("@razao_social", SqlDbType.NVarChar).Value = model.razao_social;
                    cmd.Parameters.Add("@ie", SqlDbType.NVarChar).Value = model.ie;
                    cmd.Parameters.Add("@data_emissao", SqlDbType.Date).Value = model.data_emissao;
                    cmd.Parameters.Add("@tipo_operacao", SqlDbType.NVarChar).Value = model.tipo_operacao;
                    cmd.Parameters.Add("@valor_nf", SqlDbType.Decimal).Value = model.valor_nf;
                    cmd.Parameters.Add("@nsu", SqlDbType.NVarChar).Value = model.nsu;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;


                    // Output parameter for SCOPE_IDENTITY, the identity just created by this
                    // batch; the 0 gives it an int type.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // When a transaction is open on the connection, the command must carry it or
                    // ExecuteNonQuery throws. A null Tran leaves the command unenlisted, which
                    // works only when no transaction is open.
                    if (Tran != null) {
                      cmd.Transaction= Tran;
                    }

                    cmd.ExecuteNonQuery();

                    model.manifestacao_nota_id = Convert.ToInt32(cmd.Parameters["@id"].Value);

                }
            }
            catch (Exception e)
            {
                // Sends a method label and the error text to MsgErroException.GeraMsgException,
                // then rethrows so the failure still reaches the caller.
                MsgErroException.GeraMsgException("Metodo : BancoDAO.InsereRegistro\n"
                    + " Erro :" + e.Message);

                throw e;
            }

            return model;
        }

        /// <summary>
        /// Empty; the connection is left to its owner.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes by manifestacao_nota_id, inside Tran when one is given. True means at least one
        /// row was removed.
        /// </summary>
        public bool ExcluirRegistro(ManifestacaoNota model, SqlTransaction Tran)
        {
            Boolean lRetorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM manifestacao_nota WHERE manifestacao_nota_id=@manifestacao_nota_id";
                    cmd.Parameters.Add("@manifestacao_nota_id", SqlDbType.Int).Value = model.manifestacao_nota_id;
                    if (Tran != null) {
                      cmd.Transaction= Tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
                    {

                        lRetorno = true;

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return lRetorno;
        }

        public  List<Banco>  ListaTodosRegistros(Banco model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Loads a full note by the manifestacao_nota_id in Keys[0] and returns null when it is
        /// missing. No transaction can be passed, so this cannot run while one is pending on the
        /// connection.
        /// </summary>
        public ManifestacaoNota LocalizarRegistro(params object[] Keys)
        {
            ManifestacaoNota model = null;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE manifestacao_nota_id=@manifestacao_nota_id";
                    cmd.Parameters.Add("@manifestacao_nota_id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // Only situacao_nfe is null-checked, and NULL becomes an empty string. The
                        // other columns are read directly, so a NULL in any of them makes the
                        // typed getter throw.
                        if (reader.HasRows)
                        {
                            model = new ManifestacaoNota();
                            reader.Read();
                            model.manifestacao_nota_id = reader.GetInt32(0);
                            model.chave_nfe = reader.GetString(1);
                            model.serie = reader.GetString(2);
                            model.numero_nota = reader.GetInt32(3);
                            model.cpfcnpj_emitente = reader.GetString(4);
                            model.razao_social = reader.GetString(5);
                            model.ie = reader.GetString(6);
                            model.data_emissao = reader.GetDateTime(7);
                            model.tipo_operacao = reader.GetString(8);
                            model.valor_nf = reader.GetDecimal(9);
                            model.situacao_nfe = reader.IsDBNull(10) ? "" : reader.GetString(10);
                            model.nsu = reader.GetString(11);
                            model.aceito = reader.GetString(12);
                            model.data_cadastro = reader.GetDateTime(13);
                            model.usuario_cadastro_id = reader.GetInt32(14);


                        }

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Finds the note for a chave_nfe, within Tran when one is given, and fills only
        /// manifestacao_nota_id and aceito (column 12); the rest of the model keeps its defaults.
        /// If several rows share the key, the first one read is used. Null means none exist.
        /// </summary>
        public ManifestacaoNota LocalizarChaveNfe(string ChaveNfe, SqlTransaction Tran)
        {
            ManifestacaoNota model = null;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE chave_nfe=@chave_nfe";
                    cmd.Parameters.Add("@chave_nfe", SqlDbType.NVarChar).Value = ChaveNfe;
                    if (Tran != null) {
                      cmd.Transaction= Tran;
                    }
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new ManifestacaoNota();
                            reader.Read();
                            model.manifestacao_nota_id = reader.GetInt32(0);
                            model.aceito = reader.GetString(12);

                        }

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        /// <summary>
        /// BUSCA DE NSU GERAL
        /// </summary>
        /// <param name="Tran"></param>
        /// <param name="idEmpresa"></param>
        /// <returns></returns>
        public int UltimoNSU(SqlTransaction Tran, int idEmpresa)
        {
            // An aggregate without GROUP BY always returns exactly one row, so this 0 is always
            // replaced by the query's value.
            int retorno = 0;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.Add("@idEmpresa", SqlDbType.NVarChar).Value = idEmpresa;
                    // Nsu is stored as text, so it is CAST to int before MAX to compare
                    // numerically: with nsu values '9' and '10', a text MAX would give '9', but
                    // this gives 10. ISNULL turns the NULL MAX of an empresa with no notes into 0,
                    // and the added 0 leaves the value unchanged. A non-numeric nsu makes the CAST
                    // fail and the query throw.
                    cmd.CommandText = " SELECT " +
"  ISNULL(MAX(CAST(nsu AS int)) , 0) + 0 AS ultimo_nsu FROM manifestacao_nota (NOLOCK) WHERE empresa_id=@idEmpresa"

                   ;
                    // Assigned even when Tran is null, which simply leaves the command without a
                    // transaction.
                    cmd.Transaction = Tran;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {

                            reader.Read();
                            // GetInt32 matches the int type that the CAST produces.
                            retorno = reader.GetInt32(0);

                        }

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return retorno;
        }
        /// <summary>
        /// BUSCA O ULTIMO ID DA MANIFESTACAO NOTA DA EMPRESA GERAL
        /// </summary>
        /// <param name="idEmpresa"></param>
        /// <returns></returns>
        public int UltimoIdManifestacao(int idEmpresa)
        {
            int retorno = 0;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.Add("@idEmpresa", SqlDbType.NVarChar).Value = idEmpresa;
                    // Returns the highest manifestacao_nota_id recorded for the empresa, or 0 when
                    // it has none. Unlike UltimoNSU, it takes no transaction.
                    cmd.CommandText = " SELECT " +
"  ISNULL(MAX(manifestacao_nota_id) , 0)  AS ultimo_nsu FROM manifestacao_nota (NOLOCK) WHERE empresa_id=@idEmpresa";

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {

                            reader.Read();
                            retorno = reader.GetInt32(0);

                        }

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return retorno;
        }



        /// <summary>
        /// Deferred like the other iterators: nothing runs until enumeration starts, and the open
        /// reader ties up the connection until enumeration completes or the enumerator is disposed.
        /// cWHERE is appended after FROM as given, so it supplies its own WHERE; an empty or null
        /// value lists every note. No transaction is attached.
        /// </summary>
        public IEnumerable<ManifestacaoNota> TodosRegistros(string cWHERE)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Same positional mapping and null handling as LocalizarRegistro, so every
                        // column except situacao_nfe must be non-NULL for the row to load.
                        ManifestacaoNota model = new ManifestacaoNota()
                        {
                            manifestacao_nota_id = reader.GetInt32(0),
                            chave_nfe = reader.GetString(1),
                            serie = reader.GetString(2),
                            numero_nota = reader.GetInt32(3),
                            cpfcnpj_emitente = reader.GetString(4),
                            razao_social = reader.GetString(5),
                            ie = reader.GetString(6),
                            data_emissao = reader.GetDateTime(7),
                            tipo_operacao = reader.GetString(8),
                            valor_nf = reader.GetDecimal(9),
                            situacao_nfe = reader.IsDBNull(10) ? "" : reader.GetString(10),
                            nsu = reader.GetString(11),
                            aceito = reader.GetString(12),

                            data_cadastro = reader.GetDateTime(13),
                            usuario_cadastro_id = reader.GetInt32(14),


                        };
                        yield return model;
                    }


                }
            }


        }


        /// <summary>
        /// Streams id, chave_nfe and xml_envio for the rows that cWHERE matches. The XML goes into
        /// the model's XML property, and the other fields stay at their defaults.
        /// </summary>
        public IEnumerable<ManifestacaoNota> ListarXMLEntrada(string cWHERE)
        {
            string sSqlSelect =
            "select manifestacao_nota_id ," +
            " chave_nfe, " +
            " xml_envio" +
            " from manifestacao_nota (nolock) ";

            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                // Replaces the 30-second default with ConfiguracaoSistema.timeout_consulta, in
                // seconds; a value of 0 would mean no limit.
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                if (cWHERE == "")
                {
                    command.CommandText = sSqlSelect;
                }
                else
                {
                    command.CommandText = sSqlSelect + cWHERE;
                }


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A NULL chave_nfe or xml_envio becomes an empty string, so these two
                        // fields never come back null.
                        ManifestacaoNota model = new ManifestacaoNota()
                        {
                            manifestacao_nota_id = reader.GetInt32(0),
                            chave_nfe = !reader.IsDBNull(1) ? reader.GetString(1)  : "",
                            XML = !reader.IsDBNull(2) ? reader.GetString(2) : "",


                        };
                        yield return model;
                    }


                }
            }

        }

        /// <summary>
        /// ATUALIZA O CAMPO ACEITO
        /// </summary>
        /// <param name="Aceito"></param>
        /// <param name="ChaveNfe"></param>
        /// <returns></returns>
        public bool AtualizarSituacao(string Aceito, string ChaveNfe, SqlTransaction Tran)
        {
            // Sets aceito on every row with the given chave_nfe. True when at least one row
            // matched, false when the key is unknown.
            Boolean bRetorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE manifestacao_nota SET aceito = @aceito where chave_nfe = @chave_nfe"
                    ;
                    cmd.Parameters.Add("@aceito", SqlDbType.NVarChar).Value = Aceito;
                    cmd.Parameters.Add("@chave_nfe", SqlDbType.NVarChar).Value = ChaveNfe;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
                    {

                        bRetorno = true;

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return bRetorno;
        }

        public bool AtualizarCiencia(string ChaveNfe, SqlTransaction Tran)
        {
            // Marks ciencia_nota as 'S' for the chave_nfe. SQL Server counts matched rows, so a
            // repeated call still returns true while the row exists.
            Boolean bRetorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE manifestacao_nota SET ciencia_nota = 'S' where chave_nfe = @chave_nfe"
                    ;

                    cmd.Parameters.Add("@chave_nfe", SqlDbType.NVarChar).Value = ChaveNfe;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
                    {

                        bRetorno = true;

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return bRetorno;
        }

        public bool AtualizarValorNf(string ChaveNfe, decimal valorNf, SqlTransaction Tran)
        {
            // Replaces valor_nf for the chave_nfe. The Decimal parameter has no precision or scale
            // set, so they are inferred from the value passed.
            Boolean bRetorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE manifestacao_nota SET valor_nf = @valorNf where chave_nfe = @chave_nfe"
                    ;
                    cmd.Parameters.Add("@valorNf", SqlDbType.Decimal).Value = valorNf;
                    cmd.Parameters.Add("@chave_nfe", SqlDbType.NVarChar).Value = ChaveNfe;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
                    {

                        bRetorno = true;

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return bRetorno;
        }

        // ATUALIZA SE A NOTA FOI LANCADA COMO NOTA FISCAL ELETRONICA
        public bool AtualizarLancamento(string Chave, SqlTransaction Tran)
        {
            // Flags nota_lancada as 'S' by chave_nfe. True when a row matched, false when the key
            // is unknown.
            Boolean bRetorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE manifestacao_nota SET nota_lancada = 'S' where chave_nfe = @chave_nfe"
                    ;

                    cmd.Parameters.Add("@chave_nfe", SqlDbType.NVarChar).Value = Chave;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
                    {

                        bRetorno = true;

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return bRetorno;
        }

        /// <summary>
        /// ATUALIZA O CAMPO NATUREZA_OPERACAO E XML_ENVIO 
        /// </summary>
        /// <param name="ChaveNFe"></param>
        /// <returns></returns>
        public  bool AtualizarXml(string XML, string ChaveNFe, string Natureza_operacao,  SqlTransaction Tran)
        {
            // Writes xml_envio and natureza_operacao in one UPDATE, so both change together.
            // ListarXMLEntrada reads xml_envio back.
            Boolean bRetorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE manifestacao_nota SET xml_envio = @xml_envio, natureza_operacao=@natureza_operacao where chave_nfe = @chave_nfe"
                    ;
                    cmd.Parameters.Add("@xml_envio", SqlDbType.NVarChar).Value = XML;
                    cmd.Parameters.Add("@natureza_operacao", SqlDbType.NVarChar).Value = Natureza_operacao;
                    cmd.Parameters.Add("@chave_nfe", SqlDbType.NVarChar).Value = ChaveNFe;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
                    {

                        bRetorno = true;

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return bRetorno;
        }

        /// <summary>
        /// ATUALIZA O CAMPO ULTIMO NSU
        /// </summary>
        /// <param name="ChaveNFe"></param>
        /// <returns></returns>
        public bool AtualizarUltimoNSU(string NSU, string ChaveNFe, SqlTransaction Tran)
        {
            // Stores the nsu text for the chave_nfe exactly as given. UltimoNSU later needs every
            // stored nsu to convert to int.
            Boolean bRetorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE manifestacao_nota SET NSU = @NSU where chave_nfe = @chave_nfe"
                    ;
                    cmd.Parameters.Add("@NSU", SqlDbType.NVarChar).Value = NSU;
                    cmd.Parameters.Add("@chave_nfe", SqlDbType.NVarChar).Value = ChaveNFe;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        
                        bRetorno = true;

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return bRetorno;
        }

        /// <summary>
        /// Sets nsu by manifestacao_nota_id instead of chave_nfe and takes no transaction, so it
        /// runs only when none is pending on the connection. True when the id exists.
        /// </summary>
        public bool AtualizarUltimoNSUporNSU(int manifestacao_nota_id, string UltimoNSU)
        {
            Boolean bRetorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE manifestacao_nota SET NSU = @UltimoNSU where manifestacao_nota_id = @manifestacao_nota_id"
                    ;

                    cmd.Parameters.Add("@manifestacao_nota_id", SqlDbType.Int).Value = manifestacao_nota_id;
                    cmd.Parameters.Add("@UltimoNSU", SqlDbType.NVarChar).Value = UltimoNSU;

                    if (cmd.ExecuteNonQuery() > 0)
                    {

                        bRetorno = true;

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return bRetorno;
        }
    }
}
