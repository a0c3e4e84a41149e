/*
 * Reads and writes lote rows through a caller-supplied SqlConnection, mapping them to Lote objects
 * whose field names mirror the columns. When an insert or update fails, a message with the method
 * name and the error text goes to MsgErroException.GeraMsgException before the exception is
 * rethrown; the other methods rethrow without that step. Full-row reads depend on the column order
 * in sSqlPadrao.
 */
using POJOS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class LoteDAO : IDao<Lote>, IDisposable
    {
        SqlConnection _connection;
        string sSqlPadrao = "SELECT lote_id "
        + "         ,nome_lote " +        
        "         ,data_cadastro " +        
        "         ,data_ultima_alteracao " +        
        "         ,usuario_cadastro_id " +        
        "         ,usuario_alteracao_id " +        
        "     FROM lote (NOLOCK) "
        ;

        public LoteDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public Lote InserirRegistro(Lote model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "INSERT INTO lote" + "(nome_lote,usuario_cadastro_id" +   " )"
                    + "  VALUES"
                    + "(@nome_lote,@usuario_cadastro_id)"
                    + "; SET @id = SCOPE_IDENTITY()";
                    cmd.Parameters.Add("@nome_lote", SqlDbType.NVarChar).Value = model.nome_lote;
                        cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    cmd.ExecuteNonQuery();

                    model.lote_id = Convert.ToInt32(cmd.Parameters["@id"].Value);

                }
            }
            catch (Exception e)
            {
                // The message names the method and carries the original error text. The exception
                // is rethrown afterwards, so callers still see the failure.
                MsgErroException.GeraMsgException("Metodo : LoteDAO.InserirRegistro\n"
                    + " Erro :" + e.Message);

                throw e;
            }

            return model;
        }

        /// <summary>
        /// Changes nome_lote and the two alteracao fields of the row with model.lote_id. It leaves
        /// data_cadastro and usuario_cadastro_id untouched, and an unknown id silently updates
        /// nothing.
        /// </summary>
        public void AtualizarRegistro(Lote model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText =
                    " UPDATE lote " +
                    "      SET nome_lote = @nome_lote," +
                    "           data_ultima_alteracao=@DataUltimaAlteracao," +           
                    "          usuario_alteracao_id=@UsuarioAlteracaoId " +
                    "   WHERE lote_id = @lote_id";
                    cmd.Parameters.Add("@nome_lote", SqlDbType.NVarChar).Value = model.nome_lote;                    
                    cmd.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    cmd.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    cmd.Parameters.Add("@lote_id", SqlDbType.Int).Value = model.lote_id;
                    cmd.ExecuteNonQuery();

                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : LoteDAO.AtualizarRegistro\n"
                   + " Erro :" + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Empty; the connection belongs to whoever passed it in and is not closed here.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// True when at least one row was deleted, false when lote_id matched none.
        /// </summary>
        public bool ExcluirRegistro(Lote model)
        {
            Boolean lRetorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM lote WHERE lote_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.lote_id;

                    if (cmd.ExecuteNonQuery() > 0)
                    {

                        lRetorno = true;

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return lRetorno;
        }

        public List<Lote> ListaTodosRegistros(Lote model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Uses only Keys[0] as lote_id and fills just lote_id and nome_lote, leaving the dates and
        /// user ids at their defaults even though the SELECT returns them. It returns null when
        /// nothing matches and throws on an empty Keys array.
        /// </summary>
        public Lote LocalizarRegistro(params object[] Keys)
        {
            Lote model = null;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE lote_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new Lote();
                            reader.Read();
                            model.lote_id = reader.GetInt32(0);
                            model.nome_lote = reader.GetString(1);
                           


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
        /// Deferred iterator: the query runs on the first MoveNext, and the reader holds the
        /// connection until enumeration ends. cWHERE is appended verbatim after FROM; an empty or
        /// null value gives every lote.
        /// </summary>
        public IEnumerable<Lote> TodosRegistros(string cWHERE)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                if (cWHERE == "") {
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
                        // Each row maps fully. NULL dates become null and NULL user ids become 0,
                        // so a row whose alteracao columns are both NULL yields
                        // data_ultima_alteracao null and usuario_alteracao_id 0.
                        Lote model = new Lote()
                        {
                        lote_id = reader.GetInt32(0),
                        nome_lote = reader.GetString(1),
                        data_cadastro = (reader.IsDBNull(2)) ? null : (DateTime?)reader.GetDateTime(2),
                        data_ultima_alteracao = (reader.IsDBNull(3)) ? null : (DateTime?)reader.GetDateTime(3),
                        usuario_cadastro_id = (reader.IsDBNull(4)) ? 0 :  reader.GetInt32(4),
                        usuario_alteracao_id = (reader.IsDBNull(5)) ? 0 :  reader.GetInt32(5),
                        

                        };
                        yield return model;
                    }


                }
            }


        }
    }
}
