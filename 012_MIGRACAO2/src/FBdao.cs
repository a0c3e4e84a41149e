/*
 * Runs a caller-supplied SQL query on a Firebird connection and returns all resulting rows in a
 * DataTable, opening the connection for the call and closing it afterwards.
 */
using FirebirdSql.Data.FirebirdClient;
using System.Data;
using System.Data.SqlClient;
using DB;

namespace MIGRACAO2
{
    public class FBdao
    {
        public static DataTable fb_GetDados(string _SQL)
        {
            // The using block disposes this connection when the method ends, so it cannot be
            // reused after the call.
            using (FbConnection connection = DB.ConexaoFB.getInstancia().getConexao())
            {
                try
                {
                    connection.Open();
                    FbCommand cmd = new FbCommand(_SQL, connection);

                    FbDataAdapter dataAdapter = new FbDataAdapter(cmd);
                    DataTable dataTable = new DataTable();
                    // Fill loads every row of the result into memory at once.
                    dataAdapter.Fill(dataTable);

                    return dataTable;
                }
                catch (FbException ex)
                {
                    throw ex;
                }
                finally
                {
                    connection.Close();
                }
            }
        }
    }
}
