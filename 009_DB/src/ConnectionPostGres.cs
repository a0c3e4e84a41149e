/*
 * Implements IConnection over Npgsql: the connection string is read from the
 * "PostgresConnectionString" entry into a static field, and the connection object is created on
 * the first Open. Get, IniciarTransacao and Close all use the same per-instance connection with at
 * most one tracked transaction, and Dispose just closes it.
 */
using System;
using System.Configuration;
using System.Data;
using Npgsql;


namespace DB
{
    public class ConnectionPostGres : IConnection
    {
        private NpgsqlConnection _connection;
        private NpgsqlTransaction transacao;
        /// <summary>
        /// Static, so shared by all instances; each constructor and GetConectionString call rereads
        /// the config entry and overwrites it.
        /// </summary>
        private static string sConn = "";
        // Objetivo: Tratar simultaneamente tanto o local quanto a nuvem
        #region ConnectionPostGres
        public ConnectionPostGres()
        {
            sConn = System.Configuration.ConfigurationManager.ConnectionStrings["PostgresConnectionString"].ToString();
            _connection = null;
        }
        #endregion
        public static string GetConectionString()
        {
            sConn = System.Configuration.ConfigurationManager.ConnectionStrings["PostgresConnectionString"].ToString();
            return sConn;
        }

        #region Métodos
        // Abre a conexao
        public NpgsqlConnection Open()
        {
            try
            {
                if (this._connection == null)
                {
                    // Created here rather than in the constructor, so a new instance holds no
                    // connection until Open or Get.
                    this._connection = new NpgsqlConnection(sConn);
                }
                if (this._connection.State == System.Data.ConnectionState.Closed)
                {
                    this._connection.Open();
                }
            }
            catch (Exception ex)
            {
                 // The driver's error is replaced by a fixed network message, so its details do
                 // not reach the caller.
                 throw new Exception("Ocorreu um erro na tentativa de conexão com o Servidor.\nVerifique se o Servidor e este terminal estão na mesma rede.");
            }
            return this._connection;
        }
        // Getter da Conexao
        public NpgsqlConnection Get()
        {
            return Open();
        }
        // Método para iniciar as transações
        public NpgsqlConnection IniciarTransacao()
        {
            try
            {
                Open();
                this.transacao = _connection.BeginTransaction();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return this._connection;
        }
        // Método para cancelar uma transação
        public void CancelarTransacao()
        {
            try
            {
                // Throws when IniciarTransacao was never called, since transacao is still null;
                // the connection stays open afterwards.
                this.transacao.Rollback();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        // Método para aplicar uma transação
        public void ComitarTransacao()
        {
            try
            {
                this.transacao.Commit();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        // Fecha a conexao
        public void Close()
        {
            try
            {
                // The null check makes Close a no-op before any Open.
                if (this._connection != null && this._connection.State == System.Data.ConnectionState.Open)
                {
                    this._connection.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void Dispose()
        {
            try
            {
                // Closes the connection without disposing the NpgsqlConnection object, so Open can
                // reopen it later.
                Close();
                GC.SuppressFinalize(this);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
