/*
 * Reads and writes rows of the bandeira_sitef table over a connection supplied by the caller,
 * mapping the codigo, bandeira and tipo columns to a BandeiraSitef object. Each method builds its
 * own command on that shared connection, so the connection must be open before a call. The lookups
 * reuse the base SELECT in sSqlPadrao and add only a WHERE clause.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using POJOS;

namespace DAO
{
    public class BandeiraSitefDAO
    {
        private SqlConnection _connection;
        /// <summary>
        /// Base SELECT shared by every read. Its column order (codigo, bandeira, tipo) is what the
        /// reader ordinals 0, 1 and 2 depend on, and the trailing space lets a clause be appended
        /// directly.
        /// </summary>
        private string sSqlPadrao = "SELECT codigo " +
        "         ,bandeira " +
        "         ,tipo " +
        "      FROM bandeira_sitef (NOLOCK) ";

        public BandeiraSitefDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public BandeiraSitef InserirRegistro(BandeiraSitef model)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    // '*************************************************
                    // '* Insert direto na tabelas
                    // '*************************************************
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "INSERT INTO bandeira_sitef"
                    + "(codigo,bandeira,tipo) "
                    + " VALUES"
                    + "(@codigo,@bandeira,@tipo);";

                    cmd.Parameters.Add("@codigo", SqlDbType.NVarChar).Value = (object)model.codigo;
                    cmd.Parameters.Add("@bandeira", SqlDbType.NVarChar).Value = (object)model.bandeira;
                    cmd.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = (object)model.tipo;

                    cmd.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                // A message naming the method and the error text goes to
                // MsgErroException.GeraMsgException before the exception is rethrown; on success
                // the same model is returned unchanged.
                MsgErroException.GeraMsgException("Metodo : BandeiraSitef.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        public BandeiraSitef LocalizarRegistro(params object[] Keys)
        {
            BandeiraSitef tRet = null;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE codigo=@Id";
                    // Only the first key is used, so an empty Keys array throws before any query
                    // runs.
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var r = cmd.ExecuteReader())
                    {
                        // HasRows is checked and then a single Read is done, so with several rows
                        // sharing the code only the first one the server returns is mapped; no
                        // rows leaves the result null.
                        if (r.HasRows == true)
                        {
                            tRet = new BandeiraSitef();
                            r.Read();
                            tRet.codigo = r.GetInt32(0);
                            tRet.bandeira = r.GetString(1);
                            tRet.tipo = r.GetString(2);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return tRet;
        }

        public BandeiraSitef LocalizarRegistroBandeiraTipo(string Id)
        {
            BandeiraSitef tRet = null;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Matches on the two columns joined end to end, e.g. bandeira "AB" with tipo
                    // "X" is found by Id "ABX". Different splits of the same text give the same
                    // key, and under SQL Server's default settings a NULL in either column makes
                    // the join NULL, so such a row never matches.
                    cmd.CommandText = sSqlPadrao + " WHERE bandeira + tipo = @Id";
                    cmd.Parameters.Add("@Id", SqlDbType.NVarChar).Value = Id;

                    using (var r = cmd.ExecuteReader())
                    {
                        if (r.HasRows == true)
                        {
                            tRet = new BandeiraSitef();
                            r.Read();
                            tRet.codigo = r.GetInt32(0);
                            tRet.bandeira = r.GetString(1);
                            tRet.tipo = r.GetString(2);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return tRet;
        }

        /// <summary>
        /// Runs lazily as an iterator: no command is created until enumeration starts, and the
        /// reader stays open until enumeration ends or is disposed. cWHERE is appended as written,
        /// so it must carry its own WHERE keyword; an empty string lists every row.
        /// </summary>
        public IEnumerable<BandeiraSitef> TodosRegistros(String cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                if (cWHERE == "")
                    command.CommandText = sSqlPadrao;
                else
                    command.CommandText = sSqlPadrao + cWHERE;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new BandeiraSitef
                        {
                            codigo = reader.GetInt32(0),
                            bandeira = reader.GetString(1),
                            tipo = reader.GetString(2),
                        };
                    }
                }
            }
        }

    }
}
