/*
 * Reads and writes rows of the validacaocstcfop table, each pairing a cod_cst, a tipo and a cfop,
 * over a SqlConnection handed in by the caller. Every method builds its own SqlCommand on that
 * shared connection. The connection must already be open, except for getDataTable, whose adapter
 * opens a closed one. The caller owns the connection, and Dispose does nothing. Reads start from
 * sSqlPadrao and map ordinals 0 to 3 back onto ValidaCstCfop, and validaCstCfop is the one lookup
 * that can join a caller's transaction.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace DAO
{
    public class ValidaCstCfopDAO : IDao<ValidaCstCfop>
        , IDisposable
    {
        /// <summary>
        /// Shared by every command created here; this class never calls Open or Close on it, so its
        /// lifetime stays with whoever passed it in.
        /// </summary>
        private SqlConnection _connection;
        public ValidaCstCfopDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        private string sSqlPadrao = " SELECT validacaocstcfop_id " +
                           " ,   cod_cst" +
                           "   ,   tipo " +
                           "   ,   cfop    "+
                                 "   FROM validacaocstcfop (NOLOCK) ";


        public ValidaCstCfop InserirRegistro(ValidaCstCfop model)
        {
            try
            {
                 
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY gives the identity produced by this INSERT in the same scope,
                    // and the batch copies it into the output parameter @id.
                    command.CommandText = "INSERT INTO validacaocstcfop(cod_cst , tipo, cfop) " +
                        " VALUES(@cod_cst , @tipo, @cfop)" +
                        " SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@cod_cst", SqlDbType.NVarChar).Value = model.cod_cst;
                    command.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = model.tipo;
                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = model.cfop;                    
                    // Passing 0 to AddWithValue types @id as Int; Direction must be Output for the
                    // value set inside the batch to come back after execution.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    command.ExecuteNonQuery();
                    // The new key is written onto the same model instance that is returned, so
                    // callers get the id without another query.
                    model.validacaocstcfop_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // Hands the method name and error text to MsgErroException.GeraMsgException, then
                // rethrows so the caller still sees the failure.
                MsgErroException.GeraMsgException("Metodo : ValidaCstCfopDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return model;

        }

        /// <summary>
        /// Changes only cfop and tipo of the row whose validacaocstcfop_id matches; cod_cst is not
        /// in the SET list, so the stored CST of that row stays as it was.
        /// </summary>
        public void AtualizarRegistro(ValidaCstCfop model)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE validacaocstcfop" +
                                           "      SET cfop = @cfop ," +
                                           "          tipo = @tipo" +
                                           "    WHERE validacaocstcfop_id = @id";
                    command.Parameters.Add("@id", SqlDbType.Int).Value = model.validacaocstcfop_id;
                    command.Parameters.Add("@cod_cst", SqlDbType.NVarChar).Value = model.cod_cst;
                    command.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = model.tipo;
                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = model.cfop;

                    command.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ValidaCstCfopDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes by the cod_cst, tipo and cfop values rather than by id, so every row carrying
        /// that exact triple is removed; returns true when at least one row was affected and false
        /// when none matched.
        /// </summary>
        public bool ExcluirRegistro(ValidaCstCfop model)
        {
            bool Exclui = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM validacaocstcfop " +
                                          " WHERE cod_cst=@cod_cst " +
                                          " and tipo = @tipo" +
                                          " and cfop = @cfop";
                    command.Parameters.Add("@cod_cst", SqlDbType.NVarChar).Value = model.cod_cst;
                    command.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = model.tipo;
                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = model.cfop;
                    int cod = command.ExecuteNonQuery();

                    if (cod > 0) { Exclui = true; }


                }
            }
            catch (Exception ex)
            {

                throw ex;
            }

            return Exclui;
        }

        public List<ValidaCstCfop> ListaTodosRegistros(ValidaCstCfop model)
        {
            return TodosRegistros("").ToList();
        }

        /// <summary>
        /// Only Keys[0] is used, as the id; an empty array throws IndexOutOfRangeException. Returns
        /// null when no row matches, otherwise the first row read.
        /// </summary>
        public ValidaCstCfop LocalizarRegistro(params object[] Keys)
        {
            ValidaCstCfop obj = null;
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE validacaocstcfop_id=@validacaocstcfop_id";
                    command.Parameters.Add("@validacaocstcfop_id", SqlDbType.NVarChar).Value = Keys[0];
                    using (SqlDataReader READER = command.ExecuteReader())
                    {
                        if (READER.HasRows)
                        {
                            obj = new ValidaCstCfop();
                            READER.Read();
                            // GetString throws on a NULL column, so cod_cst, tipo and cfop must
                            // all be non-NULL in the row found.
                            obj.validacaocstcfop_id = Convert.ToInt32(READER.GetValue(0));
                            obj.cod_cst = READER.GetString(1);
                            obj.tipo = READER.GetString(2);
                            obj.cfop = READER.GetString(3);
                        }
                    }

                }
            }
            catch (Exception ex)
            {

                throw ex;
            }

            return obj;
        }

        /// <summary>
        /// Runs any SQL text the caller supplies and returns the whole result in a new DataTable;
        /// Fill opens the connection if it was closed and restores that state afterwards.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter DA = new SqlDataAdapter(command);
                    DataTable dt = new DataTable();
                    DA.Fill(dt);
                    return dt;

                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// An iterator: nothing executes until the result is enumerated, and the reader holds the
        /// shared connection until enumeration finishes or the enumerator is disposed.
        /// </summary>
        public IEnumerable<ValidaCstCfop> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // cWHERE is appended verbatim with no parameters, so it must be a full clause with
                // literal values, e.g. " WHERE tipo = 'E'". A null cWHERE takes the else branch,
                // but concatenating null adds nothing, so like "" it lists every row.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new ValidaCstCfop()
                        {
                            validacaocstcfop_id = Convert.ToInt32(reader.GetValue(0)),
                            cod_cst = reader.GetString(1),

                            tipo = reader.GetString(2),
                            cfop = reader.GetString(3)



                        };
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether any row pairs this CST with this CFOP, whatever its tipo; true as soon
        /// as one matching row exists, false otherwise.
        /// </summary>
        public bool validaCstCfop(string Cst, string Cfop, SqlTransaction Tran)
        {
            bool Existe = false;

            string cSql = "SELECT  validacaocstcfop_id FROM validacaocstcfop " +
                          "  WHERE cod_cst = @cod_cst " +
                          "AND cfop = @cfop ";

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = cSql;

                    command.Parameters.Add("@cod_cst", SqlDbType.NVarChar).Value = Cst;
                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = Cfop;
                    // On a connection with a pending local transaction SqlCommand requires
                    // Transaction to be set, so callers inside one pass it; null runs the check
                    // outside any transaction.
                    if (Tran != null)command.Transaction = Tran;




                    using (SqlDataReader READER = command.ExecuteReader())
                    {
                        if (READER.HasRows)
                        {
                            READER.Read();
                            Existe = true;

                           
                        }
                    }
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }

            return Existe;
            
        }
    }
}
