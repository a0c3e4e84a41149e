/*
 * Runs a SQL text through UteisForms.getDataTable while the shared ConexaoSql.SetarConexao setting
 * is "2".
 */
using System;
using System.Data;
using Npgsql;
using DB;
using UTEIS;

namespace MIGRACAO2
{
    public class SqlServerDao
    {
        public static DataTable GetDados(string _SQL)
        {
            DataTable _dataTable = new DataTable();
            try
            {
                ConexaoSql.SetarConexao = "2";
                _dataTable = UteisForms.getDataTable(_SQL);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Resetting the setting in finally means later callers see "1" again even after a
                // failed query.
                ConexaoSql.SetarConexao = "1";
            }
            return _dataTable;
        }
    }
}
