using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace DAO
{
    public class FormataGradeDAO
    {
        /// <summary>
        /// Shared by every method. The parameterless constructor leaves it null, and then only
        /// RetornaSql works, because it installs its own connection before any command is created.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = " SELECT formata_grade_id " +
                                          " ,  nome_form " +
                                          " ,  NomeColuna " +
                                          " ,  TamanhoColuna " +
                                          " ,  FormatoColuna " +
                                          " ,  InvisivelColuna " +
                                          " ,  TravarColuna " +
                                          " ,  AlinharColuna " +
                                          " ,    nome_campo " +
                                          "  FROM formata_grade (NOLOCK) " +
                                          " ";
        public FormataGradeDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        public FormataGradeDAO()
        {

        }

        public FormataGrade InserirRegistro(FormataGrade model)
        {
            try
            {
                using (SqlCommand Comm = _connection.CreateCommand())
                {
                    Comm.CommandType = System.Data.CommandType.Text;
                    Comm.CommandText = " INSERT INTO formata_grade " +
                        "  (nome_form " +
                        "  ,  NomeColuna " +
                        "    ,  TamanhoColuna " +
                        "   ,  FormatoColuna " +
                        "   ,  InvisivelColuna " +
                        "   ,  TravarColuna " +
                        "  ,  AlinharColuna " +
                        "  )  VALUES " +
                        " (@nome_form " +
                        " ,  @NomeColuna " +
                        "  ,  @TamanhoColuna " +
                        "  ,  @FormatoColuna " +
                        "  ,  @InvisivelColuna " +
                        "  ,  @TravarColuna " +
                        "  ,  @AlinharColuna )" +
                        "  SET @id = SCOPE_IDENTITY()";
                    Comm.Parameters.Add("@nome_form", System.Data.SqlDbType.NVarChar).Value = model.NomeFormulario;
                    Comm.Parameters.Add("@NomeColuna", System.Data.SqlDbType.NVarChar).Value = model.NomeColuna;
                    Comm.Parameters.Add("@TamanhoColuna", System.Data.SqlDbType.NVarChar).Value = model.TamanhoColuna;
                    Comm.Parameters.Add("@FormatoColuna", System.Data.SqlDbType.NVarChar).Value = model.FormatoColuna;
                    Comm.Parameters.Add("@InvisivelColuna", System.Data.SqlDbType.NVarChar).Value = model.InvisivelColuna;
                    Comm.Parameters.Add("@TravarColuna", System.Data.SqlDbType.NVarChar).Value = model.TravarColuna;
                    Comm.Parameters.Add("@AlinharColuna", System.Data.SqlDbType.NVarChar).Value = model.AlinharColuna;
                    // AddWithValue with 0 types the parameter as Int, and marking it Output makes
                    // the value assigned in the batch readable after execution. If the insert
                    // produced no identity value, @id would come back as DBNull and
                    // Convert.ToInt32 would throw.
                    Comm.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    Comm.ExecuteNonQuery();
                    model.IdFormataColunaDataGrid = Convert.ToInt32(Comm.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }
        /// <summary>
        /// Finds rows by the pair nome_form and NomeColuna and rewrites TamanhoColuna,
        /// InvisivelColuna, FormatoColuna and AlinharColuna; TravarColuna and nome_campo keep their
        /// stored values. Parameters are matched by name, so the order in which they are added does
        /// not matter. If several rows share the pair, all are updated; if none do, nothing
        /// happens.
        /// </summary>
        public void AtualizarRegistro(FormataGrade model)
        {
            try
            {
                using (SqlCommand Comm = _connection.CreateCommand())
                {
                    Comm.CommandType = System.Data.CommandType.Text;
                    Comm.CommandText = " UPDATE formata_grade " +
                        "     SET " +
                        " TamanhoColuna = @TamanhoColuna," +
                        "       InvisivelColuna = @InvisivelColuna ," +
                        "     FormatoColuna = @FormatoColuna," +
                        "       AlinharColuna = @AlinharColuna " +
                        "   WHERE nome_form = @nome_form " +
                        " AND NomeColuna = @NomeColuna";
                    Comm.Parameters.Add("@TamanhoColuna", System.Data.SqlDbType.NVarChar).Value = model.TamanhoColuna;
                    Comm.Parameters.Add("@nome_form", System.Data.SqlDbType.NVarChar).Value = model.NomeFormulario;
                    Comm.Parameters.Add("@InvisivelColuna", System.Data.SqlDbType.NVarChar).Value = model.InvisivelColuna;
                    Comm.Parameters.Add("@FormatoColuna", System.Data.SqlDbType.NVarChar).Value = model.FormatoColuna;
                    Comm.Parameters.Add("@AlinharColuna", System.Data.SqlDbType.NVarChar).Value = model.AlinharColuna;
                    Comm.Parameters.Add("@NomeColuna", System.Data.SqlDbType.NVarChar).Value = model.NomeColuna;
                    Comm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }



        /// <summary>
        /// The query runs on the first MoveNext, and the reader keeps the connection busy until
        /// enumeration completes. Rows come back sorted by the ordem column, which is not itself
        /// returned. Every column is read without a NULL check, so a NULL in any of them throws
        /// during enumeration.
        /// </summary>
        public IEnumerable<FormataGrade> TodosRegistros(string NomeForm)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = sSqlPadrao + " where nome_form = @nome_form" + " order by ordem";
                command.Parameters.Add("@nome_form", System.Data.SqlDbType.NVarChar).Value = NomeForm;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new FormataGrade
                        {
                            IdFormataColunaDataGrid = reader.GetInt32(0),
                            NomeFormulario = reader.GetString(1),
                            NomeColuna = reader.GetString(2),
                            TamanhoColuna = reader.GetString(3),
                            FormatoColuna = reader.GetString(4),
                            InvisivelColuna = reader.GetString(5),
                            TravarColuna = reader.GetString(6),
                            AlinharColuna = reader.GetString(7),
                            NomeCampo = reader.GetString(8)
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Runs whatever SQL text the caller passes and loads the whole result into a new
        /// DataTable. SqlDataAdapter.Fill opens the connection itself if it is closed and returns
        /// it to that state afterwards.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand comm = _connection.CreateCommand())
            {
                comm.CommandType = CommandType.Text;
                comm.CommandText = sqlConsulta;
                try
                {

                    SqlDataAdapter mySqlDataAdapter = new SqlDataAdapter(comm);

                    DataTable d = new DataTable();

                    mySqlDataAdapter.Fill(d);

                    return d;
                }
                catch (Exception ex)
                {
                    throw ex;
                }

            }
        }
        /// <summary>
        /// COUNT(*) with no GROUP BY always yields exactly one row, so the HasRows branch is always
        /// taken, and a form with no rows returns 0.
        /// </summary>
        public int retornaQuantidade(string NomeForm)
        {
            string sSql = " select count(*) as quantidade from formata_grade where nome_form = @nome_form ";
            int quantidade = 0;
            try
            {
                using (SqlCommand Comm = _connection.CreateCommand())
                {
                    Comm.CommandType = System.Data.CommandType.Text;
                    Comm.CommandText = sSql;
                    Comm.Parameters.Add("@nome_form", System.Data.SqlDbType.NVarChar).Value = NomeForm;
                    using (SqlDataReader dr = Comm.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            dr.Read();
                            quantidade = dr.GetInt32(0);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return quantidade;
        }
        /// <summary>
        /// Builds the form's nome_campo values, in ordem order, into one comma-separated string. It
        /// saves the current _connection and points the field at a newly opened connection so that
        /// the helper calls below use it. The finally block puts the saved connection back even on
        /// error, and the using block closes the new one. While this runs, any other use of the
        /// same instance also sees the temporary connection.
        /// </summary>
        public string RetornaSql(string NomeForm)
        {
            string sSql = "";
            SqlConnection conexaoAnterior = _connection;
            int quantidade = 0;
            try
            {
                using (SqlConnection con = new DB.ConexaoSql().Open())
                {
                    _connection = con;
                    using (SqlCommand Comm = _connection.CreateCommand())
                    {
                        int cont1 = 1;
                        // quantidade is the row count minus one, which is the number of fields
                        // that get a trailing separator. With three rows a, b, c, quantidade is 2:
                        // cont1 1 and 2 append "a , " and "b , ", and cont1 3 appends "c", giving
                        // "a , b , c". With no rows the loop never runs and the result is "".
                        quantidade = retornaQuantidade(NomeForm) - 1;
                        foreach (FormataGrade w in TodosRegistros(NomeForm))
                        {
                            if (cont1 <= quantidade)
                            {
                                sSql = sSql + w.NomeCampo + " , ";

                            }
                            else
                            {
                                sSql += w.NomeCampo;
                            }
                            cont1++;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                _connection = conexaoAnterior;
            }
            return sSql;
        }
    }
}
