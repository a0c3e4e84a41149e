/*
 * Holds one shared instance, reached through getInstancia, whose getConexao builds a new, unopened
 * Firebird connection from the "FireBirdConnectionString" config entry on each call; the caller
 * opens and disposes it.
 */
using FirebirdSql.Data.FirebirdClient;
using System.Configuration;

// CONEXÃO COM FIREBIRD
namespace DB
{
    public class ConexaoFB
    {
        #region GET'S E SET'S

        private ConexaoFB() { }

        public static ConexaoFB getInstancia()
        { return instanciaFireBird; }

        public FbConnection getConexao()
        {
            return new FbConnection(ConfigurationManager.ConnectionStrings["FireBirdConnectionString"]
                .ToString()
            );
        }

        private static readonly ConexaoFB instanciaFireBird = new ConexaoFB();

        #endregion
    }
}
