/*
 * Offers general helpers over a caller's SqlConnection: a list of the database's tables, a row
 * count for one table, and ways to run any SQL text into a DataTable.
 * RetonarDataTableIgonorandoDadosCorrompidos differs from getDataTable by filling the table row by
 * row and dropping any row that fails to read. ComboDataSource simply forwards to getDataTable.
 */
using System;

using System.Data.SqlClient;
using System.Data;
using System.Data.Common;

namespace DAO
{
    public class UteisDAO
    {
        private System.Data.SqlClient.SqlConnection _connection;
        private string sSqlPadrao = "";

        public UteisDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public DataTable ListarTabelas()
        {
            DataTable tables = null;

            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    // GetSchema("Tables") returns the provider's schema rows describing the
                    // database's tables, and needs an open connection.
                    tables = _connection.GetSchema("Tables");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return tables;
        }

        public int TotalRegistros(String NomeTabela)
        {
            int iRet = 0;
            // Brackets quote the name and each ] is doubled, e.g. a]b becomes [a]]b]. A null name
            // becomes [], and a dotted name such as dbo.x is treated as one identifier rather than
            // a schema plus a table.
            string Tabela = (NomeTabela ?? "").Replace("]", "]]");
            string SQL = "SELECT COUNT(*) FROM [" + Tabela + "]";

            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = SQL;

                    // COUNT(*) returns int, so the unboxing cast matches; a table with more rows
                    // than int can hold makes the server raise an overflow error instead.
                    iRet = (int)cmd.ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iRet;
        }


        public DataTable getDataTable(String SqlConsulta)
        {
            DataTable dtbl = null;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = SqlConsulta;

                    SqlDataAdapter dadapter = new SqlDataAdapter(cmd);

                    dtbl = new DataTable();
                    dadapter.Fill(dtbl);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtbl;
        }


        /// <summary>
        /// Esta rotina em algumas tabelas do PoS com dados corrompido da erro, por isso este rotina.
        /// </summary>
        /// <param name="SqlConsulta"></param>
        /// <returns></returns>
        public DataTable RetonarDataTableIgonorandoDadosCorrompidos(String SqlConsulta)
        {
            DataTable dtbl = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = SqlConsulta;

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        //Crio a estrutura da tabela
                        dtbl = new DataTable();
                        for (int i = 0; i < dr.FieldCount; i++)
                        {
                            // Columns copy the reader's names and .NET types before any row is
                            // read, so the table has the query's full shape even when no row
                            // survives.
                            dtbl.Columns.Add(dr.GetName(i), dr.GetFieldType(i));
                        }

                        //leitura do datareader
                        while (dr.Read())
                        {
                            try
                            {
                                // Each row is built inside its own try: a value that fails to read
                                // or to fit its column drops only that row, because Rows.Add is
                                // never reached. NULL fields are left unset, so they stay DBNull.
                                DataRow row = dtbl.NewRow();
                                for (int i = 0; i < dr.FieldCount; i++)
                                    if (!dr.IsDBNull(i)) row[i] = dr.GetValue(i);
                                
                                dtbl.Rows.Add(row);
                            }
                            catch (Exception) {/*Ignora o erro*/}
                        }



                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dtbl;
        }

        public DataTable ComboDataSource(String Sql)
        {
            DataTable Origem = null;
            try
            {
                // Errors from getDataTable reach the caller unchanged in type.
                Origem = getDataTable(Sql);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Origem;
        }
    }
}
