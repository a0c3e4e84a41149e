/*
 * Persists Departamento rows in the departamento table through a SqlConnection owned by the
 * caller. The insert builds its statement from two settings in DB.ConexaoSql, SetarConexao and
 * DesativarAutoIncrementoPM. Together they decide whether the database or the caller supplies
 * departamento_id, and whether IDENTITY_INSERT is switched on around the statement. The update
 * likewise picks between the model's change date and the local clock. Reads share sSqlPadrao but
 * map only id and name, and the overloads at the end run insert and update with a null
 * transaction.
 */
using POJOS;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;

namespace DAO
{
    public class DepartamentoDAO : IDao<Departamento>, IDisposable
    {
        SqlConnection _connection;
        /// <summary>
        /// There is no trailing space after departamento, so appended filters must start with a
        /// space. Only columns 0 and 1 are ever read back into models.
        /// </summary>
        private String sSqlPadrao = "SELECT departamento_id, nome_departamento, data_cadastro, "
                                 + " usuario_cadastro_id, data_ultima_alteracao, usuario_alteracao_id"
                                 + "     FROM departamento";

        public DepartamentoDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        #region Metodos Padroes

        public Departamento InserirRegistro(Departamento model, SqlTransaction tran)
        {

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    var sIdentityInsertOn = "SET IDENTITY_INSERT[dbo].[departamento] ON ";
                    var sIdentityInsertOff = "SET IDENTITY_INSERT[dbo].[departamento] OFF ";
                    var cCampoId = "";
                    var cCampoIdParm = "";
                    // The id column and its @id placeholder are added whenever the caller's id is
                    // to be stored explicitly.
                    if (DB.ConexaoSql.DesativarAutoIncrementoPM || DB.ConexaoSql.SetarConexao == "2")
                    {
                        cCampoId = " departamento_id , ";
                        cCampoIdParm = "@id , ";
                    }
                    // cSql keeps the bare INSERT so the branches below can wrap or extend it. The
                    // CommandText assigned here is always replaced before execution.
                    var cSql = cmd.CommandText = "INSERT INTO departamento(" + cCampoId + " nome_departamento , usuario_cadastro_id ) "
                                   + " VALUES( " + cCampoIdParm + " @nome_departamento, @usuario_cadastro_id)";



                    cmd.CommandType = CommandType.Text;
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        // IDENTITY_INSERT lets an explicit value go into the identity column. The
                        // OFF in the same batch returns the table to generated ids for later
                        // inserts.
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                            cmd.CommandText = (sIdentityInsertOn + cSql + sIdentityInsertOff);
                        else
                            cmd.CommandText = (cSql + " SET @id = SCOPE_IDENTITY()");
                    }
                    else
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                            cmd.CommandText = (sIdentityInsertOn + cSql + sIdentityInsertOff);
                        else
                            cmd.CommandText = (cSql);
                    }

                    cmd.Parameters.Add("@nome_departamento", SqlDbType.NVarChar).Value = model.nome_departamento;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // The @id direction must match the statement chosen above. It is an output
                    // only for the SCOPE_IDENTITY form; otherwise it is an input carrying
                    // model.departamento_id.
                    if (DB.ConexaoSql.SetarConexao == "1" && !DB.ConexaoSql.DesativarAutoIncrementoPM)
                        cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    else
                        cmd.Parameters.Add("@id", SqlDbType.Int).Value = model.departamento_id;
                    if (tran != null) { cmd.Transaction = tran; }

                    cmd.ExecuteNonQuery();
                    // After execution @id holds either the generated identity or the input value,
                    // so the model carries the stored id in every branch that inserts one.
                    model.departamento_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;

        }

        /// <summary>
        /// Renames the department and records who changed it. The change date is the model's value
        /// with SetarConexao "1" and DateTime.Now otherwise.
        /// </summary>
        public void AtualizarRegistro(Departamento model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    cmd.CommandText = " UPDATE departamento"
                                    + "      SET nome_departamento = @nome_departamento,"
                                    + "           data_ultima_alteracao=@data_ultima_alteracao,"
                                    + "          usuario_alteracao_id=@usuario_alteracao_id"
                                    + "   WHERE departamento_id = @departamento_id";

                    cmd.Parameters.Add("@nome_departamento", SqlDbType.NVarChar).Value = model.nome_departamento;
                    if (DB.ConexaoSql.SetarConexao == "1")
                        cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    else
                    {
                        var data = DateTime.Now;
                        cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = data;
                    }
                    cmd.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    cmd.Parameters.Add("@departamento_id", SqlDbType.Int).Value = model.departamento_id;
                    if (tran != null) { cmd.Transaction = tran; }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Empty: the connection passed to the constructor stays open after disposal.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Returns true when a row was deleted and false when no row had that id. It never sets a
        /// transaction on its command.
        /// </summary>
        public bool ExcluirRegistro(Departamento model)
        {
            var bStatus = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM departamento " +
                        " WHERE departamento_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.departamento_id;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        bStatus = true;
                    };

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bStatus;
        }

        /// <summary>
        /// Reads Keys[0] as the id and returns null when it is not found. Only id and name are
        /// filled, although the query returns six columns.
        /// </summary>
        public Departamento LocalizarRegistro(params Object[] Keys)
        {
            Departamento model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE departamento_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new Departamento();
                            dr.Read();
                            model.departamento_id = dr.GetInt32(0);
                            model.nome_departamento = dr.GetString(1);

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
        /// Runs arbitrary SQL text and returns all rows. Fill opens a closed connection and
        /// restores its previous state afterwards.
        /// </summary>
        public System.Data.DataTable getDataTable(string sqlConsulta)
        {
            using (System.Data.SqlClient.SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    da.Fill(dt);
                    return dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// A deferred iterator: the query runs on first enumeration and holds an open reader on the
        /// connection until it is done. cWHERE needs a leading space, since sSqlPadrao ends without
        /// one.
        /// </summary>
        public IEnumerable<Departamento> TodosRegistros(string cWHERE)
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
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Departamento
                        {
                            departamento_id = reader.GetInt32(0),
                            nome_departamento = reader.GetString(1)
                        };
                    }
                }

            }
        }


        #endregion
    
        /// <summary>
        /// The overloads without a transaction delegate with null.
        /// </summary>
        public Departamento InserirRegistro(Departamento model)
        {
            return InserirRegistro(model, null);
        }

        public void AtualizarRegistro(Departamento model)
        {
            AtualizarRegistro(model, null);
        }
}

}
