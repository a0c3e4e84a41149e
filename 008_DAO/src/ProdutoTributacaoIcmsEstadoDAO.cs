/*
 * Reads and writes produto_tributacao_icms_estado rows, each pairing a produto_tributacao_id and a
 * uf with an aliq_icms_entrada rate, over a SqlConnection the caller supplies already open. None
 * of the commands set a transaction. Insert reads the new identity back into the model. Update and
 * lookup filter by produto_tributacao_id, and update also by uf, while delete goes by the row's
 * own id. Both read methods map columns by position from the shared base SELECT.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class ProdutoTributacaoIcmsEstadoDAO
    {
        private SqlConnection _connection;
        string sSqlPadrao = @" SELECT
     produto_tributacao_icms_estado_id,
     produto_tributacao_id,
     uf,
     aliq_icms_entrada
  FROM produto_tributacao_icms_estado (NOLOCK)";

        public ProdutoTributacaoIcmsEstadoDAO(SqlConnection connection)
        {
            _connection = connection;

        }
        public ProdutoTributacaoIcmsEstado InserirRegistro(ProdutoTributacaoIcmsEstado model)
        {

            try
            {
                using (var cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;

                    // SCOPE_IDENTITY returns only the identity produced in this statement's own
                    // scope, so an identity created by a trigger on another table does not end up
                    // in @id.
                    cmd.CommandText = @"INSERT INTO produto_tributacao_icms_estado
    (produto_tributacao_id,
     uf,
     aliq_icms_entrada
 )
 VALUES
    (@produto_tributacao_id,
     @uf,
     @aliq_icms_entrada
 )
  SET @id = SCOPE_IDENTITY()";
                    cmd.Parameters.Add("@produto_tributacao_id", System.Data.SqlDbType.Int).Value = model.produto_tributacao_id;
                    cmd.Parameters.Add("@uf", System.Data.SqlDbType.NVarChar).Value = model.uf;
                    cmd.Parameters.Add("@aliq_icms_entrada", System.Data.SqlDbType.Decimal).Value = model.aliq_icms_entrada;
                    cmd.Parameters.Add("@id", System.Data.SqlDbType.Int).Direction = System.Data.ParameterDirection.Output;
                    cmd.ExecuteNonQuery();
                    // The model passed in gets the new key and is returned as the same instance.
                    model.produto_tributacao_icms_estado_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }

            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ProdutoTributacaoIcmsEstadoDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;

        }

        public void AtualizarRegistro(ProdutoTributacaoIcmsEstado model)
        {

            try
            {
                using (var cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;

                    // Rows match on produto_tributacao_id plus uf rather than the primary key, so
                    // model.produto_tributacao_icms_estado_id is ignored and every row with that
                    // pair gets the rate; if none match, nothing changes and no error is raised.
                    cmd.CommandText = @" UPDATE produto_tributacao_icms_estado
      SET 
          aliq_icms_entrada = @aliq_icms_entrada
    WHERE produto_tributacao_id = @produto_tributacao_id AND uf = @uf";
                    cmd.Parameters.Add("@produto_tributacao_id", System.Data.SqlDbType.Int).Value = model.produto_tributacao_id;
                    cmd.Parameters.Add("@uf", System.Data.SqlDbType.NVarChar).Value = model.uf;
                    cmd.Parameters.Add("@aliq_icms_entrada", System.Data.SqlDbType.Decimal).Value = model.aliq_icms_entrada;

                    cmd.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ProdutoTributacaoIcmsEstadoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }

        }

        public bool ExcluirRegistro(ProdutoTributacaoIcmsEstado model)
        {
            bool flag = false;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;

                    // Deletion goes by the row's own id, so the model needs
                    // produto_tributacao_icms_estado_id filled, for example by InserirRegistro or
                    // a read; returns true if at least one row was removed.
                    cmd.CommandText = @"DELETE FROM produto_tributacao_icms_estado
    WHERE produto_tributacao_icms_estado_id=@Id";

                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.produto_tributacao_icms_estado_id;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        flag = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return flag;
        }

        public ProdutoTributacaoIcmsEstado LocalizarRegistro(params object[] Keys)
        {
            ProdutoTributacaoIcmsEstado model = null;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;

                    // Filters by produto_tributacao_id, not the row id, so when several uf rows
                    // exist only the first row the server returns is mapped; with no rows the
                    // result stays null.
                    cmd.CommandText = sSqlPadrao + " WHERE produto_tributacao_id=@Id";

                    // Only Keys[0] is used; calling with no keys throws IndexOutOfRangeException
                    // before the query runs.
                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {

                            model = new ProdutoTributacaoIcmsEstado();
                            reader.Read();
                            model.produto_tributacao_icms_estado_id = reader.GetInt32(0);
                            model.produto_tributacao_id = reader.GetInt32(1);
                            // GetString and GetDecimal throw on a database NULL, so uf and
                            // aliq_icms_entrada must be filled in every row read.
                            model.uf = reader.GetString(2);
                            model.aliq_icms_entrada = reader.GetDecimal(3);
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
        /// An iterator: no SQL runs until enumeration starts, and the reader holds the shared
        /// connection until enumeration ends, so other commands on it meanwhile need multiple
        /// active result sets.
        /// </summary>
        public IEnumerable<ProdutoTributacaoIcmsEstado> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;

                // cWHERE is appended right after the table hint, so it must begin with a space and
                // WHERE, e.g. " WHERE produto_tributacao_id = 7"; a null cWHERE also yields the
                // bare base query, since concatenating null adds nothing.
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
                        yield return new ProdutoTributacaoIcmsEstado
                        {
                            produto_tributacao_icms_estado_id = reader.GetInt32(0),
                            produto_tributacao_id = reader.GetInt32(1),
                            uf = reader.GetString(2),
                            aliq_icms_entrada = reader.GetDecimal(3)
                        };
                    }
                }
            }
        }
    }

}
