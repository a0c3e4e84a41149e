/*
 * Reads and writes rows of the grupo table (groups with margins, sales commission, a menu flag and
 * a photo) over one SqlConnection supplied by the caller, and copies a group's margins and
 * commission onto its products. Inserts branch on the static settings DB.ConexaoSql.SetarConexao
 * and DesativarAutoIncrementoPM to decide whether grupo_id comes from the model under
 * IDENTITY_INSERT or is generated and read back through SCOPE_IDENTITY. Lookups and listings share
 * the column list in sSqlPadrao and map it by ordinal, turning NULLs into defaults. Further
 * methods store and read the guid_pos and guid_rallavik keys and the photo, and run
 * caller-supplied SELECTs for the mobile and POS loads. The transactional insert and update and
 * the two product updates pass failures to MsgErroException.GeraMsgException before rethrowing.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO {
    
    /// <summary>
    /// The IDao&lt;Grupo&gt; overloads without a transaction throw NotSupportedException, so
    /// callers insert and update through the overloads that take a SqlTransaction, which may be
    /// null.
    /// </summary>
    public class GrupoDAO : IDao<Grupo>, IDisposable {
        /// <summary>
        /// Shared by every command this class creates. The class never opens, closes or disposes
        /// it, so the caller must keep it open for each call and for the whole of each lazy
        /// enumeration.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Column order here is a contract, because every reader maps by ordinal: 0 grupo_id, 1
        /// nome_grupo, 2 empresa_id, then 7 to 13 are the three margins, exiber_cardapio,
        /// comissao_venda, foto and margem_bruta. Ordinals 3 to 6, the audit columns, are selected
        /// but never mapped. The trailing space lets a WHERE clause be appended directly, and
        /// NOLOCK reads can see uncommitted rows.
        /// </summary>
        private string sSqlPadrao=" SELECT grupo_id , \r\n                                      nome_grupo,  \r\n                                      empresa_id,  \r\n                                      data_cadastro,  \r\n                                      usuario_cadastro_id,  \r\n                                      data_ultima_alteracao, \r\n                                      usuario_alteracao_id ,  \r\n                                      margem_maxima ,  \r\n                                      margem_minima ,  \r\n                                      margem_padrao ,   \r\n                                      exiber_cardapio, \r\n                                      comissao_venda,  \r\n                                      foto  ,\r\n                                      margem_bruta\r\n                                      FROM grupo (NOLOCK) ";

        /// <summary>
        /// Only stores the connection; no query runs until a method is called.
        /// </summary>
        public GrupoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Holds the SQL text of an insert so the error message can show it. It lives on the
        /// instance, so it keeps its value from one call to the next.
        /// </summary>
        private string Sqltexto = "";
        #region InserirRegistro INOVAÇÃO

        /// <summary>
        /// Builds one INSERT whose shape depends on the DB.ConexaoSql settings, binds every model
        /// field, runs it on the optional transaction and returns the model. grupo_id is filled
        /// from the database only when SetarConexao is "1" and the flag is off. In every other case
        /// grupo_id stays whatever the caller set.
        /// </summary>
        public Grupo InserirRegistro(Grupo model, SqlTransaction tran)
        {
            try
            {

                // Turning IDENTITY_INSERT ON lets the statement supply an explicit value for the
                // identity column. Turning it OFF in the same batch restores the default, because
                // SQL Server allows it ON for only one table per session.
                string DesavarIdentity1="SET IDENTITY_INSERT[dbo].[grupo] ON ";
                string DesavarIdentity2 = "SET IDENTITY_INSERT[dbo].[grupo] OFF ";


                //desativar autoinc. FB //LT//PM


                string ColunaGrupoq = "";
                string ColunaGrupo = "";
                // The explicit grupo_id column is added when the flag is on or SetarConexao is
                // "2". For example, with SetarConexao "2" and the flag off, the column list starts
                // with grupo_id, @id carries model.grupo_id, and no IDENTITY_INSERT wrapping is
                // applied further down.
                if ( (DB.ConexaoSql.DesativarAutoIncrementoPM ) || (DB.ConexaoSql.SetarConexao == "2" ))
                {
                    ColunaGrupoq = " grupo_id , ";
                     ColunaGrupo = "@id , ";
                }

                // ColunaGrupoq and ColunaGrupo are either both empty or both set, which keeps the
                // column list and the VALUES list aligned. data_cadastro and the alteration
                // columns are not inserted, so they are left to the table's defaults.
                string sSQl = " INSERT INTO grupo(" + ColunaGrupoq + " empresa_id , nome_grupo , usuario_cadastro_id , margem_maxima , margem_minima , margem_padrao , exiber_cardapio, comissao_venda , foto , margem_bruta )  VALUES(" + ColunaGrupo + "  @empresa_id,  @nome_grupo, @usuario_cadastro_id , @margem_maxima , @margem_minima , @margem_padrao , @exiber_cardapio, @comissao_venda, @foto, @margem_bruta)  ";

                using (SqlCommand Command = _connection.CreateCommand())
                {
                    // With SetarConexao "1", the flag chooses between wrapping the insert in
                    // IDENTITY_INSERT and appending SET @id = SCOPE_IDENTITY(), so the generated
                    // key returns in the same batch. Sqltexto is not updated on this path.
                    Command.CommandType = CommandType.Text;


                    //desativar autoinc. FB
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            Command.CommandText = DesavarIdentity1 + sSQl + DesavarIdentity2;

                        }
                        else
                        {
                            Command.CommandText = sSQl + " SET @id = SCOPE_IDENTITY()";

                        }
                    }

                    //desativar autoinc. PM
                    else if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                    {
                        // Outside SetarConexao "1" the generated key is never read back; the flag
                        // only decides whether IDENTITY_INSERT wraps the statement.
                        Command.CommandText = DesavarIdentity1 + sSQl + DesavarIdentity2;

                        Sqltexto = DesavarIdentity1 + sSQl + DesavarIdentity2;
                    }
                    else {
                        Command.CommandText = sSQl;

                        Sqltexto = sSQl;
                    }

                    // Parameters bind by name, so the order they are added in does not have to
                    // match the SQL text.
                    Command.Parameters.Add("@margem_bruta", SqlDbType.Decimal).Value = model.margem_bruta;

                    Command.Parameters.Add("@exiber_cardapio", SqlDbType.NVarChar).Value = model.exiber_cardapio;
                    Command.Parameters.Add("@empresa_id", SqlDbType.NVarChar).Value = model.empresa_id;
                    Command.Parameters.Add("@nome_grupo", SqlDbType.NVarChar).Value = model.nome_grupo;

                    Command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                    Command.Parameters.Add("@margem_maxima", SqlDbType.Decimal).Value = model.margem_maxima;
                    Command.Parameters.Add("@margem_minima", SqlDbType.Decimal).Value = model.margem_minima;
                    Command.Parameters.Add("@margem_padrao", SqlDbType.Decimal).Value = model.margem_padrao;
                    Command.Parameters.Add("@comissao_venda", SqlDbType.Decimal).Value = model.comissao_venda;

                    // A parameter whose Value is null is not sent at all, so a missing photo is
                    // bound as DBNull.Value to store SQL NULL.
                    if (model.foto != null)
                    {
                        Command.Parameters.Add("@foto", SqlDbType.Image).Value = model.foto;
                    }
                    else
                    {
                        Command.Parameters.Add("@foto", SqlDbType.Image).Value = DBNull.Value;
                    }

                    // Without a transaction the insert autocommits. A transaction given here must
                    // belong to _connection.
                    if (tran != null)
                    {
                        Command.Transaction = tran;
                    }


                    // Only this path reads a key back. With the flag on, @id supplies the caller's
                    // grupo_id; with it off, @id is an output parameter filled by SCOPE_IDENTITY.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        //desativar autoinc. PM
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            Command.Parameters.Add("@id", SqlDbType.NVarChar).Value = model.grupo_id;
                            Command.ExecuteNonQuery();
                        }
                        else {
                            // AddWithValue with 0 makes @id an int output parameter.
                            // SCOPE_IDENTITY returns the key generated by this batch's own insert,
                            // so inserts made by triggers do not change it. Example: if the new
                            // row gets identity 57, model.grupo_id becomes 57.
                            Command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                            Command.ExecuteNonQuery();
                            model.grupo_id = Convert.ToInt32(Command.Parameters["@id"].Value);
                        } 

                        
                    }
                    //desativar autoinc. LT
                    else if (ConexaoSql.SetarConexao == "2")
                    {
                        // @id carries model.grupo_id, which reaches the grupo_id column because
                        // ColunaGrupo was included for SetarConexao "2".
                        Command.Parameters.Add("@id", SqlDbType.NVarChar).Value = model.grupo_id;
                        Command.ExecuteNonQuery();
                    }
                    else
                    {
                        // @id is used here only when the flag put the grupo_id column into the
                        // statement; otherwise the SQL has no @id placeholder.
                        Command.Parameters.Add("@id", SqlDbType.NVarChar).Value = model.grupo_id;
                        Command.ExecuteNonQuery();
                    }
                }

                // Returns the same instance that was passed in, not a copy.
                return model;


               
            }
            catch (Exception er)
            {

                // Sqltexto may hold the SQL of an earlier call when this call took the
                // SetarConexao "1" path.
                MsgErroException.GeraMsgException("Metodo : GrupoDAO.InsereRegistro\n Erro :" + er.Message + " sql "+ Sqltexto);

                throw er;

            }

        }
        #endregion



        #region AtualizarRegistro INOVAÇÃO

        /// <summary>
        /// Overwrites every editable column of the row matching model.grupo_id in a single UPDATE;
        /// data_cadastro and usuario_cadastro_id are left untouched. If no row matches, nothing is
        /// reported and the method returns normally.
        /// </summary>
        public void AtualizarRegistro(Grupo model, System.Data.SqlClient.SqlTransaction tran)
        {
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {

                    Command.CommandType = CommandType.Text;
                    Command.CommandText = " UPDATE grupo " +
                      "SET empresa_id = @empresa_id , " +
                      "         nome_grupo = @nome_grupo,  " +
                      "         data_ultima_alteracao=@data_ultima_alteracao, " +
                      "         usuario_alteracao_id=@usuario_alteracao_id , " +
                      "         exiber_cardapio=@exiber_cardapio , " +
                      "         margem_maxima=@margem_maxima , " +
                      "         margem_minima=@margem_minima , " +
                      "         margem_bruta=@margem_bruta , " +
                      "         comissao_venda=@comissao_venda , " +
                      "         foto=@foto, " +
                      "         margem_padrao=@margem_padrao   WHERE grupo_id = @grupo_id";



                    Command.Parameters.Add("@margem_bruta", SqlDbType.Decimal).Value = model.margem_bruta;
                    Command.Parameters.Add("@comissao_venda", SqlDbType.Decimal).Value = model.comissao_venda;
                    Command.Parameters.Add("@exiber_cardapio", SqlDbType.NVarChar).Value = model.exiber_cardapio;
                    Command.Parameters.Add("@margem_maxima", SqlDbType.Decimal).Value = model.margem_maxima;
                    Command.Parameters.Add("@margem_minima", SqlDbType.Decimal).Value = model.margem_minima;
                    Command.Parameters.Add("@margem_padrao", SqlDbType.Decimal).Value = model.margem_padrao;


                    Command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    Command.Parameters.Add("@nome_grupo", SqlDbType.NVarChar).Value = model.nome_grupo;
                    Command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;

                    if (model.foto != null)
                    {
                        Command.Parameters.Add("@foto", SqlDbType.Image).Value = model.foto;
                    }
                    else
                    {
                        Command.Parameters.Add("@foto", SqlDbType.Image).Value = DBNull.Value;
                    }


                    // With SetarConexao "1" the timestamp comes from the model, so the caller must
                    // set data_ultima_alteracao. Otherwise the application machine's local clock
                    // is used, not the database server's.
                    if (ConexaoSql.SetarConexao == "1")
                        Command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    else
                    {
                        System.DateTime aGora = System.DateTime.Now;
                        Command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = aGora;
                    }



                    Command.Parameters.Add("@grupo_id", SqlDbType.Int).Value = model.grupo_id;


                    // An optional transaction enlists the update; it must belong to _connection.
                    if (tran != null)
                    {
                        Command.Transaction = tran;
                    }

                    Command.ExecuteNonQuery();
                }
            }
            catch (Exception er)
            {

                MsgErroException.GeraMsgException("Metodo : GrupoDAO.InsereRegistro\n Erro :" + er.Message);

                throw er;

            }
        }

        #endregion

        #region AtualizarComissaoProdutos

        /// <summary>
        /// Copies the group's comissao_venda into produto_custo.comissao_debito for every cost row
        /// whose product has this grupo_id, using T-SQL UPDATE with FROM and a join. Example: a
        /// group 5 with comissao_venda 3.5 sets 3.5 on the cost rows of all products in group 5. No
        /// transaction is attached, so SqlClient rejects the command while a local transaction is
        /// pending on _connection.
        /// </summary>
        public void AtualizarComissaoVendaProdutos(Grupo model)
        {
            try
            {
                
                using (SqlCommand Command = _connection.CreateCommand())
                {

                    Command.CommandType = CommandType.Text;
                    Command.CommandText = " UPDATE a set a.comissao_debito = @comissao_debito " +
                        " from produto_custo a " +
                        "  INNER JOIN produto b " +
                        "  ON (a.produto_id = b.produto_id) " + 
                        "  WHERE b.grupo_id = @grupo_id";                      

                    Command.Parameters.Add("@comissao_debito", SqlDbType.Decimal).Value = model.comissao_venda;
                    Command.Parameters.Add("@grupo_id", SqlDbType.Int).Value = model.grupo_id;


                    Command.ExecuteNonQuery();
                }
            }
            catch (Exception er)
            {
                MsgErroException.GeraMsgException("Metodo : GrupoDAO.InsereRegistro\n Erro :" + er.Message);
                throw er;
            }
        }
        #endregion



        #region AtualizarComissaoProdutos

        /// <summary>
        /// Copies the group's minimum, maximum and default margins onto every produto row with this
        /// grupo_id, replacing values set per product. Products of other groups are untouched, and
        /// the same rule about pending transactions applies as in AtualizarComissaoVendaProdutos.
        /// </summary>
        public void AtualizarMargensProdutos(Grupo model)
        {
            try
            {

                using (SqlCommand Command = _connection.CreateCommand())
                {

                    Command.CommandType = CommandType.Text;
                    Command.CommandText = " UPDATE produto set margem_minima = @margem_minima, margem_maxima = @margem_maxima, margem_padrao = @margem_padrao " +                        
                        "  WHERE grupo_id = @grupo_id";

                    Command.Parameters.Add("@margem_minima", SqlDbType.Decimal).Value = model.margem_minima;
                    Command.Parameters.Add("@margem_maxima", SqlDbType.Decimal).Value = model.margem_maxima;
                    Command.Parameters.Add("@margem_padrao", SqlDbType.Decimal).Value = model.margem_padrao;
                    Command.Parameters.Add("@grupo_id", SqlDbType.Int).Value = model.grupo_id;


                    Command.ExecuteNonQuery();
                }
            }
            catch (Exception er)
            {
                MsgErroException.GeraMsgException("Metodo : GrupoDAO.InsereRegistro\n Erro :" + er.Message);
                throw er;
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Does nothing. The connection belongs to the caller, so a using block around this DAO
        /// leaves it open.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        #region ExcluirRegistro
        /// <summary>
        /// Returns true when at least one row was deleted and false when the id matched nothing.
        /// Database errors propagate to the caller unchanged.
        /// </summary>
        public bool ExcluirRegistro(Grupo model)
        {
            bool retorno = false;

            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = "DELETE FROM grupo  WHERE grupo_id=@Id";

                    Command.Parameters.Add("@Id", SqlDbType.Int).Value = model.grupo_id;

                    if (Command.ExecuteNonQuery() > 0)
                        retorno = true;
                }
            }
            catch (System.Exception er)
            {

                throw er;
            }

            return retorno;
        }

        #endregion

        #region ListaTodosRegistros
        public List<Grupo> ListaTodosRegistros(Grupo model)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region LocalizarRegistro
        /// <summary>
        /// Keys[0] is the grupo_id and must be convertible to int; an empty Keys array throws
        /// IndexOutOfRangeException. Returns null when no row matches, and otherwise a Grupo built
        /// from the first row.
        /// </summary>
        public Grupo LocalizarRegistro(params object[] Keys)
        {
            Grupo retorno = null;
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = sSqlPadrao + " WHERE grupo_id=@Id";
                    Command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = Command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new Grupo();
                            reader.Read();
                            retorno.grupo_id = reader.GetInt32(0);
                            // nome_grupo and empresa_id are read without a NULL check, so a NULL
                            // in either throws. The nullable columns fall back to 0, to "N" for
                            // exiber_cardapio and to null for foto.
                            retorno.nome_grupo = reader.GetString(1);

                            retorno.empresa_id = reader.GetInt32(2);

                            retorno.margem_maxima =!reader.IsDBNull(7)? reader.GetDecimal(7):0;
                            retorno.margem_minima = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                            retorno.margem_padrao = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0;
                            retorno.exiber_cardapio = !reader.IsDBNull(10) ? reader.GetString(10) : "N";
                            retorno.comissao_venda = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0;

                            //Imagem
                            retorno.foto = !reader.IsDBNull(12) ? (byte[])reader[12] : null;

                            retorno.margem_bruta = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0;
                        }
                    }

                }
            }
            catch (Exception er)
            {
                throw er;
            }

            return retorno;
        }





        /// <summary>
        /// Same mapping as the params overload, but the command is enlisted in Tran, so it sees
        /// rows written earlier in that transaction. Tran may be null only when no local
        /// transaction is pending on the connection.
        /// </summary>
        public Grupo LocalizarRegistro(int IdGrupo,SqlTransaction Tran)
        {
            Grupo retorno = null;
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = sSqlPadrao + " WHERE grupo_id=@Id";
                    Command.Parameters.Add("@Id", SqlDbType.Int).Value = IdGrupo;

                    Command.Transaction = Tran;

                    using (SqlDataReader reader = Command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new Grupo();
                            reader.Read();
                            retorno.grupo_id = reader.GetInt32(0);
                            retorno.nome_grupo = reader.GetString(1);

                            retorno.empresa_id = reader.GetInt32(2);

                            retorno.margem_maxima = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0;
                            retorno.margem_minima = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0;
                            retorno.margem_padrao = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0;
                            retorno.exiber_cardapio = !reader.IsDBNull(10) ? reader.GetString(10) : "N";
                            retorno.comissao_venda = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0;

                            //Imagem
                            retorno.foto = !reader.IsDBNull(12) ? (byte[])reader[12] : null;

                            retorno.margem_bruta = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0;
                        }
                    }

                }
            }
            catch (Exception er)
            {
                throw er;
            }

            return retorno;
        }
        #endregion

        #region TodosRegistros

        /// <summary>
        /// Deferred iterator: nothing runs until the caller starts enumerating. cWHERE is appended
        /// verbatim after FROM grupo (NOLOCK), so it must be valid SQL. Example: " WHERE empresa_id
        /// = 1" lists that company's groups.
        /// </summary>
        public IEnumerable<Grupo> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // An empty string returns all rows. A null cWHERE fails this test, but appending
                // null adds nothing, so it also returns all rows.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                // The reader stays open while the caller enumerates and closes when the enumerator
                // is disposed, for example when a foreach ends. Without MARS, no other command can
                // run on _connection until then.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Grupo
                        {

                            grupo_id = reader.GetInt32(0),
                            nome_grupo = reader.GetString(1),
                            empresa_id = reader.GetInt32(2),

                            margem_maxima = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,
                            margem_minima= !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,
                            margem_padrao = !reader.IsDBNull(9) ? reader.GetDecimal(9) : 0,
                            exiber_cardapio = !reader.IsDBNull(10) ? reader.GetString(10) : "N",
                            
                            comissao_venda= !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0,

                            //Imagem
                            foto=!reader.IsDBNull(12)?(byte[])reader[12]:null,

                            margem_bruta=!reader.IsDBNull(13)?reader.GetDecimal(13):0

                        };
                    }
                }
            }
        }
        #endregion


        #region CargaMobileGrupo
        public IEnumerable<CargaMobileGrupo> CargaMobileGrupo(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.CommandText = Sql;
                


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new CargaMobileGrupo
                        {

                            codgrupo = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            grupo = !reader.IsDBNull(1) ? reader.GetString(1) : "",


                        };
                    }
                }
            }
        }
        #endregion



        #region CriarGruposPOS
        /// <summary>
        /// Like CargaMobileGrupo, but also expects guid_pos as a string in column 2 and the photo
        /// as binary in column 3. NULLs in those become "" and null.
        /// </summary>
        public IEnumerable<CargaMobileGrupo> ListarGruposPOS(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.CommandText = Sql;
                


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new CargaMobileGrupo
                        {

                            codgrupo = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            grupo = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            guid_pos = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            foto = !reader.IsDBNull(3) ? (byte[])reader[3] : null

                        };
                    }
                }
            }
        }
        #endregion



        #region Metodo GUID POS

        /// <summary>
        /// These interface overloads without a transaction are not supported; callers use the
        /// overloads that take a SqlTransaction.
        /// </summary>
        public Grupo InserirRegistro(Grupo model)
        {
            throw new NotSupportedException();
        }

        public void AtualizarRegistro(Grupo model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// ExecuteScalar returns null when no row matches and DBNull when guid_pos is NULL; both
        /// cases give "".
        /// </summary>
        public string BuscarGuidPOS(int grupoId)
        {
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = "SELECT guid_pos FROM grupo WHERE grupo_id = @grupo_id";
                    Command.Parameters.Add("@grupo_id", SqlDbType.Int).Value = grupoId;

                    object result = Command.ExecuteScalar();
                    return result != null && result != DBNull.Value ? result.ToString() : "";
                }
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        /// <summary>
        /// Stores guid_pos for one group, which BuscarGuidPOS reads back. A grupoId with no row
        /// updates nothing and raises no error.
        /// </summary>
        public void AtualizarGuidPOS(int grupoId, string guidPOS)
        {
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = @"UPDATE grupo 
                                          SET guid_pos = @guid_pos 
                                          WHERE grupo_id = @grupo_id";
                    
                    Command.Parameters.Add("@guid_pos", SqlDbType.VarChar, 50).Value = guidPOS;
                    Command.Parameters.Add("@grupo_id", SqlDbType.Int).Value = grupoId;
                    
                    Command.ExecuteNonQuery();
                }
            }
            catch (Exception er)
            {
                throw er;
            }
        }
        #endregion

        #region Metodos Rallavik

        /// <summary>
        /// Returns every grupo row with only grupo_id, nome_grupo and guid_rallavik set. A NULL
        /// guid becomes "", while a NULL nome_grupo throws.
        /// </summary>
        public IEnumerable<Grupo> ListarGruposParaEnviarRallavik(int idEmpresa)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = "SELECT grupo_id, nome_grupo, guid_rallavik FROM grupo (NOLOCK)";
                
                command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = idEmpresa;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Grupo
                        {
                            grupo_id = reader.GetInt32(0),
                            nome_grupo = reader.GetString(1),
                            guid_rallavik = reader.IsDBNull(2) ? "" : reader.GetString(2)
                        };
                    }
                }
            }
        }


        /// <summary>
        /// Lists only the groups of idEmpresa whose guid_rallavik is still NULL. After
        /// AtualizarGuidRallavik stores a guid for a group, that group no longer appears here.
        /// </summary>
        public IEnumerable<Grupo> ListarGruposPendentesRallavik(int idEmpresa)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = "SELECT grupo_id, nome_grupo FROM grupo (NOLOCK) WHERE empresa_id = @empresa_id AND guid_rallavik IS NULL";
                
                command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = idEmpresa;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Grupo
                        {
                            grupo_id = reader.GetInt32(0),
                            nome_grupo = reader.GetString(1)
                        };
                    }
                }
            }
        }
        /// <summary>
        /// A grupoId with no row updates nothing and raises no error.
        /// </summary>
        public void AtualizarGuidRallavik(int grupoId, string guidRallavik)
        {
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = @"UPDATE grupo 
                                          SET guid_rallavik = @guid_rallavik 
                                          WHERE grupo_id = @grupo_id";
                    
                    Command.Parameters.Add("@guid_rallavik", SqlDbType.VarChar, 50).Value = guidRallavik;
                    Command.Parameters.Add("@grupo_id", SqlDbType.Int).Value = grupoId;
                    
                    Command.ExecuteNonQuery();
                }
            }
            catch (Exception er)
            {
                throw er;
            }
        }
        #endregion


        #region Verificar Foto Grupo

        /// <summary>
        /// Lista grupos que precisam de foto (foto NULL ou vazia)
        /// mesmo que já tenham GUID
        /// </summary>
        public IEnumerable<CargaMobileGrupo> ListarGruposSemFoto()
        {
            // Each row becomes a CargaMobileGrupo without a photo; a NULL id, name or guid_pos
            // becomes 0 or "".
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = @"SELECT grupo_id, nome_grupo, guid_pos 
                                FROM grupo (NOLOCK) 
                                WHERE exiber_cardapio = 'S' and foto IS NULL 
                                   OR DATALENGTH(foto) = 0";

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new CargaMobileGrupo
                        {
                            codgrupo = reader.IsDBNull(0) ? 0 : reader.GetInt32(0),
                            grupo = reader.IsDBNull(1) ? "" : reader.GetString(1),
                            guid_pos = reader.IsDBNull(2) ? "" : reader.GetString(2)
                        };
                    }
                }
            }
        }
        

        
        /// <summary>
        /// Atualiza a foto de um grupo.
        /// </summary>
        public void GravarFotoGrupo(int grupoId, byte[] foto)
        {
            // There is no try/catch, so failures reach the caller without being logged. foto must
            // not be null, because no DBNull substitution is made. An empty array stores a
            // zero-length value, which ListarGruposSemFoto still returns.
            using (SqlCommand Command = _connection.CreateCommand())
            {
                Command.CommandType = CommandType.Text;
                Command.CommandText = @"UPDATE grupo 
                                SET foto = @foto 
                                WHERE grupo_id = @grupo_id";

                Command.Parameters.Add("@foto", SqlDbType.VarBinary).Value = foto;
                Command.Parameters.Add("@grupo_id", SqlDbType.Int).Value = grupoId;

                Command.ExecuteNonQuery();
            }
        }
        #endregion

    }
}
