/*
 * Reads and writes conta_bancaria rows, including listar_fluxocaixa, the flag the cash flow
 * balance filters on. Inserts keep the id of the given model and updates match on it. Both share
 * Parametros for their values, and reads go through Ler over the columns of sSqlPadrao. Errors are
 * logged through MsgErroException and thrown again to the caller.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class ContaBancariaDAO
    {
        #region Atributos
        private SqlConnection _connection;

        /// <summary>
        /// The column order here fixes the indexes 0 to 4 that Ler reads; a change in one needs the
        /// same change in the other.
        /// </summary>
        private string sSqlPadrao = " SELECT conta_bancaria_id, numero_conta, agencia, empresa_id, listar_fluxocaixa " +
                                    "   FROM conta_bancaria (NOLOCK) ";
        #endregion

        public ContaBancariaDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        /// <summary>Grava a conta com o mesmo id (cópia do servidor para o banco local).</summary>
        public ContaBancaria InserirRegistro(ContaBancaria model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // IDENTITY_INSERT is switched on and off inside the same batch, so the
                    // explicit conta_bancaria_id is accepted for this one insert.
                    cmd.CommandText = "SET IDENTITY_INSERT conta_bancaria ON; " +
                                      "INSERT INTO conta_bancaria(conta_bancaria_id, numero_conta, agencia, empresa_id, listar_fluxocaixa) " +
                                      " VALUES(@conta_bancaria_id, @numero_conta, @agencia, @empresa_id, @listar_fluxocaixa); " +
                                      "SET IDENTITY_INSERT conta_bancaria OFF";
                    Parametros(cmd, model);
                    // The transaction is set only when given; a caller with one open on this
                    // connection must pass it, because SqlClient refuses a command without it.
                    if (tran != null) cmd.Transaction = tran;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ContaBancariaDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            // Returns the same model, with its id unchanged.
            return model;
        }

        public void AtualizarRegistro(ContaBancaria model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Every column is overwritten; an id with no row updates nothing and raises no
                    // error.
                    cmd.CommandText = " UPDATE conta_bancaria SET numero_conta = @numero_conta, agencia = @agencia, " +
                                      "        empresa_id = @empresa_id, listar_fluxocaixa = @listar_fluxocaixa " +
                                      "  WHERE conta_bancaria_id = @conta_bancaria_id";
                    Parametros(cmd, model);
                    if (tran != null) cmd.Transaction = tran;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ContaBancariaDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        private static void Parametros(SqlCommand cmd, ContaBancaria model)
        {
            cmd.Parameters.Add("@conta_bancaria_id", SqlDbType.Int).Value = model.conta_bancaria_id;
            // Null text goes in as "" and a null flag as "N", the same defaults Ler gives to nulls
            // on reading.
            cmd.Parameters.Add("@numero_conta", SqlDbType.NVarChar).Value = (object)model.numero_conta ?? "";
            cmd.Parameters.Add("@agencia", SqlDbType.NVarChar).Value = (object)model.agencia ?? "";
            cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
            cmd.Parameters.Add("@listar_fluxocaixa", SqlDbType.NVarChar).Value = (object)model.listar_fluxocaixa ?? "N";
        }

        public ContaBancaria LocalizarRegistro(int Id)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sSqlPadrao + " WHERE conta_bancaria_id = @Id";
                cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Id;
                // Null when no row has the id.
                using (SqlDataReader reader = cmd.ExecuteReader())
                    return reader.Read() ? Ler(reader) : null;
            }
        }

        /// <summary>
        /// cWHERE is appended right after the FROM, so it must begin with a space and its own
        /// WHERE, or be "" to get every row. As an iterator, the method runs the query only when
        /// enumeration starts, and the connection must stay open until enumeration ends.
        /// </summary>
        public IEnumerable<ContaBancaria> TodosRegistros(string cWHERE)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sSqlPadrao + cWHERE;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        yield return Ler(reader);
                }
            }
        }

        private static ContaBancaria Ler(SqlDataReader reader)
        {
            return new ContaBancaria
            {
                conta_bancaria_id = reader.GetInt32(0),
                numero_conta = reader.IsDBNull(1) ? "" : reader.GetString(1),
                agencia = reader.IsDBNull(2) ? "" : reader.GetString(2),
                empresa_id = reader.IsDBNull(3) ? 0 : reader.GetInt32(3),
                listar_fluxocaixa = reader.IsDBNull(4) ? "N" : reader.GetString(4)
            };
        }
    }
}
