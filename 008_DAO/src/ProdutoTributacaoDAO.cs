/*
 * Reads and writes the produto_tributacao table in SQL Server, updates related rows in
 * produto_tributacao_entrada, and compares stored tax rows with the values held in produto,
 * produto_custo, aliquota_ecf and tipo_piscofins. Every method builds its own SqlCommand on the
 * one SqlConnection passed to the constructor, which the caller must open first and keeps owning;
 * methods that take a SqlTransaction attach it, the others never assign one. The
 * status_sincronizacao column ties the methods together: AtualizarStatus sets 'N' on every row,
 * BaixarTabela(false) lists the 'N' rows, AtualizarRegistro and AtualizarStatusSincronizacao write
 * a status per product, and CarregaDivergencias reads only 'S' rows. Methods returning IEnumerable
 * are iterators, so their SQL runs at the first MoveNext and the reader stays open until
 * enumeration ends or is disposed.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace DAO
{
    /// <summary>
    /// Holds no state but the connection and one fixed SELECT text, so a single instance can serve
    /// many calls in turn on that connection.
    /// </summary>
    public class ProdutoTributacaoDAO
    {

        /// <summary>
        /// Given by the caller and never opened, closed or disposed here; it must be open before
        /// any method runs, and while it has a pending transaction each command on it must carry
        /// that transaction or SqlClient rejects it.
        /// </summary>
        private SqlConnection _connection;

        private string sSqlPadrao = " SELECT " +
                                       " T.produto_tributacao_id , " +
                                       "  T.produto_id,  " +
                                       "  T.ean,  " +
                                       "  T.ncm,  " +
                                       "  T.cest,  " +
                                       "  T.tipo_piscofins_id,  " +
                                       "  T.cod_natureza_receita,  " +
                                       "  T.cst_pis_cofins_entrada,  " +
                                       "  T.cst_pis_cofins_saida,  " +
                                       "  T.aliq_pis_entrada,  " +
                                       "  T.aliq_pis_saida,  " +
                                       "  T.aliq_cofins_entrada,  " +
                                       "  T.aliq_cofins_saida,  " +
                                       "  T.aliq_icms_saida,  " +
                                       "  T.cfop_saida,  " +
                                       "  T.cst_icms_saida,  " +
                                       "  T.data_hora_sicronizacao,  " +
                                       "  T.status_sincronizacao , " +
                                       "  P.nome_produto , " +
                                       "  P.ean_principal,  " +
                                       " T.reducao_base_calculo,  " +
                                       " T.fcp,  " +
                                       " T.cbenef,  " +
                                       " T.cod_ajuste_cbenef,  " +
                                       " T.motivo_desoneracao,  " +
                                       " T.aliquota_icms_desoneracao,  " +
                                       " T.cbs_ibs_cst,  " +
                                       " T.cclasstrib_codigo,  " +
                                       " T.cbs_aliquota,  " +
                                       " T.cbs_reducao_aliquota,  " +
                                       " T.ibs_aliquota,  " +
                                       " T.ibs_reducao_aliquota  " +
                                       "  FROM produto_tributacao T (NOLOCK)" +
                                       "  INNER JOIN produto P (NOLOCK) ON (P.produto_id = T.produto_id ) ";

        /// <summary>
        /// Stores the connection as given; nothing checks for null or an open state here, so a bad
        /// connection shows up only at the first command.
        /// </summary>
        public ProdutoTributacaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one tax row and writes the new identity back into model.produto_tributacao_id,
        /// then returns the same model. Columns not named in the INSERT (status_sincronizacao,
        /// data_hora_sicronizacao) get whatever the table gives them by default.
        /// </summary>
        public POJOS.ProdutoTributacao InserirRegistro(POJOS.ProdutoTributacao model, SqlTransaction Tran)
        {

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // Column and value lists must stay in the same order; produto_tributacao_id is
                    // left to the identity column, and SET @id = SCOPE_IDENTITY() in the same
                    // batch copies the new key into the output parameter, taking the identity from
                    // this scope so identities made by triggers on other tables do not leak in.
                    command.CommandText = " INSERT INTO produto_tributacao " +
                                            "   (produto_id,  " +
                                            "   ean,  " +
                                            "   ncm,  " +
                                            "   cest,  " +
                                            "   tipo_piscofins_id,  " +
                                            "   cod_natureza_receita,  " +
                                            "   cst_pis_cofins_entrada,  " +
                                            "   cst_pis_cofins_saida,  " +
                                            "   aliq_pis_entrada,  " +
                                            "   aliq_pis_saida,  " +
                                            "   aliq_cofins_entrada,  " +
                                            "   aliq_cofins_saida,  " +
                                            "   aliq_icms_saida,  " +
                                            "   fcp,  " +
                                            "   cfop_saida, " +
                                            "   cst_icms_saida, " +
                                            "   reducao_base_calculo, " +
                                            "  cbenef, " +
                                            "  motivo_desoneracao, " +
                                            "  cod_ajuste_cbenef,  " +
                                            "   cbs_ibs_cst,  " +
                                            "   cclasstrib_codigo,  " +
                                            "   cbs_aliquota,  " +
                                            "   cbs_reducao_aliquota,  " +
                                            "   ibs_aliquota,  " +
                                            "   ibs_reducao_aliquota,  " +
                                            "   aliquota_icms_desoneracao) VALUES " +
                                            "  (@produto_id ,  " +
                                            "  @ean, " +
                                            "  @ncm,  " +
                                            "   @cest,  " +
                                            "   @tipo_piscofins_id,  " +
                                            "   @cod_natureza_receita,  " +
                                            "   @cst_pis_cofins_entrada,  " +
                                            "   @cst_pis_cofins_saida,  " +
                                            "   @aliq_pis_entrada,  " +
                                            "   @aliq_pis_saida,  " +
                                            "   @aliq_cofins_entrada,  " +
                                            "   @aliq_cofins_saida,  " +
                                            "    @aliq_icms_saida,  " +
                                            "   @fcp,  " +
                                            "   @cfop_saida, " +
                                            "   @cst_icms_saida, " +
                                            "   @reducao_base_calculo, " +
                                            "  @cbenef, " +
                                            "  @motivo_desoneracao, " +
                                            "  @cod_ajuste_cbenef,  " +
                                            "  @cbs_ibs_cst,  " +
                                            "   @cclasstrib_codigo,  " +
                                            "   @cbs_aliquota,  " +
                                            "   @cbs_reducao_aliquota,  " +
                                            "   @ibs_aliquota,  " +
                                            "   @ibs_reducao_aliquota,  " +
                                            "   @aliquota_icms_desoneracao)  SET @id = SCOPE_IDENTITY()";


                    // Parameters bind by name, so their order here need not match the SQL, but
                    // each name in the text needs one entry; a Value of null (not DBNull.Value)
                    // makes SqlClient treat that parameter as not supplied, so the model's string
                    // properties must be set.
                    command.Parameters.Add("@cclasstrib_codigo", System.Data.SqlDbType.NVarChar).Value = model.CodigocClassTrib;
                    command.Parameters.Add("@cbs_ibs_cst", System.Data.SqlDbType.NVarChar).Value = model.cstCBSIBS;

                    // Decimal parameters carry no precision or scale here, so SqlClient derives
                    // them from each value and the column type decides how the stored number is
                    // rounded.
                    command.Parameters.Add("@cbs_aliquota", System.Data.SqlDbType.Decimal).Value = model.cbs_aliquota;
                    command.Parameters.Add("@cbs_reducao_aliquota", System.Data.SqlDbType.Decimal).Value = model.cbs_reducao_aliquota;
                    command.Parameters.Add("@ibs_aliquota", System.Data.SqlDbType.Decimal).Value = model.ibs_aliquota;
                    command.Parameters.Add("@ibs_reducao_aliquota", System.Data.SqlDbType.Decimal).Value = model.ibs_reducao_aliquota;

                    command.Parameters.Add("@motivo_desoneracao", System.Data.SqlDbType.NVarChar).Value = model.motivo_desoneracao;
                    command.Parameters.Add("@cbenef", System.Data.SqlDbType.NVarChar).Value = model.cbenef;
                    command.Parameters.Add("@cod_ajuste_cbenef", System.Data.SqlDbType.NVarChar).Value = model.cod_ajuste_cbenef;
                    command.Parameters.Add("@aliquota_icms_desoneracao", System.Data.SqlDbType.Decimal).Value = model.aliquota_icms_desoneracao;


                    command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@ean", System.Data.SqlDbType.NVarChar).Value = model.ean;
                    command.Parameters.Add("@ncm", System.Data.SqlDbType.NVarChar).Value = model.ncm;

                    command.Parameters.Add("@cest", System.Data.SqlDbType.NVarChar).Value = model.cest;
                    command.Parameters.Add("@tipo_piscofins_id", System.Data.SqlDbType.Int).Value = model.tipo_piscofins_id;
                    command.Parameters.Add("@cod_natureza_receita", System.Data.SqlDbType.NVarChar).Value = model.cod_natureza_receita;
                    command.Parameters.Add("@cst_pis_cofins_entrada", System.Data.SqlDbType.NVarChar).Value = model.cst_pis_cofins_entrada;
                    command.Parameters.Add("@cst_pis_cofins_saida", System.Data.SqlDbType.NVarChar).Value = model.cst_pis_cofins_saida;
                    command.Parameters.Add("@aliq_pis_entrada", System.Data.SqlDbType.Decimal).Value = model.aliq_pis_entrada;
                    command.Parameters.Add("@aliq_pis_saida", System.Data.SqlDbType.Decimal).Value = model.aliq_pis_saida;
                    command.Parameters.Add("@aliq_cofins_saida", System.Data.SqlDbType.Decimal).Value = model.aliq_cofins_saida;
                    command.Parameters.Add("@aliq_cofins_entrada", System.Data.SqlDbType.Decimal).Value = model.aliq_cofins_entrada;
                    command.Parameters.Add("@aliq_icms_saida", System.Data.SqlDbType.Decimal).Value = model.aliq_icms_saida;
                    command.Parameters.Add("@fcp", System.Data.SqlDbType.Decimal).Value = model.fcp;
                    command.Parameters.Add("@cfop_saida", System.Data.SqlDbType.NVarChar).Value = model.cfop_saida;
                    command.Parameters.Add("@cst_icms_saida", System.Data.SqlDbType.NVarChar).Value = model.cst_icms_saida;
                    command.Parameters.Add("@reducao_base_calculo", System.Data.SqlDbType.Decimal).Value = model.reducao_base_calculo;

                    // Must be the transaction pending on _connection, if there is one; a null Tran
                    // leaves the command outside any transaction.
                    command.Transaction = Tran;

                    // AddWithValue with 0 types the parameter as Int, so the numeric result of
                    // SCOPE_IDENTITY() is converted to int on the server; Output direction makes
                    // SqlClient read it back once execution ends.
                    command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    // The output value is ready after ExecuteNonQuery returns; e.g. if the
                    // identity reached 57, the model now carries 57 and can be passed to methods
                    // keyed by produto_tributacao_id such as ExcluirRegistro.
                    model.produto_tributacao_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // The text passed on names the method and the exception message; the exception is
                // then rethrown, so the caller still sees the failure and decides what becomes of
                // the transaction.
                MsgErroException.GeraMsgException("Metodo : ProdutoTributacaoDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Rewrites the tax columns of every produto_tributacao row whose produto_id equals
        /// model.produto_id, leaves ean and the key untouched, takes data_hora_sicronizacao from
        /// the model and always sets status_sincronizacao to 'S'. The affected row count is not
        /// checked, so a product with no tax row updates nothing and raises no error.
        /// </summary>
        public void AtualizarRegistro(POJOS.ProdutoTributacao model, SqlTransaction Tran)
        {

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " UPDATE produto_tributacao " +
                                            "     SET          " +
                                            "          ncm = @ncm ," +
                                            "          cest = @cest ," +
                                            "          cst_icms_saida = @cst_icms_saida ," +
                                            "          tipo_piscofins_id = @tipo_piscofins_id ," +
                                            "          cod_natureza_receita=@cod_natureza_receita  ," +
                                            "          cst_pis_cofins_entrada=@cst_pis_cofins_entrada ,  " +
                                            "          cst_pis_cofins_saida=@cst_pis_cofins_saida ,  " +
                                            "          aliq_pis_entrada = @aliq_pis_entrada ," +
                                            "          aliq_pis_saida = @aliq_pis_saida ," +
                                            "          aliq_cofins_saida = @aliq_cofins_saida ," +
                                            "          aliq_cofins_entrada=@aliq_cofins_entrada  ," +
                                            "          aliq_icms_saida=@aliq_icms_saida ," +
                                            "          reducao_base_calculo=@reducao_base_calculo ," +
                                            "          cfop_saida=@cfop_saida ," +
                                            "          fcp=@fcp ," +
                                            "          cclasstrib_codigo=@cclasstrib_codigo ," +
                                            "          cbs_ibs_cst=@cbs_ibs_cst ," +
                                            "          cbs_reducao_aliquota=@cbs_reducao_aliquota ," +
                                            "          cbs_aliquota=@cbs_aliquota ," +
                                            "          ibs_aliquota=@ibs_aliquota ," +
                                            "          ibs_reducao_aliquota=@ibs_reducao_aliquota ," +
                                            "          motivo_desoneracao=@motivo_desoneracao ," +
                                            "          cbenef=@cbenef ," +
                                            "          cod_ajuste_cbenef=@cod_ajuste_cbenef ," +
                                            "          aliquota_icms_desoneracao=@aliquota_icms_desoneracao, " +
                                            "          data_hora_sicronizacao=@data_hora_sicronizacao," +
                                            "         status_sincronizacao= 'S'" +
                                            "   WHERE produto_id = @produto_id";

                    // As in InserirRegistro the parameters bind by name; @ean is absent because
                    // the UPDATE does not set ean, and every name in the text still needs its
                    // entry or the command fails.
                    command.Parameters.Add("@cclasstrib_codigo", System.Data.SqlDbType.NVarChar).Value = model.CodigocClassTrib;
                    command.Parameters.Add("@cbs_ibs_cst", System.Data.SqlDbType.NVarChar).Value = model.cstCBSIBS;

                    command.Parameters.Add("@cbs_aliquota", System.Data.SqlDbType.Decimal).Value = model.cbs_aliquota;
                    command.Parameters.Add("@cbs_reducao_aliquota", System.Data.SqlDbType.Decimal).Value = model.cbs_reducao_aliquota;
                    command.Parameters.Add("@ibs_aliquota", System.Data.SqlDbType.Decimal).Value = model.ibs_aliquota;
                    command.Parameters.Add("@ibs_reducao_aliquota", System.Data.SqlDbType.Decimal).Value = model.ibs_reducao_aliquota;

                    command.Parameters.Add("@motivo_desoneracao", System.Data.SqlDbType.NVarChar).Value = model.motivo_desoneracao;
                    command.Parameters.Add("@cbenef", System.Data.SqlDbType.NVarChar).Value = model.cbenef;
                    command.Parameters.Add("@cod_ajuste_cbenef", System.Data.SqlDbType.NVarChar).Value = model.cod_ajuste_cbenef;
                    command.Parameters.Add("@aliquota_icms_desoneracao", System.Data.SqlDbType.Decimal).Value = model.aliquota_icms_desoneracao;
                    command.Parameters.Add("@reducao_base_calculo", System.Data.SqlDbType.Decimal).Value = model.reducao_base_calculo;


                    command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = model.produto_id;
                  
                    command.Parameters.Add("@ncm", System.Data.SqlDbType.NVarChar).Value = model.ncm;

                    command.Parameters.Add("@cest", System.Data.SqlDbType.NVarChar).Value = model.cest;
                    command.Parameters.Add("@tipo_piscofins_id", System.Data.SqlDbType.Int).Value = model.tipo_piscofins_id;
                    command.Parameters.Add("@cod_natureza_receita", System.Data.SqlDbType.NVarChar).Value = model.cod_natureza_receita;
                    command.Parameters.Add("@cst_pis_cofins_entrada", System.Data.SqlDbType.NVarChar).Value = model.cst_pis_cofins_entrada;
                    command.Parameters.Add("@cst_pis_cofins_saida", System.Data.SqlDbType.NVarChar).Value = model.cst_pis_cofins_saida;
                    command.Parameters.Add("@aliq_pis_entrada", System.Data.SqlDbType.Decimal).Value = model.aliq_pis_entrada;
                    command.Parameters.Add("@aliq_pis_saida", System.Data.SqlDbType.Decimal).Value = model.aliq_pis_saida;
                    command.Parameters.Add("@aliq_cofins_saida", System.Data.SqlDbType.Decimal).Value = model.aliq_cofins_saida;
                    command.Parameters.Add("@aliq_cofins_entrada", System.Data.SqlDbType.Decimal).Value = model.aliq_cofins_entrada;
                    command.Parameters.Add("@aliq_icms_saida", System.Data.SqlDbType.Decimal).Value = model.aliq_icms_saida;
                    command.Parameters.Add("@cfop_saida", System.Data.SqlDbType.NVarChar).Value = model.cfop_saida;
                    command.Parameters.Add("@cst_icms_saida", System.Data.SqlDbType.NVarChar).Value = model.cst_icms_saida;
                    // The timestamp comes from the model rather than the server clock, unlike
                    // AtualizarStatusSincronizacao, which writes GETDATE().
                    command.Parameters.Add("@data_hora_sicronizacao", System.Data.SqlDbType.DateTime).Value = model.data_hora_sicronizacao;
                    command.Parameters.Add("@fcp", System.Data.SqlDbType.Decimal).Value = model.fcp;

                    // Without a Tran the command runs outside any transaction, which works only
                    // while the connection has none pending.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Same reporting as InserirRegistro: the message goes to
                // MsgErroException.GeraMsgException and the exception is rethrown.
                MsgErroException.GeraMsgException("Metodo : ProdutoTributacaoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }

        }

        /// <summary>
        /// Has no WHERE clause: every row of produto_tributacao gets status 'N', the value
        /// BaixarTabela(false) filters on, so after this call an incremental download returns the
        /// whole table. No transaction is assigned, so the call must run while the connection has
        /// none pending.
        /// </summary>
        public void AtualizarStatus()
        {

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " UPDATE produto_tributacao " +
                                            "     SET          " +
                                            "         status_sincronizacao= 'N'  ";

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ProdutoTributacaoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }

        }


        /// <summary>
        /// Writes the same CFOP and MVA values to every produto_tributacao_entrada row with the
        /// given produto_tributacao_id, whatever its uf; rates that differ per state are set one
        /// row at a time by AtualizaProdutoEntradaTributacaoEstado.
        /// </summary>
        public void AtualizaProdutoEntradaTributacao(POJOS.ProdutoTributacaoEntrada model, SqlTransaction Tran)
        {

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " UPDATE produto_tributacao_entrada " +
                                            "     SET          " +
                                            "          cfop_interno = @cfop_interno ," +
                                            "          cfop_interestadual = @cfop_interestadual ," +
                                            "          mva_interno = @mva_interno ," +
                                            "          mva_externo=@mva_externo " +
                                            "    WHERE produto_tributacao_id = @produto_tributacao_id ";

                    command.Parameters.Add("@cfop_interno", System.Data.SqlDbType.NVarChar).Value = model.cfop_interno;
                    command.Parameters.Add("@cfop_interestadual", System.Data.SqlDbType.NVarChar).Value = model.cfop_interestadual;
                    command.Parameters.Add("@mva_interno", System.Data.SqlDbType.Decimal).Value = model.mva_interno;
                    command.Parameters.Add("@mva_externo", System.Data.SqlDbType.Decimal).Value = model.mva_externo;
                    command.Parameters.Add("@produto_tributacao_id", System.Data.SqlDbType.Int).Value = model.produto_tributacao_id;

                    // Tran may be null; assigning null leaves the command outside any transaction.
                    command.Transaction = Tran;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ProdutoTributacaoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }

        }

        /// <summary>
        /// Sets aliq_industria and aliq_atacado on the produto_tributacao_entrada row keyed by both
        /// Id and the state code in Estado; a pair with no row affects nothing and raises no error,
        /// so a missing state row is never created here.
        /// </summary>
        public void AtualizaProdutoEntradaTributacaoEstado(int Id , string Estado, decimal AliquotaIndustria, decimal AliquotaAtacado, SqlTransaction Tran)
        {

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " UPDATE produto_tributacao_entrada " +
                                            "     SET          " +
                                            "          aliq_industria = @aliq_industria ," +
                                            "          aliq_atacado = @aliq_atacado " +
                                            "   WHERE produto_tributacao_id = @produto_tributacao_id " +
                                            " AND uf = @uf ";

                    command.Parameters.Add("@aliq_industria", System.Data.SqlDbType.Decimal).Value = AliquotaIndustria;
                    command.Parameters.Add("@aliq_atacado", System.Data.SqlDbType.Decimal).Value = AliquotaAtacado;
                    // Estado is compared with uf exactly as passed, e.g. "SP", with no trimming or
                    // case change done in code.
                    command.Parameters.Add("@uf", System.Data.SqlDbType.NVarChar).Value = Estado;
              

                    command.Parameters.Add("@produto_tributacao_id", System.Data.SqlDbType.Int).Value = Id;

                    command.Transaction = Tran;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ProdutoTributacaoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }

        }


        /// <summary>
        /// Marks every tax row of one product with the given status and stamps
        /// data_hora_sicronizacao with the server's GETDATE(), so the time comes from the database
        /// clock, not the client. The status text is stored as given; of its values, only 'N'
        /// (BaixarTabela) and 'S' (CarregaDivergencias) are read elsewhere.
        /// </summary>
        public void AtualizarStatusSincronizacao(int ProdutoId,string StatusSincronizacao, SqlTransaction Tran)
        {

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " UPDATE produto_tributacao " +
                                            "     SET          " +
                                            "          data_hora_sicronizacao = GETDATE() ," +
                                            "          status_sincronizacao = @status_sincronizacao " +
                                            "    WHERE produto_id = @produto_id";

                    command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = ProdutoId;
                    command.Parameters.Add("@status_sincronizacao", System.Data.SqlDbType.NVarChar).Value = StatusSincronizacao;

                    command.Transaction = Tran;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ProdutoTributacaoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }

        }

        /// <summary>
        /// Deletes the tax row keyed by model.produto_tributacao_id and returns true when at least
        /// one row went, false when none matched, e.g. an id already deleted. No transaction is
        /// assigned and no message is passed to MsgErroException; errors are only rethrown.
        /// </summary>
        public bool ExcluirRegistro(POJOS.ProdutoTributacao model)
        {
            bool bRetorno = false;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM produto_tributacao " +
                                         " WHERE produto_tributacao_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.produto_tributacao_id;
                    if (command.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }

            return bRetorno;
        }

        /// <summary>
        /// Empties produto_tributacao and returns true if any row was removed, false when the table
        /// was already empty; the statement names only this table, and no transaction is assigned.
        /// </summary>
        public bool ExcluirRegistroTudo()
        {
            bool bRetorno = false;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM produto_tributacao ";
                    if (command.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }

            return bRetorno;
        }

        /// <summary>
        /// Only Keys[0] is used, as the produto_tributacao_id; an empty Keys array throws
        /// IndexOutOfRangeException before any query runs, and the object is converted to int by
        /// SqlClient when the command executes. Returns null when no row matches.
        /// </summary>
        public POJOS.ProdutoTributacao LocalizarRegistro(params object[] Keys)
        {
            POJOS.ProdutoTributacao model = null;

            try
            {

                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // Because of the INNER JOIN in sSqlPadrao, a tax row whose product is missing
                    // from produto is reported as not found.
                    command.CommandText = sSqlPadrao + " WHERE produto_tributacao_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (var reader = command.ExecuteReader())
                    {
                        // HasRows followed by one Read takes the first row only; any further rows
                        // are ignored.
                        if (reader.HasRows)
                        {

                            model = new POJOS.ProdutoTributacao();
                            reader.Read();

                            // Columns 0 to 17 except 16 are read without IsDBNull checks, so each
                            // must hold a value, since GetString or GetInt32 on NULL throws
                            // SqlNullValueException; from 18 on, NULL becomes "" or 0.
                            model.produto_tributacao_id = reader.GetInt32(0);
                            model.produto_id = reader.GetInt32(1);
                            model.ean = reader.GetString(2);
                            model.ncm = reader.GetString(3);
                            model.cest = reader.GetString(4);
                            model.tipo_piscofins_id = reader.GetInt32(5);
                            model.cod_natureza_receita = reader.GetString(6);
                            model.cst_pis_cofins_entrada = reader.GetInt32(7);
                            model.cst_pis_cofins_saida = reader.GetInt32(8);
                            model.aliq_pis_entrada = reader.GetDecimal(9);
                            model.aliq_pis_saida = reader.GetDecimal(10);
                            model.aliq_cofins_entrada = reader.GetDecimal(11);
                            model.aliq_cofins_saida = reader.GetDecimal(12);
                            model.aliq_icms_saida = reader.GetDecimal(13);
                            model.cfop_saida = reader.GetString(14);
                            model.cst_icms_saida = reader.GetString(15);
                            // The nullable DateTime keeps a NULL stamp apart from a real time
                            // instead of turning it into a default date.
                            model.data_hora_sicronizacao = reader.IsDBNull(16) ? (DateTime?)null : reader.GetDateTime(16);
                            model.status_sincronizacao = reader.GetString(17);
                            model.nome_produto = (!reader.IsDBNull(18) ? reader.GetString(18) : "");
                            model.ean_principal = (!reader.IsDBNull(19) ? reader.GetString(19) : "");
                            model.reducao_base_calculo = (!reader.IsDBNull(20) ? reader.GetDecimal(20) : 0);
                            model.fcp = (!reader.IsDBNull(21) ? reader.GetDecimal(21) : 0);
                            model.cbenef = (!reader.IsDBNull(22) ? reader.GetString(22) : "");
                            model.cod_ajuste_cbenef = (!reader.IsDBNull(23) ? reader.GetString(23) : "");
                            model.motivo_desoneracao = (!reader.IsDBNull(24) ? reader.GetString(24) : "");
                            model.aliquota_icms_desoneracao = (!reader.IsDBNull(25) ? reader.GetDecimal(25) : 0);

                            model.cstCBSIBS = (!reader.IsDBNull(26) ? reader.GetString(26) : "000");
                            model.CodigocClassTrib = (!reader.IsDBNull(27) ? reader.GetString(27) : "000001");
                            model.cbs_aliquota = (!reader.IsDBNull(28) ? reader.GetDecimal(28) : 0);
                            model.cbs_reducao_aliquota = (!reader.IsDBNull(29) ? reader.GetDecimal(29) : 0);
                            model.ibs_aliquota = (!reader.IsDBNull(30) ? reader.GetDecimal(30) : 0);
                            model.ibs_reducao_aliquota = (!reader.IsDBNull(31) ? reader.GetDecimal(31) : 0);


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
        /// Despite its name the result is the row count of produto_tributacao, not a flag; COUNT(*)
        /// always yields exactly one row, so an empty table gives 0 and callers test for greater
        /// than zero.
        /// </summary>
        public int ExisteRegistro()
        {
            int nValor = 0;

            try
            {

                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " SELECT COUNT(*) " +
                                          " FROM produto_tributacao (NOLOCK) ";

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {

                            reader.Read();
                            nValor = reader.GetInt32(0);

                        }

                    }

                }
            }
            catch (Exception ex)
            {

                throw ex;
            }

            return nValor;
        }

        /// <summary>
        /// Looks up by product instead of by key: Keys[0] is a produto_id, and the returned model
        /// has only produto_tributacao_id filled, every other property left at its default. Null
        /// comes back when the product has no tax row; with several rows, the first one the server
        /// returns is used, and without ORDER BY that order is not fixed.
        /// </summary>
        public POJOS.ProdutoTributacao LocalizarRegistroIdTributacao(params object[] Keys)
        {
            POJOS.ProdutoTributacao model = null;

            try
            {
                // Selects only the key and has no join to produto, so unlike LocalizarRegistro a
                // tax row is found even when its product row is gone.
                string cSql = " SELECT  " +
                                            "  produto_tributacao_id  " +
                                            "  FROM produto_tributacao T(NOLOCK) ";

                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = cSql + " WHERE produto_id=@produto_id";

                    command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {

                            model = new POJOS.ProdutoTributacao();
                            reader.Read();

                            model.produto_tributacao_id = reader.GetInt32(0);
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
        /// Iterator over sSqlPadrao rows: nothing runs until enumeration starts, and the reader and
        /// command are disposed when enumeration finishes or the enumerator is disposed, so callers
        /// must finish or dispose it before sending another command on the same connection, unless
        /// it allows multiple active result sets.
        /// </summary>
        public IEnumerable<POJOS.ProdutoTributacao> TodosRegistros(string cWHERE)
        {

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // CommandTimeout counts seconds; the value of
                // POJOS.ConfiguracaoSistema.timeout_consulta at enumeration start applies, and 0
                // means no limit in SqlClient.
                command.CommandTimeout = POJOS.ConfiguracaoSistema.timeout_consulta;

                // cWHERE is appended verbatim and must carry its own keyword, e.g. " WHERE
                // T.produto_id = 10" yields "...ON (P.produto_id = T.produto_id )  WHERE
                // T.produto_id = 10"; produto_id exists in both tables, so filters must use the T
                // or P alias. A null cWHERE fails the "" test too but concatenates to sSqlPadrao
                // unchanged.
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
                        // Null handling differs from LocalizarRegistro: produto_id, ean, ncm,
                        // cest, cod_natureza_receita, cfop_saida and cst_icms_saida fall back to 0
                        // or "", while columns 0, 5, 7 to 13 and 17 must hold values because they
                        // are read directly.
                        yield return new POJOS.ProdutoTributacao
                        {
                            produto_tributacao_id = reader.GetInt32(0),
                            produto_id = (!reader.IsDBNull(1) ? reader.GetInt32(1) : 0),
                            ean = (!reader.IsDBNull(2) ? reader.GetString(2) : ""),
                            ncm = (!reader.IsDBNull(3) ? reader.GetString(3) : ""),
                            cest = (!reader.IsDBNull(4) ? reader.GetString(4) : ""),
                            tipo_piscofins_id = reader.GetInt32(5),
                            cod_natureza_receita = (!reader.IsDBNull(6) ? reader.GetString(6) : ""),
                            cst_pis_cofins_entrada = reader.GetInt32(7),
                            cst_pis_cofins_saida = reader.GetInt32(8),
                            aliq_pis_entrada = reader.GetDecimal(9),
                            aliq_pis_saida = reader.GetDecimal(10),
                            aliq_cofins_entrada = reader.GetDecimal(11),
                            aliq_cofins_saida = reader.GetDecimal(12),
                            aliq_icms_saida = reader.GetDecimal(13),
                            cfop_saida = (!reader.IsDBNull(14) ? reader.GetString(14) : ""),
                            cst_icms_saida = (!reader.IsDBNull(15) ? reader.GetString(15) : ""),
                            data_hora_sicronizacao = reader.IsDBNull(16) ? (DateTime?)null : reader.GetDateTime(16),
                            status_sincronizacao = reader.GetString(17),
                            nome_produto = (!reader.IsDBNull(18) ? reader.GetString(18) : ""),
                            ean_principal = (!reader.IsDBNull(19) ? reader.GetString(19) : ""),
                            reducao_base_calculo = (!reader.IsDBNull(20) ? reader.GetDecimal(20) : 0),
                            fcp = (!reader.IsDBNull(21) ? reader.GetDecimal(21) : 0),
                            cbenef = (!reader.IsDBNull(22) ? reader.GetString(22) : ""),
                            cod_ajuste_cbenef = (!reader.IsDBNull(23) ? reader.GetString(23) : ""),
                            motivo_desoneracao = (!reader.IsDBNull(24) ? reader.GetString(24) : ""),
                            aliquota_icms_desoneracao = (!reader.IsDBNull(25) ? reader.GetDecimal(25) : 0),

                            cstCBSIBS = (!reader.IsDBNull(26) ? reader.GetString(26) : "000"),
                            CodigocClassTrib = (!reader.IsDBNull(27) ? reader.GetString(27) : "000001"),
                            cbs_aliquota = (!reader.IsDBNull(28) ? reader.GetDecimal(28) : 0),
                            cbs_reducao_aliquota = (!reader.IsDBNull(29) ? reader.GetDecimal(29) : 0),
                            ibs_aliquota = (!reader.IsDBNull(30) ? reader.GetDecimal(30) : 0),
                            ibs_reducao_aliquota = (!reader.IsDBNull(31) ? reader.GetDecimal(31) : 0)



                        };
                    }
                }
            }
        }

        /// <summary>
        /// Overload with no filter reads a different table: it lists estado.sigla_estado into
        /// POJOS.Estado objects with only uf set, in whatever order the server returns them.
        /// </summary>
        public IEnumerable<POJOS.Estado> TodosRegistros()
        {

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = "SELECT sigla_estado FROM estado (NOLOCK) ";

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new POJOS.Estado
                        {
                            uf = reader.GetString(0)

                        };
                    }
                }
            }
        }

        /// <summary>
        /// Lists key, product and ean of tax rows: all of them when Completa is true, only those
        /// with status_sincronizacao 'N' otherwise, which right after AtualizarStatus is every row.
        /// Only these three properties are filled, and ean must not be NULL since GetString reads
        /// it directly.
        /// </summary>
        public IEnumerable<POJOS.ProdutoTributacao> BaixarTabela(bool Completa)
        {

            string cSQL = " SELECT " +
                            " produto_tributacao_id , " +
                            "  produto_id , " +
                            "  ean " +
                            "  FROM produto_tributacao(NOLOCK) ";

            if (!Completa)
            {
                // The leading space keeps the appended clause apart from the table hint before it.
                cSQL += " where status_sincronizacao = 'N' ";
            }

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = cSQL;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new POJOS.ProdutoTributacao
                        {
                            produto_tributacao_id = reader.GetInt32(0),
                            produto_id = reader.GetInt32(1),
                            ean = reader.GetString(2)
                        };
                    }
                }
            }
        }



        /// <summary>
        /// Reads the product-side values for one product of one company from produto,
        /// produto_custo, aliquota_ecf and tipo_piscofins, filling only the ...Produto properties
        /// plus produto_id, ean_principal and nome_produto; produto_tributacao is not read. Returns
        /// null when the inner joins find no row, e.g. the product has no produto_custo row for
        /// IdEmpresa or its aliquota_ecf or tipo_piscofins link does not match.
        /// </summary>
        public POJOS.ProdutoSincronizacaoDivergencias CarregaDivergenciasPorItem(int IdEmpresa,int produto_id)
        {
            POJOS.ProdutoSincronizacaoDivergencias model = null;

            // The CST here comes from aliquota_ecf.cod_cst and the PIS/COFINS and CBS/IBS values
            // from produto_custo, while CarregaDivergenciasNova takes the CST from
            // produto.cst_saida instead.
            string cSQL = "SELECT p.produto_id, p.ean_principal , p.nome_produto , P.ncm , P.cest , " +
                      " A.cod_cst, A.icms , A.reducao_base_calculo , TP.nome_tipo , " +
                      " P.cbenef, P.cod_ajuste_cbenef, P.aliquota_FCP," +
                      "PC.cod_natureza_receita, PC.cst_pis_cofins_saida," +
                      " PC.cst_codigo, PC.cclasstrib_codigo, PC.aliquota_padrao_cbs , PC.cbs_reducao_aliquota , " +
                      " PC.aliquota_padrao_ibs , PC.ibs_reducao_aliquota " +
                      " FROM produto P(NOLOCK) " +
                      "    INNER JOIN produto_custo PC(NOLOCK) ON(P.produto_id = pc.produto_id) " +
                      "    INNER JOIN aliquota_ecf A(NOLOCK) ON(A.aliquota_ecf_id = PC.aliquota_ecf_id) " +
                      "    INNER JOIN tipo_piscofins TP (NOLOCK)ON(TP.tipo_piscofins_id = PC.tipo_piscofins_id) " +
                      "  WHERE PC.empresa_id = @empresa_id AND p.produto_id = @produto_id";

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = cSQL;
                    command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = IdEmpresa;
                    command.Parameters.Add("@produto_id", System.Data.SqlDbType.Int).Value = produto_id;

                    using (var reader = command.ExecuteReader())
                    {
                        // Only the first row is read; every column falls back to "" or 0 on NULL,
                        // unlike the "000" and "000001" defaults used when reading tax rows.
                        if (reader.HasRows)
                        {

                            model = new POJOS.ProdutoSincronizacaoDivergencias();
                            reader.Read();
                            model.produto_id = (!reader.IsDBNull(0) ? reader.GetInt32(0) : 0);
                            model.ean_principal = (!reader.IsDBNull(1) ? reader.GetString(1) : "");
                            model.nome_produto = (!reader.IsDBNull(2) ? reader.GetString(2) : "");
                            model.NcmProduto = (!reader.IsDBNull(3) ? reader.GetString(3) : "");
                            model.CestProduto = (!reader.IsDBNull(4) ? reader.GetString(4) : "");
                            model.CstIcmsProduto = (!reader.IsDBNull(5) ? reader.GetString(5) : "");
                            model.AliquotaIcmsProduto = (!reader.IsDBNull(6) ? reader.GetDecimal(6) : 0);
                            model.reducaobaseProduto = (!reader.IsDBNull(7) ? reader.GetDecimal(7) : 0);
                            model.TributacaoPisCofinsProduto = (!reader.IsDBNull(8) ? reader.GetString(8) : "");
                            model.cbenefProduto = (!reader.IsDBNull(9) ? reader.GetString(9) : "");
                            model.cod_ajuste_cbenefProduto = (!reader.IsDBNull(10) ? reader.GetString(10) : "");
                            model.fcpProduto = (!reader.IsDBNull(11) ? reader.GetDecimal(11) : 0);
                            model.CodNaturezaProduto = (!reader.IsDBNull(12) ? reader.GetString(12) : "");
                            model.cstPisCofinsSaida = (!reader.IsDBNull(13) ? reader.GetString(13) : "");


                            model.cstCBSIBSProduto = (!reader.IsDBNull(14) ? reader.GetString(14) : "");
                            model.CodigocClassTribProduto = (!reader.IsDBNull(15) ? reader.GetString(15) : "");
                            model.cbs_aliquotaProduto = (!reader.IsDBNull(16) ? reader.GetDecimal(16) : 0);
                            model.cbs_reducao_aliquotaProduto = (!reader.IsDBNull(17) ? reader.GetDecimal(17) : 0);
                            model.ibs_aliquotaProduto = (!reader.IsDBNull(18) ? reader.GetDecimal(18) : 0);
                            model.ibs_reducao_aliquotaProduto = (!reader.IsDBNull(19) ? reader.GetDecimal(19) : 0);
                        }

                    }
                }
            }
            catch (Exception)
            {
                // Plain throw rethrows the same exception with its stack trace; no message is
                // passed to MsgErroException here.
                throw;
            }


            return model;
        }

        /// <summary>
        /// Product-side values for a comma-separated list of product ids under one company. Being
        /// an iterator, even the split and parsing run only at the first MoveNext; a null or empty
        /// list, or one of commas only, yields nothing without touching the database.
        /// </summary>
        public IEnumerable<POJOS.ProdutoSincronizacaoDivergencias> CarregaDivergenciasNova(int IdEmpresa,string listaCodigo)
        {
            // RemoveEmptyEntries drops blanks between commas, e.g. "12, 7,,30" gives "12", " 7"
            // and "30"; spaces survive the split and are trimmed only when parsed below.
            string[] codigos = (listaCodigo ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (codigos.Length == 0)
            {
                yield break;
            }
            // One named parameter per id keeps the values out of the SQL text: three ids give IN
            // (@codigo0,@codigo1,@codigo2). SQL Server accepts at most 2100 parameters per
            // request, so the ids plus @empresa_id must stay within that count.
            List<string> nomesParametros = new List<string>();
            for (int i = 0; i < codigos.Length; i++)
            {
                nomesParametros.Add("@codigo" + i.ToString());
            }

            string cSQL = "SELECT p.produto_id, p.ean_principal , p.nome_produto , P.ncm , P.cest , " +
                      " P.cst_saida, A.icms , A.reducao_base_calculo , TP.nome_tipo , " +
                      " P.cbenef, P.cod_ajuste_cbenef, P.aliquota_FCP " +
                      " FROM produto P(NOLOCK) " +
                      "    INNER JOIN produto_custo PC(NOLOCK) ON(P.produto_id = pc.produto_id) " +
                      "    INNER JOIN aliquota_ecf A(NOLOCK) ON(A.aliquota_ecf_id = PC.aliquota_ecf_id) " +
                      "    INNER JOIN tipo_piscofins TP (NOLOCK)ON(TP.tipo_piscofins_id = PC.tipo_piscofins_id) " +
                      "  WHERE PC.empresa_id = @empresa_id AND p.produto_id IN ("+ string.Join(",", nomesParametros) + ")";

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = cSQL;
                command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = IdEmpresa;
                for (int i = 0; i < codigos.Length; i++)
                {
                    // int.Parse throws FormatException for an entry like "7a" or for a space-only
                    // entry such as the middle of "12, ,30", which trims to "", and
                    // OverflowException beyond int range; either surfaces during enumeration,
                    // before the query is sent.
                    command.Parameters.Add(nomesParametros[i], System.Data.SqlDbType.Int).Value = int.Parse(codigos[i].Trim());
                }

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Fills fewer properties than CarregaDivergenciasPorItem: natureza,
                        // PIS/COFINS CST and CBS/IBS values stay at their defaults. Rows come in
                        // server order, not the order of listaCodigo, and ids without matching
                        // joins are simply absent.
                        yield return new POJOS.ProdutoSincronizacaoDivergencias
                        {
                            produto_id = (!reader.IsDBNull(0) ? reader.GetInt32(0) : 0),
                            ean_principal = (!reader.IsDBNull(1) ? reader.GetString(1) : ""),
                            nome_produto = (!reader.IsDBNull(2) ? reader.GetString(2) : ""),
                            NcmProduto = (!reader.IsDBNull(3) ? reader.GetString(3) : ""),
                            CestProduto = (!reader.IsDBNull(4) ? reader.GetString(4) : ""),
                            CstIcmsProduto= (!reader.IsDBNull(5) ? reader.GetString(5) : ""),
                            AliquotaIcmsProduto = (!reader.IsDBNull(6) ? reader.GetDecimal(6) : 0),
                            reducaobaseProduto = (!reader.IsDBNull(7) ? reader.GetDecimal(7) : 0),
                            TributacaoPisCofinsProduto = (!reader.IsDBNull(8) ? reader.GetString(8) : ""),
                            cbenefProduto = (!reader.IsDBNull(9) ? reader.GetString(9) : ""),
                            cod_ajuste_cbenefProduto = (!reader.IsDBNull(10) ? reader.GetString(10) : ""),
                            fcpProduto = (!reader.IsDBNull(11) ? reader.GetDecimal(11) : 0)
                        };
                    }
                }
            }
        }



        /// <summary>
        /// Pairs, for one company, each produto_tributacao row marked 'S' with the current product,
        /// cost, ICMS rate and PIS/COFINS type data, so callers can compare ...Tributacao against
        /// ...Produto properties. tipo_piscofins is joined twice, as TT for the tax row's type and
        /// TP for the cost row's, and every join is INNER, so a row missing any link is left out.
        /// </summary>
        public IEnumerable<POJOS.ProdutoSincronizacaoDivergencias> CarregaDivergencias(int IdEmpresa)
        {

            // Ordinals are tied to the reader below and do not follow one Tributacao/Produto
            // pattern: 3 is PT.aliq_icms_saida but 7 is A.icms, 23 is A.reducao_base_calculo and
            // 24 PT.reducao_base_calculo, so a column inserted anywhere shifts every later index.
            string cSQL = "SELECT PT.ncm , PT.cest , TT.nome_tipo , PT.aliq_icms_saida " +
                       "       ,P.ncm , P.cest , TP.nome_tipo , A.icms , p.ean_principal , p.nome_produto , p.produto_id,PT.cst_icms_saida,  P.cst_saida, " +
                       " P.cbenef, P.cod_ajuste_cbenef, P.motivo_desoneracao, P.aliquota_icms_desoneracao, P.aliquota_FCP," +
                       " PT.cbenef, PT.cod_ajuste_cbenef, PT.motivo_desoneracao, PT.aliquota_icms_desoneracao, PT.fcp, A.reducao_base_calculo , " +
                       " PT.reducao_base_calculo, "+
                       " PC.cst_codigo, PC.cclasstrib_codigo, PC.aliquota_padrao_cbs , PC.cbs_reducao_aliquota, PC.aliquota_padrao_ibs , PC.ibs_reducao_aliquota, " +
                       "  PT.cbs_ibs_cst, PT.cclasstrib_codigo, PT.cbs_aliquota , PT.cbs_reducao_aliquota, PT.ibs_aliquota , PT.ibs_reducao_aliquota ," +
                       "PC.cod_natureza_receita,  PT.cod_natureza_receita " +
                       " FROM produto_tributacao PT (NOLOCK)" +
                       "     INNER JOIN produto P(NOLOCK) ON(P.produto_id = PT.produto_id) " +
                       "     INNER JOIN produto_custo PC(NOLOCK) ON(P.produto_id = pc.produto_id) " +
                       "     INNER JOIN aliquota_ecf A(NOLOCK) ON(A.aliquota_ecf_id = PC.aliquota_ecf_id) " +
                       "     INNER JOIN tipo_piscofins TT(NOLOCK) ON(TT.tipo_piscofins_id = PT.tipo_piscofins_id) " +
                       "     INNER JOIN tipo_piscofins TP (NOLOCK)ON(TP.tipo_piscofins_id = PC.tipo_piscofins_id) " +
                       "   WHERE PT.status_sincronizacao = 'S' and PC.empresa_id = @empresa_id";


            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = cSQL;
                // IdEmpresa filters produto_custo only; the 'S' rows are those last written by
                // AtualizarRegistro or by AtualizarStatusSincronizacao with "S".
                command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = IdEmpresa;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Every column falls back to "" or 0 on NULL, so a NULL and an empty or
                        // zero stored value look the same in the resulting object and compare as
                        // equal.
                        yield return new POJOS.ProdutoSincronizacaoDivergencias
                        {
                            NcmTributacao = (!reader.IsDBNull(0) ? reader.GetString(0) : ""),
                            CestTributacao = (!reader.IsDBNull(1) ? reader.GetString(1) : ""),
                            TributacaoPisCofins = (!reader.IsDBNull(2) ? reader.GetString(2) : ""),
                            AliquotaIcmsTributacao = (!reader.IsDBNull(3) ? reader.GetDecimal(3) : 0),
                            NcmProduto = (!reader.IsDBNull(4) ? reader.GetString(4) : ""),
                            CestProduto = (!reader.IsDBNull(5) ? reader.GetString(5) : ""),
                            TributacaoPisCofinsProduto = (!reader.IsDBNull(6) ? reader.GetString(6) : ""),
                            AliquotaIcmsProduto = (!reader.IsDBNull(7) ? reader.GetDecimal(7) : 0),
                            ean_principal = (!reader.IsDBNull(8) ? reader.GetString(8) : ""),
                            nome_produto = (!reader.IsDBNull(9) ? reader.GetString(9) : ""),
                            produto_id = (!reader.IsDBNull(10) ? reader.GetInt32(10) : 0),
                            CstIcmsTributacao = (!reader.IsDBNull(11) ? reader.GetString(11) : ""),
                            CstIcmsProduto = (!reader.IsDBNull(12) ? reader.GetString(12) : ""),
                            cbenefProduto = (!reader.IsDBNull(13) ? reader.GetString(13) : ""),
                            cod_ajuste_cbenefProduto = (!reader.IsDBNull(14) ? reader.GetString(14) : ""),
                            motivo_desoneracaoProduto = (!reader.IsDBNull(15) ? reader.GetString(15) : ""),
                            aliquota_icms_desoneracaoProduto = (!reader.IsDBNull(16) ? reader.GetDecimal(16) : 0),
                            fcpProduto = (!reader.IsDBNull(17) ? reader.GetDecimal(17) : 0),
                            cbenefTributacao = (!reader.IsDBNull(18) ? reader.GetString(18) : ""),
                            cod_ajuste_cbenefTributacao = (!reader.IsDBNull(19) ? reader.GetString(19) : ""),
                            motivo_desoneracaoTributacao = (!reader.IsDBNull(20) ? reader.GetString(20) : ""),
                            aliquota_icms_desoneracaoTributacao = (!reader.IsDBNull(21) ? reader.GetDecimal(21) : 0),
                            fcpTributacao = (!reader.IsDBNull(22) ? reader.GetDecimal(22) : 0),
                            reducaobaseProduto = (!reader.IsDBNull(23) ? reader.GetDecimal(23) : 0),
                            reducaobaseTributacao = (!reader.IsDBNull(24) ? reader.GetDecimal(24) : 0),

                            cstCBSIBSProduto = (!reader.IsDBNull(25) ? reader.GetString(25) : ""),
                            CodigocClassTribProduto = (!reader.IsDBNull(26) ? reader.GetString(26) : ""),
                            cbs_aliquotaProduto = (!reader.IsDBNull(27) ? reader.GetDecimal(27) : 0),
                            cbs_reducao_aliquotaProduto = (!reader.IsDBNull(28) ? reader.GetDecimal(28) : 0),
                            ibs_aliquotaProduto = (!reader.IsDBNull(29) ? reader.GetDecimal(29) : 0),
                            ibs_reducao_aliquotaProduto = (!reader.IsDBNull(30) ? reader.GetDecimal(30) : 0),

                            cstCBSIBSTributacao = (!reader.IsDBNull(31) ? reader.GetString(31) : ""),
                            CodigocClassTribTributacao = (!reader.IsDBNull(32) ? reader.GetString(32) : ""),
                            cbs_aliquotaTributacao = (!reader.IsDBNull(33) ? reader.GetDecimal(33) : 0),
                            cbs_reducao_aliquotaTributacao = (!reader.IsDBNull(34) ? reader.GetDecimal(34) : 0),
                            ibs_aliquotaTributacao = (!reader.IsDBNull(35) ? reader.GetDecimal(35) : 0),
                            ibs_reducao_aliquotaTributacao = (!reader.IsDBNull(36) ? reader.GetDecimal(36) : 0),
                            CodNaturezaProduto = (!reader.IsDBNull(37) ? reader.GetString(37) : ""),
                            CodNaturezaTributacao = (!reader.IsDBNull(38) ? reader.GetString(38) : ""),
                        };
                    }
                }
            }
        }
    }
}
