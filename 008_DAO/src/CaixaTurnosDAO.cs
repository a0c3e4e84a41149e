/*
 * Reads and writes rows of the caixa_turnos table over a SqlConnection handed in by the caller,
 * which this class never opens, closes or disposes. Each method creates its own SqlCommand and
 * disposes it when done. The write methods take an optional SqlTransaction and attach it to the
 * command only when one is passed. Lookups by id use bound parameters and the shared sSqlPadrao
 * select, and the reader indexes used to fill CaixaTurnos depend on that select's column order.
 * The report and list methods take complete SQL text from the caller and, being iterators, run
 * nothing until they are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DB;
using POJOS;
using System.Collections;

namespace DAO
{
    public class CaixaTurnosDAO
    {

        /// <summary>
        /// Every command this instance creates uses this connection. The caller owns it and must
        /// open it before any call.
        /// </summary>
        private SqlConnection _connection;

        public CaixaTurnosDAO(SqlConnection connection)
        {
            this._connection = connection;
        }
        private string sSqlPadrao = " SELECT T.caixa_turnos_id , T.caixa_abertura_fechamento_id, T.operador_id, T.supervisor_id, T.turno,    T.hora_abertura, T.hora_fechamento , L.nome_login           FROM caixa_turnos T(NOLOCK)  INNER JOIN LOGIN L (NOLOCK) ON (L.pessoa_id = T.operador_id) ";
      

        /// <summary>
        /// Works out the next turn number for an opening/closing record as the highest turno
        /// already stored plus one. Example: with turns 1 and 2 stored, MAX + 1 gives 3. With no
        /// turns, MAX is NULL, the sum is NULL, and the result falls back to 1.
        /// </summary>
        public int retornaTurno(int IdCaixaAberturaFechamento)
        {
            string sql = " SELECT MAX(turno) + 1 AS turno   FROM caixa_turnos where caixa_abertura_fechamento_id = @caixa_abertura_fechamento_id ";

            int Turno = 0;
            SqlDataReader dr = null;

            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;



                    command.Parameters.Add("@caixa_abertura_fechamento_id", SqlDbType.Int).Value = IdCaixaAberturaFechamento;

                    command.CommandText = sql;
                    using (dr = command.ExecuteReader())
                    {
                        // MAX without GROUP BY always returns one row, so this branch runs even
                        // for a record with no turns. The fallback to 1 below covers that empty
                        // case.
                        if (dr.HasRows)
                        {
                            dr.Read();

                            Turno = (!dr.IsDBNull(0) ? dr.GetInt32(0) : 1); //Turno

                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return Turno;
        }

        /// <summary>
        /// Marks one turn row as synchronized by setting sincronizado to 'S'. An id that matches no
        /// row changes nothing and raises no error.
        /// </summary>
        public void AtualizaSincronizacao(int _id, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    command.CommandText = " UPDATE caixa_turnos  SET sincronizado = 'S'   WHERE caixa_turnos_id = @id";


                    command.Parameters.Add("@id", SqlDbType.Int).Value = _id;

                    // When the connection has a pending local transaction, SqlCommand refuses to
                    // run unless the command carries that transaction, so the caller must pass it.
                    // Passing null runs the update outside any transaction.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Counterpart of AtualizaSincronizacao: sets sincronizado back to 'N' for one turn. The id
        /// and transaction rules are the same.
        /// </summary>
        public void ReenviarTurno(int _id, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    command.CommandText = " UPDATE caixa_turnos  SET sincronizado = 'N'   WHERE caixa_turnos_id = @id";


                    command.Parameters.Add("@id", SqlDbType.Int).Value = _id;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Deletes every row of caixa_turnos with no filter and no transaction. Unlike the other
        /// methods here, it catches any exception and reports it as false instead of rethrowing.
        /// </summary>
        public Boolean limpaNFSaida_localDb()
        {
            string cSql = "DELETE FROM caixa_turnos";
            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = cSql;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Inserts a turn and returns the same model object with IdCaixaTurnos set. The
        /// ConexaoSql.SetarConexao value decides where the key comes from. With "1", the database
        /// generates the key and the batch returns it through SCOPE_IDENTITY. With any other value,
        /// the caller's IdCaixaTurnos is written as the key.
        /// </summary>
        public CaixaTurnos InserirRegistro(CaixaTurnos model, SqlTransaction Tran)
        {


            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // SCOPE_IDENTITY in the same batch returns the identity created by this INSERT
                    // in this scope, not one created by a trigger or by another session.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        command.CommandText = "INSERT INTO caixa_turnos" +
                            "(caixa_abertura_fechamento_id, operador_id , supervisor_id ,   hora_abertura  ,turno , hora_fechamento   ) " +
                                              " VALUES(@caixa_abertura_fechamento_id, @operador_id , @supervisor_id , @hora_abertura , @turno, @hora_fechamento ) SET @id = SCOPE_IDENTITY()";
                    }
                    else
                    {
                        command.CommandText = "INSERT INTO caixa_turnos" +
                            "(caixa_turnos_id,caixa_abertura_fechamento_id, operador_id , supervisor_id ,   hora_abertura  ,turno, hora_fechamento ) " +
                                              " VALUES(@id, @caixa_abertura_fechamento_id, @operador_id , @supervisor_id , @hora_abertura , @turno, @hora_fechamento )";
                    }

                    command.Parameters.Add("@caixa_abertura_fechamento_id", SqlDbType.Int).Value = model.IdCaixaAberturaFechamento;
                    command.Parameters.Add("@operador_id", SqlDbType.Int).Value = model.IdOperador;
                    command.Parameters.Add("@supervisor_id", SqlDbType.Int).Value = model.IdSupervisor;

                    command.Parameters.Add("@hora_abertura", SqlDbType.Time).Value = model.HoraAbertura;

                    // A null closing time is sent as DBNull so the column stores NULL.
                    // getCaixaTurno and LocalizarRegistro_LocalDB use a NULL closing time to find
                    // open turns.
                    if (model.HoraFechamento != null)
                    {
                        command.Parameters.Add("@hora_fechamento", SqlDbType.Time).Value = model.HoraFechamento;
                    }
                    else
                    {
                        command.Parameters.Add("@hora_fechamento", SqlDbType.Time).Value = DBNull.Value;
                    }
                    command.Parameters.Add("@turno", SqlDbType.Int).Value = model.Turno;

                    if (ConexaoSql.SetarConexao == "1")
                    {
                        // Output parameter that receives the SCOPE_IDENTITY value. AddWithValue
                        // with the literal 0 gives it an int type.
                        command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    }
                    else
                    {
                        // In this branch @id is a plain input, so reading it back after the insert
                        // returns the value the caller supplied.
                        command.Parameters.Add("@id", SqlDbType.Int).Value = model.IdCaixaTurnos;
                    }


                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                    // Output values are filled in only after the command finishes, so this read
                    // must follow ExecuteNonQuery. Both branches end here, so the returned model
                    // carries the key actually written.
                    model.IdCaixaTurnos = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Writes the closing time and the synchronization flag for the row whose key is
        /// model.IdCaixaTurnos. Every other column, including the totals and the operator, is left
        /// as it is.
        /// </summary>
        public void AtualizarRegistro(CaixaTurnos model, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    command.CommandText = " UPDATE caixa_turnos " +
                                          "    SET hora_fechamento = @hora_fechamento, " +
                                          "         sincronizado = @sincronizado " +
                                          "  WHERE caixa_turnos_id = @caixa_turnos_id ";


                    command.Parameters.Add("@sincronizado", SqlDbType.NVarChar).Value = model.sincronizado;
                    command.Parameters.Add("@hora_fechamento", SqlDbType.Time).Value = model.HoraFechamento;
                    command.Parameters.Add("@caixa_turnos_id", SqlDbType.Int).Value = model.IdCaixaTurnos;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Records a cash count for one turn: sets conferido to 'S' and stores both totals exactly
        /// as passed. Example: TotalCaixa 150.00 and TotalConferido 148.50 are stored as given, and
        /// no difference is computed here.
        /// </summary>
        public void AtualizarRegistroConferido( int IdCaixaTurno, decimal TotalCaixa, decimal TotalConferido, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    command.CommandText = " UPDATE caixa_turnos " +
                                          "    SET conferido = 'S', " +
                                          "    total_caixa = @TotalCaixa, " +
                                          "    total_conferido = @TotalConferido " +
                                          "  WHERE caixa_turnos_id = @caixa_turnos_id ";


                    command.Parameters.Add("@caixa_turnos_id", SqlDbType.Int).Value = IdCaixaTurno;
                    command.Parameters.Add("@TotalCaixa", SqlDbType.Decimal).Value = TotalCaixa;
                    command.Parameters.Add("@TotalConferido", SqlDbType.Decimal).Value = TotalConferido;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Runs caller-supplied SQL and yields one ConferenciaCaixa per row. The query must return,
        /// in order: turn id, operator name, movement date, terminal id, register total, counted
        /// total and difference. NULLs become 0, an empty string or a null date. Nothing runs until
        /// enumeration starts, the connection must be open at that point, and the reader stays open
        /// until enumeration ends or the enumerator is disposed.
        /// </summary>
        public IEnumerable<ConferenciaCaixa> RelConferenciaCaixa(string Sql)
        {


            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;


                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The typed getters need matching SQL types: GetInt32 throws on a bigint
                        // column and GetDecimal throws on a float column, so the caller's query
                        // must return int and decimal where these reads expect them.
                        yield return
                            new ConferenciaCaixa
                            {
                                caixa_turnos_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0 //caixa_turno_id,
                                ,

                                nome_operador = !reader.IsDBNull(1) ? reader.GetString(1) : ""
                                ,                   //nome_operador,

                                data_movimento = !reader.IsDBNull(2) ? reader.GetDateTime(2) : (DateTime?)null //data_movimento,
                                ,

                                terminal_id = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0
                                ,

                                total_caixa = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0
                                ,

                                total_conferido = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0
                                ,

                                total_diferenca = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0

                            };
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the row whose key is model.IdCaixaTurnos. Returns true only when at least one
        /// row was removed, so an id that does not exist gives false rather than an exception. This
        /// method takes no transaction parameter.
        /// </summary>
        public bool ExcluirRegistro(CaixaTurnos model)
        {
            bool Retorno = false;


            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;




                    command.CommandText = "DELETE FROM caixa_turnos  WHERE caixa_turnos_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdCaixaTurnos;

                    if (command.ExecuteNonQuery() > 0)
                        Retorno = true;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return Retorno;
        }

        /// <summary>
        /// Loads one turn by the id in Keys[0], so the array must have at least one element.
        /// Returns null when no row matches, including when the operator has no LOGIN row because
        /// of the inner join in sSqlPadrao.
        /// </summary>
        public CaixaTurnos LocalizarRegistro(params object[] Keys)
        {
            CaixaTurnos model = null;


            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;


                    command.CommandText = sSqlPadrao + " WHERE t.caixa_turnos_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var reader = command.ExecuteReader())
                    {
                        // HasRows is checked before the single Read, so only the first returned
                        // row is mapped.
                        if (reader.HasRows)
                        {
                            model = new CaixaTurnos();

                            reader.Read();

                            // Columns 0 to 4 and 7 are read with no null check, so a NULL in any
                            // of them throws instead of becoming a default. Only the two time
                            // columns are treated as nullable.
                            model.IdCaixaTurnos = reader.GetInt32(0);
                            model.IdCaixaAberturaFechamento = reader.GetInt32(1);
                            model.IdOperador = reader.GetInt32(2);
                            model.IdSupervisor = reader.GetInt32(3);
                            model.Turno = reader.GetInt32(4);

                            model.HoraAbertura = (!reader.IsDBNull(5) ? reader.GetTimeSpan(5) : (TimeSpan?)null); //hora_abertura
                            model.HoraFechamento = (!reader.IsDBNull(6) ? reader.GetTimeSpan(6) : (TimeSpan?)null); //hora_fechamento

                            model.NomeOperador = reader.GetString(7);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return model;
        }

        /// <summary>
        /// Reads the conferido flag of one turn and returns it in the sincronizado property of a
        /// new CaixaTurnos, using 'N' when the column is NULL. No other property is filled. Returns
        /// null when the id does not exist, so callers must tell a missing turn apart from an
        /// unchecked one.
        /// </summary>
        public CaixaTurnos VerificarConferencia(int idTurno)
        {
            CaixaTurnos model = null;
            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;


                    command.CommandText = " SELECT conferido FROM caixa_turnos (NOLOCK) WHERE caixa_turnos_id=@Id";


                    command.Parameters.Add("@Id", SqlDbType.Int).Value = idTurno;

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new CaixaTurnos();
                            reader.Read();
                            model.sincronizado = (!reader.IsDBNull(0) ? reader.GetString(0) : "N");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return model;
        }

        /// <summary>
        /// Works like LocalizarRegistro but matches the turn only while it is still open
        /// (hora_fechamento is NULL) and only if it belongs to the given opening/closing record.
        /// Keys[0] is the turn id and Keys[1] is the opening/closing id, and both must be present.
        /// A closed turn, or a turn id paired with the wrong record, returns null.
        /// </summary>
        public CaixaTurnos LocalizarRegistro_LocalDB(params object[] Keys)
        {
            CaixaTurnos model = null;


            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;


                    command.CommandText = sSqlPadrao + " WHERE t.hora_fechamento IS NULL AND t.caixa_abertura_fechamento_id=@IdCaixaAberturaFechamento and t.caixa_turnos_id=@Id";


                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    command.Parameters.Add("@IdCaixaAberturaFechamento", SqlDbType.Int).Value = Keys[1];

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new CaixaTurnos();

                            reader.Read();

                            model.IdCaixaTurnos = reader.GetInt32(0);
                            model.IdCaixaAberturaFechamento = reader.GetInt32(1);
                            model.IdOperador = reader.GetInt32(2);
                            model.IdSupervisor = reader.GetInt32(3);
                            model.Turno = reader.GetInt32(4);

                            model.HoraAbertura = (!reader.IsDBNull(5) ? reader.GetTimeSpan(5) : (TimeSpan?)null); //hora_abertura
                            model.HoraFechamento = (!reader.IsDBNull(6) ? reader.GetTimeSpan(6) : (TimeSpan?)null); //hora_fechamento

                            model.NomeOperador = reader.GetString(7);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return model;
        }

        /// <summary>
        /// Fills and returns a DataTable from caller-supplied SQL, with whatever columns that query
        /// produces. SqlDataAdapter.Fill opens the connection itself if it is closed and restores
        /// the previous state afterwards.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;


                command.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(command);

                    DataTable dt = new DataTable();

                    da.Fill(dt);

                    return dt;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

        }

        /// <summary>
        /// Iterator over caller SQL for the dashboard turn list. The query must return, in order:
        /// turn id, data_movimento, terminal id, terminal name, operator name, turn number, opening
        /// time, closing time, total_cupons, total_cancelamento, total_caixa and data_fechamento.
        /// NULLs map to 0, an empty string, or null dates and times.
        /// </summary>
        public IEnumerable<CaixaTurnos> ListaMovimentoCaixaAppDash(string cSQL)
        {
            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;


                command.CommandText = cSQL;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return
                            new CaixaTurnos
                            {
                                IdCaixaTurnos = (!reader.IsDBNull(0) ? reader.GetInt32(0) : 0) //caixa_turno_id,
                                ,

                                data_movimento = (!reader.IsDBNull(1) ? reader.GetDateTime(1) : (DateTime?)null), //data_movimento,
                                IdTerminal = (!reader.IsDBNull(2) ? reader.GetInt32(2) : 0),

                                NomeTerminal = (!reader.IsDBNull(3) ? reader.GetString(3) : ""),
                                NomeOperador = (!reader.IsDBNull(4) ? reader.GetString(4) : ""),
                                Turno = (!reader.IsDBNull(5) ? reader.GetInt32(5) : 0),

                                HoraAbertura = (!reader.IsDBNull(6) ? reader.GetTimeSpan(6) : (TimeSpan?)null), //hora_abertura
                                HoraFechamento = (!reader.IsDBNull(7) ? reader.GetTimeSpan(7) : (TimeSpan?)null), //hora_fechamento

                                total_cupons = (!reader.IsDBNull(8) ? reader.GetInt32(8) : 0),
                                total_cancelamento = (!reader.IsDBNull(9) ? reader.GetDecimal(9) : 0),
                                total_caixa = (!reader.IsDBNull(10) ? reader.GetDecimal(10) : 0),
                                data_fechamento = (!reader.IsDBNull(11) ? reader.GetDateTime(11) : (DateTime?)null)

                            };
                    }
                }
            }
        }

        /// <summary>
        /// Same iterator pattern. The expected column order is: turn id, data_movimento,
        /// data_fechamento, terminal id, opening time, closing time, total_caixa, total_conferido
        /// and operator name. Here the operator name is at index 8, not 7 as in sSqlPadrao.
        /// </summary>
        public IEnumerable<CaixaTurnos> RelTurnosQuebradeCaixa(string cSQL)
        {
            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;


                command.CommandText = cSQL;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return
                            new CaixaTurnos
                            {
                                IdCaixaTurnos = (!reader.IsDBNull(0) ? reader.GetInt32(0) : 0) //caixa_turno_id,
                                ,

                                data_movimento = (!reader.IsDBNull(1) ? reader.GetDateTime(1) : (DateTime?)null) //data_movimento,
                                ,
                                data_fechamento = (!reader.IsDBNull(2) ? reader.GetDateTime(2) : (DateTime?)null) //data_fechamento,
                                ,
                                IdTerminal = (!reader.IsDBNull(3) ? reader.GetInt32(3) : 0)
                                ,

                                HoraAbertura = (!reader.IsDBNull(4) ? reader.GetTimeSpan(4) : (TimeSpan?)null) //hora_abertura
                                ,
                                HoraFechamento = (!reader.IsDBNull(5) ? reader.GetTimeSpan(5) : (TimeSpan?)null) //hora_fechamento
                                ,
                                total_caixa = (!reader.IsDBNull(6) ? reader.GetDecimal(6) : 0)
                                ,
                                total_conferido = (!reader.IsDBNull(7) ? reader.GetDecimal(7) : 0)
                                ,
                                NomeOperador = (!reader.IsDBNull(8) ? reader.GetString(8) : "")

                            };
                    }
                }
            }
        }

        /// <summary>
        /// Yields one CaixaMovimento per row from caller SQL. The columns, in order, are turn id,
        /// terminal id, Observacao text and Valor. NULLs become 0 or an empty string.
        /// </summary>
        public IEnumerable<CaixaMovimento> ListaMovimentoCaixaDetalhesAppDash(string cSQL)
        {
            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;


                command.CommandText = cSQL;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return
                            new CaixaMovimento
                            {
                                IdCaixaTurnos = (!reader.IsDBNull(0) ? reader.GetInt32(0) : 0) //caixa_turnos_id,
                                ,
                                IdTerminal = (!reader.IsDBNull(1) ? reader.GetInt32(1) : 0)
                                ,
                                Observacao = (!reader.IsDBNull(2) ? reader.GetString(2) : "")
                                ,
                                Valor = (!reader.IsDBNull(3) ? reader.GetDecimal(3) : 0)

                            };
                    }
                }
            }
        }

        /// <summary>
        /// Yields payment rows from caller SQL. The columns, in order, are terminal id, turn id,
        /// payment form text, vendas and recebimentos. Columns 3 and 4 must come back as SQL
        /// decimal for GetDecimal to read them.
        /// </summary>
        public IEnumerable<AppDashMovimentoCaixaPagamentos> ListaMovimentoCaixaPagamentosAppDash(string cSQL)
        {
            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;


                command.CommandText = cSQL;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return
                            new AppDashMovimentoCaixaPagamentos
                            {
                                terminal_id = (!reader.IsDBNull(0) ? reader.GetInt32(0) : 0)
                                ,
                                turno_id = (!reader.IsDBNull(1) ? reader.GetInt32(1) : 0)
                                ,
                                forma_pagamento = (!reader.IsDBNull(2) ? reader.GetString(2) : "")
                                ,
                                vendas = (!reader.IsDBNull(3) ? reader.GetDecimal(3) : 0)
                                ,
                                recebimentos = (!reader.IsDBNull(4) ? reader.GetDecimal(4) : 0)

                            };
                    }
                }
            }
        }

        /// <summary>
        /// Yields turns from the shared select, optionally filtered by cWHERE. cWHERE is appended
        /// as written, so it must include its own WHERE keyword; sSqlPadrao already ends in a
        /// space. Only columns 0 to 6 are mapped, so NomeOperador is left unset even though the
        /// select returns it.
        /// </summary>
        public IEnumerable<CaixaTurnos> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = this._connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // An empty string means no filter. A null cWHERE goes to the else branch, where
                // concatenating null leaves the base query unchanged.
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
                        yield return
                            new CaixaTurnos
                            {
                                IdCaixaTurnos = reader.GetInt32(0),
                                IdCaixaAberturaFechamento = reader.GetInt32(1),
                                IdOperador = reader.GetInt32(2),
                                IdSupervisor = reader.GetInt32(3),
                                Turno = reader.GetInt32(4),

                                HoraAbertura = (!reader.IsDBNull(5) ? reader.GetTimeSpan(5) : (TimeSpan?)null),
                                HoraFechamento = (!reader.IsDBNull(6) ? reader.GetTimeSpan(6) : (TimeSpan?)null)


                            };
                    }
                }
            }
        }

        /// <summary>
        /// Returns an ArrayList of CaixaTurnos, one per turn of the given opening/closing record,
        /// with only the two ids filled in. A NULL id is read as 0.
        /// </summary>
        public ArrayList ListaTurno(int IdCaixaAberturaFechamento)
        {
            ArrayList model = null;

            string sql = "  select CA.caixa_abertura_fechamento_id, CT.caixa_turnos_id from caixa_abertura_fechamento (NOLOCK) CA  "+
                         "  INNER JOIN caixa_turnos CT on(CA.caixa_abertura_fechamento_id = CT.caixa_abertura_fechamento_id)  "+
                         "  WHERE CA.caixa_abertura_fechamento_id = @caixa_abertura_fechamento_id ";
            SqlDataReader dr = null;

            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = sql;

                    command.Parameters.Add("@caixa_abertura_fechamento_id", SqlDbType.Int).Value = IdCaixaAberturaFechamento;

                    using (dr = command.ExecuteReader())
                    {
                        // The list is created before any row is read, so no match returns an empty
                        // list rather than null.
                        model = new ArrayList();
                        if (dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                int caixa_abertura_fechamento_id = (!dr.IsDBNull(0) ? dr.GetInt32(0) : 0);
                                int caixa_turnos_id = (!dr.IsDBNull(1) ? dr.GetInt32(1) : 0);

                                CaixaTurnos cTurnos = new CaixaTurnos();

                                cTurnos.IdCaixaAberturaFechamento = caixa_abertura_fechamento_id;
                                cTurnos.IdCaixaTurnos = caixa_turnos_id;

                                model.Add(cTurnos);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Finds the turns stored under any opening/closing row with this terminal, operator and
        /// movement date. The result has the same shape as ListaTurno's, and no match gives an
        /// empty list. DataMovimento is sent as NVarChar text, so matching depends on how that
        /// string compares with, or converts to, the type of data_movimento.
        /// </summary>
        public ArrayList RetornaIdTurnoEnviadoServidor(int TerminalId, int OperadorId, string DataMovimento)
        {
            ArrayList model = null;
            string sql = "  select CA.caixa_abertura_fechamento_id, CT.caixa_turnos_id from caixa_abertura_fechamento (NOLOCK) CA  "+
                         "  INNER JOIN caixa_turnos CT on(CA.caixa_abertura_fechamento_id = CT.caixa_abertura_fechamento_id)  "+
                         "  WHERE CA.terminal_id = @terminal_id AND CA.operador_id = @operador_id AND CA.data_movimento = @data_movimento ";
            SqlDataReader dr = null;

            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = sql;

                    command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = TerminalId;
                    command.Parameters.Add("@operador_id", SqlDbType.Int).Value = OperadorId;
                    command.Parameters.Add("@data_movimento", SqlDbType.NVarChar).Value = DataMovimento;

                    using (dr = command.ExecuteReader())
                    {
                        model = new ArrayList();
                        if (dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                int caixa_abertura_fechamento_id = (!dr.IsDBNull(0) ? dr.GetInt32(0) : 0);
                                int caixa_turnos_id = (!dr.IsDBNull(1) ? dr.GetInt32(1) : 0);

                                CaixaTurnos cTurnos = new CaixaTurnos();

                                cTurnos.IdCaixaAberturaFechamento = caixa_abertura_fechamento_id;
                                cTurnos.IdCaixaTurnos = caixa_turnos_id;

                                model.Add(cTurnos);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return model;
        }

        //Retorna id do turno em aberto 
        public int getCaixaTurno(int IdCaixaAberturaFechamento)
        {
            int Retorno = 0;
            // Picks the open turn with the highest id. Example: if turn 10 is closed and turns 11
            // and 12 are open, the result is 12. With no open turn, Retorno stays 0, which callers
            // must read as "no turn".
            string sql = "  SELECT TOP 1 caixa_turnos_id   FROM caixa_turnos WHERE caixa_abertura_fechamento_id = @caixa_abertura_fechamento_id"+
                         "   AND hora_fechamento IS NULL ORDER BY caixa_turnos_id DESC    ";
            SqlDataReader dr = null;

            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = sql;

                    command.Parameters.Add("@caixa_abertura_fechamento_id", SqlDbType.Int).Value = IdCaixaAberturaFechamento;

                    using (dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            dr.Read();

                            Retorno = (!dr.IsDBNull(0) ? dr.GetInt32(0) : 0);

                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return Retorno;
        }
    }
}
