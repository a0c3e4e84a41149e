/*
 * Builds one MySQL connection per instance from hard-coded settings chosen by the static
 * SetarConexaoMysql switch; Open hands that same connection back, opening it when it is closed.
 */
using MySql.Data.MySqlClient;
using System;
using System.Data;


namespace DB
{
    public class ConexaoMysql
    {
        //Variaveis para poder passar o endereço do banco que vai utilizar
        #region Endereco do Banco

        public static String SetarConexaoMysql { get; set; }
        public String MyRemoteHost = "";
        public String MyUsername = "";
        public String MyDatabase = "";
        public String Mysenha = "";
        private MySqlConnection _mConn=null;

        #endregion

        #region Construtor
        /// <summary>
        /// SetarConexaoMysql must be set before construction; only the exact value "Local" selects
        /// the local branch, where host and password stay empty, and any other value, null
        /// included, selects the remote settings.
        /// </summary>
        public ConexaoMysql()
        {
            // Host, user, database and password fields are set here and the connection string
            // below is built from them.
            if (ConexaoMysql.SetarConexaoMysql == "Local")
            {
                this.MyUsername = "root";
                this.MyDatabase = "loja_1";
            }
            else
            {
                this.MyRemoteHost = "203.0.113.10";
                this.MyUsername = "app_loja_1";
                this.MyDatabase = "app_loja_1";
                this.Mysenha = "<password>";
            }
            // Fixed options: port 3306, SSL off, batching off and a 30-second connect timeout.
            MySqlConnectionStringBuilder csb = new MySqlConnectionStringBuilder { Server = this.MyRemoteHost, UserID = this.MyUsername, Database = this.MyDatabase, Password = this.Mysenha, Port = 3306, SslMode = MySqlSslMode.None, AllowBatch = false, ConnectionTimeout = 30 };
            _mConn = new MySqlConnection(csb.ToString());
        }
        #endregion
        #region Metodos
        //Abre a conexao
        public MySqlConnection Open()
        {
            try
            {
                // Only a Closed connection is opened; a connection in any other state is returned
                // as it is, and repeated calls give back the same object.
                if (this._mConn.State == System.Data.ConnectionState.Closed)
                {
                    this._mConn.Open();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return this._mConn;
        } 
        #endregion



    }
}
