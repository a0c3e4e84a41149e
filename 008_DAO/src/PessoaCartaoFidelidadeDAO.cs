/*
 * Records and reads loyalty points per person and outgoing invoice in pessoa_cartao_fidelidade,
 * through a SqlConnection passed in by the caller. Insert, update and delete-by-invoice accept a
 * SqlTransaction so they can share a unit of work with other writes. Delete by id and all the
 * reads do not accept one, so they cannot run while a transaction is pending on the connection.
 * Reads share a base SELECT joined to nf_saida, which supplies the movement date. SaldoPontos runs
 * any SQL the caller passes and keeps only the first column as a points total.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class PessoaCartaoFidelidadeDAO 
    {
        private SqlConnection _connection;
        /// <summary>
        /// Base query for lookups and listings. Column order is fixed: 0 id, 1 pessoa_id, 2
        /// nf_saida_id, 3 quantidade_ponto, 4 data_saida. The inner join drops point rows whose
        /// nf_saida_id has no matching invoice.
        /// </summary>
        private string sSqlPadrao = "SELECT a.pessoa_cartao_fidelidade_id         ,a.pessoa_id        ,a.nf_saida_id          ,a.quantidade_ponto        ,b.data_saida        ,a.terminal_id      FROM pessoa_cartao_fidelidade a (NOLOCK) INNER JOIN nf_saida b (NOLOCK) on a.nf_saida_id = b.nf_saida_id";
        
        public PessoaCartaoFidelidadeDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one points row and writes the new identity back into
        /// model.pessoa_cartao_fidelidade_id before returning the same object.
        /// </summary>
        public PessoaCartaoFidelidade InserirRegistro(PessoaCartaoFidelidade model, SqlTransaction Tran)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // The second statement copies SCOPE_IDENTITY into @id in the same batch, so
                    // the key belongs to this insert and not to one made by a trigger.
                    command.CommandText = "INSERT INTO pessoa_cartao_fidelidade(pessoa_id,nf_saida_id,quantidade_ponto, terminal_id, sincronizado)  VALUES(@pessoa_id,@nf_saida_id,@quantidade_ponto, @terminal_id, @sincronizado); SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = model.terminal_id;
                    command.Parameters.Add("@sincronizado", SqlDbType.NVarChar).Value = model.sincronizado;
                    command.Parameters.Add("@quantidade_ponto", SqlDbType.Decimal).Value = model.quantidade_ponto;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    // AddWithValue with 0 makes @id an integer parameter. Marking it Output lets
                    // the batch set its value, which can be read once ExecuteNonQuery returns.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // On a SqlConnection with a pending transaction, a command not enlisted in it
                    // throws InvalidOperationException. Tran must therefore be passed whenever the
                    // caller has begun one.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();
                    // The identity is read here after the insert. Example: if the new row gets
                    // identity 42, the model leaves with pessoa_cartao_fidelidade_id = 42.
                    model.pessoa_cartao_fidelidade_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }

            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : BalancoDAO.InsereRegistro\n Erro :" +
                      ex.Message.ToString());

                throw ex;
            }
            return model;
        }
        /// <summary>
        /// Rewrites pessoa_id, quantidade_ponto and nf_saida_id of the row with this id.
        /// terminal_id and sincronizado are left as stored.
        /// </summary>
        public void AtualizarRegistro(PessoaCartaoFidelidade model, SqlTransaction Tran)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE pessoa_cartao_fidelidade " +
                        "     SET pessoa_id = @pessoa_id, " +
                        "           quantidade_ponto=@quantidade_ponto, " +
                        "         nf_saida_id=@nf_saida_id" +
                        "  WHERE pessoa_cartao_fidelidade_id = @pessoa_cartao_fidelidade_id";
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@quantidade_ponto", SqlDbType.Decimal).Value = model.quantidade_ponto;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    command.Parameters.Add("@pessoa_cartao_fidelidade_id", SqlDbType.Int).Value = model.pessoa_cartao_fidelidade_id;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : BalancoDAO.AtualizarRegistro\n Erro :" +
                      ex.Message.ToString());

                throw ex;
            }
        }

        /// <summary>
        /// Deletes one points row by its id and returns true only if a row was removed. It takes no
        /// transaction, so the rule in the overview applies.
        /// </summary>
        public bool ExcluirRegistro(PessoaCartaoFidelidade model)
        {
            bool retorno = false;
            try
            {

                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM pessoa_cartao_fidelidade WHERE pessoa_cartao_fidelidade_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.pessoa_cartao_fidelidade_id;
                    if (command.ExecuteNonQuery() > 0)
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

        /// <summary>
        /// Removes every points row tied to one invoice, inside Tran when given. Returns false when
        /// the invoice had no points.
        /// </summary>
        public bool ExcluirRegistro_nf_saida(int nf_saida_id, SqlTransaction Tran)
        {
            bool retorno = false;
            try
            {

                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM pessoa_cartao_fidelidade WHERE nf_saida_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = nf_saida_id;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    if (command.ExecuteNonQuery() > 0)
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

        /// <summary>
        /// Finds one row by id from Keys[0]; an empty Keys array throws IndexOutOfRangeException.
        /// Returns null when nothing matches, otherwise maps the first row.
        /// </summary>
        public PessoaCartaoFidelidade LocalizarRegistro(params object[] Keys)
        {
            PessoaCartaoFidelidade model = null;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE pessoa_cartao_fidelidade_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new PessoaCartaoFidelidade();
                            reader.Read();
                            model.pessoa_cartao_fidelidade_id = reader.GetInt32(0);
                            model.pessoa_id = reader.GetInt32(1);
                            model.nf_saida_id = reader.GetInt32(2);
                            // quantidade_ponto is read with GetInt32, so the column must hold an
                            // int. A NULL becomes 0.
                            model.quantidade_ponto = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0;
                            // data_saida comes from the joined invoice and ends up as
                            // data_movimento. A NULL date stays null instead of becoming a default
                            // DateTime.
                            model.data_movimento = !reader.IsDBNull(4) ? reader.GetDateTime(4) : (DateTime?)null;

                        };
                    };

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Lazy iterator like the other listings: the query runs when enumeration starts, and the
        /// connection stays busy until enumeration ends or is disposed. A non-empty cWHERE is
        /// appended with no separator, so it must start with a space and contain WHERE.
        /// </summary>
        public IEnumerable<PessoaCartaoFidelidade> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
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
                        yield return new PessoaCartaoFidelidade()
                        {
                            pessoa_cartao_fidelidade_id = reader.GetInt32(0),
                            pessoa_id = reader.GetInt32(1),
                            nf_saida_id = reader.GetInt32(2),
                            quantidade_ponto = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0,
                            data_movimento = !reader.IsDBNull(4) ? reader.GetDateTime(4) : (DateTime?)null

                        };
                    }
                }

            }
        }
        /// <summary>
        /// Runs the whole sql text as given and yields one object per row. Only quantidade_ponto is
        /// set, from column 0, which must be an int or NULL (NULL becomes 0). Every other field
        /// keeps its default.
        /// </summary>
        public IEnumerable<PessoaCartaoFidelidade> SaldoPontos(string sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sql;
                


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new PessoaCartaoFidelidade()
                        {
                            
                            quantidade_ponto = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0
                           

                        };
                    }
                }

            }
        }
    }
}
