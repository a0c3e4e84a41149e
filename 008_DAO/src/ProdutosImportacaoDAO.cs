/*
 * Reads product rows with their description, code and NCM from the PRODUTOS table into
 * ProdutosImportacao models, lazily and on a connection supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using System.Data;

namespace DAO
{
    public class ProdutosImportacaoDAO
    {
        private SqlConnection _connection;

        private string sSqlPadrao = "SELECT " +
                    "        DESCRICAO , " +
                    "        CODIGO  , " +
                    "        NCM" +
                    "    FROM PRODUTOS (NOLOCK) ";
        public ProdutosImportacaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        /// <summary>
        /// cWHERE is appended verbatim after the trailing space of sSqlPadrao, and null acts like
        /// empty. Columns map by position: DESCRICAO to Desricao, CODIGO to Ean and NCM to Ncm.
        /// Each is read with GetString, so a NULL in any of them throws when that row is reached.
        /// </summary>
        public IEnumerable<POJOS.ProdutosImportacao> TodosRegistros(String cWHERE)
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
                        yield return new POJOS.ProdutosImportacao
                        {
                            Desricao = reader.GetString(0),
                            Ean = reader.GetString(1),
                            Ncm = reader.GetString(2),
                        };
                    }
                }
            }
        }
    }
}
