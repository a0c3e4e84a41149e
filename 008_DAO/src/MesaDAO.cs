/*
 * Manages mesa rows through a SqlConnection owned by the caller. It inserts rows, updates whole
 * rows or only the status, deletes by id or in bulk per empresa_id, and looks rows up by id, by
 * name within an empresa_id or by an appended clause. Reads start from sSqlPadrao, whose column
 * order fixes the ordinals the mapping code uses. Only the insert, AtualizarStatusMesa and
 * LocalizarMesaAberta accept a transaction. Failures in the insert and in both updates are passed
 * to MsgErroException.GeraMsgException before being rethrown.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{

    public class MesaDAO
    {
        private SqlConnection _connection;

        /// <summary>
        /// Column order for the reader ordinals: 0 mesa_id, 1 nome_mesa, 2 status_mesa, 3
        /// mesa_criada, 4 setor_id, 5 to 7 the three decimals, 8 atendimento_balcao, 9
        /// data_cadastro, 10 data_ultima_alteracao, 11 and 12 the user ids. It ends at "(NOLOCK)"
        /// with no trailing space, so whatever is appended follows immediately. The tipo and
        /// empresa_id columns are written by the insert but never selected.
        /// </summary>
        string sSqlPadrao = "SELECT mesa_id " +
                            ", nome_mesa " +
                            ", status_mesa " +
                            ", mesa_criada " +
                            ", setor_id" +
                            ", consumacao_minina" +
                            ", taxa_servico" +
                            ", couvert" +
                            ", atendimento_balcao" +
                            ", data_cadastro" +
                            ", data_ultima_alteracao" +
                            ", usuario_cadastro_id" +
                            ", usuario_alteracao_id " +
                            " FROM mesa (NOLOCK)";

                         
        

        public MesaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// The insert leaves out data_cadastro, data_ultima_alteracao and usuario_alteracao_id, so
        /// the table determines those columns on a new row. The generated mesa_id is written back
        /// onto the model and returned.
        /// </summary>
        public Mesa InserirRegistro(Mesa model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "INSERT INTO mesa( " +
                                                       "setor_id "+ 
                                                       ", consumacao_minina " +
                                                       ", taxa_servico " +
                                                       ", couvert "+  
                                                       ", atendimento_balcao " +
                                                        ", nome_mesa " +
                                                        ", status_mesa " +
                                                        ", mesa_criada "+        
                                                        ", usuario_cadastro_id "+ 
                                                        ",tipo "+
                                                        ", empresa_id )" +
                    " VALUES(@setor_id, @consumacao_minina, @taxa_servico, @couvert, @atendimento_balcao " +
                    ", @nome_mesa , @status_mesa , @mesa_criada " +  
                    ",  @usuario_cadastro_id, @tipo , @empresa_id ) SET @id = SCOPE_IDENTITY()";

                    // Values bind by parameter name, so the order of these Add calls does not need
                    // to match the column list.
                    cmd.Parameters.Add("@tipo", System.Data.SqlDbType.NVarChar).Value = model.tipo;
                    cmd.Parameters.Add("@nome_mesa", System.Data.SqlDbType.NVarChar).Value = model.nome_mesa;
                    cmd.Parameters.Add("@status_mesa", System.Data.SqlDbType.NVarChar).Value = model.status_mesa;
                    cmd.Parameters.Add("@mesa_criada", System.Data.SqlDbType.NVarChar).Value = model.mesa_criada;

                    cmd.Parameters.Add("@setor_id", SqlDbType.Int).Value = model.setor_id;
                    cmd.Parameters.Add("@consumacao_minina", SqlDbType.Decimal).Value = model.consumacao_minina;
                    cmd.Parameters.Add("@taxa_servico", SqlDbType.Decimal).Value = model.taxa_servico;                  
                    cmd.Parameters.Add("@couvert", SqlDbType.Decimal).Value = model.couvert;                  
                    cmd.Parameters.Add("@atendimento_balcao", System.Data.SqlDbType.NVarChar).Value = model.atendimento_balcao;  
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;


                    cmd.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                    // The output @id holds SCOPE_IDENTITY() from the same batch and becomes the
                    // model's mesa_id.
                    model.mesa_id = System.Convert.ToInt32(cmd.Parameters["@id"].Value);
                }

            }
            catch (System.Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : MesaDAO.InserirRegistro\n" +
                                                  " Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Rewrites the row identified by model.mesa_id without touching tipo, empresa_id,
        /// data_cadastro or usuario_cadastro_id. There is no transaction parameter. The change time
        /// comes from the model rather than the server clock, unlike AtualizarStatusMesa.
        /// </summary>
        public void AtualizarRegistro(Mesa model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE mesa
                                      SET setor_id = @setor_id,
                                          nome_mesa = @nome_mesa ,
                                          status_mesa = @status_mesa ,
                                          mesa_criada = @mesa_criada ,
                                          consumacao_minina = @consumacao_minina ,
                                          taxa_servico = @taxa_servico ,
                                          couvert = @couvert ,
                                          atendimento_balcao = @atendimento_balcao ,
                                          data_ultima_alteracao=@data_ultima_alteracao,
                                          usuario_alteracao_id=@usuario_alteracao_id
                   
                                    WHERE mesa_id = @mesa_id";
                    cmd.Parameters.Add("@nome_mesa", System.Data.SqlDbType.NVarChar).Value = model.nome_mesa;
                    cmd.Parameters.Add("@status_mesa", System.Data.SqlDbType.NVarChar).Value = model.status_mesa;
                    cmd.Parameters.Add("@mesa_criada", System.Data.SqlDbType.NVarChar).Value = model.mesa_criada;

                    cmd.Parameters.Add("@mesa_id", SqlDbType.Int).Value = model.mesa_id;
                    cmd.Parameters.Add("@setor_id", SqlDbType.Int).Value = model.setor_id;
                    cmd.Parameters.Add("@consumacao_minina", SqlDbType.Decimal).Value = model.consumacao_minina;
                    cmd.Parameters.Add("@taxa_servico", SqlDbType.Decimal).Value = model.taxa_servico;
                    cmd.Parameters.Add("@couvert", SqlDbType.Decimal).Value = model.couvert;
                    cmd.Parameters.Add("@atendimento_balcao", System.Data.SqlDbType.NVarChar).Value = model.atendimento_balcao;
                    // A null C# value here leaves the parameter without a value and the command
                    // fails, so data_ultima_alteracao must be set on the model before calling.
                    cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    cmd.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value =  model.usuario_alteracao_id;

                    cmd.ExecuteNonQuery();
                }

            }
            catch (System.Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : MesaDAO.AtualizarRegistro\n" +
                                                  " Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Matches on empresa_id plus nome_mesa rather than mesa_id, so every row with that name in
        /// that company changes. For example, ("L", "5", 2, null) sets status_mesa to "L" on all
        /// rows named "5" for empresa 2, and stamps them with the server's GETDATE().
        /// </summary>
        public void AtualizarStatusMesa(string StatusMesa, string NomeMesa, int empresa_id, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE mesa
                                      SET 
                                          data_ultima_alteracao = GETDATE(),
                                          status_mesa = @status_mesa
                                    WHERE empresa_id = @empresa_id and nome_mesa = @nome_mesa";

                    cmd.Parameters.Add("@nome_mesa", System.Data.SqlDbType.NVarChar).Value = NomeMesa;
                    cmd.Parameters.Add("@status_mesa", System.Data.SqlDbType.NVarChar).Value = StatusMesa;
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresa_id;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }
                    cmd.ExecuteNonQuery();
                }

            }
            catch (System.Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : MesaDAO.AtualizarRegistro\n" +
                                                  " Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes by model.mesa_id and returns true only when a row was removed.
        /// </summary>
        public bool ExcluirRegistro(Mesa model)
        {
            bool bRetorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "DELETE FROM mesa WHERE mesa_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.mesa_id;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
            return bRetorno;
        }

        /// <summary>
        /// Removes every mesa of the given empresa_id. Returns false when the company had none,
        /// which is not an error.
        /// </summary>
        public bool ExcluirTodasMesas(int empresa_id)
        {
            bool bRetorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "DELETE FROM mesa where empresa_id = @empresa_id ";
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresa_id;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
            return bRetorno;
        }

        /// <summary>
        /// Removes only rows of the company whose mesa_criada is 'S' and whose status_mesa is 'L';
        /// all other rows of the company remain. Both values are fixed in the SQL text rather than
        /// passed as parameters.
        /// </summary>
        public bool ExcluirTodasMesasCriadas(int empresa_id)
        {
            bool bRetorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "DELETE FROM mesa where empresa_id = @empresa_id and mesa_criada = 'S' and status_mesa = 'L'";
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresa_id;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
            return bRetorno;
        }

        /// <summary>
        /// Keys[0] is the mesa_id, and an empty array throws before querying. Columns 0 to 9 are
        /// copied; data_ultima_alteracao and the two user ids are selected but left unset on the
        /// model. Ordinals 0 to 7 must be non-NULL, a NULL atendimento_balcao becomes "", and a
        /// NULL data_cadastro becomes null.
        /// </summary>
        public Mesa LocalizarRegistro(params object[] Keys)
        {
            Mesa model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE mesa_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader oDataReader = cmd.ExecuteReader())
                    {
                        if (oDataReader.HasRows)
                        {
                            model = new Mesa();
                            oDataReader.Read();

                            model.mesa_id = oDataReader.GetInt32(0);

                            model.nome_mesa = oDataReader.GetString(1);

                            model.status_mesa = oDataReader.GetString(2);

                            model.mesa_criada = oDataReader.GetString(3);

                            model.setor_id = oDataReader.GetInt32(4);

                            model.consumacao_minina = oDataReader.GetDecimal(5);

                            model.taxa_servico = oDataReader.GetDecimal(6);

                            model.couvert = oDataReader.GetDecimal(7);

                            model.atendimento_balcao = !oDataReader.IsDBNull(8) ? oDataReader.GetString(8) : "";

                            model.data_cadastro = !oDataReader.IsDBNull(9) ? (System.DateTime?)oDataReader.GetDateTime(9) : null;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {

                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Returns the name of one row with status_mesa 'A' for the company, or "" when there is
        /// none, so "" is the not-found value. With TOP 1 and no ORDER BY, the server decides which
        /// row is returned when several match. A NULL nome_mesa on that row would make GetString
        /// throw.
        /// </summary>
        public string LocalizarMesaAberta( int empresa_id, SqlTransaction Tran)
        {
            string sSqlPedido = "SELECT TOP 1 " +
                                "  nome_mesa " +
                                "FROM mesa(NOLOCK) " +
                                " WHERE empresa_id = @empresa_id and status_mesa = 'A' ";

            string retorno ="";
            try {

                using (SqlCommand cmd = _connection.CreateCommand()) {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPedido;                   
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresa_id;
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    using (SqlDataReader oDataReader = cmd.ExecuteReader()) {
                        if (oDataReader.HasRows)
                        {
                            oDataReader.Read();
                            retorno = oDataReader.GetString(0);                         
                        }
                    }                    

                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Looks a row up by name within a company, using the same column mapping and NULL rules as
        /// LocalizarRegistro. If the name is repeated, only the first row returned is mapped.
        /// </summary>
        public Mesa LocalizarRegistroNome(string mesa, int empresa_id)
        {
            Mesa model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE empresa_id=@empresa_id and nome_mesa=@nome_mesa";
                    cmd.Parameters.Add("@nome_mesa", System.Data.SqlDbType.NVarChar).Value = mesa;
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = empresa_id;

                    using (SqlDataReader oDataReader = cmd.ExecuteReader())
                    {
                        if (oDataReader.HasRows)
                        {
                            model = new Mesa();
                            oDataReader.Read();

                            model.mesa_id = oDataReader.GetInt32(0);

                            model.nome_mesa = oDataReader.GetString(1);

                            model.status_mesa = oDataReader.GetString(2);

                            model.mesa_criada = oDataReader.GetString(3);

                            model.setor_id = oDataReader.GetInt32(4);

                            model.consumacao_minina = oDataReader.GetDecimal(5);

                            model.taxa_servico = oDataReader.GetDecimal(6);

                            model.couvert = oDataReader.GetDecimal(7);

                            model.atendimento_balcao = !oDataReader.IsDBNull(8) ? oDataReader.GetString(8) : "";

                            model.data_cadastro = !oDataReader.IsDBNull(9) ? (System.DateTime?)oDataReader.GetDateTime(9) : null;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {

                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Counts every row in mesa across all empresa_id values, with no filter and no
        /// transaction. COUNT(*) comes back as a SQL int, which is why the direct (int) cast works.
        /// CommandType is left at its default, Text.
        /// </summary>
        public int TotalMesas()
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandText = "SELECT COUNT(*) FROM mesa";
                int total = (int)cmd.ExecuteScalar();
                return total;
            }

        }

        /// <summary>
        /// Lazy iterator: the query runs on the first MoveNext, and the connection must stay open
        /// until enumeration ends. Unlike the single-row lookups, it also fills
        /// data_ultima_alteracao from ordinal 10, with NULL mapped to null. cWHERE is concatenated
        /// straight after "(NOLOCK)", so " WHERE empresa_id = 1" yields "... FROM mesa (NOLOCK)
        /// WHERE empresa_id = 1".
        /// </summary>
        public IEnumerable<Mesa> TodosRegistros(string cWHERE)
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
                        yield return new Mesa()
                        {
                            mesa_id = reader.GetInt32(0),

                            nome_mesa = reader.GetString(1),

                            status_mesa = reader.GetString(2),

                            mesa_criada = reader.GetString(3),

                            setor_id = reader.GetInt32(4),

                            consumacao_minina = reader.GetDecimal(5),

                            taxa_servico = reader.GetDecimal(6),

                            couvert = reader.GetDecimal(7),

                            atendimento_balcao = !reader.IsDBNull(8) ? reader.GetString(8) : "",

                            data_cadastro = !reader.IsDBNull(9) ? (System.DateTime?)reader.GetDateTime(9) : null,

                            data_ultima_alteracao = !reader.IsDBNull(10) ? (System.DateTime?)reader.GetDateTime(10) : null

                        };

                    }
                }
            }
        }
    }
}
