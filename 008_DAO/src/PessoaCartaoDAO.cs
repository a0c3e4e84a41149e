/*
 * Stores and reads the card code linked to a person in the pessoa_cartao table, through a
 * SqlConnection the caller supplies and the object keeps for its whole life. Each method builds a
 * new text command on that connection, so the connection must already be open when any of them
 * runs. Every read starts from one shared base SELECT that joins person, card and document. Each
 * read maps columns 0 to 2 into a PessoaCartao, turning a NULL name or code into an empty string.
 * Updates and deletes are keyed by pessoa_id, so they act on every card row of that person.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace DAO
{
    public class PessoaCartaoDAO : IDao<PessoaCartao>, IDisposable
    {
        private SqlConnection _connection;
        /// <summary>
        /// Base query for every read; the other methods append their WHERE clause straight after
        /// it. Because of the inner join with pessoa_documento, a person with no document row is
        /// never returned. A person with several document rows comes back once per document.
        /// </summary>
        private string sSqlPadrao = "SELECT P.pessoa_id,   P.nome_pessoa,    pc.codigo_cartao  FROM  PESSOA P (NOLOCK)  INNER JOIN pessoa_cartao PC (NOLOCK) ON P.pessoa_id = PC.pessoa_id  INNER JOIN pessoa_documento PD(NOLOCK) ON P.pessoa_id = PD.pessoa_id";
        public PessoaCartaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Adds one card row and returns the same model object. No generated key is read back, so
        /// the model is returned unchanged.
        /// </summary>
        public PessoaCartao InserirRegistro(PessoaCartao model)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO pessoa_cartao(pessoa_id,codigo_cartao )  VALUES(@pessoa_id,@codigo_cartao)";
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@codigo_cartao", SqlDbType.NVarChar).Value = model.codigo_cartao;
                    command.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                // On failure, a message with the method name and the error text goes to
                // MsgErroException.GeraMsgException, and then the exception is rethrown so the
                // caller still sees it.
                MsgErroException.GeraMsgException("Metodo : PessoaCartaoDAO.InsereRegistro\n Erro :" +
                      ex.Message.ToString());

                throw ex;
            }



            return model;
        }
        public void AtualizarRegistro(PessoaCartao model)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Sets the code on every pessoa_cartao row with this pessoa_id. If no row
                    // matches, nothing changes and no error is raised.
                    command.CommandText = " UPDATE pessoa_cartao      SET codigo_cartao = @codigo_cartao    WHERE pessoa_id = @pessoa_id";
                    command.Parameters.Add("@codigo_cartao", SqlDbType.NVarChar).Value = model.codigo_cartao;
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : PessoaCartaoDAO.AtualizarRegistro\n Erro :" +
                      ex.Message.ToString());

                throw ex;
            }
        }

        /// <summary>
        /// Has an empty body, so the connection given to the constructor stays open and remains the
        /// caller's to close.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Removes every card row of the person, not just one card. It returns true when at least
        /// one row was deleted and false when the person had none.
        /// </summary>
        public bool ExcluirRegistro(PessoaCartao model)
        {
            bool retorno = false;
            try
            {

                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM pessoa_cartao WHERE pessoa_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.pessoa_id;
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

        public List<PessoaCartao> ListaTodosRegistros(PessoaCartao model)
        {
            return TodosRegistros("").ToList();
        }

        /// <summary>
        /// Takes pessoa_id from Keys[0], so an empty Keys array throws IndexOutOfRangeException.
        /// Returns null when no row matches.
        /// </summary>
        public PessoaCartao LocalizarRegistro(params object[] Keys)
        {
            PessoaCartao model = null;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE p.pessoa_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // HasRows guards the single Read, and only the first row is mapped.
                        // Because of the document join, one person can match several rows (for
                        // example two documents), and the rows after the first are ignored.
                        if (reader.HasRows)
                        {
                            model = new PessoaCartao();
                            reader.Read();
                            model.pessoa_id = reader.GetInt32(0);
                            model.nome_pessoa = !reader.IsDBNull(1) ? reader.GetString(1) : "";
                            model.codigo_cartao = !reader.IsDBNull(2) ? reader.GetString(2) : "";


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
        /// Same lookup as LocalizarRegistro, but matched on the document number pd.cpfcnpj, sent as
        /// NVarChar from Keys[0]. Returns null when nothing matches.
        /// </summary>
        public PessoaCartao LocalizarRegistrocpf(params object[] Keys)
        {
            PessoaCartao model = null;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE PD.cpfcnpj=@Id";
                    command.Parameters.Add("@Id", SqlDbType.NVarChar).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new PessoaCartao();
                            reader.Read();
                            model.pessoa_id = reader.GetInt32(0);
                            model.nome_pessoa = !reader.IsDBNull(1) ? reader.GetString(1) : "";
                            model.codigo_cartao = !reader.IsDBNull(2) ? reader.GetString(2) : "";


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
        /// Lookup by card code. If the owner has several documents, the first joined row fills the
        /// model.
        /// </summary>
        public PessoaCartao LocalizarRegistroCodigoCartao(params object[] Keys)
        {
            PessoaCartao model = null;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE pc.codigo_cartao=@Id";
                    command.Parameters.Add("@Id", SqlDbType.NVarChar).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new PessoaCartao();
                            reader.Read();
                            model.pessoa_id = reader.GetInt32(0);
                            model.nome_pessoa = !reader.IsDBNull(1) ? reader.GetString(1) : "";
                            model.codigo_cartao = !reader.IsDBNull(2) ? reader.GetString(2) : "";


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
        /// Gives the highest codigo_cartao. It gives an empty string when the table has no rows or
        /// that top value is NULL.
        /// </summary>
        public string RetornaUltimoCodigo()
        {
            string retorno = "";
            try
            {
                // The column is read with GetString, so it holds text and sorts character by
                // character. With codes "9" and "10", "9" comes first and is returned.
                string sSql = "select top 1 codigo_cartao from pessoa_cartao(nolock) order by codigo_cartao desc";
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                           
                            reader.Read();
                            retorno = !reader.IsDBNull(0) ? reader.GetString(0) : "" ;


                        };
                    };
                }
               
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;

        }

        /// <summary>
        /// Lazy iterator: the command runs only when enumeration starts. The reader stays open
        /// until the loop ends or the enumerator is disposed, and it occupies the connection during
        /// that time, so another command on the same connection must wait unless multiple active
        /// result sets are enabled.
        /// </summary>
        public IEnumerable<PessoaCartao> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // cWHERE is appended with no separator, so a non-empty value needs a leading space
                // and its own WHERE, e.g. " WHERE P.pessoa_id = 5". A null value also gives the
                // bare base query, because concatenating null adds nothing.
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
                        yield return new PessoaCartao()
                        {
                            pessoa_id = reader.GetInt32(0),
                            nome_pessoa = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            codigo_cartao = !reader.IsDBNull(2) ? reader.GetString(2) : ""

                        };
                    }
                }

            }
        }

    }
}
