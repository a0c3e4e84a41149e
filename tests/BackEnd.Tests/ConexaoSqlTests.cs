/*
 * Checks that ConexaoSql takes the server and database from an override string and raises a query
 * timeout below 900 to 900.
 */
using DB;
using POJOS;
using Xunit;

namespace BackEnd.Tests
{
    public class ConexaoSqlTests
    {
        [Fact]
        public void Override_E_Lido_Por_Posicao_E_Timeout_Nunca_Abaixo_De_900()
        {
            ConexaoSql.ConnectionStringOverride = @"Data Source=SRV\EXPRESS;Initial Catalog=erp_x;User ID=sa;Password=x;Persist Security Info=True;Connect Timeout=15";
            try
            {
                new ConexaoSql();
                // SRV\EXPRESS yields "SRV", so the instance part after the backslash is dropped.
                Assert.Equal("SRV", ConexaoSql.NomeServidor);
                Assert.Equal("erp_x", ConexaoSql.NomeBancoDados);
                // Connect Timeout=15 gives 900 here, while 1200 in the second string is kept as it
                // is.
                Assert.Equal(900, ConfiguracaoSistema.timeout_consulta);

                ConexaoSql.ConnectionStringOverride = "Data Source=127.0.0.1;Initial Catalog=erp_y;User ID=sa;Password=x;Persist Security Info=True;Connect Timeout=1200";
                new ConexaoSql();
                Assert.Equal("127.0.0.1", ConexaoSql.NomeServidor);
                Assert.Equal(1200, ConfiguracaoSistema.timeout_consulta);
            }
            finally
            {
                ConexaoSql.ConnectionStringOverride = null;
            }
        }
    }
}
