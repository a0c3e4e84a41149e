/*
 * Deletes rows from the comandas table in three ways: settled rows (baixado 'S'), settled rows
 * older than a cutoff, and rows with no mesa. Each delete is limited to one empresa_id unless
 * NaoSepararEmpresa is "S"; then that filter is dropped and the delete spans all companies. Each
 * method returns true when at least one row was removed.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class ComandasDAO
    {
        private SqlConnection _connection;
        private String sSqlPadrao = " ";

        public ComandasDAO(SqlConnection connection)
        {
            _connection = connection;
        }


        public bool ExcluirTodosRegistros(int empresa_id, String NaoSepararEmpresa)
        {
            bool result = false;
            // The fragment ends with "and" so it joins straight onto the condition that follows.
            // Replacing it with an empty string still leaves a valid WHERE.
            string cWhere_empresa = " empresa_id = @empresa_id and  ";

            if(NaoSepararEmpresa == "S")
            {
                cWhere_empresa = "";
            }

            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM comandas WHERE "+ cWhere_empresa + " baixado = 'S'";
                    // The parameter is added in both cases. When the company filter was removed,
                    // the SQL simply never references it.
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresa_id;


                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }


        public bool ExcluirTodosRegistrosPorData(DateTime dataAtual, int empresa_id, String NaoSepararEmpresa)
        {
            bool result = false;
            string cWhere_empresa = " empresa_id = @empresa_id and ";

            if (NaoSepararEmpresa == "S")
            {
                cWhere_empresa = " ";
            }


            // The cutoff is 25 hours before dataAtual. For example, with dataAtual at 10:00,
            // settled rows created before 09:00 on the previous day are deleted.
            string sql = "delete FROM comandas WHERE " + cWhere_empresa +" baixado = 'S' AND data_cadastro < DATEADD(HOUR, -25, @Data); ";
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sql;
                    command.Parameters.Add("@Data", SqlDbType.DateTime).Value = dataAtual;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresa_id;


                    if (command.ExecuteNonQuery() > 0)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        public bool ExcluirTodosRegistrosSemMesa(int empresa_id, String NaoSepararEmpresa)
        {
            bool result = false;

            string cWhere_empresa = " empresa_id = @empresa_id and  ";

            if (NaoSepararEmpresa == "S")
            {
                cWhere_empresa = " ";
            }

            // Both NULL and an empty string in mesa count as having no table. baixado is not
            // checked here, so comandas without a mesa are removed whether settled or not.
            string sql = "delete FROM comandas WHERE "+ cWhere_empresa + " (mesa is null or mesa = '')";
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sql;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresa_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }
    }
}
