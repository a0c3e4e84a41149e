/*
 * Reads and writes SNGPC inventory rows in SQL Server through a SqlConnection the caller supplies
 * and keeps open, since no method here opens or closes it. Insert and update take a
 * SNGPC_Inventario model as parameters; deletes go by inventory id or by company. Reads share one
 * base SELECT, sSqlPadrao, so every lookup maps the same nine columns by position into the model.
 * Most methods wrap their work in try/catch and rethrow, the insert and update first passing a
 * message that carries the method name to MsgErroException.GeraMsgException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class SNGPC_InventarioDAO : IDao<SNGPC_Inventario>, IDisposable
    {
        /// <summary>
        /// Set only by the constructor and used by every method to create commands; the connection
        /// must already be open when any of them runs.
        /// </summary>
        private SqlConnection _connection;

        public SNGPC_InventarioDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        private string sSqlPadrao = "SELECT a.sngpc_inventario_id   ,a.produto_id,   P.nome_produto,    b.unidade_medida_id,     b.registro_ms,     b.classe_terapeutica,    a.lote,    a.data_inventario,  a.quantidade  FROM SNGPC_INVENTARIO A(NOLOCK)  INNER JOIN PRODUTO P(NOLOCK) ON A.PRODUTO_ID = P.PRODUTO_ID  INNER JOIN PRODUTO_MEDICAMENTO B (NOLOCK) ON A.PRODUTO_ID = B.PRODUTO_ID  INNER JOIN UNIDADE_MEDIDA U (NOLOCK) ON B.UNIDADE_MEDIDA_ID = U.UNIDADE_MEDIDA_ID ";

         /// <summary>
         /// Returns the same model instance it receives, with sngpc_inventario_id filled in from
         /// the new row's identity.
         /// </summary>
         public SNGPC_Inventario InserirRegistro(SNGPC_Inventario model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Both statements run in one batch, so SCOPE_IDENTITY returns the identity
                    // created by this INSERT and not one from another scope.
                    cmd.CommandText = @"INSERT INTO sngpc_inventario(
                                     produto_id,lote,quantidade,data_inventario,empresa_id,usuario_cadastro_id 
                                    )  
                              VALUES(@produto_id,@lote,@quantidade,@data_inventario,@empresa_id,@usuario_cadastro_id); 
                                SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;                  
                    cmd.Parameters.Add("@lote", SqlDbType.NVarChar).Value = model.lote;
                    cmd.Parameters.Add("@data_inventario", SqlDbType.DateTime).Value = model.data_inventario;                    
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;

                    // AddWithValue with 0 gives the output parameter an integer type; after
                    // execution it holds the identity the batch assigned.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;                   

                    cmd.ExecuteNonQuery();                   
                    model.sngpc_inventario_id = Convert.ToInt32(cmd.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                // The error text is handed on before rethrowing, so the caller still receives the
                // exception.
                MsgErroException.GeraMsgException("Metodo : sngpc_inventario.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }
        /// <summary>
        /// Overwrites only quantity, product, lot and inventory date; empresa_id and
        /// usuario_cadastro_id keep their stored values. An id that matches no row updates nothing
        /// and raises no error.
        /// </summary>
        public void AtualizarRegistro(SNGPC_Inventario model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    cmd.CommandText = @" UPDATE SNGPC_Inventario
                                        SET quantidade = @quantidade,
                                            produto_id = @produto_id,
                                            lote = @lote,
                                            data_inventario = @data_inventario
                                        WHERE sngpc_inventario_id = @sngpc_inventario_id";

                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;                  
                   

                    cmd.Parameters.Add("@lote", SqlDbType.NVarChar).Value = model.lote;
                    cmd.Parameters.Add("@data_inventario", SqlDbType.DateTime).Value = model.data_inventario;                   
                    cmd.Parameters.Add("@sngpc_inventario_id", SqlDbType.Int).Value = model.sngpc_inventario_id;
                   
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : sngpc_inventario.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Empty body, so disposing the DAO leaves the shared connection untouched for its owner to
        /// close.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Only model.sngpc_inventario_id is read; the other fields are ignored.
        /// </summary>
        public bool ExcluirRegistro(SNGPC_Inventario model)
        {
            var bOk = false;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @"DELETE FROM sngpc_inventario WHERE sngpc_inventario_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.sngpc_inventario_id;

                    // True only when at least one row was deleted, so an id that is not in the
                    // table yields false rather than an exception.
                    if (command.ExecuteNonQuery() > 0)
                    {
                        bOk = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bOk;
        }

        /// <summary>
        /// Deletes every inventory row of one company; returns false when that company had none.
        /// </summary>
        public bool ExcluirRegistroTudo(int EmpresaID)
        {
            var bOk = false;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @"DELETE FROM sngpc_inventario WHERE empresa_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = EmpresaID;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        bOk = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bOk;
        }

        /// <summary>
        /// Only Keys[0] is used, as the inventory id; calling with no keys throws
        /// IndexOutOfRangeException, which the catch rethrows.
        /// </summary>
        public SNGPC_Inventario LocalizarRegistro(params object[] Keys)
        {
            SNGPC_Inventario NewRow = null;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;                     
                    command.CommandText = sSqlPadrao + " WHERE sngpc_inventario_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (var reader = command.ExecuteReader())
                    {
                        // With no matching row NewRow stays null, so callers must check for null.
                        if (reader.HasRows)
                        {
                            NewRow = new SNGPC_Inventario();
                            reader.Read();
                            // Id and product id are read without a DBNull check, as the mapping
                            // treats them as never null.
                            NewRow.sngpc_inventario_id      = reader.GetInt32(0);
                            NewRow.produto_id               = reader.GetInt32(1);
                            NewRow.nome_produto             = !reader.IsDBNull(2) ? reader.GetString(2) : "";
                            // Ordinal 3 is b.unidade_medida_id from the base SELECT and is stored
                            // in unidade_anvisa, with 0 standing for a missing value.
                            NewRow.unidade_anvisa           = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0;
                            NewRow.registro_ms              = !reader.IsDBNull(4) ? reader.GetString(4) : "";
                            NewRow.classe_terapeutica       = !reader.IsDBNull(5) ? reader.GetString(5) : "";
                            NewRow.lote                     = !reader.IsDBNull(6) ? reader.GetString(6) : "";
                            // A missing date stays null instead of defaulting, unlike the text
                            // fields, which become "", and quantity, which becomes 0.
                            NewRow.data_inventario          = !reader.IsDBNull(7)? reader.GetDateTime(7) :(DateTime?)null ;
                            NewRow.quantidade               = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                            
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return NewRow;
        }

        /// <summary>
        /// Takes the newest data_inventario over the whole table with no company filter. Returns
        /// null both when the table is empty and when the top value is NULL.
        /// </summary>
        public DateTime? UltimaDataInventario()
        {
            DateTime? dtInv = null;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    var sql = $@"SELECT TOP 1  data_inventario FROM sngpc_inventario (nolock) ORDER BY data_inventario DESC";                         
                    command.CommandText = sql;
                   
                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            dtInv = !reader.IsDBNull(0) ? reader.GetDateTime(0) : (DateTime?)null;                          
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtInv;
        }        

        /// <summary>
        /// Runs as an iterator: the command is only built and executed when enumeration begins, and
        /// the reader stays open until enumeration ends or the enumerator is disposed, so the
        /// connection must stay open and free that whole time.
        /// </summary>
        public IEnumerable<SNGPC_Inventario> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // A null cWHERE is not equal to "" but concatenates as empty, so it also yields
                // the bare base query.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    // cWHERE is appended as raw SQL text, so it must contain its own WHERE
                    // keyword, for example " WHERE a.empresa_id = 5".
                    command.CommandText = sSqlPadrao + cWHERE;
                }
               
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        SNGPC_Inventario NewRow = new SNGPC_Inventario
                        {
                            sngpc_inventario_id  = reader.GetInt32(0),
                            produto_id = reader.GetInt32(1)
                        };
                         // Uses the same null defaults as LocalizarRegistro, so both paths give
                         // identical objects for the same row.
                         NewRow.nome_produto        = !reader.IsDBNull(2) ? reader.GetString(2) : "";
                         NewRow.unidade_anvisa      = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0;
                         NewRow.registro_ms         = !reader.IsDBNull(4) ? reader.GetString(4) : "";
                         NewRow.classe_terapeutica  = !reader.IsDBNull(5) ? reader.GetString(5) : "";
                         NewRow.lote                = !reader.IsDBNull(6) ? reader.GetString(6) : "";
                         NewRow.data_inventario     = !reader.IsDBNull(7)? reader.GetDateTime(7) :(DateTime?)null ;
                         NewRow.quantidade          = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                        yield return NewRow;
                    }
                }
            }
        }

        public List<SNGPC_Inventario> ListaTodosRegistros(SNGPC_Inventario model)
        {
            throw new NotSupportedException();
        }
    }
}
