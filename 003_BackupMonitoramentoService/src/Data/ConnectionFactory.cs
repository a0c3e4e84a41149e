/*
 * Creates a new, unopened SqlConnection from the CentralDb connection string; callers open and
 * dispose it.
 */
using System.Configuration;
using System.Data.SqlClient;

namespace BackupMonitoramentoService.Data
{
    public static class ConnectionFactory
    {
        public static SqlConnection Create()
        {            
            string connStr = ConfigurationManager.ConnectionStrings["CentralDb"].ConnectionString;
            return new SqlConnection(connStr);
        }
    }
}
