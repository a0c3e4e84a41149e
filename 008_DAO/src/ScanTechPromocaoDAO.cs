/*
 * Reads and writes promotion data in SQL Server tables through one shared connection supplied to
 * the constructor. InserirRegistro stores a promotion as a header row, one detail row, and then
 * condition and benefit rows with their articles, passing each generated identity down as the
 * parent key of the next level. LocalizarRegistro and ListaProdutosCondicoesPorPromocao read back
 * through SqlPadrao, which joins the condition levels up to the header. Other methods update
 * send-status columns on sales and shift tables or stream report rows from caller-built SQL. No
 * method opens or closes the connection, so it must already be open when any of them is called.
 */
using DB;
using POJOS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace DAO
{
    public class ScanTechPromocaoDAO
    {
        /// <summary>
        /// Shared by every command the class creates. The constructor stores it as given, and
        /// nothing here opens, closes or disposes it, so its lifetime belongs to the caller.
        /// </summary>
        SqlConnection _connection;
        public string _NomeForm = "";
        /// <summary>
        /// Base query that walks from each condition article up through its condition, detail and
        /// promotion header, giving one row per condition article. Both LocalizarRegistro and
        /// ListaProdutosCondicoesPorPromocao read the 14 columns by fixed ordinal 0 to 13, so
        /// adding or reordering columns here means changing both readers. Benefit articles are not
        /// joined, so they never appear in these results. Callers append their own WHERE clause.
        /// </summary>
        private string SqlPadrao = "select A.codigo_barra, A.descricao, b.cantidad, c.descuento, c.precio, c.paga, d.scantech_promocao_id " +
                "                            ,  d.titulo,  d.descripcion, d.tipo, d.autor,  d.limite_promociones_por_ticket, d.vigencia_desde, d.vigencia_hasta " +
                "                     from scantech_promocao_detalhe_condicoes_itens(NOLOCK) A " +
                "                     INNER JOIN scantech_promocao_detalhe_condicoes(NOLOCK) B  ON A.scantech_promocao_detalhe_condicoes_id = b.scantech_promocao_detalhe_condicoes_id " +
                "                     INNER JOIN scantech_promocao_detalhe(NOLOCK) C ON B.scantech_promocao_detalhe_id = C.scantech_promocao_detalhe_id " +
                "                     INNER JOIN scantech_promocao(NOLOCK) D ON C.scantech_promocao_id = D.scantech_promocao_id ";

        public ScanTechPromocaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Writes one promotion as a tree of rows and returns the same model with the generated ids
        /// filled in. The order matters: header, then detail, then each condition and benefit, then
        /// their articles, because each level's identity becomes the next level's foreign key. With
        /// a non-null Tran every insert joins it, so the caller can commit or roll back the whole
        /// tree together. With null, each insert commits on its own, and a failure midway leaves
        /// the rows already written in place. Any exception propagates to the caller.
        /// </summary>
        public ScanTechProdutoPromocao InserirRegistro(ScanTechProdutoPromocao model, SqlTransaction Tran)
        {
            try
            {
                using (var cmdCabecalhoPromocao = _connection.CreateCommand())
                {
                    cmdCabecalhoPromocao.CommandType = System.Data.CommandType.Text;
                    // The header key comes from model.id rather than from an identity, and the
                    // same value is reused below as the detail row's parent key.
                    cmdCabecalhoPromocao.CommandText = " INSERT INTO scantech_promocao(scantech_promocao_id, titulo, descripcion, tipo,  vigencia_desde , vigencia_hasta,  limite_promociones_por_ticket , autor ) "
                     + " VALUES(@scantech_promocao_id,  @titulo, @descripcion, @tipo , @vigencia_desde , @vigencia_hasta ,  @limite_promociones_por_ticket , @autor)";

                    cmdCabecalhoPromocao.Parameters.Add("@scantech_promocao_id ", System.Data.SqlDbType.Int).Value = model.id;
                    cmdCabecalhoPromocao.Parameters.Add("@descripcion", System.Data.SqlDbType.NVarChar).Value = model.descripcion;
                    cmdCabecalhoPromocao.Parameters.Add("@titulo", System.Data.SqlDbType.NVarChar).Value = model.titulo;
                    cmdCabecalhoPromocao.Parameters.Add("@tipo", System.Data.SqlDbType.NVarChar).Value = model.tipo;
                    // model.autor must be non-null here, since only its descripcion text is
                    // stored.
                    cmdCabecalhoPromocao.Parameters.Add("@autor", System.Data.SqlDbType.NVarChar).Value = model.autor.descripcion;
                    cmdCabecalhoPromocao.Parameters.Add("@vigencia_desde", System.Data.SqlDbType.DateTime).Value = model.vigenciaDesde;
                    cmdCabecalhoPromocao.Parameters.Add("@vigencia_hasta", System.Data.SqlDbType.DateTime).Value = model.vigenciaHasta;

                    // The limit arrives as text. Null or empty stores 0; otherwise it is parsed,
                    // so "3" stores 3, and non-numeric text throws FormatException before the
                    // header is inserted.
                    Int32 Lpptk = 0;
                    if (model.LimitePromocionesPorTicket != "" && model.LimitePromocionesPorTicket != null)
                    {
                        Lpptk = Convert.ToInt32(model.LimitePromocionesPorTicket);
                    }

                    cmdCabecalhoPromocao.Parameters.Add("@limite_promociones_por_ticket ", System.Data.SqlDbType.Int).Value = Lpptk;

                    // When the caller passes a transaction, the command must be attached to it,
                    // because SqlClient rejects a command that is not enlisted while its
                    // connection has a pending local transaction.
                    if (Tran != null)
                    {
                        cmdCabecalhoPromocao.Transaction = Tran;
                    }
                    cmdCabecalhoPromocao.ExecuteNonQuery();
                }

                using (var cmdDetalhePromocao = _connection.CreateCommand())
                {
                    cmdDetalhePromocao.CommandType = System.Data.CommandType.Text;
                    // SET @id = SCOPE_IDENTITY() hands back the identity generated by this insert
                    // in the same batch, through the output parameter declared below, without
                    // picking up identities created by triggers.
                    cmdDetalhePromocao.CommandText = "INSERT INTO scantech_promocao_detalhe(scantech_promocao_id , precio, descuento, paga ) "
                     + " VALUES(@scantech_promocao_id , @precio, @descuento, @paga) SET @id = SCOPE_IDENTITY()";

                    cmdDetalhePromocao.Parameters.Add("@scantech_promocao_id", System.Data.SqlDbType.Int).Value = model.id;
                    // The price text has its dots turned into commas before Convert.ToDecimal,
                    // which parses with the current culture. Under a comma-decimal culture,
                    // "12.50" becomes "12,50" and reads as 12.5. A null price stores 0.
                    decimal VlPreco = 0;
                    if (model.detalles.precio != null)
                    {
                        VlPreco = Convert.ToDecimal(model.detalles.precio.Replace(".", ","));
                    }

                    cmdDetalhePromocao.Parameters.Add("@precio", System.Data.SqlDbType.Decimal).Value = VlPreco;

                    // The discount goes through the same dot-to-comma conversion as the price, and
                    // null gives 0.
                    decimal VlDesconto = 0;
                    if (model.detalles.descuento != null)
                    {
                        VlDesconto = Convert.ToDecimal(model.detalles.descuento.Replace(".", ","));
                    }

                    // paga is parsed as a whole number, and null stores 0.
                    Int32 VlPaga = 0;
                    if(model.detalles.paga != null)
                    {
                        VlPaga = Convert.ToInt32(model.detalles.paga);
                    }

                    cmdDetalhePromocao.Parameters.Add("@descuento", System.Data.SqlDbType.Decimal).Value =VlDesconto;
                    cmdDetalhePromocao.Parameters.Add("@paga", System.Data.SqlDbType.Int).Value = VlPaga;

                    // AddWithValue with 0 makes @id an int output parameter. Its value is only
                    // filled in once ExecuteNonQuery returns, which is why it is read afterwards.
                    cmdDetalhePromocao.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    if (Tran != null)
                    {
                        cmdDetalhePromocao.Transaction = Tran;
                    }
                    cmdDetalhePromocao.ExecuteNonQuery();
                    // The generated detail id is kept on the model because every condition and
                    // benefit row below needs it as its parent key. Callers also get it back in
                    // the returned model.
                    model.detalles.DetalheId = Convert.ToInt32(cmdDetalhePromocao.Parameters["@id"].Value);
                }

                // A promotion without conditions skips both condition passes. When condiciones is
                // set, its items and each item's articulos must be non-null, or the foreach loops
                // throw.
                if (model.detalles.condiciones != null)
                {
                    // Collects condition ids in the same order as items, so the article pass can
                    // pair them by position.
                    List<int> idsCondicoes = new List<int>();
                    foreach (ScanTechProdutoPromocaoDetalheCondicoesItens Item in model.detalles.condiciones.items)
                    {

                        using (var cmdCondicoes = _connection.CreateCommand())
                        {
                            cmdCondicoes.CommandType = System.Data.CommandType.Text;
                            cmdCondicoes.CommandText = "INSERT INTO scantech_promocao_detalhe_condicoes ( scantech_promocao_detalhe_id , cantidad) "
                             + " VALUES(@scantech_promocao_detalhe_id , @cantidad) SET @id = SCOPE_IDENTITY()";

                            // Every condition row points at the single detail row inserted above.
                            cmdCondicoes.Parameters.Add("@scantech_promocao_detalhe_id", System.Data.SqlDbType.Int).Value = model.detalles.DetalheId;
                            decimal novaCantidade = 0;
                            if (Item.cantidad != null)
                            {
                                // The quantity goes in as a decimal, and a null quantity stores 0.
                                novaCantidade = Convert.ToDecimal(Item.cantidad);
                            }
                            cmdCondicoes.Parameters.Add("@cantidad", System.Data.SqlDbType.Decimal).Value = novaCantidade;

                            cmdCondicoes.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                            if (Tran != null)
                            {
                                cmdCondicoes.Transaction = Tran;
                            }
                            cmdCondicoes.ExecuteNonQuery();
                            // condiciones.Id is overwritten on each pass, so after the loop it
                            // holds the last inserted condition id. The per-item ids are kept in
                            // idsCondicoes.
                            model.detalles.condiciones.Id = Convert.ToInt32(cmdCondicoes.Parameters["@id"].Value);
                            idsCondicoes.Add(model.detalles.condiciones.Id);
                        }

                    }

                    // This loop runs only after every condition row exists. Each article row takes
                    // the id recorded for its own condition row.
                    int indiceCondicao = 0;
                    foreach (ScanTechProdutoPromocaoDetalheCondicoesItens Item in model.detalles.condiciones.items)
                    {
                        // Example of the positional pairing: with two items whose rows got ids 41
                        // and 42, the first item's articles are written under 41 and the second's
                        // under 42. Both loops walk the same list in the same order, so the index
                        // never runs past idsCondicoes.
                        int idCondicao = idsCondicoes[indiceCondicao++];
                        // An item with an empty articulos list keeps its condition row but gets no
                        // article rows.
                        foreach (ScanTechProdutoPromocaoDetalheCondicoesItensArtigos Artigo in Item.articulos)
                        {

                            using (var cmdCondicoesArtigo = _connection.CreateCommand())
                            {
                                cmdCondicoesArtigo.Parameters.Add("@scantech_promocao_detalhe_condicoes_id", System.Data.SqlDbType.Int).Value = idCondicao;
                                cmdCondicoesArtigo.CommandType = System.Data.CommandType.Text;
                                cmdCondicoesArtigo.CommandText = "INSERT INTO scantech_promocao_detalhe_condicoes_itens ( scantech_promocao_detalhe_condicoes_id , codigo_barra, descricao) "
                                 + " VALUES(@scantech_promocao_detalhe_condicoes_id , @codigo_barra, @descricao) SET @id = SCOPE_IDENTITY()";

                                // Barcodes are left-padded with zeros to 14 characters, so
                                // "7891000" is stored as "00000007891000", and strings already 14
                                // or longer are unchanged. LocalizarRegistro matches codigo_barra
                                // exactly, so lookups must pass the padded form.
                                cmdCondicoesArtigo.Parameters.Add("@codigo_barra", System.Data.SqlDbType.NVarChar).Value = Artigo.codigoBarras.PadLeft(14, '0');
                                cmdCondicoesArtigo.Parameters.Add("@descricao", System.Data.SqlDbType.NVarChar).Value = Artigo.nombre;

                                cmdCondicoesArtigo.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                                if (Tran != null)
                                {
                                    cmdCondicoesArtigo.Transaction = Tran;
                                }
                                cmdCondicoesArtigo.ExecuteNonQuery();

                            }

                        }
                    }


                }

                // Benefits follow the same two-pass order as conditions. All benefit quantities
                // are inserted first, then their articles, using the id recorded for each benefit row.
                if (model.detalles.beneficios != null)
                {
                    List<int> idsBeneficios = new List<int>();
                    foreach (ScanTechProdutoPromocaoDetalheCondicoesItens Item in model.detalles.beneficios.items)
                    {

                        using (var cmdBeneficios = _connection.CreateCommand())
                        {
                            cmdBeneficios.CommandType = System.Data.CommandType.Text;
                            cmdBeneficios.CommandText = "INSERT INTO scantech_promocao_detalhe_beneficios ( scantech_promocao_detalhe_id , cantidad) "
                             + " VALUES(@scantech_promocao_detalhe_id , @cantidad) SET @id = SCOPE_IDENTITY()";

                            // Benefit rows hang off the same detail id as the conditions, so both
                            // sets belong to the one detail row inserted above.
                            cmdBeneficios.Parameters.Add("@scantech_promocao_detalhe_id", System.Data.SqlDbType.Int).Value = model.detalles.DetalheId;
                            decimal novaCantidade = 0;
                            if (Item.cantidad != null)
                            {
                                // A null benefit quantity stores 0, the same as for conditions.
                                novaCantidade = Convert.ToDecimal(Item.cantidad);
                            }
                            cmdBeneficios.Parameters.Add("@cantidad", System.Data.SqlDbType.Decimal).Value = novaCantidade;

                            cmdBeneficios.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                            if (Tran != null)
                            {
                                cmdBeneficios.Transaction = Tran;
                            }
                            cmdBeneficios.ExecuteNonQuery();
                            // beneficios.Id ends up holding only the last benefit id. The per-item
                            // values are kept in idsBeneficios.
                            model.detalles.beneficios.Id = Convert.ToInt32(cmdBeneficios.Parameters["@id"].Value);
                            idsBeneficios.Add(model.detalles.beneficios.Id);
                        }

                    }

                    // Walks the items again in the same order, so the index lines up with
                    // idsBeneficios.
                    int indiceBeneficio = 0;
                    foreach (ScanTechProdutoPromocaoDetalheCondicoesItens Item in model.detalles.beneficios.items)
                    {
                        // For example, with benefit ids [57, 58], every article of the first item
                        // goes under 57 and every article of the second under 58.
                        int idBeneficio = idsBeneficios[indiceBeneficio++];
                        foreach (ScanTechProdutoPromocaoDetalheCondicoesItensArtigos Artigo in Item.articulos)
                        {

                            using (var cmdBeneficiosArtigo = _connection.CreateCommand())
                            {
                                cmdBeneficiosArtigo.Parameters.Add("@scantech_promocao_detalhe_beneficios_id", System.Data.SqlDbType.Int).Value = idBeneficio;
                                cmdBeneficiosArtigo.CommandType = System.Data.CommandType.Text;
                                cmdBeneficiosArtigo.CommandText = "INSERT INTO scantech_promocao_detalhe_beneficios_itens ( scantech_promocao_detalhe_beneficios_id , codigo_barra, descricao) "
                                 + " VALUES(@scantech_promocao_detalhe_beneficios_id , @codigo_barra, @descricao) SET @id = SCOPE_IDENTITY()";

                                // Benefit article barcodes get the same 14-character zero padding
                                // as condition articles.
                                cmdBeneficiosArtigo.Parameters.Add("@codigo_barra", System.Data.SqlDbType.NVarChar).Value = Artigo.codigoBarras.PadLeft(14, '0');
                                cmdBeneficiosArtigo.Parameters.Add("@descricao", System.Data.SqlDbType.NVarChar).Value = Artigo.nombre;

                                cmdBeneficiosArtigo.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                                if (Tran != null)
                                {
                                    cmdBeneficiosArtigo.Transaction = Tran;
                                }
                                cmdBeneficiosArtigo.ExecuteNonQuery();

                            }

                        }
                    }


                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Returns the caller's own model instance, which now carries DetalheId and the last
            // condition and benefit ids.
            return model;
        }
        /// <summary>
        /// Soft-deletes a promotion by setting ativo to 'N'. LocalizarRegistro only matches ativo =
        /// 'S', so the promotion stops being found there, while ListaProdutosCondicoesPorPromocao,
        /// which has no ativo filter, still returns its rows. The update is not enlisted in any
        /// transaction.
        /// </summary>
        public bool DesativarPromocao(int idPromocao)
        {
            bool Retorno = false;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = " UPDATE scantech_promocao SET ativo = 'N'   WHERE scantech_promocao_id=@Id";

                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = idPromocao;

                    // ExecuteNonQuery returns the affected row count, so an unknown id gives false
                    // rather than an exception.
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        Retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Retorno;
        }

        public void AtualizarRegistro(Pessoa model, SqlTransaction Tran)
        {
          
        }

        /// <summary>
        /// Deletes the scantech_promocao row with the given id, and the statement names only that
        /// header table. Returns true when a row was removed and false when no row had that id.
        /// </summary>
        public bool ExcluirRegistro(int idPromocao)
        {
            bool Retorno = false;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "DELETE FROM scantech_promocao" +
                        "" +
                        "" +
                        "" +
                        "  WHERE scantech_promocao_id=@Id";

                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = idPromocao;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        Retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Retorno;
        }

        /// <summary>
        /// Removes every header row. It returns false when the table was already empty, which is
        /// not treated as an error.
        /// </summary>
        public bool ExcluirTudo()
        {
            bool Retorno = false;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "DELETE FROM scantech_promocao";

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        Retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Retorno;
        }

        /// <summary>
        /// Assigns a seller to the pessoa_venda rows whose pessoa_id is in a comma-separated list.
        /// A null list is treated as empty. Returns true when at least one row was updated.
        /// </summary>
        public bool AtualizaVendedor(int idVendedor, string listaPessoas)
        {
            bool Retorno = false;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    // Each id becomes its own named parameter. For "12, 15,,20" the split drops
                    // the empty entry and the trims give 12, 15 and 20, so the clause reads in
                    // (@pessoa_id0, @pessoa_id1, @pessoa_id2).
                    string[] idsPessoas = (listaPessoas ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    List<string> parametrosPessoas = new List<string>();
                    for (int i = 0; i < idsPessoas.Length; i++)
                    {
                        string nomeParametro = "@pessoa_id" + i;
                        parametrosPessoas.Add(nomeParametro);
                        cmd.Parameters.AddWithValue(nomeParametro, idsPessoas[i].Trim());
                    }

                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "UPDATE pessoa_venda " +
                    " SET vendedor_id = @vendedor_id " +
                    "WHERE pessoa_id  in (" + string.Join(", ", parametrosPessoas) + ")";

                    cmd.Parameters.Add("@vendedor_id", System.Data.SqlDbType.Int).Value = idVendedor;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        Retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Retorno;
        }

        /// <summary>
        /// Finds an active promotion valid today for the barcode in Keys[0], so Keys must hold at
        /// least one element. Returns the first joined row, or null when nothing matches. Because
        /// the vigencia dates are cast to date, both ends of the window are inclusive: a promotion
        /// whose vigencia_hasta falls today still matches at any time of day.
        /// </summary>
        public ScanTechProdutoPromocaoPesquisa LocalizarRegistro(params object[] Keys)
        {
            // Today's date is taken once, so both ends of the window compare against the same day.
            DateTime Data = DateTime.Today;
            ScanTechProdutoPromocaoPesquisa retorno = null;
            try
            {
                string strDtTime = "";
                // The date goes into the SQL text as a literal whose format depends on
                // ConexaoSql.SetarConexao. With "2" it is yyyy/MM/dd; otherwise
                // DateTime.ToString() uses the current culture and includes a midnight time. The
                // comparison only works when the server can read the chosen format.
                if (ConexaoSql.SetarConexao == "2")
                {
                    strDtTime = string.Format("{0:yyyy/MM/dd}", Data);
                }
                else
                {
                    strDtTime = Data.Date.ToString();
                }

                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = SqlPadrao + " WHERE d.ativo = 'S' AND '" + strDtTime + "' >=  cast(d.vigencia_desde as date)  and " +
                         "'" + strDtTime + "' <= cast(d.vigencia_hasta as date)  and A.codigo_barra=@Id";

                    // Keys[0] is sent as nvarchar and compared exactly with codigo_barra, which
                    // InserirRegistro stores left-padded to 14 characters.
                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.NVarChar).Value = Keys[0];

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new ScanTechProdutoPromocaoPesquisa();
                            // Only the first row is read, even when several rows match the
                            // barcode. With no ORDER BY in the query, which row comes first is up
                            // to the server.
                            reader.Read();
                            retorno.codigoBarras = (!reader.IsDBNull(0) ? reader.GetString(0) : "");
                            retorno.nombre = (!reader.IsDBNull(1) ? reader.GetString(1) : "");
                            // The ordinals follow the column order of SqlPadrao. A NULL string
                            // becomes empty, a NULL number becomes 0 and a NULL date becomes null.
                            retorno.cantidad = (!reader.IsDBNull(2) ? reader.GetInt32(2) : 0);
                            retorno.descuento = (!reader.IsDBNull(3) ? reader.GetDecimal(3) : 0);
                            retorno.precio = (!reader.IsDBNull(4) ? reader.GetDecimal(4) : 0);
                            retorno.paga = (!reader.IsDBNull(5) ? reader.GetInt32(5) : 0);
                            retorno.id = (!reader.IsDBNull(6) ? reader.GetInt32(6) : 0);
                            retorno.titulo = (!reader.IsDBNull(7) ? reader.GetString(7) : "");
                            retorno.descripcion = (!reader.IsDBNull(8) ? reader.GetString(8) : "");
                            retorno.tipo = (!reader.IsDBNull(9) ? reader.GetString(9) : "");
                            retorno.autor = (!reader.IsDBNull(10) ? reader.GetString(10) : "");
                            retorno.LimitePromocionesPorTicket = (!reader.IsDBNull(11) ? reader.GetInt32(11) : 0);
                            retorno.vigenciaDesde = (!reader.IsDBNull(12) ? reader.GetDateTime(12) : (DateTime?)null);
                            retorno.vigenciaHasta = (!reader.IsDBNull(13) ? reader.GetDateTime(13) : (DateTime?)null);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }


        /// <summary>
        /// Checks whether a promotion header with the id in Keys[0] exists. It returns a model with
        /// only id set, or null when there is no such header.
        /// </summary>
        public ScanTechProdutoPromocao LocalizarRegistroPromocao(params object[] Keys)
        {
            ScanTechProdutoPromocao retorno = null;
            String str = "SELECT scantech_promocao_id from  scantech_promocao (nolock) ";
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = str + " WHERE scantech_promocao_id=@Id";

                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new ScanTechProdutoPromocao();
                            reader.Read();
                            // The model keeps the id as text, so 17 becomes "17".
                            retorno.id = (!reader.IsDBNull(0) ? reader.GetInt32(0).ToString() : "0");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Records a send status on one nf_saida row and reports whether a row with that id was
        /// found. A non-null Tran enlists the update, so it commits or rolls back with the caller's
        /// other work.
        /// </summary>
        public bool AtualizarEnvioScanTech(int idNota, string StatusEnvio, SqlTransaction Tran)
        {
            bool Retorno = false;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "UPDATE nf_saida " +
                    " SET status_envio_scantech = @StatusEnvio " +
                    "WHERE nf_saida_id = @Id";

                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = idNota;
                    cmd.Parameters.Add("@StatusEnvio", System.Data.SqlDbType.NVarChar).Value = StatusEnvio;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        Retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Retorno;
        }

        /// <summary>
        /// Same pattern as AtualizarEnvioScanTech, but it writes the cancellation status column, so
        /// the two statuses of a sale are tracked separately.
        /// </summary>
        public bool AtualizarEnvioCancScanTech(int idNota, string StatusEnvio, SqlTransaction Tran)
        {
            bool Retorno = false;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "UPDATE nf_saida " +
                    " SET status_envio_canc_scantech = @StatusEnvio " +
                    "WHERE nf_saida_id = @Id";

                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = idNota;
                    cmd.Parameters.Add("@StatusEnvio", System.Data.SqlDbType.NVarChar).Value = StatusEnvio;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        Retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Retorno;
        }

        /// <summary>
        /// Same update pattern, applied to the caixa_turnos row identified by idTurno.
        /// </summary>
        public bool AtualizarEnvioFechamentoScanTech(int idTurno, string StatusEnvio, SqlTransaction Tran)
        {
            bool Retorno = false;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "UPDATE caixa_turnos " +
                    " SET status_envio_scantech = @StatusEnvio " +
                    "WHERE caixa_turnos_id = @Id";

                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = idTurno;
                    cmd.Parameters.Add("@StatusEnvio", System.Data.SqlDbType.NVarChar).Value = StatusEnvio;

                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        Retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Retorno;
        }

        /// <summary>
        /// Streams rows from caller-supplied SQL, which must return a date, a terminal id and a
        /// caixa id in columns 0 to 2. As an iterator, nothing runs until the first MoveNext. The
        /// open reader then holds the shared connection until enumeration finishes or the
        /// enumerator is disposed, so another command on this connection fails in the meantime
        /// unless multiple active result sets are enabled.
        /// </summary>
        public IEnumerable<CaixaAberturaFechamento> ListaDeTurnosPendentesEnvioMesAtual(String _sql)
        {

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = _sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A NULL integer becomes 0 and a NULL date stays null.
                        yield return new CaixaAberturaFechamento
                        {
                            DataMovimento = !reader.IsDBNull(0) ? reader.GetDateTime(0) : (DateTime?)null,
                            IdTerminal = (!reader.IsDBNull(1) ? reader.GetInt32(1) : 0),
                            IdCaixaAberturaFechamento = (!reader.IsDBNull(2) ? reader.GetInt32(2) : 0),
                        };
                    }
                }
            }

        }

        /// <summary>
        /// Streams sales report rows from caller-built SQL, with deferred execution like the method
        /// above. The query must return the ten columns in the order read below. numero_nota is
        /// read as an int and handed back as text, so 1532 becomes "1532" and NULL becomes an empty
        /// string.
        /// </summary>
        public IEnumerable<ScanTechProdutoPromocaoRelatorio> RelatorioVendas(String Sql)
        {

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new ScanTechProdutoPromocaoRelatorio
                        {
                            data_saida = !reader.IsDBNull(0) ? reader.GetDateTime(0) : (DateTime?)null,
                            numero_nota = (!reader.IsDBNull(1) ? reader.GetInt32(1).ToString() : ""),
                            serie = (!reader.IsDBNull(2) ? reader.GetString(2) : ""),
                            produto_id = (!reader.IsDBNull(3) ? reader.GetInt32(3) : 0),
                            ean = (!reader.IsDBNull(4) ? reader.GetString(4) : ""),
                            nome_produto = (!reader.IsDBNull(5) ? reader.GetString(5) : ""),
                            quantidade = (!reader.IsDBNull(6) ? reader.GetDecimal(6) : 0),
                            preco_venda = (!reader.IsDBNull(7) ? reader.GetDecimal(7) : 0),
                            valor_desconto = (!reader.IsDBNull(8) ? reader.GetDecimal(8) : 0),
                            preco_venda_padrao = (!reader.IsDBNull(9) ? reader.GetDecimal(9) : 0),
                        };
                    }
                }
            }

        }

        /// <summary>
        /// Builds promotion product report rows from caller SQL, reading nine columns by ordinal.
        /// Fields not read here, such as data_saida, keep their default values in each returned
        /// object.
        /// </summary>
        public IEnumerable<ScanTechProdutoPromocaoRelatorio> RelatorioProdutosAtivos(String Sql)
        {

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = Sql;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new ScanTechProdutoPromocaoRelatorio
                        {
                            tipo_promocao = (!reader.IsDBNull(0) ? reader.GetString(0) : ""),
                            produto_id = (!reader.IsDBNull(1) ? reader.GetInt32(1) : 0),
                            ean = (!reader.IsDBNull(2) ? reader.GetString(2) : ""),
                            nome_produto = (!reader.IsDBNull(3) ? reader.GetString(3) : ""),
                            ativo = (!reader.IsDBNull(4) ? reader.GetString(4) : ""),
                            vigencia_inicial = !reader.IsDBNull(5) ? reader.GetDateTime(5) : (DateTime?)null,
                            vigencia_final = !reader.IsDBNull(6) ? reader.GetDateTime(6) : (DateTime?)null,
                            preco_venda = (!reader.IsDBNull(7) ? reader.GetDecimal(7) : 0),
                            valor_desconto = (!reader.IsDBNull(8) ? reader.GetDecimal(8) : 0),
                        };
                    }
                }
            }

        }

        /// <summary>
        /// Lists every condition article of one promotion through SqlPadrao, one row per article.
        /// It skips the ativo and date filters that LocalizarRegistro applies, so inactive or
        /// expired promotions still return rows. Execution is deferred until enumeration, like the
        /// report methods.
        /// </summary>
        public IEnumerable<ScanTechProdutoPromocaoPesquisa> ListaProdutosCondicoesPorPromocao(int PromocaoId)
        {
            string sqlPromocao = SqlPadrao + " WHERE d.scantech_promocao_id = @Id";

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // The parameter can be added before CommandText is set because parameters are
                // bound by name only when the command runs.
                command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = PromocaoId;
                command.CommandText = sqlPromocao;


                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new ScanTechProdutoPromocaoPesquisa
                        {
                            codigoBarras = (!reader.IsDBNull(0) ? reader.GetString(0) : ""),
                            nombre = (!reader.IsDBNull(1) ? reader.GetString(1) : ""),
                            cantidad = (!reader.IsDBNull(2) ? reader.GetInt32(2) : 0),
                            descuento = (!reader.IsDBNull(3) ? reader.GetDecimal(3) : 0),
                            precio = (!reader.IsDBNull(4) ? reader.GetDecimal(4) : 0),
                            paga = (!reader.IsDBNull(5) ? reader.GetInt32(5) : 0),
                            id = (!reader.IsDBNull(6) ? reader.GetInt32(6) : 0),
                            titulo = (!reader.IsDBNull(7) ? reader.GetString(7) : ""),
                            descripcion = (!reader.IsDBNull(8) ? reader.GetString(8) : ""),
                            tipo = (!reader.IsDBNull(9) ? reader.GetString(9) : ""),
                            autor = (!reader.IsDBNull(10) ? reader.GetString(10) : ""),
                            LimitePromocionesPorTicket = (!reader.IsDBNull(11) ? reader.GetInt32(11) : 0),
                            vigenciaDesde = (!reader.IsDBNull(12) ? reader.GetDateTime(12) : (DateTime?)null),
                            vigenciaHasta = (!reader.IsDBNull(13) ? reader.GetDateTime(13) : (DateTime?)null),
                        };
                    }
                }
            }
        }
    }
}
