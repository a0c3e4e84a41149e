/*
 * Reads and writes the aliquota_ecf table, mapping rows that hold an icms value, cod_cst, a
 * base-calculation reduction percentage, CFOP codes and cbenef to AliquotaEcf objects. Lookups by
 * id, by name, by reduced rate or by rate, CST and reduction all reuse the SELECT in sSqlPadrao,
 * which also computes the reduced rate on the server. Insert and update accept an optional
 * SqlTransaction. They shape their SQL from the static ConexaoSql.SetarConexao and
 * ConexaoSql.DesativarAutoIncrementoPM, which decide whether the database generates the key or the
 * model supplies it. The caller owns and opens the connection.
 */
using DB;
using MySql.Data.MySqlClient;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace DAO
{
    public class AliquotaEcfDAO : IDao<AliquotaEcf>, IDisposable

    {
        /// <summary>
        /// Never opened, closed or disposed by this class.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Fourteen columns whose order fixes the ordinals read below. Ordinal 12 is icms minus
        /// icms × reducao_base_calculo / 100, cast to numeric(14,2): icms 18 with
        /// reducao_base_calculo 50 gives 18 − 9 = 9.00. NOLOCK reads without shared locks.
        /// </summary>
        private string sSqlPadrao = "SELECT aliquota_ecf_id, cod_aliquota_ecf, nome_aliquota_ecf, icms, cod_cst,   data_cadastro,         data_ultima_alteracao, usuario_cadastro_id, usuario_alteracao_id , cfop_venda , reducao_base_calculo,  cfop_venda_nfe, cast(icms - ((icms*reducao_base_calculo)/100) as numeric (14,2)) as aliquota_reduzida, cbenef      FROM aliquota_ecf (NOLOCK)";

        public AliquotaEcfDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        /// <summary>
        /// Returns the id of the first row whose nome_aliquota_ecf equals the argument, or 0 when
        /// no row matches.
        /// </summary>
        public int LocalizarIdAliquotaEcf(string NomeAliquotaEcf)
        {
            int id = 0;
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE nome_aliquota_ecf=@nome_aliquota_ecf";
                    command.Parameters.Add("@nome_aliquota_ecf", System.Data.SqlDbType.NVarChar).Value = NomeAliquotaEcf;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            id = reader.GetInt32(0);
                        }

                    }

                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return id;
        }

        /// <summary>
        /// Pass the transaction whenever one is pending on this connection, because SqlClient
        /// rejects commands on such a connection that do not carry it. data_cadastro and the
        /// change-audit columns are not in the column list, so they take the table's defaults or
        /// NULL.
        /// </summary>
        public AliquotaEcf InserirRegistro(AliquotaEcf model, SqlTransaction tran)
        {
            try
            {
                string strtIdentityInsertIn = "SET IDENTITY_INSERT[dbo].[aliquota_ecf] ON ";

                string strIdentityInsertOff = "SET IDENTITY_INSERT[dbo].[aliquota_ecf] OFF ";


                // These stay empty unless the key is written explicitly; in that case
                // aliquota_ecf_id and @id are put at the front of the column and value lists.
                string strColIdAliquotaEcf = "";

                string strValIdAliquotaEcf = "";

                // The key column is included when DesativarAutoIncrementoPM is true or
                // SetarConexao is "2"; otherwise it is left out of the insert.
                if (ConexaoSql.DesativarAutoIncrementoPM == true || ConexaoSql.SetarConexao == "2")
                {
                    strColIdAliquotaEcf = " aliquota_ecf_id , ";
                    strValIdAliquotaEcf = "@id , ";

                }

                string sql = @"INSERT INTO aliquota_ecf(" + strColIdAliquotaEcf + "cod_aliquota_ecf, nome_aliquota_ecf , icms , cod_cst,  usuario_cadastro_id , cfop_venda,  reducao_base_calculo,  cfop_venda_nfe, cbenef)  VALUES( " + strValIdAliquotaEcf + @" @cod_aliquota_ecf, @nome_aliquota_ecf , @icms , @cod_cst, @usuario_cadastro_id , @cfop_venda, @reducao_base_calculo,  @cfop_venda_nfe, @cbenef)";

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    // With SetarConexao "1", a true DesativarAutoIncrementoPM wraps the insert in
                    // IDENTITY_INSERT ON/OFF so the explicit id is accepted. A false flag appends
                    // SET @id = SCOPE_IDENTITY() so the generated key comes back. For any other
                    // SetarConexao, true wraps the insert the same way and false sends the bare
                    // insert. For example, "2" with the flag false lists aliquota_ecf_id but sends
                    // no IDENTITY_INSERT.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        if (ConexaoSql.DesativarAutoIncrementoPM == true)
                        {
                            command.CommandText = strtIdentityInsertIn + sql + strIdentityInsertOff;

                        }
                        else
                        {
                            command.CommandText = sql + " SET @id = SCOPE_IDENTITY()";

                        }
                    }
                    else if (ConexaoSql.DesativarAutoIncrementoPM == true)
                    {
                        command.CommandText = strtIdentityInsertIn + sql + strIdentityInsertOff;
                    }
                    else
                    {
                        command.CommandText = sql;

                    }

                    // SqlClient binds parameters by name, so the order they are added in need not
                    // match the column list.
                    command.Parameters.Add("@cbenef", System.Data.SqlDbType.NVarChar).Value = model.cbenef;
                    command.Parameters.Add("@cfop_venda_nfe", System.Data.SqlDbType.NVarChar).Value = model.cfop_venda_nfe;
                    command.Parameters.Add("@reducao_base_calculo", System.Data.SqlDbType.Decimal).Value = model.reducao_base_calculo;
                    command.Parameters.Add("@cod_aliquota_ecf", System.Data.SqlDbType.NVarChar).Value = model.cod_aliquota_ecf;
                    command.Parameters.Add("@nome_aliquota_ecf", System.Data.SqlDbType.NVarChar).Value = model.nome_aliquota_ecf;
                    command.Parameters.Add("@icms", System.Data.SqlDbType.Decimal).Value = model.icms;
                    command.Parameters.Add("@cod_cst", System.Data.SqlDbType.NVarChar).Value = model.cod_cst;
                    command.Parameters.Add("@cfop_venda", System.Data.SqlDbType.NVarChar).Value = model.cfop_venda;


                    command.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // Mirrors the SCOPE_IDENTITY branch above: only there is @id an output
                    // parameter. In every other case it carries model.aliquota_ecf_id in, so
                    // reading it back below leaves the model's id as it was.
                    if (ConexaoSql.SetarConexao == "1" && ConexaoSql.DesativarAutoIncrementoPM != true)
                    {
                        command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;

                    }
                    else
                    {
                        command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = model.aliquota_ecf_id;

                    }

                    if (tran != null) command.Transaction = tran;


                    command.ExecuteNonQuery();
                    // Afterwards model.aliquota_ecf_id holds either the identity generated by this
                    // insert or the id it came in with, and the same instance is returned.
                    model.aliquota_ecf_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }


            }
            catch (Exception e)
            {
                // Passes the method name and the error message to
                // MsgErroException.GeraMsgException before rethrowing.
                MsgErroException.GeraMsgException("Metodo : AliquotaEcfDAO.InserirRegistro\n Erro :" + e.Message);


                throw e;
            }
            return model;

        }
        /// <summary>
        /// Overwrites every editable column of the row with aliquota_ecf_id. data_cadastro and
        /// usuario_cadastro_id are never touched, and an unknown id updates nothing without error.
        /// </summary>
        public void AtualizarRegistro(AliquotaEcf model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " UPDATE aliquota_ecf " +
                        "     SET cod_aliquota_ecf = @cod_aliquota_ecf, " +
                        "          nome_aliquota_ecf = @nome_aliquota_ecf , " +
                        "         icms = @icms , " +
                        "         reducao_base_calculo = @reducao_base_calculo , " +
                        "         cod_cst = @cod_cst , " +
                        "         data_ultima_alteracao=@data_ultima_alteracao, " +
                        "         usuario_alteracao_id=@UsuarioAlteracaoId , " +
                        "         cfop_venda_nfe=@cfop_venda_nfe, " +
                        "         cbenef=@cbenef, " +
                        "         cfop_venda=@cfop_venda " +
                        "  WHERE aliquota_ecf_id = @aliquota_ecf_id";

                    command.Parameters.Add("@reducao_base_calculo", System.Data.SqlDbType.Decimal).Value = model.reducao_base_calculo;
                    command.Parameters.Add("@cbenef", System.Data.SqlDbType.NVarChar).Value = model.cbenef;
                    command.Parameters.Add("@cod_aliquota_ecf", System.Data.SqlDbType.NVarChar).Value = model.cod_aliquota_ecf;
                    command.Parameters.Add("@nome_aliquota_ecf", System.Data.SqlDbType.NVarChar).Value = model.nome_aliquota_ecf;
                    command.Parameters.Add("@icms", System.Data.SqlDbType.Decimal).Value = model.icms;
                    command.Parameters.Add("@cod_cst", System.Data.SqlDbType.NVarChar).Value = model.cod_cst;

                    // SetarConexao "1" stores the model's data_ultima_alteracao as given. Any
                    // other setting stamps the local DateTime.Now at call time and ignores the
                    // model's value.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        command.Parameters.Add("@data_ultima_alteracao", System.Data.SqlDbType.DateTime).Value = model.data_ultima_alteracao;

                    }
                    else
                    {
                        DateTime dtDataAlteracao = DateTime.Now;
                        command.Parameters.Add("@data_ultima_alteracao", System.Data.SqlDbType.DateTime).Value = dtDataAlteracao;

                    }

                    command.Parameters.Add("@UsuarioAlteracaoId", System.Data.SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@cfop_venda", System.Data.SqlDbType.NVarChar).Value = model.cfop_venda;
                    command.Parameters.Add("@cfop_venda_nfe", System.Data.SqlDbType.NVarChar).Value = model.cfop_venda_nfe;

                    command.Parameters.Add("@aliquota_ecf_id", System.Data.SqlDbType.Int).Value = model.aliquota_ecf_id;
                    if (tran != null) command.Transaction = tran;

                    command.ExecuteNonQuery();

                }


            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : AliquotaEcfDAO.AtualizarRegistro\n Erro :" + e.Message);


                throw e;
            }
        }
        public void Dispose()
        {
        }

        /// <summary>
        /// True only when at least one row was deleted. Rows in produto_custo that refer to this id
        /// are not looked at here; LocalizarProdutosPorAliquotaId counts them.
        /// </summary>
        public bool ExcluirRegistro(AliquotaEcf model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = @"DELETE FROM aliquota_ecf " +
                                               " WHERE aliquota_ecf_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.aliquota_ecf_id;
                    if (command.ExecuteNonQuery() > 0) retorno = true;

                }


            }
            catch (Exception e)
            {
                throw e;
            }

            return retorno;
        }

        /// <summary>
        /// Not implemented; always throws NotSupportedException.
        /// </summary>
        public List<AliquotaEcf> ListaTodosRegistros(AliquotaEcf model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only Keys[0] is used, as aliquota_ecf_id; returns null when no row matches.
        /// </summary>
        public AliquotaEcf LocalizarRegistro(params object[] Keys)
        {
            AliquotaEcf p = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE aliquota_ecf_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {

                        if (reader.HasRows)
                        {
                            p = new AliquotaEcf();

                            reader.Read();
                            // Ordinals 0 to 4 are read without a null check, so a NULL there
                            // throws. The later columns fall back to a null date, 0 or "" when
                            // NULL.
                            p.aliquota_ecf_id = reader.GetInt32(0);
                            p.cod_aliquota_ecf = reader.GetString(1);
                            p.nome_aliquota_ecf = reader.GetString(2);
                            p.icms = reader.GetDecimal(3);
                            p.cod_cst = reader.GetString(4);
                            p.data_cadastro = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5);
                            p.data_ultima_alteracao = reader.IsDBNull(6) ? (DateTime?)null : reader.GetDateTime(6);
                            p.usuario_cadastro_id = reader.IsDBNull(7) ? 0 : reader.GetInt32(7);
                            p.usuario_alteracao_id = reader.IsDBNull(8) ? 0 : reader.GetInt32(8);
                            p.cfop_venda = reader.IsDBNull(9) ? "" : reader.GetString(9);
                            p.reducao_base_calculo = reader.IsDBNull(10) ? 0 : reader.GetDecimal(10);
                            p.cfop_venda_nfe = reader.IsDBNull(11) ? "" : reader.GetString(11);
                            // icms_reduzido comes from the column computed on the server, not from
                            // recalculating in C#.
                            p.icms_reduzido = reader.IsDBNull(12) ? 0 : reader.GetDecimal(12);
                            p.cbenef = reader.IsDBNull(13) ? "" : reader.GetString(13);

                        }

                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return p;
        }

        /// <summary>
        /// Returns the first row whose computed reduced rate equals AliquotaReduzida and whose
        /// cod_cst equals cst, or null. A row with icms 18 and reduction 50 matches an argument of
        /// 9.00.
        /// </summary>
        public AliquotaEcf LocalizarRegistroAliqReduzida(decimal AliquotaReduzida, string cst)
        {
            AliquotaEcf p = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // The expression is repeated here because a SELECT alias such as
                    // aliquota_reduzida cannot be referenced in the same query's WHERE. It must
                    // stay identical to the one in sSqlPadrao, or the match and the returned
                    // column will disagree.
                    command.CommandText = sSqlPadrao + " WHERE cast(icms - ((icms*reducao_base_calculo)/100) as numeric (14,2))=@AliquotaReduzida AND cod_cst=@Cst";

                    command.Parameters.Add("@AliquotaReduzida", System.Data.SqlDbType.Decimal).Value = AliquotaReduzida;
                    command.Parameters.Add("@Cst", System.Data.SqlDbType.VarChar).Value = cst;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {

                        if (reader.HasRows)
                        {
                            p = new AliquotaEcf();

                            reader.Read();
                            p.aliquota_ecf_id = reader.GetInt32(0);
                            p.cod_aliquota_ecf = reader.GetString(1);
                            p.nome_aliquota_ecf = reader.GetString(2);
                            p.icms = reader.GetDecimal(3);
                            p.cod_cst = reader.GetString(4);
                            p.data_cadastro = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5);
                            p.data_ultima_alteracao = reader.IsDBNull(6) ? (DateTime?)null : reader.GetDateTime(6);
                            p.usuario_cadastro_id = reader.IsDBNull(7) ? 0 : reader.GetInt32(7);
                            p.usuario_alteracao_id = reader.IsDBNull(8) ? 0 : reader.GetInt32(8);
                            p.cfop_venda = reader.IsDBNull(9) ? "" : reader.GetString(9);
                            p.reducao_base_calculo = reader.IsDBNull(10) ? 0 : reader.GetDecimal(10);
                            p.cfop_venda_nfe = reader.IsDBNull(11) ? "" : reader.GetString(11);
                            p.icms_reduzido = reader.IsDBNull(12) ? 0 : reader.GetDecimal(12);
                            p.cbenef = reader.IsDBNull(13) ? "" : reader.GetString(13);

                        }

                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return p;
        }


        /// <summary>
        /// Runs whatever SQL text it receives and returns all rows at once in a DataTable, unlike
        /// the iterators here. SqlDataAdapter.Fill opens a closed connection itself and closes it
        /// again afterwards.
        /// </summary>
        public System.Data.DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(command);
                    System.Data.DataTable dt = new System.Data.DataTable();
                    da.Fill(dt);
                    return dt;

                }
                catch (Exception e)
                {
                    throw e;
                }

            }
        }


        public IEnumerable<POJOS.AliquotaEcfRelatorio> Relatorio()
        {

            string sql = " select  AE.aliquota_ecf_id , AE.cod_aliquota_ecf ,AE.nome_aliquota_ecf , AE.icms , C.nome_cst " +
                  "  from aliquota_ecf AE " +
                  "  INNER JOIN cst C ON (C.cod_cst = AE.cod_cst) ";
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = sql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return
                            new POJOS.AliquotaEcfRelatorio()
                            {
                                IdAliquotaEcf = reader.GetInt32(0),
                                CodAliquotaEcf = reader.GetString(1),
                                NomeAliquotaEcf = reader.GetString(2),
                                Icms = reader.GetDecimal(3),
                                Cst = reader.GetString(4),




                            };

                    }
                }


            }
        }
        /// <summary>
        /// Deferred like any iterator: the query runs when enumeration starts, and the reader holds
        /// the connection until enumeration ends.
        /// </summary>
        public IEnumerable<AliquotaEcf> TodosRegistros(string cWHERE)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;

                // cWHERE is appended after sSqlPadrao as given, so it needs its own leading space
                // and WHERE keyword. A null argument concatenates as empty, just like "".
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
                        yield return
                            new AliquotaEcf()
                            {
                                aliquota_ecf_id = reader.GetInt32(0),
                                cod_aliquota_ecf = reader.GetString(1),
                                nome_aliquota_ecf = reader.GetString(2),

                                icms = reader.GetDecimal(3),
                                cod_cst = reader.GetString(4),
                                data_cadastro = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5),
                                data_ultima_alteracao = reader.IsDBNull(6) ? (DateTime?)null : reader.GetDateTime(6),
                                usuario_cadastro_id = reader.IsDBNull(7) ? 0 : reader.GetInt32(7),
                                usuario_alteracao_id = reader.IsDBNull(8) ? 0 : reader.GetInt32(8),
                                cfop_venda = reader.IsDBNull(9) ? "" : reader.GetString(9),
                                reducao_base_calculo = reader.IsDBNull(10) ? 0 : reader.GetDecimal(10),
                                cfop_venda_nfe =  reader.IsDBNull(11) ? "" : reader.GetString(11), 
                                icms_reduzido = reader.IsDBNull(12) ? 0 : reader.GetDecimal(12),
                                cbenef = reader.IsDBNull(13) ? "" : reader.GetString(13)
                               

                            };

                    }
                }


            }
        }

        /// <summary>
        /// Returns the id of the first matching row, or 0 when there is none.
        /// </summary>
        public int RetornaIdEcf(decimal AliquotaIcms, string Cst, decimal ReducaoBaseCalculo)
        {
            int id = 0;
            try
            {
                string sql = "";

                // CST "020" with a reduction of 0 treats AliquotaIcms as an already-reduced rate
                // and compares it with the computed column. For example, 9.00 with Cst "020" and
                // reduction 0 finds a row stored as icms 18 with reducao_base_calculo 50. Any
                // other input must match icms, cod_cst and reducao_base_calculo exactly.
                if ( Cst == "020" && ReducaoBaseCalculo == 0)
                {
                    sql = sSqlPadrao + " WHERE cast(icms - ((icms*reducao_base_calculo)/100) as numeric (14,2))=@icms AND cod_cst=@Cst";

                }
                else
                {
                    sql = sSqlPadrao + " WHERE icms=@icms AND cod_cst=@Cst AND reducao_base_calculo=@ReducaoBaseCalculo";

                }
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sql;
                    command.Parameters.Add("@icms", System.Data.SqlDbType.Decimal).Value = AliquotaIcms;
                    command.Parameters.Add("@Cst", System.Data.SqlDbType.NVarChar).Value = Cst;
                    // Added in both branches; the "020" query does not reference it, and SqlClient
                    // sends it unused.
                    command.Parameters.Add("@ReducaoBaseCalculo", System.Data.SqlDbType.Decimal).Value = ReducaoBaseCalculo;


                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            id = reader.GetInt32(0);

                        }
                    }

                }
                   
            }
            catch (Exception e)
            {
                throw e;
            }

            return id;
    }

        /// <summary>
        /// Counts the rows in produto_custo that reference the given aliquota_ecf_id. count(*)
        /// always yields one row, so a rate no product uses returns 0.
        /// </summary>
        public int LocalizarProdutosPorAliquotaId(int alquota_ecf_id)
        {
            int valor = 0;
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "select count(*) from produto_custo WHERE aliquota_ecf_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = alquota_ecf_id;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            valor = reader.GetInt32(0);
                        }

                    }

                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return valor;
        }

        /// <summary>
        /// Always throws NotSupportedException. Inserts go through the overload that takes a
        /// SqlTransaction, which may be null.
        /// </summary>
        public AliquotaEcf InserirRegistro(AliquotaEcf model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Always throws; updates go through AtualizarRegistro(model, tran), passing null when no
        /// transaction is open.
        /// </summary>
        public void AtualizarRegistro(AliquotaEcf model)
        {
            throw new NotSupportedException();
        }
    }


}
