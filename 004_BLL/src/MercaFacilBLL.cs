/*
 * Reads company, configuration, product, operator and sale data from SQL Server and maps it into
 * the two MercaFacil model namespaces: MERCAFACIL for the catalogue load and MercaFacilv22 for the
 * PDV and discount-club data. Each public method opens its own connection with ConexaoSql().Open()
 * inside a using block, so calls share no connection or transaction and can run in any order.
 * ListaVendasPDV builds one receipt object per sale and, for each one, calls ListaVendasItensPDV
 * and ListaVendasPagamentosPDV. Those nested calls open further connections while the outer reader
 * is still open. AtualizarSincronizacaoClubeDesconto and AtualizaEnvioMercaFacil write the sent
 * flags back. Shared state is limited to the log path field and the static values read from
 * ConfiguracaoSistema and UteisEmpresa.
 */
using DAO;
using DB;
using MercaFacilv22;
using POJOS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using UTEIS;
using System.Windows.Forms;
using MERCAFACIL;

namespace BLL
{
    public class MercaFacilBLL
    {
        /// <summary>
        /// The log path is built once, when the instance is created, from the startup folder, the
        /// log_dia subfolder and the first ten characters of the server date string with slashes
        /// removed. The file name therefore follows the current culture's date format. An instance
        /// that lives past midnight keeps writing to the earlier day's file.
        /// </summary>
        string ArquivoLogCargaMercaFacil = Application.StartupPath + @"\log_dia\LogCargaMercaFacil-" + UteisForms.DataServidor().ToString().Substring(0, 10).Replace("/", "") + ".txt";
        /// <summary>
        /// Opens a connection only for the lookup and delegates to UteisEmpresa.LocalizarDados. The
        /// connection is disposed before the caller uses the returned object.
        /// </summary>
        public EmpresaDados CarregaDadosEmpresa(int IdEmpresa)
        {
            try
            {
                using (SqlConnection conexao = new ConexaoSql().Open())
                {
                    UteisEmpresa uteisempresa = new UteisEmpresa(conexao);
                    return uteisempresa.LocalizarDados(IdEmpresa);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reports success only from the DAO's return value: any non-null result from
        /// InserirRegistro gives true, and null gives false. Database errors propagate to the
        /// caller rather than becoming false.
        /// </summary>
        public bool SalvarPedido(MercaFacilPedido model)
        {
            try
            {
                using (SqlConnection conexao = new ConexaoSql().Open())
                {
                    if (new MercaFacilPedidoDAO(conexao).InserirRegistro(model) != null)
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Whatever LocalizarRegistro returns for an unknown id is passed through unchanged.
        /// </summary>
        public MercaFacilPedido LocalizarPedidoDB(int IdPedido)
        {
            try
            {
                using (SqlConnection conexao = new ConexaoSql().Open())
                {
                    return new MercaFacilPedidoDAO(conexao).LocalizarRegistro(IdPedido);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Upserts one configuration row for one company. The IF EXISTS branch updates the row
        /// matching both the parameter name and the company, and the ELSE branch inserts it. A key
        /// can therefore exist once per company.
        /// </summary>
        public void SalvarConfig(string key, string value, int IdEmpresa)
        {
            string cmdText = "IF EXISTS (SELECT * FROM config (nolock) WHERE parametro = @key AND Empresa_id = @empresa) " +
                            "UPDATE config SET parametro = @key, valorparametro = @value WHERE parametro = @key AND Empresa_id = @empresa " +
                            "ELSE INSERT INTO config (parametro, valorparametro, Empresa_id) VALUES (@key, @value, @empresa);";

            using (SqlConnection conexao = new ConexaoSql().Open())
            {
                SqlCommand com = conexao.CreateCommand();
                com.CommandType = System.Data.CommandType.Text;
                com.CommandText = cmdText;
                // A null key or value is stored as an empty string, so the parameters are never
                // DBNull and the INSERT always gets a value.
                com.Parameters.AddWithValue("@key", key ?? "");
                com.Parameters.AddWithValue("@value", value ?? "");
                com.Parameters.AddWithValue("@empresa", IdEmpresa);
                // The statement is run through ExecuteReader. No rows are read, and the reader is
                // closed when the connection is disposed.
                com.ExecuteReader();
            }
        }
        /// <summary>
        /// Loads every config row of the company into a dictionary keyed on the first column, with
        /// the second column as value. With SELECT *, this depends on the table's column order:
        /// parameter first, value second, both non-null strings, otherwise GetString throws.
        /// </summary>
        public Dictionary<string, object> CarregarConfig(int IdEmpresa)
        {
            // The company id is an int, so the concatenated filter can only contain digits and a
            // sign.
            string cmdText = "SELECT * FROM config (nolock) WHERE Empresa_id = " + IdEmpresa;
            Dictionary<string, object> configs = new Dictionary<string, object>();

            using (SqlConnection conexao = new ConexaoSql().Open())
            {
                SqlCommand com = conexao.CreateCommand();
                com.CommandType = System.Data.CommandType.Text;
                com.CommandText = cmdText;
                SqlDataReader rdr = com.ExecuteReader();

                while (rdr.Read())
                {
                    // The indexer assignment means a repeated parameter name does not throw; the
                    // row read last wins.
                    configs[rdr.GetString(0)] = rdr.GetString(1);
                }
            }

            return configs;
        }

        /// <summary>
        /// Scans the company's system configuration in the order the DAO returns it and collects
        /// new ConfiguracaoSistema copies of the MercaFacil secret key and token entries. The list
        /// is empty when neither is found. Callers must find entries by Parametro, not by position.
        /// </summary>
        public ArrayList CarregaLogin(int IdEmpresa)
        {
            ArrayList ListaTokens = new ArrayList();
            try
            {
                using (SqlConnection conexao = new ConexaoSql().Open())
                {
                    ConfiguracaoSistemaDAO daoConSistema = new ConfiguracaoSistemaDAO(conexao);
                    ConfiguracaoSistema C = null;

                    foreach (ConfiguracaoSistema Con in daoConSistema.TodosRegistros(IdEmpresa))
                    {
                        // Names are trimmed but compared case-sensitively, so a parameter stored
                        // in different case is not picked up.
                        if (Con.Parametro.Trim() == "secret_key_mercafacil")
                        {
                            C = new ConfiguracaoSistema();

                            String ChaveLicenca = Con.ValorParametro;
                            C.Parametro = Con.Parametro;
                            C.ValorParametro = ChaveLicenca;
                            ListaTokens.Add(C);
                        }

                        if (Con.Parametro.Trim() == "token_mercafacil")
                        {
                            C = new ConfiguracaoSistema();

                            String TknLicenca = Con.ValorParametro;
                            C.Parametro = Con.Parametro;
                            C.ValorParametro = TknLicenca;
                            ListaTokens.Add(C);

                            // The scan stops at the first token row. A secret key row that comes
                            // after it is never collected, and neither is a second token.
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ListaTokens;
        }
        /// <summary>
        /// Builds one product query for the MercaFacil catalogue, runs it through ProdutoDAO and
        /// maps each row into MERCAFACIL.Produto. Department mapping, minimum stock, promotion
        /// price and wholesale price depend on ConfiguracaoSistema flags.
        /// </summary>
        public List<MERCAFACIL.Produto> ListaProdutos(int IdEmpresa, bool Parcial, string ListaProdutosVendidos)
        {
            string str_gtin = "";
            List<MERCAFACIL.Produto> Lista = null;
            string where = "";
            if (Parcial == true)
            {
                where = " AND p.envio_mercafacil = 'N' ";
            }

            // This assignment replaces the pending-only filter instead of adding to it. For
            // example, Parcial true with "10,20" yields only "AND p.produto_id IN(10,20)". The
            // list is inserted verbatim, so it must be a comma-separated list of numeric ids.
            if (ListaProdutosVendidos != "")
            {
                where = " AND p.produto_id IN(" + ListaProdutosVendidos + ") ";
            }

            // The kit filter is appended after the choice above, so it combines with either the
            // pending or the id-list filter.
            if (ConfiguracaoSistema.mercafacil_enviar_kit == "N")
            {
                //Utiliza esse parâmetro para o MercaFácil
                where += " AND p.produto_kit = 'N' ";
            }

            // Current stock is the sum of quantity minus reserved quantity over all stock
            // locations of the company held in UteisEmpresa.IdEmpresa. That company may differ
            // from the IdEmpresa parameter used for the price filter. SUM gives NULL for a product
            // with no stock rows.
            string estoque_atual = $@"(Select
                sum(E2.quantidade - E2.quantidade_reservada) 
                from produto_estoque E2 (NOLOCK) 
                INNER JOIN local_estoque L2(NOLOCK) ON(L2.local_estoque_id = E2.local_estoqueid) 
                where p.produto_id = E2.produto_id and L2.empresa_id = {UteisEmpresa.IdEmpresa})";

            // The inner joins drop products without a cost row for the company, a group or a
            // section; the subgroup is optional. The derived table joins a product's EANs with
            // ';', skipping those starting with '#', and STUFF removes the leading separator. For
            // example, EANs 111 and 222 give "111;222". ISNULL falls back to ean_principal when
            // that yields nothing.
            string consult_sql = $@"SELECT 
                                p.produto_id, 
                                -- Concatenando todos os EANs caso haja mais de um registro na tabela produto_ean
                                ISNULL(pe.ean_concatenado, p.ean_principal) AS ean_principal, 
                                p.nome_produto, 
                                {estoque_atual} as estoque,  
                                pc.preco_venda, 
                                p.grupo_id, 
                                g.nome_grupo, 
                                p.estoque_minimo, 
                                p.subgrupo_id, 
                                sg.nome_subgrupo, 
                                p.inativo,
	                            pc.preco_atacado, 
                                sc.nome_secao
                            FROM produto p (NOLOCK) 
                            INNER JOIN produto_custo pc (NOLOCK) ON (p.produto_id = pc.produto_id) 
                            INNER JOIN grupo g (NOLOCK) ON (p.grupo_id = g.grupo_id) 
                            INNER JOIN secao sc (NOLOCK) ON (p.secao_id = sc.secao_id) 
                            LEFT JOIN subgrupo sg (NOLOCK) ON (p.subgrupo_id = sg.subgrupo_id) 
                            LEFT JOIN (
                                SELECT 
                                   produto_id, 
                                   STUFF(
                                        (SELECT ';' + ean 
                                         FROM produto_ean pe2 
                                         WHERE pe2.produto_id = pe1.produto_id  and substring(pe2.ean,1,1) <> '#' 
                                         FOR XML PATH(''), TYPE).value('.', 'NVARCHAR(MAX)'), 
                                        1, 1, ''
                                    ) AS ean_concatenado
                                FROM produto_ean pe1 (NOLOCK)
                                GROUP BY produto_id
                            ) pe ON p.produto_id = pe.produto_id
                            where pc.empresa_id = {IdEmpresa} " + where;

            try
            {
                using (SqlConnection conexao = new ConexaoSql().Open())
                {
                    ProdutoDAO daoProduto = new ProdutoDAO(conexao);


                    Lista = new List<MERCAFACIL.Produto>();


                    foreach (POJOS.Produto Prod in daoProduto.ListaProdutosMercaFacil(consult_sql))
                    {
                        MERCAFACIL.Produto Prd = new MERCAFACIL.Produto();
                        Prd.Id = Prod.produto_id.ToString();

                        // Reset for every product so that the catch block logs the EAN of the row
                        // being processed, not a previous one.
                        str_gtin = "";
                        // A numeric code, after removing '#', goes through double and back to
                        // text, which drops leading zeros, so "0789" becomes "789". A concatenated
                        // value such as "111;222" is not numeric and takes the else branch.
                        if (UteisForms.IsNumeric(Prod.ean_principal.Replace("#", "")))
                        {
                            str_gtin = Convert.ToDouble(Prod.ean_principal.Replace("#", "")).ToString();
                        }

                        else
                        {
                            UteisForms.ArquivoLog(ArquivoLogCargaMercaFacil, "[FrmCargaMercaFacil] - ListaProdutos(): EAN INVALIDO <EAN>: " + str_gtin + "> ");
                            // The non-numeric text is still sent as the GTIN, with '#' removed and
                            // no conversion.
                            str_gtin = Prod.ean_principal.Replace("#", "");
                        }

                        Prd.Gtin = str_gtin;
                        Prd.Nome = Prod.nome_produto;

                        // With flag "0", the group is the parent and the subgroup is the
                        // department. A missing subgroup (id 0, null or empty name) puts the group
                        // in both fields. Any other flag value uses section as parent and group as
                        // department.
                        if (ConfiguracaoSistema.merca_facil_departamentos == "0")
                        {
                            //Essa informação vai para o campo Departamento no MercaFacil
                            if (Prod.subgrupo_id == 0 || Prod.nome_sub_grupo == null || Prod.nome_sub_grupo == "")
                            {
                                Prd.DepartamentoPai = Prod.nome_grupo;
                                Prd.Departamento = Prod.nome_grupo;
                            }
                            else
                            {
                                Prd.DepartamentoPai = Prod.nome_grupo;
                                Prd.Departamento = Prod.nome_sub_grupo;
                            }
                        }
                        else
                        {
                            //Essa informação vai para o campo Departamento no MercaFacil
                            Prd.DepartamentoPai = Prod.nome_secao;
                            Prd.Departamento = Prod.nome_grupo;
                        }

                        if (ConfiguracaoSistema.merca_facil_estoque_minimo == "N")
                        {
                            // This changes only the in-memory row, so the catalogue receives a
                            // minimum stock of 0 when the flag is "N".
                            Prod.estoque_minimo = 0;
                        }

                        decimal precoPromocao = 0;
                        // One promotion lookup per product, with 0 as the second argument. With no
                        // promotion, the discounted price is sent as 0.
                        Promocao promocao = UteisNFCe.produtoPromocao(Prod.produto_id, 0);

                        if (promocao != null) precoPromocao = promocao.Preco;

                        Prd.EstoqueMinimo = Prod.estoque_minimo;

                        Prd.PrecoComDesconto = precoPromocao;

                        Prd.Preco = Prod.preco_venda2;
                        // Each product starts active with an empty brand, no cart limit and no age
                        // restriction. Only inativo equal to "S" switches Ativo to 0.
                        Prd.Ativo = 1;
                        Prd.Marca = "";
                        Prd.LimiteItemCarrinho = 0;
                        Prd.ProdutoMaiorDeIdade = 0;

                        if (Prod.inativo == "S")
                        {
                            Prd.Ativo = 0;
                        }

                        Prd.Estoque = Prod.estoque_atual;

                        // The wholesale price is sent only when the flag is "S"; any other value
                        // sends 0.
                        if (ConfiguracaoSistema.merca_facil_preco_atacado == "S")
                        {
                            Prd.PrecoAtacado = Prod.preco_venda3;
                        }
                        else
                        {
                            Prd.PrecoAtacado = 0;
                        }
                        Lista.Add(Prd);
                    }
                }
            }
            catch (Exception exc)
            {
                // The log line includes the full SQL text and the last EAN handled before the
                // exception is rethrown, so a failure returns no partial list.
                UteisForms.ArquivoLog(ArquivoLogCargaMercaFacil, "[FrmCargaMercaFacil] - ListaProdutos(): <EAN>: " + str_gtin + "> consult_sql" + consult_sql + " - ERRO = " + exc.Message);

                throw exc;
            }

            return Lista;
        }
        /// <summary>
        /// Lists only active products of the company's cost table for the PDV/discount club.
        /// SomentePendentes restricts the list to products whose club sync flag is still 'N';
        /// AtualizarSincronizacaoClubeDesconto with tipo 3 sets that flag later.
        /// </summary>
        public List<MercaFacilv22.Produto> ListaProdutosPDV(int IdEmpresa, bool SomentePendentes)
        {
            List<MercaFacilv22.Produto> Lista = null;

            string consult_sql = @"select p.produto_id , p.ean_principal , p.nome_produto, pc.preco_venda,  pc.custo_fornecedor2, s.nome_secao,   g.nome_grupo, u.sigla_saida from produto p (nolock)
  inner join produto_custo pc (nolock) on (p.produto_id = pc.produto_id) 
  inner join grupo g (nolock) on (p.grupo_id = g.grupo_id) 
  inner join secao s (nolock) on (p.secao_id = s.secao_id) 
  inner join unidade_medida u (nolock) on (p.unidade_medida_id = u.unidade_medida_id) 
  where p.inativo = 'N' AND pc.empresa_id = " + IdEmpresa;

            if (SomentePendentes)
            {
                // The leading space keeps the appended condition separate from the company id that
                // ends the base query.
                consult_sql += " and p.clube_desconto_sincronizado = 'N'  ";
            }

            try
            {
                using (SqlConnection conexao = new ConexaoSql().Open())
                {
                    ProdutoDAO daoProduto = new ProdutoDAO(conexao);


                    Lista = new List<MercaFacilv22.Produto>();

                    foreach (POJOS.Produto Prod in daoProduto.ListaProdutosMercaFacilPDV(consult_sql))
                    {
                        MercaFacilv22.Produto Prd = new MercaFacilv22.Produto();

                        Prd.Sku = Prod.produto_id.ToString();


                        Prd.Ean = Prod.ean_principal;
                        Prd.ProductName = Prod.nome_produto;
                        Prd.Department = Prod.nome_secao;
                        Prd.Group = Prod.nome_grupo;
                        Prd.Price = Prod.preco_venda2;
                        // Active starts as true and becomes false only for inactive rows. The
                        // field values are passed to the platform unchanged.
                        Prd.Active = true;
                        Prd.Cost = Prod.preco_venda3;
                        Prd.Family = "";

                        // A unit that fails the list check is sent as "UN"; an accepted one is
                        // sent upper-cased, so "kg" is sent as "KG".
                        if (ValidaSigaUnidade(Prod.SiglaSaida))
                            Prd.UnitType = Prod.SiglaSaida.ToUpper();
                        else
                            Prd.UnitType = "UN";


                        if (Prod.inativo == "S")
                        {
                            Prd.Active = false;
                        }

                        Lista.Add(Prd);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Lista;
        }

        /// <summary>
        /// Marks one record as synchronised with the discount club: tipo 1 is a sale receipt, 2 an
        /// operator login and 3 a product. Any other value opens and closes a connection and
        /// changes nothing.
        /// </summary>
        public void AtualizarSincronizacaoClubeDesconto(int id, int tipo)
        {
            try
            {
                using (SqlConnection conexao = new ConexaoSql().Open())
                {
                    if (tipo == 1)
                        new NfSaidaDAO(conexao).AtualizaSincronizacaoClubeDescontos(id, null);
                    if (tipo == 2)
                        new LoginDAO(conexao).AtualizaClubeDescontoStatusSincronizacao(id);
                    if (tipo == 3)
                        new ProdutoDAO(conexao).AtualizaClubeDescontoStatusSincronizacao(id);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Active logins are joined to their document and personal-information rows, so a login
        /// missing either row is not listed. SomentePendentes keeps only logins not yet synced.
        /// </summary>
        public List<Operador> ListaOperadoresPDV(int IdEmpresa, bool SomentePendentes)
        {
            List<Operador> Lista = null;
            string consult_sql = @" select a.pessoa_id, a.nome_login, pd.cpfcnpj , pin.data_nascimento from login(nolock) a 
 inner join pessoa_documento pd(nolock) on(a.pessoa_id = pd.pessoa_id) 
 inner join pessoa_informacao pin(nolock) on(a.pessoa_id = pin.pessoa_id) where a.inativo = 'N' ";

            if (SomentePendentes)
            {
                consult_sql += " and a.clube_desconto_sincronizado = 'N'";
            }

            try
            {
                using (SqlConnection conexao = new ConexaoSql().Open())
                {
                    LoginDAO daoLogin = new LoginDAO(conexao);


                    Lista = new List<Operador>();

                    foreach (POJOS.Login Log in daoLogin.ListaUsuariosMercaFacil(consult_sql))
                    {
                        Operador Ope = new Operador();

                        Ope.Id = Log.login_id.ToString();
                        Ope.DocumentNo = Log.cpf;
                        // Birth date is always sent empty and gender always "M", regardless of the
                        // selected columns.
                        Ope.BirthDate = "";
                        Ope.Gender = "M";
                        Ope.Name = Log.nome_login;

                        Lista.Add(Ope);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Lista;
        }
        /// <summary>
        /// Selects the company's sale receipts, excluding model 55 and SEFAZ statuses 3 and 101,
        /// and turns each into a CupomForm with its items and payments. The company comes from
        /// UteisEmpresa.IdEmpresa; the IdEmpresa parameter is not used in the query.
        /// </summary>
        public List<CupomForm> ListaVendasPDV(int IdEmpresa, string data_inicial, string data_final, bool SomentePendentes, int idNota)
        {
            List<CupomForm> Lista = null;
            string consult_sql = @" select NS.cpfcnpj, NS.data_saida, NS.nf_saida_id, NS.numero_nota, NS.serie, NS.modelo, NS.usuario_cadastro_id, NS.terminal_id, NS.data_cadastro, 
 (NS.valor_nf + NS.valor_desconto) as subtotal, 
 NS.valor_nf, NS.clube_desconto_transacao_id, NS.clube_desconto_client_id, 
 NS.status_sefaz from nf_saida NS(NOLOCK) WHERE NS.empresa_id = " + UteisEmpresa.IdEmpresa +
                                @" and NS.modelo not in (55) and NS.status_sefaz not in (3,101) ";




            // A non-zero idNota selects that single receipt and ignores the date range. With 0,
            // data_inicial and data_final are compared inclusively as quoted strings, so they must
            // be in a format SQL Server can convert.
            if (idNota != 0)
            {
                consult_sql = consult_sql + " and NS.nf_saida_id = " + idNota;
            }
            else
            {
                consult_sql = consult_sql + " and NS.data_saida between '" + EscapaSql(data_inicial) + "' and '" + EscapaSql(data_final) + "'";
            }

            if (SomentePendentes)
            {
                consult_sql += " and NS.clube_desconto_sincronizado = 'N'";
            }

            try
            {
                using (SqlConnection conexao = new ConexaoSql().Open())
                {

                    NfSaidaDAO daoNotaSaida = new NfSaidaDAO(conexao);


                    Lista = new List<CupomForm>();

                    foreach (POJOS.NfSaida NS in daoNotaSaida.ListaVendaMercaFacilPDV(consult_sql))
                    {

                        CupomForm NovoCupom = new CupomForm();

                        // The customer document is sent only when the receipt's client flag is
                        // "S"; otherwise ClientId is empty.
                        if (NS.clube_desconto_client_id == "S")
                            NovoCupom.ClientId = NS.cpfcnpj;
                        else
                            NovoCupom.ClientId = "";

                        NovoCupom.status_sefaz = NS.status_sefaz;

                        // The coupon key is the formatted sale date followed by model, series and
                        // number concatenated with no separators. For example, model 65, series 1
                        // and number 123 append "651123" to the date text.
                        NovoCupom.Coupon = UteisForms.formataDataAAAAMMDD(Convert.ToDateTime(NS.data_saida).ToShortDateString()) + NS.modelo + NS.serie + NS.numero_nota;
                        NovoCupom.Date = UteisForms.formataDataAAAAMMDD(Convert.ToDateTime(NS.data_saida).ToShortDateString());
                        NovoCupom.OperatorId = NS.usuario_cadastro_id.ToString();
                        NovoCupom.TotalValue = NS.valor_produtos;
                        NovoCupom.TotalValueWithDiscount = NS.valor_nf;
                        NovoCupom.Origin = "PDV";
                        NovoCupom.PdvCode = NS.terminal_id.ToString();
                        NovoCupom.TransactionId = NS.clube_desconto_transacao_id;
                        NovoCupom.Time = Convert.ToDateTime(NS.data_cadastro).ToLongTimeString();
                        // Each receipt triggers two more queries, each on its own connection
                        // opened while this reader's connection is still open, so a period with n
                        // receipts runs 2n extra queries.
                        NovoCupom.Items = ListaVendasItensPDV(NS.nf_saida_id);
                        NovoCupom.Payments = ListaVendasPagamentosPDV(NS.nf_saida_id);
                        NovoCupom.nf_saida_id = NS.nf_saida_id;
                        Lista.Add(NovoCupom);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Lista;
        }
        /// <summary>
        /// Lists the items of one receipt with section, group and output unit. The inner joins drop
        /// items whose product, unit, group or section row is missing.
        /// </summary>
        public List<ProdutoCupom> ListaVendasItensPDV(int IdNota)
        {
            List<ProdutoCupom> Lista = null;

            string consult_sql = @"select p.produto_id , p.ean_principal , p.nome_produto, ni.quantidade, ni.preco_venda, ni.valor_total, ni.valor_desconto, g.nome_grupo,   s.nome_secao, u.sigla_saida from nf_saida_itens ni (nolock)
  inner join produto p (nolock) on (ni.produto_id = p.produto_id) 
  inner join unidade_medida u (nolock) on (ni.unidademedida_id = u.unidade_medida_id) 
  inner join grupo g (nolock) on (p.grupo_id = g.grupo_id) 
  inner join secao s (nolock) on (p.secao_id = s.secao_id) 
  where ni.nf_saida_id = " + IdNota;
            try
            {
                using (SqlConnection conexao = new ConexaoSql().Open())
                {
                    NfSaidaItensDAO daoItens = new NfSaidaItensDAO(conexao);


                    Lista = new List<ProdutoCupom>();

                    foreach (POJOS.NfSaidaItens itens in daoItens.ListaItensMercaFacilPDV(consult_sql))
                    {
                        ProdutoCupom Prd = new ProdutoCupom();

                        // Any unit whose code contains "KG", in any case, has its quantity rounded
                        // to three decimals; other units keep the stored quantity.
                        if (itens.sigla.ToUpper().Contains("KG"))
                        {
                            Prd.Quantity = UteisForms.ArredonaDecimal(itens.quantidade, 3);
                        }
                        else
                        {
                            Prd.Quantity = itens.quantidade;
                        }

                        Prd.PackingQuantity = 1;
                        Prd.Department = itens.nome_secao;
                        Prd.Group = itens.nome_grupo;
                        Prd.Sku = itens.produto_id.ToString();
                        Prd.Ean = itens.EAN;
                        Prd.ProductName = itens.NomeProduto;
                        Prd.UnitValue = itens.preco_venda;
                        Prd.TotalValue = itens.valor_total;
                        // For example, a total of 10.00 with a discount of 1.50 gives 8.50 with
                        // discount.
                        Prd.TotalValueWithDiscount = itens.valor_total - itens.valor_desconto;
                        Prd.Family = "";

                        Lista.Add(Prd);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Lista;
        }
        /// <summary>
        /// Lists the payments of one receipt and classifies each as debit, credit, cashback or cash
        /// for the platform. Every payment is sent with one instalment.
        /// </summary>
        public List<Pagamento> ListaVendasPagamentosPDV(int IdNota)
        {
            List<Pagamento> Lista = null;
            // The amount is net of change. Card data is joined by receipt and payment method, one row
            // per card brand and NSU, so instalment rows do not repeat the payment.
            string consult_sql = @" select  np.forma_pagamento_id, fp.nome_forma_pagamento, (np.valor - np.troco) as valor , v.bandeira_cartao_id, b.nome_bandeira, v.nsu 
 from  nf_saida_pagamentos np(nolock) 
 inner join forma_pagamento fp(nolock) on(np.forma_pagamento_id = fp.forma_pagamento_id) 
 left join (select distinct nf_saida_id, forma_pagamento_id, bandeira_cartao_id, nsu from venda_cartao (nolock)) v on(np.nf_saida_id = v.nf_saida_id and np.forma_pagamento_id = v.forma_pagamento_id) 
 left join bandeira_cartao b(nolock) on(v.bandeira_cartao_id = b.bandeira_cartao_id) 
 where np.nf_saida_id = " + IdNota;

            try
            {
                using (SqlConnection conexao = new ConexaoSql().Open())
                {
                    NfSaidaPagamentoDAO daoPagamento = new NfSaidaPagamentoDAO(conexao);


                    Lista = new List<Pagamento>();

                    foreach (NfSaidaPagamento pagamento in daoPagamento.ListaPagamentosMercaFacilPDV(consult_sql))
                    {

                        Pagamento pgto = new Pagamento();

                        pgto.AcquirerId = "";
                        pgto.AcquirerName = "";
                        pgto.Amount = pagamento.valor;
                        pgto.AuthorizerId = pagamento.nsu;
                        pgto.AuthorizerName = pagamento.nome_bandeira;
                        pgto.Instalments = 1;

                        // A non-empty NSU marks a card payment. The card type is debit only when
                        // the payment method name contains "DEBITO" in upper case; everything else
                        // is credit. Only card payments get the method id and name as acquirer.
                        if (pagamento.nsu.Length > 0)
                        {
                            if (pagamento.FormaPagamento.Contains("DEBITO"))
                                pgto.PaymentForm = "debit";
                            else
                                pgto.PaymentForm = "credit";

                            pgto.AcquirerId = pagamento.forma_pagamento_id.ToString();
                            pgto.AcquirerName = pagamento.FormaPagamento;

                        }
                        else if (pagamento.FormaPagamento.ToUpper().Contains("CASHBACK"))
                        {
                            pgto.PaymentForm = "cashback";
                        }
                        else
                            pgto.PaymentForm = "cash";

                        // This overwrites the NSU assigned earlier with the card brand id. A brand
                        // id of 0, as for payments with no card row, gives an empty AuthorizerId.
                        if (pagamento.bandeira_id == 0)
                            pgto.AuthorizerId = "";
                        else
                            pgto.AuthorizerId = pagamento.bandeira_id.ToString();

                        Lista.Add(pgto);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Lista;
        }

        /// <summary>
        /// Sets the product's MercaFacil sent flag to "S" on a new connection, passing null as the
        /// DAO's transaction. The update therefore commits on its own.
        /// </summary>
        public void AtualizaEnvioMercaFacil(int IdProduto, SqlTransaction _Tran)
        {
            try
            {
                using (SqlConnection conexao = new ConexaoSql().Open())
                {
                    new ProdutoDAO(conexao).AtualizaEnvioMercaFacil(IdProduto, "S", null);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The check is a substring search in one text, so any fragment of the list passes. For
        /// example, "U" or "N," returns true, and an empty string is found as well. A null unit
        /// throws on ToUpper.
        /// </summary>
        private bool ValidaSigaUnidade(string unidade)
        {
            string unidades = "UN, PC, KG, CX, LT, BD, DP, DZ, FD, ML, SC";

            if (unidades.Contains(unidade.ToUpper()))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal; for example,
        /// "a'b" becomes "a''b". Null stays null.
        /// </summary>
        private static string EscapaSql(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }
    }
}
