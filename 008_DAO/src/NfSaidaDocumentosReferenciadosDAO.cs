/*
 * Stores and reads the documents referenced by a sale invoice in
 * nf_saida_documentos_referenciados, using parameterized SQL over a connection passed to the
 * constructor. Every read uses SqlPadrao, whose 13 columns are read by position, so any change to
 * that select list must be matched in every reader block. Only InserirRegistro accepts a
 * transaction; the update, the delete and the reads run on the connection alone. retornaMdf works
 * on a different table and computes the next nMDF for a serie, modelo and empresa.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;


namespace DAO
{
    public class NfSaidaDocumentosReferenciadosDAO
    {
        /// <summary>
        /// This class never opens or closes the connection. It must already be open for every
        /// method except getDataTable, where the data adapter opens and closes it itself if it is
        /// closed.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Column positions are 0 id, 1 nf_saida_id, 2 nREF, 3 mod, 4 nECF, 5 nCOO, 6 refNFe, 7
        /// AAMM, 8 CNPJ, 9 serie, 10 nNF, 11 uf, 12 ie. The text ends at the table hint, so callers
        /// add the WHERE.
        /// </summary>
        string SqlPadrao = " SELECT nf_saida_documentos_referenciados_id " +
        ", nf_saida_id " +
        ", nREF " +
        ", mod " +
        ", nECF " +
        ", nCOO " +
        ", refNFe " +
        ", AAMM " +
        ", CNPJ " +
        ", serie " +
        ", nNF " +
        ", uf, ie " +
        " FROM nf_saida_documentos_referenciados (NOLOCK)";

        public NfSaidaDocumentosReferenciadosDAO(SqlConnection connection)
	    {
            _connection = connection;
	    }

        /// <summary>
        /// Inserts one row and returns the same model. nf_saida_documentos_referenciados_id is not
        /// in the column list and is not read back, so the returned model keeps whatever id it
        /// already had.
        /// </summary>
        public NfSaidaDocumentosReferenciados InserirRegistro(NfSaidaDocumentosReferenciados model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " INSERT INTO nf_saida_documentos_referenciados  " + 
  " (nf_saida_id " +
  ", nREF " +
  ", mod " +
  ", nECF " +
  ", nCOO " +
  ", refNFe " +
  ", AAMM " +
  ", CNPJ " +
  ", serie " +
  ", uf , ie , nNF )" +
"     VALUES  (@nf_saida_id " +
  ", @nREF " +
  ", @mod " +
  ", @nECF " +
  ", @nCOO " +
  ", @refNFe " +
  ", @AAMM " +
  ", @CNPJ " +
  ", @serie " +
 ", @uf , @ie , @nNF ) ";
                    // Parameters bind by name, so their order need not follow the column list.
                    // String values are passed as they are, without the null-to-DBNull step that
                    // NfSaidaDAO uses for XML.
                    command.Parameters.Add("@nf_saida_id", System.Data.SqlDbType.Int).Value = model.nf_saida_id;
                    command.Parameters.Add("@ie", System.Data.SqlDbType.NVarChar).Value = model.ie;
                    command.Parameters.Add("@nREF", System.Data.SqlDbType.NVarChar).Value = model.nREF;
                    command.Parameters.Add("@mod", System.Data.SqlDbType.NVarChar).Value = model.mod;
                    command.Parameters.Add("@nECF", System.Data.SqlDbType.NVarChar).Value = model.nECF;
                    command.Parameters.Add("@nCOO", System.Data.SqlDbType.NVarChar).Value = model.nCOO;
                    command.Parameters.Add("@refNFe", System.Data.SqlDbType.NVarChar).Value = model.refNFe;
                    command.Parameters.Add("@AAMM", System.Data.SqlDbType.NVarChar).Value = model.AAMM;
                    command.Parameters.Add("@CNPJ", System.Data.SqlDbType.NVarChar).Value = model.CNPJ;
                    command.Parameters.Add("@serie", System.Data.SqlDbType.NVarChar).Value = model.serie;                    
                    command.Parameters.Add("@uf", System.Data.SqlDbType.NVarChar).Value = model.UF;
                    command.Parameters.Add("@nNF", System.Data.SqlDbType.Int).Value = model.nNF;

                    // With Tran null, the insert commits by itself.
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
            return model;

        }

        /// <summary>
        /// Rewrites every column of the row whose id matches, nf_saida_id included. When no row
        /// matches, nothing changes and no error or count is reported. It takes no transaction, so
        /// it cannot join one that is open on the connection.
        /// </summary>
        public void AtualizarRegistro(NfSaidaDocumentosReferenciados model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "UPDATE nf_saida_documentos_referenciados " +
 " SET nREF = @nREF , " +
   "mod = @mod " +
   ",               ie = @ie " +
   ",               nECF = @nECF " +
   ",                  nCOO = @nCOO " +
   ",               refNFe = @refNFe " +
   ",               AAMM = @AAMM " +
   ",                  CNPJ = @CNPJ " +
   ",               serie = @serie " +
   ",                   nf_saida_id = @nf_saida_id " +
   ",                   nNF = @nNF " +
   ",                   uf = @uf " +
               " WHERE nf_saida_documentos_referenciados_id = @nf_saida_documentos_referenciados_id";

                    command.Parameters.Add("@nf_saida_documentos_referenciados_id", System.Data.SqlDbType.Int).Value = model.nf_saida_documentos_referenciados_id;
                    command.Parameters.Add("@ie", System.Data.SqlDbType.NVarChar).Value = model.ie;
                    command.Parameters.Add("@nf_saida_id", System.Data.SqlDbType.Int).Value = model.nf_saida_id;
                    command.Parameters.Add("@nREF", System.Data.SqlDbType.NVarChar).Value = model.nREF;
                    command.Parameters.Add("@mod", System.Data.SqlDbType.NVarChar).Value = model.mod;
                    command.Parameters.Add("@nECF", System.Data.SqlDbType.NVarChar).Value = model.nECF;
                    command.Parameters.Add("@nCOO", System.Data.SqlDbType.NVarChar).Value = model.nCOO;
                    command.Parameters.Add("@refNFe", System.Data.SqlDbType.NVarChar).Value = model.refNFe;
                    command.Parameters.Add("@AAMM", System.Data.SqlDbType.NVarChar).Value = model.AAMM;
                    command.Parameters.Add("@CNPJ", System.Data.SqlDbType.NVarChar).Value = model.CNPJ;
                    command.Parameters.Add("@serie", System.Data.SqlDbType.NVarChar).Value = model.serie;
                    command.Parameters.Add("@nNF", System.Data.SqlDbType.Int).Value = model.nNF;
                    command.Parameters.Add("@uf", System.Data.SqlDbType.NVarChar).Value = model.UF;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                
                throw e;
            }
        }

        /// <summary>
        /// Deletes by primary key. Returns true when at least one row was removed and false when
        /// the id did not exist.
        /// </summary>
        public bool ExcluirRegistro(NfSaidaDocumentosReferenciados model)
        {
            bool bRetorno=false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM nf_saida_documentos_referenciados WHERE nf_saida_documentos_referenciados_id=@Id";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.nf_saida_documentos_referenciados_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return bRetorno;
        }

        /// <summary>
        /// Looks up by invoice id in Keys[0], not by the row's own id, and returns null when the
        /// invoice has no referenced document. Keys must hold at least one value convertible to
        /// int, or the call throws.
        /// </summary>
        public NfSaidaDocumentosReferenciados LocalizarRegistro(params object[] Keys)
        {
            NfSaidaDocumentosReferenciados model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = SqlPadrao + "  WHERE nf_saida_id=@Id";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {

                            model = new NfSaidaDocumentosReferenciados();
                            // Only the first row is read. An invoice with several referenced
                            // documents yields just one of them, and with no ORDER BY the server
                            // decides which. Columns 0 to 11 have no NULL check, so a NULL in any
                            // of them throws; only ie falls back to an empty string.
                            reader.Read();
                            model.nf_saida_documentos_referenciados_id = reader.GetInt32(0);
                            model.nf_saida_id = reader.GetInt32(1);
                            model.nREF = reader.GetString(2);
                            model.mod = reader.GetString(3);
                            model.nECF = reader.GetString(4);
                            model.nCOO = reader.GetString(5);
                            model.refNFe = reader.GetString(6);
                            model.AAMM = reader.GetString(7);
                            model.CNPJ = reader.GetString(8);
                            model.serie = reader.GetString(9);
                            model.nNF = reader.GetInt32(10);
                            model.UF = reader.GetString(11);
                            model.ie = (!reader.IsDBNull(12)) ? reader.GetString(12) : "";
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
        /// Same mapping as LocalizarRegistro but keyed on the row's primary key, so at most one row
        /// can match.
        /// </summary>
        public NfSaidaDocumentosReferenciados LocalizarRegistroUnico(params object[] Keys)
        {
            NfSaidaDocumentosReferenciados model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = SqlPadrao + "  WHERE nf_saida_documentos_referenciados_id=@Id";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {

                            model = new NfSaidaDocumentosReferenciados();
                            reader.Read();
                            model.nf_saida_documentos_referenciados_id = reader.GetInt32(0);
                            model.nf_saida_id = reader.GetInt32(1);
                            model.nREF = reader.GetString(2);
                            model.mod = reader.GetString(3);
                            model.nECF = reader.GetString(4);
                            model.nCOO = reader.GetString(5);
                            model.refNFe = reader.GetString(6);
                            model.AAMM = reader.GetString(7);
                            model.CNPJ = reader.GetString(8);
                            model.serie = reader.GetString(9);
                            model.nNF = reader.GetInt32(10);
                            model.UF = reader.GetString(11);
                            model.ie = (!reader.IsDBNull(12)) ? reader.GetString(12) : "";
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
        /// Lazy iterator over SqlPadrao plus cWHERE; the query runs only when enumeration starts.
        /// cWHERE is appended right after the table hint with no separator, so it must bring its
        /// own leading space and WHERE keyword.
        /// </summary>
        public IEnumerable<NfSaidaDocumentosReferenciados> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // An empty cWHERE runs the bare query over the whole table. A null cWHERE gives
                // the same result, because concatenating null adds nothing.
                if (cWHERE == "")

                    command.CommandText = SqlPadrao;

                else
                    command.CommandText = SqlPadrao + cWHERE;



                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        // Same positional mapping as the lookups; only ie tolerates NULL.
                        yield return new NfSaidaDocumentosReferenciados()
                        {
                            nf_saida_documentos_referenciados_id = reader.GetInt32(0)
                            ,
                            nf_saida_id = reader.GetInt32(1)
                            ,
                            nREF = reader.GetString(2)
                            ,
                            mod = reader.GetString(3)
                            ,
                            nECF = reader.GetString(4)
                            ,
                            nCOO = reader.GetString(5)
                            ,
                            refNFe = reader.GetString(6)
                            ,
                            AAMM = reader.GetString(7)
                            ,
                            CNPJ = reader.GetString(8)
                            ,
                            serie = reader.GetString(9)
                            ,
                            nNF = reader.GetInt32(10)
                            ,
                            UF = reader.GetString(11)
                            ,
                            ie = (!reader.IsDBNull(12)) ? reader.GetString(12) : "",

                        };
                    }
            }
        }


       

        public DataTable getDataTable(int IdNfSaida)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = SqlPadrao + " WHERE nf_saida_id=@Id";
                command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = IdNfSaida;


                try
                {
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                    DataTable dtbResultado = new DataTable();

                    dataAdapter.Fill(dtbResultado);
                    return dtbResultado;
                }
                catch (Exception e)
                {

                    throw e;
                }
            }
        }

        /// <summary>
        /// Computes the next nMDF for the given serie, modelo and empresa_id in
        /// nf_saida_manifesto_documento as the highest existing number plus one; a top value of 40
        /// gives 41.
        /// </summary>
        public int retornaMdf(int empresaId, string Serie, string Modelo, SqlTransaction Tran)
        {

            // An aggregate with no GROUP BY always returns one row. When nothing matches, MAX is
            // NULL, so the sum is NULL and the method returns 1. The 0 default applies only if no
            // row comes back.
            string Sql = " SELECT MAX(nMDF) + 1 AS nCT   FROM nf_saida_manifesto_documento (NOLOCK) "+
                " WHERE serie = @serie AND modelo = @modelo  " +
                " AND empresa_id = @empresa_id ";

            int _retorno = 0;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // Passing Tran lets the read see numbers inserted earlier in the same
                    // transaction.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.CommandText = Sql;
                    command.Parameters.Add("@serie", System.Data.SqlDbType.NVarChar).Value = Serie;
                    command.Parameters.Add("@modelo", System.Data.SqlDbType.NVarChar).Value = Modelo;
                    command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = empresaId;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            // GetInt32 requires the sum to be an SQL int, so nMDF must be an int
                            // column.
                            _retorno = (!reader.IsDBNull(0)) ? reader.GetInt32(0) : 1;
                        }
                    }
                }
            }
            catch (Exception e)
            {

                throw e;
            }

            return _retorno;
        }

    }
}
