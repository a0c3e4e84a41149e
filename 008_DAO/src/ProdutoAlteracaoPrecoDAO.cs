using System;
using MySql.Data.MySqlClient;
using System.Data.SqlClient;
using System.Collections.Generic;
using POJOS;
using System.Data;

namespace DAO
{
    public class ProdutoAlteracaoPrecoDAO
    {

        /// <summary>
        /// Supplied by the caller and never opened, closed or disposed here.
        /// </summary>
        SqlConnection _connection; 

        /// <summary>
        /// The ordinal getters depend on these positions: 0 id, 1 produto_id, 2 preco_anterior, 3
        /// preco_atual, 4 data_cadastro, 5 usuario_cadastro_id. Positions 4 and 5 are selected but
        /// not read by them.
        /// </summary>
        string sSqlPadrao = "SELECT produto_alteracao_preco_id "
                                     + ",    produto_id"
                                     + ",   preco_anterior "
                                     + ", preco_atual"
                                     + ", data_cadastro"
                                     + ",   usuario_cadastro_id "
                                     + "     FROM produto_alteracao_preco (NOLOCK)";

        public ProdutoAlteracaoPrecoDAO(SqlConnection connection)
        {
            this._connection = connection;
        }



        public ProdutoAlteracaoPreco InserirRegistro(ProdutoAlteracaoPreco model, SqlTransaction Tran)
        {

            try
            {

                using (SqlCommand comando = this._connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandText = "INSERT INTO produto_alteracao_preco(empresa_id,"
                                            + "   produto_id"
                                            + ",   preco_anterior "
                                            + ", preco_atual "
                                            + ",   usuario_cadastro_id "
                                            + ", origem "
                                            + " )"
                                            + " VALUES(@empresa_id, @produto_id"
                                            + ",   @preco_anterior "
                                            + ", @preco_atual "
                                            + ", @usuario_cadastro_id "
                                            + ", @origem  ) SET @id = SCOPE_IDENTITY()";

                    // Parameters bind by name, so the order they are added in need not follow the
                    // column list.
                    comando.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.empresa_id;
                    comando.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    comando.Parameters.Add("@preco_anterior", System.Data.SqlDbType.Decimal).Value = model.preco_anterior;
                    comando.Parameters.Add("@preco_atual", System.Data.SqlDbType.Decimal).Value = model.preco_atual;
                    // A NVarChar parameter with no size takes its length from the value. origem
                    // must be a non-null reference: a plain null, unlike DBNull.Value, leaves the
                    // parameter unsupplied and the command fails.
                    comando.Parameters.Add("@origem", System.Data.SqlDbType.NVarChar).Value = model.origem;
                    comando.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;

                    comando.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // With a transaction the insert commits or rolls back with the caller's work.
                    // With null it runs alone.
                    if (Tran != null)
                    {
                        comando.Transaction = Tran;
                    }

                    comando.ExecuteNonQuery();

                    model.produto_alteracao_preco_id = Convert.ToInt32(comando.Parameters["@id"].Value);
                   
                }



            }
            catch (Exception Ex)
            {
                MsgErroException.GeraMsgException("Metodo : " + "ProdutoAlteracaoPrecoDAO.InserirRegistro" + "\n" + " Erro :" + Ex.Message);
                throw Ex;
            }

            return model;
        }

        /// <summary>
        /// Deletes one change record by produto_alteracao_preco_id. Returns true when a row was
        /// removed and false when the id matched nothing.
        /// </summary>
        public bool ExcluirRegistro(ProdutoAlteracaoPreco model)
        {

            bool bRetorno = false;

            try
            {
                using (SqlCommand comando = this._connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandText = "DELETE FROM produto_alteracao_preco " +
                                             " WHERE produto_alteracao_preco_id=@Id";
                    comando.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.produto_alteracao_preco_id;
                    if (comando.ExecuteNonQuery() > 0) {
                        bRetorno = true;
                    }
                }

            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            return bRetorno;
        }

        /// <summary>
        /// Looks up the id in Keys[0] and returns null when it is absent. Only the first four
        /// columns are copied, so data_cadastro, usuario_cadastro_id and the report fields keep
        /// their defaults.
        /// </summary>
        public ProdutoAlteracaoPreco LocalizarRegistro(params object[] Keys)
        {
            ProdutoAlteracaoPreco model = null;

            try
            {
                using (SqlCommand comando = this._connection.CreateCommand())
                {
                    comando.CommandType = System.Data.CommandType.Text;
                    comando.CommandText = sSqlPadrao + " WHERE produto_alteracao_preco_id=@Id";
                    comando.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];


                    using (SqlDataReader dr = comando.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new ProdutoAlteracaoPreco();
                            dr.Read();

                            model.produto_alteracao_preco_id = dr.GetInt32(0);
                            model.produto_id = dr.GetInt32(1);
                            model.preco_anterior = dr.GetDecimal(2);
                            model.preco_atual = dr.GetDecimal(3);
 
                        }
                    }
                }


            }
            catch (Exception Ex)
            {
                throw Ex;
            }

            return model;
        }


       /// <summary>
       /// Executes Sql exactly as given and reads columns by name. The query must return
       /// produto_id, ean_principal, nome_produto, preco_anterior, preco_atual, data_cadastro,
       /// origem, nome_usuario and empresa_id, or the reader's indexer throws for the missing name.
       /// NULL numbers become 0, NULL text becomes an empty string, and a NULL data_cadastro
       /// becomes null.
       /// </summary>
       public IEnumerable<ProdutoAlteracaoPreco> RelatorioAlteracaoPreco(string Sql)
        {
            using (SqlCommand comm = this._connection.CreateCommand())
            {
                comm.CommandType = System.Data.CommandType.Text;

                comm.CommandText = Sql;


                using (SqlDataReader dr = comm.ExecuteReader())
                {

                    while (dr.Read())

                    {
                        var model = new ProdutoAlteracaoPreco()
                        {
                            produto_id = (dr["produto_id"] == DBNull.Value) ? 0 : Convert.ToInt32(dr["produto_id"]),
                            ean_principal = (dr["ean_principal"] == DBNull.Value) ? "" : dr["ean_principal"].ToString(),
                            nome_produto = (dr["nome_produto"] == DBNull.Value) ? "" : dr["nome_produto"].ToString(),
                            preco_anterior = (dr["preco_anterior"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["preco_anterior"]),
                            preco_atual = (dr["preco_atual"] == DBNull.Value) ? 0 : Convert.ToDecimal(dr["preco_atual"]),
                            data_cadastro = (dr["data_cadastro"] != DBNull.Value) ? Convert.ToDateTime(dr["data_cadastro"]) : (DateTime?)null,
                            origem = (dr["origem"] == DBNull.Value) ? "" : dr["origem"].ToString(),
                            nome_usuario = (dr["nome_usuario"] == DBNull.Value) ? "" : dr["nome_usuario"].ToString(),
                            empresa_id = (dr["empresa_id"] == DBNull.Value) ? 0 : Convert.ToInt32(dr["empresa_id"])
                        };

                        yield return model;

                    }


                }
            }


        }
 

        /// <summary>
        /// Appends cWHERE directly after the FROM clause, so it needs a leading space. An empty
        /// string or null returns every row. The typed getters need non-NULL values in the first
        /// four columns.
        /// </summary>
        public IEnumerable<ProdutoAlteracaoPreco> TodosRegistros(string cWHERE)
        {
           
            using (SqlCommand comm = this._connection.CreateCommand())
            {
                comm.CommandType = System.Data.CommandType.Text;

                if (cWHERE == "")
                {
                    comm.CommandText = sSqlPadrao;

                }
                else
                {
                    comm.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader dr = comm.ExecuteReader())
                {

                    while (dr.Read())

                    {
                        var model = new ProdutoAlteracaoPreco()
                        {
                            produto_alteracao_preco_id = dr.GetInt32(0),
                            produto_id = dr.GetInt32(1),
                            preco_anterior = dr.GetDecimal(2),
                            preco_atual = dr.GetDecimal(3)

                        };

                        yield return model;

                    }


                }
            }

        }
    }
}
