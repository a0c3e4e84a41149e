/*
 * Reads and writes natureza_operacao rows as NaturezaOperacao models over a SqlConnection the
 * caller opens and owns. Before most reads and writes, GarantirColunaPlanoConta adds the nullable
 * plano_conta_id column if the table lacks it. A static flag shared by every instance skips that
 * check once it has run outside a transaction. The insert and update overloads that take a
 * SqlTransaction attach it to their commands, while lookups, listings and deletes run without one.
 * ResolverPlanoContaEntrada is a pure helper that chooses an account id from the new nature's
 * plan, the previous nature's plan, the current plan and a PlanoCmv fallback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using POJOS;

namespace DAO
{
    /// <summary>
    /// Commands are created on the shared connection for each call and disposed at its end. The
    /// connection must already be open, because nothing here opens or closes it.
    /// </summary>
    public class NaturezaOperacaoDAO : IDao<NaturezaOperacao>, IDisposable
    {

        /// <summary>
        /// Set once by the constructor and kept for the object's lifetime.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// COL_LENGTH returns NULL only when the column is absent, so the ALTER runs at most once
        /// per database and repeating the batch changes nothing.
        /// </summary>
        public const string SqlCriaColunaPlanoConta = @"IF COL_LENGTH('dbo.natureza_operacao', 'plano_conta_id') IS NULL
                        ALTER TABLE [dbo].[natureza_operacao] ADD [plano_conta_id] INT NULL ";
        /// <summary>
        /// Being static, one successful check outside a transaction spares every later instance in
        /// the process the DDL round-trip.
        /// </summary>
        private static bool _colunaPlanoContaVerificada;
        private string sSqlPadrao = @" SELECT natureza_operacao_id ,   nome_natureza,   tipo,   substituicao_documento_fiscal,   plano_conta_id   FROM natureza_operacao (NOLOCK) ";
        
        public NaturezaOperacaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Once the flag is set this returns at once without touching the database. Calls that pass
        /// a transaction repeat the DDL each time until some call without one sets the flag.
        /// </summary>
        private void GarantirColunaPlanoConta(SqlTransaction tran)
        {
            if (_colunaPlanoContaVerificada)
            {
                return;
            }
            using (var commandPlano = _connection.CreateCommand())
            {
                // The DDL joins the caller's transaction when one is given, so a rollback also
                // undoes the column; the static flag is therefore set only outside a transaction.
                commandPlano.Transaction = tran;
                commandPlano.CommandText = SqlCriaColunaPlanoConta;
                commandPlano.ExecuteNonQuery();
            }
            if (tran == null)
            {
                _colunaPlanoContaVerificada = true;
            }
        }

        /// <summary>
        /// A non-positive id returns 0 before any database work, including the column check.
        /// Otherwise the join returns the linked account only when it exists in plano_conta with
        /// inativo = 'N'.
        /// </summary>
        public int BuscarPlanoContaAtivo(int IdNatureza, SqlTransaction tran)
        {
            if (IdNatureza <= 0)
            {
                return 0;
            }
            GarantirColunaPlanoConta(tran);
            using (var command = _connection.CreateCommand())
            {
                command.Transaction = tran;
                command.CommandText = @" SELECT n.plano_conta_id FROM natureza_operacao n (NOLOCK)   INNER JOIN plano_conta pc (NOLOCK) ON (pc.plano_conta_id = n.plano_conta_id AND pc.inativo = 'N')   WHERE n.natureza_operacao_id = @id ";
                command.Parameters.Add("@id", SqlDbType.Int).Value = IdNatureza;
                object retorno = command.ExecuteScalar();
                // No row comes back when the nature is missing, has no account, or its account is
                // inactive. All of these become 0, the same "no plan" value used by
                // ResolverPlanoContaEntrada.
                if (retorno == null || retorno == DBNull.Value)
                {
                    return 0;
                }
                return Convert.ToInt32(retorno);
            }
        }
        
        /// <summary>
        /// The new nature's plan wins. An empty current plan falls back to PlanoCmv. A current plan
        /// equal to the previous nature's plan is replaced by PlanoCmv, and any other current plan
        /// is kept. For example (7,12,30,5) gives 7, (0,12,0,5) gives 5, (0,12,12,5) gives 5,
        /// (0,12,30,5) gives 30, and (0,0,12,5) gives 12 because a zero previous plan skips the
        /// comparison.
        /// </summary>
        public static int ResolverPlanoContaEntrada(int PlanoNaturezaNova, int PlanoNaturezaAnterior, int PlanoAtual, int PlanoCmv)
        {
            if (PlanoNaturezaNova > 0)
            {
                return PlanoNaturezaNova;
            }
            if (PlanoAtual <= 0)
            {
                return PlanoCmv;
            }
            if (PlanoNaturezaAnterior > 0 && PlanoAtual == PlanoNaturezaAnterior)
            {
                return PlanoCmv;
            }
            return PlanoAtual;
        }

        /// <summary>
        /// Zero, negative or missing ids are written as NULL, so saving a model with plano_conta_id
        /// 0 removes the account link.
        /// </summary>
        private static object ValorPlanoConta(NaturezaOperacao model)
        {
            return model.plano_conta_id.HasValue && model.plano_conta_id.Value > 0 ? (object)model.plano_conta_id.Value : DBNull.Value;
        }

        /// <summary>
        /// Returns the same model instance with natureza_operacao_id filled in.
        /// </summary>
        public NaturezaOperacao InserirRegistro(NaturezaOperacao model, SqlTransaction tran)
        {
            try
            {
                GarantirColunaPlanoConta(tran);
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // When DB.ConexaoSql.SetarConexao is "1", the database generates the id and
                    // SCOPE_IDENTITY hands it back through @id. Otherwise the id already on the
                    // model is inserted explicitly.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        command.CommandText = @"INSERT INTO natureza_operacao(nome_natureza, tipo, substituicao_documento_fiscal, plano_conta_id)  VALUES(@nome_natureza, @tipo, @substituicao_documento_fiscal, @plano_conta_id) SET @id = SCOPE_IDENTITY()";
                    }
                    else
                    {
                        command.CommandText = @"INSERT INTO natureza_operacao(natureza_operacao_id,nome_natureza, tipo, substituicao_documento_fiscal, plano_conta_id )  VALUES(@id, @nome_natureza, @tipo , @substituicao_documento_fiscal, @plano_conta_id)";
                    }

                    command.Parameters.Add("@nome_natureza", SqlDbType.NVarChar).Value = model.nome_natureza;
                    command.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = model.tipo;
                    command.Parameters.Add("@substituicao_documento_fiscal", SqlDbType.NVarChar).Value =
                        model.substituicao_documento_fiscal;
                    command.Parameters.Add("@plano_conta_id", SqlDbType.Int).Value = ValorPlanoConta(model);

                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        // AddWithValue with 0 types the output parameter as Int. After execution
                        // it holds the generated id.
                        command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    }
                    else
                    {
                        // The explicit id travels as NVarChar and is converted by SQL Server when
                        // inserted. Reading @id afterwards simply returns this same value.
                        command.Parameters.Add("@id", SqlDbType.NVarChar).Value = model.natureza_operacao_id;
                    }

                    // SqlClient rejects a command without its Transaction set while the connection
                    // has an open local transaction, so the assignment must precede execution.
                    if (tran != null) { command.Transaction = tran; }
                    command.ExecuteNonQuery();
                    model.natureza_operacao_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                // The message is reported first and the exception is then rethrown, so the caller
                // can still roll back its transaction.
                MsgErroException.GeraMsgException("Metodo : NaturezaOperacaoDAO.InsereRegistro\n Erro :" + e.Message);
                throw e;
            }
            return model;
        }

        /// <summary>
        /// The SET list leaves tipo untouched, so a record's tipo can be set only on insert. An id
        /// that matches no row updates nothing and raises no error.
        /// </summary>
        public void AtualizarRegistro(NaturezaOperacao model, SqlTransaction tran)
        {
            try
            {
                GarantirColunaPlanoConta(tran);
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = @" UPDATE natureza_operacao      SET nome_natureza = @nome_natureza ,          substituicao_documento_fiscal = @substituicao_documento_fiscal,           plano_conta_id = @plano_conta_id    WHERE natureza_operacao_id = @natureza_operacao_id";

                    command.Parameters.Add("@plano_conta_id", SqlDbType.Int).Value = ValorPlanoConta(model);
                    command.Parameters.Add("@nome_natureza", SqlDbType.NVarChar).Value = model.nome_natureza;
                    command.Parameters.Add("@natureza_operacao_id", SqlDbType.Int).Value = model.natureza_operacao_id;
                    command.Parameters.Add("@substituicao_documento_fiscal", SqlDbType.NVarChar).Value = model.substituicao_documento_fiscal;

                    if (tran != null) { command.Transaction = tran; }
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : NaturezaOperacaoDAO.AtualizarRegistro\n Erro :" + e.Message);
                throw e;
            }
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Runs with no transaction and no column check. It returns true only if at least one row
        /// was deleted, so an unknown id yields false.
        /// </summary>
        public bool ExcluirRegistro(NaturezaOperacao model)
        {
            bool Result = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @"DELETE FROM natureza_operacao  WHERE natureza_operacao_id=@Id";


                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.natureza_operacao_id;


                    if (command.ExecuteNonQuery() > 0)
                    {
                        Result = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return Result;
        }

        public List<NaturezaOperacao> ListaTodosRegistros(NaturezaOperacao model)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Keys must hold at least two entries: Keys[0] is the id and Keys[1] an optional tipo
        /// filter. A null or empty Keys[1] skips that filter. Returns null when no row matches.
        /// </summary>
        public NaturezaOperacao LocalizarRegistro(params object[] Keys)
        {
            NaturezaOperacao model = null;
            string sSqlWhere = "";
            try
            {
                // Passing null runs the check outside any transaction, which lets it set the
                // static flag.
                GarantirColunaPlanoConta(null);
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    sSqlWhere = sSqlPadrao + " WHERE natureza_operacao_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    if (Keys[1] != null && Keys[1].ToString() != "")
                    {
                        sSqlWhere += " AND tipo = @tipo ";
                        command.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = Keys[1];
                    }

                    command.CommandText = sSqlWhere;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // Only the first returned row is mapped.
                        if (reader.HasRows)
                        {
                            model = new NaturezaOperacao();
                            reader.Read();
                            model.natureza_operacao_id = reader.GetInt32(0);
                            // GetString throws on NULL, so columns 1 to 3 must hold values. Only
                            // plano_conta_id is checked with IsDBNull.
                            model.nome_natureza = reader.GetString(1);
                            model.tipo = reader.GetString(2);
                            model.substituicao_documento_fiscal = reader.GetString(3);
                            model.plano_conta_id = reader.IsDBNull(4) ? (int?)null : reader.GetInt32(4);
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
        /// Runs whatever SQL text it receives, unrelated to natureza_operacao, and returns the full
        /// result in a DataTable.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter oAdapter = new SqlDataAdapter(command);
                    DataTable oTable = new DataTable();
                    oAdapter.Fill(oTable);

                    return oTable;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }


        /// <summary>
        /// As an iterator, nothing runs, including the column check, until enumeration starts. The
        /// command and reader stay open on the connection until enumeration finishes or the
        /// enumerator is disposed. cWHERE is appended right after the FROM clause, so it must begin
        /// with a space and its own WHERE. A null cWHERE takes the else branch and concatenates as
        /// empty text, which gives the same query as "".
        /// </summary>
        public IEnumerable<NaturezaOperacao> TodosRegistros(string cWHERE)
        {
            GarantirColunaPlanoConta(null);
            using (var command = _connection.CreateCommand())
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
                        var nOp = new NaturezaOperacao
                        {
                            natureza_operacao_id = reader.GetInt32(0),
                            nome_natureza = reader.GetString(1),
                            tipo = reader.GetString(2),
                            substituicao_documento_fiscal = reader.GetString(3),
                            plano_conta_id = reader.IsDBNull(4) ? (int?)null : reader.GetInt32(4)
                        };


                        yield return nOp;

                    }
                }
            }
        }

        public NaturezaOperacao InserirRegistro(NaturezaOperacao model)
        {
            throw new NotImplementedException();
        }

        public void AtualizarRegistro(NaturezaOperacao model)
        {
            throw new NotImplementedException();
        }

    }
}
