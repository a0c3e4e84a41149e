/*
 * Stores and reads orcamento_grade rows, each linking an orcamento and one of its items to a
 * produto_grade_id with a quantity. Rows are inserted one at a time with the generated key written
 * back. They can be deleted singly by their own id or all at once by orcamento_id, and are listed
 * through sSqlPadrao plus optional WHERE text from the caller. The insert and both deletes accept
 * an optional SqlTransaction, so several of these steps can commit or roll back together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class OrcamentoGradeDAO
    {
        private SqlConnection _connection;
        private String sSqlPadrao = "SELECT orcamento_grade_id " +
        "        ,orcamento_id " +
        "        ,orcamento_item_id " +
        "        ,produto_grade_id " +
        "        ,quantidade " +
        "   FROM orcamento_grade (NOLOCK) ";

        public OrcamentoGradeDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public OrcamentoGrade InserirRegistro(OrcamentoGrade model, SqlTransaction Tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The SET shares the INSERT's batch, so SCOPE_IDENTITY returns the key
                    // generated by this insert.
                    cmd.CommandText = "INSERT INTO orcamento_grade (" +
                      "       orcamento_id " +
                      "        ,orcamento_item_id " +
                      "        ,produto_grade_id " +
                      "        ,quantidade " +
                      " ) " +
                      "  VALUES(" +
                      "       @orcamento_id " +
                      "        ,@orcamento_item_id " +
                      "        ,@produto_grade_id " +
                      "        ,@quantidade " +
                      ") SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@orcamento_id", SqlDbType.Int).Value = model.orcamento_id;
                    cmd.Parameters.Add("@orcamento_item_id", SqlDbType.Int).Value = model.orcamento_item_id;
                    cmd.Parameters.Add("@produto_grade_id", SqlDbType.Int).Value = model.produto_grade_id;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    // This output parameter is typed as int from the boxed 0. It comes back
                    // holding the new identity.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // If the connection has a pending transaction, it must be attached here or the
                    // command refuses to run.
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    cmd.ExecuteNonQuery();

                    // The new key is stored on the same model instance that is returned.
                    model.orcamento_grade_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {

                // The failure is passed to MsgErroException.GeraMsgException before the exception
                // is thrown on to the caller.
                MsgErroException.GeraMsgException("Metodo : OrcamentoFaturaDAO.InsereRegistro" + "\n Erro :" + ex.Message);

                throw ex;
            }
            return model;
        }


        public bool ExcluirRegistro(int idItem, SqlTransaction Tran)
        {
            bool result = false;

            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM orcamento_grade WHERE orcamento_grade_id=@orcamento_grade_id";
                    // Deletes one row by its own key. Returns true when that row existed.
                    cmd.Parameters.Add("@orcamento_grade_id", SqlDbType.Int).Value = idItem;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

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

        public bool ExcluirRegistroFaturaOrcamento(int IdOrcamento, SqlTransaction Tran)
        {
            bool result = false;

            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Deletes every grade row of the orcamento in one statement. A result of false
                    // only means it had none, not that anything failed.
                    cmd.CommandText = "DELETE FROM orcamento_grade WHERE orcamento_id=@orcamento_id";
                    cmd.Parameters.Add("@orcamento_id", SqlDbType.Int).Value = IdOrcamento;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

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

        public IEnumerable<OrcamentoGrade> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // cWHERE is concatenated with no separator and must start with WHERE. A null
                // cWHERE goes to the else branch and adds nothing.
                if (cWHERE == "")
                {
                    command.CommandText = this.sSqlPadrao;
                }
                else
                {
                    command.CommandText = this.sSqlPadrao + cWHERE;
                }

                // The query runs only when enumeration starts. The reader and command stay open
                // until the caller stops iterating.
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Ordinals 0 to 4 follow sSqlPadrao, and no column is checked for DBNull.
                        yield return new OrcamentoGrade()
                        {
                            orcamento_grade_id = reader.GetInt32(0),
                            orcamento_id = reader.GetInt32(1),
                            orcamento_item_id = reader.GetInt32(2),
                            produto_grade_id = reader.GetInt32(3),
                            quantidade = reader.GetInt32(4)
                        };
                    }
                }
            }
        }
    }
}
