/*
 * Reads and updates product data in SQL Server through the class's shared _connection, pairing
 * each query with the Produto or ProdutoCusto fields it fills. Single-row lookups build a model
 * only when the reader has rows, read just the first row, and otherwise return null (or 0 for the
 * numeric results). The IEnumerable methods are iterators, so their query does not run until the
 * caller starts enumerating, and the command and reader stay open on _connection until enumeration
 * finishes or the enumerator is disposed. Several listings append caller-supplied SQL text to a
 * fixed SELECT, and every read uses NOLOCK, so results can include uncommitted rows.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using POJOS;
using System.Data;
using System.Data.SqlClient;
using System;



namespace DAO
{
    public partial class ProdutoDAO
    {
        /// <summary>
        /// Returns purchase date, supplier cost 2 and available stock for one product at one stock
        /// location, with the cost taken for one company. It returns null when no row matches.
        /// </summary>
        public ProdutoCusto LocalizarDadosProduto(int LocalEstoque,  int CodProduto,int empresa_id)
        {
           // The inner joins require both a produto_custo row for the company and a
           // produto_estoque row for the location; if either is missing, no row comes back.
           // Available quantity is stock minus reserved on that row, for example 10 - 3 gives 7.
           // Column order matters, because data_compra is read by ordinal 0 below.
           string cSql = @" SELECT  PC.data_compra , custo_fornecedor2 , PE.quantidade - pe.quantidade_reservada AS quantidade " +
                           " FROM produto p (NOLOCK) " +
                           " INNER JOIN produto_custo PC (NOLOCK) ON (PC.produto_id = p.produto_id) " +
                           " INNER JOIN produto_estoque PE (NOLOCK) ON (PE.produto_id = p.produto_id) " +
                           " WHERE PE.local_estoqueid = @local_estoqueid AND " +
                           " P.produto_id = @produto_id and PC.empresa_id = @IdEmpresa";

            // Stays null when the query returns nothing, so callers must test for null before
            // using the result.
            ProdutoCusto model = null;
            try
            {

                using (SqlCommand commandEan = _connection.CreateCommand())
                {

                    commandEan.CommandType = System.Data.CommandType.Text;
                    commandEan.CommandText = cSql;
                    commandEan.Parameters.Add("@local_estoqueid", SqlDbType.Int).Value = LocalEstoque;
                    commandEan.Parameters.Add("@produto_id", SqlDbType.Int).Value = CodProduto;
                    commandEan.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = empresa_id;
                    using (SqlDataReader reader = commandEan.ExecuteReader())
                    {
                        // Only the first row is read. With no ORDER BY, which row that is when
                        // several match is up to the server.
                        if (reader.HasRows)
                        {
                            model = new ProdutoCusto();
                            reader.Read();
                            model.custo_fornecedor2 = Convert.ToDecimal(reader["custo_fornecedor2"].ToString());
                            model.Estoque = Convert.ToDecimal(reader["quantidade"].ToString());
                            // Ordinal 0 is data_compra, the first column in the SELECT. A NULL
                            // purchase date becomes a null DateTime? instead of throwing.
                            model.data_compra = reader.IsDBNull(0) ? null : (DateTime?)reader.GetDateTime(0);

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
        /// Finds a product by any barcode stored in produto_ean, not only by the product's main
        /// EAN, and returns its id, name and output unit abbreviation. It returns null when no
        /// barcode matches.
        /// </summary>
        public Produto LocalizarEan(string Ean)
        {
            Produto model = null;
            try
            {
                // The join to unidade_medida is inner, so a product whose unit id has no matching
                // unit is not found even when the EAN exists.
                string sSql = "SELECT    p.produto_id ,   p.nome_produto , u.sigla_saida  FROM produto p(NOLOCK)  INNER JOIN produto_ean PE (NOLOCK) ON (PE.produto_id = P.produto_id)   INNER JOIN unidade_medida U (NOLOCK)ON(U.unidade_medida_id = p.unidade_medida_id)  WHERE    PE.ean = @ean_principal";

                using (SqlCommand commandEan = _connection.CreateCommand())
                {

                    commandEan.CommandType = CommandType.Text;
                    commandEan.CommandText = sSql;
                    commandEan.Parameters.Add("@ean_principal", SqlDbType.NVarChar).Value = Ean;

                    using (SqlDataReader reader = commandEan.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            // Name and unit are read with GetString, so both columns are expected
                            // to be non-null for a matching product.
                            model = new Produto();
                            reader.Read();
                            model.produto_id = reader.GetInt32(0);
                            model.nome_produto = reader.GetString(1);
                            model.SiglaSaida = reader.GetString(2);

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
        /// Runs a fixed SELECT over produto joined to produto_custo with the Where text appended
        /// verbatim. Where must therefore start with its own WHERE keyword and carry every filter.
        /// Only the first returned row is used.
        /// </summary>
        public Produto LocalizarIdProdutoEan(string Where)
        {
            Produto model = null;
            // The appended text follows the join line directly. Anything in Where becomes part of
            // the executed statement.
            string cSql = @"SELECT pc.empresa_id, pc.produto_id, p.nome_produto, produto_kit from produto p (nolock)
                                 inner join produto_custo pc (nolock) on p.produto_id = pc.produto_id
                                 " + Where;

            try
            {
                using (SqlCommand commandEan = _connection.CreateCommand())
                {
                    commandEan.CommandType = CommandType.Text;
                    commandEan.CommandText = cSql;
                    using (SqlDataReader reader = commandEan.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new Produto();
                            ProdutoCusto modelProdCusto = new ProdutoCusto();
                            reader.Read();
                            modelProdCusto.empresa_id = reader.GetInt32(0);
                            model.produto_id = reader.GetInt32(1);
                            model.nome_produto = reader.GetString(2);
                            // A NULL kit flag is reported as "N", so callers always get a non-null
                            // produto_kit when a row is found.
                            model.produto_kit = reader.IsDBNull(3) ? "N" : reader.GetString(3);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            return model;
        }

        /// <summary>
        /// Applies one company's Simples, operating-expense, income-tax and social-contribution
        /// rates to all of its produto_custo rows, in two UPDATE statements that both run on the
        /// same command. Rows with tipo_piscofins_id = 1 also take the PIS/COFINS rates and CST
        /// codes from the model. All other rows get zero PIS/COFINS rates and CST codes looked up
        /// from their tax type.
        /// </summary>
        public void AtualizaSimplesDespOperacionalImpRenda(ProdutoCusto model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // This first statement covers only tipo_piscofins_id = 1 and writes every rate
                    // and both CST codes exactly as given in the model.
                    command.CommandText = " UPDATE produto_custo " +
                         " SET simples_nacional = @simples_nacional,  " +
                         "  despesa_operacional = @despesa_operacional,  " +
                         "  pis_debito = @pis_debito,  " +
                         "  cofins_debito = @cofins_debito,  " +
                         "  pis_credito = @pis_credito,  " +
                         "  cofins_credito = @cofins_credito,  " +
                         "  cst_pis_cofins_entrada = @cst_pis_cofins_entrada," +
                         " cst_pis_cofins_saida= @cst_pis_cofins_saida, " +
                         " ir_debito = @ir_debito ,  " +
                         "  cs_debito = @cs_debito   " +
                            "  WHERE tipo_piscofins_id = 1 and empresa_id = @empresa_id ";

                    //Simples
                    command.Parameters.Add("@simples_nacional", SqlDbType.Decimal).Value = model.simples_nacional;
                    command.Parameters.Add("@ir_debito", SqlDbType.Decimal).Value = model.ir_debito;
                    command.Parameters.Add("@pis_debito", SqlDbType.Decimal).Value = model.pis_debito;
                    command.Parameters.Add("@cofins_debito", SqlDbType.Decimal).Value = model.cofins_debito;
                    command.Parameters.Add("@cofins_credito", SqlDbType.Decimal).Value = model.cofins_credito;
                    command.Parameters.Add("@pis_credito", SqlDbType.Decimal).Value = model.pis_credito;
                    command.Parameters.Add("@cst_pis_cofins_entrada", SqlDbType.NVarChar).Value = model.cst_pis_cofins_entrada;
                    command.Parameters.Add("@cst_pis_cofins_saida", SqlDbType.NVarChar).Value = model.cst_pis_cofins_saida;
                    command.Parameters.Add("@cs_debito ", SqlDbType.Decimal).Value = model.cs_debito;
                    command.Parameters.Add("@despesa_operacional", SqlDbType.Decimal).Value = model.despesa_operacional;
                    // These parameters remain in command.Parameters and are reused by the second
                    // statement, so they must be added before either ExecuteNonQuery call.
                    command.Parameters.Add("@empresa_id", SqlDbType.NVarChar).Value = model.empresa_id;

                    // No transaction is assigned to the command here, so this update has already
                    // been applied if the second statement throws.
                    command.ExecuteNonQuery();

                    // The second statement reuses the same command and its bound parameters.
                    // Parameters it does not reference, such as the PIS/COFINS values, are sent
                    // but ignored.
                    command.CommandType = CommandType.Text;
                    // For every row whose tax type is not 1, the entry CST comes from the tax
                    // type's cst_entrada and the exit CST from its cst_saida, both through
                    // cst_piscofins. A row whose type has no matching CST entries is skipped by
                    // the inner joins and keeps its old values.
                    command.CommandText = " UPDATE p " +
                        " SET simples_nacional = @simples_nacional, " +
                        "  despesa_operacional = @despesa_operacional,  " +
                        "  pis_debito = 0,  " +
                        "  cofins_debito = 0,  " +
                        "  pis_credito = 0,  " +
                        "  cofins_credito = 0,  " +
                        "  ir_debito = @ir_debito ,  " +
                        "  cst_pis_cofins_entrada = c2.cod_cst, " +
                        " cst_pis_cofins_saida= c.cod_cst, " +
                        " cs_debito = @cs_debito " +
                        " from produto_custo p " +
                        "   inner join tipo_piscofins T(NOLOCK)  on(P.tipo_piscofins_id = t.tipo_piscofins_id) " +
                        " INNER JOIN cst_piscofins C(NOLOCK) " +
                        " ON(C.cst_piscofins_id = T.cst_saida) " +
                        " INNER JOIN cst_piscofins C2 (NOLOCK)" +
                        " ON(C2.cst_piscofins_id = T.cst_entrada) " +
                        " WHERE P.tipo_piscofins_id <> 1 and empresa_id = @empresa_id ";

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }




        /// <summary>
        /// Overwrites the six tax rates (PIS and COFINS credit and debit, income tax and social
        /// contribution) for one product in one company. CST codes and the other cost columns are
        /// left unchanged.
        /// </summary>
        public void AtualizaPisCofins(ProdutoCusto model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " UPDATE produto_custo " +
                        " SET pis_credito = @pis_credito , " +
                        "        cofins_credito = @cofins_credito , " +
                        "        pis_debito = @pis_debito , " +
                        "        cofins_debito = @cofins_debito , " +
                        "        ir_debito = @ir_debito , " +
                        "        cs_debito = @cs_debito " +
                        "    WHERE produto_id = @produto_id and empresa_id = @empresa_id ";

                    command.Parameters.Add("@pis_credito", SqlDbType.Decimal).Value = model.pis_credito;
                    command.Parameters.Add("@cofins_credito", SqlDbType.Decimal).Value = model.cofins_credito;
                    command.Parameters.Add("@pis_debito", SqlDbType.Decimal).Value = model.pis_debito;
                    command.Parameters.Add("@cofins_debito", SqlDbType.Decimal).Value = model.cofins_debito;
                    command.Parameters.Add("@ir_debito", SqlDbType.Decimal).Value = model.ir_debito;
                    command.Parameters.Add("@cs_debito", SqlDbType.Decimal).Value = model.cs_debito;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@empresa_id", SqlDbType.NVarChar).Value = model.empresa_id;

                    command.ExecuteNonQuery();


                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Lists product id, sale price, main EAN and name for each product with a cost row,
        /// filtered by the caller's cWHERE text. A Tipo of "0" returns every match in no set order.
        /// Any other Tipo returns at most 2000 rows, the most recently changed first.
        /// </summary>
        public IEnumerable<Produto> TodosRegistros_LocalDB(string cWHERE , string Tipo)
        {
            string cSql = "";
            if(Tipo == "0")
            {
                cSql = "SELECT  p.produto_id ,   pc.preco_venda ,  p.ean_principal,  p.nome_produto" +
                        "  FROM produto p (NOLOCK)" +
                        " INNER JOIN produto_custo pc (NOLOCK) ON (pc.produto_id = p.produto_id) ";
                // cWHERE is appended unchanged, so it must supply its own WHERE keyword, or be
                // empty to return all rows.
                cSql += cWHERE;


            }
            else
            {
                cSql = "SELECT TOP 2000  p.produto_id ,   pc.preco_venda ,  p.ean_principal,  p.nome_produto" +
                       "  FROM produto p (NOLOCK)" +
                       " INNER JOIN produto_custo pc (NOLOCK) ON (pc.produto_id = p.produto_id) " +
                       " ";
                cSql += cWHERE;

                // The ORDER BY is added after cWHERE, so cWHERE must not contain its own ORDER BY.
                // Combined with TOP 2000, this picks the 2000 most recently changed products, not
                // 2000 arbitrary ones.
                cSql += " ORDER BY P.data_ultima_alteracao DESC ";
            }

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = cSql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Produto _object = new Produto();
                        _object.produto_id = reader.GetInt32(0);
                        // A NULL price becomes 0 and NULL texts become empty strings, so consumers
                        // never see DBNull.
                        _object.valor_venda = reader.IsDBNull(1) ? 0.0M : reader.GetDecimal(1);
                        _object.ean_principal = reader.IsDBNull(2) ? "" : reader.GetString(2);
                        _object.nome_produto = reader.IsDBNull(3) ? "" : reader.GetString(3);
                        yield return _object;
                    }
                }

            }
        }



        /// <summary>
        /// Only selects the id of every product and yields one Produto per id. Nothing is deleted
        /// by this method itself.
        /// </summary>
        public IEnumerable<Produto> ApagaProdutosLocalDb()
        {
            string cSql = "";
            cSql = "SELECT produto_id " +
                    "  FROM produto (NOLOCK)" +
                    " ";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = cSql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Produto _object = new Produto();
                        _object.produto_id = reader.GetInt32(0);   
                        yield return _object;
                    }
                }

            }
        }


        /// <summary>
        /// Lists the data used for a product load: id, sale price, main EAN, name, scale validity
        /// days and output unit. It is filtered by the caller's cWHERE, and products without a
        /// matching unit are excluded by the inner join.
        /// </summary>
        public IEnumerable<Produto> TodosRegistros_carga(string cWHERE)
        {
            string cSql = "";            
               cSql = "SELECT  p.produto_id ,   pc.preco_venda ,  p.ean_principal,  p.nome_produto , " +
                       " p.validade_balanca,  u.sigla_saida " +
                       "  FROM produto p (NOLOCK)" +
                       " INNER JOIN produto_custo pc (NOLOCK) ON (pc.produto_id = p.produto_id) " +
                       "  INNER JOIN unidade_medida U (NOLOCK)" +
                       "ON(U.unidade_medida_id = p.unidade_medida_id)";
            // cWHERE is placed directly after the closing parenthesis of the last ON clause, so it
            // should begin with a space or with its WHERE keyword.
            cSql += cWHERE;
            
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = cSql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Produto _object = new Produto();
                        _object.produto_id = reader.GetInt32(0);
                        _object.valor_venda = reader.IsDBNull(1) ? 0.0M : reader.GetDecimal(1);
                        _object.ean_principal = reader.IsDBNull(2) ? "" : reader.GetString(2);
                        _object.nome_produto = reader.IsDBNull(3) ? "" : reader.GetString(3);
                        // A NULL scale validity becomes 0 days.
                        _object.validade_balanca = reader.IsDBNull(4)? 0 : reader.GetInt32(4);
                        _object.SiglaSaida = reader.IsDBNull(5) ? "" : reader.GetString(5);
                        yield return _object;
                    }
                }

            }
        }

        /// <summary>
        /// Returns only id and main EAN per product, filtered by the caller's cWHERE, as input for
        /// barcode checks. A NULL EAN becomes an empty string.
        /// </summary>
        public IEnumerable<Produto> TodosRegistros_validarGTIN(string cWHERE)
        {
            string cSql = "";
            cSql = "SELECT  p.produto_id ,   p.ean_principal  FROM produto p (NOLOCK) ";
           cSql += cWHERE;

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = cSql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Produto _object = new Produto();
                        _object.produto_id = reader.GetInt32(0);                       
                        _object.ean_principal = reader.IsDBNull(1) ? "" : reader.GetString(1);
                        
                        yield return _object;
                    }
                }

            }
        }

        /// <summary>
        /// Runs a complete caller-supplied SELECT and maps its columns by position. The statement
        /// must return, in this order: int id, EAN, name, unit abbreviation, sale price, second
        /// sale price, registration date and current stock. GetDecimal and GetDateTime do not
        /// convert, so for example a float price column would throw InvalidCastException.
        /// </summary>
        public IEnumerable<Produto> TodosRegistros_SUPERM(string Csql)
        {
            string cSql = "";
            cSql = Csql;
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = cSql;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Produto _object = new Produto
                        {
                            produto_id = reader.GetInt32(0),
                            ean_principal = reader.IsDBNull(1) ? "" : reader.GetString(1),
                            nome_produto = reader.IsDBNull(2) ? "" : reader.GetString(2),
                            SiglaSaida = reader.IsDBNull(3) ? "" : reader.GetString(3),
                            valor_venda = reader.IsDBNull(4) ? 0.0M : reader.GetDecimal(4),
                            preco_venda2 = reader.IsDBNull(5) ? 0.0M : reader.GetDecimal(5),
                            data_cadastro = reader.IsDBNull(6) ? null : (DateTime?)reader.GetDateTime(6),
                            estoque_atual = reader.IsDBNull(7) ? 0.0M : reader.GetDecimal(7)
                        };
                        yield return _object;
                    }
                }

            }
        }
        /// <summary>
        /// Lists active, non-internal-use products (produto_uso and inativo both 'N') with price
        /// and available stock summed over all stock rows. For example, rows with 10 - 2 and 5 - 0
        /// give 13. Products lacking a cost row, unit or any stock row are dropped by the inner
        /// joins.
        /// </summary>
        public IEnumerable<Produto> TodosRegistros_carga_divinos(string cWHERE)
        {
            string cSql = "";
            cSql = "SELECT P.produto_id , P.ean_principal , P.referencia , PC.preco_venda , P.nome_produto , " +
                $"         SUM(E.quantidade - E.quantidade_reservada) AS quantidade " +
                        "  FROM produto P(NOLOCK) " +
                        "  INNER JOIN produto_custo PC (NOLOCK)ON(PC.produto_id = P.produto_id) " +
                        " INNER JOIN unidade_medida U (NOLOCK) ON (U.unidade_medida_id = P.unidade_medida_id) " +
                        " INNER JOIN produto_estoque E (NOLOCK) ON (E.produto_id = P.produto_id)  " +
                        "  WHERE P.produto_uso = 'N' AND P.inativo = 'N' GROUP BY P.produto_id , P.ean_principal , P.referencia , PC.preco_venda , P.nome_produto " +
                        "";
            // The fixed text already contains the WHERE and GROUP BY clauses, so cWHERE is
            // appended after GROUP BY. It can only add clauses valid there, such as HAVING or
            // ORDER BY, and not more WHERE conditions.
            cSql += cWHERE;
            
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = cSql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Produto _object = new Produto();
                        _object.produto_id = reader.GetInt32(0);
                        _object.ean_principal = reader.IsDBNull(1) ? "" : reader.GetString(1);
                        _object.referencia = reader.IsDBNull(2) ? "" : reader.GetString(2);
                        _object.valor_venda = reader.IsDBNull(3) ? 0.0M : reader.GetDecimal(3);
                        _object.nome_produto = reader.IsDBNull(4) ? "" : reader.GetString(4);
                        _object.estoque_atual = reader.IsDBNull(5) ? 0.0M : reader.GetDecimal(5);


                        yield return _object;
                    }
                }

            }
        }

        /// <summary>
        /// Retorna o total de produtos cadastrados na base
        /// </summary>
        /// <returns></returns>
        public int retornaTotalRegistros()
        {
            // COUNT(*) yields an int on SQL Server, which GetInt32 reads directly. NOLOCK lets the
            // count include rows from uncommitted inserts.
            string cSQL = " SELECT count(*) AS tREG FROM produto (NOLOCK)";
            int iRetorno =0;
            try
            {
                using (SqlCommand commandEan = _connection.CreateCommand())
                {

                    commandEan.CommandType = CommandType.Text;
                    commandEan.CommandText = cSQL;
                    using (SqlDataReader reader = commandEan.ExecuteReader())
                    {

                        if (reader.HasRows)
                        {
                            reader.Read();
                            iRetorno = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iRetorno;
        }



        /// <summary>
        /// Lists id and name of the products in one group. The integer id is concatenated into the
        /// SQL, and the name is read without a null check.
        /// </summary>
        public IEnumerable<Produto> TodosRegistros(int IdGrupo)
        {
            string cSql = " SELECT produto_id , nome_produto FROM produto (NOLOCK) WHERE grupo_id = " + IdGrupo.ToString();
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = cSql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Produto _object = new Produto();
                        _object.produto_id = reader.GetInt32(0);
                        _object.nome_produto = reader.GetString(1);
                        yield return _object;
                    }
                }

            }
        }

        /// <summary>
        /// Computes a kit's price as the sum, over its components in the given company, of price
        /// times quantity minus the percent discount. For example, price 10, quantity 3 and
        /// discount 10 give 30 - 3 = 27. When preco_venda_padrao is 'S', the component's current
        /// preco_venda is used; otherwise the kit's own stored preco_venda_kit is used. It returns
        /// 0 when there are no rows.
        /// </summary>
        public decimal CalculaPrecoKit(int idProduto, int IdEmpresa,SqlTransaction Tran = null)
        {
            // Rows are grouped by preco_venda_padrao, so components with different flags produce
            // separate sums, and only the first row returned is read below.
            string cSql = "   select  CASE when a.preco_venda_padrao = 'S' THEN " +
                         "  sum((b.preco_venda * a.quantidade_kit) - ((b.preco_venda * a.quantidade_kit) * a.desconto_kit) / 100) " +
                         " ELSE " +
                         " sum((a.preco_venda_kit * a.quantidade_kit) - ((a.preco_venda_kit * a.quantidade_kit) * a.desconto_kit) / 100) " +
                         " end  as preco_kit from produto_kit (nolock) a " +
                         " INNER JOIN produto_custo(nolock) b on a.produto_id_2 = b.produto_id " +
                         " where b.empresa_id=@empresa_id and  a.produto_id = " + idProduto.ToString() +
                         "  group by  a.preco_venda_padrao ";



            decimal dVa = 0;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.Parameters.Add("@empresa_id", SqlDbType.NVarChar).Value = IdEmpresa;
                    command.CommandText = cSql;
                    // When the caller has a transaction open on _connection, it must pass it here,
                    // because SqlCommand refuses to execute on a connection with a pending local
                    // transaction unless the command is enlisted in it.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;

                    }
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();

                            dVa = reader.IsDBNull(0) ? 0.0M : reader.GetDecimal(0);

                        }
                    }
                }
            }

            catch (Exception err)
            {
                throw err;
            }
            return dVa;
        }

        /// <summary>
        /// Looks up the GTIN validity flag of the product whose main EAN equals ean. It returns
        /// null when no product has that EAN and reads only the first row when several do.
        /// </summary>
        public Produto ValidarGTIN(string ean)
        {
            Produto model = null;
            string cSql = "   select  gtin_valido from produto (nolock) where ean_principal = @ean";



           
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.Parameters.Add("@ean", SqlDbType.NVarChar).Value = ean;
                    command.CommandText = cSql;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new Produto();
                            reader.Read();
                            // A NULL flag is reported as "N".
                            model.gtin_valido = reader.IsDBNull(0) ? "N" : reader.GetString(0);

                        }
                    }
                }
            }

            catch (Exception err)
            {
                throw err;
            }
            return model;
        }

        public IEnumerable<Produto> ListarProdutosKit(int idProduto, bool Todos, SqlTransaction Tran = null)
        {
            // A kit that lists the same component more than once yields its id once per kit row.
            string cSql = "select a.produto_id from produto_kit(nolock) a " +
                          " INNER JOIN produto(nolock) b on a.produto_id = b.produto_id " +
                          " where a.produto_id_2 = " + idProduto.ToString();
            if (!Todos)
            {
                cSql += " AND  a.preco_venda_padrao = 'S' ";
            }

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = cSql;
                // Same transaction rule as in CalculaPrecoKit. The enumeration must also finish
                // before another command runs on the connection, because the reader stays open
                // while items are yielded.
                if (Tran != null)
                {
                    command.Transaction = Tran;
                }
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Produto _object = new Produto();
                        _object.produto_id = reader.GetInt32(0);
                        yield return _object;
                    }
                }
            }
        }

        /// <summary>
        /// Computes a kit's four costs for one company by summing each component's cost times its
        /// kit quantity. For example, final costs 4 × 2 and 1.5 × 4 give 14. It returns null when
        /// the kit has no components with a cost row for that company, and turns NULL sums into 0.
        /// </summary>
        public ProdutoCusto ListarCustosProdutosKit(int idProduto, int idEmpresa)
        {
            ProdutoCusto model = null;

            string cSql = "select a.produto_id, sum(pc.custo_fornecedor1 * a.quantidade_kit) as custo_fornecedor1 , " +
                          "   sum(pc.custo_fornecedor2 * a.quantidade_kit) as custo_fornecedor2 , " +
                          "  sum(pc.custo_liquido * a.quantidade_kit) as custo_liquido, " +
                          "  sum(pc.custo_final  * a.quantidade_kit) as  custo_final " +
                          "  from produto_kit(nolock) a " +
                          " INNER JOIN produto(nolock) p on a.produto_id_2  = p.produto_id " +
                          " INNER JOIN produto_custo (nolock) pc on a.produto_id_2  = pc.produto_id " +
                          " where PC.empresa_id = " + idEmpresa.ToString() +
                          " AND  a.produto_id = " + idProduto.ToString() +
                          " group by a.produto_id ";
            try
            {


                using (SqlCommand commandEan = _connection.CreateCommand())
                {

                    commandEan.CommandType = CommandType.Text;
                    commandEan.CommandText = cSql;
                    using (SqlDataReader reader = commandEan.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new ProdutoCusto();
                            reader.Read();
                            model.produto_id = reader.GetInt32(0);
                            model.custo_fornecedor1 = reader.IsDBNull(1) ? 0.0M : reader.GetDecimal(1);
                            model.custo_fornecedor2 = reader.IsDBNull(2) ? 0.0M : reader.GetDecimal(2);
                            model.custo_liquido = reader.IsDBNull(3) ? 0.0M : reader.GetDecimal(3);
                            model.custo_final = reader.IsDBNull(4) ? 0.0M : reader.GetDecimal(4);
                        }
                    }

                }
            }
            catch (Exception)
            {
                throw;
            }
            return model;
        }
    }
}
