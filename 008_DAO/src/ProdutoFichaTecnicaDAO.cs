using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using POJOS;

namespace DAO
{

    public class ProdutoFichaTecnicaDAO
    {

        /// <summary>
        /// Shared by every command this class creates. Its lifetime belongs to the caller: nothing
        /// here opens, closes or disposes it.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// The column order is 0 id, 1 produto_id, 2 produto_id_2, 3 nome_produto, 4 quantidade,
        /// and the readers' GetXxx ordinals depend on it. The last two columns scale the
        /// component's unit cost and price by the quantity (cost 2.50 × quantity 4 gives 10.00),
        /// but no reader here maps them. produto_custo is joined without an empresa filter, so a
        /// component with several cost rows appears once per cost row. NOLOCK reads without shared
        /// locks and can return uncommitted rows.
        /// </summary>
        string SqlPadrao = " SELECT PF.produto_ficha_tecnica_id," +
        "         PF.produto_id," +
        "         PF.produto_id_2," +
        "         p.nome_produto, " +
        "         PF.quantidade ," +
        "         PC.custo_liquido * PF.quantidade as custo_liquido ," +
        "         PC.preco_venda * PF.quantidade as preco_venda   FROM produto_ficha_tecnica PF (NOLOCK)   " +
        "  INNER JOIN produto p (NOLOCK) ON (p.produto_id = PF.produto_id_2)  " +
        "  INNER JOIN produto_custo  PC (NOLOCK) ON (PC.produto_id = PF.produto_id_2)";

        public ProdutoFichaTecnicaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// produto_ficha_tecnica_id is not read back after the insert. The returned object is the
        /// same instance, with whatever id it already had.
        /// </summary>
        public ProdutoFichaTecnica InserirRegistro(ProdutoFichaTecnica model)
        {
            try
            {
                using (SqlCommand _comando = _connection.CreateCommand())
                {
                    _comando.CommandType = CommandType.Text;
                    _comando.CommandText = " INSERT INTO produto_ficha_tecnica   " +
                    " (produto_id, " +
                    "     produto_id_2, " +
                    "    quantidade )" +
                    " VALUES " +
                    "  (@produto_id, " +
                    "   @produto_id_2, " +
                    "   @quantidade) ";
                    _comando.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    _comando.Parameters.Add("@produto_id_2", SqlDbType.Int).Value = model.produto_id_2;
                    _comando.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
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
        /// Finds the row by produto_ficha_tecnica_id and overwrites both product ids and the
        /// quantity. A missing id changes nothing and is not reported.
        /// </summary>
        public void AtualizarRegistro(ProdutoFichaTecnica model)
        {
            try
            {
                using (SqlCommand _comando = _connection.CreateCommand())
                {
                    _comando.CommandType = CommandType.Text;
                    _comando.CommandText = "UPDATE produto_ficha_tecnica " +
                    " SET produto_id = @produto_id," +
                    "    produto_id_2 = @produto_id_2," +
                    "    quantidade = @quantidade " +
                    " WHERE produto_ficha_tecnica_id = @produto_ficha_tecnica_id";

                    _comando.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    _comando.Parameters.Add("@produto_id_2", SqlDbType.Int).Value = model.produto_id_2;
                    _comando.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    _comando.Parameters.Add("@produto_ficha_tecnica_id", SqlDbType.Int).Value = model.produto_ficha_tecnica_id;

                    _comando.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Finds rows by the product pair instead of the row id, so only quantidade changes, and
        /// every row with that pair is updated.
        /// </summary>
        public void AtualizarFichaTecnica(ProdutoFichaTecnica model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand _comando = _connection.CreateCommand())
                {
                    _comando.CommandType = CommandType.Text;
                    _comando.CommandText = "UPDATE produto_ficha_tecnica " +
                    " SET " +
                    "    quantidade = @quantidade " +
                    " WHERE produto_id = @produto_id AND produto_id_2 = @produto_id_2 ";
                    
                    _comando.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    _comando.Parameters.Add("@produto_id_2", SqlDbType.Int).Value = model.produto_id_2;
                    _comando.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;

                    // If Tran is null, the command runs outside any transaction. A non-null Tran
                    // must belong to _connection, or ExecuteNonQuery throws.
                    if (Tran != null)
                    {
                        _comando.Transaction = Tran;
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
        /// Returns true when at least one row was removed, and false when the id matched nothing.
        /// </summary>
        public bool ExcluirRegistro(ProdutoFichaTecnica model)
        {
            bool ret = false;
            try
            {
                using (SqlCommand _comando = _connection.CreateCommand())
                {
                    _comando.CommandType = CommandType.Text;
                    _comando.CommandText = "DELETE FROM produto_ficha_tecnica WHERE produto_ficha_tecnica_id=@Id";
                    _comando.Parameters.Add("@Id", SqlDbType.Int).Value = model.produto_ficha_tecnica_id;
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
        /// Only Keys[0] is used, as the row id; calling with no arguments throws
        /// IndexOutOfRangeException. Returns null when no row matches.
        /// </summary>
        public ProdutoFichaTecnica LocalizarRegistro(params object[] Keys)
        {
            ProdutoFichaTecnica model = null;
            try
            {
                using (SqlCommand _comando = _connection.CreateCommand())
                {
                    _comando.CommandType = CommandType.Text;
                    _comando.CommandText = SqlPadrao + "  WHERE PF.produto_ficha_tecnica_id=@Id";
                    _comando.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader _leitor = _comando.ExecuteReader())
                    {
                        // Reads only the first row. If the join produced several rows for the id,
                        // the rest are ignored.
                        if (_leitor.HasRows)
                        {
                            model = new ProdutoFichaTecnica();
                            _leitor.Read();

                            model.produto_ficha_tecnica_id = _leitor.GetInt32(0);
                            model.produto_id = _leitor.GetInt32(1);
                            model.produto_id_2 = _leitor.GetInt32(2);
                            // GetString throws if nome_produto is NULL.
                            model.nome_produto = _leitor.GetString(3);
                            model.quantidade = _leitor.GetDecimal(4);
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
        /// This is a lazy iterator: the query runs only when enumeration starts, and the reader
        /// holds the connection until enumeration ends or is disposed. cWHERE is appended as-is, so
        /// it must begin with a space and its own keyword, as in " WHERE PF.produto_id = 5". An
        /// empty string lists every row, and a null one appends nothing, with the same result.
        /// </summary>
        public IEnumerable<ProdutoFichaTecnica> TodosRegistros(string cWHERE)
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
                        yield return new ProdutoFichaTecnica()
                        {
                            produto_ficha_tecnica_id = _leitor.GetInt32(0),
                            produto_id = _leitor.GetInt32(1),
                            produto_id_2 = _leitor.GetInt32(2),
                            nome_produto = _leitor.GetString(3),
                            quantidade = _leitor.GetDecimal(4)
                        };
                    }
                }
            }
        }

		/// <summary>
		/// This local SqlPadrao hides the field. It returns the unit custo_liquido plus total_custo
		/// = unit cost × quantity, limited to one product and to one company's cost rows. For
		/// example, cost 3.00 with quantity 2 gives total_custo 6.00.
		/// </summary>
		public DataTable getDataTable(int IdProduto, int idEmpresa)
		{
			string SqlPadrao =
				" SELECT PF.produto_ficha_tecnica_id," +
				"         PF.produto_id," +
				"         PF.produto_id_2," +
				"         p.nome_produto, " +
				"         PF.quantidade ," +
				"         PC.custo_liquido as custo_liquido, " +
				"         PC.custo_liquido * PF.quantidade as total_custo " +
				" FROM produto_ficha_tecnica PF (NOLOCK)   " +
				"  INNER JOIN produto p (NOLOCK) ON (p.produto_id = PF.produto_id_2)  " +
				"  INNER JOIN produto_custo  PC (NOLOCK) ON (PC.produto_id = PF.produto_id_2)";

			using (SqlCommand _comando = _connection.CreateCommand())
			{
				_comando.CommandType = CommandType.Text;

				_comando.CommandText = SqlPadrao
				+ " WHERE  PC.empresa_id = @IdEmpresa and PF.produto_id=@Id";

				_comando.Parameters.Add("@Id", SqlDbType.Int).Value = IdProduto;
				_comando.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = idEmpresa;

				try
				{
					// Fill opens the connection if it is closed and closes it again afterwards; an
					// already open connection is left open.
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
