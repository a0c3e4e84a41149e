/*
 * Looks up cities in the cidade table through a caller-supplied, already opened SqlConnection: by
 * code, by state plus name, or by an appended filter. All three readers map columns by position
 * from sSqlPadrao (0 cod_cidade, 1 nome_cidade, 2 estado), each read as a string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using DB;
using POJOS;
using System.Collections;

namespace DAO
{
    public class CidadeDAO
    {
        SqlConnection _connection;
        /// <summary>
        /// NOLOCK makes SQL Server read without taking shared locks, so results may include
        /// uncommitted changes from other transactions.
        /// </summary>
        string sSqlPadrao = "SELECT cod_cidade "+
                            "        ,nome_cidade "+
                            "         ,estado "+
                         "     FROM cidade (NOLOCK) ";
        public CidadeDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        #region métodos gerados

        /// <summary>
        /// cod_cidade is a string column here, so Keys[0] is bound as NVarChar. Returns null when
        /// no city has that code; otherwise the first row is mapped.
        /// </summary>
        public Cidade LocalizarRegistro(params object[] Keys)
        {
            Cidade model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE cod_cidade=@Id";
                    command.Parameters.Add("@Id", SqlDbType.NVarChar).Value = Keys[0];
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new Cidade();
                            dr.Read();
                            model.cod_cidade = dr.GetString(0);
                            model.nome_cidade = dr.GetString(1);
                            model.estado = dr.GetString(2);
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
        /// Finds a city by state and name: Keys[0] is the state and Keys[1] the city name, both
        /// compared by equality. The whole row is returned, so the result carries cod_cidade. With
        /// duplicate names in a state only the first row read is used, and null comes back when
        /// none matches.
        /// </summary>
        public Cidade LocalizarRegistroCodCidade(params object[] Keys)
        {
            Cidade model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE estado=@uf and nome_cidade=@cidade";
                    command.Parameters.Add("@uf", SqlDbType.NVarChar).Value = Keys[0];
                    command.Parameters.Add("@cidade", SqlDbType.NVarChar).Value = Keys[1];
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new Cidade();
                            dr.Read();
                            model.cod_cidade = dr.GetString(0);
                            model.nome_cidade = dr.GetString(1);
                            model.estado = dr.GetString(2);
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
        /// Deferred: nothing executes until enumeration begins, and the reader holds the connection
        /// until it ends. cWHERE is appended unchanged, with an empty string returning all cities.
        /// </summary>
        public IEnumerable<Cidade> TodosRegistros(string cWHERE)
        {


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
                        yield return new Cidade
                        {
                            cod_cidade = reader.GetString(0),
                            nome_cidade = reader.GetString(1),
                            estado = reader.GetString(2),

                        };
                    }
                }
            }
        }
        #endregion
    }
}
