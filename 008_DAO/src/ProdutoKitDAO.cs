/*
 * Maintains produto_kit rows over a caller-supplied SqlConnection. Each row ties a kit product
 * (produto_id) to a component product (produto_id_2) with a quantity, a percentage discount, a kit
 * price and the text flag preco_venda_padrao. Insert, update and discount writes can join a
 * caller's transaction. AplicarRateioDesconto reprices all components of one kit from one
 * company's current sale price. Reads come in three forms: SqlPadrao mapped by ordinal into
 * ProdutoKit, a caller-built report query mapped into ProdutoKitRelatorio with per-line
 * proportional totals, and a DataTable whose SQL picks each component's effective price from the
 * flag and the discount.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using POJOS;

namespace DAO
{

    public class ProdutoKitDAO
    {

        /// <summary>
        /// Belongs to the caller, who must open it before any call except getDataTable.
        /// getDataTable's Fill opens and closes it as needed.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Ordinals are 0 produto_kit_id, 1 produto_id, 2 produto_id_2, 3 nome_produto, 4
        /// quantidade_kit, 5 desconto_kit, 6 preco_venda_kit, 7 preco_venda_padrao, and 8
        /// pc.preco_venda, which is read into preco_venda_normal. produto_custo is joined without
        /// an empresa filter, so a component with cost rows for several companies appears once per
        /// row.
        /// </summary>
        string SqlPadrao = " SELECT pk.produto_kit_id," +
        "         pk.produto_id," +
        "         pk.produto_id_2," +
        "         p.nome_produto, " +
        "         pk.quantidade_kit," +
        "         pk.desconto_kit," +
        "         pk.preco_venda_kit," +
        "         pk.preco_venda_padrao," +
        "         pc.preco_venda" +
        "     FROM produto_kit pk (NOLOCK)   " +
        "    INNER JOIN produto (NOLOCK) p ON (p.produto_id = pk.produto_id_2)  " +
        "    INNER JOIN produto_custo (NOLOCK) pc ON (pc.produto_id = pk.produto_id_2) ";

        public ProdutoKitDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// A ProdutoId above zero deletes that kit's component rows. Zero or a negative id deletes
        /// every row in produto_kit. Any exception is swallowed and reported as false, including a
        /// closed connection or a failure partway. No transaction is used.
        /// </summary>
        public bool limpa_localDb(int ProdutoId)
        {
            string Sql = "";

            if (ProdutoId > 0)
            {
                Sql = "DELETE FROM produto_kit WHERE produto_id=@produto_id";
            }
            else
            {
                Sql = "DELETE FROM produto_kit ";
            }

            try
            {
                using (SqlCommand _comando = _connection.CreateCommand())
                {
                    _comando.CommandType = CommandType.Text;
                    // The parameter is added in both branches. When the statement has no
                    // @produto_id, SQL Server simply does not use it.
                    _comando.Parameters.Add("@produto_id", SqlDbType.Int).Value = ProdutoId;
                    _comando.CommandText = Sql;
                    _comando.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the same model instance; produto_kit_id is not read back. If tran is given, it
        /// must belong to _connection.
        /// </summary>
        public ProdutoKit InserirRegistro(ProdutoKit model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand _comando = _connection.CreateCommand())
                {
                    _comando.CommandType = CommandType.Text;
                    _comando.CommandText = " INSERT INTO produto_kit   " +
                    " (produto_id, " +
                    "     produto_id_2, " +
                    "    quantidade_kit ," +
                    "    desconto_kit," +
                    "    preco_venda_kit," +
                    "    preco_venda_padrao )" +
                    " VALUES " +
                    "  (@produto_id," +
                    "   @produto_id_2," +
                    "   @quantidade_kit ," +
                    "   @desconto_kit," +
                    "   @preco_venda_kit," +
                    "   @preco_venda_padrao )";
                    _comando.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    _comando.Parameters.Add("@produto_id_2", SqlDbType.Int).Value = model.produto_id_2;
                    _comando.Parameters.Add("@quantidade_kit", SqlDbType.Decimal).Value = model.quantidade_kit;
                    _comando.Parameters.Add("@desconto_kit", SqlDbType.Decimal).Value = model.desconto_kit;
                    _comando.Parameters.Add("@preco_venda_kit", SqlDbType.Decimal).Value = model.preco_venda_kit;
                    // The flag is sent as text. getDataTable compares it with 'N' to decide
                    // whether the stored kit price is used.
                    _comando.Parameters.Add("@preco_venda_padrao", SqlDbType.NVarChar).Value = model.preco_venda_padrao;

                    if (tran != null)
                    {
                        _comando.Transaction = tran;
                    }

                    _comando.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Finds the row by produto_kit_id and overwrites every column, including both product ids.
        /// </summary>
        public void AtualizarRegistro(ProdutoKit model,SqlTransaction tran)
        {
            try
            {
                using (SqlCommand _comando = _connection.CreateCommand())
                {
                    _comando.CommandType = CommandType.Text;
                    _comando.CommandText = "UPDATE produto_kit " +
                    " SET produto_id = @produto_id," +
                    "    produto_id_2 = @produto_id_2," +
                    "    quantidade_kit = @quantidade_kit ," +
                    "    desconto_kit = @desconto_kit," +
                    "    preco_venda_kit = @preco_venda_kit," +
                    "    preco_venda_padrao = @preco_venda_padrao" +
                    " WHERE produto_kit_id = @produto_kit_id";

                    _comando.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    _comando.Parameters.Add("@produto_id_2", SqlDbType.Int).Value = model.produto_id_2;
                    _comando.Parameters.Add("@quantidade_kit", SqlDbType.Decimal).Value = model.quantidade_kit;
                    _comando.Parameters.Add("@desconto_kit", SqlDbType.Decimal).Value = model.desconto_kit;
                    _comando.Parameters.Add("@preco_venda_kit", SqlDbType.Decimal).Value = model.preco_venda_kit;
                    _comando.Parameters.Add("@preco_venda_padrao", SqlDbType.NVarChar).Value = model.preco_venda_padrao;
                    _comando.Parameters.Add("@produto_kit_id", SqlDbType.Int).Value = model.produto_kit_id;

                    if (tran != null)
                    {
                        _comando.Transaction = tran; 
                    }
                    
                    _comando.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets one discount percentage on every component of kit model.produto_id. Each
        /// component's kit price becomes preco_venda − preco_venda × desconto / 100, rounded to 4
        /// places, using that company's produto_custo price. For example, price 50.00 with desconto
        /// 10 gives 50 − 500/100 = 45.0000. Only model.desconto_kit and model.produto_id are read
        /// from the model.
        /// </summary>
        public void AplicarRateioDesconto(ProdutoKit model,int idEmpresa, SqlTransaction tran )
        {
            try
            {
                using (SqlCommand _comando = _connection.CreateCommand())
                {
                    _comando.CommandType = CommandType.Text;
                    _comando.CommandText = "UPDATE pk " +
                    "  SET pk.desconto_kit = @desconto_kit, " +
                    " pk.preco_venda_kit = round(pc.preco_venda - (pc.preco_venda * @desconto_kit) /100,4)  " +
                    "  FROM  produto_kit pk INNER JOIN produto_custo pc ON (pk.produto_id_2= pc.produto_id AND pc.empresa_id = @idEmpresa)" +
                    " WHERE pk.produto_id = @produto_id";

                    _comando.Parameters.Add("@desconto_kit", SqlDbType.Decimal).Value = model.desconto_kit;
                    _comando.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    _comando.Parameters.Add("@idEmpresa", SqlDbType.Int).Value = idEmpresa ;

                    if (tran != null)
                    {
                        _comando.Transaction = tran;
                    }

                    _comando.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes one component row by produto_kit_id. Returns true when a row was removed, and
        /// false when the id matched nothing.
        /// </summary>
        public bool ExcluirRegistro(ProdutoKit model)
        {
            bool ret = false;
            try
            {
                using (SqlCommand _comando = _connection.CreateCommand())
                {
                    _comando.CommandType = CommandType.Text;
                    _comando.CommandText = "DELETE FROM produto_kit WHERE produto_kit_id=@Id";
                    _comando.Parameters.Add("@Id", SqlDbType.Int).Value = model.produto_kit_id;
                    if (_comando.ExecuteNonQuery() > 0)
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }

        /// <summary>
        /// Only Keys[0] is used, as produto_kit_id. Returns null when no row matches; otherwise it
        /// maps the first row only.
        /// </summary>
        public ProdutoKit LocalizarRegistro(params object[] Keys)
        {
            ProdutoKit model = null;
            try
            {
                using (SqlCommand _comando = _connection.CreateCommand())
                {
                    _comando.CommandType = CommandType.Text;
                    _comando.CommandText = SqlPadrao + "  WHERE pk.produto_kit_id=@Id";
                    _comando.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader _leitor = _comando.ExecuteReader())
                    {
                        if (_leitor.HasRows)
                        {
                            model = new ProdutoKit();
                            _leitor.Read();

                            model.produto_kit_id = _leitor.GetInt32(0);
                            model.produto_id = _leitor.GetInt32(1);
                            model.produto_id_2 = _leitor.GetInt32(2);
                            model.nome_produto = _leitor.GetString(3);
                            model.quantidade_kit = _leitor.GetDecimal(4);
                            model.desconto_kit = _leitor.GetDecimal(5);
                            model.preco_venda_kit = _leitor.GetDecimal(6);
                            // GetString and GetDecimal throw on NULL, so a row with a NULL flag,
                            // name or price fails here instead of mapping to a default.
                            model.preco_venda_padrao = _leitor.GetString(7);
                            model.preco_venda_normal = _leitor.GetDecimal(8);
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
        /// This is a lazy iterator that holds the connection while enumerating. cWHERE is appended
        /// unchanged and must begin with a space, and an empty string lists everything. Ordinal 3
        /// is skipped, so nome_produto stays at its default, unlike in LocalizarRegistro.
        /// </summary>
        public IEnumerable<ProdutoKit> TodosRegistros(string cWHERE)
        {
            using (SqlCommand _comando = _connection.CreateCommand())
            {
                _comando.CommandType = CommandType.Text;

                if (cWHERE == "")
                {
                    _comando.CommandText = SqlPadrao;
                }
                else
                {
                    _comando.CommandText = SqlPadrao + cWHERE;
                }


                using (SqlDataReader _leitor = _comando.ExecuteReader())
                {
                    while (_leitor.Read())
                    {
                        yield return new ProdutoKit()
                        {
                            produto_kit_id = _leitor.GetInt32(0),
                            produto_id = _leitor.GetInt32(1),
                            produto_id_2 = _leitor.GetInt32(2),
                            quantidade_kit = _leitor.GetDecimal(4),
                            desconto_kit = _leitor.GetDecimal(5),
                            preco_venda_kit = _leitor.GetDecimal(6),
                            preco_venda_padrao = _leitor.GetString(7),
                            preco_venda_normal = _leitor.GetDecimal(8)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Runs a caller-built query that must return columns in this order: 0 kit id, 1 kit EAN, 2
        /// kit description, 3 kit price, 4 component id, 5 component EAN, 6 component description,
        /// 7 unit, 8 quantity, 9 discount, 10 kit price per component, 11 final cost. Values go
        /// through GetValue and Convert, so any type those conversions accept will work.
        /// </summary>
        public IEnumerable<ProdutoKitRelatorio> RelatorioKit(string Sql)
        {
            using (SqlCommand _comando = _connection.CreateCommand())
            {
                _comando.CommandType = CommandType.Text;
                _comando.CommandText = Sql;

                using (SqlDataReader _leitor = _comando.ExecuteReader())
                {
                    while (_leitor.Read())
                    {
                        ProdutoKitRelatorio item = new ProdutoKitRelatorio();

                        // Column 0 has no NULL check, and Convert.ToInt32 throws on DBNull. Every
                        // other column falls back to "" or 0 when it is NULL.
                        item.KitId        = Convert.ToInt32(_leitor.GetValue(0));
                        item.KitEan       = _leitor.IsDBNull(1)  ? "" : _leitor.GetValue(1).ToString();
                        item.KitDescricao = _leitor.IsDBNull(2)  ? "" : _leitor.GetValue(2).ToString();
                        item.KitPrecoVenda= _leitor.IsDBNull(3)  ? 0  : Convert.ToDecimal(_leitor.GetValue(3));

                        // A NULL component id marks a kit with no components. The row becomes one
                        // placeholder line with the fixed description, and ComponenteId,
                        // Quantidade and every amount are left at their defaults.
                        bool SemComponente = _leitor.IsDBNull(4);

                        if (SemComponente)
                        {
                            item.ComponenteEan       = "";
                            item.ComponenteDescricao = "(kit sem componentes cadastrados)";
                            item.ComponenteUnidade   = "";
                        }
                        else
                        {
                            item.ComponenteId        = Convert.ToInt32(_leitor.GetValue(4));
                            item.ComponenteEan       = _leitor.IsDBNull(5)  ? "" : _leitor.GetValue(5).ToString();
                            item.ComponenteDescricao = _leitor.IsDBNull(6)  ? "" : _leitor.GetValue(6).ToString();
                            item.ComponenteUnidade   = _leitor.IsDBNull(7)  ? "" : _leitor.GetValue(7).ToString();
                            item.Quantidade          = _leitor.IsDBNull(8)  ? 0  : Convert.ToDecimal(_leitor.GetValue(8));
                            item.Desconto            = _leitor.IsDBNull(9)  ? 0  : Convert.ToDecimal(_leitor.GetValue(9));                          
                            item.PrecoKit            = _leitor.IsDBNull(10) ? 0  : Convert.ToDecimal(_leitor.GetValue(10));
                            item.CustoFinal          = _leitor.IsDBNull(11) ? 0  : Convert.ToDecimal(_leitor.GetValue(11));
                            // Both values are per-unit amount × quantity, rounded to 2 places with
                            // decimal.Round's default to-even midpoint rule. For example,
                            // CustoFinal 3.3333 × Quantidade 3 = 9.9999 gives 10.00, and 2.345
                            // rounds to 2.34.
                            item.CustoProporcional   = decimal.Round((item.CustoFinal * item.Quantidade),2);
                            item.PvProporcional      = decimal.Round((item.PrecoKit * item.Quantidade),2);
                        }

                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Per-company kit sheet. When the flag is 'N', the effective component price is the stored
        /// preco_venda_kit. Otherwise it is the company sale price less desconto_kit percent when
        /// the discount is above zero, rounded to 4 places, or the plain sale price.
        /// pv_proporcional is that price × quantidade_kit, and custo_proporcional is custo_final ×
        /// quantidade_kit. For example, with a flag other than 'N', price 20, discount 5 and
        /// quantity 2, the price is 20 − 100/100 = 19.0000 and pv_proporcional is 38.
        /// </summary>
        public DataTable getDataTable(int IdProduto,int IdEmpresa)
        {
            string SqlPadrao =
                " SELECT pk.produto_kit_id," +
                "         pk.produto_id," +
                "         pk.produto_id_2," +
                "         p.ean_principal,"+
                "         p.nome_produto, " +
                "         pk.quantidade_kit," +
                "         pk.desconto_kit," +
                "         CASE when pk.preco_venda_padrao = 'N'" +
                "   THEN pk.preco_venda_kit" +
                "   ELSE CASE when pk.desconto_kit > 0 THEN round(pc.preco_venda - (pc.preco_venda * pk.desconto_kit) /100,4) " +
                " ELSE pc.preco_venda END " +
                "   END AS preco_venda_kit,  " +
                "   pc.custo_final,"+
                "         pk.preco_venda_padrao,"+
                "    pc.preco_venda,"+
                "    pk.preco_venda_kit," +
                "    pc.custo_final * pk.quantidade_kit as custo_proporcional, " +
                "         CASE when pk.preco_venda_padrao = 'N'" +
                "   THEN pk.preco_venda_kit * pk.quantidade_kit" +
                "   ELSE CASE when pk.desconto_kit > 0 THEN round(pc.preco_venda - (pc.preco_venda * pk.desconto_kit) /100,4) * pk.quantidade_kit" +
                 " ELSE pc.preco_venda * pk.quantidade_kit " +
                "   END " +
                "   END AS pv_proporcional" +
                "     FROM produto_kit pk (NOLOCK)   " +
                "    INNER JOIN produto p ON (p.produto_id = pk.produto_id_2)  " +
                "    INNER JOIN produto_custo pc ON (pc.produto_id = pk.produto_id_2) ";

            using (SqlCommand _comando = _connection.CreateCommand())
            {
                _comando.CommandType = CommandType.Text;

                // Filtering pc.empresa_id keeps one company's cost rows, so components without a
                // cost row for that company are left out of the table.
                _comando.CommandText =  SqlPadrao + " WHERE pc.empresa_id=@IdEmpresa and pk.produto_id=@Id";

                _comando.Parameters.Add("@Id", SqlDbType.Int).Value = IdProduto;
                _comando.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = IdEmpresa;

                try
                {
                    // Fill opens the connection if it is closed and closes it again afterwards; an
                    // already open connection stays open.
                    SqlDataAdapter adapter = new SqlDataAdapter(_comando);
                    DataTable ret = new DataTable();
                    adapter.Fill(ret);
                    return ret;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
    }
}
