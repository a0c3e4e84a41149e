using System;
using POJOS;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace DAO
{
    public class NaturezaOperacaoCfopDAO
    {
        private SqlConnection _connection;
        /// <summary>
        /// The readers use these ordinals: 0 link id, 1 cfop, 2 natureza_operacao_id, 3 nome_cfop
        /// and 4 plano_conta_contabil_id. The embedded line break is only whitespace inside the
        /// SQL.
        /// </summary>
        private string sSqlPadrao = " SELECT a.natureza_operacao_cfop_id, a.cfop " +
                                     " , a.natureza_operacao_id \r\n    , b.nome_cfop " +
                                     " , b.plano_conta_contabil_id " +
                                     " FROM natureza_operacao_cfop a (NOLOCK) " +
                                     "  INNER JOIN CFOP b (NOLOCK) on a.cfop = b.cfop ";

        public NaturezaOperacaoCfopDAO(SqlConnection connection)
        {
            this._connection = connection;
        }


        public NaturezaOperacaoCfop InserirRegistro(NaturezaOperacaoCfop model)
        {
            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // The generated natureza_operacao_cfop_id is not read back, so the returned
                    // model keeps whatever id it already had.
                    command.CommandText = "INSERT INTO natureza_operacao_cfop(cfop " +
                                           ", natureza_operacao_id ) " +
                                             " VALUES(@cfop , @natureza_operacao_id )";

                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = model.cfop;
                    command.Parameters.Add("@natureza_operacao_id", SqlDbType.NVarChar).Value = model.natureza_operacao_id;


                    command.ExecuteNonQuery();
                }

            }
            catch (Exception error)
            {
                MsgErroException.GeraMsgException("Metodo : CfopDAO.InsereRegistro\n Erro :" + error.Message);
                throw error;
            }
            return model;
        }

        public void AtualizarRegistro(NaturezaOperacaoCfop model)
        {
            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Both columns of the link are rewritten, matched by the link's own id, so a
                    // row can be moved to a different CFOP or nature.
                    command.CommandText = " UPDATE natureza_operacao_cfop " +
                                           "     SET " + 
                                           "          cfop = @cfop , " +

                                           "    natureza_operacao_id = @natureza_operacao_id " +
     
                                           "   WHERE natureza_operacao_cfop_id = @natureza_operacao_cfop_id";

                    // The parameters are added in a different order from the SQL text. SqlClient
                    // binds them by name, so the order does not matter.
                    command.Parameters.Add("@natureza_operacao_id", SqlDbType.NVarChar).Value = model.natureza_operacao_id;
                    command.Parameters.Add("@natureza_operacao_cfop_id", SqlDbType.Int).Value = model.natureza_operacao_cfop_id;
                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = model.cfop;

                    command.ExecuteNonQuery();
                }

            }
            catch (Exception error)
            {

                MsgErroException.GeraMsgException("Metodo : CfopDAO.AtualizarRegistro\n Erro :" + error.Message);
                throw error;
            }
        }

        public bool ExcluirRegistro(NaturezaOperacaoCfop model)
        {
            bool Op = false;
            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Deletes every row with this pair of nature and CFOP rather than matching by
                    // the link id. Returns true if at least one row was removed.
                    command.CommandText = "DELETE FROM natureza_operacao_cfop  WHERE natureza_operacao_id = @natureza_operacao_id and cfop=@cfop";
                    command.Parameters.Add("@natureza_operacao_id", SqlDbType.Int).Value = model.natureza_operacao_id;
                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = model.cfop;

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

        /// <summary>
        /// Runs the same query as LocalizarRegistro but fills a Cfop model: it adds the account
        /// plan id (NULL becomes 0) and skips the link id. Keys[0] is the CFOP code and Keys[1] the
        /// nature id; fewer than two keys throws IndexOutOfRangeException. Returns null when the
        /// pair or its CFOP row is missing.
        /// </summary>
        public Cfop LocalizarRegistroNaturezaOperacao(params object[] Keys)
        {
            Cfop modelo = null;

            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE a.cfop=@cfop AND a.natureza_operacao_id = @natureza_operacao_id ";
                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = Keys[0];
                    command.Parameters.Add("@natureza_operacao_id", SqlDbType.Int).Value = Keys[1];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            modelo = new Cfop();
                            reader.Read();
                            modelo.cfop = reader.GetString(1);
                            modelo.natureza_operacao_id = reader.GetInt32(2);
                            modelo.nome_cfop = reader.GetString(3);
                            modelo.plano_conta_contabil_id = !reader.IsDBNull(4) ? reader.GetInt32(4) : 0;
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
        /// Reads only the first matching row and returns null when there is none.
        /// plano_conta_contabil_id is selected but not copied into the model.
        /// </summary>
        public NaturezaOperacaoCfop LocalizarRegistro(params object[] Keys)
        {
            NaturezaOperacaoCfop modelo = null;

            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = sSqlPadrao + " WHERE a.cfop=@cfop and a.natureza_operacao_id=@natureza_operacao_id";
                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = Keys[0];
                    command.Parameters.Add("@natureza_operacao_id", SqlDbType.Int).Value = Keys[1];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            modelo = new NaturezaOperacaoCfop();
                            reader.Read();
                            modelo.natureza_operacao_cfop_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0;
                            modelo.cfop = reader.GetString(1);
                            modelo.natureza_operacao_id = reader.GetInt32(2);
                            modelo.nome_cfop = reader.GetString(3);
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

        public IEnumerable<Cfop> Relatorio(string cWHERE)
        {

            // Joins cfop to natureza_operacao through the nature id stored on the CFOP row itself.
            // cWHERE is appended verbatim, and a null or empty value lists every CFOP that has a
            // matching nature.
            var coluna = " select c.cfop " +
                ", c.nome_cfop " +
                ", N.nome_natureza " +
                "  from cfop C    inner join natureza_operacao N on (n.natureza_operacao_id = C.natureza_operacao_id) ";

            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = coluna + cWHERE;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Cfop()
                        {
                            cfop = reader.GetString(0),
                            nome_cfop = reader.GetString(1),
                            NomeNatureza = reader.GetString(2)
                        };

                    }
                }
            }
        }


        public int TotalRegistros()
        {
            int total = 0;
            string sql = "SELECT count(*) FROM natureza_operacao_cfop (NOLOCK)   ";

            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        total = reader.GetInt32(0);
                    }
                }
            }
            return total;


        }
        /// <summary>
        /// This is a deferred iterator: the query runs when enumeration starts, and the reader
        /// holds the connection until enumeration ends. cfop and nome_cfop are read with GetString,
        /// which throws on NULL.
        /// </summary>
        public IEnumerable<NaturezaOperacaoCfop> TodosRegistros(string cWHERE)

        {
            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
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
                        yield return new NaturezaOperacaoCfop()
                        {
                            natureza_operacao_cfop_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            cfop = reader.GetString(1),
                            natureza_operacao_id = reader.GetInt32(2),
                            nome_cfop = reader.GetString(3)
                        };


                    }
                }
            }
        }






    }


}
