using System;
using System.Data.SqlClient;
using System.Data;
using POJOS;
using System.Collections.Generic;
using DAO;

namespace DAO
{
    public class PreVendaGradeDAO
    {
        /// <summary>
        /// Supplied by the caller and shared by every command here; it is not opened, closed or
        /// disposed by this class.
        /// </summary>
        private SqlConnection _connection;

        private string sSqlPadrao = "SELECT pre_venda_grade_id " +
        "        ,pre_venda_id " +
        "        ,pre_venda_item_id " +
        "        ,produto_grade_id " +
        "        ,quantidade " +
        "    FROM pre_venda_grade (NOLOCK) ";

        public PreVendaGradeDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        public PreVendaGrade InserirRegistro(PreVendaGrade model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO pre_venda_grade (" +
                        "       pre_venda_id " +
                        "        ,pre_venda_item_id " +
                        "        ,produto_grade_id " +
                        "        ,quantidade " +
                        ")" +
                        "  VALUES(" +
                        "       @pre_venda_id " +
                        "        ,@pre_venda_item_id " +
                        "        ,@produto_grade_id " +
                        "        ,@quantidade " +
                        ") SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@pre_venda_id", SqlDbType.Int).Value = model.pre_venda_id;
                    command.Parameters.Add("@pre_venda_item_id", SqlDbType.Int).Value = model.pre_venda_item_id;
                    command.Parameters.Add("@produto_grade_id", SqlDbType.Int).Value = model.produto_grade_id;
                    command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;

                    // The 0 only types the output parameter as Int; its value is replaced once
                    // ExecuteNonQuery returns.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (Tran != null) { command.Transaction = Tran; }
                    command.ExecuteNonQuery();

                    model.pre_venda_grade_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // Logs through MsgErroException, then rethrows to the caller.
                MsgErroException.GeraMsgException("Metodo : PreVendaFaturaDAO.InsereRegistro" +
                    "\n Erro :" + ex.Message);
                throw ex;
            }


            return model;
        }

        /// <summary>
        /// Deletes one row by pre_venda_grade_id, passed as idItem. It returns true when a row was
        /// removed and false when none matched.
        /// </summary>
        public bool ExcluirRegistro(int idItem, SqlTransaction Tran)
        {
            bool retorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = "DELETE FROM pre_venda_grade WHERE pre_venda_grade_id=@pre_venda_grade_id";
                    command.Parameters.Add("@pre_venda_grade_id", SqlDbType.Int).Value = idItem;
                    if (Tran != null) { command.Transaction = Tran; }

                    if (command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return retorno;
        }

        /// <summary>
        /// Deletes all grade rows of the given pre_venda_id in one statement. It returns true if
        /// any row was removed, and false for a pre-venda with no grade rows.
        /// </summary>
        public bool ExcluirRegistroFaturaPreVenda(int IdPreVenda, SqlTransaction Tran)
        {
            bool retorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = "DELETE FROM pre_venda_grade WHERE pre_venda_id=@pre_venda_id";
                    command.Parameters.Add("@pre_venda_id", SqlDbType.Int).Value = IdPreVenda;
                    if (Tran != null) { command.Transaction = Tran; }

                    if (command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return retorno;
        }

        /// <summary>
        /// Appends cWHERE raw to the base SELECT, so an empty or null value gives every row. The
        /// query runs on first enumeration.
        /// </summary>
        public IEnumerable<PreVendaGrade> TodosRegistros(string cWHERE)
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
                        // None of the five columns is checked for NULL before its typed getter is
                        // called, so each must hold a value.
                        yield return new PreVendaGrade
                        {
                            pre_venda_grade_id = reader.GetInt32(0)
                       ,
                            pre_venda_id = reader.GetInt32(1)
                       ,
                            pre_venda_item_id = reader.GetInt32(2)
                       ,
                            produto_grade_id = reader.GetInt32(3)
                       ,
                            quantidade = reader.GetInt32(4)
                       
                            

                        };

                    }
                }

            }

        }
    }
}
