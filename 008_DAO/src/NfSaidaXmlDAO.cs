/*
 * Reads and writes the nf_saida_xml table, which holds the envio, retorno and cancelamento XML
 * texts of each nf_saida_id, over a SqlConnection handed in by the caller and never opened or
 * closed here. Inserts, updates and deletes each run one parameterized command, and only
 * InserirRegistro and ArquivarXml can join a caller's SqlTransaction. The list methods are
 * iterators, so their query runs only when enumeration starts, and the reader keeps the connection
 * busy until enumeration ends. The two archiving queries join nf_saida to pick notes by company,
 * date and status: one by the xml_arquivado flag that ArquivarXml writes, the other by the length
 * of xml_retorno.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using POJOS;
using System.Data;
using static System.Net.Mime.MediaTypeNames;

namespace DAO
{
    public class NfSaidaXmlDAO
    {
        /// <summary>
        /// Every command is created on this connection, so it must already be open before any
        /// method runs.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT nf_saida_id " +
            "    ,xml_retorno" +
            "    ,xml_envio" +
            " ,   xml_cancelamento " +
            "    FROM nf_saida_xml (NOLOCK)";

        public NfSaidaXmlDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one row using the caller-supplied nf_saida_id, so no identity is read back, and
        /// returns the same model object unchanged. The tran argument may be null.
        /// </summary>
        public NfSaidaXml InserirRegistro(NfSaidaXml model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand myCommand = _connection.CreateCommand())
                {
                    myCommand.CommandType = CommandType.Text;

                    myCommand.CommandText = " INSERT INTO nf_saida_xml " +
      " (empresa_id " +
      ", nf_saida_id " +
      ", data_emissao " +
      ", chavenfe " +
      ", xml_retorno " +
      ", xml_envio " +
      ", xml_cancelamento) " +
      " VALUES " +
      " (@empresa_id " +
      " ,  @nf_saida_id " +
      ", @data_emissao " +
      ", @chavenfe " +
      ", @xml_retorno " +
      ", @xml_envio " +
      ", @xml_cancelamento )";
                    myCommand.Parameters.Add("@xml_retorno", SqlDbType.NVarChar).Value = model.xml_retorno;
                    myCommand.Parameters.Add("@xml_cancelamento", SqlDbType.NVarChar).Value = model.xml_cancelamento;
                    myCommand.Parameters.Add("@xml_envio", SqlDbType.NVarChar).Value = model.xml_envio;
                    myCommand.Parameters.Add("@empresa_id", SqlDbType.NVarChar).Value = model.empresa_id;
                    // A SqlParameter whose Value is null makes the command fail with a
                    // missing-parameter error, so an absent emission date is sent as DBNull.Value
                    // to store SQL NULL.
                    if (model.data_emissao != null)
                    {
                        myCommand.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = model.data_emissao;
                    }
                    else
                    {
                        myCommand.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    myCommand.Parameters.Add("@chavenfe", SqlDbType.NVarChar).Value = model.chavenfe;
                    myCommand.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;


                    //Necessário porque as vezes e feita operação da forma automatica e outras vezes pelo sistema                
                    if (tran != null)
                    {
                        // SqlClient rejects a command on a connection with a pending local
                        // transaction unless the command is enlisted in it, so the passed
                        // transaction is attached to this command.
                        myCommand.Transaction = tran;
                    }
                    myCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Overwrites only xml_retorno on every row with the model's nf_saida_id. Finding no
        /// matching row is not an error, and this command is not attached to any transaction.
        /// </summary>
        public void AtualizarXmlRetorno(NfSaidaXml model)
        {
            try
            {
                using (SqlCommand myCommand = _connection.CreateCommand())
                {
                    myCommand.CommandType = CommandType.Text;

                    myCommand.CommandText = " UPDATE nf_saida_xml " +
     "     SET xml_retorno = @xml_retorno " +
     "   WHERE nf_saida_id = @nf_saida_id";

                    myCommand.Parameters.Add("@xml_retorno", SqlDbType.NVarChar).Value = model.xml_retorno;
                  
                    myCommand.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    
                    myCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Hands a message naming this method and the error text to
                // MsgErroException.GeraMsgException before rethrowing, so the caller still
                // receives the exception.
                MsgErroException.GeraMsgException("Metodo : NfSaidaXmlDAO.AtualizarXmlRetorno\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Follows the same pattern as AtualizarXmlRetorno but writes only xml_cancelamento, so the
        /// other XML columns keep their stored values.
        /// </summary>
        public void AtualizarXmlCancelamento(NfSaidaXml model)
        {
            try
            {
                using (SqlCommand myCommand = _connection.CreateCommand())
                {
                    myCommand.CommandType = CommandType.Text;

                    myCommand.CommandText = " UPDATE nf_saida_xml " +
     "     SET xml_cancelamento = @xml_cancelamento " +
     "   WHERE nf_saida_id = @nf_saida_id";

                    myCommand.Parameters.Add("@xml_cancelamento", SqlDbType.NVarChar).Value = model.xml_cancelamento;

                    myCommand.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;

                    myCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : NfSaidaXmlDAO.AtualizarXmlCancelamento\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes by nf_saida_id alone and ignores the model's other fields. Returns true when at
        /// least one row was removed and false when none matched.
        /// </summary>
        public bool ExcluirRegistro(NfSaidaXml model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand myCommand = _connection.CreateCommand())
                {
                    myCommand.CommandType = CommandType.Text;

                    myCommand.CommandText = "DELETE FROM nf_saida_xml " +
                                            " WHERE nf_saida_id=@Id";

                    myCommand.Parameters.Add("@Id", SqlDbType.Int).Value = model.nf_saida_id;

                    if (myCommand.ExecuteNonQuery() > 0)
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

        public void ArquivarXml(int IdNotaFiscal, SqlTransaction Tran, string xml_retorno, string xml_cancelamento,string arquivar_xml)
        {
            try
            {
                using (SqlCommand myCommand = _connection.CreateCommand())
                {
                    myCommand.CommandType = CommandType.Text;

                    myCommand.CommandText = " UPDATE nf_saida_xml " +
   " SET " +
   " xml_retorno = @xml_retorno," +
   " xml_cancelamento = @xml_cancelamento," +
   " xml_envio = 'x' ," +
   " xml_arquivado = @arquivar_xml" +
   "  WHERE  nf_saida_id = @nf_saida_id";

                    myCommand.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    myCommand.Parameters.Add("@xml_retorno", SqlDbType.NVarChar).Value = xml_retorno;
                    myCommand.Parameters.Add("@xml_cancelamento", SqlDbType.NVarChar).Value = xml_cancelamento;
                    myCommand.Parameters.Add("@arquivar_xml", SqlDbType.NVarChar).Value = arquivar_xml;
                    // Tran may be null. When it is given, attaching it lets the update run on a
                    // connection with a pending transaction and makes the update roll back
                    // together with that transaction.
                    if (Tran != null)
                    {
                        myCommand.Transaction = Tran;
                    }
                    myCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only Keys[0] is used, as the nf_saida_id: an empty Keys array throws
        /// IndexOutOfRangeException and extra keys are ignored. Returns null when no row matches;
        /// otherwise returns the first row with its id and three XML texts, leaving data_emissao,
        /// chavenfe and empresa_id at their defaults.
        /// </summary>
        public NfSaidaXml LocalizarRegistro(params object[] Keys)
        {
            NfSaidaXml retorno = null;
            try
            {
                using (SqlCommand myCommand = _connection.CreateCommand())
                {
                    myCommand.CommandType = CommandType.Text;

                    myCommand.CommandText = sSqlPadrao + " WHERE nf_saida_id=@Id";

                    myCommand.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader dr = myCommand.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            retorno = new NfSaidaXml();
                            dr.Read();
                            retorno.nf_saida_id = dr.GetInt32(0);
                            // GetString throws on SQL NULL, so this read expects all three XML
                            // columns to hold values.
                            retorno.xml_retorno = dr.GetString(1);
                            retorno.xml_envio = dr.GetString(2);
                            retorno.xml_cancelamento = dr.GetString(3);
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
        /// As an iterator, this runs nothing until the caller starts enumerating. The open reader
        /// then holds the connection until enumeration finishes or the enumerator is disposed, and
        /// without MARS no other command can run on that connection meanwhile.
        /// </summary>
        public IEnumerable<NfSaidaXml> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // The timeout comes from ConfiguracaoSistema rather than the SqlCommand default.
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;

                // cWHERE is appended verbatim, so it must carry its own leading space and keyword.
                // For example, " WHERE nf_saida_id > 10" gives "... FROM nf_saida_xml (NOLOCK)
                // WHERE nf_saida_id > 10". A null cWHERE fails this equality test but concatenates
                // as empty, so it also yields the base query.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader dr = command.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        yield return new NfSaidaXml
                        {
                            nf_saida_id = dr.GetInt32(0),
                            xml_retorno = dr.GetString(1),
                            xml_envio = dr.GetString(2),
                            xml_cancelamento = dr.GetString(3)

                        };
                    }
                }
            }
        }

        /// <summary>
        /// Returns at most 1000 notes of one company issued before DataFinal whose status_sefaz is
        /// 100 or 101, split by xml_arquivado. With no ORDER BY, which rows make up the batch is
        /// not defined. This is also an iterator, so the SQL runs and DataFinal is parsed only when
        /// enumeration starts.
        /// </summary>
        public IEnumerable<NfSaidaXml> TodosRegistros_ArquivarXML_top(int idEmpresa, string DataFinal,
            bool Arquivado)
        {
            string sql = "SELECT " +
                " top 1000 ns.nf_saida_id,ns.data_emissao," +
                " ns.chavenfe " +
                " , NFX.xml_retorno" +
                ", NFX.xml_envio" +
                " ,  NFX.xml_cancelamento" +
                "  , ns.empresa_id" +
                " FROM nf_saida NS (NOLOCK) " +
                "    INNER JOIN nf_saida_xml NFX (NOLOCK) ON (NFX.nf_saida_id = NS.nf_saida_id)" +
                " WHERE NS.empresa_id = @IdEmpresa AND " +
                " NS.data_emissao < @data_final and NS.status_sefaz in(100,101) ";
            // Arquivado=true keeps rows flagged 'S' and false keeps rows flagged 'N'. Rows holding
            // any other value, or NULL, in xml_arquivado come back in neither case.
            if (Arquivado)
            {
                sql += " and NFX.xml_arquivado = 'S' ";
            }
            else
            {
                sql += " and NFX.xml_arquivado = 'N' ";
            }


            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = idEmpresa;
                // Convert.ToDateTime parses with the current culture and throws FormatException on
                // text it cannot read. The Date type drops the time part, so the comparison is
                // against the start of that day and notes issued on that day are excluded.
                command.Parameters.Add("@data_final", SqlDbType.Date).Value = Convert.ToDateTime(DataFinal);
                command.CommandText = sql;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                using (SqlDataReader dr = command.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // Ordinals follow the SELECT list above: 0 is the id, 1 data_emissao, 2
                        // chavenfe, 3 to 5 the XML texts and 6 empresa_id. A NULL in any of them
                        // makes the typed getter throw.
                        yield return new NfSaidaXml
                        {
                            nf_saida_id = dr.GetInt32(0),
                            data_emissao = dr.GetDateTime(1),
                            chavenfe = dr.GetString(2),
                            xml_retorno = dr.GetString(3),
                            xml_envio = dr.GetString(4),
                            xml_cancelamento = dr.GetString(5),
                            empresa_id = dr.GetInt32(6)
                        };
                    }
                }
            }

        }

        /// <summary>
        /// Uses the same join and status filter as the _top variant, but with no row limit and with
        /// both date bounds inclusive through BETWEEN. Arquivado is judged by the length of
        /// xml_retorno instead of by xml_arquivado.
        /// </summary>
        public IEnumerable<NfSaidaXml> TodosRegistros_ArquivarXML(int idEmpresa, string DataInicial,
            string DataFinal, bool Arquivado)
        {
            string sql = "SELECT " +
                " " +
                " ns.nf_saida_id,ns.data_emissao," +
                " ns.chavenfe " +
                " , NFX.xml_retorno" +
                ", NFX.xml_envio" +
                " ,  NFX.xml_cancelamento" +
                "  , ns.empresa_id" +
                " FROM nf_saida NS (NOLOCK) " +
                "    INNER JOIN nf_saida_xml NFX (NOLOCK) ON (NFX.nf_saida_id = NS.nf_saida_id)" +
                " WHERE NS.empresa_id = @IdEmpresa AND " +
                " NS.data_emissao BETWEEN @data_inicial AND @data_final and NS.status_sefaz in(100,101) ";
            // true keeps rows whose xml_retorno is exactly one character long, and false keeps
            // longer ones. LEN ignores trailing spaces, gives 0 for an empty string and NULL for
            // NULL, so such rows match neither. For example, a row given xml_retorno "x" by
            // ArquivarXml has LEN 1 and appears only when Arquivado is true.
            if (Arquivado)
            {
                sql += " and LEN(NFX.xml_retorno) = 1 ";
            }
            else
            {
                sql += " and LEN(NFX.xml_retorno) > 1 ";
            }


            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = idEmpresa;
                // Both strings go through Convert.ToDateTime at enumeration time and lose their
                // time part as Date parameters.
                command.Parameters.Add("@data_inicial", SqlDbType.Date).Value = Convert.ToDateTime(DataInicial);
                command.Parameters.Add("@data_final", SqlDbType.Date).Value = Convert.ToDateTime(DataFinal);
                command.CommandText = sql;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;



                using (SqlDataReader dr = command.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        yield return new NfSaidaXml
                        {
                            nf_saida_id = dr.GetInt32(0),
                            data_emissao = dr.GetDateTime(1),
                            chavenfe = dr.GetString(2),
                            xml_retorno = dr.GetString(3),
                            xml_envio = dr.GetString(4),
                            xml_cancelamento = dr.GetString(5),
                            empresa_id = dr.GetInt32(6)
                        };
                    }
                }
            }

        }
    }

    
}
