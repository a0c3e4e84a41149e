/*
 * Manages produto_grade rows, each a size and colour variant of a product, over a caller-supplied
 * SqlConnection. It also looks up cor and deletes grade_movimento rows. Updates find rows by
 * produto_grade_id, LocalizarRegistro by the product, colour and size together, and deletion works
 * on a whole product, removing its variants' movements before the variants themselves. ListaCores,
 * ListaTamanho and retornaEstoqueProdutoGrade run SQL text passed in whole and map results by
 * column position, so the caller's query decides which value lands in which field. The iterators
 * keep a reader open on the shared connection until enumeration finishes.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using POJOS;

namespace DAO
{

    public class ProdutoGradeDAO
    {

        private SqlConnection _connection;

        /// <summary>
        /// LocalizarRegistro and ListaTodosRegistros use this query. Ordinals 0 to 4 map to
        /// produto_grade_id, produto_id, tamanho, cor_id and nome_cor. The inner join on cor drops
        /// any variant whose cor_id has no cor row. Only cor carries NOLOCK here; produto_grade is
        /// read with normal locking.
        /// </summary>
        string SqlPadrao = "SELECT pg.produto_grade_id,         pg.produto_id,            pg.tamanho,               pg.cor_id,               c.nome_cor           FROM produto_grade pg      INNER JOIN cor c (NOLOCK) ON (c.cor_id = pg.cor_id)";

        public ProdutoGradeDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// IdProdutoGrade is not read back after the insert, so the returned model is the same
        /// instance with its id unchanged.
        /// </summary>
        public ProdutoGrade InserirRegistro(ProdutoGrade model)
        {
            try
            {
                using (SqlCommand _comando = _connection.CreateCommand())
                {
                    _comando.CommandType = CommandType.Text;
                    _comando.CommandText = " INSERT INTO produto_grade   " +
                    " (produto_id ," +
                    "  tamanho," +
                    "    cor_id )" +
                    " VALUES " +
                    "  ( @produto_id ," +
                    "        @tamanho ," +
                    "  @cor_id)";
                    _comando.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.IdProduto;
                    _comando.Parameters.Add("@tamanho", SqlDbType.NVarChar).Value = model.Tamanho;
                    _comando.Parameters.Add("@cor_id", SqlDbType.Int).Value = model.IdCor;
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
        /// Writes only size and colour. IdProduto is not in the SET list, so a variant cannot be
        /// moved to another product through this method.
        /// </summary>
        public void AtualizarRegistro(ProdutoGrade model)
        {
            try
            {
                using (SqlCommand _comando = _connection.CreateCommand())
                {
                    _comando.CommandType = CommandType.Text;
                    _comando.CommandText = "UPDATE produto_grade " +
                    " SET tamanho = @tamanho," +
                    "    cor_id = @cor_id" +
                    " WHERE produto_grade_id = @produto_grade_id";

                    _comando.Parameters.Add("@tamanho", SqlDbType.NVarChar).Value = model.Tamanho;
                    _comando.Parameters.Add("@cor_id", SqlDbType.Int).Value = model.IdCor;
                    _comando.Parameters.Add("@produto_grade_id", SqlDbType.Int).Value = model.IdProdutoGrade;

                    _comando.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Takes one variant model but deletes by model.IdProduto. It first removes grade_movimento
        /// rows belonging to any of that product's variants, then every produto_grade row of the
        /// product. The movement delete reaches its rows through a join on produto_grade, so it has
        /// to run while those rows still exist. The method returns true if either statement removed
        /// a row. When Tran is given, both statements run in it, so they commit or roll back
        /// together.
        /// </summary>
        public bool ExcluirRegistro(ProdutoGrade model, SqlTransaction Tran)
        {
            bool ret = false;
            try
            {
                using (SqlCommand _comando = _connection.CreateCommand())
                {
                    _comando.CommandType = CommandType.Text;
                    _comando.CommandText = "delete gm from grade_movimento gm inner join produto_grade pg on(gm.produto_grade_id = pg.produto_grade_id) where pg.produto_id = @Id";
                    _comando.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdProduto;

                    if (Tran != null)
                    {
                        _comando.Transaction = Tran;
                    }

                    if (_comando.ExecuteNonQuery() > 0)
                    {
                        ret = true;
                    }
                }
                using (SqlCommand _comando = _connection.CreateCommand())
                {
                    _comando.CommandType = CommandType.Text;
                    _comando.CommandText = "DELETE FROM produto_grade WHERE produto_id=@Id";
                    _comando.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdProduto;

                    if (Tran != null)
                    {
                        _comando.Transaction = Tran;
                    }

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
        /// Matches on product, colour id and size together and returns null when nothing matches.
        /// Only the first row is mapped, and NomeCor is left unset even though the query returns
        /// it.
        /// </summary>
        public ProdutoGrade LocalizarRegistro(ProdutoGrade model)
        {
            ProdutoGrade _model = null;
            try
            {
                using (SqlCommand _comando = _connection.CreateCommand())
                {
                    _comando.CommandType = CommandType.Text;

                    _comando.CommandText = SqlPadrao + "  WHERE pg.produto_id=@IdProduto and pg.cor_id=@IdCor and  pg.tamanho=@Tamanho";
                    _comando.Parameters.Add("@IdProduto", SqlDbType.Int).Value = model.IdProduto;
                    _comando.Parameters.Add("@IdCor", SqlDbType.Int).Value = model.IdCor;
                    _comando.Parameters.Add("@Tamanho", SqlDbType.NVarChar).Value = model.Tamanho;

                    using (SqlDataReader _leitor = _comando.ExecuteReader())
                    {

                        if (_leitor.HasRows)
                        {
                            _model = new ProdutoGrade();
                            _leitor.Read();
                            _model.IdProdutoGrade = _leitor.GetInt32(0);
                            _model.IdProduto = _leitor.GetInt32(1);
                            _model.Tamanho = _leitor.GetString(2);
                            _model.IdCor = _leitor.GetInt32(3);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return _model;
        }

        /// <summary>
        /// Runs cSQL exactly as given and reads only column 0, as a string, into nome_cor; other
        /// Cor fields keep their defaults. Enumeration is lazy and holds the connection until it
        /// finishes.
        /// </summary>
        public IEnumerable<Cor> ListaCores(string cSQL)
        {
            using (SqlCommand _comando = _connection.CreateCommand())
            {
                _comando.CommandType = CommandType.Text;
                _comando.CommandText = cSQL;

                using (SqlDataReader _leitor = _comando.ExecuteReader())
                {
                    while (_leitor.Read())
                    {
                        yield return new Cor()
                        {
                            nome_cor = _leitor.GetString(0)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Works the same way for sizes: column 0 of the caller's query becomes Tamanho, and every
        /// other field stays at its default.
        /// </summary>
        public IEnumerable<ProdutoGrade> ListaTamanho(string cSQL)
        {
            using (SqlCommand _comando = _connection.CreateCommand())
            {
                _comando.CommandType = CommandType.Text;
                _comando.CommandText = cSQL;

                using (SqlDataReader _leitor = _comando.ExecuteReader())
                {
                    while (_leitor.Read())
                    {
                        yield return new ProdutoGrade()
                        {
                            Tamanho = _leitor.GetString(0)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// cWHERE is appended after SqlPadrao unchanged, so it must begin with a space, as in "
        /// WHERE pg.produto_id = 7". An empty string returns every variant.
        /// </summary>
        public IEnumerable<ProdutoGrade> ListaTodosRegistros(string cWHERE)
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
                        yield return new ProdutoGrade()
                        {
                            IdProdutoGrade = _leitor.GetInt32(0),
                            IdProduto = _leitor.GetInt32(1),
                            Tamanho = _leitor.GetString(2),
                            IdCor = _leitor.GetInt32(3),
                            NomeCor = _leitor.GetString(4)
                        };
                    }
                }
            }
        }



        /// <summary>
        /// Looks up cor_id by exact colour name and returns 0 when the name is not found. If
        /// several rows share the name, the loop overwrites ret and the last row read wins.
        /// </summary>
        public int retornaIdCor(string Cor)
        {
            int ret = 0;
            try
            {
                using (SqlCommand _comando = _connection.CreateCommand())
                {
                    _comando.CommandType = CommandType.Text;

                    _comando.CommandText = "SELECT cor_id FROM cor (NOLOCK) WHERE nome_cor = @nome_cor";
                    _comando.Parameters.Add("@nome_cor", SqlDbType.NVarChar).Value = Cor;

                    using (SqlDataReader _leitor = _comando.ExecuteReader())
                    {
                        while (_leitor.Read())
                        {
                            ret = _leitor.GetInt32(0);
                        }
                    }
                }

                return ret;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs the caller's SQL and returns column 0 of the last row read, or 0 when no rows come
        /// back.
        /// </summary>
        public decimal retornaEstoqueProdutoGrade(string cSQL)
        {
            decimal ret;
            ret = 0;
            try
            {
                using (SqlCommand _comando = _connection.CreateCommand())
                {
                    _comando.CommandType = CommandType.Text;

                    _comando.CommandText = cSQL;

                    using (SqlDataReader _leitor = _comando.ExecuteReader())
                    {
                        while (_leitor.Read())
                        {
                            // GetDecimal does not convert: an int column throws
                            // InvalidCastException, and a NULL value also throws.
                            ret = _leitor.GetDecimal(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }

    }
}
