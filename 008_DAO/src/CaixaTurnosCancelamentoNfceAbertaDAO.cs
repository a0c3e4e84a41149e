/*
 * Stores, updates, deletes and reads rows of caixa_turnos_cancelamneto_nfce_aberto, and computes
 * per-shift sums over that table and over caixa_movimento joined with nf_saida. The instance
 * methods all share the connection handed to the constructor and never open or close it, so the
 * caller must open it first and keep it open while enumerating the sequences they yield. The
 * static total methods open a fresh connection per call, show any error in a message box instead
 * of throwing, and return a decimal. Rows are flagged by AtualizaSincronizacao and later removed
 * in bulk by limpaNFSaida_localDb, and every reader maps columns by position in the order fixed by
 * sSqlPadrao.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using MySql.Data.MySqlClient;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace DAO
{
public class CaixaTurnosCancelamentoNfceAbertaDAO
 {
  /// <summary>
  /// Connection shared by every instance method; this class only borrows it and never opens, closes
  /// or disposes it.
  /// </summary>
  private SqlConnection _connection;


/// <summary>
/// Flags every row of one cash shift, not a single record: the WHERE matches caixa_turnos_id, so
/// one call with shift 7 marks all of shift 7's cancellations as synchronized.
/// </summary>
public void AtualizaSincronizacao(System.Int32 _id,SqlTransaction Tran)
{
try
{

 using (var command = _connection.CreateCommand()) {
  command.CommandType = CommandType.Text;
  command.CommandText = " UPDATE caixa_turnos_cancelamneto_nfce_aberto " +
 " SET sincronizado = 'S' " +
 "  WHERE caixa_turnos_id = @id";

 command.Parameters.Add("@id", SqlDbType.Int).Value = _id;

   // With no transaction the command runs on its own; if the connection already has an open local
   // transaction, SqlClient rejects a command that is not enlisted in it, so callers inside a
   // transaction must pass it here.
   if (Tran != null)
  {
    command.Transaction = Tran;
  }

  command.ExecuteNonQuery();

}

}
       catch (Exception ex)
         {
          // Failures reach the caller unchanged; committing or rolling back Tran stays with
          // whoever created it.
          throw ex;
         }
}


private string sSqlPadrao = 
"SELECT " +

" caixa_turnos_cancelamneto_nfce_aberto_id , " +
" caixa_turnos_id , " +
" produto_id , " +
" quantidade , " +
" valor , " +
" operador_id , " +
" supervisor_id , " +
" tipo , " +
" data_hora_cancelamento , " +
" numero_nota , "+
" serie " +

 " FROM caixa_turnos_cancelamneto_nfce_aberto(NOLOCK)";
       

        /// <summary>
        /// Keeps only the reference; nothing is queried until a method is called.
        /// </summary>
        public CaixaTurnosCancelamentoNfceAbertaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one row and reads its new identity back in the same batch through the output
        /// parameter, writes it into model and returns that same model instance; sincronizado is
        /// not set here.
        /// </summary>
        public CaixaTurnosCancelamentoNfceAberta InserirRegistro(CaixaTurnosCancelamentoNfceAberta model, SqlTransaction Tran)
        {
            try
            {
               using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO caixa_turnos_cancelamneto_nfce_aberto" +
                              "(" +
                               
                                 "caixa_turnos_id, " +
                                 "produto_id , " +
                                 "quantidade , " + //3
                                 "valor, " +//4
                                 "operador_id , " +
                                 "supervisor_id , " +
                                 "tipo , " +
                                 "data_hora_cancelamento , " +
                                 "numero_nota , "+
                                 "serie " +
                               

                              ") " +


                              "VALUES" +
                              "( " +
                              
                                 "@caixa_turnos_id, " +
                                 "@produto_id , " +
                                 "@quantidade , " +
                                 "@valor, " +
                                 "@operador_id , " +
                                 "@supervisor_id , " +
                                 "@tipo , " +
                                 "@data_hora_cancelamento, " +
                                 "@numero_nota , "+
                                 "@serie " +
                      

                             ") " +
                             " SET @id = SCOPE_IDENTITY()";
                    // Parameters are bound by name, so their order need not match the column list;
                    // a null serie or tipo is stored as an empty string rather than NULL.
                    command.Parameters.Add("@serie", SqlDbType.NVarChar).Value = model.serie ?? "";
                    command.Parameters.Add("@numero_nota", SqlDbType.Int).Value = model.numero_nota;
                    command.Parameters.Add("@caixa_turnos_id", SqlDbType.Int).Value = model.caixa_turnos_id;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id; 
                    command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor; 
                    command.Parameters.Add("@operador_id", SqlDbType.Int).Value = model.operador_id;
                    command.Parameters.Add("@supervisor_id", SqlDbType.Int).Value = model.supervisor_id;
                    command.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = model.tipo ?? ""; 
                    // The cast to object is needed for ?? to apply: a null DateTime? boxes to null
                    // and DBNull.Value is sent instead, so the column becomes NULL.
                    command.Parameters.Add("@data_hora_cancelamento", SqlDbType.DateTime).Value = (object)model.data_hora_cancelamento ?? DBNull.Value;
                    // AddWithValue with 0 types the parameter as Int, and Output direction lets
                    // the SET @id = SCOPE_IDENTITY() in the batch write the generated key back
                    // after execution.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (Tran != null)
                  {
                    command.Transaction = Tran;
                  }
                  
                    command.ExecuteNonQuery();
                   // SCOPE_IDENTITY returns the identity created by this batch only, so identities
                   // made by other sessions do not leak in.
                   model.caixa_turnos_cancelamneto_nfce_aberto_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Overwrites every data column of one row, chosen by primary key, except caixa_turnos_id
        /// and sincronizado, which keep their stored values; it takes no transaction parameter.
        /// </summary>
        public void AtualizarRegistro(CaixaTurnosCancelamentoNfceAberta model)
        {
            try
            {
               using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE caixa_turnos_cancelamneto_nfce_aberto " +
                    "      SET produto_id = @produto_id," +
                    "           quantidade = @quantidade ," +
                    "          valor = @valor ," +
                    "          operador_id = @operador_id ," +
                    "          supervisor_id=@supervisor_id," +
                    "          numero_nota=@numero_nota ," +
                    "          serie=@serie," +
                    "          tipo=@tipo ," +
                    "         data_hora_cancelamento=@data_hora_cancelamento " +

                    "   WHERE caixa_turnos_cancelamneto_nfce_aberto_id = @caixa_turnos_cancelamneto_nfce_aberto_id";

                    // Same null handling as InserirRegistro: a null serie or tipo becomes an empty
                    // string and a null time becomes DBNull.
                    command.Parameters.Add("@serie", SqlDbType.NVarChar).Value = model.serie ?? "";
                    command.Parameters.Add("@numero_nota", SqlDbType.Int).Value = model.numero_nota;
                    command.Parameters.Add("@caixa_turnos_id", SqlDbType.Int).Value = model.caixa_turnos_id;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id; 
                    command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor; 
                    command.Parameters.Add("@operador_id", SqlDbType.Int).Value = model.operador_id;
                    command.Parameters.Add("@supervisor_id", SqlDbType.Int).Value = model.supervisor_id;
                    command.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = model.tipo ?? ""; 
                    command.Parameters.Add("@data_hora_cancelamento", SqlDbType.DateTime).Value = (object)model.data_hora_cancelamento ?? DBNull.Value;
                    command.Parameters.Add("@caixa_turnos_cancelamneto_nfce_aberto_id", SqlDbType.Int).Value = model.caixa_turnos_cancelamneto_nfce_aberto_id;

                        // The affected-row count is ignored, so an id that matches no row finishes
                        // without any sign.
                        command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes one row by primary key and returns true when at least one row was removed, false
        /// when the id matched nothing; it takes no transaction parameter.
        /// </summary>
        public Boolean ExcluirRegistro(CaixaTurnosCancelamentoNfceAberta model)
        {
            Boolean exec = false;
             var sql = "DELETE FROM caixa_turnos_cancelamneto_nfce_aberto " +
                " WHERE caixa_turnos_cancelamneto_nfce_aberto_id=@Id";
            try
            {
               using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sql;
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.caixa_turnos_cancelamneto_nfce_aberto_id;
                   
                    if (command.ExecuteNonQuery() > 0)
                    {
                        exec = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return exec;
        }

        /// <summary>
        /// Deletes every row already flagged 'S' by AtualizaSincronizacao and leaves unflagged rows
        /// in place. Any exception is swallowed and reported as false; true only means the
        /// statement ran, even when it removed nothing.
        /// </summary>
        public Boolean limpaNFSaida_localDb()
        {
            string _sqlsaida = "DELETE FROM caixa_turnos_cancelamneto_nfce_aberto " +
                                "WHERE SINCRONIZADO='S'";
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = _sqlsaida;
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
        /// Sums valor over one shift's cancellations on a connection of its own, independent of
        /// _connection and of any caller transaction. ISNULL turns the NULL that SUM gives over no
        /// rows into 0, so a shift with no cancellations returns 0 and GetDecimal never meets NULL.
        /// </summary>
        public static decimal TotalCancelamento(int IdCaixaTurnos)
        {
          decimal _Totalcancelamento = 0;
          string sql = "SELECT ISNULL(SUM(valor),0) AS valor "+
                        "FROM caixa_turnos_cancelamneto_nfce_aberto "+ 
                          " WHERE caixa_turnos_id = @caixa_turnos_id ";
            try
            {
            using (var connection = new ConexaoSql().Open())
            using (var command = connection.CreateCommand())
            {
              command.CommandType = CommandType.Text;
              command.CommandText = sql;

              command.Parameters.Add("@caixa_turnos_id", SqlDbType.Int).Value = IdCaixaTurnos;

              
              using (var reader = command.ExecuteReader())
              {
                // SUM without GROUP BY always yields exactly one row, so this branch runs whenever
                // the query succeeds; for rows valued 10.50 and 4.00 the read gives 14.50.
                if (reader.HasRows)
                {
                  reader.Read();
                  _Totalcancelamento =  reader.GetDecimal(0);
                  
                }
              }
            }
            }
            catch (Exception ex)
            {
             // The error appears as a blocking dialog titled "Aviso" and execution goes on, so the
             // method returns whatever the total holds, 0 if the read was never reached.
             MessageBox.Show(ex.Message,"Aviso",MessageBoxButtons.OK,MessageBoxIcon.Stop);
            }
          return _Totalcancelamento;
          
        }

        /// <summary>
        /// Only Keys[0] is used, as the primary key; an empty array throws
        /// IndexOutOfRangeException, and null is returned when no row matches.
        /// </summary>
        public CaixaTurnosCancelamentoNfceAberta LocalizarRegistro(params object[] Keys)
        {
            CaixaTurnosCancelamentoNfceAberta entity = null;
            var sql = sSqlPadrao +
                
            " WHERE caixa_turnos_cancelamneto_nfce_aberto_id=@Id";

            try
            {
               using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sql;
                    // Keys[0] arrives as object and SqlClient converts it to Int when the command
                    // executes, so a value that cannot convert fails there, not here.
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (var reader = command.ExecuteReader())
                    {
                        // The key is unique, so at most one row is read.
                        if (reader.HasRows)
                        {
                            entity = new CaixaTurnosCancelamentoNfceAberta();
                            reader.Read();

                            entity.caixa_turnos_cancelamneto_nfce_aberto_id = reader.GetInt32(0);
                            entity.caixa_turnos_id = reader.GetInt32(1);
                            entity.produto_id = reader.GetInt32(2);
                            entity.quantidade = reader.GetDecimal(3);
                            entity.valor = reader.GetDecimal(4);
                            entity.operador_id = reader.GetInt32(5);
                            entity.supervisor_id = reader.GetInt32(6);
                            // Only column 8 is checked for NULL; GetString and GetInt32 throw on
                            // NULL in the other columns, which InserirRegistro avoids for tipo and
                            // serie by writing empty strings.
                            entity.tipo = reader.GetString(7);
                            entity.data_hora_cancelamento = ((reader.IsDBNull(8) ? (DateTime?)null : reader.GetDateTime(8)));
                            entity.numero_nota = reader.GetInt32(9);
                            entity.serie = reader.GetString(10);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return entity;            
        }

        /// <summary>
        /// Executes whatever SQL text it is given and returns all result rows; SqlDataAdapter.Fill
        /// opens the connection itself if it is closed and closes it again afterwards, but leaves
        /// an open connection open.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {

            using (var command = _connection.CreateCommand())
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
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }


        /// <summary>
        /// Iterator method: the query does not run when Relatorio is called but on the first
        /// MoveNext, and the reader holds the connection busy until enumeration ends or is
        /// disposed, so other commands on _connection in between need the enumeration to finish
        /// first.
        /// </summary>
        public IEnumerable<CaixaTurnosCancelamentoNfceAberta> Relatorio()
        {

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sSqlPadrao;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A new entity is created per row, so yielded items can be kept after the
                        // loop moves on.
                        CaixaTurnosCancelamentoNfceAberta entity = new CaixaTurnosCancelamentoNfceAberta();

                          entity.caixa_turnos_cancelamneto_nfce_aberto_id = reader.GetInt32(0);
                          entity.caixa_turnos_id = reader.GetInt32(1);
                          entity.produto_id = reader.GetInt32(2);
                          entity.quantidade = reader.GetDecimal(3);
                          entity.valor = reader.GetDecimal(4);
                          entity.operador_id = reader.GetInt32(5);
                          entity.supervisor_id = reader.GetInt32(6);
                          entity.tipo = reader.GetString(7);
                          entity.data_hora_cancelamento = ((reader.IsDBNull(8) ? (DateTime?)null : reader.GetDateTime(8)));
                          entity.numero_nota = reader.GetInt32(9);
                          entity.serie = reader.GetString(10);
                         yield return entity;
                    }
                }
            }           
        }


        /// <summary>
        /// cWHERE is appended to sSqlPadrao as raw text, so it must carry its own WHERE keyword and
        /// a leading space: " WHERE caixa_turnos_id = 5" yields "...(NOLOCK) WHERE caixa_turnos_id
        /// = 5". Like Relatorio, it runs lazily and holds the reader open while enumerating.
        /// </summary>
        public IEnumerable<CaixaTurnosCancelamentoNfceAberta> TodosRegistros( string cWHERE)
        {

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // A null cWHERE also ends with the bare base query, because concatenating null
                // adds nothing.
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
                        CaixaTurnosCancelamentoNfceAberta entity = new CaixaTurnosCancelamentoNfceAberta();

                            entity.caixa_turnos_cancelamneto_nfce_aberto_id = reader.GetInt32(0);
                          entity.caixa_turnos_id = reader.GetInt32(1);
                          entity.produto_id = reader.GetInt32(2);
                          entity.quantidade = reader.GetDecimal(3);
                          entity.valor = reader.GetDecimal(4);
                          entity.operador_id = reader.GetInt32(5);
                          entity.supervisor_id = reader.GetInt32(6);
                          entity.tipo = reader.GetString(7);
                          entity.data_hora_cancelamento = ((reader.IsDBNull(8) ? (DateTime?)null : reader.GetDateTime(8)));
                          entity.numero_nota = reader.GetInt32(9);
                          entity.serie= reader.GetString(10);
                        yield return entity;
                    }
                }
            }            
        }

        /// <summary>
        /// Sums valor_desconto of the invoices linked to the shift through caixa_movimento, with no
        /// status filter, unlike TotalLiquido. Through the inner join, an invoice referenced by two
        /// caixa_movimento rows has its discount counted twice, and movements without an invoice
        /// add nothing.
        /// </summary>
        public static decimal TotalDesconto(int IdCaixaTurnos)
        {
          decimal _Totaldesconto = 0;

          // Same error and empty-shift handling as TotalCancelamento: ISNULL gives 0 when nothing
          // matches.
          string sql = "SELECT ISNULL(SUM(S.valor_desconto),0) as valor_desconto " +
                       "FROM caixa_movimento C(nolock) " +
                       "    INNER JOIN nf_saida S (nolock)on(s.nf_saida_id = c.nf_saida_id)" +
                       " WHERE c.caixa_turnos_id = @caixa_turnos_id ";
            try
            {
            using (var connection = new ConexaoSql().Open())
            using (var command = connection.CreateCommand())
            {
              command.CommandType = CommandType.Text;
              command.CommandText = sql;

              command.Parameters.Add("@caixa_turnos_id", SqlDbType.Int).Value = IdCaixaTurnos;

              
              using (var reader = command.ExecuteReader())
              {
                if (reader.HasRows)
                {
                  reader.Read();
                  _Totaldesconto =  reader.GetDecimal(0);
                  
                }
              }
            }
            }
            catch (Exception ex)
            {
             MessageBox.Show(ex.Message,"Aviso",MessageBoxButtons.OK,MessageBoxIcon.Stop);
            }
          return _Totaldesconto;
          
        }

        /// <summary>
        /// Sums valor_nf over the shift's linked invoices, counting only those whose status_sefaz
        /// equals 100; invoices with any other status are left out of this total.
        /// </summary>
        public static decimal TotalLiquido(int IdCaixaTurnos)
        {
          decimal _Totalliquido = 0;

          string sql = "SELECT ISNULL(SUM(S.valor_nf),0) as valor_nf " +
                       "FROM caixa_movimento C(nolock) " +
                       "    INNER JOIN nf_saida S (nolock)on(s.nf_saida_id = c.nf_saida_id)" +
                       " WHERE c.caixa_turnos_id = @caixa_turnos_id AND S.status_sefaz = 100";
            try
            {
            using (var connection = new ConexaoSql().Open())
            using (var command = connection.CreateCommand())
            {
              command.CommandType = CommandType.Text;
              command.CommandText = sql;

              command.Parameters.Add("@caixa_turnos_id", SqlDbType.Int).Value = IdCaixaTurnos;

              
              using (var reader = command.ExecuteReader())
              {
                if (reader.HasRows)
                {
                  reader.Read();
                  _Totalliquido =  reader.GetDecimal(0);
                  
                }
              }
            }
            }
            catch (Exception ex)
            {
             MessageBox.Show(ex.Message,"Aviso",MessageBoxButtons.OK,MessageBoxIcon.Stop);
            }
          return _Totalliquido;
          
        }

        /// <summary>
        /// Sums valor_despesas of the shift's linked invoices with no status filter, using the same
        /// join rule, one count per caixa_movimento row, as TotalDesconto.
        /// </summary>
        public static decimal TotalAcrescimo(int IdCaixaTurnos)
        {
          decimal _Totalacrescimo = 0;

          string sql = "SELECT ISNULL(SUM(S.valor_despesas),0) as Valor_despesa " +
                       "FROM caixa_movimento C(nolock) " +
                       "    INNER JOIN nf_saida S (nolock)on(s.nf_saida_id = c.nf_saida_id) "+ 
                       " WHERE c.caixa_turnos_id = @caixa_turnos_id ";
            try
            {
            using (var connection = new ConexaoSql().Open())
            using (var command = connection.CreateCommand())
            {
              command.CommandType = CommandType.Text;
              command.CommandText = sql;

              command.Parameters.Add("@caixa_turnos_id", SqlDbType.Int).Value = IdCaixaTurnos;

              
              using (var reader = command.ExecuteReader())
              {
                if (reader.HasRows)
                {
                  reader.Read();
                  _Totalacrescimo =  reader.GetDecimal(0);
                  
                }
              }
            }
            }
            catch (Exception ex)
            {
             MessageBox.Show(ex.Message,"Aviso",MessageBoxButtons.OK,MessageBoxIcon.Stop);
            }
          return _Totalacrescimo;
          
        }

        /// <summary>
        /// Sums valor_movimento straight from caixa_movimento for one shift and one tipo_movimento
        /// code, with no invoice join; inside the body, TipoMovimento names the int parameter, not
        /// this method.
        /// </summary>
        public static decimal TipoMovimento(int IdCaixaTurnos, int TipoMovimento)
        {
          decimal _valor = 0;

          string sql =" SELECT ISNULL(SUM(valor_movimento),0) AS valor "+
                      "   FROM caixa_movimento C(nolock) "+ 
                      "WHERE caixa_turnos_id = @caixa_turnos_id "+
                      " AND tipo_movimento = @tipo_movimento";
          
            try
            {
            using (var connection = new ConexaoSql().Open())
            using (var command = connection.CreateCommand())
            {
              command.CommandType = CommandType.Text;
              command.CommandText = sql;

              command.Parameters.Add("@caixa_turnos_id", SqlDbType.Int).Value = IdCaixaTurnos;
              // Both filters must match, so a code with no movements in the shift gives 0 through
              // ISNULL.
              command.Parameters.Add("@tipo_movimento", SqlDbType.Int).Value = TipoMovimento; 

              using (var reader = command.ExecuteReader())
              {
                if (reader.HasRows)
                {
                  reader.Read();
                  _valor =  reader.GetDecimal(0);
                  
                }
              }
            }
            }
            catch (Exception ex)
            {
             // As in the other totals, the failure is shown and the method still returns the
             // current value instead of throwing.
             MessageBox.Show(ex.Message,"Aviso",MessageBoxButtons.OK,MessageBoxIcon.Stop);
            }
          return _valor;
          
        }
    }
}
