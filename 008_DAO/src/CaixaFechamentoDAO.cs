/*
 * Reads and writes rows of the caixa_fechamento table through a SqlConnection supplied by the
 * caller. The class holds that connection but never opens, closes or disposes it. Inserts and
 * updates copy the model's fields into typed parameters and can join a caller's SqlTransaction.
 * Lookups and listings share one column list, so every reader maps the same eleven ordinals into a
 * CaixaFechamento. The insert writes the generated key back into the model it returns, so a later
 * update or lookup can use caixa_fechamento_id.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class CaixaFechamentoDAO 
    {
        /// <summary>
        /// Shared by every command this class creates. It must be open before any method runs, and
        /// the class leaves its lifetime to the caller.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// The readers rely on this column order: ordinals 0 to 10 map to the model in this
        /// sequence, so adding or moving a column means changing every GetXxx index below. NOLOCK
        /// lets these reads see uncommitted rows without waiting on locks. diferenca is computed in
        /// SQL; for example, valor_movimento 150.00 and valor_conferido 140.00 give 10.00, and if
        /// either is NULL the result is NULL and the readers turn it into 0. The trailing space
        /// lets a filter be appended directly.
        /// </summary>
        private string sSqlPadrao = "SELECT caixa_fechamento_id, " +
            "caixa_turnos_id , " +
            "data_movimento," +
            "totalizador, " +
            "valor_movimento, " +
            "valor_conferido, " +
            "data_cadastro,      " +
            "data_ultima_alteracao,  " +
            "usuario_cadastro_id, " +
            "usuario_alteracao_id, " +
            "(valor_movimento -  valor_conferido) as diferenca " +
            " FROM caixa_fechamento (NOLOCK) ";
        /// <summary>
        /// Stores the connection without checking it. A null here only surfaces as a
        /// NullReferenceException on the first CreateCommand call.
        /// </summary>
        public CaixaFechamentoDAO(SqlConnection connection)
        {
            _connection = connection;
            
        }

        /// <summary>
        /// Inserts one row and returns the same model instance with caixa_fechamento_id filled in.
        /// data_cadastro, data_ultima_alteracao and usuario_alteracao_id are not in the column
        /// list, so they get whatever the table supplies for omitted columns.
        /// </summary>
        public CaixaFechamento InserirRegistro(CaixaFechamento model, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY returns the identity generated in this batch's own scope, so
                    // triggers that insert into other tables do not change the key written into
                    // @id.
                    command.CommandText = "INSERT INTO caixa_fechamento(caixa_turnos_id, data_movimento ," +
                        "totalizador, " +
                        "valor_movimento, " +
                        "valor_conferido, " +
                        " usuario_cadastro_id " +
                        " )" +
                        " VALUES(" +
                        " @caixa_turnos_id, @data_movimento , @totalizador, @valor_movimento, @valor_conferido," +
                        "  @usuario_cadastro_id) SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@caixa_turnos_id", SqlDbType.Int).Value = model.caixa_turnos_id;
                    command.Parameters.Add("@totalizador", SqlDbType.NVarChar).Value = model.totalizador;
                    command.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = model.data_movimento;
                    command.Parameters.Add("@valor_movimento", SqlDbType.Decimal).Value = model.valor_movimento;
                    command.Parameters.Add("@valor_conferido", SqlDbType.Decimal).Value = model.valor_conferido;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // AddWithValue with 0 types @id as Int. Marked as Output, it carries the new
                    // key back after ExecuteNonQuery.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // Enlisting is required when the caller holds a transaction on this
                    // connection, because SqlClient refuses to execute a command on a connection
                    // with a pending local transaction unless the command carries it.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();
                    // Read only after ExecuteNonQuery returns, because output parameter values are
                    // populated when the batch completes.
                    model.caixa_fechamento_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                // The message combines a method label with the original error text, and the
                // exception is then thrown on to the caller.
                MsgErroException.GeraMsgException("Metodo : CaixaFechamentoDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Overwrites the editable columns of the row whose caixa_fechamento_id matches the model.
        /// data_cadastro and usuario_cadastro_id are not in the SET list, so the creation audit
        /// stays as it was. No row count is checked, so an unknown id updates nothing and the
        /// method still returns normally.
        /// </summary>
        public void AtualizarRegistro(CaixaFechamento model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE caixa_fechamento  " +
                        "    SET caixa_turnos_id = @caixa_turnos_id, "+
 "          data_movimento = @data_movimento , "+
"          totalizador = @totalizador , "+
"          valor_movimento = @valor_movimento , "+
"          valor_conferido = @valor_conferido , "+
                        "          data_ultima_alteracao=@data_ultima_alteracao,"+
                        "          usuario_alteracao_id=@usuario_alteracao_id "+
                        "   WHERE caixa_fechamento_id = @caixa_fechamento_id";
                    command.Parameters.Add("@caixa_turnos_id", SqlDbType.Int).Value = model.caixa_turnos_id;
                    command.Parameters.Add("@totalizador", SqlDbType.NVarChar).Value = model.totalizador;
                    command.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = model.data_movimento;
                    command.Parameters.Add("@valor_movimento", SqlDbType.Decimal).Value = model.valor_movimento;
                    command.Parameters.Add("@valor_conferido", SqlDbType.Decimal).Value = model.valor_conferido;
                    command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    // The key comes from the model, so the model must come from InserirRegistro or
                    // a lookup for the update to hit a row.
                    command.Parameters.Add("@caixa_fechamento_id", SqlDbType.Int).Value = model.caixa_fechamento_id;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CorDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Deletes by caixa_turnos_id, not by caixa_fechamento_id, so every row of that turno is
        /// removed in one call. Returns true when at least one row was deleted and false when none
        /// matched. It takes no transaction, so it cannot run while a local transaction is pending
        /// on the connection.
        /// </summary>
        public bool ExcluirRegistro(CaixaFechamento model)
        {
            bool Retorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM caixa_fechamento " +
                        " WHERE caixa_turnos_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.caixa_turnos_id;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        Retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Retorno;
        }

       

      

        public List<CaixaFechamento> ListaTodosRegistros(CaixaFechamento model)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Uses only Keys[0], as the caixa_fechamento_id; an empty Keys array fails with
        /// IndexOutOfRangeException. Returns null when no row matches. Otherwise it maps the first
        /// row, turning NULL columns into null dates, empty text or zero.
        /// </summary>
        public CaixaFechamento LocalizarRegistro(params object[] Keys)
        {
            CaixaFechamento model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE caixa_fechamento_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new CaixaFechamento();
                            // HasRows is true but the reader still sits before the first row, so
                            // this Read is what positions it. Without it, every GetXxx call would
                            // throw.
                            reader.Read();
                            model.caixa_fechamento_id = reader.GetInt32(0);
                            model.caixa_turnos_id = reader.GetInt32(1);
                            model.data_movimento= (reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2));
                            model.totalizador = (!reader.IsDBNull(3) ? reader.GetString(3) : "");
                            model.valor_movimento = (!reader.IsDBNull(4) ? reader.GetDecimal(4) : 0);
                            model.valor_conferido = (!reader.IsDBNull(5) ? reader.GetDecimal(5) : 0);
                            model.data_cadastro = (reader.IsDBNull(6) ? (DateTime?)null : reader.GetDateTime(6));
                            model.data_ultima_alteracao = (reader.IsDBNull(7) ? (DateTime?)null : reader.GetDateTime(7));
                            model.usuario_cadastro_id = (!reader.IsDBNull(8) ? reader.GetInt32(8) : 0);
                            model.usuario_alteracao_id = (!reader.IsDBNull(9) ? reader.GetInt32(9) : 0);
                            model.diferenca = (!reader.IsDBNull(10) ? reader.GetDecimal(10): 0);                            
                             
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Runs the given text exactly as passed, with no parameters or transaction, and returns
        /// every row and column in a new DataTable. Fill opens and closes the connection itself
        /// only if it was closed on entry.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand _cmd = _connection.CreateCommand())
            {
                _cmd.CommandType = CommandType.Text;
                _cmd.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter adapter = new SqlDataAdapter(_cmd);

                    DataTable Dt = new DataTable();
                    adapter.Fill(Dt);
                    return Dt;

                }
                catch (Exception ex)
                {
                    throw ex;
                }


            }

        }

        /// <summary>
        /// Yields one CaixaFechamento per row. Because this is an iterator, nothing executes until
        /// enumeration starts. The command and reader stay open until enumeration ends or the
        /// enumerator is disposed, so the connection cannot run other commands meanwhile unless
        /// Multiple Active Result Sets is enabled. cWHERE is appended verbatim after the base
        /// query; for example, "WHERE caixa_turnos_id = 5" becomes "... FROM caixa_fechamento
        /// (NOLOCK) WHERE caixa_turnos_id = 5".
        /// </summary>
        public IEnumerable<CaixaFechamento> TodosRegistros(String cWHERE)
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
                    // A null cWHERE also reaches this branch and concatenates as nothing, giving
                    // the plain base query.
                    command.CommandText = sSqlPadrao + cWHERE;
                }
               

                using (SqlDataReader reader = command.ExecuteReader())
                {                       
                    while (reader.Read())
                    {
                        var model = new CaixaFechamento
                        {
                            caixa_fechamento_id = reader.GetInt32(0),
                            caixa_turnos_id = reader.GetInt32(1),
                            data_movimento= (reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2)),
                            totalizador = (!reader.IsDBNull(3) ? reader.GetString(3) : ""),
                            valor_movimento = (!reader.IsDBNull(4) ? reader.GetDecimal(4) : 0),
                            valor_conferido = (!reader.IsDBNull(5) ? reader.GetDecimal(5) : 0),
                            data_cadastro = (reader.IsDBNull(6) ? (DateTime?)null : reader.GetDateTime(6)),
                            data_ultima_alteracao = (reader.IsDBNull(7) ? (DateTime?)null : reader.GetDateTime(7)),
                            usuario_cadastro_id = (!reader.IsDBNull(8) ? reader.GetInt32(8) : 0),
                            usuario_alteracao_id = (!reader.IsDBNull(9) ? reader.GetInt32(9) : 0),
                            diferenca = (!reader.IsDBNull(10) ? reader.GetDecimal(10) : 0),

                        };
                        yield return model;
                    };

                   
                }
            }
        }
    }
}
