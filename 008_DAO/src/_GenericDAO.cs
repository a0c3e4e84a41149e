/*
 * Runs caller-supplied SQL on a shared connection. LimpaLocalDb executes a statement with no
 * result set, optionally inside a transaction, and GetDataTable fills a DataTable from a query.
 */
using System;
using System.Data.SqlClient;
using System.Data;

using POJOS;

namespace DAO
{
    public class _GenericDAO
    {
        private SqlConnection _connection;

        private string sSqlPadrao = "SELECT banco_id "+
        "         ,codbanco "+
        "         ,nome_banco "+
        "         ,data_cadastro "+
        "         ,data_ultima_alteracao "+
        "         ,usuario_cadastro_id "+
        "         ,usuario_alteracao_id " +
        "     FROM banco (NOLOCK) ";

        public _GenericDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public bool LimpaLocalDb(string cSQL, SqlTransaction Tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = cSQL;
                    // When the connection has a pending local transaction, SqlCommand requires
                    // that transaction to be set, so callers working inside one must pass it here.
                    if (Tran != null) cmd.Transaction = Tran;
                    cmd.ExecuteNonQuery();

                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            // Returns true whenever the statement runs; a failure always comes back as an
            // exception, never as false.
            return true;
        }

        public DataTable GetDataTable(string sqlConsulta)
        {
            using (var cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlConsulta;

                try
                {
                    // If the connection is closed, Fill opens it for the query and closes it
                    // afterwards.
                    SqlDataAdapter dadapter = new SqlDataAdapter(cmd);
                    DataTable dtbl = new DataTable();
                    dadapter.Fill(dtbl);
                    return dtbl;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

        }

    }
}
