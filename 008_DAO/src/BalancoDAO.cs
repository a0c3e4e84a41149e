using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class BalancoDAO : IDao<Balanco>
    {
        /// <summary>
        /// Supplied by the caller and never opened or closed here, except inside
        /// SqlDataAdapter.Fill in getDataTable.
        /// </summary>
        SqlConnection _connection;

        String sSqlPadrao = "SELECT balanco_id " +
                            "        ,data_balanco " +
                            "        ,nome_balanco  " +
                            "        ,data_cadastro " +
                            "        ,data_ultima_alteracao " +
                            "        ,usuario_cadastro_id " +
                            "        ,usuario_alteracao_id " +
                            "        ,local_estoque_id " +
                            "    FROM Balanco (NOLOCK) ";

        public BalancoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts the row and writes the generated key back into the same model instance, which is
        /// also the return value.
        /// </summary>
        public Balanco InserirRegistro(Balanco model)
        {

            try
            {
                using (var cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;
                    // SCOPE_IDENTITY() runs in the same batch as the INSERT and returns the
                    // identity created in this scope, so identity values produced by triggers are
                    // not picked up.
                    cmd.CommandText = "INSERT INTO Balanco(data_balanco,nome_balanco,usuario_cadastro_id, empresa_id, local_estoque_id ) " +
                     " VALUES(@data_balanco,@nome_balanco,@usuario_cadastro_id, @empresa_id,  @local_estoque_id); SET @id = SCOPE_IDENTITY()";


                    // The parameters are added in a different order from the SQL text. SqlClient
                    // binds named parameters by name, so the order does not matter.
                    cmd.Parameters.Add("@local_estoque_id", System.Data.SqlDbType.Int).Value = model.local_estoque_id;
                    cmd.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.empresa_id;
                    cmd.Parameters.Add("@data_balanco", System.Data.SqlDbType.DateTime).Value = model.data_balanco;
                    cmd.Parameters.Add("@nome_balanco", System.Data.SqlDbType.NVarChar).Value = model.nome_balanco;
                    cmd.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;

                    // AddWithValue with 0 makes the output parameter an Int32, which fits the
                    // identity that comes back.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;

                    cmd.ExecuteNonQuery();

                    // Example: if the new row gets identity 42, model.balanco_id becomes 42.
                    model.balanco_id = Convert.ToInt32(cmd.Parameters["@id"].Value);

                }

            }
            catch (Exception e)

            {
                // Logs the method name and the error text, then rethrows the exception to the
                // caller.
                MsgErroException.GeraMsgException("Metodo : BalancoDAO.InsereRegistro\n Erro :" + e.Message);
                throw e;
            }


            return model;
        }


        /// <summary>
        /// Only the date, name, last-change date and last-change user are written.
        /// local_estoque_id, empresa_id and the creation fields keep their stored values.
        /// </summary>
        public void AtualizarRegistro(Balanco model)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;

                    cmd.CommandText = " UPDATE balanco " +
                                      "    SET data_balanco = @data_balanco, " +
                                       "         nome_balanco = @nome_balanco, " +
                                      "          data_ultima_alteracao=@DataUltimaAlteracao,  " +
                                      "        usuario_alteracao_id=@UsuarioAlteracaoId  " +
                                             " WHERE Balanco_id = @Balanco_id";

                    cmd.Parameters.Add("@data_balanco", System.Data.SqlDbType.DateTime).Value = model.data_balanco;
                    cmd.Parameters.Add("@nome_balanco", System.Data.SqlDbType.NVarChar).Value = model.nome_balanco;
                    cmd.Parameters.Add("@DataUltimaAlteracao", System.Data.SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    cmd.Parameters.Add("@UsuarioAlteracaoId", System.Data.SqlDbType.Int).Value = model.usuario_alteracao_id;
                    cmd.Parameters.Add("@Balanco_id", System.Data.SqlDbType.Int).Value = model.balanco_id;
                    // The affected row count is ignored, so an id that matches no row returns
                    // without any signal.
                    cmd.ExecuteNonQuery();


                }


            }
            catch (Exception e)

            {
                MsgErroException.GeraMsgException("Metodo : BalancoDAO.AtualizarRegistro\n Erro :" + e.Message);
                throw e;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns true only when at least one row was deleted. An id that does not exist gives
        /// false and does not throw.
        /// </summary>
        public bool ExcluirRegistro(Balanco model)
        {

            bool excluir = false;

            try
            {
                using (var cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "DELETE FROM balanco WHERE balanco_id=@Id";
                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.balanco_id;


                    if (cmd.ExecuteNonQuery() > 0)
                        excluir = true;

                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return excluir;
        }

        public List<Balanco> ListaTodosRegistros(Balanco model)
        {
            return new List<Balanco>(TodosRegistros(""));
        }

        /// <summary>
        /// Only Keys[0] is used, as balanco_id. An empty array throws IndexOutOfRangeException,
        /// which is rethrown. Returns null when no row matches.
        /// </summary>
        public Balanco LocalizarRegistro(params object[] Keys)
        {

            Balanco registro = null;

            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE balanco_id=@Id";
                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];


                    using (SqlDataReader leitor = cmd.ExecuteReader())
                    {

                        if (leitor.HasRows)
                        {
                            registro = new POJOS.Balanco();
                            // Only the first row is read. balanco_id is unique, so at most one row
                            // is expected.
                            leitor.Read();
                            registro.balanco_id = leitor.GetInt32(0);
                            registro.data_balanco = leitor.IsDBNull(1) ? (DateTime?)null : leitor.GetDateTime(1);
                            // GetString throws if nome_balanco is NULL. A NULL local_estoque_id
                            // becomes 0.
                            registro.nome_balanco = leitor.GetString(2);
                            registro.local_estoque_id = leitor.IsDBNull(7) ? 0 : leitor.GetInt32(7);

                        }

                    }

                }



            }
            catch (Exception e)
            {
                throw e;
            }


            return registro;
        }


        /// <summary>
        /// "First" means the row with the lowest nf_entrada_id for the company, not the earliest
        /// data_entrada. Returns null when the company has no entries or that row's date is NULL.
        /// </summary>
        public DateTime? RetornaDataPrimeiraEntradaNotas(int EmpresaId)
        {

            DateTime? data = null;
            try

            {

                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    // The filter column here is empresaid, while nf_saida and balanco use
                    // empresa_id.
                    cmd.CommandText = "  " +
                                      "  select top 1 data_entrada from nf_entrada (nolock) " +
                                      "  WHERE empresaid=@Id order by nf_entrada_id  " +
                                      ""; cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = EmpresaId;


                    using (SqlDataReader leitor = cmd.ExecuteReader())
                    {

                        if (leitor.HasRows)
                        {
                            leitor.Read();
                            data = leitor.IsDBNull(0) ? (DateTime?)null : leitor.GetDateTime(0);
                        }

                    }

                }



            }
            catch (Exception e)
            {
                throw e;
            }


            return data;

        }


        /// <summary>
        /// Same as the entry version, for nf_saida: takes data_saida from the lowest nf_saida_id of
        /// the company, or null.
        /// </summary>
        public DateTime? RetornaDataPrimeiraSaidaNotas(int EmpresaId)
        {

            DateTime? data = null;
            try

            {

                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "  " +
                                      "  select top 1 data_saida from nf_saida (nolock) " +
                                      "  WHERE empresa_id=@Id order by nf_saida_id  " +
                                      ""; cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = EmpresaId;


                    using (SqlDataReader leitor = cmd.ExecuteReader())
                    {

                        if (leitor.HasRows)
                        {
                            leitor.Read();
                            data = leitor.IsDBNull(0) ? (DateTime?)null : leitor.GetDateTime(0);
                        }

                    }

                }



            }
            catch (Exception e)
            {
                throw e;
            }


            return data;

        }



        /// <summary>
        /// Takes the date of the balance with the highest balanco_id for the company, so the most
        /// recently inserted balance wins even if an older one has a later data_balanco.
        /// </summary>
        public DateTime? RetornaDataUltimoBalanco(int EmpresaId)
        {

            DateTime? data = null;
            try

            {

                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "  " +
                                      "  select top 1 data_balanco from balanco (nolock) " +
                                      "  WHERE empresa_id=@Id order by balanco_id desc " +
                                      ""; cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = EmpresaId;


                    using (SqlDataReader leitor = cmd.ExecuteReader())
                    {

                        if (leitor.HasRows)
                        {
                            leitor.Read();
                            data = leitor.IsDBNull(0) ? (DateTime?)null : leitor.GetDateTime(0);
                        }

                    }

                }



            }
            catch (Exception e)
            {
                throw e;
            }


            return data;

        }
          
            /// <summary>
            /// Returns the highest balanco_id for the company, or 0 when it has none.
            /// </summary>
            public int RetornaIdUltimoBalanco(int EmpresaId)
            {

            int ultimoBalanco = 0;
            try

            {

                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "  " +
                                      "  select top 1 balanco_id from balanco WHERE empresa_id=@Id  order by balanco_id desc " +
                                      ""; cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = EmpresaId;


                    using (SqlDataReader leitor = cmd.ExecuteReader())
                    {

                        if (leitor.HasRows)
                        {
                            leitor.Read();
                            ultimoBalanco = leitor.IsDBNull(0) ? 0 : leitor.GetInt32(0); 
                        }

                    }

                }



            }
            catch (Exception e)
            {
                throw e;
            }


            return ultimoBalanco;

        }


        /// <summary>
        /// Runs the given SQL text unchanged and returns every result row in a new DataTable.
        /// </summary>
        public System.Data.DataTable getDataTable(string sqlConsulta)
        {
            System.Data.DataTable dt;

            using (var cmd = _connection.CreateCommand())
            {
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandText = sqlConsulta;



                try
                {
                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    dt = new System.Data.DataTable();

                    // If the connection is closed, Fill opens it and closes it again afterwards.
                    // If it is already open, Fill leaves it open.
                    adapter.Fill(dt);                //Realiza o preenchimento do DataTable

                    return dt;
                }

                catch (Exception e)
                {
                    throw e;
                }



            }

        }


        /// <summary>
        /// Deferred iterator: the query runs on the first MoveNext, and the reader keeps the
        /// connection busy until enumeration finishes or is disposed.
        /// </summary>
        public IEnumerable<POJOS.BalancoEstoque> ProdutosBalanco(string cWHERE)
        {

            // cWHERE sits between the join and GROUP BY and is concatenated as-is, so it must be
            // empty or start with a space and WHERE. Rows are summed per product, and costs are
            // averaged over that product's rows.
            string cSql = "SELECT " +
                          " p.produto_id, SUM(b.quantidade) as Quantidade, AVG(b.preco_custo) as preco_custo" +
                          " from balanco_produto b " +
                          " inner join produto p (nolock) on p.produto_id = b.produto_id " +
                          cWHERE +
                          " GROUP BY p.produto_id ";


            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = cSql;


                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        // A NULL sum or average becomes 0. For example, a product with quantities
                        // 2 and 3 and costs 10 and 20 yields quantidade 5 and preco_custo 15.
                        yield return new POJOS.BalancoEstoque
                        {
                            produto_id = reader.GetInt32(0),
                            quantidade = reader.IsDBNull(1) ? 0 : reader.GetDecimal(1),
                            preco_custo = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2)

                        };
                    }
                }



            }

        }

        /// <summary>
        /// Deferred iterator over sSqlPadrao, plus any text in cWHERE.
        /// </summary>
        public IEnumerable<Balanco> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;


                // An empty string runs the plain query. Any other text, such as "WHERE balanco_id
                // > 10", is appended directly after the space that ends sSqlPadrao.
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

                        // Only id, date and name are filled in. A NULL nome_balanco makes
                        // GetString throw during enumeration.
                        yield return new Balanco
                        {
                            balanco_id = reader.GetInt32(0),
                            data_balanco = reader.IsDBNull(1) ? (DateTime?)null : reader.GetDateTime(1),
                            nome_balanco = reader.GetString(2)

                        };
                    }
                }



            }
        }

    }
}
