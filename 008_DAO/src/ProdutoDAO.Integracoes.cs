/*
 * Reads product data for integrations from SQL Server through the class's shared _connection and
 * turns result rows into POJOS objects. Some methods run caller-supplied SQL and map columns by
 * ordinal position, so the query's column order and types must match the mapping; others build
 * their own queries filtered by company, active flag, sales history, promotion dates or a weekday
 * column. Iterator methods execute lazily and keep their command and reader open until enumeration
 * ends, while the List methods read every row before returning. The guid_rallavik methods form a
 * cycle: pending products are listed, and writing a guid back removes a product from that pending
 * list.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using POJOS;
using System.Collections;
using System.Collections.Generic;
using DB;

namespace DAO
{

    public partial class ProdutoDAO
    {
        /// <summary>
        /// Runs the caller's SQL text as is and maps each row by column ordinal, 0 to 21, so the
        /// query must return those columns in exactly this order with matching types: integers at
        /// positions 0, 7 and 16 to 19 (turned into strings), decimals at 11 to 13 and strings
        /// elsewhere. A NULL becomes "" or 0, so downstream code cannot tell a missing value from a
        /// real zero.
        /// </summary>
        public IEnumerable<MixFiscalProdutoServico> listaProdutosMixFiscal(string cSQL)
        {
            // Because this is an iterator, the command is not created until the caller starts
            // enumerating, and _connection must still be open then; leaving a foreach early
            // disposes the reader and command through these using blocks.
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // The timeout comes from ConfiguracaoSistema.timeout_consulta; the methods further
                // down that never set CommandTimeout run with the provider's default instead.
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = cSQL;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A new object is built per row and nothing is cached, so enumerating the
                        // result twice runs the query twice.
                        yield return new MixFiscalProdutoServico
                        {
                            cod_item = !reader.IsDBNull(0) ? reader.GetInt32(0).ToString() : "",
                            descr_item = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            descr_curta = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            cod_barra = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            cod_anterior_item = !reader.IsDBNull(4) ? reader.GetString(4) : "",
                            unid_inv = !reader.IsDBNull(5) ? reader.GetString(5) : "",
                            tipo_item = !reader.IsDBNull(6) ? reader.GetString(6) : "",
                            cod_participante = !reader.IsDBNull(7) ? reader.GetInt32(7).ToString() : "",
                            ncm = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                            ncm_ex = !reader.IsDBNull(9) ? reader.GetString(9) : "",
                            cest = !reader.IsDBNull(10) ? reader.GetString(10) : "",
                            valor_custo = !reader.IsDBNull(11) ? reader.GetDecimal(11) : 0,
                            valor_venda = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0,
                            qtde_estoque = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0,
                            cod_genero = !reader.IsDBNull(14) ? reader.GetString(14) : "",
                            cod_lst = !reader.IsDBNull(15) ? reader.GetString(15) : "",
                            depto = !reader.IsDBNull(16) ? reader.GetInt32(16).ToString() : "",
                            secao = !reader.IsDBNull(17) ? reader.GetInt32(17).ToString() : "",
                            grupo = !reader.IsDBNull(18) ? reader.GetInt32(18).ToString() : "",
                            subgrupo = !reader.IsDBNull(19) ? reader.GetInt32(19).ToString() : "",
                            status = !reader.IsDBNull(20) ? reader.GetString(20) : "",
                            nat_rec = !reader.IsDBNull(21) ? reader.GetString(21) : "",
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same ordinal mapping scheme as listaProdutosMixFiscal, but for fifteen columns,
        /// with cest at position 3 and ncm at 4. ListaProdutosCTributariaEnvio reads them the other
        /// way round, so a query written for one of these methods swaps those two fields if passed
        /// to the other.
        /// </summary>
        public IEnumerable<AppDashProdutoTributacao> ListaProdutosPendentesImendes(string cSQL)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = cSQL;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new AppDashProdutoTributacao
                        {
                            produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            ean = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            nome_produto = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            cest = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                            ncm = !reader.IsDBNull(4) ? reader.GetString(4) : "",
                            tipo_aliquota_icms = !reader.IsDBNull(5) ? reader.GetString(5) : "",
                            cst_icms = !reader.IsDBNull(6) ? reader.GetString(6) : "",
                            percentual_icms = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,
                            reducao_base_icms = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,
                            tipo_pis_cofins = !reader.IsDBNull(9) ? reader.GetString(9) : "",
                            cod_natureza_receita = !reader.IsDBNull(10) ? reader.GetString(10) : "",
                            motivo_cbenef = !reader.IsDBNull(11) ? reader.GetString(11) : "",
                            cbenef = !reader.IsDBNull(12) ? reader.GetString(12) : "",
                            aliquota_fcp = !reader.IsDBNull(13) ? reader.GetDecimal(13) : 0,
                            status_imendes = !reader.IsDBNull(14) ? reader.GetString(14) : "",
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Passing null for cadastradosDesde means that, when FiltrarVendas is true, only the
        /// recent-sales test applies.
        /// </summary>
        public List<AppDashProdutoTributacao> ListaProdutosCTributariaEnvio(int IdEmpresa, bool FiltrarVendas)
        {
            return this.ListaProdutosCTributariaEnvio(IdEmpresa, FiltrarVendas, null);
        }

        /// <summary>
        /// Lista produtos para envio da Central Tributária.
        /// Quando FiltrarVendas = true, retorna produtos com venda ativa (nf_saida nos últimos 12 meses) OU
        /// cadastrados a partir de cadastradosDesde.
        /// </summary>
        public List<AppDashProdutoTributacao> ListaProdutosCTributariaEnvio(int IdEmpresa, bool FiltrarVendas, DateTime? cadastradosDesde)
        {
            // The list is filled completely before returning, so the reader is already closed when
            // the caller sees the results, unlike the iterator methods in this class.
            List<AppDashProdutoTributacao> vRetorno = new List<AppDashProdutoTributacao>();
            // Stays empty when FiltrarVendas is false, which leaves only the company, numeric-EAN
            // and active filters.
            string sWhere_venda = "";
            if (FiltrarVendas)
            {
                // Correlated subquery on the outer alias P: true when the product appears in at
                // least one invoice of the same company with status 'F' dated on or after the same
                // calendar day twelve months back. CAST to DATE drops the time, so the window
                // starts at midnight; run at any hour on a given day, it includes invoices from
                // that day one year earlier onward.
                string cExiste = @"         EXISTS ( SELECT 1 FROM nf_saida S (NOLOCK)
                        INNER JOIN nf_saida_itens I (NOLOCK) ON (S.nf_saida_id = I.nf_saida_id)
                 WHERE S.empresa_id = @IdEmpresa AND I.produto_id = P.produto_id 
                   AND S.status_nf_saida = 'F' 
                   AND S.data_saida >= DATEADD(MONTH, -12, CAST(GETDATE() AS DATE)) ) ";
                if (cadastradosDesde.HasValue)
                {
                    // The parentheses keep the OR inside one condition. Without them, the
                    // preceding ANDs would bind tighter, and a product registered after the date
                    // would pass even when inactive or linked to another company.
                    sWhere_venda = "    AND ( " + cExiste + " OR P.data_cadastro >= @CadastradosDesde ) ";
                }
                else
                {
                    sWhere_venda = "    AND " + cExiste;
                }
            }
            // The inner joins drop any product that has no produto_custo row for this company, or
            // whose cost row has no matching aliquota_ecf or tipo_piscofins row.
            // ISNUMERIC(P.ean_principal) = 1 keeps only rows whose EAN SQL Server's ISNUMERIC
            // accepts as a number. A product with several cost rows for the company appears once
            // per row.
            string sql = @" SELECT p.produto_id, p.ean_principal, p.nome_produto, P.ncm, P.cest, A.cod_cst, A.icms, A.reducao_base_calculo,
        TP.nome_tipo, PC.cod_natureza_receita, P.cbenef, P.cod_ajuste_cbenef, P.aliquota_FCP, 
        PC.cst_pis_cofins_saida, PC.cst_pis_cofins_entrada, PC.cst_codigo, PC.cclasstrib_codigo, 
        PC.aliquota_padrao_cbs, PC.cbs_reducao_aliquota, PC.aliquota_padrao_ibs, PC.ibs_reducao_aliquota,
        P.aliquota_icms_desoneracao, P.motivo_desoneracao
   FROM produto P (NOLOCK) 
        INNER JOIN produto_custo   PC (NOLOCK) ON (P.produto_id = PC.produto_id) 
        INNER JOIN aliquota_ecf    A  (NOLOCK) ON (A.aliquota_ecf_id = PC.aliquota_ecf_id) 
        INNER JOIN tipo_piscofins  TP (NOLOCK) ON (TP.tipo_piscofins_id = PC.tipo_piscofins_id) 
  WHERE PC.empresa_id = @IdEmpresa
    AND ISNUMERIC(P.ean_principal) = 1 AND P.inativo = 'N' " + sWhere_venda;
            using (var cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                cmd.CommandText = sql;
                // The company id is bound once as a typed Int parameter and used both in the outer
                // WHERE and inside the EXISTS subquery.
                cmd.Parameters.Add("@IdEmpresa", System.Data.SqlDbType.Int).Value = IdEmpresa;
                // @CadastradosDesde is added whenever a date is given, but the SQL references it
                // only when FiltrarVendas is also true.
                if (cadastradosDesde.HasValue)
                {
                    cmd.Parameters.Add("@CadastradosDesde", System.Data.SqlDbType.DateTime).Value = cadastradosDesde.Value;
                }
                // The catch uses a bare throw, which rethrows with the original stack trace, so
                // callers see the same exception as without the try.
                try
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Fields are read by their position in the SELECT list above, so
                            // adding or reordering a selected column means moving these indexes as
                            // well. Position 10 is P.cbenef and 11 is P.cod_ajuste_cbenef, stored
                            // as motivo_cbenef. tipo_pis_cofins receives TP.nome_tipo, a name
                            // rather than a code, and tipo_aliquota_icms is never set here.
                            vRetorno.Add(new AppDashProdutoTributacao
                            {
                                produto_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                                ean = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                                nome_produto = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                                ncm = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                                cest = !reader.IsDBNull(4) ? reader.GetString(4) : "",
                                cst_icms = !reader.IsDBNull(5) ? reader.GetString(5) : "",
                                percentual_icms = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                                reducao_base_icms = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,
                                tipo_pis_cofins = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                                cod_natureza_receita = !reader.IsDBNull(9) ? reader.GetString(9) : "",
                                cbenef = !reader.IsDBNull(10) ? reader.GetString(10) : "",
                                motivo_cbenef = !reader.IsDBNull(11) ? reader.GetString(11) : "",
                                aliquota_fcp = !reader.IsDBNull(12) ? reader.GetDecimal(12) : 0,
                                cst_saida_piscofins = !reader.IsDBNull(13) ? reader.GetString(13) : "",
                                cst_entrada_piscofins = !reader.IsDBNull(14) ? reader.GetString(14) : "",
                                cstCBSIBS = !reader.IsDBNull(15) ? reader.GetString(15) : "",
                                CodigocClassTrib = !reader.IsDBNull(16) ? reader.GetString(16) : "",
                                cbs_aliquota = !reader.IsDBNull(17) ? reader.GetDecimal(17) : 0,
                                cbs_reducao_aliquota = !reader.IsDBNull(18) ? reader.GetDecimal(18) : 0,
                                ibs_aliquota = !reader.IsDBNull(19) ? reader.GetDecimal(19) : 0,
                                ibs_reducao_aliquota = !reader.IsDBNull(20) ? reader.GetDecimal(20) : 0,
                                aliquota_icms_desoneracao = !reader.IsDBNull(21) ? reader.GetDecimal(21) : 0,
                                motivo_desoneracao = !reader.IsDBNull(22) ? reader.GetString(22) : "",
                            });
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            return vRetorno;
        }

        /// <summary>
        /// Runs caller-supplied SQL and reads only the first three columns, as strings, into
        /// ean_principal, nome_produto and referencia; every other Produto field keeps its default.
        /// Like the other iterators, it runs lazily on the open _connection.
        /// </summary>
        public IEnumerable<Produto> listaProdutosiMendes(string cSQL)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = cSQL;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Produto
                        {
                            ean_principal = !reader.IsDBNull(0) ? reader.GetString(0).ToString() : "",
                            nome_produto = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            referencia = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                        };
                    }
                }
            }
        }

        private ArrayList CarregaListaEmpresa()
        {
            try {
                using (var _connection = new ConexaoSql().Open())
                {
                    EmpresaDAO rep_empresa = new EmpresaDAO(_connection);
                     ArrayList _lista = new ArrayList();
                     // The copy runs inside the using block, so all records are read before the
                     // connection is disposed.
                     foreach(Empresa objetoEmpresa in rep_empresa.TodosRegistros("")){
                          _lista.Add(objetoEmpresa);
                     }

                     return _lista;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Wraps a name in square brackets for use as a SQL Server column identifier and doubles
        /// any ']' so that it cannot end the bracket early: domingo becomes [domingo], and a]b
        /// becomes [a]]b]. A null name is handled like an empty one. The column must still exist in
        /// promocao, or the query fails.
        /// </summary>
        private static string NomeColuna(string nome)
        {
            return "[" + (nome ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Returns ean_principal and nome_produto for products that have a cost row in idEmpresa
        /// and whose inativo equals _inativo. _tipo 3 adds a filter on registration date and _tipo
        /// 4 on last-change date; any other value returns all matching products with no date limit.
        /// </summary>
        public List<Produto> BuscaProdutos(int _tipo, int idEmpresa, string _inativo)
        {
            List<Produto> vRetorno = null;
            DateTime myDateTime = DateTime.Now;
            string comando = $@"SELECT 
	                                            p.ean_principal, 
	                                            p.nome_produto 
                                            FROM produto (NOLOCK) AS p
	                                            inner join produto_custo (NOLOCK) AS pc
	                                            ON 
		                                            (p.produto_id = pc.produto_id)
                                            WHERE 
	                                            p.inativo = @inativo and
	                                            pc.empresa_id = {idEmpresa}
                                            ";

            if (_tipo == 3)
            {
                // The cutoff is midnight seven days before now, written as a yyyyMMdd literal that
                // SQL Server reads the same under any language or date-format setting; the
                // invariant culture keeps the digits and calendar fixed. The comparison is strict,
                // so a row stamped exactly at that midnight is left out, while anything later that
                // day is kept.
                comando = comando + $" and p.data_cadastro > '{myDateTime.AddDays(-7).Date.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture)}'";
            }
            if (_tipo == 4)
            {
                comando = comando + $" and p.data_ultima_alteracao > '{myDateTime.AddDays(-7).Date.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture)}'";
            }

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = comando;
                    // _inativo is bound as a parameter; null is turned into an empty string, so it
                    // is never sent as a database NULL.
                    command.Parameters.Add("@inativo", SqlDbType.VarChar).Value = _inativo ?? "";
                    // These names match the SELECT column names and are handed to
                    // Uteis.BuscarResultados together with the reader to build the Produto list.
                    List<string> propertyNames = new List<string>() { "ean_principal", "nome_produto" };
                    using (var reader = command.ExecuteReader())
                    {
                        vRetorno = Uteis.BuscarResultados<Produto>(reader, propertyNames);
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return vRetorno;
        }
        /// <summary>
        /// Reads each product's EAN, its sale price CAST to two decimals and exposed under the
        /// alias valor_venda, and produto_id, for one company. _tipo 2 narrows the result to
        /// products whose envio_mercadapp is 'S'; any other value returns every product that
        /// matches _inativo.
        /// </summary>
        public List<Produto> BuscaPrecosProdutos(int _tipo, int idEmpresa, string _inativo)
        {
            List<Produto> vRetorno = null;

            string comando = $@"SELECT 
	                                            p.ean_principal, 
	                                            CAST(pc.preco_venda AS DECIMAL(18, 2)) AS valor_venda,
	                                            p.produto_id 
                                            FROM produto (NOLOCK) AS p
	                                            inner join produto_custo (NOLOCK) AS pc
	                                            ON 
		                                            (p.produto_id = pc.produto_id)
                                            WHERE 
	                                            p.inativo = @inativo and
	                                            pc.empresa_id = {idEmpresa}
                                            ";
            // The extra condition is appended after the last line of the WHERE clause and joins it
            // with AND.
            if (_tipo == 2) {
                comando = comando + $" and p.envio_mercadapp = 'S'";
            }

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = comando;
                    command.Parameters.Add("@inativo", SqlDbType.VarChar).Value = _inativo ?? "";
                    // valor_venda is the SQL alias, so this name matches the column the reader
                    // exposes, not the table column preco_venda.
                    List<string> propertyNames = new List<string>() { "ean_principal", "valor_venda", "produto_id" };
                    using (var reader = command.ExecuteReader())
                    {
                        vRetorno = Uteis.BuscarResultados<Produto>(reader, propertyNames);
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return vRetorno;
        }

        /// <summary>
        /// Writes the same envio_mercadapp value to every row of produto, because the UPDATE has no
        /// WHERE clause. Since BuscaPrecosProdutos with _tipo 2 selects rows where this column is
        /// 'S', right after this call that query returns either every product or none. The
        /// promotion queries read envio_mercadapp from produtos_promocao, which this update does
        /// not touch.
        /// </summary>
        public void AtualizaFlagPrecoMercadapp(string flag)
        {
            try
            {
                var comando = $@"
                                            UPDATE 
                                                produto
                                            SET
                                                envio_mercadapp = @flag";
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = comando;
                    // A null flag is sent as an empty string rather than as a database NULL.
                    command.Parameters.Add("@flag", SqlDbType.VarChar).Value = flag ?? "";
                    command.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Lists the EAN and the promotion price (CAST to two decimals, as valor_venda) of active
        /// products that have a cost row in idEmpresa and belong to a promotion of the same company
        /// that is running now. diaSemana names a column of promocao that must hold 'S' for the
        /// promotion to count, and NomeColuna brackets it. _tipo 2 keeps only promotion items whose
        /// own envio_mercadapp is 'S'.
        /// </summary>
        public List<Produto> BuscaProdutosEmPromocoesAtivasNoDia(int _tipo, int idEmpresa, string diaSemana)
        {
            List<Produto> vRetorno = null;

            // GETDATE() BETWEEN is inclusive at both ends and includes the time of day, so if
            // data_final holds a midnight time, the promotion stops matching at the start of that
            // day. The conditions on pp reject rows with no matching promocao, so only matched
            // rows come back. A product in several running promotions yields one row per promotion
            // item.
            string comando = $@"SELECT 
                                p.ean_principal,
	                            CAST(ppm.preco_promocao AS DECIMAL(10, 2)) as valor_venda
                            FROM
                                produto (NOLOCK) as p
                            INNER JOIN
                                produto_custo (NOLOCK) as pc
                                ON p.produto_id = pc.produto_id
                            INNER JOIN
                                produtos_promocao (NOLOCK) as ppm
                                ON p.produto_id = ppm.produto_id
                            LEFT JOIN
                                promocao (NOLOCK) as pp
                                ON pp.promocao_id = ppm.promocao_id
                            WHERE
	                            pp.empresa_id = {idEmpresa} and 
	                            pc.empresa_id = {idEmpresa} and 
	                            p.inativo = 'N' and
	                            GETDATE() BETWEEN pp.data_inicial AND pp.data_final and 
	                            pp.{NomeColuna(diaSemana)} = 'S'
                            ";
            if (_tipo == 2)
            {
                comando = comando + $" and ppm.envio_mercadapp = 'S'";
            }

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = comando;
                    List<string> propertyNames = new List<string>() { "ean_principal", "valor_venda" };
                    using (var reader = command.ExecuteReader())
                    {
                        vRetorno = Uteis.BuscarResultados<Produto>(reader, propertyNames);
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return vRetorno;
        }
        /// <summary>
        /// Uses the same selection as BuscaProdutosEmPromocoesAtivasNoDia, but instead of testing
        /// the current time it keeps only promotions that lie entirely inside the given period:
        /// starting on or after periodoInicial and ending on or before periodoFinal. A promotion
        /// that overlaps only part of the period is excluded, and envio_mercadapp is not checked
        /// because there is no _tipo switch.
        /// </summary>
        public List<Produto> BuscaProdutosEmPromocoesAtivasNoDiaNoPeriodo(int idEmpresa, string diaSemana, string periodoInicial, string periodoFinal)
        {
            List<Produto> vRetorno = null;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = $@"SELECT 
                                                p.ean_principal,
	                                            CAST(ppm.preco_promocao AS DECIMAL(10, 2)) as valor_venda
                                            FROM
                                                produto (NOLOCK) as p
                                            INNER JOIN
                                                produto_custo (NOLOCK) as pc
                                                ON p.produto_id = pc.produto_id
                                            INNER JOIN
                                                produtos_promocao (NOLOCK) as ppm
                                                ON p.produto_id = ppm.produto_id
                                            LEFT JOIN
                                                promocao (NOLOCK) as pp
                                                ON pp.promocao_id = ppm.promocao_id
                                            WHERE
	                                            pp.empresa_id = {idEmpresa} and 
	                                            pc.empresa_id = {idEmpresa} and 
	                                            p.inativo = 'N' and
	                                            pp.data_inicial >= @periodoInicial AND
	                                            pp.data_final <= @periodoFinal AND 
	                                            pp.{NomeColuna(diaSemana)} = 'S'
                                            ";
                    // Both bounds are bound as text, so SQL Server converts them to compare with
                    // data_inicial and data_final; they must be in a format the server can parse.
                    // A null bound is sent as an empty string.
                    command.Parameters.Add("@periodoInicial", SqlDbType.VarChar).Value = periodoInicial ?? "";
                    command.Parameters.Add("@periodoFinal", SqlDbType.VarChar).Value = periodoFinal ?? "";
                    List<string> propertyNames = new List<string>() { "ean_principal", "valor_venda" };
                    using (var reader = command.ExecuteReader())
                    {
                        vRetorno = Uteis.BuscarResultados<Produto>(reader, propertyNames);
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return vRetorno;
        }

        // ============================================================
        // MÉTODOS PARA SINCRONIZAÇÃO DE PRODUTOS - RALLAVIK
        // ============================================================

        /// <summary>
        /// Lista produtos que precisam ser criados na RALLAVIK (não possuem guid_rallavik)
        /// </summary>
        /// <param name="idEmpresa">ID da empresa</param>
        /// <returns>Lista de produtos pendentes</returns>
        public IEnumerable<Produto> ListarProdutosPendentesRallavik(int idEmpresa)
        {
            // Runs lazily when enumerated. Once AtualizarGuidRallavik stores a guid for a product,
            // its guid_rallavik is no longer NULL, so later calls no longer list it.
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // Only products whose group already has a guid_rallavik are listed, so a product can
                // be created only after its group. This is also why column 3 can be read without a
                // NULL check.
                command.CommandText = @"SELECT p.produto_id, p.nome_produto, p.ean_principal, g.guid_rallavik
                                         FROM produto p (NOLOCK)
                                         INNER JOIN produto_custo pc (NOLOCK) ON pc.produto_id = p.produto_id
                                         INNER JOIN grupo g (NOLOCK) ON g.grupo_id = p.grupo_id
                                         WHERE pc.empresa_id = @empresa_id
                                           AND p.inativo = 'N'
                                           AND p.guid_rallavik IS NULL
                                           AND g.guid_rallavik IS NOT NULL";
                // The company is a typed Int parameter, and only its produto_custo rows qualify; a
                // product with several cost rows for that company is yielded once per row.
                command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = idEmpresa;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // produto_id and nome_produto are read without a NULL check and must be
                        // non-NULL; only ean_principal falls back to "".
                        yield return new Produto
                        {
                            produto_id = reader.GetInt32(0),
                            nome_produto = reader.GetString(1),
                            ean_principal = reader.IsDBNull(2) ? "" : reader.GetString(2),
                            grupo_guid_rallavik = reader.GetString(3)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Atualiza o guid_rallavik do produto após criação na RALLAVIK
        /// </summary>
        /// <param name="produtoId">ID do produto</param>
        /// <param name="guidRallavik">GUID retornado pela RALLAVIK</param>
        public void AtualizarGuidRallavik(int produtoId, string guidRallavik)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Changes only the row with this produto_id; if none matches, zero rows are
                    // affected and no error is raised, because the affected count is ignored.
                    // Storing a guid here takes the product out of ListarProdutosPendentesRallavik
                    // and fills the fifth column of ListarProdutosParaEnviarRallavik.
                    command.CommandText = @"UPDATE produto SET guid_rallavik = @guid_rallavik WHERE produto_id = @produto_id";
                    // The guid is sent as a varchar parameter declared with size 50.
                    command.Parameters.Add("@guid_rallavik", SqlDbType.VarChar, 50).Value = guidRallavik;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = produtoId;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Lista produtos que podem ser enviados para RALLAVIK (todos os ativos com guid_grupo_rallavik)
        /// </summary>
        /// <param name="idEmpresa">ID da empresa</param>
        /// <returns>Lista de produtos para enviar</returns>
        public IEnumerable<Produto> ListarProdutosParaEnviarRallavik(int idEmpresa)
        {
            // Lists every active product, with or without its own guid, whose group has a
            // guid_rallavik. guid_rallavik comes back as "" when the product has not been created yet.
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // The WHERE clause keeps only the cost rows of @empresa_id, so each product appears
                // once per cost row of that company.
                command.CommandText = @"SELECT p.produto_id, p.nome_produto, p.ean_principal, g.guid_rallavik, p.guid_rallavik
                                         FROM produto p (NOLOCK)
                                         INNER JOIN produto_custo pc (NOLOCK) ON pc.produto_id = p.produto_id
                                         INNER JOIN grupo g (NOLOCK) ON g.grupo_id = p.grupo_id
                                         WHERE pc.empresa_id = @empresa_id
                                           AND p.inativo = 'N'
                                           AND g.guid_rallavik IS NOT NULL";
                // The company id is bound as a typed Int parameter, the same way as in
                // ListarProdutosPendentesRallavik.
                command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = idEmpresa;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // grupo_guid_rallavik is read without a NULL check because the WHERE
                        // clause requires g.guid_rallavik to be non-NULL; nome_produto likewise
                        // has no fallback, while the EAN and the product's own guid fall back to
                        // "".
                        yield return new Produto
                        {
                            produto_id = reader.GetInt32(0),
                            nome_produto = reader.GetString(1),
                            ean_principal = reader.IsDBNull(2) ? "" : reader.GetString(2),
                            grupo_guid_rallavik = reader.GetString(3),
                            guid_rallavik = reader.IsDBNull(4) ? "" : reader.GetString(4)
                        };
                    }
                }
            }
        }
    }


}
