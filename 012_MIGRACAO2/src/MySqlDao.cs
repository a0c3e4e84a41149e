/*
 * Runs a SQL text against MySQL on a connection obtained from ConexaoMySql2 and returns every
 * result row as a DataTable.
 */
using System.Data;
using MySql.Data.MySqlClient;
using DB;

namespace MIGRACAO2
{
    public class MySqlDao
    {
        public static DataTable GetDados(string _SQL)
        {
            // The using block disposes the connection when it ends, after the finally has closed
            // it, whether the fill succeeded or threw.
            using (MySqlConnection mySqlConnection = ConexaoMySql2.getInstancia().getConexao())
            {
                try
                {
                    mySqlConnection.Open();
                    MySqlDataAdapter dataAdapter = new MySqlDataAdapter(new MySqlCommand(_SQL, mySqlConnection));//variável responsável por receber os dados da consulta em sql
                    DataTable _dataTable = new DataTable();
                    dataAdapter.Fill(_dataTable);
                    return _dataTable;
                }
                catch (MySqlException ex)
                {
                    throw ex;
                }
                finally
                {
                    mySqlConnection.Close();
                }
            }
        }
    }
}
