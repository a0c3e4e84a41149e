/*
 * Persists veiculo rows, covering name, placa, renavam, tara, tpRod, tpCar, uf and audit columns,
 * through a caller-supplied SqlConnection and maps them to Veiculo objects. Every method creates
 * its own SqlCommand on that shared connection, which must be open for all but getDataTable and
 * which this class does not close; Dispose is empty. Inserts return the model carrying its new
 * identity key, while updates and deletes locate the row by veiculo_id. Reads go through
 * sSqlPadrao and copy columns into Veiculo by ordinal.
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
    public class VeiculoDAO : IDao<Veiculo>
        ,IDisposable
    {
        /// <summary>
        /// Owned by the caller and shared by every command this DAO creates.
        /// </summary>
        private SqlConnection _connection;

        public VeiculoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Columns 0 to 7 are what the readers map into Veiculo by ordinal, so reordering this list
        /// changes which property each value lands in; the audit columns follow at 8 to 11. The
        /// trailing space lets a clause be appended directly.
        /// </summary>
        private string sSqlPadrao  = "SELECT veiculo_id " +
                                     "        ,nome_veiculo " +
                                     "        , placa " +
                                     "        ,renavam " +
                                     "        ,tara " +
                                     "        ,tpRod " +
                                     "        ,tpCar " +
                                     "        ,uf  " +
                                     "        ,data_cadastro " +
                                     "        ,data_ultima_alteracao" +
                                     "        ,usuario_cadastro_id" +
                                     "        ,usuario_alteracao_id" +
                                     "    FROM veiculo (NOLOCK) ";


        public Veiculo InserirRegistro(Veiculo model)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Of the audit columns only usuario_cadastro_id is supplied at insert;
                    // SCOPE_IDENTITY then places this insert's identity into @id.
                    command.CommandText = "INSERT INTO veiculo(nome_veiculo,placa, renavam , tara , tpRod, tpCar, uf, " +
                                          " usuario_cadastro_id )" +
                                          "VALUES(@nome_veiculo,@placa, @renavam , @tara , @tpRod, @tpCar, @uf,@usuario_cadastro_id); " +
                                          "SET @id = SCOPE_IDENTITY()";
                    // SqlClient binds parameters by name, so the order of these Add calls need not
                    // follow the column list in the SQL.
                    command.Parameters.Add("@nome_veiculo", SqlDbType.NVarChar).Value = model.nome_veiculo;
                    command.Parameters.Add("@placa", SqlDbType.NVarChar).Value = model.placa;
                    command.Parameters.Add("@tara", SqlDbType.Int).Value = model.tara;
                    command.Parameters.Add("@tpRod", SqlDbType.NVarChar).Value = model.tpRod;
                    command.Parameters.Add("@tpCar", SqlDbType.NVarChar).Value = model.tpCar;
                    command.Parameters.Add("@uf", SqlDbType.NVarChar).Value = model.uf;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    command.Parameters.Add("@renavam", SqlDbType.NVarChar).Value = model.renavam;
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    command.ExecuteNonQuery();
                    // The identity is written onto the model passed in, which is then returned.
                    model.veiculo_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // Hands the method name and error text to MsgErroException.GeraMsgException, then
                // rethrows.
                MsgErroException.GeraMsgException("Metodo : VeiculoDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return model;

        }

        /// <summary>
        /// Rewrites every editable column of the row matching veiculo_id, including the audit pair
        /// data_ultima_alteracao and usuario_alteracao_id, which the model must carry.
        /// </summary>
        public void AtualizarRegistro(Veiculo model)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE veiculo " +
                                          "      SET nome_veiculo = @nome_veiculo," +
                                          "          placa = @placa," +
                                          "          renavam = @renavam," +
                                          "          tara = @tara," +
                                          "          tpRod = @tpRod," +
                                          "          tpCar = @tpCar," +
                                          "          uf = @uf," +
                                          "          data_ultima_alteracao=@data_ultima_alteracao,"+
                                          "          usuario_alteracao_id=@usuario_alteracao_id" +
                                          "   WHERE veiculo_id = @veiculo_id";
                    command.Parameters.Add("@nome_veiculo", SqlDbType.NVarChar).Value = model.nome_veiculo;
                    command.Parameters.Add("@placa", SqlDbType.NVarChar).Value = model.placa;
                    command.Parameters.Add("@tara", SqlDbType.Int).Value = model.tara;
                    command.Parameters.Add("@tpRod", SqlDbType.NVarChar).Value = model.tpRod;
                    command.Parameters.Add("@tpCar", SqlDbType.NVarChar).Value = model.tpCar;
                    command.Parameters.Add("@uf", SqlDbType.NVarChar).Value = model.uf;
                    command.Parameters.Add("@renavam", SqlDbType.NVarChar).Value = model.renavam;
                    command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@veiculo_id", SqlDbType.Int).Value = model.veiculo_id;     
                   
                    // The affected count is not checked, so an unknown veiculo_id changes nothing
                    // and raises no error.
                    command.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : VeiculoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes by veiculo_id; true only when a row was actually removed.
        /// </summary>
        public bool ExcluirRegistro(Veiculo model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM veiculo WHERE veiculo_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.veiculo_id;

                    int cod = command.ExecuteNonQuery();
                    if (cod > 0)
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

        public List<Veiculo> ListaTodosRegistros(Veiculo model)
        {
            return TodosRegistros("").ToList();
        }

        /// <summary>
        /// Uses Keys[0] as the Int id and throws on an empty array; returns null when no vehicle
        /// has that id, otherwise the first row read.
        /// </summary>
        public Veiculo LocalizarRegistro(params object[] Keys)
        {
            Veiculo obj = null;
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE veiculo_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader READER = command.ExecuteReader())
                    {
                        if (READER.HasRows)
                        {
                            obj = new Veiculo();
                            READER.Read();
                            obj.veiculo_id = READER.GetInt32(0);
                            obj.nome_veiculo = READER.GetString(1);
                            obj.placa = READER.GetString(2);
                            obj.renavam = READER.GetString(3);
                            // tara is read with GetInt32, matching the Int type used when writing
                            // it; a NULL in any mapped column makes GetString or GetInt32 throw.
                            obj.tara = READER.GetInt32(4);
                            obj.tpRod = READER.GetString(5);
                            obj.tpCar = READER.GetString(6);
                            obj.uf = READER.GetString(7);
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
        /// Executes arbitrary SQL text and buffers the whole result in a DataTable; Fill opens a
        /// closed connection for the call and closes it again.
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
        /// Deferred iterator: the SELECT runs when enumeration starts, and the open reader occupies
        /// the shared connection until the loop ends or the enumerator is disposed.
        /// </summary>
        public IEnumerable<Veiculo> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // An empty cWHERE, or null, which concatenates to nothing, lists every vehicle.
                // Otherwise it is appended verbatim with no parameters, so it must be a full
                // clause with literal values, e.g. " WHERE uf = 'SP'".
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
                        yield return new Veiculo()
                        {
                            veiculo_id = reader.GetInt32(0),
                            nome_veiculo = reader.GetString(1),
                            placa = reader.GetString(2),
                            renavam = reader.GetString(3),
                            tara = reader.GetInt32(4),
                            tpRod = reader.GetString(5),
                            tpCar = reader.GetString(6),
                            uf = reader.GetString(7)


                        };
                    }
                }
            }
        }
    }
}
