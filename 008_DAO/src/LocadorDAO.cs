/*
 * Reads and writes five SQL Server tables (locador, sala, locador_venda_hora,
 * locador_movimento_hora and agenda_sala) through one SqlConnection handed in by the caller. Each
 * public method creates its own SqlCommand on that shared connection, binds values by parameter
 * name, runs it and disposes it. Nothing here opens, closes or wraps the connection in a
 * transaction, so the caller must open it first; getDataTable is the exception, because
 * SqlDataAdapter.Fill opens a closed connection itself. Inserts write the server-generated
 * identity back onto the model they return, updates and deletes match rows by key, and lookups
 * rebuild models from fixed column positions in the shared SELECT prefixes. Inserting a movement
 * never touches its sale's quantidade_usada; that column changes only through
 * AtualizarRegistroQuantidadeRestante, using a total the caller computes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;
using DB;

namespace DAO
{
    public class LocadorDAO 
    {
        /// <summary>
        /// Used by every command in the class and never opened, closed or disposed here, so its
        /// lifetime belongs to whoever passed it in.
        /// </summary>
        private SqlConnection _connection;

        private string sSqlPadrao = "SELECT locador_id " +
            ",  nome_locador" +
            ", endereco" +
            ", bairro" +
            ", cidade" +
            ", uf" +
            ", telefone " +
            ", cpf_cnpj" +
            ", instagram " +
            ", observacao" +
            ", ramo_atividade_id" +
            "      FROM locador (NOLOCK)";
        /// <summary>
        /// LocalizarRegistroVendaHora reads ordinals 0 to 6 in this order: id, data_venda,
        /// locador_id, quantidade, quantidade_usada, valor, observacao.
        /// </summary>
        private string sSqlPadrao2 = "SELECT locador_venda_hora_id " +
            ", data_venda" +
            ", locador_id " +
            ",  quantidade" +
            ", quantidade_usada" +
            ", valor" +
            ", observacao" +
            "     FROM locador_venda_hora (NOLOCK)";
        private string sSqlPadrao3 = "SELECT locador_movimento_hora_id " +
                ", locador_venda_hora_id " +
                ", data_venda" +
                ",  quantidade" +
                ", observacao" +
                "     FROM locador_movimento_hora (NOLOCK)";
        /// <summary>
        /// LocalizarRegistroSala reads these ordinals: 0 sala_id, 1 nome_sala, 2 observacao.
        /// </summary>
        private string sSqlPadrao4 = "SELECT sala_id " +
               ", nome_sala " +
               ",  observacao" +
               "     FROM sala (NOLOCK)";
        /// <summary>
        /// LocalizarRegistroAgendaSala reads these ordinals: 0 agenda_sala_id, 1
        /// locador_venda_hora_id, 2 data_agenda, 3 hora_inicial, 4 hora_final, 5 sala_id.
        /// </summary>
        private string sSqlPadrao5 = "SELECT agenda_sala_id " +
                ", locador_venda_hora_id " +
                ", data_agenda" +
                ",  hora_inicial" +
                ", hora_final" +
                ", sala_id" +
                "     FROM agenda_sala (NOLOCK)";
        /// <summary>
        /// Stores the connection without checking it. A null connection only shows up later, as a
        /// NullReferenceException from CreateCommand in the first call.
        /// </summary>
        public LocadorDAO(SqlConnection connection)
        {
            _connection = connection;
        }



        /// <summary>
        /// Inserts one locador row and returns the same model instance with locador_id set to the
        /// identity the server generated. All other fields are sent as they are.
        /// </summary>
        public Locador InserirRegistro(Locador model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // The trailing SET @id = SCOPE_IDENTITY() runs in the same batch. It therefore
                    // captures the identity produced by this INSERT's own scope, not one from a
                    // trigger or another session.
                    command.CommandText = "INSERT INTO locador(" +
                      "   nome_locador" +
                      ", endereco" +
                      ", bairro" +
                      ", cidade" +
                      ", uf" +
                      ", telefone " +
                      ", cpf_cnpj" +
                      ", instagram " +
                      ", observacao" +
                      ", ramo_atividade_id)" +

                    " VALUES(" +
                                        " @nome_locador" +
                                        ", @endereco" +
                                        ", @bairro" +
                                        ", @cidade" +
                                        ", @uf" +
                                        ", @telefone " +
                                        ", @cpf_cnpj" +
                                        ", @instagram " +
                                        ", @observacao" +
                                        ", @ramo_atividade_id) SET @id = SCOPE_IDENTITY()";


                    // SqlClient binds parameters by name, so their order here does not need to
                    // match the column list. A C# null is not turned into SQL NULL: SqlClient
                    // treats a null Value as a parameter that was never supplied, and the command
                    // fails.
                    command.Parameters.Add("@nome_locador", SqlDbType.NVarChar).Value = model.nome_locador;
                    command.Parameters.Add("@endereco", SqlDbType.NVarChar).Value = model.endereco;
                    command.Parameters.Add("@bairro", SqlDbType.NVarChar).Value = model.bairro;
                    command.Parameters.Add("@cidade", SqlDbType.NVarChar).Value = model.cidade;
                    command.Parameters.Add("@uf", SqlDbType.NVarChar).Value = model.uf;
                    command.Parameters.Add("@telefone", SqlDbType.NVarChar).Value = model.telefone;
                    // The model's cpf property is written to the cpf_cnpj column.
                    command.Parameters.Add("@cpf_cnpj", SqlDbType.NVarChar).Value = model.cpf;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    // The model's rede_social property is written to the instagram column; the
                    // lookups read it back from ordinal 8.
                    command.Parameters.Add("@instagram", SqlDbType.NVarChar).Value = model.rede_social;
                    command.Parameters.Add("@ramo_atividade_id", SqlDbType.Int).Value = model.ramo_atividade_id;
                    // AddWithValue with 0 infers an Int parameter. Marking it Output makes ADO.NET
                    // copy the batch's final @id back into the parameter after execution.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    // Convert.ToInt32 turns the numeric SCOPE_IDENTITY value into the key; for
                    // example, if the server assigns 42, model.locador_id becomes 42. If the
                    // output came back as DBNull, the conversion would throw InvalidCastException.
                    model.locador_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
                return model;
            }
            catch (Exception oEX)
            {
                // Failures are passed to MsgErroException.GeraMsgException with the exception
                // message and then rethrown, so the caller still receives the exception.
                MsgErroException.GeraMsgException("Metodo : GuiaDAO.InserirRegistro\n Erro :" + oEX.Message);
                throw oEX;
            }
        }


        /// <summary>
        /// Follows the same pattern for sala: insert the row, read the identity into sala_id, and
        /// return the same model.
        /// </summary>
        public Sala InserirRegistroSala(Sala model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO sala " +
                      " (nome_sala" +
                      ", observacao)" +

                    " VALUES(" +
                                        " @nome_sala" +
                                        ", @observacao) SET @id = SCOPE_IDENTITY()";


                    command.Parameters.Add("@nome_sala", SqlDbType.NVarChar).Value = model.nome_sala;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;

                    // Int output parameter that receives SCOPE_IDENTITY from the batch above.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    model.sala_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
                return model;
            }
            catch (Exception oEX)
            {
                MsgErroException.GeraMsgException("Metodo : GuiaDAO.InserirRegistro\n Erro :" + oEX.Message);
                throw oEX;
            }
        }

        /// <summary>
        /// Inserts a sale of hours for a locador and returns it with locador_venda_hora_id filled
        /// in. quantidade_usada is not in the column list; this class changes it only through
        /// AtualizarRegistroQuantidadeRestante.
        /// </summary>
        public Locador_venda_hora InserirRegistroVendaHora(Locador_venda_hora model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO locador_venda_hora" +
                         " (locador_id" +
                      ", data_venda" +
                      ", quantidade" +
                      ", valor" +
                      ", observacao)" +

                    " VALUES(" +
                                        " @locador_id" +
                                        ", @data_venda" +
                                        ", @quantidade" +
                                        ",  @valor" +
                                        ", @observacao) SET @id = SCOPE_IDENTITY()";


                    command.Parameters.Add("@locador_id", SqlDbType.Int).Value = model.locador_id;
                    // quantidade and valor are sent as Decimal with no explicit precision or
                    // scale, so SqlClient derives both from each value.
                    command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    // data_venda is sent as DateTime. LocalizarRegistroVendaHora fills this field
                    // with a nullable DateTime, and a null here would be treated as a missing
                    // parameter.
                    command.Parameters.Add("@data_venda", SqlDbType.DateTime).Value = model.data_venda;

                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    model.locador_venda_hora_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
                return model;
            }
            catch (Exception oEX)
            {
                MsgErroException.GeraMsgException("Metodo : GuiaDAO.InserirRegistro\n Erro :" + oEX.Message);
                throw oEX;
            }
        }


        /// <summary>
        /// Inserts a booking that links a sale (locador_venda_hora_id) to a room (sala_id) on a
        /// date, between two times. This method does not check the times against each other or
        /// against other bookings.
        /// </summary>
        public AgendaSala InserirRegistroAgendaSala(AgendaSala model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO agenda_sala " +
                      " (locador_venda_hora_id" +
                      ", sala_id" +
                      ", data_agenda" +
                      ", hora_inicial" +
                      ", hora_final)" +

                    " VALUES(" +
                                        " @locador_venda_hora_id" +
                                        ", @sala_id" +
                                        ", @data_agenda" +
                                        ",  @hora_inicial" +
                                        ", @hora_final) SET @id = SCOPE_IDENTITY()";


                    command.Parameters.Add("@sala_id", SqlDbType.Int).Value = model.sala_id;
                    command.Parameters.Add("@locador_venda_hora_id", SqlDbType.Int).Value = model.locador_venda_hora_id;
                    command.Parameters.Add("@data_agenda", SqlDbType.DateTime).Value = model.data_agenda;
                    // Time parameters take TimeSpan values; LocalizarRegistroAgendaSala reads them
                    // back with GetTimeSpan.
                    command.Parameters.Add("@hora_inicial", SqlDbType.Time).Value = model.hora_inicial;
                    command.Parameters.Add("@hora_final", SqlDbType.Time).Value = model.hora_final;

                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    model.agenda_sala_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
                return model;
            }
            catch (Exception oEX)
            {
                MsgErroException.GeraMsgException("Metodo : GuiaDAO.InserirRegistro\n Erro :" + oEX.Message);
                throw oEX;
            }
        }

        /// <summary>
        /// Records one movement of hours against a sale and returns it with
        /// locador_movimento_hora_id set. It does not update the sale's quantidade_usada.
        /// </summary>
        public Locador_movimento_hora InserirRegistroMovimentoHora(Locador_movimento_hora model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO locador_movimento_hora " +
                      "(locador_venda_hora_id" +
                      ", data_movimento" +
                      ", quantidade)" +

                    " VALUES(" +
                                        " @locador_venda_hora_id" +
                                        ", @data_movimento" +
                                        ", @quantidade) SET @id = SCOPE_IDENTITY()";


                    command.Parameters.Add("@locador_venda_hora_id", SqlDbType.Int).Value = model.locador_venda_hora_id;
                    command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    // The model's data_venda property supplies the data_movimento column.
                    command.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = model.data_venda;
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    // Same identity read-back as the other inserts, stored in
                    // locador_movimento_hora_id.
                    model.locador_movimento_hora_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
                return model;
            }
            catch (Exception oEX)
            {
                MsgErroException.GeraMsgException("Metodo : GuiaDAO.InserirRegistro\n Erro :" + oEX.Message);
                throw oEX;
            }
        }
        /// <summary>
        /// Overwrites every editable locador column with the model's values, matched by locador_id,
        /// so a blank field on the model blanks the stored value. If no row matches, nothing
        /// changes and nothing signals it.
        /// </summary>
        public void AtualizarRegistro(Locador model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE locador " +
                  "     SET nome_locador = @nome_locador" +
                  "          ,telefone = @telefone " +
                  "          ,endereco = @endereco " +
                  "          ,bairro=@bairro" +
                  "          ,cidade=@cidade" +
                  "          ,uf=@uf" +
                  "          ,cpf_cnpj=@cpf_cnpj" +
                  "          ,observacao=@observacao" +
                  "          ,ramo_atividade_id=@ramo_atividade_id" +
                  "          ,instagram=@instagram" +
                  "   WHERE locador_id = @locador_id";

                    command.Parameters.Add("@nome_locador", SqlDbType.NVarChar).Value = model.nome_locador;
                    command.Parameters.Add("@endereco", SqlDbType.NVarChar).Value = model.endereco;
                    command.Parameters.Add("@bairro", SqlDbType.NVarChar).Value = model.bairro;
                    command.Parameters.Add("@cidade", SqlDbType.NVarChar).Value = model.cidade;
                    command.Parameters.Add("@uf", SqlDbType.NVarChar).Value = model.uf;
                    command.Parameters.Add("@telefone", SqlDbType.NVarChar).Value = model.telefone;
                    command.Parameters.Add("@cpf_cnpj", SqlDbType.NVarChar).Value = model.cpf;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@instagram", SqlDbType.NVarChar).Value = model.rede_social;
                    command.Parameters.Add("@ramo_atividade_id", SqlDbType.Int).Value = model.ramo_atividade_id;
                    // The key that selects the row. A locador_id of 0 on an unsaved model matches
                    // nothing, so the update changes no rows.
                    command.Parameters.Add("@locador_id", SqlDbType.Int).Value = model.locador_id;


                    command.ExecuteNonQuery();

                }
            }
            catch (Exception oEX)
            {
                MsgErroException.GeraMsgException("Metodo : GuiaDAO.AtualizarRegistro\n Erro :" + oEX.Message);
                throw oEX;
            }
        }

        /// <summary>
        /// Rewrites the name and observation of the room identified by sala_id.
        /// </summary>
        public void AtualizarRegistroSala(Sala model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE sala " +
                  "     SET nome_sala = @nome_sala" +
                  "          ,observacao = @observacao" +
                  "   WHERE sala_id = @sala_id";

                    command.Parameters.Add("@nome_sala", SqlDbType.NVarChar).Value = model.nome_sala;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@sala_id", SqlDbType.Int).Value = model.sala_id;


                    command.ExecuteNonQuery();

                }
            }
            catch (Exception oEX)
            {
                MsgErroException.GeraMsgException("Metodo : GuiaDAO.AtualizarRegistro\n Erro :" + oEX.Message);
                throw oEX;
            }
        }


        /// <summary>
        /// Rewrites a booking's sale, room, date and time window, matched by agenda_sala_id.
        /// </summary>
        public void AtualizarRegistroAgendaSala(AgendaSala model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE agenda_sala " +
                  "     SET locador_venda_hora_id = @locador_venda_hora_id" +
                  "          ,data_agenda = @data_agenda" +
                  "          ,hora_inicial=@hora_inicial" +
                  "          ,hora_final=@hora_final" +
                  "          ,sala_id=@sala_id" +
                  "   WHERE agenda_sala_id= @agenda_sala_id";

                    command.Parameters.Add("@locador_venda_hora_id", SqlDbType.Int).Value = model.locador_venda_hora_id;
                    command.Parameters.Add("@data_agenda", SqlDbType.DateTime).Value = model.data_agenda;
                    command.Parameters.Add("@hora_inicial", SqlDbType.Time).Value = model.hora_inicial;
                    command.Parameters.Add("@hora_final", SqlDbType.Time).Value = model.hora_final;
                    command.Parameters.Add("@agenda_sala_id", SqlDbType.Int).Value = model.agenda_sala_id;
                    command.Parameters.Add("@sala_id", SqlDbType.Int).Value = model.sala_id;


                    command.ExecuteNonQuery();

                }
            }
            catch (Exception oEX)
            {
                MsgErroException.GeraMsgException("Metodo : GuiaDAO.AtualizarRegistro\n Erro :" + oEX.Message);
                throw oEX;
            }
        }

        /// <summary>
        /// Rewrites a sale's locador, quantity, value, date and observation. quantidade_usada is
        /// left out of the SET list, so editing a sale keeps the hours already consumed.
        /// </summary>
        public void AtualizarRegistroVendaHora(Locador_venda_hora model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE locador_venda_hora " +
                  "     SET locador_id = @locador_id" +
                  "          ,quantidade = @quantidade" +
                  "          ,valor=@valor" +
                  "          ,data_venda=@data_venda" +
                  "          ,observacao=@observacao" +
                  "   WHERE locador_venda_hora_id = @locador_venda_hora_id";

                    command.Parameters.Add("@locador_id", SqlDbType.Int).Value = model.locador_id;
                    command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@data_venda", SqlDbType.DateTime).Value = model.data_venda;
                    command.Parameters.Add("@locador_venda_hora_id", SqlDbType.Int).Value = model.locador_venda_hora_id;


                    command.ExecuteNonQuery();

                }
            }
            catch (Exception oEX)
            {
                MsgErroException.GeraMsgException("Metodo : GuiaDAO.AtualizarRegistro\n Erro :" + oEX.Message);
                throw oEX;
            }
        }


        /// <summary>
        /// Rewrites a movement's sale link, quantity and date. As in the insert, the model's
        /// data_venda feeds data_movimento.
        /// </summary>
        public void AtualizarRegistroMovimentoHora(Locador_movimento_hora model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE locador_movimento_hora " +
                  "     SET locador_venda_hora_id = @locador_venda_hora_id" +
                  "          ,quantidade = @quantidade" +
                  "          ,data_movimento=@data_movimento" +
                  "   WHERE locador_movimento_hora_id = @locador_movimento_id";

                    // The WHERE parameter is named @locador_movimento_id and carries
                    // locador_movimento_hora_id. The name only has to match the placeholder in the
                    // SQL text.
                    command.Parameters.Add("@locador_movimento_id", SqlDbType.Int).Value = model.locador_movimento_hora_id;
                    command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    command.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = model.data_venda;
                    command.Parameters.Add("@locador_venda_hora_id", SqlDbType.Int).Value = model.locador_venda_hora_id;


                    command.ExecuteNonQuery();

                }
            }
            catch (Exception oEX)
            {
                MsgErroException.GeraMsgException("Metodo : GuiaDAO.AtualizarRegistro\n Erro :" + oEX.Message);
                throw oEX;
            }
        }


        /// <summary>
        /// Takes a movement model but writes to the parent locador_venda_hora row identified by its
        /// locador_venda_hora_id. The value replaces quantidade_usada rather than adding to it, so
        /// the caller must pass the running total. For example, a sale of 10 hours with 3 already
        /// used plus a new 2-hour movement needs quantidade_usada = 5.
        /// </summary>
        public void AtualizarRegistroQuantidadeRestante(Locador_movimento_hora model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE locador_venda_hora " +
                  "     SET quantidade_usada = @quantidade_usada" +
                  "   WHERE locador_venda_hora_id = @locador_venda_hora_id";

                    command.Parameters.Add("@locador_venda_hora_id", SqlDbType.Int).Value = model.locador_venda_hora_id;
                    command.Parameters.Add("@quantidade_usada", SqlDbType.Decimal).Value = model.quantidade_usada;
                    


                    command.ExecuteNonQuery();

                }
            }
            catch (Exception oEX)
            {
                MsgErroException.GeraMsgException("Metodo : GuiaDAO.AtualizarRegistro\n Erro :" + oEX.Message);
                throw oEX;
            }
        }




        /// <summary>
        /// Deletes a locador by id. Returns true when at least one row was removed and false when
        /// the id matched nothing. Unlike the inserts and updates, errors are rethrown without
        /// calling GeraMsgException, and any constraint the database enforces surfaces as a
        /// SqlException.
        /// </summary>
        public bool ExcluirRegistro(Locador model)
        {

            bool bRetVal = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM locador " +
                  " WHERE locador_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.locador_id;

                    // ExecuteNonQuery returns the number of rows affected, so a key that is not
                    // present yields 0 and a false result.
                    if (command.ExecuteNonQuery() > 0)
                    {
                        bRetVal = true;
                    }

                }
            }
            catch (Exception oEX)
            {
                throw oEX;
            }
            return bRetVal;
        }

        /// <summary>
        /// Deletes a sale by locador_venda_hora_id, returning true only if a row was removed.
        /// </summary>
        public bool ExcluirRegistroVendaHora(Locador_venda_hora model)
        {

            bool bRetVal = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM locador_venda_hora " +
                  " WHERE locador_venda_hora_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.locador_venda_hora_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        bRetVal = true;
                    }

                }
            }
            catch (Exception oEX)
            {
                throw oEX;
            }
            return bRetVal;
        }


        /// <summary>
        /// Deletes a room by sala_id, returning true only if a row was removed.
        /// </summary>
        public bool ExcluirRegistroSala(Sala model)
        {

            bool bRetVal = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM sala " +
                  " WHERE sala_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.sala_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        bRetVal = true;
                    }

                }
            }
            catch (Exception oEX)
            {
                throw oEX;
            }
            return bRetVal;
        }


        /// <summary>
        /// Deletes a booking by agenda_sala_id, returning true only if a row was removed.
        /// </summary>
        public bool ExcluirRegistroAgendaSala(AgendaSala model)
        {

            bool bRetVal = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM agenda_sala " +
                  " WHERE agenda_sala_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.agenda_sala_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        bRetVal = true;
                    }

                }
            }
            catch (Exception oEX)
            {
                throw oEX;
            }
            return bRetVal;
        }

        /// <summary>
        /// Deletes a movement by locador_movimento_hora_id, returning true only if a row was
        /// removed. The parent sale's quantidade_usada is not adjusted here.
        /// </summary>
        public bool ExcluirRegistroMovimentoHora(Locador_movimento_hora model)
        {

            bool bRetVal = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM locador_movimento_hora " +
                  " WHERE locador_movimento_hora_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.locador_movimento_hora_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        bRetVal = true;
                    }

                }
            }
            catch (Exception oEX)
            {
                throw oEX;
            }
            return bRetVal;
        }


        /// <summary>
        /// Only Keys[0] is used, as the locador_id. Extra keys are ignored, and an empty array
        /// throws IndexOutOfRangeException. Returns null when no row matches.
        /// </summary>
        public Locador LocalizarRegistro(params object[] Keys)
        {
            Locador oRetVal = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = this.sSqlPadrao + " WHERE locador_id=@Id";
                    // The key is passed as an object and converted to Int when the command runs,
                    // so a key that is not numeric fails at execution, not here.
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // HasRows is checked before a single Read, so only the first row is
                        // mapped. One row is enough because the filter is on the key.
                        if (reader.HasRows)
                        {
                            oRetVal = new Locador();

                            reader.Read();

                            // Column 0 is read without a DBNull check because it is the key. Text
                            // NULLs become "" and a NULL ramo_atividade_id becomes 0, so callers
                            // cannot tell NULL apart from empty or zero.
                            oRetVal.locador_id = reader.GetInt32(0);
                            oRetVal.nome_locador = !reader.IsDBNull(1) ? reader.GetString(1) : "";
                            oRetVal.endereco = !reader.IsDBNull(2) ? reader.GetString(2) : "";
                            oRetVal.bairro = !reader.IsDBNull(3) ? reader.GetString(3) : "";
                            oRetVal.cidade = !reader.IsDBNull(4) ? reader.GetString(4) : "";
                            oRetVal.uf = !reader.IsDBNull(5) ? reader.GetString(5) : "";
                            oRetVal.telefone = !reader.IsDBNull(6) ? reader.GetString(6) : "";
                            oRetVal.cpf = !reader.IsDBNull(7) ? reader.GetString(7) : "";
                            // Ordinals 9 and 8 appear out of sequence because instagram comes
                            // before observacao in sSqlPadrao.
                            oRetVal.observacao = !reader.IsDBNull(9) ? reader.GetString(9) : "";
                            oRetVal.rede_social = !reader.IsDBNull(8) ? reader.GetString(8) : "";
                            oRetVal.ramo_atividade_id = !reader.IsDBNull(10) ? reader.GetInt32(10) : 0;
                        }
                    }
                }
            }
            catch (Exception oEX)
            {
                throw oEX;
            }
            return oRetVal;
        }

        /// <summary>
        /// Same contract as LocalizarRegistro: Keys[0] is the sala_id, the first matching row is
        /// mapped, and null is returned when nothing is found.
        /// </summary>
        public Sala LocalizarRegistroSala(params object[] Keys)
        {
            Sala oRetVal = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao4 + " WHERE sala_id=@Id";
                    // Binds Keys[0] as the room id; an empty Keys array throws before the query
                    // runs.
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            oRetVal = new Sala();

                            reader.Read();

                            oRetVal.sala_id = reader.GetInt32(0);
                            oRetVal.nome_sala = !reader.IsDBNull(1) ? reader.GetString(1) : "";                           
                            oRetVal.observacao = !reader.IsDBNull(2) ? reader.GetString(2) : "";                            
                        }
                    }
                }
            }
            catch (Exception oEX)
            {
                throw oEX;
            }
            return oRetVal;
        }


        /// <summary>
        /// Looks up one sale by Keys[0]. data_venda stays nullable, while NULL numeric columns
        /// become 0 and a NULL observation becomes "".
        /// </summary>
        public Locador_venda_hora LocalizarRegistroVendaHora(params object[] Keys)
        {
            Locador_venda_hora oRetVal = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao2 + " WHERE locador_venda_hora_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            oRetVal = new Locador_venda_hora();

                            reader.Read();

                            oRetVal.locador_venda_hora_id = reader.GetInt32(0);
                            oRetVal.data_venda = !reader.IsDBNull(1) ? reader.GetDateTime(1): (DateTime?)null;
                            oRetVal.locador_id = !reader.IsDBNull(2) ? reader.GetInt32(2) : 0;
                            oRetVal.quantidade = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0;
                            // This is the only place in the class that reads quantidade_usada,
                            // which a caller needs before computing the new total for
                            // AtualizarRegistroQuantidadeRestante.
                            oRetVal.quantidade_usada = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0;
                            oRetVal.valor = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0;
                            oRetVal.observacao = !reader.IsDBNull(6) ? reader.GetString(6) : "";                            
                        }
                    }
                }
            }
            catch (Exception oEX)
            {
                throw oEX;
            }
            return oRetVal;
        }


        /// <summary>
        /// Looks up one booking by Keys[0]. The date and times come back as nullable values, NULL
        /// ids become 0, and null is returned when no row matches.
        /// </summary>
        public AgendaSala LocalizarRegistroAgendaSala(params object[] Keys)
        {
            AgendaSala oRetVal = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao5 + " WHERE agenda_sala_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            oRetVal = new AgendaSala();

                            reader.Read();

                            oRetVal.agenda_sala_id = reader.GetInt32(0);
                            oRetVal.locador_venda_hora_id = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0;
                            oRetVal.data_agenda = !reader.IsDBNull(2) ? reader.GetDateTime(2) : (DateTime?)null;
                            // A NULL hora_inicial or hora_final stays null instead of becoming a
                            // zero TimeSpan, so midnight and "not set" remain distinct.
                            oRetVal.hora_inicial = !reader.IsDBNull(3) ? reader.GetTimeSpan(3) : (TimeSpan?)null;
                            oRetVal.hora_final = !reader.IsDBNull(4) ? reader.GetTimeSpan(4) : (TimeSpan?)null;
                            oRetVal.sala_id = !reader.IsDBNull(5) ? reader.GetInt32(5) : 0;                            
                        }
                    }
                }
            }
            catch (Exception oEX)
            {
                throw oEX;
            }
            return oRetVal;
        }




        /// <summary>
        /// Written as an iterator, so no SQL runs until enumeration starts. The command and reader
        /// stay open until the enumeration finishes or is disposed. By default a SqlConnection
        /// allows only one open reader, so other calls on this connection during the loop fail;
        /// materialise the results first if needed. There is no try/catch, so errors reach the
        /// caller without GeraMsgException.
        /// </summary>
        public IEnumerable<Locador> TodosRegistros(string cWHERE)
        {


            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                // cWHERE is appended as written directly after "(NOLOCK)", so it must begin with a
                // space and include its own keyword, as in " WHERE uf = 'SP'". An empty string
                // returns every locador. A null also leaves the plain prefix, because
                // concatenating null adds nothing.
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



                        // Uses the same ordinal mapping and NULL defaults as LocalizarRegistro;
                        // each row becomes a new Locador as the caller advances.
                        yield return new Locador
                        {
                            locador_id = reader.GetInt32(0),
                            nome_locador = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            endereco = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            bairro = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            cidade = !reader.IsDBNull(4) ? reader.GetString(4) : "",
                            uf = !reader.IsDBNull(5) ? reader.GetString(5) : "",
                            telefone = !reader.IsDBNull(6) ? reader.GetString(6) : "",
                            cpf = !reader.IsDBNull(7) ? reader.GetString(7) : "",
                            observacao = !reader.IsDBNull(9) ? reader.GetString(9) : "",
                            rede_social = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                            ramo_atividade_id = !reader.IsDBNull(10) ? reader.GetInt32(10) : 0                            


                        };
                    }
                }
            }
        }

        /// <summary>
        /// Loads every movement of one sale, filtered by locador_venda_hora_id, into a DataTable
        /// with the columns locador_movimento_hora_id, data_movimento and quantidade. An id with no
        /// movements gives an empty table with those columns.
        /// </summary>
        public DataTable getDataTable(int Id)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                // Unlike the class prefixes, this query has no NOLOCK hint, so it reads under the
                // session's normal locking.
                string cSQLPadrao = "SELECT locador_movimento_hora_id" +
                   ",         data_movimento " +
                   ",                     quantidade " +
                   "FROM locador_movimento_hora ";
                command.CommandType = CommandType.Text;
                command.CommandText = cSQLPadrao + " WHERE locador_venda_hora_id=@Id ";
                command.Parameters.Add("@Id", SqlDbType.Int).Value = Id;
                try
                {
                    // Fill opens the connection if it is closed and closes it again afterwards; an
                    // already open connection is left open. The command is disposed by the
                    // surrounding using block.
                    SqlDataAdapter adapter = new SqlDataAdapter(command);
                    DataTable oTable = new DataTable();
                    adapter.Fill(oTable);


                    return oTable;
                }
                catch (Exception oEX)
                {
                    throw oEX;
                }
            }


        }


    }
}
