/*
 * Maps rows of the produto_tabela_nutricional table to POJOS.ProdutoTabelaNutricional objects over
 * a SqlConnection handed in by the caller. It can insert a row and return its new identity, update
 * or delete a row by its row id, fetch one row by product id, and stream a filtered list. The
 * shared SELECT text sSqlPadrao fixes the column order 0–25, and both readers depend on that
 * order. Insert and update can optionally join a caller's transaction; when they fail, they log
 * the message through MsgErroException and then rethrow.
 */
using MySql.Data.MySqlClient;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    /// <summary>
    /// Every method runs one command on the same stored connection, so an instance is tied to that
    /// connection's open state and to whatever else is running on it.
    /// </summary>
    public class ProdutoTabelaNutricionalDAO  
    {

        /// <summary>
        /// Set once by the constructor and used by every command here. No method opens, closes or
        /// disposes it, so the caller must open it before any call and owns its lifetime.
        /// </summary>
        private SqlConnection _connection;
        public Int32 produto_id { get; set; }

        public Int32 quantidade { get; set; }

        public String unidade_porcao { get; set; }
        public String valor_energetico { get; set; }
        public Decimal carboidratos { get; set; }
        public Decimal proteinas { get; set; }
        public Decimal gorduras_totais { get; set; }
        public Decimal gorduras_saturadas { get; set; }

        public Decimal gorduras_trans { get; set; }
        public Decimal fibra_alimentar { get; set; }
        public Decimal sodio { get; set; }
        private string sSqlPadrao = @"SELECT produto_tabela_nutricional_id
         ,produto_id
         ,quantidade
         ,unidade_porcao
         ,valor_energetico
         ,carboidratos
         ,proteinas
         ,gorduras_totais
         ,gorduras_saturadas
         ,gorduras_trans
         ,fibra_alimentar
         ,sodio
         ,informacao_extra1
        ,informacao_extra2
        ,informacao_extra3
        ,informacao_extra4
        ,informacao_extra5
        ,quantidade_embalagem
        ,acucares_totais
        ,acucares_adicionados
        ,lactose
        ,galactose
        ,imprime_lactose_galactose
        ,alto_sodio
       ,alto_acucar_adicionado
        ,alto_gordura_saturada
    FROM produto_tabela_nutricional (NOLOCK) ";
        /// <summary>
        /// The connection is stored unchecked. A null only surfaces as a NullReferenceException at
        /// the first CreateCommand call.
        /// </summary>
        public ProdutoTabelaNutricionalDAO(SqlConnection connection)  
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts the model and writes the generated identity back into the same instance it
        /// returns, so the caller's own reference also gets produto_tabela_nutricional_id.
        /// </summary>
        public POJOS.ProdutoTabelaNutricional InserirRegistro(POJOS.ProdutoTabelaNutricional model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // The INSERT and the SET @id = SCOPE_IDENTITY() run in one batch, so the value
                    // captured is the identity produced by this insert in this scope, not one from
                    // a trigger or another session.
                    command.CommandText = "INSERT INTO produto_tabela_nutricional" +
                        "( produto_id" +
                        "  ,quantidade" +
                        "  ,unidade_porcao" +
                        "  ,valor_energetico" +
                        "        ,carboidratos" +
                        "  ,proteinas" +
                        "  ,gorduras_totais" +
                        "  ,gorduras_saturadas" +
                        "  ,gorduras_trans" +
                        "  ,fibra_alimentar" +
                        "  ,sodio," +
                        "  informacao_extra1" +
                        "  ,informacao_extra2" +
                        "  ,informacao_extra3" +
                        "  ,informacao_extra4" +
                        "  ,informacao_extra5," +
                        "  quantidade_embalagem" +
                        "  ,acucares_totais" +
                        "  ,acucares_adicionados" +
                        "  ,lactose" +
                        "  ,galactose" +
                        "  ,imprime_lactose_galactose" +
                        "  ,alto_sodio" +
                        "  ,alto_acucar_adicionado" +
                        "  ,alto_gordura_saturada" +
                        " ) " +
                        " VALUES" +
                        "(@produto_id" +
                        "  ,@quantidade" +
                        "  ,@unidade_porcao" +
                        "  ,@valor_energetico" +
                        "        ,@carboidratos" +
                        "  ,@proteinas" +
                        "  ,@gorduras_totais" +
                        "  ,@gorduras_saturadas" +
                        "  ,@gorduras_trans" +
                        "  ,@fibra_alimentar" +
                        "  ,@sodio," +
                        "  @informacao_extra1" +
                        "  ,@informacao_extra2" +
                        "  ,@informacao_extra3" +
                        "  ,@informacao_extra4" +
                        "  ,@informacao_extra5," +
                        "  @quantidade_embalagem" +
                        "  , @acucares_totais" +
                        "  , @acucares_adicionados" +
                        "  ,@lactose" +
                        "  , @galactose" +
                        "  , @imprime_lactose_galactose" +
                        "  , @alto_sodio" +
                        "  ,@alto_acucar_adicionado" +
                        "  ,@alto_gordura_saturada" +
                        "   ); " +
                        " SET @id = SCOPE_IDENTITY()";
                    // Parameters bind by name, so the order of these Add calls need not follow the
                    // column order in the SQL. Each placeholder in the text still needs exactly
                    // one matching Add, or the server reports a missing parameter.
                    command.Parameters.Add("@informacao_extra1", SqlDbType.NVarChar).Value = model.informacao_extra1;
                    command.Parameters.Add("@informacao_extra2", SqlDbType.NVarChar).Value = model.informacao_extra2;
                    command.Parameters.Add("@informacao_extra3", SqlDbType.NVarChar).Value = model.informacao_extra3;
                    command.Parameters.Add("@informacao_extra4", SqlDbType.NVarChar).Value = model.informacao_extra4;
                    command.Parameters.Add("@informacao_extra5", SqlDbType.NVarChar).Value = model.informacao_extra5;

                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;

                    command.Parameters.Add("@quantidade", SqlDbType.Int).Value = model.quantidade;
                    command.Parameters.Add("@unidade_porcao", SqlDbType.NVarChar).Value = model.unidade_porcao;
                    command.Parameters.Add("@valor_energetico", SqlDbType.Int).Value = model.valor_energetico;
                    command.Parameters.Add("@carboidratos", SqlDbType.Decimal).Value =   model.carboidratos;
                    command.Parameters.Add("@proteinas", SqlDbType.Decimal).Value = model.proteinas;
                    command.Parameters.Add("@gorduras_totais", SqlDbType.Decimal).Value = model.gorduras_totais;
                    command.Parameters.Add("@gorduras_saturadas", SqlDbType.Decimal).Value = model.gorduras_saturadas;
                    command.Parameters.Add("@gorduras_trans", SqlDbType.Decimal).Value = model.gorduras_trans;
                    command.Parameters.Add("@fibra_alimentar", SqlDbType.Decimal).Value = model.fibra_alimentar;
                    command.Parameters.Add("@sodio", SqlDbType.Decimal).Value = model.sodio;
                    command.Parameters.Add("@quantidade_embalagem", SqlDbType.Int).Value = model.quantidade_embalagem;
                    command.Parameters.Add("@acucares_adicionados", SqlDbType.Decimal).Value = model.acucares_adicionados;
                    command.Parameters.Add("@acucares_totais", SqlDbType.Decimal).Value = model.acucares_totais;
                    command.Parameters.Add("@lactose", SqlDbType.Decimal).Value = model.lactose;
                    command.Parameters.Add("@galactose", SqlDbType.Decimal).Value = model.galactose;
                    command.Parameters.Add("@imprime_lactose_galactose", SqlDbType.NVarChar).Value = model.imprime_lactose_galactose;
                    command.Parameters.Add("@alto_acucar_adicionado", SqlDbType.NVarChar).Value = model.alto_acucar_adicionado;
                    command.Parameters.Add("@alto_gordura_saturada", SqlDbType.NVarChar).Value = model.alto_gordura_saturada;
                    command.Parameters.Add("@alto_sodio", SqlDbType.NVarChar).Value = model.alto_sodio;
                    // AddWithValue with 0 gives the parameter an Int type. Marking it Output lets
                    // the server's SET @id fill it, and its value is readable only after
                    // execution.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // With no transaction the command runs in autocommit. If the caller has begun
                    // a transaction on this connection, SqlClient requires that transaction to be
                    // passed here, or ExecuteNonQuery throws.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;                        
                    }

                    command.ExecuteNonQuery();
                    // Convert.ToInt32 unboxes the output value. The model's id stays unchanged if
                    // anything above throws.
                    model.produto_tabela_nutricional_id = Convert.ToInt32(command.Parameters["@id"].Value);

                    
                }
            }
            catch (Exception ex)
            {
                // The message is only handed to the logger, and the same exception object is then
                // rethrown, so the caller still sees the failure.
                MsgErroException.GeraMsgException("Metodo : CargoDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            
            return model;

        }

        /// <summary>
        /// Overwrites every mapped column, including produto_id, on the row whose
        /// produto_tabela_nutricional_id matches the model. The model must therefore carry an id
        /// from an earlier insert or read. The affected-row count is ignored, so an unknown id,
        /// such as 0 on an unsaved model, updates nothing and raises no error.
        /// </summary>
        public void AtualizarRegistro(POJOS.ProdutoTabelaNutricional model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @" UPDATE produto_tabela_nutricional
     SET produto_id = @produto_id,
           quantidade=@quantidade,
          valor_energetico=@valor_energetico,
          carboidratos=@carboidratos,
          proteinas=@proteinas,
          gorduras_totais=@gorduras_totais,
          gorduras_saturadas=@gorduras_saturadas,
          gorduras_trans=@gorduras_trans,
          informacao_extra1=@informacao_extra1,
          informacao_extra2=@informacao_extra2,
          informacao_extra3=@informacao_extra3,
          informacao_extra4=@informacao_extra4,
          informacao_extra5=@informacao_extra5,
          fibra_alimentar=@fibra_alimentar,
          sodio=@sodio,
          quantidade_embalagem=@quantidade_embalagem,
          acucares_adicionados=@acucares_adicionados,
          acucares_totais=@acucares_totais,
          lactose=@lactose,
          galactose=@galactose,
          imprime_lactose_galactose=@imprime_lactose_galactose,
          alto_acucar_adicionado=@alto_acucar_adicionado,
          alto_gordura_saturada=@alto_gordura_saturada,
          alto_sodio=@alto_sodio,
         unidade_porcao=@unidade_porcao
  WHERE produto_tabela_nutricional_id = @produto_tabela_nutricional_id";

                    // Each name in the SET list has one parameter here, bound by name like in
                    // InserirRegistro. The list is just grouped differently.
                    command.Parameters.Add("@quantidade_embalagem", SqlDbType.Int).Value = model.quantidade_embalagem;
                    command.Parameters.Add("@acucares_adicionados", SqlDbType.Decimal).Value = model.acucares_adicionados;
                    command.Parameters.Add("@acucares_totais", SqlDbType.Decimal).Value = model.acucares_totais;
                    command.Parameters.Add("@lactose", SqlDbType.Decimal).Value = model.lactose;
                    command.Parameters.Add("@galactose", SqlDbType.Decimal).Value = model.galactose;
                    command.Parameters.Add("@imprime_lactose_galactose", SqlDbType.NVarChar).Value = model.imprime_lactose_galactose;
                    command.Parameters.Add("@alto_acucar_adicionado", SqlDbType.NVarChar).Value = model.alto_acucar_adicionado; 
                    command.Parameters.Add("@alto_gordura_saturada", SqlDbType.NVarChar).Value = model.alto_gordura_saturada;
                    command.Parameters.Add("@alto_sodio", SqlDbType.NVarChar).Value = model.alto_sodio;

                    command.Parameters.Add("@informacao_extra1", SqlDbType.NVarChar).Value = model.informacao_extra1;
                    command.Parameters.Add("@informacao_extra2", SqlDbType.NVarChar).Value = model.informacao_extra2;
                    command.Parameters.Add("@informacao_extra3", SqlDbType.NVarChar).Value = model.informacao_extra3;
                    command.Parameters.Add("@informacao_extra4", SqlDbType.NVarChar).Value = model.informacao_extra4;
                    command.Parameters.Add("@informacao_extra5", SqlDbType.NVarChar).Value = model.informacao_extra5;

                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@quantidade", SqlDbType.Int).Value = model.quantidade;
                    command.Parameters.Add("@unidade_porcao", SqlDbType.NVarChar).Value = model.unidade_porcao;
                    command.Parameters.Add("@valor_energetico", SqlDbType.Int).Value = model.valor_energetico;
                    command.Parameters.Add("@carboidratos", SqlDbType.Decimal).Value = model.carboidratos;
                    command.Parameters.Add("@proteinas", SqlDbType.Decimal).Value = model.proteinas;
                    command.Parameters.Add("@gorduras_totais", SqlDbType.Decimal).Value = model.gorduras_totais;
                    command.Parameters.Add("@gorduras_saturadas", SqlDbType.Decimal).Value = model.gorduras_saturadas;                    
                    command.Parameters.Add("@gorduras_trans", SqlDbType.Decimal).Value = model.gorduras_trans;
                    command.Parameters.Add("@fibra_alimentar", SqlDbType.Decimal).Value = model.fibra_alimentar;
                    command.Parameters.Add("@sodio", SqlDbType.Decimal).Value = model.sodio;
                    // Used only in the WHERE clause. It selects the row and is not itself changed.
                    command.Parameters.Add("@produto_tabela_nutricional_id", SqlDbType.Int).Value = model.produto_tabela_nutricional_id;
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();


                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CargoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            
        }

        /// <summary>
        /// Deletes by row id and reports whether anything was removed. For example, an id that no
        /// longer exists affects 0 rows and returns false. No transaction is attached to this
        /// command, so it cannot run inside one begun on this connection.
        /// </summary>
        public bool ExcluirRegistro(POJOS.ProdutoTabelaNutricional model)
        {
            bool lExec = false;
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM produto_tabela_nutricional WHERE produto_tabela_nutricional_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.produto_tabela_nutricional_id;

                   
                    if (command.ExecuteNonQuery() > 0)
                    {
                        lExec = true;
                    }
                }

            }
            catch (Exception e)
            {
                // Unlike insert and update, the exception is rethrown here without being logged
                // first.
                throw e;
            }

            return lExec;
        }

        /// <summary>
        /// Keys[0] is matched against produto_id, the product, not against the table's own row id.
        /// Any further keys are ignored. An empty Keys throws IndexOutOfRangeException before any
        /// query runs. The method returns null when the product has no row.
        /// </summary>
        public POJOS.ProdutoTabelaNutricional LocalizarRegistro(params Object[] Keys)
        {
            POJOS.ProdutoTabelaNutricional oProdutoTabelaNutricional = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE produto_id=@Id";
                    // Keys[0] is boxed as object, and SqlClient converts it to Int only at
                    // execution, so a non-numeric key fails inside ExecuteReader.
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // Only the first row is read. If several rows share a produto_id, which
                        // one comes back is not fixed, because the query has no ORDER BY.
                        if (reader.HasRows)
                        {
                            oProdutoTabelaNutricional = new POJOS.ProdutoTabelaNutricional();
                            reader.Read(); // Passa para o registro atual.

                            // The two ids are read without a NULL check. GetInt32 throws on a NULL
                            // value, so these columns are expected to always hold a value.
                            oProdutoTabelaNutricional.produto_tabela_nutricional_id = reader.GetInt32(0);
                            oProdutoTabelaNutricional.produto_id = reader.GetInt32(1);
                            // Every NULL is replaced with a default: numeric columns become 0,
                            // text becomes "", and the four flag columns become "N". Callers
                            // therefore never get null, but a NULL sodio and a stored 0 both read
                            // as 0.
                            oProdutoTabelaNutricional.quantidade = reader.IsDBNull(2) ? 0 : reader.GetInt32(2);
                            oProdutoTabelaNutricional.unidade_porcao = (reader.IsDBNull(3)) ? "" : reader.GetString(3);
                            oProdutoTabelaNutricional.valor_energetico = reader.IsDBNull(4) ? 0 : reader.GetInt32(4);

                            oProdutoTabelaNutricional.carboidratos = (reader.IsDBNull(5)) ? 0 : reader.GetDecimal(5);
                            oProdutoTabelaNutricional.proteinas = (reader.IsDBNull(6)) ? 0 : reader.GetDecimal(6);
                            oProdutoTabelaNutricional.gorduras_totais = (reader.IsDBNull(7)) ? 0 : reader.GetDecimal(7);
                            oProdutoTabelaNutricional.gorduras_saturadas = (reader.IsDBNull(8)) ? 0 : reader.GetDecimal(8);
                            oProdutoTabelaNutricional.gorduras_trans = (reader.IsDBNull(9)) ? 0 : reader.GetDecimal(9);
                            oProdutoTabelaNutricional.fibra_alimentar = (reader.IsDBNull(10)) ? 0 : reader.GetDecimal(10);
                            oProdutoTabelaNutricional.sodio = (reader.IsDBNull(11)) ? 0 : reader.GetDecimal(11);

                            oProdutoTabelaNutricional.informacao_extra1 = (reader.IsDBNull(12)) ? "" : reader.GetString(12);
                            oProdutoTabelaNutricional.informacao_extra2 = (reader.IsDBNull(13)) ? "" : reader.GetString(13);
                            oProdutoTabelaNutricional.informacao_extra3 = (reader.IsDBNull(14)) ? "" : reader.GetString(14);
                            oProdutoTabelaNutricional.informacao_extra4 = (reader.IsDBNull(15)) ? "" : reader.GetString(15);
                            oProdutoTabelaNutricional.informacao_extra5 = (reader.IsDBNull(16)) ? "" : reader.GetString(16);
                            oProdutoTabelaNutricional.quantidade_embalagem = reader.IsDBNull(17) ? 0 : reader.GetInt32(17);
                            oProdutoTabelaNutricional.acucares_totais = (reader.IsDBNull(18)) ? 0 : reader.GetDecimal(18);
                            oProdutoTabelaNutricional.acucares_adicionados = (reader.IsDBNull(19)) ? 0 : reader.GetDecimal(19);
                            oProdutoTabelaNutricional.lactose = (reader.IsDBNull(20)) ? 0 : reader.GetDecimal(20);
                            oProdutoTabelaNutricional.galactose = (reader.IsDBNull(21)) ? 0 : reader.GetDecimal(21);
                            // The flag columns 22–25 default to "N" rather than "", so a flag read
                            // from a NULL column looks like a stored "N".
                            oProdutoTabelaNutricional.imprime_lactose_galactose = (reader.IsDBNull(22)) ? "N" : reader.GetString(22);
                            oProdutoTabelaNutricional.alto_sodio = (reader.IsDBNull(23)) ? "N" : reader.GetString(23);
                            oProdutoTabelaNutricional.alto_acucar_adicionado = (reader.IsDBNull(24)) ? "N" : reader.GetString(24);
                            oProdutoTabelaNutricional.alto_gordura_saturada = (reader.IsDBNull(25)) ? "N" : reader.GetString(25);                            
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return oProdutoTabelaNutricional;
        }

        /// <summary>
        /// This is an iterator, so nothing executes until the caller starts enumerating. The
        /// command and reader stay open across the caller's loop and are disposed only when the
        /// loop ends or the enumerator is disposed. Until then the connection is busy, and without
        /// MARS another command on it fails. Enumerating the result twice runs the query twice.
        /// </summary>
        public IEnumerable<POJOS.ProdutoTabelaNutricional> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // cWHERE is appended verbatim after the trailing space, so it must carry its own
                // keyword, such as "WHERE produto_id = 5". A null cWHERE fails the "" test but
                // still yields plain sSqlPadrao, because concatenating null adds nothing.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                // No transaction is set on this command.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Uses the same NULL defaults and the same ordinals as LocalizarRegistro,
                        // so a change to one mapping has to be mirrored in the other.
                        yield return new POJOS.ProdutoTabelaNutricional
                        {
                            produto_tabela_nutricional_id = reader.GetInt32(0),
                            produto_id = reader.GetInt32(1),
                            quantidade = reader.IsDBNull(2) ? 0 : reader.GetInt32(2),
                            unidade_porcao = (reader.IsDBNull(3)) ? "" : reader.GetString(3),
                            valor_energetico = reader.IsDBNull(4) ? 0 : reader.GetInt32(4),

                            carboidratos = (reader.IsDBNull(5)) ?  0 : reader.GetDecimal(5),
                            proteinas = (reader.IsDBNull(6)) ? 0 : reader.GetDecimal(6),
                            gorduras_totais = (reader.IsDBNull(7)) ? 0 : reader.GetDecimal(7),
                            gorduras_saturadas = (reader.IsDBNull(8)) ? 0 : reader.GetDecimal(8),
                            gorduras_trans = (reader.IsDBNull(9)) ? 0 : reader.GetDecimal(9),
                            fibra_alimentar = (reader.IsDBNull(10)) ? 0 : reader.GetDecimal(10),
                            sodio = (reader.IsDBNull(11)) ? 0 : reader.GetDecimal(11),

                            informacao_extra1 = (reader.IsDBNull(12)) ? "" : reader.GetString(12),//informacao_extra1
                            informacao_extra2 = (reader.IsDBNull(13)) ? "" : reader.GetString(13),//informacao_extra2
                            informacao_extra3 = (reader.IsDBNull(14)) ? "" : reader.GetString(14),//informacao_extra3
                            informacao_extra4 = (reader.IsDBNull(15)) ? "" : reader.GetString(15),//informacao_extra4
                            informacao_extra5 = (reader.IsDBNull(16)) ? "" : reader.GetString(16),//informacao_extra5

                            quantidade_embalagem = reader.IsDBNull(17) ? 0 : reader.GetInt32(17),//quantidade_embalagem
                            acucares_totais = (reader.IsDBNull(18)) ? 0 : reader.GetDecimal(18),
                            acucares_adicionados = (reader.IsDBNull(19)) ? 0 : reader.GetDecimal(19),
                            lactose = (reader.IsDBNull(20)) ? 0 : reader.GetDecimal(20),
                            galactose = (reader.IsDBNull(21)) ? 0 : reader.GetDecimal(21),                            
                            imprime_lactose_galactose = (reader.IsDBNull(22)) ? "N" : reader.GetString(22),                            
                            alto_sodio = (reader.IsDBNull(23)) ? "N" : reader.GetString(23),
                            alto_acucar_adicionado = (reader.IsDBNull(24)) ? "N" : reader.GetString(24),
                            alto_gordura_saturada = (reader.IsDBNull(25)) ? "N" : reader.GetString(25)
                        };
                    }

                }
            }
        }

      
    }
}
