/*
 * Same single-instance pattern for MySQL: getInstancia returns the shared object, and getConexao
 * returns a new, unopened MySqlConnection from the "MySqlConnectionString" config entry, which the
 * caller opens and disposes.
 */
using MySql.Data.MySqlClient;
using System.Configuration;

namespace DB
{
    public class ConexaoMySql2
    {
        #region GET'S E SET'S

        private ConexaoMySql2() { }

        public static ConexaoMySql2 getInstancia()
        { return instancia; }

        public MySqlConnection getConexao()
        {
            return new MySqlConnection(ConfigurationManager.ConnectionStrings["MySqlConnectionString"].ToString());
        }

        private static readonly ConexaoMySql2 instancia = new ConexaoMySql2();

        #endregion
    }
}
