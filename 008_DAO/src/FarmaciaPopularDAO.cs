/*
 * Stores and reads farmacia_popular header rows over a SQL Server connection that the caller
 * supplies. Insert and update take an optional SqlTransaction so that they can join a transaction
 * the caller has already begun. Insert writes the new identity back into the model through
 * SCOPE_IDENTITY. Reads share the sSqlPadrao SELECT and map columns by ordinal into
 * POJOS.FarmaciaPopular. Several nullable columns are turned into null or 0 on the way. The class
 * never opens or closes the connection.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class FarmaciaPopularDAO
    {
        /// <summary>
        /// Every command comes from this one connection, which must be open for each call and
        /// outlives the DAO.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Sixteen columns in a fixed order. The readers below use ordinals 0 to 11 and ignore the
        /// four audit columns at 12 to 15. The trailing space lets a WHERE clause be appended
        /// directly.
        /// </summary>
        private String sSqlPadrao = "SELECT farmacia_popular_id " +
                                    ",         empresa_id  " +
                                    ",        data_prescricao " +
                                    ",        nf_saida_id " +
                                    ",        cpf " +
                                    ",        crm " +
                                    ",        uf_crm " +
                                    ",        pre_autorizacao " +
                                    ",        autorizacao " +
                                    ",        total " +
                                    ",        total_autorizado " +
                                    ",        vendedor_id " +
                                    ",        data_cadastro  " +
                                    ",        data_ultima_alteracao  " +
                                    ",        usuario_cadastro_id  " +
                                    ",        usuario_alteracao_id  " +
                                    "    FROM farmacia_popular (NOLOCK) ";




        public FarmaciaPopularDAO(SqlConnection connection)
        {

            this._connection = connection;
        }


        /// <summary>
        /// Inserts only the columns known at creation time. nf_saida_id, pre_autorizacao,
        /// autorizacao and both totals are left out of the column list and start with whatever the
        /// table gives them.
        /// </summary>
        public POJOS.FarmaciaPopular InserirRegistro(POJOS.FarmaciaPopular model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO farmacia_popular" +
                                           "(empresa_id, data_prescricao , cpf , crm , uf_crm,  vendedor_id,  usuario_cadastro_id " +
                                           " ) " +
                                           " VALUES" +
                                           "(@empresa_id, @data_prescricao , @cpf , @crm , @uf_crm, @vendedor_id , @usuario_cadastro_id" +
                                           "); SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    // Casting to object lets a null DateTime? fall through to DBNull.Value. The
                    // string parameters get no such mapping, so cpf, crm and uf_crm must be
                    // non-null: SqlClient treats a parameter whose Value is null as not supplied,
                    // and the command fails.
                    command.Parameters.Add("@data_prescricao", SqlDbType.DateTime).Value = (object)model.data_prescricao ?? DBNull.Value;
                    command.Parameters.Add("@cpf", SqlDbType.NVarChar).Value = model.cpf;
                    command.Parameters.Add("@crm", SqlDbType.NVarChar).Value = model.crm;
                    command.Parameters.Add("@uf_crm", SqlDbType.NVarChar).Value = model.uf_crm;
                    command.Parameters.Add("@vendedor_id", SqlDbType.Int).Value = model.vendedor_id;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // This output parameter is filled by SET @id = SCOPE_IDENTITY() in the same
                    // batch, which gives the identity created by this INSERT in this scope.
                    // AddWithValue with 0 types it as int.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;


                    // When a transaction is pending on the connection, SqlClient requires every
                    // command to carry it, so callers inside a transaction must pass it in.
                    // Passing null runs the insert on its own.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                    // The output value is read only after execution. For example, if the new
                    // identity is 57, model.farmacia_popular_id becomes 57 and the same instance
                    // is returned.
                    model.farmacia_popular_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : FarmaciaPopularDAO.InsereRegistro" + "\n Erro :" + ex.Message);
                throw ex;
            }

            return model;
        }
        /// <summary>
        /// Updates the prescription data, seller and changing user of one header, matched by id.
        /// empresa_id, the authorisation fields and the totals are left as they are. The row count
        /// is discarded, so an unknown id completes without any error.
        /// </summary>
        public void AtualizarRegistro(POJOS.FarmaciaPopular model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE farmacia_popular " +
                                          "  SET data_prescricao = @data_prescricao," +
                                          "    cpf=@cpf, " +
                                          "  crm=@crm, " +
                                          "  uf_crm=@uf_crm, " +
                                          "  vendedor_id=@vendedor_id," +
                                          "  usuario_alteracao_id=@usuario_alteracao_id " +
                                          "  WHERE farmacia_popular_id = @farmacia_popular_id";

                    command.Parameters.Add("@vendedor_id", SqlDbType.Int).Value = model.vendedor_id;
                    command.Parameters.Add("@data_prescricao", SqlDbType.DateTime).Value = (object)model.data_prescricao ?? DBNull.Value;
                    command.Parameters.Add("@cpf", SqlDbType.NVarChar).Value = model.cpf;
                    command.Parameters.Add("@crm", SqlDbType.NVarChar).Value = model.crm;
                    command.Parameters.Add("@uf_crm", SqlDbType.NVarChar).Value = model.uf_crm;
                    command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@farmacia_popular_id", SqlDbType.Int).Value = model.farmacia_popular_id;

                    if (Tran != null) { command.Transaction = Tran; }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : FarmaciaPopularDAO.AtualizarRegistro" + "\n Erro :" + ex.Message);
                throw ex;
            }
          
        }

        /// <summary>
        /// Takes no transaction, so it can run only while none is pending on the connection.
        /// Returns true when at least one row was deleted and false when the id matched nothing.
        /// </summary>
        public bool ExcluirRegistro(POJOS.FarmaciaPopular model)
        {
            bool blRetorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM farmacia_popular WHERE farmacia_popular_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.farmacia_popular_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        blRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return blRetorno;
        }

        /// <summary>
        /// Keys[0] is the header id, and any further keys are ignored. Returns null when nothing
        /// matches; otherwise it maps the first row. A NULL date becomes null, and a NULL
        /// nf_saida_id, total_autorizado or vendedor_id becomes 0. cpf, crm, uf_crm,
        /// pre_autorizacao, autorizacao and total are read without a NULL check and throw if NULL.
        /// </summary>
        public FarmaciaPopular LocalizarRegistro(params object[] Keys)
        {
            FarmaciaPopular vDados = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE farmacia_popular_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            vDados = new FarmaciaPopular();

                            reader.Read();

                            vDados.farmacia_popular_id =  reader.GetInt32(0);
                            vDados.empresa_id = reader.GetInt32(1);
                            vDados.data_prescricao = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2);
                            vDados.nf_saida_id = reader.IsDBNull(3) ? 0 : reader.GetInt32(3);
                            vDados.cpf = reader.GetString(4);
                            vDados.crm = reader.GetString(5);
                            vDados.uf_crm = reader.GetString(6);
                            vDados.pre_autorizacao = reader.GetString(7);
                            vDados.autorizacao = reader.GetString(8);
                            vDados.total = reader.GetDecimal(9);
                            vDados.total_autorizado = reader.IsDBNull(10) ? 0 : reader.GetDecimal(10);
                            vDados.vendedor_id = reader.IsDBNull(11) ? 0 : reader.GetInt32(11);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return vDados;
        }

        /// <summary>
        /// This is a deferred iterator: the query runs on the first MoveNext, and the reader stays
        /// open between yields. Each row follows the same ordinal and NULL rules as
        /// LocalizarRegistro. It takes no transaction, so it must not be enumerated while one is
        /// pending on the connection.
        /// </summary>
        public IEnumerable<FarmaciaPopular> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // cWHERE is appended as written, for example " WHERE empresa_id = 2". Both an
                // empty and a null value end up as the bare base SELECT, which returns every row.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }


                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {


                        yield return new FarmaciaPopular()
                        {
                            farmacia_popular_id = reader.GetInt32(0),
                            empresa_id = reader.GetInt32(1),
                            data_prescricao = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2),
                            nf_saida_id = reader.IsDBNull(3) ? 0 : reader.GetInt32(3),
                            cpf = reader.GetString(4),
                            crm = reader.GetString(5),
                            uf_crm = reader.GetString(6),
                            pre_autorizacao = reader.GetString(7),
                            autorizacao = reader.GetString(8),
                            total = reader.GetDecimal(9),
                            total_autorizado = reader.IsDBNull(10) ? 0 : reader.GetDecimal(10),
                            vendedor_id = reader.IsDBNull(11) ? 0 : reader.GetInt32(11)

                        };
                    }
                }
            }
        }

    }
}
