/*
 * Stores and reads rows of the registro_1600 table as RegistroSpedVendaCartao over a SqlConnection
 * that the caller supplies and manages. Every method creates its own SqlCommand on that
 * connection, binds typed parameters and maps result columns back by position in the order of
 * sSqlPadrao. data_movimento is the one nullable value: writes turn null into DBNull.Value, and
 * reads turn DBNull back into null. Only InserirRegistro accepts a SqlTransaction.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace DAO
{
    public class RegistroSpedVendaCartaoDAO
    {
        /// <summary>
        /// Must already be open when any method runs, since no method here opens or closes it.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT registro_1600_id, empresa_id, fornecedor_id, valor_debito, valor_credito, data_movimento    FROM registro_1600";

        public RegistroSpedVendaCartaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one row, stores the generated key in model.registro_1600_id and returns the same
        /// instance. No CommandTimeout is set, so the 30-second SqlCommand default applies.
        /// </summary>
        public RegistroSpedVendaCartao InserirRegistro(RegistroSpedVendaCartao model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand comando = _connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    // Parameters are bound by name, so the order of the Add calls does not need to
                    // follow the column list. SCOPE_IDENTITY in the same batch returns the
                    // identity from this INSERT.
                    comando.CommandText = "INSERT INTO registro_1600(empresa_id, fornecedor_id, valor_debito, valor_credito, data_movimento )  VALUES(  @empresa_id, @fornecedor_id, @valor_debito, @valor_credito, @data_movimento) SET @id = SCOPE_IDENTITY()";
                    comando.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.empresa_id;
                    comando.Parameters.Add("@fornecedor_id", System.Data.SqlDbType.Int).Value = model.fornecedor_id;
                    comando.Parameters.Add("@valor_credito", System.Data.SqlDbType.Decimal).Value = model.valor_credito;
                    comando.Parameters.Add("@valor_debito", System.Data.SqlDbType.Decimal).Value = model.valor_debito;
                    // The cast to object lets ?? test the nullable DateTime, so a null
                    // data_movimento is sent as SQL NULL.
                    comando.Parameters.Add("@data_movimento", System.Data.SqlDbType.DateTime).Value = (object)model.data_movimento ?? DBNull.Value;
                    // Declaring @id through AddWithValue(0) makes it an Int output, so the
                    // identity comes back as int for Convert.ToInt32.
                    comando.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    if (Tran != null)
                    {
                        comando.Transaction = Tran;
                    }
                    comando.ExecuteNonQuery();
                    model.registro_1600_id = Convert.ToInt32(comando.Parameters["@id"].Value);
                }

            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : CorDAO.InsereRegistro\n Erro :" + erro.Message);
                throw erro;
            }
            return model;
        }

        /// <summary>
        /// Rewrites fornecedor_id, both amounts and data_movimento of the row with
        /// registro_1600_id, and never changes empresa_id. It cannot join a transaction, and an id
        /// that matches no row updates zero rows without an error.
        /// </summary>
        public void AtualizarRegistro(RegistroSpedVendaCartao model)
        {
            try
            {
                using (SqlCommand comando = _connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandText = " UPDATE registro_1600      SET fornecedor_id = @fornecedor_id,           valor_credito = @valor_credito ,          valor_debito=@valor_debito,          data_movimento=@data_movimento   WHERE registro_1600_id = @registro_1600_id";
                    comando.Parameters.Add("@fornecedor_id", System.Data.SqlDbType.Int).Value = model.fornecedor_id;
                    comando.Parameters.Add("@valor_credito", System.Data.SqlDbType.Decimal).Value = model.valor_credito;
                    comando.Parameters.Add("@valor_debito", System.Data.SqlDbType.Decimal).Value = model.valor_debito;
                    comando.Parameters.Add("@data_movimento", System.Data.SqlDbType.DateTime).Value = (object)model.data_movimento ?? DBNull.Value;
                    comando.Parameters.Add("@registro_1600_id", System.Data.SqlDbType.Int).Value = model.registro_1600_id;
                    



                    comando.ExecuteNonQuery();
                }

            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : CorDAO.AtualizarRegistro\n Erro :" + erro.Message);
                throw erro;
            }
            
        }

        /// <summary>
        /// Deletes by primary key only. Returns true when a row was removed and false when the id
        /// matched nothing.
        /// </summary>
        public bool ExcluirRegistro(RegistroSpedVendaCartao model)
        {
            bool result = false;
            try
            {
                using (SqlCommand comando = _connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    
                    comando.CommandText = "DELETE FROM registro_1600  WHERE registro_1600_id=@Id";
                    comando.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.registro_1600_id;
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
        /// Uses only Keys[0] as registro_1600_id and maps at most one row. Returns null when
        /// nothing matches and throws when Keys is empty.
        /// </summary>
        public RegistroSpedVendaCartao LocalizarRegistro(params object[] Keys)
        {
            RegistroSpedVendaCartao registro = null;
            try
            {
                using (SqlCommand comando = _connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandText = sSqlPadrao + " WHERE registro_1600_id=@Id";
                    comando.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader read = comando.ExecuteReader())
                    {
                        if (read.HasRows)
                        {
                            registro = new RegistroSpedVendaCartao();
                            read.Read();
                            registro.registro_1600_id = read.GetInt32(0);
                            registro.empresa_id = read.GetInt32(1);
                            registro.fornecedor_id = read.GetInt32(2);
                            registro.valor_debito= read.GetDecimal(3);
                            registro.valor_credito = read.GetDecimal(4);
                            // data_movimento is the only column checked for NULL; a NULL in any
                            // other column makes its getter throw.
                            registro.data_movimento = read.IsDBNull(5) ? (DateTime?)null : read.GetDateTime(5);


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
        /// This is deferred like any iterator: the query runs on the first MoveNext, and the reader
        /// is released when enumeration finishes or the enumerator is disposed. cWHERE is
        /// concatenated directly after "FROM registro_1600", so it must start with a space, as in "
        /// WHERE empresa_id = 1". An empty string returns every row.
        /// </summary>
        public IEnumerable<RegistroSpedVendaCartao> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                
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
                        yield return new RegistroSpedVendaCartao()
                        {
                            registro_1600_id = reader.GetInt32(0),
                            empresa_id = reader.GetInt32(1),
                            fornecedor_id = reader.GetInt32(2),
                            valor_debito = reader.GetDecimal(3),
                            valor_credito = reader.GetDecimal(4),
                            data_movimento = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5),

                        };
                    }
                }
            }

        }

       
    }
}
