using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace DAO
{
    public class SNGPC_RemessaDAO : IDao<SNGPC_Remessa>, IDisposable
    {
        /// <summary>
        /// The connection is shared by every command; the class never opens or closes it, so its
        /// lifetime belongs to the caller.
        /// </summary>
        SqlConnection _connection;
        /// <summary>
        /// The column order here (id, tipo, nome_arquivo, data_entrega, data_inicial, data_final)
        /// is what the GetXxx(0..5) calls depend on. Filters are appended directly after the
        /// trailing space. NOLOCK reads without taking shared locks, so uncommitted rows can be
        /// returned.
        /// </summary>
        private String sSqlPadrao = "SELECT sngpc_remessa_id,   tipo,   nome_arquivo,   data_entrega,    data_inicial,     data_final     FROM SNGPC_REMESSA (NOLOCK) ";
        public SNGPC_RemessaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Returns the same instance it received, with sngpc_remessa_id filled in.
        /// usuario_cadastro_id and empresa_id are written here but are not in sSqlPadrao, so
        /// lookups never read them back.
        /// </summary>
        public SNGPC_Remessa InserirRegistro(SNGPC_Remessa model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    // SCOPE_IDENTITY gives the identity created by this batch's own INSERT, so
                    // identities that triggers generate in other tables do not leak into @id.
                    command.CommandText = "INSERT INTO sngpc_remessa(tipo,nome_arquivo,data_entrega,data_inicial,data_final,usuario_cadastro_id, empresa_id )  VALUES(@tipo,@nome_arquivo,@data_entrega,@data_inicial,@data_final,@usuario_cadastro_id, @empresa_id); SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@tipo", System.Data.SqlDbType.NVarChar).Value =  model.tipo;
                    command.Parameters.Add("@nome_arquivo", System.Data.SqlDbType.NVarChar).Value = model.nome_arquivo;
                    command.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;
                    command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.empresa_id;

                    // A null date is sent as DBNull.Value because an ADO.NET parameter whose Value
                    // is null counts as not supplied and makes the command fail.
                    if (model.data_entrega != null )
                    {
                        command.Parameters.Add("@data_entrega", System.Data.SqlDbType.DateTime).Value = model.data_entrega;
                    }
                    else
                    {
                        command.Parameters.Add("@data_entrega", System.Data.SqlDbType.DateTime).Value = DBNull.Value;
                    }                    

                    if (model.data_final != null)
                    {
                        command.Parameters.Add("@data_final", System.Data.SqlDbType.DateTime).Value = model.data_final;
                    }
                    else
                    {
                        command.Parameters.Add("@data_final", System.Data.SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    if (model.data_inicial != null)
                    {
                        command.Parameters.Add("@data_inicial", System.Data.SqlDbType.DateTime).Value = model.data_inicial;
                    }
                    else
                    {
                        command.Parameters.Add("@data_inicial", System.Data.SqlDbType.DateTime).Value = DBNull.Value;
                    }


                    // The output parameter starts at 0, which AddWithValue types as Int, and
                    // receives the SCOPE_IDENTITY value after ExecuteNonQuery.
                    command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    model.sngpc_remessa_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                // The failure text is recorded through MsgErroException before the exception is
                // rethrown, so the caller still receives the error.
                MsgErroException.GeraMsgException("Metodo : sngpc_inventario.InsereRegistro\n Erro :" + e.Message);
                throw e;
            }
            return model;
        }

        public void AtualizarRegistro(SNGPC_Remessa model)
        {

        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Matches on sngpc_remessa_id only. It returns true when at least one row was removed and
        /// false when no row has that id.
        /// </summary>
        public bool ExcluirRegistro(SNGPC_Remessa model)
        {
            bool ret = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = "DELETE FROM sngpc_remessa WHERE sngpc_remessa_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.sngpc_remessa_id;
                    
                    if (command.ExecuteNonQuery() > 0) ret = true;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return ret;
        }

        /// <summary>
        /// Keys[0] must hold the integer id, and an empty Keys array throws. Returns null when no
        /// row matches; NULL text columns become "" and NULL dates stay null.
        /// </summary>
        public SNGPC_Remessa LocalizarRegistro(params object[] Keys)
        {
            SNGPC_Remessa model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = sSqlPadrao + " WHERE sngpc_remessa_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        //verifica se existe dados
                        if (reader.HasRows)
                        {
                            model = new SNGPC_Remessa();

                            // HasRows has already confirmed a row exists, so this Read always
                            // succeeds, and only that first row is mapped.
                            reader.Read();
                            model.sngpc_remessa_id = reader.GetInt32(0);
                            model.tipo = reader.IsDBNull(1) ? "" : reader.GetString(1);
                            model.nome_arquivo = reader.IsDBNull(2) ? "" : reader.GetString(2);
                            model.data_entrega = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3);
                            model.data_inicial = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4);
                            model.data_final = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5);
                            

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

        /// <summary>
        /// Selects the row with the highest sngpc_remessa_id for the empresa, not the latest
        /// data_entrega. The result is null both when the empresa has no rows and when that row's
        /// data_entrega is NULL.
        /// </summary>
        public DateTime? UltimaDataRemessa(int EmpresaId)
        {
            DateTime? Retorno = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    string cSql =  "SELECT TOP 1  data_entrega FROM sngpc_remessa (nolock) WHERE empresa_id = @Id order by sngpc_remessa_id desc";
                    command.CommandText = cSql.ToString();
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = EmpresaId;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        //verifica se existe dados
                        if (reader.HasRows)
                        {
                            reader.Read();
                            Retorno = reader.IsDBNull(0) ? (DateTime?)null : reader.GetDateTime(0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return Retorno;
        }

        /// <summary>
        /// Uses the same latest-row rule as UltimaDataRemessa but returns data_final. For example,
        /// with ids 10 and 12 for one empresa, it returns row 12's data_final even if row 10's is
        /// later.
        /// </summary>
        public DateTime? UltimaDataMovimento(int EmpresaId)
        {
            DateTime? Retorno = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    string cSql = "SELECT TOP 1  data_final FROM sngpc_remessa (nolock) WHERE empresa_id = @Id  order by sngpc_remessa_id desc";
                    command.CommandText = cSql.ToString();
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = EmpresaId;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        //verifica se existe dados
                        if (reader.HasRows)
                        {
                            reader.Read();
                            Retorno = reader.IsDBNull(0) ? (DateTime?)null : reader.GetDateTime(0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return Retorno;
        }

        /// <summary>
        /// Nothing runs until enumeration starts; the command and reader are disposed when the loop
        /// finishes or the enumerator is disposed. cWHERE is inserted as raw SQL after the base
        /// query, so it must carry its own WHERE keyword. There is no ORDER BY, so row order is
        /// whatever the server returns.
        /// </summary>
        public IEnumerable<SNGPC_Remessa> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // A null cWHERE fails this test and goes to the else branch, where concatenating
                // null leaves the base query unchanged.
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
                        SNGPC_Remessa model = new SNGPC_Remessa();

                        model.sngpc_remessa_id = reader.GetInt32(0);
                        model.tipo = reader.IsDBNull(1) ? "" : reader.GetString(1);
                        model.nome_arquivo = reader.IsDBNull(2) ? "" : reader.GetString(2);
                        model.data_entrega = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3);
                        model.data_inicial = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4);
                        model.data_final = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5);

                        yield return model;
                    }
                }
            }
        }

        public List<SNGPC_Remessa> ListaTodosRegistros(SNGPC_Remessa model)
        {
            // ToList reads every row without a filter and ends the enumeration, which closes the
            // reader before the list is returned.
            return TodosRegistros("").ToList();
        }
    }
}
