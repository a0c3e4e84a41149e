/*
 * Implements IDao<POJOS.Mesa> for the restaurant's mesa table, inserting, updating, deleting,
 * counting and looking up rows over a caller-supplied SqlConnection. Every method creates a fresh
 * SqlCommand on that single connection, so it must be open beforehand. Only AtualizarStatusMesa
 * and LocalizarMesaAberta can enlist in a caller's transaction. Reads share sSqlPadrao and map
 * columns 0 to 8 by position into POJOS.Mesa. InserirRegistro, AtualizarRegistro and
 * AtualizarStatusMesa send an error text to MsgErroException.GeraMsgException before rethrowing;
 * the other methods rethrow unchanged or have no handler.
 */
using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Text;

namespace DAO
{
    public class RESTAURANTE_MesaDAO : IDao<POJOS.Mesa>, System.IDisposable
    {
        /// <summary>
        /// Not owned here: Dispose leaves it untouched, so its lifetime stays with whoever created
        /// this DAO.
        /// </summary>
        private SqlConnection _connection;
        
        private string sSqlPadrao = @"SELECT mesa_id, nome_mesa , status_mesa , mesa_criada , setor_id, consumacao_minina, taxa_servico, couvert, atendimento_balcao data_cadastro, data_ultima_alteracao, usuario_cadastro_id, usuario_alteracao_id FROM mesa (NOLOCK)";

        public RESTAURANTE_MesaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts a mesa and puts the new identity into model.mesa_id, returning the same
        /// instance. data_ultima_alteracao and usuario_alteracao_id are not written here;
        /// AtualizarRegistro sets them.
        /// </summary>
        public POJOS.Mesa InserirRegistro(POJOS.Mesa model)
        {
            try
            {
                using (SqlCommand mCommand = _connection.CreateCommand())
                {
                    mCommand.CommandType = CommandType.Text;
                    mCommand.CommandText = @"INSERT INTO mesa( setor_id, consumacao_minina, taxa_servico, couvert, atendimento_balcao , nome_mesa , status_mesa , mesa_criada ,   usuario_cadastro_id)  VALUES(@setor_id, @consumacao_minina, @taxa_servico, @couvert, @atendimento_balcao , @nome_mesa , @status_mesa , @mesa_criada ,  @usuario_cadastro_id ) SET @id = SCOPE_IDENTITY()";

                    // Parameters bind by name, so their order does not have to follow the VALUES
                    // list.
                    mCommand.Parameters.Add("@nome_mesa", SqlDbType.NVarChar).Value = model.nome_mesa;
                    mCommand.Parameters.Add("@status_mesa", SqlDbType.NVarChar).Value = model.status_mesa;
                    mCommand.Parameters.Add("@mesa_criada", SqlDbType.NVarChar).Value = model.mesa_criada;
                    mCommand.Parameters.Add("@setor_id", SqlDbType.Int).Value = model.setor_id;
                    mCommand.Parameters.Add("@consumacao_minina", SqlDbType.Decimal).Value = model.consumacao_minina;
                    mCommand.Parameters.Add("@taxa_servico", SqlDbType.Decimal).Value = model.taxa_servico;
                    mCommand.Parameters.Add("@couvert", SqlDbType.Decimal).Value = model.couvert;
                    mCommand.Parameters.Add("@atendimento_balcao", SqlDbType.NVarChar).Value = model.atendimento_balcao;
                    mCommand.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                    // Filled by SCOPE_IDENTITY, which is the id generated by this INSERT in this
                    // scope. The starting 0 only makes the parameter type int.
                    mCommand.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    mCommand.ExecuteNonQuery();
                    model.mesa_id = Convert.ToInt32(mCommand.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // The text combines the method name with the database error message; the original
                // exception is then rethrown to the caller.
                MsgErroException.GeraMsgException("Metodo : MesaDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Overwrites every editable column of the row matched by model.mesa_id, so the model must
        /// carry all current values; any property left unset is written as it stands. When no row
        /// matches, nothing is reported.
        /// </summary>
        public void AtualizarRegistro(POJOS.Mesa model)
        {
            try
            {
                using (SqlCommand mCommand = _connection.CreateCommand())
                {
                    mCommand.CommandType = CommandType.Text;
                    mCommand.CommandText = @" UPDATE mesa
                                              SET setor_id = @setor_id,
                                                  nome_mesa = @nome_mesa ,
                                                  status_mesa = @status_mesa ,
                                                  mesa_criada = @mesa_criada ,
                                                  consumacao_minina = @consumacao_minina ,
                                                  taxa_servico = @taxa_servico ,
                                                  couvert = @couvert ,
                                                  atendimento_balcao = @atendimento_balcao ,
                                                  data_ultima_alteracao=@data_ultima_alteracao,
                                                  usuario_alteracao_id=@usuario_alteracao_id
                                            WHERE mesa_id = @mesa_id";

                    mCommand.Parameters.Add("@nome_mesa", SqlDbType.NVarChar).Value = model.nome_mesa;
                    mCommand.Parameters.Add("@status_mesa", SqlDbType.NVarChar).Value = model.status_mesa;
                    mCommand.Parameters.Add("@mesa_criada", SqlDbType.NVarChar).Value = model.mesa_criada;
                    mCommand.Parameters.Add("@mesa_id", SqlDbType.Int).Value = model.mesa_id;
                    mCommand.Parameters.Add("@setor_id", SqlDbType.Int).Value = model.setor_id;
                    mCommand.Parameters.Add("@consumacao_minina", SqlDbType.Decimal).Value = model.consumacao_minina;
                    mCommand.Parameters.Add("@taxa_servico", SqlDbType.Decimal).Value = model.taxa_servico;
                    mCommand.Parameters.Add("@couvert", SqlDbType.Decimal).Value = model.couvert;
                    mCommand.Parameters.Add("@atendimento_balcao", SqlDbType.NVarChar).Value = model.atendimento_balcao;
                    // The timestamp comes from the model, not from the server clock, so the caller
                    // has to set it before calling.
                    mCommand.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    mCommand.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    mCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : MesaDAO.AtualizarRegistro\n Erro :"+ex.Message);
                throw ex;
            }
        }


        /// <summary>
        /// Sets status_mesa on every row whose nome_mesa equals NomeMesa, so mesas that share a
        /// name are all changed together. When no name matches, the table stays unchanged and no
        /// error is raised.
        /// </summary>
        public void AtualizarStatusMesa(string StatusMesa,string NomeMesa, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand mCommand = _connection.CreateCommand())
                {
                    mCommand.CommandType = CommandType.Text;
                    mCommand.CommandText = @" UPDATE mesa
                                              SET    status_mesa = @status_mesa 
                                            WHERE nome_mesa = @nome_mesa";

                    mCommand.Parameters.Add("@nome_mesa", SqlDbType.NVarChar).Value = NomeMesa;
                    mCommand.Parameters.Add("@status_mesa", SqlDbType.NVarChar).Value = StatusMesa;

                    // Enlists in the caller's transaction only when one is given; otherwise the
                    // update runs on its own.
                    if (Tran != null)
                    {
                        mCommand.Transaction = Tran;
                    }
                    mCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : MesaDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        


        /// <summary>
        /// Empty; it exists to satisfy IDisposable so the DAO can be used in a using block.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes by model.mesa_id and returns true only when at least one row was removed. There
        /// is no guard on the id, so a model whose id matches nothing still sends the DELETE and
        /// gets false.
        /// </summary>
        public bool ExcluirRegistro(POJOS.Mesa model)
        {
            bool lRetorno = false;

            try
            {
                using (SqlCommand mCommand = _connection.CreateCommand())
                {
                    mCommand.CommandType = CommandType.Text;
                    mCommand.CommandText = "DELETE FROM mesa  WHERE mesa_id=@Id";
                    mCommand.Parameters.Add("@Id", SqlDbType.Int).Value = model.mesa_id;
                    if (mCommand.ExecuteNonQuery() > 0)
                    {
                        lRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lRetorno;
        }


        /// <summary>
        /// Removes every row of mesa with no filter. It returns false only when the table was
        /// already empty.
        /// </summary>
        public bool ExcluirTodasMesas()
        {
            bool lRetorno = false;

            try
            {
                using (SqlCommand mCommand = _connection.CreateCommand())
                {
                    mCommand.CommandType = CommandType.Text;
                    mCommand.CommandText = "DELETE FROM mesa ";
                    if (mCommand.ExecuteNonQuery() > 0)
                    {
                        lRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lRetorno;
        }

        public List<POJOS.Mesa> ListaTodosRegistros(POJOS.Mesa model)
        {
            return new List<POJOS.Mesa>();
        }

        /// <summary>
        /// Takes mesa_id from Keys[0] and ignores any further keys; an empty Keys array throws
        /// IndexOutOfRangeException before a query is sent. Returns null when no row matches.
        /// </summary>
        public POJOS.Mesa LocalizarRegistro(params object[] Keys)
        {
            POJOS.Mesa lRetorno = null;
            try
            {
                using (SqlCommand mCommand = _connection.CreateCommand())
                {
                    mCommand.CommandType = CommandType.Text;
                    mCommand.CommandText = sSqlPadrao + " WHERE mesa_id=@Id";
                    mCommand.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader dr = mCommand.ExecuteReader())
                    {
                        // HasRows followed by a single Read means only the first matching row is
                        // mapped.
                        if (dr.HasRows)
                        {
                            lRetorno = new POJOS.Mesa();
                            dr.Read();
                            lRetorno.mesa_id = dr.GetInt32(0);
                            lRetorno.nome_mesa = dr.GetString(1);
                            lRetorno.status_mesa = dr.GetString(2);
                            lRetorno.mesa_criada = dr.GetString(3);
                            lRetorno.setor_id = dr.GetInt32(4);
                            lRetorno.consumacao_minina = dr.GetDecimal(5);
                            lRetorno.taxa_servico = dr.GetDecimal(6);
                            lRetorno.couvert = dr.GetDecimal(7);
                            // atendimento_balcao is the only column checked for DBNull, and a NULL
                            // there becomes an empty string. A NULL in any earlier column makes
                            // its GetXxx call throw.
                            lRetorno.atendimento_balcao =   !dr.IsDBNull(8) ? dr.GetString(8) : "";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lRetorno;
        }


        /// <summary>
        /// Returns the nome_mesa of one mesa whose status_mesa is 'A', or an empty string when none
        /// has it. TOP 1 with no ORDER BY leaves the choice to the server when several match.
        /// </summary>
        public string LocalizarMesaAberta(SqlTransaction Tran)
        {
            string sMesaAberta = ""; 
            string sSql = @"SELECT TOP 1   nome_mesa FROM mesa(NOLOCK)  WHERE status_mesa = 'A' ";

            try
            {
                using (SqlCommand mCommand = _connection.CreateCommand())
                {
                    mCommand.CommandType = CommandType.Text;
                    mCommand.CommandText = sSql;

                    if (Tran != null)
                    {
                        mCommand.Transaction = Tran;
                    }

                    using (SqlDataReader dr = mCommand.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            dr.Read();
                            sMesaAberta =  dr.GetString(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return sMesaAberta;
        }

        /// <summary>
        /// Uses the same mapping as LocalizarRegistro but filters by nome_mesa taken from Keys[0].
        /// When several mesas share the name, only the first row read comes back; null is returned
        /// when none match.
        /// </summary>
        public POJOS.Mesa LocalizarRegistroNome(params object[] Keys)
        {
            POJOS.Mesa lRetorno = null;
            try
            {
                using (SqlCommand mCommand = _connection.CreateCommand())
                {
                    mCommand.CommandType = CommandType.Text;
                    mCommand.CommandText = sSqlPadrao + " WHERE nome_mesa=@nome_mesa";
                    mCommand.Parameters.Add("@nome_mesa", SqlDbType.NVarChar).Value = Keys[0];

                    using (SqlDataReader dr = mCommand.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            lRetorno = new POJOS.Mesa();
                            dr.Read();
                            lRetorno.mesa_id = dr.GetInt32(0);
                            lRetorno.nome_mesa = dr.GetString(1);
                            lRetorno.status_mesa = dr.GetString(2);
                            lRetorno.mesa_criada = dr.GetString(3);
                            lRetorno.setor_id = dr.GetInt32(4);
                            lRetorno.consumacao_minina = dr.GetDecimal(5);
                            lRetorno.taxa_servico = dr.GetDecimal(6);
                            lRetorno.couvert = dr.GetDecimal(7);
                            lRetorno.atendimento_balcao = !dr.IsDBNull(8) ? dr.GetString(8) : "";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lRetorno;
        }

        /// <summary>
        /// COUNT(*) comes back as a boxed int, so the direct cast unboxes it. No transaction is
        /// attached, and CommandType keeps its default, Text.
        /// </summary>
        public int TotalMesas()
        {
            using (SqlCommand comm = _connection.CreateCommand())
            {
                comm.CommandText = "SELECT COUNT(*) FROM mesa";
                return  ((int) comm.ExecuteScalar());
            }

        }
            

        /// <summary>
        /// A lazy iterator: the query runs at the first MoveNext. The reader holds the shared
        /// connection until enumeration ends or the enumerator is disposed.
        /// </summary>
        public IEnumerable<POJOS.Mesa> TodosRegistros(string cWHERE)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // cWHERE is joined straight after (NOLOCK), so a filter needs a leading space, as
                // in ' WHERE setor_id = 2'. A null value takes the else branch and behaves like an
                // empty string.
                if (cWHERE == "")
                {
                    cmd.CommandText = sSqlPadrao;
                }
                else
                {
                    cmd.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        yield return new POJOS.Mesa()
                        {
                            mesa_id = dr.GetInt32(0),
                            nome_mesa = dr.GetString(1),
                            status_mesa = dr.GetString(2),
                            mesa_criada = dr.GetString(3),
                            setor_id = dr.GetInt32(4),
                            consumacao_minina = dr.GetDecimal(5),
                            taxa_servico = dr.GetDecimal(6),
                            couvert = dr.GetDecimal(7),
                            atendimento_balcao = !dr.IsDBNull(8) ? dr.GetString(8) : ""
                        };
                    }
                }
            }
        }
    }
}
