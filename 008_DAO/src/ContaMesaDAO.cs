using DB;
using POJOS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace DAO
{
    /// <summary>
    /// Holds no state beyond the connection and the fixed SELECT text. Each method creates its own
    /// command and disposes it when done, so calls on one instance can run one after another.
    /// </summary>
    public class ContaMesaDAO
    {
        /// <summary>
        /// Shared by every method. No method opens it itself, so ExecuteNonQuery and ExecuteReader
        /// need it already open; SqlDataAdapter.Fill in getDataTable is the one path that opens it
        /// when it is closed. When a local transaction is pending on it, ADO.NET rejects any
        /// command that does not carry that transaction.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Common SELECT for the lookups. Readers address its columns by ordinal 0 to 25, e.g.
        /// ordinal 4 is the seller name from the V join and 20 is M.status_mesa, so inserting or
        /// reordering a column here shifts every mapping below. The inner joins drop any account
        /// whose vendedor_id, pessoa_id or nome_mesa has no matching pessoa or mesa row, so such an
        /// account is never found. The text ends without a trailing space, so appended WHERE text
        /// must start with one.
        /// </summary>
        string sSqlPadrao = " SELECT  C.conta_mesa_id ,  C.nome_mesa ,  C.data_movimento,  C.vendedor_id,  v.nome_pessoa AS vendedor ,  C.guia_id,  C.pessoa_id,  C.turno_id,  C.subtotal,  C.valor_taxa_servico,  C.valor_couvert,  C.valor_desconto,  C.valor_gorjeta,  C.valor_total  ,  C.conta_mesa_status ,   C.nf_saida_id,  C.data_cadastro,  C.usuario_cadastro_id,  C.data_ultima_alteracao,  C.usuario_alteracao_id  ,  M.status_mesa,  C.quantidade_pessoas ,  C.taxa_entrega,  C.tipo_mesa,  p.nome_pessoa,   M.setor_id   FROM  conta_mesa  C (NOLOCk)   INNER JOIN pessoa V (NOLOCk)  ON (V.pessoa_id = C.vendedor_id)   INNER JOIN pessoa P (NOLOCk)  ON (P.pessoa_id = C.pessoa_id)   INNER JOIN mesa M (NOLOCK) ON (M.nome_mesa =  C.nome_mesa )";

        /// <summary>
        /// Stores the caller's connection without checking or opening it.
        /// </summary>
        public ContaMesaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Insere um registro de ContaMesa no banco de dados SQL Server
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ContaMesa InserirRegistro(ContaMesa model, SqlTransaction tran)
        {
            // Inserts a new account, writes the generated key back into the same model and returns
            // that model. The batch runs the INSERT and then assigns SCOPE_IDENTITY() to the
            // output parameter @id, so the key read is the identity produced in this statement's
            // scope. Totals, status and the other columns left out of the column list get whatever
            // the table supplies for them.
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" INSERT INTO conta_mesa  (nome_mesa ,  data_movimento ,  vendedor_id ,  guia_id ,  pessoa_id ,  quantidade_pessoas ,  turno_id ,  empresa_id , taxa_entrega,   tipo_mesa,   usuario_cadastro_id ) VALUES  (@nome_mesa ,  @data_movimento ,  @vendedor_id ,  @guia_id ,  @pessoa_id ,  @quantidade_pessoas,  @turno_id ,  @empresa_id ,  @taxa_entrega,   @tipo_mesa,   @usuario_cadastro_id ) SET @id = SCOPE_IDENTITY()";

                    // Declared without the @ prefix, unlike the other parameters; SqlClient still
                    // binds it to @tipo_mesa in the text.
                    cmd.Parameters.Add("tipo_mesa", SqlDbType.NVarChar).Value = model.tipo_mesa;
                    cmd.Parameters.Add("@taxa_entrega", SqlDbType.Decimal).Value = model.taxa_entrega;
                    
                    cmd.Parameters.Add("@nome_mesa", SqlDbType.NVarChar).Value = model.nome_mesa;
                    // A SqlParameter whose Value is null counts as not supplied and makes the
                    // batch fail, so a missing date has to be sent as DBNull.Value.
                    if (model.data_movimento.HasValue)
                    {
                        cmd.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = model.data_movimento;
                    }
                    else
                    {
                        cmd.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    cmd.Parameters.Add("@quantidade_pessoas", SqlDbType.Int).Value = model.quantidade_pessoas;
                    
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;                    
                    cmd.Parameters.Add("@vendedor_id", SqlDbType.Int).Value = model.vendedor_id;
                    cmd.Parameters.Add("@guia_id", SqlDbType.Int).Value = model.guia_id;
                    
                    cmd.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    cmd.Parameters.Add("@turno_id", SqlDbType.Int).Value = model.turno_id;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // AddWithValue with 0 infers an Int parameter; marking it Output lets SQL
                    // Server hand back the identity through it after the INSERT.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // Pass null when the connection has no pending transaction, or that
                    // transaction when it has one; a command without it would be rejected in that
                    // case.
                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }
                    cmd.ExecuteNonQuery();
                    // Convert.ToInt32 turns the returned value into the key; an identity of 57
                    // leaves model.conta_mesa_id = 57.
                    model.conta_mesa_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a constraint violation, reaches the caller, and the model's
                // id keeps the value it had before the call.
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Sums quantidade * preco_venda over the account's items and returns the result as the
        /// single element of an ArrayList, boxed as decimal. For items 2 x 10.50 and 1 x 5.00 the
        /// element is 26.00m; read it as element 0 and cast to decimal.
        /// </summary>
        public ArrayList Totais(SqlTransaction Tran, int IdContaMesa)
        {
            string cSQL = " SELECT  sum(quantidade * preco_venda) AS sub_total " +
                          $" FROM conta_mesa_itens (NOLOCK) WHERE conta_mesa_id = @conta_mesa_id  ";

            ArrayList myList = new ArrayList();

            try
            {                

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = cSQL;

                    command.Parameters.Add("@conta_mesa_id", SqlDbType.Int).Value = IdContaMesa;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }


                    using (SqlDataReader reader = command.ExecuteReader())
                    {

                        // An aggregate without GROUP BY returns exactly one row even when no item
                        // matches, so the list gets one element; SUM over no rows is NULL, which
                        // becomes 0m here.
                        if (reader.HasRows)
                        {
                            reader.Read();
                            myList.Add(!reader.IsDBNull(0) ? reader.GetDecimal(0) : 0m);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors reach the caller; the list is only returned after the read succeeded.
                throw ex;
            }
            return myList;
        }

        /// <summary>
        /// Atualiza registro de ContaMesa no Banco de Dados SQL Server
        /// </summary>
        /// <param name="model"></param>
        public void AtualizarRegistro(ContaMesa model, SqlTransaction Tran)
        {
            // Overwrites every column in the SET list of the row whose conta_mesa_id equals
            // model.conta_mesa_id with the model's current values, so a model not loaded first,
            // for example with LocalizarRegistroContaMesaId, overwrites stored totals and links
            // with whatever it holds. empresa_id, data_cadastro and usuario_cadastro_id are not in
            // the list and keep their stored values. An unknown id updates zero rows and raises no
            // error.
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = $" UPDATE conta_mesa " +
                                      $"   SET   nome_mesa = @nome_mesa,      guia_id = @guia_id," +
                                      $"      pessoa_id = @pessoa_id,      quantidade_pessoas = @quantidade_pessoas," +
                                      $"      nf_saida_id = @nf_saida_id,     subtotal = @subtotal," +
                                      $"     valor_taxa_servico = @valor_taxa_servico,     taxa_entrega = @taxa_entrega," +
                                      $"     valor_couvert = @valor_couvert,     valor_desconto = @valor_desconto," +
                                      $"     valor_gorjeta = @valor_gorjeta,     valor_total = @valor_total," +
                                      $"     conta_mesa_status = @conta_mesa_status," +
                                      $"   tipo_mesa = @tipo_mesa," +
                                      $"   data_ultima_alteracao = @data_ultima_alteracao," +

                                      $"     data_movimento = @data_movimento,     turno_id = @turno_id ," +
                                      $"     usuario_alteracao_id = @usuario_alteracao_id,     vendedor_id = @vendedor_id " +
                                      $"     WHERE conta_mesa_id = @conta_mesa_id";

                    cmd.Parameters.Add("tipo_mesa", SqlDbType.NVarChar).Value = model.tipo_mesa;
                    cmd.Parameters.Add("@taxa_entrega", SqlDbType.Decimal).Value = model.taxa_entrega;
                    
                    cmd.Parameters.Add("@conta_mesa_status", SqlDbType.NVarChar).Value = model.conta_mesa_status;
                    cmd.Parameters.Add("@nome_mesa", SqlDbType.NVarChar).Value = model.nome_mesa;
                    cmd.Parameters.Add("@subtotal", SqlDbType.Decimal).Value = model.subtotal;
                    cmd.Parameters.Add("@valor_taxa_servico", SqlDbType.Decimal).Value = model.valor_taxa_servico;
                    cmd.Parameters.Add("@valor_couvert", SqlDbType.Decimal).Value = model.valor_couvert;
                    cmd.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    cmd.Parameters.Add("@valor_gorjeta", SqlDbType.Decimal).Value = model.valor_gorjeta;
                    cmd.Parameters.Add("@valor_total", SqlDbType.Decimal).Value = model.valor_total;
                    cmd.Parameters.Add("@guia_id", SqlDbType.Int).Value = model.guia_id;
                    cmd.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    cmd.Parameters.Add("@vendedor_id", SqlDbType.Int).Value = model.vendedor_id;
                    cmd.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    cmd.Parameters.Add("@quantidade_pessoas", SqlDbType.Int).Value = model.quantidade_pessoas;
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    cmd.Parameters.Add("@conta_mesa_id", SqlDbType.Int).Value = model.conta_mesa_id;
                    cmd.Parameters.Add("@turno_id", SqlDbType.Int).Value = model.turno_id;
                    // Casting to object boxes the nullable: a DateTime? without a value boxes to
                    // null, so ?? substitutes DBNull.Value and the column becomes NULL, while a
                    // set date is sent unchanged.
                    cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = (object)model.data_ultima_alteracao ?? DBNull.Value;

                    cmd.Parameters.Add("@data_movimento", SqlDbType.DateTime).Value = (object)model.data_movimento ?? DBNull.Value;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets the status code and the nf_saida_id link in one statement, so both change together;
        /// the status string is whatever the caller passes. An id that matches no row is not
        /// reported.
        /// </summary>
        public void AtualizaStatusMesaNfSaidaId(int IdMesaConta, int nf_saida_id, string StatusMesa, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = $" UPDATE conta_mesa " +
                                      $"   SET  conta_mesa_status = @conta_mesa_status," +
                                      $"  nf_saida_id = @nf_saida_id " +
                                      $"   WHERE conta_mesa_id = @conta_mesa_id";

                    cmd.Parameters.Add("@conta_mesa_status", SqlDbType.NVarChar).Value = StatusMesa;
                    cmd.Parameters.Add("@conta_mesa_id", SqlDbType.Int).Value = IdMesaConta;
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = nf_saida_id;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Changes only the status column of one account; nf_saida_id and every other column stay
        /// as they are.
        /// </summary>
        public void AtualizaStatusMesa(int IdMesaConta, string StatusMesa, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = $" UPDATE conta_mesa " +
                                      $"   SET  conta_mesa_status = @conta_mesa_status " +                                      
                                      $"   WHERE conta_mesa_id = @conta_mesa_id";

                    cmd.Parameters.Add("@conta_mesa_status", SqlDbType.NVarChar).Value = StatusMesa;
                    cmd.Parameters.Add("@conta_mesa_id", SqlDbType.Int).Value = IdMesaConta;
                    
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reverses an account: status goes back to the literal 'N', nf_saida_id is reset to 0 and
        /// the table name is replaced by NomeMesa. Afterwards the row again matches the 'N' filters
        /// of LocalizarContaMesaDestino, ExcluirRegistro and ExcluirMesa, and
        /// LocalizarRegistroContaPorNfSaidaId with the old nf id no longer finds it.
        /// </summary>
        public void EstornarContaMesa(int IdMesaConta, string NomeMesa, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = $" UPDATE conta_mesa " +
                                      $"   SET  conta_mesa_status = 'N', " +
                                      $"  nf_saida_id  = 0," +
                                      $"  nome_mesa = @nome_mesa " +
                                      $"   WHERE conta_mesa_id = @conta_mesa_id";

                    cmd.Parameters.Add("@conta_mesa_id", SqlDbType.Int).Value = IdMesaConta;
                    cmd.Parameters.Add("@nome_mesa", SqlDbType.NVarChar).Value = NomeMesa;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        

        /// <summary>
        /// Marks every slip of a table not yet marked with baixado = 'S'. Rows whose baixado is
        /// NULL are not matched, since NULL &lt;&gt; 'S' is not true in SQL. Returns true whenever
        /// the statement runs, even if no row changed, and false on any exception, which is not
        /// passed on; a caller that wants its transaction undone on failure has to check the result
        /// and roll back itself.
        /// </summary>
        public bool BaixaComandas(string Mesa, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = $" UPDATE comandas " +
                                      $"   SET  baixado = 'S' " +
                                      $"  WHERE mesa = @mesa and baixado <> 'S'";
                    cmd.Parameters.Add("@mesa", SqlDbType.NVarChar).Value = Mesa;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Updates the people count of one account. It takes no transaction, so while one is
        /// pending on the shared connection the command is rejected and the method returns false.
        /// As in BaixaComandas, exceptions turn into false and an unknown id still returns true.
        /// </summary>
        public bool AtualizaQuantidadePessoas(int IdContaMesa, int qtePessoas)
        {
            try
            {

                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = $" UPDATE conta_mesa " +
                                      $"   SET  quantidade_pessoas = @qtePessoas " +
                                      $"  WHERE conta_mesa_id= @IdContaMesa";
                    cmd.Parameters.Add("@IdContaMesa", SqlDbType.Int).Value = IdContaMesa;                    
                    cmd.Parameters.Add("@qtePessoas", SqlDbType.Int).Value = qtePessoas;
                    
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Deletes only slips of the table already marked baixado = 'S', so it removes just what
        /// BaixaComandas marked; run before that, it leaves unmarked slips in place. Returns true
        /// when at least one row was deleted and false when none matched; errors reach the caller.
        /// </summary>
        public bool ExcluirRegistroComandas(string mesa, SqlTransaction Tran)
        {
            bool isSuccess = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM comandas WHERE baixado = 'S' AND mesa=@mesa";
                    cmd.Parameters.Add("@mesa", SqlDbType.NVarChar).Value = mesa;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    int nOCorrencias = cmd.ExecuteNonQuery();
                    if (nOCorrencias > 0)
                    {
                        isSuccess = true;
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return isSuccess;
        }

        /// <summary>
        /// Exclui um registro de ContaMesa no banco de dados SQL Server
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool ExcluirRegistro(ContaMesa model, SqlTransaction Tran)
        {
            // Deletes the account only while its status is 'N'; any other status or an unknown id
            // deletes nothing and yields false. Only model.conta_mesa_id is read from the model.
            bool isSuccess = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM conta_mesa  WHERE conta_mesa_id=@conta_mesa_id and  conta_mesa_status = 'N'";
                    cmd.Parameters.Add("@conta_mesa_id", SqlDbType.Int).Value = model.conta_mesa_id;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    
                    int nOCorrencias = cmd.ExecuteNonQuery();
                    if (nOCorrencias > 0)
                    {
                        isSuccess = true;
                    }
                    
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return isSuccess;
        }

        /// <summary>
        /// Deletes every 'N' account carrying this table name within one empresa and returns true
        /// if one or more rows went. Rows of other empresas with the same name are untouched.
        /// </summary>
        public bool ExcluirMesa(string NomeMesa, int empresa_id, SqlTransaction Tran)
        {
            bool isSuccess = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM conta_mesa  WHERE nome_mesa=@nome_mesa and  conta_mesa_status = 'N' and empresa_id=@empresa_id";
                    cmd.Parameters.Add("@nome_mesa", SqlDbType.NVarChar).Value = NomeMesa;
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresa_id;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    
                    int nOCorrencias = cmd.ExecuteNonQuery();
                    if (nOCorrencias > 0)
                    {
                        isSuccess = true;
                    }
                    
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return isSuccess;
        }

        /// <summary>
        /// Localiza conta_mesa no Banco de dados SQL Server
        /// </summary>
        /// <param name="Keys"></param>
        /// <returns></returns>
        public ContaMesa LocalizarRegistroContaMesaId(params Object[] Keys)
        {
            // Only Keys[0] is used, as the conta_mesa_id, and an empty call throws
            // IndexOutOfRangeException before any query runs. Returns null when no row matches,
            // otherwise an object filled from the first row.
            ContaMesa _model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE  C.conta_mesa_id=@Id";                    
                    // The object value goes into an Int parameter; a value SqlClient cannot
                    // convert makes ExecuteReader throw.
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // Only the first row is read. Ordinals read without an IsDBNull check (0,
                        // 1, 3 to 7, 10, 13, 14 and 20) throw SqlNullValueException when the
                        // column is NULL; the checked ones fall back to 0, null, "" or "M".
                        if (reader.HasRows)
                        {
                            _model = new ContaMesa();
                            reader.Read();
                            _model.conta_mesa_id = reader.GetInt32(0);
                            _model.nome_mesa = reader.GetString(1);
                            _model.data_movimento = !reader.IsDBNull(2) ? reader.GetDateTime(2) : (DateTime?)null;                            
                            _model.vendedor_id = reader.GetInt32(3);
                            _model.nome_vendedor = reader.GetString(4);
                            _model.guia_id = reader.GetInt32(5);
                            _model.pessoa_id = reader.GetInt32(6);
                            _model.turno_id = reader.GetInt32(7);                            
                            _model.subtotal = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                            _model.valor_taxa_servico = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0;                            
                            _model.valor_couvert = reader.GetDecimal(10);
                            _model.valor_desconto = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0;
                            _model.valor_gorjeta = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0;
                            _model.valor_total = reader.GetDecimal(13);
                            _model.conta_mesa_status = reader.GetString(14);
                            _model.nf_saida_id = !reader.IsDBNull(15) ? reader.GetInt32(15) : 0;
                            _model.data_cadastro = !reader.IsDBNull(16) ? reader.GetDateTime(16) : (DateTime?)null;
                            _model.usuario_cadastro_id = !reader.IsDBNull(17) ? reader.GetInt32(17) : 0;
                            _model.data_ultima_alteracao = !reader.IsDBNull(18) ? reader.GetDateTime(18) : (DateTime?)null;
                            _model.usuario_alteracao_id = !reader.IsDBNull(19) ? reader.GetInt32(19) : 0;
                            _model.status_mesa = reader.GetString(20);
                            _model.quantidade_pessoas = !reader.IsDBNull(21) ? reader.GetInt32(21) : 0;
                            _model.taxa_entrega = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0;
                            _model.tipo_mesa = !reader.IsDBNull(23) ? reader.GetString(23) : "M";
                            _model.nome_pessoa = !reader.IsDBNull(24) ? reader.GetString(24) : "";
                            _model.setor_id = !reader.IsDBNull(25) ? reader.GetInt32(25) : 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return _model;
        }

        /// <summary>
        /// Finds an account by its nf_saida_id. Several rows can share the value, for instance 0
        /// after EstornarContaMesa resets it, and with no ORDER BY the row read first is not
        /// defined.
        /// </summary>
        public ContaMesa LocalizarRegistroContaPorNfSaidaId(params Object[] Keys)
        {
            ContaMesa _model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE  C.nf_saida_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            _model = new ContaMesa();
                            reader.Read();
                            _model.conta_mesa_id = reader.GetInt32(0);
                            _model.nome_mesa = reader.GetString(1);
                            _model.data_movimento = !reader.IsDBNull(2) ? reader.GetDateTime(2) : (DateTime?)null;                            
                            _model.vendedor_id = reader.GetInt32(3);
                            _model.nome_vendedor = reader.GetString(4);
                            _model.guia_id = reader.GetInt32(5);
                            _model.pessoa_id = reader.GetInt32(6);
                            _model.turno_id = reader.GetInt32(7);                            
                            _model.subtotal = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                            _model.valor_taxa_servico = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0;                            
                            _model.valor_couvert = reader.GetDecimal(10);
                            _model.valor_desconto = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0;
                            _model.valor_gorjeta = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0;
                            _model.valor_total = reader.GetDecimal(13);
                            _model.conta_mesa_status = reader.GetString(14);
                            _model.nf_saida_id = !reader.IsDBNull(15) ? reader.GetInt32(15) : 0;
                            _model.data_cadastro = !reader.IsDBNull(16) ? reader.GetDateTime(16) : (DateTime?)null;
                            _model.usuario_cadastro_id = !reader.IsDBNull(17) ? reader.GetInt32(17) : 0;
                            _model.data_ultima_alteracao = !reader.IsDBNull(18) ? reader.GetDateTime(18) : (DateTime?)null;
                            _model.usuario_alteracao_id = !reader.IsDBNull(19) ? reader.GetInt32(19) : 0;
                            _model.status_mesa = reader.GetString(20);
                            _model.quantidade_pessoas = !reader.IsDBNull(21) ? reader.GetInt32(21) : 0;
                            _model.taxa_entrega = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0;
                            _model.tipo_mesa = !reader.IsDBNull(23) ? reader.GetString(23) : "M";
                            _model.nome_pessoa = !reader.IsDBNull(24) ? reader.GetString(24) : "";                            
                            _model.setor_id = !reader.IsDBNull(25) ? reader.GetInt32(25) : 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return _model;
        }

        /// <summary>
        /// Looks up by empresa, table name and a caller-given status code, and returns null when
        /// nothing matches; of several matches the first one read is returned, in no defined order.
        /// </summary>
        public ContaMesa LocalizarRegistro(string mesa, string status_conta, int empresa_id)
        {
            ContaMesa _model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE  C.empresa_id = @empresa_id and C.nome_mesa=@Id AND   C.conta_mesa_status = @status_conta ";
                    cmd.Parameters.Add("@Id", SqlDbType.NVarChar).Value = mesa;
                    cmd.Parameters.Add("@status_conta", SqlDbType.NVarChar).Value = status_conta;
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresa_id;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            _model = new ContaMesa();
                            reader.Read();
                            _model.conta_mesa_id = reader.GetInt32(0);
                            _model.nome_mesa = reader.GetString(1);
                            _model.data_movimento = !reader.IsDBNull(2) ? reader.GetDateTime(2) : (DateTime?)null;                            
                            _model.vendedor_id = reader.GetInt32(3);
                            _model.nome_vendedor = reader.GetString(4);
                            _model.guia_id = reader.GetInt32(5);
                            _model.pessoa_id = reader.GetInt32(6);
                            _model.turno_id = reader.GetInt32(7);                            
                            _model.subtotal = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                            _model.valor_taxa_servico = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0;                            
                            _model.valor_couvert = reader.GetDecimal(10);
                            _model.valor_desconto = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0;
                            _model.valor_gorjeta = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0;
                            _model.valor_total = reader.GetDecimal(13);
                            _model.conta_mesa_status = reader.GetString(14);
                            _model.nf_saida_id = !reader.IsDBNull(15) ? reader.GetInt32(15) : 0;
                            _model.data_cadastro = !reader.IsDBNull(16) ? reader.GetDateTime(16) : (DateTime?)null;
                            _model.usuario_cadastro_id = !reader.IsDBNull(17) ? reader.GetInt32(17) : 0;
                            _model.data_ultima_alteracao = !reader.IsDBNull(18) ? reader.GetDateTime(18) : (DateTime?)null;
                            _model.usuario_alteracao_id = !reader.IsDBNull(19) ? reader.GetInt32(19) : 0;
                            _model.status_mesa = reader.GetString(20);
                            _model.quantidade_pessoas = !reader.IsDBNull(21) ? reader.GetInt32(21) : 0;
                            _model.taxa_entrega = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0;
                            _model.tipo_mesa = !reader.IsDBNull(23) ? reader.GetString(23) : "M";
                            _model.nome_pessoa = !reader.IsDBNull(24) ? reader.GetString(24) : "";
                            _model.setor_id = !reader.IsDBNull(25) ? reader.GetInt32(25) : 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return _model;
        }

        /// <summary>
        /// Same query shape as LocalizarRegistro with the status fixed to 'N'; returns null when
        /// the table has no such account in that empresa.
        /// </summary>
        public ContaMesa LocalizarContaMesaDestino(string NomeMesa, int IdEmpresa)
        {
            ContaMesa _model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE  C.nome_mesa=@nome_mesa  AND   C.conta_mesa_status = 'N' and C.empresa_id=@IdEmpresa" ;
                    cmd.Parameters.Add("@nome_mesa", SqlDbType.NVarChar).Value = NomeMesa;
                    cmd.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = IdEmpresa;                    
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            _model = new ContaMesa();
                            reader.Read();
                            _model.conta_mesa_id = reader.GetInt32(0);
                            _model.nome_mesa = reader.GetString(1);
                            _model.data_movimento = !reader.IsDBNull(2) ? reader.GetDateTime(2) : (DateTime?)null;                            
                            _model.vendedor_id = reader.GetInt32(3);
                            _model.nome_vendedor = reader.GetString(4);
                            _model.guia_id = reader.GetInt32(5);
                            _model.pessoa_id = reader.GetInt32(6);
                            _model.turno_id = reader.GetInt32(7);                            
                            _model.subtotal = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                            _model.valor_taxa_servico = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0;                            
                            _model.valor_couvert = reader.GetDecimal(10);
                            _model.valor_desconto = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0;
                            _model.valor_gorjeta = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0;
                            _model.valor_total = reader.GetDecimal(13);
                            _model.conta_mesa_status = reader.GetString(14);
                            _model.nf_saida_id = !reader.IsDBNull(15) ? reader.GetInt32(15) : 0;
                            _model.data_cadastro = !reader.IsDBNull(16) ? reader.GetDateTime(16) : (DateTime?)null;
                            _model.usuario_cadastro_id = !reader.IsDBNull(17) ? reader.GetInt32(17) : 0;
                            _model.data_ultima_alteracao = !reader.IsDBNull(18) ? reader.GetDateTime(18) : (DateTime?)null;
                            _model.usuario_alteracao_id = !reader.IsDBNull(19) ? reader.GetInt32(19) : 0;
                            _model.status_mesa = reader.GetString(20);
                            _model.quantidade_pessoas = !reader.IsDBNull(21) ? reader.GetInt32(21) : 0;
                            _model.taxa_entrega = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0;
                            _model.tipo_mesa = !reader.IsDBNull(23) ? reader.GetString(23) : "M";
                            _model.nome_pessoa = !reader.IsDBNull(24) ? reader.GetString(24) : "";
                            _model.setor_id = !reader.IsDBNull(25) ? reader.GetInt32(25) : 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return _model;
        }

        /// <summary>
        /// Runs whatever SQL text it receives and returns every result row in a DataTable.
        /// SqlDataAdapter.Fill opens the connection when it is closed and closes it again
        /// afterwards, so unlike the other methods this one also works on a closed connection. No
        /// transaction is attached, so it is rejected while one is pending on the connection.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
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
        /// Maps rows of a caller-built query into Comanda objects, so the query must return columns
        /// in the order read here: comanda_id, produto_id read as a string, garcon_id, guia_id,
        /// quantidade, preco_venda, quantidade_pessoas, mesa, lugar, obs, lista_pizza and
        /// data_cadastro. As an iterator nothing runs until enumeration starts; the reader then
        /// stays open on the shared connection until enumeration ends or the enumerator is
        /// disposed, and other commands on that connection fail meanwhile unless it allows multiple
        /// active result sets.
        /// </summary>
        public IEnumerable<Comanda> ListarComandas(string cSQL)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = cSQL;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Comanda _model = new Comanda
                        {
                            comanda_id = reader.GetInt32(0),
                            produto_id = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            garcon_id = !reader.IsDBNull(2) ? reader.GetInt32(2) : 0,
                            guia_id = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0,
                            quantidade = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            preco_venda = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            quantidade_pessoas = !reader.IsDBNull(6) ? reader.GetInt32(6) : 0,  
                            mesa = !reader.IsDBNull(7) ? reader.GetString(7) : "",
                            lugar = !reader.IsDBNull(8) ? reader.GetString(8) : "",                            
                            obs = !reader.IsDBNull(9) ? reader.GetString(9) : "",
                            lista_pizza = !reader.IsDBNull(10) ? reader.GetString(10) : "",

                            data_cadastro = !reader.IsDBNull(11) ? reader.GetDateTime(11) : (DateTime?)null,
                        };
                        yield return _model;
                    }
                }
            }
        }

        /// <summary>
        /// Streams every account matching sSqlPadrao plus cWHERE, which is appended verbatim and so
        /// must begin with a space, e.g. " WHERE C.conta_mesa_status = 'N'". An empty string
        /// returns every joined row, and null gives the same text, since concatenating null adds
        /// nothing. Like ListarComandas it runs only when enumerated and keeps a reader open on the
        /// connection meanwhile.
        /// </summary>
        public IEnumerable<ContaMesa> TodosRegistros(string cWHERE)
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
                        ContaMesa _model = new ContaMesa
                        {
                            conta_mesa_id = reader.GetInt32(0),
                            nome_mesa = reader.GetString(1),
                            data_movimento = !reader.IsDBNull(2) ? reader.GetDateTime(2) : (DateTime?)null,                            
                            vendedor_id = reader.GetInt32(3),
                            nome_vendedor = reader.GetString(4),
                            guia_id = reader.GetInt32(5),
                            pessoa_id = reader.GetInt32(6),
                            turno_id = reader.GetInt32(7),                            
                            subtotal = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,
                            valor_taxa_servico = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0,                            
                            valor_couvert = reader.GetDecimal(10),
                            valor_desconto = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0,
                            valor_gorjeta = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0,
                            valor_total = reader.GetDecimal(13),
                            conta_mesa_status = reader.GetString(14),
                            nf_saida_id = !reader.IsDBNull(15) ? reader.GetInt32(15) : 0,
                            data_cadastro = !reader.IsDBNull(16) ? reader.GetDateTime(16) : (DateTime?)null,
                            usuario_cadastro_id = !reader.IsDBNull(17) ? reader.GetInt32(17) : 0,
                            data_ultima_alteracao = !reader.IsDBNull(18) ? reader.GetDateTime(18) : (DateTime?)null,
                            usuario_alteracao_id = !reader.IsDBNull(19) ? reader.GetInt32(19) : 0,
                            status_mesa = reader.GetString(20),
                            quantidade_pessoas = !reader.IsDBNull(21) ? reader.GetInt32(21) : 0,
                            taxa_entrega = !reader.IsDBNull(22) ? reader.GetDecimal(22) : 0,
                            tipo_mesa = !reader.IsDBNull(23) ? reader.GetString(23) : "",
                            nome_pessoa = !reader.IsDBNull(24) ? reader.GetString(24) : "",                            
                            setor_id = !reader.IsDBNull(25) ? reader.GetInt32(25) : 0,
                        };
                        // Each row is handed out as soon as it is mapped, so a NULL in an
                        // unchecked ordinal throws partway through, after earlier rows were
                        // already yielded.
                        yield return _model;
                    }
                }
            }
        }


    }
}
