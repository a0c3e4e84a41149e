/*
 * Reads and writes the motorista table through a connection the caller supplies and keeps open.
 * Each method builds its own SqlCommand on that shared connection and disposes it before
 * returning. Reads start from sSqlPadrao and fill only the id, name, cpf and phone fields.
 * Failures in insert and update are appended to MsgErroException and then rethrown. Delete and
 * lookup failures are rethrown without being logged.
 */
using System;
using POJOS;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace DAO
{
    public class MotoristaDAO : IDao<Motorista>, System.IDisposable
    {
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT motorista_id " +
                                    "        , nome_motorista  " +
                                    "        , cpf " +
                                    "        , telefone  " +
                                    "        , data_cadastro  " +
                                    "        , data_ultima_alteracao " +            
                                    "        , usuario_cadastro_id " +
                                    "        , usuario_alteracao_id " +
                                    "    FROM motorista (NOLOCK) ";

        public MotoristaDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        public Motorista InserirRegistro(Motorista model)
        {
            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY returns the identity created by this INSERT in the same
                    // scope, not one created by a trigger. The batch passes it back through @id.
                    // The data_cadastro column and the alteration columns are not supplied.
                    command.CommandText = "INSERT INTO motorista(nome_motorista,cpf, telefone , usuario_cadastro_id ) " +
                                         " VALUES(@nome_motorista, @cpf, @telefone, @usuario_cadastro_id); SET @id = SCOPE_IDENTITY()";


                    command.Parameters.Add("@nome_motorista", SqlDbType.NVarChar).Value = model.nome_motorista;
                    command.Parameters.Add("@cpf", SqlDbType.NVarChar).Value = model.cpf;
                    command.Parameters.Add("@telefone", SqlDbType.NVarChar).Value = model.telefone;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // AddWithValue with 0 types @id as Int. Marking it Output makes the batch
                    // write the new key into it during ExecuteNonQuery.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    command.ExecuteNonQuery();
                    // The generated key is written back into the same model instance that is
                    // returned. For example, if the new row gets identity 42, model.motorista_id
                    // becomes 42.
                    model.motorista_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }

            }
            catch (Exception error)
            {
                // The failure is added to the shared MsgErroException text, then rethrown so the
                // caller still sees it.
                MsgErroException.GeraMsgException("Metodo : MotoristaDAO.InsereRegistro\n Erro :" + error.Message);
                throw error;
            }
            return model;
        }

        public void AtualizarRegistro(Motorista model)
        {
            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Rows are matched by motorista_id, and an id with no row updates nothing
                    // without raising an error. data_ultima_alteracao comes from the model, not
                    // from the server clock.
                    command.CommandText = " UPDATE motorista " +
                                           "     SET nome_motorista = @nome_motorista,  " +
                                           "          cpf = @cpf,  " +
                                           "          telefone = @telefone,  " + 
                                           "          data_ultima_alteracao=@data_ultima_alteracao, " +
                                           "         usuario_alteracao_id=@usuario_alteracao_id  " +
                                           "         WHERE motorista_id = @motorista_id";

                    command.Parameters.Add("@nome_motorista", SqlDbType.NVarChar).Value = model.nome_motorista;
                    command.Parameters.Add("@cpf", SqlDbType.NVarChar).Value = model.cpf;
                    command.Parameters.Add("@telefone", SqlDbType.NVarChar).Value = model.telefone;
                    command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@motorista_id", SqlDbType.Int).Value = model.motorista_id;

                    command.ExecuteNonQuery();
                }

            }
            catch (Exception error)
            {

                MsgErroException.GeraMsgException("Metodo : MotoristaDAO.AtualizarRegistro\n Erro :" + error.Message);
                throw error;
            }
        }

        public void Dispose()
        {
        }

        public bool ExcluirRegistro(Motorista model)
        {
            // Op stays false unless at least one row is deleted, so an unknown id returns false
            // rather than throwing.
            bool Op = false;
            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM motorista WHERE motorista_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.motorista_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        Op = true;
                    }
                }
            }
            catch (Exception error)
            {
                throw error;
            }
            return Op;
        }

        public List<Motorista> ListaTodosRegistros(Motorista model)
        {
            return new List<Motorista>(TodosRegistros(""));
        }

        /// <summary>
        /// Keys[0] must hold the motorista_id, and an empty Keys array throws
        /// IndexOutOfRangeException. The method returns null when no row matches.
        /// </summary>
        public Motorista LocalizarRegistro(params object[] Keys)
        {
            Motorista modelo = null;

            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE motorista_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            modelo = new Motorista();
                            reader.Read();
                            modelo.motorista_id = reader.GetInt32(0);
                            // GetString throws on a database NULL, so name, cpf and phone must be
                            // filled in the row. The audit columns selected by sSqlPadrao are not
                            // copied.
                            modelo.nome_motorista = reader.GetString(1);
                            modelo.cpf = reader.GetString(2);
                            modelo.telefone = reader.GetString(3);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                throw error;
            }

            return modelo;
        }
        /// <summary>
        /// This is an iterator, so nothing runs until the caller enumerates. The reader then holds
        /// the connection until enumeration ends or the enumerator is disposed, so the connection
        /// must still be open at that time.
        /// </summary>
        public IEnumerable<Motorista> TodosRegistros(string cWHERE)

        {
            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // cWHERE is appended verbatim after FROM, so it must start with a keyword such as
                // WHERE or ORDER BY. A null cWHERE also yields the bare query, because
                // concatenating null adds nothing.
                if (cWHERE == "")
                {
                    command.CommandText = this.sSqlPadrao;
                }
                else
                {
                    command.CommandText = this.sSqlPadrao + cWHERE;
                }
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Motorista()
                        {
                            motorista_id = reader.GetInt32(0),
                            nome_motorista = reader.GetString(1),
                            cpf = reader.GetString(2),
                            telefone = reader.GetString(3)
                        };
                    }
                }
            }
        }

    }
}
