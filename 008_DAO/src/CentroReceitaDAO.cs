using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class CentroReceitaDAO : IDao<CentroReceita>, IDisposable
    {
        /// <summary>
        /// Shared by every command below. Its lifetime stays with the caller, since Dispose leaves
        /// it untouched.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Base SELECT, ending in a space so a filter can be appended directly. Readers map only
        /// ordinals 0 to 3 (id, cod_conta, nome_centro_receita, codpai_conta). The audit columns
        /// are selected but not mapped, and reordering the list would shift those ordinals.
        /// </summary>
        private string sSqlPadrao = @"SELECT centro_receita_id, cod_conta, nome_centro_receita, 
        codpai_conta,   data_cadastro,                   data_ultima_alteracao,  usuario_cadastro_id, usuario_alteracao_id   FROM centro_receita ";

        public CentroReceitaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts the row and writes the generated identity back into model.centro_receita_id,
        /// returning the same instance. data_cadastro and the alteration columns are not supplied
        /// by this statement.
        /// </summary>
        public CentroReceita InserirRegistro(CentroReceita model)
        {
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY() yields the identity produced by this INSERT in the current
                    // scope, and the trailing SET copies it into the output parameter @id.
                    comm.CommandText = @"INSERT INTO centro_receita(  cod_conta, nome_centro_receita, 
                    codpai_conta,  usuario_cadastro_id)
                    VALUES(@CodConta, @nome_centro_receita, 
                    @CodpaiConta,@usuario_cadastro_id) SET @id = SCOPE_IDENTITY()";
                    comm.Parameters.Add("@CodConta", SqlDbType.NVarChar).Value = model.cod_conta;
                    comm.Parameters.Add("@nome_centro_receita", SqlDbType.NVarChar).Value = model.nome_centro_receita;
                    comm.Parameters.Add("@CodpaiConta", SqlDbType.NVarChar).Value = model.codpai_conta;
                    comm.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // Marked as output so the server can fill it; the initial 0 only gives the
                    // parameter an int type.
                    comm.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    comm.ExecuteNonQuery();
                    // Read only after ExecuteNonQuery, once the server has set the output value.
                    model.centro_receita_id = Convert.ToInt32(comm.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CentroReceitaDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Overwrites code, name, parent code and the alteration audit pair of the row matching
        /// model.centro_receita_id. An id with no matching row updates nothing and raises no error.
        /// </summary>
        public void AtualizarRegistro(CentroReceita model)
        {
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText = @" UPDATE centro_receita 
                     SET cod_conta = @CodConta, nome_centro_receita = @nome_centro_receita, 
                         codpai_conta=@CodpaiConta, 
                         data_ultima_alteracao=@data_ultima_alteracao, 
                         usuario_alteracao_id=@usuario_alteracao_id 
                   WHERE centro_receita_id = @centro_receita_id";
                    comm.Parameters.Add("@CodConta", SqlDbType.NVarChar).Value = model.cod_conta;
                    comm.Parameters.Add("@nome_centro_receita", SqlDbType.NVarChar).Value = model.nome_centro_receita;
                    comm.Parameters.Add("@CodpaiConta", SqlDbType.NVarChar).Value = model.codpai_conta;
                    comm.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    comm.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    comm.Parameters.Add("@centro_receita_id", SqlDbType.Int).Value = model.centro_receita_id;

                    comm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CentroReceitaDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Empty, so the connection is not closed here.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Returns true when at least one row with model.centro_receita_id was deleted, and false
        /// when none matched.
        /// </summary>
        public bool ExcluirRegistro(CentroReceita model)
        {
            bool vRetorno = false;
            try
            {
                using(var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText = "DELETE FROM centro_receita WHERE centro_receita_id=@Id";
                    comm.Parameters.Add("@Id", SqlDbType.Int).Value = model.centro_receita_id;
                    if(comm.ExecuteNonQuery() > 0)
                    {
                        vRetorno = true;
                    }
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
            return vRetorno;
            
        }

        public List<CentroReceita> ListaTodosRegistros(CentroReceita model)
        {
            return new List<CentroReceita>(TodosRegistros(""));
        }

        /// <summary>
        /// Treats Keys[0] as the integer id. Returns null when no row matches; otherwise only the
        /// four mapped columns are filled, from the first row.
        /// </summary>
        public CentroReceita LocalizarRegistro(params object[] Keys)
        {
            CentroReceita model = null;
            try
            {
                using(var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText = sSqlPadrao + @"   WHERE centro_receita_id = @Id";
                    comm.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var reader = comm.ExecuteReader())
                    {
                        if(reader.HasRows)
                        {
                            model = new CentroReceita();
                            reader.Read();
                            model.centro_receita_id = reader.GetInt32(0);
                            model.cod_conta = reader.GetString(1);
                            model.nome_centro_receita = reader.GetString(2);
                            model.codpai_conta = reader.GetString(3);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Runs the given SQL text as is and returns its result set. SqlDataAdapter.Fill opens a
        /// closed connection for the call and closes it again, unlike the command-based methods.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (var comm = _connection.CreateCommand())
            {
                comm.CommandType = CommandType.Text;
                comm.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter adap = new SqlDataAdapter(comm);
                    DataTable dt = new DataTable();
                    adap.Fill(dt);
                    return dt;
                }
                catch (Exception Ex)
                {
                    throw Ex;
                }
            }
        }

        /// <summary>
        /// An iterator: nothing runs until the result is enumerated. The command and reader then
        /// stay open, occupying the connection, until enumeration ends or the enumerator is
        /// disposed.
        /// </summary>
        public IEnumerable<CentroReceita> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // cWHERE is appended verbatim, so a non-empty value must carry its own WHERE
                // keyword, e.g. "WHERE centro_receita_id > 10". A null value concatenates as
                // nothing and, like "", returns every row.
                if (cWHERE == "")
                { command.CommandText = sSqlPadrao; }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }
                
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new CentroReceita
                        {
                            centro_receita_id = reader.GetInt32(0),
                            cod_conta = reader.GetString(1),
                            nome_centro_receita = reader.GetString(2),
                            codpai_conta = reader.GetString(3)

                        };
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns false when more than one row has a cod_conta starting with sCodConta, meaning
        /// the code itself plus at least one other under that prefix. For example, "1.01" with rows
        /// "1.01" and "1.01.002" counts 2 and yields false, while a lone "1.01" counts 1 and yields
        /// true.
        /// </summary>
        public bool ExcluirNo(string sCodConta)
        {

            string sSql = "SELECT  count(centro_receita_id) as qtde  FROM centro_receita  " + " where  cod_conta like @CodConta";

            bool result = true;
            try
            {
                using (var command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql;
                    // The trailing % turns the LIKE into a prefix match.
                    command.Parameters.Add("@CodConta", SqlDbType.NVarChar).Value = sCodConta + "%";

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            if (reader.GetInt32(0) > 1)
                            {
                                result = false;
                            }
                        }
                    }
                }
                return result;

            }
            catch (Exception ex)
            {
                result = false;
                throw ex;
            }
        }

        /// <summary>
        /// Runs caller-supplied SQL and returns the first column of the last row read, or 0 when
        /// there are no rows. A NULL or non-int first column makes GetInt32 throw.
        /// </summary>
        public int geraCodigoPlanoConta(string sSql)
        {
            int iRetorno = 0;
            try
            {
                using (var command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            iRetorno = reader.GetInt32(0);
                        }
                    }
                }
                return iRetorno;

            }
            catch (Exception ex)
            {
                iRetorno = 0;
                throw ex;
            }
        }
    }
}
