/*
 * Reads and writes rows of the emitente table (id, CPF/CNPJ and name) over a connection owned by
 * the caller, as the IDao implementation for POJOS.Emitente. Inserts write the generated key back
 * into the model, update and delete find the row by model.IdEmitente, and the lookups map columns
 * 0 to 2 of the base query in sSqlPadrao. None of the commands attach a transaction, so they
 * cannot run while the connection has a pending local transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;

namespace DAO
{
    public class EmitenteDAO : IDao<POJOS.Emitente>, IDisposable
    {


        private SqlConnection _connection;

        /// <summary>
        /// Base query with no WHERE and a trailing space; column order 0 id, 1 cpfcnpj, 2 nome is
        /// what every reader below relies on.
        /// </summary>
        string sSqlPadrao = " SELECT emitente_id" +
                         ",  cpfcnpj_emitente " +
                         ",  nome_emitente " +
                          "  FROM emitente (NOLOCK) ";

        //Construtor da classe Emitente
        public EmitenteDAO(SqlConnection connection)
        {
            // Keeps the connection as given; opening and closing it stays with the caller.
            _connection = connection;
        }

        public POJOS.Emitente InserirRegistro(POJOS.Emitente model)
        {
            try
            {
                using (SqlCommand qry = _connection.CreateCommand())
                {
                    qry.CommandType = CommandType.Text;
                    qry.CommandText = " INSERT INTO emitente " +
                                      " (cpfcnpj_emitente " +
                                      " ,  nome_emitente " +


                                      " ) " +
                                      " VALUES " +
                                      " (@cpfcnpj_emitente " +
                                      " ,  @nome_emitente " +



                                      " ) " +
                                      "SET @id = SCOPE_IDENTITY()";

                    // A null string Value is sent as no value at all and SQL Server rejects the
                    // command; a database NULL needs DBNull.Value.
                    qry.Parameters.Add("@cpfcnpj_emitente", SqlDbType.NVarChar).Value = model.CpfCnpjEmitente;
                    qry.Parameters.Add("@nome_emitente", SqlDbType.NVarChar).Value = model.NomeEmitente;

                    qry.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    qry.ExecuteNonQuery();

                    model.IdEmitente = Convert.ToInt32(qry.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {

                throw e;
            }
            return model;
        }

        /// <summary>
        /// Overwrites both fields of the row whose id is model.IdEmitente; the rows-affected count
        /// is ignored, so an unknown id passes silently.
        /// </summary>
        public void AtualizarRegistro(POJOS.Emitente model)
        {
            try
            {
                using (SqlCommand qry = _connection.CreateCommand())
                {
                    qry.CommandType = CommandType.Text;
                    qry.CommandText = " UPDATE emitente " +
                                      "  SET cpfcnpj_emitente = @cpfcnpj_emitente" +
                                      ",  nome_emitente = @nome_emitente" +


                                      "  WHERE emitente_id = @emitente_id";
                    qry.Parameters.Add("@cpfcnpj_emitente", SqlDbType.NVarChar).Value = model.CpfCnpjEmitente;
                    qry.Parameters.Add("@nome_emitente", SqlDbType.NVarChar).Value = model.NomeEmitente;


                    qry.Parameters.Add("@emitente_id", SqlDbType.Int).Value = model.IdEmitente;

                    qry.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Releases nothing, so disposing this object leaves the connection open for the caller.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes by model.IdEmitente; true when a row was removed, false when none matched.
        /// </summary>
        public bool ExcluirRegistro(POJOS.Emitente model)
        {
            bool ret = false;
            try
            {
                using (SqlCommand qry = _connection.CreateCommand())
                {
                    qry.CommandType = CommandType.Text;
                    qry.CommandText = "DELETE FROM emitente WHERE emitente_id=@Id";
                    qry.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdEmitente;
                    if (qry.ExecuteNonQuery() > 0)
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return ret;
        }

        public List<POJOS.Emitente> ListaTodosRegistros(POJOS.Emitente model)
        {
            return TodosRegistros("").ToList();
        }

        /// <summary>
        /// Only Keys[0] is used, as the emitente id; an empty array throws IndexOutOfRangeException
        /// and the value must convert to int for the Int parameter. Returns null when no row
        /// matches.
        /// </summary>
        public POJOS.Emitente LocalizarRegistro(params object[] Keys)
        {
            POJOS.Emitente model = null;
            try
            {
                using (SqlCommand qry = _connection.CreateCommand())
                {
                    qry.CommandType = CommandType.Text;
                    qry.CommandText = sSqlPadrao + " WHERE emitente_id=@Id";
                    qry.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = qry.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new POJOS.Emitente();
                            reader.Read();
                            model.IdEmitente = reader.GetInt32(0);
                            // Name and CPF/CNPJ are read without a NULL check, so a NULL in either
                            // column throws.
                            model.CpfCnpjEmitente = reader.GetString(1);
                            model.NomeEmitente = reader.GetString(2);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return model;
        }

        //Método genérico para pesquisa de registros
        //Recebe uma string com o Sql da consulta de retorno
        //e retorna DataTable
        public DataTable getDataTable(string sqlConsulta)
        {

            // SqlDataAdapter.Fill opens the connection itself if it is closed and closes it again
            // afterwards, so this method also works on a closed connection.
            using (SqlCommand qry = _connection.CreateCommand())
            {
                qry.CommandType = CommandType.Text;
                qry.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(qry);
                    DataTable dt = new DataTable();

                    da.Fill(dt);
                    return dt;
                }
                catch (Exception e)
                {
                    throw e;
                }

            }
        }

        /// <summary>
        /// An empty cWHERE lists all rows; any other text is appended after the trailing space, so
        /// it can start with "WHERE". The query runs only when enumeration begins.
        /// </summary>
        public IEnumerable<POJOS.Emitente> TodosRegistros(string cWHERE)
        {
            using (SqlCommand qry = _connection.CreateCommand())
            {
                qry.CommandType = CommandType.Text;

                if (cWHERE == "")
                {
                    qry.CommandText = sSqlPadrao;
                }
                else
                {
                    qry.CommandText = sSqlPadrao + cWHERE;
                }
                
                using (SqlDataReader reader = qry.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new POJOS.Emitente()
                        {
                            IdEmitente = reader.GetInt32(0),
                            CpfCnpjEmitente = reader.GetString(1),
                            NomeEmitente = reader.GetString(2)
                        };
                    }
                }
            }
        }
    }
}
