/*
 * Runs a SQL text against PostgreSQL on a connection built from ConnectionPostGres's connection
 * string and returns the rows as a DataTable, closing the connection afterwards.
 */
using System;
using System.Data;
using Npgsql;
using DB;

namespace MIGRACAO2
{
    public class PostgresDao
    {
        public static DataTable GetDados(string _SQL)
        {
            NpgsqlConnection oPGcon = null;
            // Created before the try so that it can be returned after the finally; when an
            // exception propagates, no table is returned.
            DataTable _dataTable = new DataTable();
            try
            {
                oPGcon = new NpgsqlConnection(ConnectionPostGres.GetConectionString());
                oPGcon.Open();
                using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(_SQL, oPGcon))
                    dataAdapter.Fill(_dataTable);
            }
            catch (NpgsqlException ex)
            {
                oPGcon.Close();
                throw ex;
            }
            catch (Exception ex)
            {
                oPGcon.Close();
                throw ex;
            }
            finally
            {
                oPGcon.Close();
            }
            return _dataTable;
        }
    }
}
