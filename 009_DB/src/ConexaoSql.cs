/*
 * Picks a SQL Server connection string from the static SetarConexao switch or an override, keeps
 * one SqlConnection per instance, and offers open, close and a single transaction on it. The
 * constructor also fills static fields shared by the whole process: server name, database name and
 * a query timeout when the string comes from the override or from entry "a" under "1", and the XML
 * database name while that is still null. Callers set the static switches first, construct, call
 * Open or IniciarTransacao, commit or cancel, then Close.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace DB
{
    public class ConexaoSql
    {
        #region Attributes

        /// <summary>
        /// One connection and at most one current transaction per instance; IniciarTransacao
        /// replaces _transacao, and commit or cancel act on whatever it holds.
        /// </summary>
        private SqlConnection _connection;
        private SqlTransaction _transacao;

        #endregion

        #region Properties

        //Variaveis para poder passar o endereço do banco que vai utilizar
        #region Endereco do Banco

        public static String SetarConexao { get; set; }
        public static String NomeServidor { get; set; }
        public static String NomeBancoDados { get; set; }
        public static String NomeBancoXML { get; set; }
        public static bool DesativarAutoIncrementoPM { get; set; }

        /// <summary>
        /// Connection string chosen by the constructor, used only to build _connection.
        /// </summary>
        private String sConexao = "";
        /// <summary>
        /// When not null or empty it wins over SetarConexao for the connection string, but Open
        /// still picks its error text from SetarConexao.
        /// </summary>
        public static string ConnectionStringOverride { get; set; }

        #endregion
        #endregion

        #region Construtor
        public ConexaoSql()
        {
            //Descricao: Parametrizei as conexões com o banco, geralmente no expresso possuir o "a" e no banco_xml "c"

            if (!string.IsNullOrEmpty(ConnectionStringOverride))
            {
                sConexao = ConnectionStringOverride;
                
                RetornaNomeServidor(sConexao);
            }
            else if (ConexaoSql.SetarConexao == "1")
            {
                sConexao = System.Configuration.ConfigurationManager.ConnectionStrings["a"].ConnectionString;
                RetornaNomeServidor(sConexao);
            }
            else if (ConexaoSql.SetarConexao == "TESTAR")
            {
                String conexaoTeste = System.Configuration.ConfigurationManager.ConnectionStrings["a"].ConnectionString;
                // Only the exact text "Connect Timeout=15" is shortened to 5 seconds; any other
                // spelling or value passes unchanged. This branch, like "3", "CentralDb" and the
                // fallback, leaves NomeServidor, NomeBancoDados and the query timeout untouched.
                sConexao = conexaoTeste.Replace("Connect Timeout=15", "Connect Timeout=5");
            }
            else if (ConexaoSql.SetarConexao == "3")
            {
                sConexao = System.Configuration.ConfigurationManager.ConnectionStrings["c"].ConnectionString;
            }

            else if (ConexaoSql.SetarConexao == "CentralDb")
            {
                sConexao = System.Configuration.ConfigurationManager.ConnectionStrings["CentralDb"].ConnectionString;
            }

            else
            {
                // Any other value, null included, uses entry "b".
                sConexao = System.Configuration.ConfigurationManager.ConnectionStrings["b"].ConnectionString;
            }

                _connection = new SqlConnection(sConexao);

            #region Busca NomeBancoXML
            // Runs only while NomeBancoXML is null, so the first instance sets it for the process;
            // an empty Initial Catalog stores an empty string, which is not retried.
            if (ConexaoSql.NomeBancoXML == null)
            {
                try
                {
                    if ((System.Configuration.ConfigurationManager.ConnectionStrings["c"] != null) && (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.ConnectionStrings["c"].ConnectionString)))
                    {
                        String cn = System.Configuration.ConfigurationManager.ConnectionStrings["c"].ConnectionString;
                        RetornaNomeBancoXML(cn);
                    }
                    else
                    {
                        //Retorna como "banco_xml" mesmo caso não encontre uma configuração "C"
                        ConexaoSql.NomeBancoXML = "banco_xml";
                    }
                }
                catch (Exception ex)
                {
                    // Any failure reading or parsing entry "c" falls back to "banco_xml".
                    ConexaoSql.NomeBancoXML = "banco_xml";
                }
            }
            #endregion
        }
        #endregion
        #region Retorna Nome Server

        /// <summary>
        /// Reads Data Source, Initial Catalog and Connect Timeout from the connection string in any
        /// key order.
        /// </summary>
        private void RetornaNomeServidor(string conexao_string)
        {
            #region Retornar a variavel global nova

            try
            {
                String[] splitConexao = conexao_string.Split(';');
                var builderConexao = new SqlConnectionStringBuilder(conexao_string);

                // Split always returns at least one element, so this test never fails.
                if (splitConexao.Length > 0)
                {
                    // Strips the literal "\EXPRESS" instance suffix, case-sensitively:
                    // "SRV01\EXPRESS" becomes "SRV01", while "SRV01\SQLEXPRESS" is kept.
                    NomeServidor = builderConexao.DataSource.Replace("\\EXPRESS", "");
                    NomeBancoDados = builderConexao.InitialCatalog;
                    // A missing Connect Timeout yields the provider default.
                    var timeout_sql = builderConexao.ConnectTimeout;

                    // The query timeout has a floor of 900: Connect Timeout=15 gives 900, while
                    // 1200 gives 1200.
                    POJOS.ConfiguracaoSistema.timeout_consulta = timeout_sql < 900 ? 900 : timeout_sql;
                }
            }
            catch (Exception)
            {
                // Parse errors leave the constructor, since the calls in the override and "1"
                // branches are not wrapped in a try.
                throw;
            }
            #endregion

        }
        #endregion
        #region Retorna Nome Server XML

        private void RetornaNomeBancoXML(string conexao_string)
        {
            #region Retornar a variavel global nova

            try
            {
                String[] splitConexao = conexao_string.Split(';');

                if (splitConexao.Length > 0)
                {
                    // Reads Initial Catalog of entry "c" in any key order; a malformed string
                    // throws and the constructor falls back to "banco_xml".
                    NomeBancoXML = new SqlConnectionStringBuilder(conexao_string).InitialCatalog;
                }
            }
            catch (Exception)
            {
                throw;
            }
            #endregion

        }
        #endregion

        #region Functions
        //Abre a conexao
        public SqlConnection Open()
        {
            try
            {
                // Only a Closed connection is opened; repeated calls return the same object.
                if (this._connection.State == System.Data.ConnectionState.Closed)
                {
                    this._connection.Open();
                }

            }
            catch (Exception ex)
            {
                // Error text follows SetarConexao alone, whichever string the constructor used:
                // "1" points to the server network, "3" to the XML database and every other value
                // to the local database; the driver message is appended.
                if (ConexaoSql.SetarConexao == "1")
                {
                    throw new Exception("Ocorreu um erro na tentativa de conexão com o Servidor.\nVerifique se o Servidor e este terminal estão na mesma rede.\n"+ex.Message);
                }
                else
                {
                    if (ConexaoSql.SetarConexao == "3")
                    {
                        throw new Exception("Ocorreu um erro na tentativa de conexão com o Banco_xml.\nVerifique se o Servidor e este terminal estão na mesma rede.\n"+ex.Message);
                    }
                    else
                    {
                        throw new Exception("Ocorreu um erro na tentativa de conexão com o Banco Local.\n"+ex.Message);
                    }
                }
            }
            return this._connection;
        }

        /// <summary>
        /// Alias for Open.
        /// </summary>
        public SqlConnection Get()
        {
            return Open();
        }
        public void Close()
        {
            try
            {
                // Closes only an Open connection, so calling it twice or before Open does nothing.
                if (this._connection.State == System.Data.ConnectionState.Open)
                {
                    this._connection.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        public SqlTransaction IniciarTransacao()
        {
            try
            {
                Open();
                // Commands must be given this transaction explicitly; SqlClient refuses a second
                // BeginTransaction on the connection while one is pending.
                _transacao = _connection.BeginTransaction();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return this._transacao;
        }

        public void CancelarTransacao()
        {
            try
            {
                // Rollback and commit need a prior IniciarTransacao, since _transacao is null
                // until then, and neither closes the connection, so Close must follow.
                _transacao.Rollback();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void ComitarTransacao()
        {
            try
            {
                _transacao.Commit();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
