using System.Data.SqlClient;
using DB;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackEnd.Tests
{
    /// <summary>Opens DB.ConexaoSql on one database of the SQL Server stand-in (127.0.0.1,1433).</summary>
    public static class TestDb
    {
        public static string Texto(string banco) =>
            "Data Source=127.0.0.1,1433;Initial Catalog=" + banco + ";User ID=sa;Password=teste;Persist Security Info=True;Connect Timeout=15;Pooling=True";

        public static SqlConnection Abrir(string banco)
        {
            ConexaoSql.ConnectionStringOverride = Texto(banco);
            return new ConexaoSql().Open();
        }

        public static int Executar(SqlConnection cn, string sql)
        {
            using (var cmd = new SqlCommand(sql, cn)) return cmd.ExecuteNonQuery();
        }
    }
}
