using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class GradeNFCeDAO
    {
        /// <summary>
        /// Stored by the constructor and shared by every command this class creates; never opened
        /// or closed here.
        /// </summary>
        private SqlConnection _connection;
        string sSqlPadrao = "SELECT grade_nfce_id " +
            "        ,terminal_id " +
            "        ,item " +
            "        ,produto_grade_id " +
            "        ,quantidade " +
            "   FROM grade_nfce (NOLOCK) ";

        //Construtor da classe
        public GradeNFCeDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public GradeNFCe InserirRegistro(GradeNFCe model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "INSERT INTO grade_nfce (" +
                        "       terminal_id " +
                        "        ,item " +
                        "        ,produto_grade_id " +
                        "        ,quantidade " +
                        ")" +
                        "  VALUES(" +
                        "       @terminal_id " +
                        "        ,@item " +
                        "        ,@produto_grade_id " +
                        "        ,@quantidade )" +
                        " SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@terminal_id", SqlDbType.Int).Value = model.terminal_id;
                    cmd.Parameters.Add("@item", SqlDbType.Int).Value = model.item;
                    cmd.Parameters.Add("@produto_grade_id", SqlDbType.Int).Value = model.produto_grade_id;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;

                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // When a transaction is open on this connection, it must be passed in Tran,
                    // since SqlClient requires commands on that connection to carry it.
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                    model.grade_nfce_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // On failure the message is first handed to MsgErroException.GeraMsgException,
                // then the exception is rethrown to the caller.
                MsgErroException.GeraMsgException("Metodo : PreVendaFaturaDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Deletes the rows for one item number on one terminal. There is no zero-id guard here, so
        /// the values go to the database as given. Returns true only when something was deleted.
        /// </summary>
        public bool ExcluirRegistro(int terminal_id, int idItem, SqlTransaction Tran)
        {
            bool bRetorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM grade_nfce WHERE terminal_id=@terminal_id and item=@item ";
                    cmd.Parameters.Add("@item", SqlDbType.Int).Value = idItem;
                    cmd.Parameters.Add("@terminal_id", SqlDbType.Int).Value = terminal_id;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bRetorno;

        }

        /// <summary>
        /// Clears every row of a terminal; for example, terminal_id 4 removes all of its items at
        /// once. Returns false when the terminal had no rows.
        /// </summary>
        public bool ExcluirRegistro_todos(int terminal_id, SqlTransaction Tran)
        {
            bool bRetorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM grade_nfce WHERE terminal_id=@terminal_id";
                    cmd.Parameters.Add("@terminal_id", SqlDbType.Int).Value = terminal_id;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bRetorno;

        }
        /// <summary>
        /// Lazy reader: the query runs on first enumeration and the reader closes when enumeration
        /// ends or is disposed, so the connection must stay open until then. An empty cWHERE
        /// selects all rows; otherwise the text is appended after the FROM clause and must bring
        /// its own WHERE.
        /// </summary>
        public IEnumerable<GradeNFCe> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new GradeNFCe()
                        {
                            grade_nfce_id = reader.GetInt32(0),
                            terminal_id = reader.GetInt32(1),
                            item = reader.GetInt32(2),
                            produto_grade_id = reader.GetInt32(3),
                            quantidade = reader.GetInt32(4)
                        };
                    }

                }
            }
        }
    }

}
