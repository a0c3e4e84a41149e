/*
 * Reads and writes rows of the romaneio table on SQL Server through a connection supplied by the
 * caller, mapping them to and from Romaneio objects. It also runs caller-supplied report queries
 * into Romaneio, RomaneioRelatorioRota and RomaneioRelatorioProduto objects. Every method builds
 * its SqlCommand from the one shared connection, which the class never opens or closes, so the
 * caller must open it first. Insert, delete and the PIS/COFINS update attach an optional
 * SqlTransaction; the other methods do not. The list and report methods are iterators, so no query
 * runs until the result is enumerated, and the reader stays open until enumeration ends or the
 * enumerator is disposed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;


namespace DAO
{
    // Data Access Object (DAO) e um padrao estrutural quem permite separar as camadas de persistencia de uma determinada informacao contida na aplicacao, ou seja, abstrai
    //! fonte de informacao que pode ser banco de dados, arquivos XML, arquivos texto ou webservices.

    public class RomaneioDAO 
    {
        /// <summary>
        /// Shared by every method; the class never opens, closes or disposes it, so its lifetime
        /// belongs to the caller.
        /// </summary>
        SqlConnection _connection;

        /// <summary>
        /// Stores the given connection as is; nothing is checked here, so a null connection only
        /// fails later when a method calls CreateCommand.
        /// </summary>
        public RomaneioDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts a new row, writes the generated key into model.romaneio_id and returns the same
        /// instance it was given. Pass null for Tran to run without a transaction; otherwise the
        /// command joins that transaction.
        /// </summary>
        public Romaneio InserirRegistro(Romaneio model, SqlTransaction Tran)
        {

            try
            {
                using (SqlCommand command = _connection.CreateCommand())

                {
                    command.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY runs in the same batch, so @id receives the identity produced
                    // by this insert rather than one from a trigger or another session.
                    command.CommandText = "INSERT INTO romaneio (rota_id,  usuario_cadastro_id, observacao, empresa_id )" +
                        " VALUES(@rota_id, @usuario_cadastro_id , @observacao, @empresa_id) SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@rota_id", SqlDbType.Int).Value = model.rota_id;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // AddWithValue with 0 infers an Int parameter; marking it Output lets the SET
                    // statement above write the new key into it after execution.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();
                    // SCOPE_IDENTITY yields a numeric value, so Convert.ToInt32 turns the output
                    // into the int key; for example, an identity of 57 becomes model.romaneio_id =
                    // 57.
                    model.romaneio_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }


            }
            catch (Exception ex)
            {
                // Errors are reported through MsgErroException with the method name and message,
                // then thrown again so the caller still sees the failure.
                MsgErroException.GeraMsgException("Metodo : RomaneioDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }


        /// <summary>
        /// Rewrites only rota_id and observacao of the row whose key is model.romaneio_id; a key
        /// with no row updates nothing and raises no error.
        /// </summary>
        public void AtualizarRegistro(Romaneio model)
        {

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE romaneio " +
                                          "     SET rota_id = @rota_id," +
                                          "       observacao = @observacao" +
                                          "    WHERE romaneio_id = @romaneio_id";

                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@rota_id", SqlDbType.NVarChar).Value = model.rota_id;
                    command.Parameters.Add("@romaneio_id", SqlDbType.Int).Value = model.romaneio_id;

                    command.ExecuteNonQuery();



                }


            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : RomaneioDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes the row with the given key and returns true only if at least one row was
        /// removed, so a missing key gives false rather than an exception.
        /// </summary>
        public bool ExcluirRegistro(int Id, SqlTransaction Tran)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM romaneio " +
                                          " WHERE romaneio_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Id;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    if (command.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike insert and update, errors here are rethrown without being reported
                // through MsgErroException.
                throw ex;
            }
            return retorno;
        }

        string sSqlPadrao = "SELECT R.romaneio_id, R.rota_id ,  R.data_cadastro,  R.usuario_cadastro_id , RT.nome_rota, R.observacao, lg.nome_login " +
         "     FROM romaneio R (NOLOCK) " +
         "INNER JOIN login lg (NOLOCK) ON (lg.pessoa_id = R.usuario_cadastro_id) " +
         "INNER JOIN rota RT (NOLOCK) ON (RT.rota_id = R.rota_id)";
        /// <summary>
        /// Looks up one romaneio by key; only Keys[0] is used, and an empty array throws. Returns
        /// null when no row matches.
        /// </summary>
        public Romaneio LocalizarRegistro(params object[] Keys)
        {
            Romaneio model = null;
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE R.romaneio_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())

                    {
                        if (reader.HasRows)
                        {
                            model = new Romaneio();
                            // Only the first row is read; HasRows has already shown that Read will
                            // find one.
                            reader.Read();

                            model.romaneio_id = reader.GetInt32(0);
                            model.rota_id = reader.GetInt32(1);
                            // Nullable columns fall back to null for the date, 0 for ids and an
                            // empty string for text, so callers never receive DBNull.
                            model.data_cadastro = (reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2));
                            model.usuario_cadastro_id = (!reader.IsDBNull(3)) ? reader.GetInt32(3) : 0;
                            model.nome_rota = (!reader.IsDBNull(4)) ? reader.GetString(4) : "";
                            model.observacao = (!reader.IsDBNull(5)) ? reader.GetString(5) : "";
                            model.nome_login = (!reader.IsDBNull(6)) ? reader.GetString(6) : "";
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
        /// Lists romaneios with cWHERE appended straight after the base query. It is inserted
        /// verbatim, so it must begin with a space and its own keyword, e.g. " WHERE R.rota_id =
        /// 3". A null cWHERE reaches the else branch, where concatenation treats it as empty.
        /// </summary>
        public IEnumerable<Romaneio> TodosRegistros(string cWHERE)
        {
            // Because this is an iterator, the command is created and executed only when
            // enumeration starts, so the connection must still be open then.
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
                        // Each row becomes a new object that is yielded at once, so results stream
                        // one at a time rather than being buffered into a list.
                        yield return new Romaneio()
                        {
                            romaneio_id = reader.GetInt32(0),
                            rota_id = reader.GetInt32(1),
                            data_cadastro = (reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2)),
                            usuario_cadastro_id = (!reader.IsDBNull(3)) ? reader.GetInt32(3) : 0,
                            nome_rota = (!reader.IsDBNull(4)) ? reader.GetString(4) : "",
                            observacao = (!reader.IsDBNull(5)) ? reader.GetString(5) : "",
                        };
                    }
                }
            }

        }

        /// <summary>
        /// Runs the caller's full SQL text. The result must supply columns in this order: int id,
        /// date, text note, int seller id and seller name. Ordinal 0 is read with no null check, so
        /// a null id throws.
        /// </summary>
        public IEnumerable<Romaneio> RelRomaneio(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        yield return new Romaneio()
                        {
                            romaneio_id = reader.GetInt32(0),
                            data_cadastro = (reader.IsDBNull(1) ? (DateTime?)null : reader.GetDateTime(1)),
                            observacao = (!reader.IsDBNull(2)) ? reader.GetString(2) : "",
                            vendedor_id = (!reader.IsDBNull(3)) ? reader.GetInt32(3) : 0,
                            NomeVendedor = (!reader.IsDBNull(4)) ? reader.GetString(4) : "",
                        };
                    }
                }
            }

        }


        /// <summary>
        /// Returns the aliquota_ecf_id matching an ICMS rate and CST code, or 0 when none matches;
        /// if several rows match, only the first one read is used.
        /// </summary>
        public int RetornaIdEcf(decimal AliquotaIcms, string Cst)
        {

            int retorno = 0;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "SELECT aliquota_ecf_id FROM aliquota_ecf (NOLOCK) WHERE icms=@icms AND cod_cst=@Cst";

                    // Matching is exact on both values; for example, 18.00 with "00" only finds
                    // rows whose icms equals 18 and whose cod_cst equals that text.
                    command.Parameters.Add("@icms", SqlDbType.Decimal).Value = AliquotaIcms;
                    command.Parameters.Add("@Cst", SqlDbType.NVarChar).Value = Cst;
                    using (SqlDataReader reader = command.ExecuteReader())

                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            retorno = reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Overwrites the PIS/COFINS rates and the entry and exit CST codes of the one
        /// tipo_piscofins row identified by IdTipoPisCofins. The Saida rates go to aliq_pis and
        /// aliq_cofins, and the Entrada rates go to the _credito columns. Pass null for Tran to run
        /// on its own.
        /// </summary>
        public void AtualizarDadosTipoPisCofins(decimal AliquotaPisSaida, decimal AliquotaCofinsSaida, decimal AliquotaPisEntrada, decimal AliquotaCofinsEntrada, int IdTipoPisCofins, int CstEntrada, int CstSaida, SqlTransaction Tran)
        {
            string str_sql = "" +
            "   UPDATE tipo_piscofins " +
            "       SET aliq_pis = @aliq_pis , " +
            "           aliq_cofins = @aliq_cofins, " +
            "           aliq_pis_credito = @aliq_pis_credito , " +
            "           aliq_cofins_credito = @aliq_cofins_credito , " +
            "           cst_entrada = @cst_entrada , " +
            "           cst_saida = @cst_saida " +
            "     WHERE tipo_piscofins_id = @tipo_piscofins_id " +
            "";



            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = str_sql;

                    command.Parameters.Add("@aliq_pis", SqlDbType.Decimal).Value = AliquotaPisSaida;
                    command.Parameters.Add("@aliq_cofins", SqlDbType.Decimal).Value = AliquotaCofinsSaida;
                    command.Parameters.Add("@aliq_pis_credito", SqlDbType.Decimal).Value = AliquotaPisEntrada;
                    command.Parameters.Add("@aliq_cofins_credito", SqlDbType.Decimal).Value = AliquotaCofinsEntrada;
                    command.Parameters.Add("@cst_entrada", SqlDbType.Int).Value = CstEntrada;
                    command.Parameters.Add("@cst_saida", SqlDbType.Int).Value = CstSaida;
                    command.Parameters.Add("@tipo_piscofins_id", SqlDbType.Int).Value = IdTipoPisCofins;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Streams route report rows from caller SQL. The query must return nine columns in the
        /// order mapped below: emission date, pre-sale id, invoice id, person, total, payment form,
        /// route, seller and romaneio id. Every column is null-checked, with 0, an empty string or
        /// null as the fallback.
        /// </summary>
        public IEnumerable<RomaneioRelatorioRota> RomaneioRota(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        yield return new RomaneioRelatorioRota()
                        {
                            data_emissao = (reader.IsDBNull(0) ? (DateTime?)null : reader.GetDateTime(0)),
                            pre_venda_id = (!reader.IsDBNull(1)) ? reader.GetInt32(1) : 0,
                            nf_saida_id = (!reader.IsDBNull(2)) ? reader.GetInt32(2) : 0,
                            nome_pessoa = (!reader.IsDBNull(3)) ? reader.GetString(3) : "",
                            total_pre_venda = (!reader.IsDBNull(4)) ? reader.GetDecimal(4) : 0,
                            nome_forma_pagamento = (!reader.IsDBNull(5)) ? reader.GetString(5) : "",
                            nome_rota = (!reader.IsDBNull(6)) ? reader.GetString(6) : "",
                            nome_vendedor = (!reader.IsDBNull(7)) ? reader.GetString(7) : "",
                            romaneio_id = (!reader.IsDBNull(8)) ? reader.GetInt32(8) : 0,
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same pattern for the product report. It expects six columns in the order
        /// product id, product name, unit, quantity, weight and location, and turns nulls into 0 or
        /// an empty string.
        /// </summary>
        public IEnumerable<RomaneioRelatorioProduto> RomaneioProduto(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        yield return new RomaneioRelatorioProduto()
                        {
                            produto_id = (!reader.IsDBNull(0)) ? reader.GetInt32(0) : 0,
                            nome_produto = (!reader.IsDBNull(1)) ? reader.GetString(1) : "",
                            nome_unidade = (!reader.IsDBNull(2)) ? reader.GetString(2) : "",
                            quantidade = (!reader.IsDBNull(3)) ? reader.GetDecimal(3) : 0,
                            peso = (!reader.IsDBNull(4)) ? reader.GetDecimal(4) : 0,
                            nome_localizacao = (!reader.IsDBNull(5)) ? reader.GetString(5) : "",
                        };
                    }
                }
            }
        }
    }
}
