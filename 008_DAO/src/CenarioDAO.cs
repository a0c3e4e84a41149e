/*
 * Reads and writes rows of the cenario table, and maps scenario detail queries into models, over a
 * SqlConnection the caller supplies; that connection must already be open when a method runs or an
 * enumeration starts. Insert, update and delete each build one parameterized SqlCommand, execute
 * it and dispose it. The lookup reads only the id column through the shared SELECT prefix. The two
 * list methods run whatever SQL text they are given, map each row by column position, and turn
 * NULLs into empty strings or zero. Nothing here opens, closes or owns the connection, and no
 * command is given a transaction.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class CenarioDAO 
    {
        private SqlConnection _connection;

        /// <summary>
        /// Shared SELECT prefix that LocalizarRegistro extends with its WHERE clause. NOLOCK reads
        /// without taking shared locks, so rows from uncommitted transactions can be returned.
        /// </summary>
        private String sSqlPadrao = "SELECT id FROM cenario (NOLOCK)";

        public CenarioDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one scenario row from the model and returns the same instance. Every value is
        /// sent as a VarChar parameter, and the only change made to the model is that a null
        /// referencia becomes an empty string.
        /// </summary>
        public MixFiscalCenarioRetorno InserirRegistro(MixFiscalCenarioRetorno model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                   
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "INSERT INTO cenario(id, nome, referencia, cnpj_empresa, origem, saida, uf_entrada, uf_saida, outros, tipo_empresa_origem) VALUES(@id, @nome, @referencia, @cnpj_empresa, @origem, @saida, @uf_entrada, @uf_saida, @outros, @tipo_empresa_origem)";

                    // A parameter whose Value is null is not sent to SQL Server, so the INSERT
                    // would fail for a missing @referencia; substituting "" stores an empty string
                    // instead. No other field has this guard, so a null in any of them makes the
                    // insert throw.
                    if (model.referencia == null)
                    {
                        model.referencia = "";
                    }

                    cmd.Parameters.Add("@id", SqlDbType.VarChar).Value = model.id;
                    cmd.Parameters.Add("@nome", SqlDbType.VarChar).Value = model.nome;
                    cmd.Parameters.Add("@referencia", SqlDbType.VarChar).Value = model.referencia;
                    cmd.Parameters.Add("@cnpj_empresa", SqlDbType.VarChar).Value = model.cnpj_empresa;
                    cmd.Parameters.Add("@origem", SqlDbType.VarChar).Value = model.origem;
                    cmd.Parameters.Add("@saida", SqlDbType.VarChar).Value = model.saida;
                    cmd.Parameters.Add("@uf_entrada", SqlDbType.VarChar).Value = model.uf_entrada;
                    cmd.Parameters.Add("@uf_saida", SqlDbType.VarChar).Value = model.uf_saida;
                    cmd.Parameters.Add("@outros", SqlDbType.VarChar).Value = model.outros;
                    cmd.Parameters.Add("@tipo_empresa_origem", SqlDbType.VarChar).Value = model.tipo_empresa_origem;


                    // The affected-row count is not checked. A key or constraint violation
                    // surfaces as a SqlException, which the catch below reports and rethrows.
                    cmd.ExecuteNonQuery();

                    return model;
                }
            }
            catch (Exception ex)
            {
                // The method name and message are passed to MsgErroException before the rethrow,
                // and callers still receive the exception.
                MsgErroException.GeraMsgException("Metodo : CenarioDAO.InserirRegistro"+"\n Erro :"+ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Sets a new id on every row whose nome matches model.nome. If no row matches, nothing
        /// changes and no error is raised; if several match, they all receive the same id.
        /// </summary>
        public void AtualizarRegistro(MixFiscalCenarioRetorno model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "UPDATE cenario SET id = @id WHERE nome = @nome";
                    cmd.Parameters.Add("@id", SqlDbType.NVarChar).Value = model.id;
                    cmd.Parameters.Add("@nome", SqlDbType.NVarChar).Value = model.nome;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CenarioDAO.AtualizarRegistro" + "\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes by id and returns true when at least one row was removed, or false when none
        /// matched. Errors are rethrown without the message report that InserirRegistro makes.
        /// </summary>
        public bool ExcluirRegistro(MixFiscalCenarioRetorno model)
        {
            bool retorna = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM cenario WHERE id=@id";
                    cmd.Parameters.Add("@id", SqlDbType.VarChar).Value = model.id;
                    if (cmd.ExecuteNonQuery() > 0) retorna = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorna;
        }

        /// <summary>
        /// Removes every row of cenario with no filter. It returns false when the table was already
        /// empty and true otherwise.
        /// </summary>
        public bool ExcluirTodosRegistros()
        {
            bool retorna = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM cenario ";
                    if (cmd.ExecuteNonQuery() > 0) retorna = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorna;
        }


        /// <summary>
        /// Returns a model with only id filled when a row whose id equals Keys[0] exists, and null
        /// otherwise. An empty Keys array throws IndexOutOfRangeException, which is rethrown.
        /// </summary>
        public MixFiscalCenarioRetorno LocalizarRegistro(params object[] Keys)
        {
            MixFiscalCenarioRetorno retorna = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE id=@id";
                    cmd.Parameters.Add("@id", SqlDbType.NVarChar).Value = Keys[0];
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        // HasRows guards the single Read, so a missing row yields null. If several
                        // rows share the id, only the first is taken.
                        if (dr.HasRows)
                        {
                            retorna = new MixFiscalCenarioRetorno();
                            dr.Read();

                            retorna.id = dr.GetString(0);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorna;
        }

        /// <summary>
        /// Executes cSQL exactly as given and maps columns 0 to 9 by position, so the query must
        /// select the ten string columns in the order the initializer assigns them. As an iterator
        /// it runs nothing until enumeration starts, and it keeps the reader open until the loop
        /// ends or the enumerator is disposed, which blocks other readers on the same connection
        /// unless MARS is enabled.
        /// </summary>
        public IEnumerable<MixFiscalCenarioRetorno> listaCenariosMixFiscal(String cSQL)
        {
            using (SqlCommand cmd = this._connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cSQL;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // NULL columns become empty strings, so the results never carry null text.
                        // A column that is not a string type makes GetString throw
                        // InvalidCastException.
                        yield return new MixFiscalCenarioRetorno
                        {
                            id = !dr.IsDBNull(0) ? dr.GetString(0) : "",
                            nome = !dr.IsDBNull(1) ? dr.GetString(1) : "",
                            referencia = !dr.IsDBNull(2) ? dr.GetString(2) : "",
                            cnpj_empresa = !dr.IsDBNull(3) ? dr.GetString(3) : "",
                            origem = !dr.IsDBNull(4) ? dr.GetString(4) : "",
                            saida = !dr.IsDBNull(5) ? dr.GetString(5) : "",
                            uf_entrada = !dr.IsDBNull(6) ? dr.GetString(6) : "",
                            uf_saida = !dr.IsDBNull(7) ? dr.GetString(7) : "",
                            outros = !dr.IsDBNull(8) ? dr.GetString(8) : "",
                            tipo_empresa_origem = !dr.IsDBNull(9) ? dr.GetString(9) : ""
                        };
                    }
                }
            }
        }

        //busca dos detalhes
        public IEnumerable<MixFiscalCenarioDetalhes> listaCenariosDetalhesMixFiscal(String cSQL)
        {
            // Runs cSQL and maps columns 0 to 32 by position, so the query's column order must
            // match the assignments below exactly. Decimal columns must come back as SQL decimal
            // or numeric for GetDecimal to succeed. Execution is lazy, as in the list method
            // above.
            using (SqlCommand cmd = this._connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cSQL;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // NULL strings become "" and NULL decimals become 0. For example, a row
                        // whose column 3 is NULL and whose column 29 is 12.5 gives aliq_icms 0 and
                        // AlqCbs 12.5. re29560, AlqIbsMun, RbcIbsMun, AlqIs, AlqIsEspec and
                        // CclasstribIs are never read from the row and are always false, 0 or
                        // empty.
                        yield return new MixFiscalCenarioDetalhes
                        {
                            cenario = !dr.IsDBNull(0) ? dr.GetString(0) : "",
                            ex_ipi = !dr.IsDBNull(1) ? dr.GetString(1) : "",
                            cst_icms = !dr.IsDBNull(2) ? dr.GetString(2) : "",
                            aliq_icms = !dr.IsDBNull(3) ? dr.GetDecimal(3) : 0,
                            red_base_icms = !dr.IsDBNull(4) ? dr.GetDecimal(4) : 0,
                            aliq_st = !dr.IsDBNull(5) ? dr.GetDecimal(5) : 0,
                            red_base_st = !dr.IsDBNull(6) ? dr.GetDecimal(6) : 0,
                            tipo_mva = !dr.IsDBNull(7) ? dr.GetString(7) : "",
                            mva = !dr.IsDBNull(8) ? dr.GetDecimal(8) : 0,
                            cst_icms_entrada = !dr.IsDBNull(9) ? dr.GetString(9) : "",
                            aliq_icms_entrada = !dr.IsDBNull(10) ? dr.GetDecimal(10) : 0,
                            red_base_icms_entrada = !dr.IsDBNull(11) ? dr.GetDecimal(11) : 0,
                            aliq_st_entrada = !dr.IsDBNull(12) ? dr.GetDecimal(12) : 0,
                            red_base_st_entrada = !dr.IsDBNull(13) ? dr.GetDecimal(13) : 0,
                            aliq_nfe_entrada = !dr.IsDBNull(14) ? dr.GetDecimal(14) : 0,
                            cst_nfe_entrada = !dr.IsDBNull(15) ? dr.GetString(15) : "",
                            csosn_sn_nfe_entrada = !dr.IsDBNull(16) ? dr.GetString(16) : "",
                            ID_figura_vinculada = !dr.IsDBNull(17) ? dr.GetString(17) : "",
                            cst_entrada_pis = !dr.IsDBNull(18) ? dr.GetString(18) : "",
                            aliq_entrada_pis = !dr.IsDBNull(19) ? dr.GetDecimal(19) : 0,
                            cst_entrada_cofins = !dr.IsDBNull(20) ? dr.GetString(20) : "",
                            aliq_entrada_cofins = !dr.IsDBNull(21) ? dr.GetDecimal(21) : 0,
                            cst_saida_pis = !dr.IsDBNull(22) ? dr.GetString(22) : "",
                            aliq_saida_pis = !dr.IsDBNull(23) ? dr.GetDecimal(23) : 0,
                            cst_saida_cofins = !dr.IsDBNull(24) ? dr.GetString(24) : "",
                            aliq_saida_cofins = !dr.IsDBNull(25) ? dr.GetDecimal(25) : 0,
                            cBenef = !dr.IsDBNull(26) ? dr.GetString(26) : "",
                            re29560 = false,
                            CstCbsIbs = !dr.IsDBNull(27) ? dr.GetString(27) : "",
                            Cclasstrib = !dr.IsDBNull(28) ? dr.GetString(28) : "",
                            AlqCbs = !dr.IsDBNull(29) ? dr.GetDecimal(29) : 0,
                            AlqIbs = !dr.IsDBNull(30) ? dr.GetDecimal(30) : 0,
                            RbcCbs = !dr.IsDBNull(31) ? dr.GetDecimal(31) : 0,
                            RbcIbs = !dr.IsDBNull(32) ? dr.GetDecimal(32) : 0,
                            AlqIbsMun = 0m,
                            RbcIbsMun = 0m,
                            AlqIs = 0m,
                            AlqIsEspec = 0m,
                            CclasstribIs = "",
                        };
                    }
                }
            }
        }
    }
}
