/*
 * Reads and writes rows of the registro_sped table over a SqlConnection that the caller supplies;
 * this class never opens, closes or disposes it. Each method creates its own SqlCommand on that
 * shared connection, binds values as typed parameters, runs it and maps result columns back onto
 * RegistroSped by position. Only InserirRegistro and AtualizaSincronizacao accept a
 * SqlTransaction; the other methods run on the bare connection. Both read methods start from
 * sSqlPadrao, and their column mapping depends on its column order.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class RegistroSpedDAO
    {
        /// <summary>
        /// Shared by every command, so it must already be open before any method is called.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT registro_sped_id ,    id_nota, tipo ,   registro,    data, linha, sincronizado , tipo_sped       FROM registro_sped (NOLOCK)";

        public RegistroSpedDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one row and writes the new identity into model.registro_sped_id, then returns
        /// the same instance. sincronizado is not in the column list, so the inserted row gets
        /// whatever value the table supplies for it.
        /// </summary>
        public RegistroSped InserirRegistro(RegistroSped model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand comando = _connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                    // SCOPE_IDENTITY runs in the same batch, so it returns the identity created by
                    // this INSERT, not one from a trigger or another session.
                    comando.CommandText = "INSERT INTO registro_sped(empresa_id , id_nota, tipo,  registro , data , linha, tipo_sped)  VALUES(@empresa_id , @id_nota, @tipo,  @registro , @data , @linha, @tipo_sped ) SET @id = SCOPE_IDENTITY()";

                    comando.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.empresa_id;
                    comando.Parameters.Add("@id_nota", System.Data.SqlDbType.Int).Value = model.id_nota;
                    comando.Parameters.Add("@tipo", System.Data.SqlDbType.NVarChar).Value = model.tipo;
                    comando.Parameters.Add("@registro", System.Data.SqlDbType.NVarChar).Value = model.registro;
                    comando.Parameters.Add("@data", System.Data.SqlDbType.Date).Value = model.data;
                    comando.Parameters.Add("@linha", System.Data.SqlDbType.NVarChar).Value = model.linha;
                    comando.Parameters.Add("@tipo_sped", System.Data.SqlDbType.NVarChar).Value = model.tipo_sped;

                    // AddWithValue with 0 types @id as Int, so the numeric SCOPE_IDENTITY result
                    // comes back already converted to int.
                    comando.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    // When the connection has a pending local transaction, SqlClient refuses to
                    // run a command that is not enlisted in it. Callers inside a transaction must
                    // therefore pass that transaction here.
                    if (Tran != null)
                    {
                        comando.Transaction = Tran;
                    }
                    comando.ExecuteNonQuery();
                    model.registro_sped_id = Convert.ToInt32(comando.Parameters["@id"].Value);
                }

            }
            catch (Exception erro)
            {
                // Logs the method name and the message through MsgErroException, then rethrows so
                // the caller still receives the exception.
                MsgErroException.GeraMsgException("Metodo : RegistroSpedDAO.InserirRegistro\n Erro :" + erro.Message);
                throw erro;
            }
            return model;
        }

       

        /// <summary>
        /// Overwrites every editable column of the row matched by registro_sped_id and leaves
        /// empresa_id and sincronizado as they are. It takes no transaction and sets no
        /// CommandTimeout, so the SqlCommand default of 30 seconds applies. An id that matches no
        /// row updates zero rows without an error.
        /// </summary>
        public void AtualizarRegistro(RegistroSped model)
        {
            try
            {
                using (SqlCommand comando = _connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandText = " UPDATE registro_sped      SET id_nota = @id_nota,           tipo = @tipo ,          registro=@registro,          data=@data ,           linha=@linha ,           tipo_sped=@tipo_sped     WHERE registro_sped_id = @registro_sped_id";
                    comando.Parameters.Add("@id_nota", System.Data.SqlDbType.Int).Value = model.id_nota;
                    comando.Parameters.Add("@tipo", System.Data.SqlDbType.NVarChar).Value = model.tipo;
                    comando.Parameters.Add("@registro", System.Data.SqlDbType.NVarChar).Value = model.registro;
                    comando.Parameters.Add("@data", System.Data.SqlDbType.Date).Value = model.data;
                    comando.Parameters.Add("@linha", System.Data.SqlDbType.NVarChar).Value = model.linha;
                    comando.Parameters.Add("@tipo_sped", System.Data.SqlDbType.NVarChar).Value = model.tipo_sped;
                    comando.Parameters.Add("@registro_sped_id", System.Data.SqlDbType.Int).Value = model.registro_sped_id;
                   
                    comando.ExecuteNonQuery();
                }

            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : RegistroSpedDAO.AtualizarRegistro\n Erro :" + erro.Message);
                throw erro;
            }

        }

        /// <summary>
        /// Deletes by the combination of id_nota, tipo and tipo_sped rather than by
        /// registro_sped_id, so one call can remove several rows. It returns true when at least one
        /// row was deleted and false when none matched.
        /// </summary>
        public bool ExcluirRegistro(RegistroSped model)
        {
            bool result = false;
            try
            {
                using (SqlCommand comando = _connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                    comando.CommandText = "DELETE FROM registro_sped  WHERE id_nota=@id_nota AND tipo = @tipo AND tipo_sped = @tipo_sped";
                    comando.Parameters.Add("@id_nota", System.Data.SqlDbType.Int).Value = model.id_nota;
                    comando.Parameters.Add("@tipo", System.Data.SqlDbType.NVarChar).Value = model.tipo;
                    comando.Parameters.Add("@tipo_sped", System.Data.SqlDbType.NVarChar).Value = model.tipo_sped;
                    if (comando.ExecuteNonQuery() > 0)
                    {
                        result = true;
                    }
                }

            }
            catch (Exception erro)
            {
                throw erro;
            }
            return result;
        }


        /// <summary>
        /// Bulk delete for one company and one tipo_sped over a date range, where BETWEEN includes
        /// both ends. DataInicial and DataFinal are sent as NVarChar text, and SQL Server converts
        /// them to compare against data, so they must be in a format the server can parse.
        /// </summary>
        public bool ExcluirTodosRegistro(int IdEmpresa, string DataInicial, string DataFinal, string Tipo , string TipoNota)
        {
            bool result = false;
            try
            {
                using (SqlCommand comando = _connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                    // Only an empty TipoNota selects the statement without the tipo filter. For
                    // example, TipoNota "X" deletes only rows whose tipo is "X". A null TipoNota
                    // is not equal to "", so it also takes this filtered branch.
                    if(TipoNota != "")
                    {
                        comando.CommandText = " DELETE FROM registro_sped WHERE data BETWEEN @data_inicial AND @data_final AND empresa_id = @empresa_id AND tipo_sped = @tipo_sped AND tipo= @tipo";

                    }
                    else
                    {
                        comando.CommandText = " DELETE FROM registro_sped WHERE data BETWEEN @data_inicial AND @data_final AND empresa_id = @empresa_id AND tipo_sped = @tipo_sped ";

                    }
                    
                    comando.Parameters.Add("@tipo_sped", System.Data.SqlDbType.NVarChar).Value = Tipo;
                    comando.Parameters.Add("@tipo", System.Data.SqlDbType.NVarChar).Value = TipoNota;
                    comando.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = IdEmpresa;
                    comando.Parameters.Add("@data_inicial", System.Data.SqlDbType.NVarChar).Value = DataInicial;
                    comando.Parameters.Add("@data_final", System.Data.SqlDbType.NVarChar).Value = DataFinal;

                   

                    if (comando.ExecuteNonQuery() > 0)
                    {
                        result = true;
                    }

                }

            }
            catch (Exception erro)
            {
                throw erro;
            }
            return result;
        }

        /// <summary>
        /// Looks up one row using Keys[0] as registro_sped_id and ignores any further keys. An
        /// empty Keys throws before the query runs. Returns null when no row matches.
        /// </summary>
        public RegistroSped LocalizarRegistro(params object[] Keys)
        {
            RegistroSped registro = null;
            try
            {
                using (SqlCommand comando = _connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandText = sSqlPadrao + " WHERE registro_sped_id=@registro_sped_id";
                    comando.Parameters.Add("@registro_sped_id", System.Data.SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader read = comando.ExecuteReader())
                    {
                        // HasRows guards the single Read, so only the first row is mapped. Every
                        // column is read with a getter that cannot take NULL, so a NULL in any
                        // column raises an exception.
                        if (read.HasRows)
                        {
                            registro = new RegistroSped();
                            read.Read();
                            registro.registro_sped_id  = read.GetInt32(0);
                            registro.id_nota = read.GetInt32(1);
                            registro.tipo = read.GetString(2);
                            registro.registro = read.GetString(3);
                            registro.data = read.GetDateTime(4);
                            registro.linha = read.GetString(5);
                            registro.sincronizado = read.GetString(6);
                            registro.tipo_sped = read.GetString(7);
                          
                            
                        }
                    }

                }

            }
            catch (Exception erro)
            {
                throw erro;
            }
            return registro;
        }

        /// <summary>
        /// Sets sincronizado to 'S' on every row of note _id whose tipo is 'S'. Rows of the same
        /// note with any other tipo are left untouched, and a note with no matching rows changes
        /// nothing.
        /// </summary>
        public void AtualizaSincronizacao(Int32 _id, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand comando = _connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandText = " UPDATE registro_sped  SET sincronizado = 'S'   WHERE tipo = 'S' AND id_nota = @id";
                    comando.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = _id;

                    if (Tran != null)
                    {
                        comando.Transaction = Tran;
                    }
                   
                    comando.ExecuteNonQuery();
                }

            }
            catch (Exception erro)
            {
                throw erro;
            }

        }

        /// <summary>
        /// This is an iterator, so no query runs until the caller starts enumerating, and the
        /// connection must still be open at that point. The reader stays open until enumeration
        /// ends or the enumerator is disposed, and other commands on the same connection fail
        /// meanwhile unless multiple active result sets are enabled. cWHERE is appended verbatim,
        /// so " WHERE id_nota = 5" produces "... FROM registro_sped (NOLOCK) WHERE id_nota = 5".
        /// </summary>
        public IEnumerable<RegistroSped> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                
                // An empty cWHERE returns the whole table. A null cWHERE goes to the else branch,
                // where adding null leaves sSqlPadrao unchanged.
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
                        yield return new RegistroSped()
                        {
                            registro_sped_id = reader.GetInt32(0),
                            id_nota = reader.GetInt32(1),
                            tipo = reader.GetString(2),
                            registro = reader.GetString(3),
                            data = reader.GetDateTime(4),
                            linha= reader.GetString(5),
                            sincronizado = reader.GetString(6),
                            tipo_sped = reader.GetString(7),
                            

                        };
                    }
                }
            }

        }
        
    }
}
