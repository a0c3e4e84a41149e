/*
 * Reads and writes the ncm_nao_tributado table for NcmNaoTributado objects, using SQL commands
 * created on a SqlConnection the caller supplies and keeps open. Dispose leaves that connection
 * alone. Insert returns the new row's identity through an output parameter, while update and
 * delete locate rows by cod_ncm instead of that identity. The readers share one base SELECT and
 * read its columns by position, and each fills a different subset of properties. Errors are
 * rethrown.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace DAO
{
    public class NcmNaoTributadoDAO : IDao<NcmNaoTributado>, IDisposable
    {

        private SqlConnection _connection;
        public NcmNaoTributadoDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        /// <summary>
        /// The readers use these positions: 0 is the identity, 1 cod_ncm, 2 the name, 3 and 4 the
        /// creation date and time, 5 the creating user, 6 to 8 the change-audit fields, 9
        /// aliquota_ecf_id and 10 percentual_pis_cofins. Reordering or inserting a column shifts
        /// every index.
        /// </summary>
        private string sSqlPadrao = @" SELECT ncm_nao_tributado_id, cod_ncm, nome_ncm_nao_tributado,
        data_cadastro , hora_cadastro, usuario_cadastro_id, data_ultima_alteracao, hora_ultima_alteracao, usuario_alteracao_id, aliquota_ecf_id,percentual_pis_cofins
  FROM ncm_nao_tributado";

        public NcmNaoTributado InserirRegistro(NcmNaoTributado model)
        {
            try
            {
                using (var command = this._connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // The batch runs the INSERT and then SET @id = SCOPE_IDENTITY(), which
                    // captures the identity generated by this INSERT in the current scope.
                    // Identities produced by triggers fall in other scopes and do not change it.
                    command.CommandText = @"INSERT INTO ncm_nao_tributado
         (cod_ncm , nome_ncm_nao_tributado , usuario_cadastro_id, aliquota_ecf_id , percentual_pis_cofins) 
            VALUES(  @cod_ncm, @nome_ncm_nao_tributado ,  @usuario_cadastro_id, @AliquotaEcfId, @percentual_pis_cofins)
             SET @id = SCOPE_IDENTITY() ";


                    command.Parameters.Add("@AliquotaEcfId", System.Data.SqlDbType.Int).Value = (object)model.AliquotaEcfId;
                    command.Parameters.Add("percentual_pis_cofins", System.Data.SqlDbType.NVarChar).Value = (object)model.percentual_pis_cofins;


                    command.Parameters.Add("@cod_ncm", System.Data.SqlDbType.NVarChar).Value = (object)model.CodNcm;
                    command.Parameters.Add("@nome_ncm_nao_tributado", System.Data.SqlDbType.NVarChar).Value = (object)model.NomeNcmNaoTributado;
                    command.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = (object)model.IdUsuarioCadastro;



                    // AddWithValue with 0 types @id as Int, and marking it Output lets the value
                    // set by the batch be read after ExecuteNonQuery.
                    command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    // The generated id is written into the passed model, so the argument and the
                    // returned object are the same instance.
                    model.IdNcmNaoTributado = Convert.ToInt32(command.Parameters["@id"].Value);


                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return model;

        }

        public void AtualizarRegistro(NcmNaoTributado model)
        {
            try
            {
                using (var command = this._connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // cod_ncm is both set and matched through the same parameter, so it keeps its
                    // value. Every row with that code is updated, and an absent code updates
                    // nothing without an error.
                    command.CommandText = @" UPDATE ncm_nao_tributado
      SET cod_ncm = @cod_ncm,
           nome_ncm_nao_tributado=@nome_ncm_nao_tributado,
         data_ultima_alteracao=@DataUltimaAlteracao,
         hora_ultima_alteracao=@HoraUltimaAlteracao,
         percentual_pis_cofins=@percentual_pis_cofins,
         usuario_alteracao_id=@UsuarioAlteracaoId,
         aliquota_ecf_id=@AliquotaEcfId
  WHERE cod_ncm = @cod_ncm";

                    command.Parameters.Add("percentual_pis_cofins", System.Data.SqlDbType.NVarChar).Value = (object)model.percentual_pis_cofins;


                    command.Parameters.Add("@cod_ncm", System.Data.SqlDbType.NVarChar).Value = (object)model.CodNcm;
                    command.Parameters.Add("@nome_ncm_nao_tributado", System.Data.SqlDbType.NVarChar).Value = (object)model.NomeNcmNaoTributado;
                    // A boxed empty nullable is null, so a missing date or time becomes DBNull and
                    // is stored as NULL.
                    command.Parameters.Add("@DataUltimaAlteracao", System.Data.SqlDbType.DateTime).Value = (object)model.DataUltimaAlteracao ?? DBNull.Value;
                    command.Parameters.Add("@HoraUltimaAlteracao", System.Data.SqlDbType.Time).Value = (object)model.HoraUltimaAlteracao ?? DBNull.Value;
                    command.Parameters.Add("@UsuarioAlteracaoId", System.Data.SqlDbType.Int).Value = (object)model.IdUsuarioAlteracao;


                    command.Parameters.Add("@AliquotaEcfId", System.Data.SqlDbType.Int).Value = (object)model.AliquotaEcfId;
                    command.Parameters.Add("@_id", System.Data.SqlDbType.Int).Value = (object)model.AliquotaEcfId;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes by cod_ncm rather than by the identity, so every row with that code is removed.
        /// True means at least one row went.
        /// </summary>
        public bool ExcluirRegistro(NcmNaoTributado model)
        {
            bool Excluiu = false;

            try
            {
                using (var command = this._connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM ncm_nao_tributado " +
                                          " WHERE cod_ncm=@Id";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.NChar).Value = (object)model.CodNcm;
                    var Contar = command.ExecuteNonQuery();

                    if (Contar > 0)
                    {
                        Excluiu = true;
                    }
                }



            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Excluiu;

        }

        public List<NcmNaoTributado> ListaTodosRegistros(NcmNaoTributado model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Keys[0] is the code, so an empty array throws before the query runs. Only the first row
        /// is read, filling the identity, code, name, aliquota_ecf_id and percentual_pis_cofins,
        /// and a NULL in either of the last two becomes 0. No match returns null.
        /// </summary>
        public NcmNaoTributado LocalizarRegistro(params object[] Keys)
        {
            NcmNaoTributado VO = null;

            try
            {
                using (var command = this._connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE cod_ncm=@Id";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.NVarChar).Value = Keys[0];
                    using (var reader = command.ExecuteReader())
                    {

                        if (reader.HasRows)
                        {
                            VO = new NcmNaoTributado();
                            reader.Read();
                            VO.IdNcmNaoTributado = reader.GetInt32(0);
                            VO.CodNcm = reader.GetString(1);
                            VO.NomeNcmNaoTributado = reader.GetString(2);

                            VO.AliquotaEcfId = reader.IsDBNull(9) ? 0 : reader.GetInt32(9);

                            VO.percentual_pis_cofins = reader.IsDBNull(10) ? 0 : reader.GetDecimal(10);


                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return VO;
        }

        /// <summary>
        /// Loops over every match and rebuilds VO on each row, so if several rows share a code, the
        /// last one read is returned. It also fills DataCadastro, and no match leaves VO null.
        /// </summary>
        public NcmNaoTributado LocalizarRegistro1(string iCodigo)
        {
            NcmNaoTributado VO = null;

            try
            {
                using (var command = this._connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadrao + @" WHERE cod_ncm = @Id ";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.NVarChar).Value = iCodigo;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {


                            VO = new NcmNaoTributado();
                            VO.IdNcmNaoTributado = reader.GetInt32(0);
                            VO.CodNcm = reader.GetString(1);
                            VO.NomeNcmNaoTributado = reader.GetString(2);
                            VO.DataCadastro = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3);

                            VO.AliquotaEcfId = reader.IsDBNull(9) ? 0 : reader.GetInt32(9);

                            VO.percentual_pis_cofins = reader.IsDBNull(10) ? 0 : reader.GetDecimal(10);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return VO;
        }






        /// <summary>
        /// A lazily executed iterator: its reader keeps the connection busy until enumeration ends
        /// or is disposed. cWHERE is joined directly after "FROM ncm_nao_tributado", which has no
        /// trailing space, so a clause such as " WHERE cod_ncm = '1234'" needs its leading space. A
        /// null cWHERE gives the same query as "".
        /// </summary>
        public IEnumerable<NcmNaoTributado> TodosRegistros(string cWHERE)
        {
            using (var command = this._connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                if (cWHERE == "")
                {
                    command.CommandText = this.sSqlPadrao;
                }
                else
                {
                    command.CommandText = this.sSqlPadrao + cWHERE;
                }


                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Maps every column except 8, usuario_alteracao_id. Null dates and times
                        // stay null and a NULL aliquota or percentage becomes 0, but
                        // usuario_cadastro_id, the code and the name must be non-NULL because
                        // their getters throw on NULL.
                        var VO = new NcmNaoTributado()
                        {
                            IdNcmNaoTributado = reader.GetInt32(0),
                            CodNcm = reader.GetString(1),
                            NomeNcmNaoTributado = reader.GetString(2),
                            DataCadastro = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),
                            HoraCadastro = reader.IsDBNull(4) ? (TimeSpan?)null : reader.GetTimeSpan(4),
                            IdUsuarioCadastro = reader.GetInt32(5),
                            DataUltimaAlteracao = reader.IsDBNull(6) ? (DateTime?)null : reader.GetDateTime(6),
                            HoraUltimaAlteracao = reader.IsDBNull(7) ? (TimeSpan?)null : reader.GetTimeSpan(7),
                            AliquotaEcfId = reader.IsDBNull(9) ? 0 : reader.GetInt32(9),

                            percentual_pis_cofins = reader.IsDBNull(10) ? 0 : reader.GetDecimal(10),
                        };
                        yield return VO;
                    }
                }
            }
        }




    }
}
