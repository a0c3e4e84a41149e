/*
 * Integration tests drive the DAO classes against a live SQL Server database. Each test opens a
 * connection through Abrir and seeds the rows it needs with raw SQL through Id, Um, NovoProduto or
 * NovaPessoa. It then calls the DAOs directly or through Crud. Novo fills a model by reflection
 * through Preencher before the test's own lambda sets the fields it cares about. Crud reaches DAO
 * methods by name through Chamar, which picks an overload from the argument types and pads
 * trailing transaction parameters with null, so one flow serves DAOs whose signatures differ.
 * Abrir resets static ConexaoSql settings for every test because those statics are shared across
 * the process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using DAO;
using DB;
using POJOS;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>008_DAO groups against the SQL Server stand-in, database erp_dao; each test seeds its own rows.</summary>
    public class DaoTests
    {
        /// <summary>
        /// Opens the named database through TestDb.Abrir, erp_dao unless a test asks for another,
        /// then resets two static ConexaoSql settings. Because they are static, a value left by an
        /// earlier test would otherwise carry into this one.
        /// </summary>
        static SqlConnection Abrir(string banco = "erp_dao")
        {
            SqlConnection cn = TestDb.Abrir(banco);
            ConexaoSql.SetarConexao = "1";
            // Putting DesativarAutoIncrementoPM back to false means every test starts with
            // database-generated keys. A test that needs explicit keys switches the flag itself
            // and restores it in a finally block, as the identity test does.
            ConexaoSql.DesativarAutoIncrementoPM = false;
            return cn;
        }

        /// <summary>
        /// Runs one batch and returns the first column of the first row. ADO.NET gives null when
        /// the batch yields no rows and DBNull.Value when that cell is SQL NULL, so callers that
        /// convert the result fail on an empty read. The command is disposed on return, but the
        /// connection stays open for the caller.
        /// </summary>
        static object Um(SqlConnection cn, string sql)
        {
            using (var cmd = new SqlCommand(sql, cn)) return cmd.ExecuteScalar();
        }

        /// <summary>
        /// Creates a sellable product for other tests' seeding and returns its id. The first batch
        /// inserts a unit and an ECF rate only when their tables are empty, so repeated calls reuse
        /// whatever rows already exist. The product points at the smallest unit id, and its company
        /// 1 cost row points at the smallest rate id.
        /// </summary>
        static int NovoProduto(SqlConnection cn, string nome, string ean, decimal preco)
        {
            TestDb.Executar(cn, "IF NOT EXISTS (SELECT 1 FROM unidade_medida) INSERT INTO unidade_medida (nome_unidade_medida, sigla_saida) VALUES ('UNIDADE', 'UN'); " +
                "IF NOT EXISTS (SELECT 1 FROM aliquota_ecf) INSERT INTO aliquota_ecf (cod_aliquota_ecf, nome_aliquota_ecf, icms) VALUES ('T18', 'TRIBUTADO 18', 18)");
            // INSERT … SELECT with MIN picks the unit in the same statement, from a table the
            // previous batch made non-empty, so the product references an existing unit whatever
            // id it got when seeded.
            int id = Id(cn, "INSERT INTO produto (nome_produto, ean_principal, inativo, produto_uso, unidade_medida_id) SELECT '" + nome + "', '" + ean + "', 'N', 'N', MIN(unidade_medida_id) FROM unidade_medida");
            // The single @v parameter feeds both price columns: preco 12 gives preco_venda 12 and
            // custo_final 6, because custo_final is @v / 2 computed by the server.
            using (var cmd = new SqlCommand("INSERT INTO produto_custo (produto_id, empresa_id, preco_venda, custo_final, aliquota_ecf_id) SELECT @p, 1, @v, @v / 2, MIN(aliquota_ecf_id) FROM aliquota_ecf", cn))
            {
                // @p carries the identity just returned by Id, so the cost row belongs to the new
                // product; @v is typed decimal so prices keep their fractional part.
                cmd.Parameters.Add("@p", SqlDbType.Int).Value = id; cmd.Parameters.Add("@v", SqlDbType.Decimal).Value = preco;
                cmd.ExecuteNonQuery();
            }
            return id;
        }

        /// <summary>
        /// Inserts a person in company 1 flagged both as client and as supplier, using nome for
        /// both nome_pessoa and razao_social. It adds one address and one document row keyed by the
        /// new id and returns that id.
        /// </summary>
        static int NovaPessoa(SqlConnection cn, string nome)
        {
            int id = Id(cn, "INSERT INTO pessoa (nome_pessoa, razao_social, inativo, empresa_id, tipo_cliente, tipo_fornecedor) VALUES ('" + nome + "', '" + nome + "', 'N', 1, 'S', 'S')");
            TestDb.Executar(cn, "INSERT INTO pessoa_endereco (pessoa_id, logradouro, numero, bairro, cep, codibge) VALUES (" + id + ", 'RUA A', '10', 'CENTRO', '01001000', '3550308'); " +
                "INSERT INTO pessoa_documento (pessoa_id, cpfcnpj) VALUES (" + id + ", '52998224725')");
            return id;
        }

        /// <summary>
        /// Appends SELECT CAST(SCOPE_IDENTITY() AS int) to the caller's insert, so one round trip
        /// returns the identity made in that batch; identities created by triggers in other scopes
        /// are ignored. With several statements, as in the aliquota_ecf DELETE then INSERT, the
        /// last identity insert wins. If no identity row was inserted, the scalar is DBNull and
        /// Convert.ToInt32 throws.
        /// </summary>
        static int Id(SqlConnection cn, string insert) => Convert.ToInt32(Um(cn, insert + "; SELECT CAST(SCOPE_IDENTITY() AS int)"));

        /// <summary>A model as a screen fills it: text flags "N", dates today, nested POJOs filled one level down.</summary>
        static T Novo<T>(Action<T> set = null) where T : new()
        {
            var o = new T();
            // Level 1 lets Preencher create and fill the model's nested POJO properties. POJO
            // properties inside those nested objects stay null, because the recursion runs with
            // level 0.
            Preencher(o, 1);
            // The caller's lambda runs after filling, so its assignments overwrite the defaults.
            // Without a lambda, the model keeps only the filled values and whatever its
            // constructor set.
            set?.Invoke(o);
            return o;
        }

        /// <summary>
        /// Walks the public readable, writable, non-indexed properties of o and fills only those
        /// still at their empty value, so constructor-set values survive. Null strings become "N",
        /// null or MinValue dates become today, and a null TimeSpan? becomes 10:30. While nivel is
        /// above zero, a null POJOS class with a public parameterless constructor is created and
        /// filled one level lower. Other value types, such as int or decimal, keep zero. Example:
        /// at level 1 a Produto gets a ProdutoCusto whose strings are "N", but any POJO inside
        /// ProdutoCusto stays null.
        /// </summary>
        static void Preencher(object o, int nivel)
        {
            foreach (var p in o.GetType().GetProperties().Where(p => p.CanWrite && p.CanRead && p.GetIndexParameters().Length == 0))
            {
                Type t = p.PropertyType; object v = p.GetValue(o);
                // A string already holding any value, even the empty string, is left alone; only
                // null is replaced.
                if (t == typeof(string) && v == null) p.SetValue(o, "N");
                else if ((t == typeof(DateTime) || t == typeof(DateTime?)) && (v == null || (DateTime)v == DateTime.MinValue)) p.SetValue(o, DateTime.Today);
                else if (t == typeof(TimeSpan?) && v == null) p.SetValue(o, (TimeSpan?)new TimeSpan(10, 30, 0));
                else if (nivel > 0 && v == null && t.IsClass && t.Namespace == "POJOS" && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    // The nested object is filled before it is assigned, with nivel - 1, so the
                    // recursion depth never exceeds the starting level.
                    object n = Activator.CreateInstance(t); Preencher(n, nivel - 1); p.SetValue(o, n);
                }
            }
        }

        /// <summary>
        /// Finds a public method named nome, inherited ones included, whose leading parameters
        /// accept the given arguments. A non-null argument must be an instance of its parameter
        /// type, and a null one may only go to a reference type. Every further parameter must be a
        /// SqlTransaction or a type from namespace DAO. Among the matches, the one with the most
        /// parameters wins; with none, First throws InvalidOperationException. Example: called with
        /// one Grupo, an InserirRegistro(Grupo, SqlTransaction) matches and runs as (grupo, null).
        /// </summary>
        static object Chamar(object dao, string nome, params object[] args)
        {
            MethodInfo m = dao.GetType().GetMethods().Where(x => x.Name == nome && x.GetParameters().Length >= args.Length
                    && x.GetParameters().Take(args.Length).Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(b => b)
                    && x.GetParameters().Skip(args.Length).All(p => p.ParameterType == typeof(SqlTransaction) || p.ParameterType.Namespace == "DAO"))
                .OrderByDescending(x => x.GetParameters().Length).First();
            // Parameters past the supplied arguments receive null, so such calls run without a
            // transaction and with no DAO object for those extra slots.
            object[] todos = m.GetParameters().Select((p, i) => i < args.Length ? args[i] : null).ToArray();
            // MethodInfo.Invoke wraps whatever the DAO throws in TargetInvocationException.
            // Rethrowing the inner exception lets Crud's message and the tests see the DAO's own
            // exception, such as a SqlException.
            try { return m.Invoke(dao, todos); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>
        /// Reads a public property by name. A name the type does not declare makes GetProperty
        /// return null, and the call fails with NullReferenceException. The value comes back boxed,
        /// so Crud compares keys with Equals or after a cast.
        /// </summary>
        static object Chave(object o, string chave) => o.GetType().GetProperty(chave).GetValue(o);

        /// <summary>The CRUD flow of a DAO as its screen runs it: insert a and b, update a, list, find, delete b.
        /// Returns a as found after the update.</summary>
        static T Crud<T>(object dao, T a, T b, string chave, Action<T> altera, Func<T, object> lido, Func<object, T> localizar = null, string where = "", Action<T> aposInserir = null)
        {
            // passo names the step in progress and is set before each call, so the final catch
            // reports which DAO operation failed. Assertion failures between steps are also
            // wrapped, under the name of the step last set.
            string passo = "InserirRegistro";
            try
            {
                // Both rows are inserted, a before b, before any check, because the key assertion
                // below expects b to hold the greater int key.
                Chamar(dao, passo, a); Chamar(dao, passo, b);
                // aposInserir runs on both models before their keys are read, so whatever it sets
                // is seen by the key check and by every later step.
                if (aposInserir != null) { aposInserir(a); aposInserir(b); }
                if (Chave(b, chave) is int z && z == 0) // DAOs that don't hand back the identity: the screen reloads the list
                {
                    // Lists the rows with the same where filter, sorts their int keys in
                    // descending order and gives the highest to b and the second to a, relying on
                    // a and b being the two newest rows in that list. Example: keys 12, 40 and 41
                    // sort to 41, 40, 12, so b gets 41 and a gets 40. With fewer than two rows,
                    // ult[1] throws.
                    var ult = ((IEnumerable)Chamar(dao, "TodosRegistros", where)).Cast<object>().Select(x => (int)Chave(x, chave)).OrderByDescending(x => x).ToList();
                    a.GetType().GetProperty(chave).SetValue(a, ult[1]); b.GetType().GetProperty(chave).SetValue(b, ult[0]);
                }
                object ia = Chave(a, chave), ib = Chave(b, chave);
                // For int keys the rule is a positive key for a and a strictly larger one for b.
                // Other key types, such as the text codes used as keys for NCM, CFOP or CST, only
                // have to differ. The key name and both values go into the failure message.
                Assert.True(ia is int i ? i > 0 && (int)ib > i : !ia.Equals(ib), chave + " " + ia + " " + ib);
                // Without a finder from the caller, LocalizarRegistro receives the array object[]
                // { k } as its only argument. Wrapping it in a second object[] stops Chamar's
                // params array from spreading it, so the chosen overload needs a first parameter
                // that accepts an object[].
                localizar = localizar ?? (k => (T)Chamar(dao, "LocalizarRegistro", new object[] { new object[] { k } }));
                altera(a);
                // altera has changed a only in memory; AtualizarRegistro writes it, and passo is
                // set inline so a failure names the update.
                Chamar(dao, passo = "AtualizarRegistro", a);
                // A null where skips the listing step for DAOs whose list cannot be checked by
                // key; the default "" lists every row.
                if (where != null)
                {
                    // Keys are read with Chave and compared by Equals on the boxed values, so both
                    // int and text keys work. b is still present because the delete comes later.
                    var ids = ((IEnumerable)Chamar(dao, passo = "TodosRegistros", where)).Cast<object>().Select(x => Chave(x, chave)).ToList();
                    Assert.Contains(ia, ids); Assert.Contains(ib, ids);
                }
                passo = "LocalizarRegistro";
                // The finder receives a's key as object; custom finders cast or convert it to
                // whatever their DAO expects.
                T achado = localizar(ia);
                // lido selects the field altera changed. Comparing it on the updated a and on the
                // reread row shows the update reached the database and not just the object.
                Assert.Equal(lido(a), lido(achado));
                Chamar(dao, passo = "ExcluirRegistro", b);
                // After b is deleted, its key must make the finder return null. Every finder
                // passed in therefore has to answer a missing key with null rather than an
                // exception.
                Assert.Null(localizar(ib));
                // Returning the reread a lets tests use its key and joined values, such as
                // Preco_Normal, as parents or expectations in later steps.
                return achado;
            }
            catch (Exception e) { throw new Exception(dao.GetType().Name + "." + passo + ": " + e.Message, e); }
        }

        // ---- DB.ConexaoSql with real DAO classes ----

        [Fact]
        public void ConexaoSql_Dao_Identidade_Leitura_Tipada_Rollback_E_Erro()
        {
            // Exercises the connection layer through GrupoDAO: an insert that hands back its
            // identity, decimals and text read back unchanged, rows visible inside a transaction
            // and gone after rollback, and a bad column surfacing as a SqlException.
            using (var cn = Abrir())
            {
                var dao = new GrupoDAO(cn);
                // The insert returns the model with grupo_id taken from the database.
                // LocalizarRegistro then reads that row, and 35.5 and 2.25 must come back with the
                // same value.
                Grupo g = dao.InserirRegistro(new Grupo { empresa_id = 1, nome_grupo = "BEBIDAS", exiber_cardapio = "S", margem_padrao = 35.5m, comissao_venda = 2.25m, usuario_cadastro_id = 1 }, null);
                Assert.True(g.grupo_id > 0);
                Grupo lido = dao.LocalizarRegistro(g.grupo_id);
                Assert.Equal("BEBIDAS", lido.nome_grupo);
                Assert.Equal(35.5m, lido.margem_padrao);
                Assert.Equal(2.25m, lido.comissao_venda);
                Assert.Equal("S", lido.exiber_cardapio);
                Assert.Equal(1, lido.empresa_id);

                // While a local transaction is open, SqlClient refuses commands on this connection
                // that do not carry it. The read inside the transaction therefore passes tran;
                // after Rollback, the plain overload works again and the rolled-back row is gone.
                SqlTransaction tran = cn.BeginTransaction();
                Grupo t = dao.InserirRegistro(new Grupo { empresa_id = 1, nome_grupo = "DESFEITO", exiber_cardapio = "N" }, tran);
                Assert.NotNull(dao.LocalizarRegistro(t.grupo_id, tran));
                tran.Rollback();
                Assert.Null(dao.LocalizarRegistro(t.grupo_id));

                // ToList forces any deferred enumeration to run inside the lambda, so the error is
                // raised where Assert.Throws can catch it. Number carries the server's error
                // number, which must be non-zero.
                var erro = Assert.Throws<SqlException>(() => new CategoriaDAO(cn).TodosRegistros(" WHERE coluna_que_nao_existe = 1").ToList());
                Assert.NotEqual(0, erro.Number);
                Assert.Equal("BEBIDAS", dao.LocalizarRegistro(g.grupo_id).nome_grupo); // the connection stays usable
            }
        }

        // ---- groups ----

        [Fact]
        public void Produtos()
        {
            // Covers ProdutoDAO with its joined cost row, the family price change, EAN rows and
            // two lookup DAOs, all on company 1 cost rows.
            using (var cn = Abrir())
            {
                var dao = new ProdutoDAO(cn);
                NovoProduto(cn, "SEMENTE", "7890000000000", 1m); // unit and ECF rate a product form offers
                // Both ids are read with MIN, the same rows NovoProduto links to, so the models
                // below point at rows that exist.
                int un = Convert.ToInt32(Um(cn, "SELECT MIN(unidade_medida_id) FROM unidade_medida")), aliq = Convert.ToInt32(Um(cn, "SELECT MIN(aliquota_ecf_id) FROM aliquota_ecf"));
                // The EANs change from run to run: "789" followed by the tick count modulo 10^10.
                // For example, ticks ending in 4567890123 give "7894567890123". eb appends "1", so
                // the two codes always differ.
                string ea = "789" + DateTime.Now.Ticks % 10000000000, eb = ea + "1";
                Produto a = Novo<Produto>(p => { p.nome_produto = "CAFE 500G"; p.ean_principal = ea; p.inativo = "N"; p.produto_uso = "N"; p.unidade_medida_id = un; p.ProdutoCusto.aliquota_ecf_id = aliq; p.ProdutoCusto.preco_venda = 12.9m; });
                Produto b = Novo<Produto>(p => { p.nome_produto = "ACUCAR 1KG"; p.ean_principal = eb; p.unidade_medida_id = un; p.ProdutoCusto.aliquota_ecf_id = aliq; });
                // ProdutoDAO is searched by EAN, so this finder maps a key back to its code: a's
                // id gives ea and any other id gives eb. A null where skips the listing step.
                Produto lido = Crud(dao, a, b, "produto_id", p => p.nome_produto = "CAFE 1KG", p => p.nome_produto,
                    k => dao.LocalizarRegistro((int)k == a.produto_id ? ea : eb, "ean_principal", null, 1, false), null);
                Assert.Equal(12.9m, lido.ProdutoCusto.preco_venda);
                // These two columns are set only by raw SQL, so reading them back through
                // LocalizarRegistro shows the DAO maps them into ProdutoCusto; 20 was written to
                // cbs_reducao_aliquota.
                TestDb.Executar(cn, "UPDATE produto_custo SET ibs_reducao_aliquota = 10, cbs_reducao_aliquota = 20 WHERE produto_id = " + a.produto_id);
                Assert.Equal(20m, dao.LocalizarRegistro(ea, "ean_principal", null, 1, false).ProdutoCusto.cbs_reducao_aliquota);
                // A new family holds only product a, so the price change below can only reach a's
                // cost rows.
                int fam = Id(cn, "INSERT INTO familia_preco (nome_familia_preco) VALUES ('CAFES')");
                TestDb.Executar(cn, "UPDATE produto SET familia_preco_id = " + fam + " WHERE produto_id = " + a.produto_id);
                dao.AlteracaoPrecoFamilia(fam, 20m, 10m, 0, 0, 0, null, 1, "N");
                // The expected 22 in preco_venda2 for company 1 equals 20 × 1.10, the first two
                // figures passed to AlteracaoPrecoFamilia.
                Assert.Equal(22m, Convert.ToDecimal(Um(cn, "SELECT preco_venda2 FROM produto_custo WHERE produto_id = " + a.produto_id + " AND empresa_id = 1")));
                var ean = new ProdutoEanDao(cn);
                // Both EAN rows belong to product a. The finder looks rows up by the key's text
                // through LocalizarRegistroID, and the default unfiltered listing runs.
                Crud(ean, new ProdutoEan { produto_id = a.produto_id, ean = "7891", descricao = "CX" }, new ProdutoEan { produto_id = a.produto_id, ean = "7892", descricao = "UN" },
                    "produto_ean_id", e => e.descricao = "FARDO", e => e.descricao, k => ean.LocalizarRegistroID(k.ToString(), null));
                // 7891 is the code of the row Crud updated, and the lookup by EAN text must return
                // its new description.
                Assert.Equal("FARDO", ean.LocalizarRegistro("7891", null).descricao);
                // A digit string from the clock is stored as an EAN with a leading '#'. The static
                // LocalizaEan is asked for the bare digits and must answer with a's product id.
                string avulso = (DateTime.Now.Ticks % 100000000).ToString();
                ean.InserirRegistro(new ProdutoEan { produto_id = a.produto_id, ean = "#" + avulso, descricao = "AVULSO" }, null);
                Assert.Equal(a.produto_id, ProdutoEanDao.LocalizaEan(avulso)); // padded form misses, '#' form found
                // Both colour rows carry Preencher's defaults in their other text fields. The
                // default finder and the unfiltered listing are used.
                Crud(new CorDAO(cn), Novo<Cor>(c => c.nome_cor = "AZUL"), Novo<Cor>(c => c.nome_cor = "VERDE"), "cor_id", c => c.nome_cor = "ANIL", c => c.nome_cor);
                // The new unit rows get ids above the one NovoProduto seeded, so MIN lookups
                // elsewhere keep returning that first unit.
                Crud(new UnidadeMedidaDAO(cn), Novo<UnidadeMedida>(u => u.sigla_saida = "CX12"), Novo<UnidadeMedida>(u => u.sigla_saida = "PC"), "unidade_medida_id", u => u.nome_unidade_medida = "CAIXA", u => u.nome_unidade_medida);
            }
        }

        [Fact]
        public void Classificacao()
        {
            using (var cn = Abrir())
            {
                // margem_padrao starts at zero from Preencher and becomes 20 on update, so the
                // check covers a decimal column.
                Crud(new GrupoDAO(cn), Novo<Grupo>(g => { g.nome_grupo = "LATICINIOS"; g.empresa_id = 1; }), Novo<Grupo>(g => { g.nome_grupo = "FRIOS"; g.empresa_id = 1; }), "grupo_id", g => g.margem_padrao = 20, g => g.margem_padrao);
                Crud(new SecaoDAO(cn), Novo<Secao>(s => s.nome_secao = "MERCEARIA"), Novo<Secao>(s => s.nome_secao = "PADARIA"), "secao_id", s => s.nome_secao = "ACOUGUE", s => s.nome_secao);
                // Category a points at a subgroup inserted inside its own lambda, while b uses
                // subgroup id 1.
                Crud(new CategoriaDAO(cn), Novo<Categoria>(c => c.IdSubGrupo = Id(cn, "INSERT INTO subgrupo (nome_subgrupo) VALUES ('CAFES')")), Novo<Categoria>(c => c.IdSubGrupo = 1), "IdCategoria", c => c.NomeCategoria = "PREMIUM", c => c.NomeCategoria);
                // Both departments hold only Preencher's defaults, every text field "N", until the
                // update names a.
                Crud(new DepartamentoDAO(cn), Novo<Departamento>(), Novo<Departamento>(), "departamento_id", d => d.nome_departamento = "ALIMENTOS", d => d.nome_departamento);
            }
        }

        [Fact]
        public void Precos_Promocoes()
        {
            using (var cn = Abrir())
            {
                int filial = NovoProduto(cn, "MANTEIGA", "7891000100110", 9.9m); // cost rows in two companies, promotion of company 2
                // Company 2 gets its own cost row at 10.5, next to company 1's 9.9 from
                // NovoProduto.
                TestDb.Executar(cn, "INSERT INTO produto_custo (produto_id, empresa_id, preco_venda) VALUES (" + filial + ", 2, 10.5)");
                new ProdutoPromocaoDAO(cn).InserirRegistro(Novo<ProdutoPromocao>(x => { x.IdPromocao = Id(cn, "INSERT INTO promocao (nome_promocao, empresa_id) VALUES ('FILIAL 2', 2)"); x.IdProduto = filial; x.Preco = 8m; }), null);
                // The promotion belongs to company 2, so both the listing and the lookup by id
                // must report 10.5, that company's price, and not 9.9.
                Assert.Equal(10.5m, new ProdutoPromocaoDAO(cn).TodosRegistros(" WHERE PP.produto_id = " + filial).Single().Preco_Normal);
                // MAX picks the promotion row just inserted for this product.
                Assert.Equal(10.5m, new ProdutoPromocaoDAO(cn).LocalizarRegistro(Convert.ToInt32(Um(cn, "SELECT MAX(produtos_promocao_id) FROM produtos_promocao WHERE produto_id = " + filial)), null).Preco_Normal);
                var promo = new PromocaoDAO(cn);
                // p is the stored promotion and becomes the parent of the product promotions
                // below.
                Promocao p = Crud(promo, Novo<Promocao>(x => { x.nome_promocao = "SEMANA"; x.empresa_id = 1; x.tipo_promocao = 1; }), Novo<Promocao>(x => { x.nome_promocao = "FIM DE MES"; x.empresa_id = 1; }),
                    "promocao_id", x => x.nome_promocao = "SEMANA DO CAFE", x => x.nome_promocao);
                var pp = new ProdutoPromocaoDAO(cn);
                int prod = NovoProduto(cn, "LEITE", "7891000100103", 4.99m);
                // Both items share the promotion and the product and differ only in price. The
                // where filter keeps the listing to p's rows, and the finder takes the int key.
                ProdutoPromocao lido = Crud(pp, Novo<ProdutoPromocao>(x => { x.IdPromocao = p.promocao_id; x.IdProduto = prod; x.Preco = 3.99m; }), Novo<ProdutoPromocao>(x => { x.IdPromocao = p.promocao_id; x.IdProduto = prod; x.Preco = 4.5m; }),
                    "IdProdutoPromocao", x => x.Preco = 3.49m, x => x.Preco, k => pp.LocalizarRegistro((int)k, null), " WHERE PP.promocao_id = " + p.promocao_id);
                // 4.99 is the company 1 price NovoProduto stored, which the promotion of company 1
                // reports as its normal price.
                Assert.Equal(4.99m, lido.Preco_Normal);
            }
        }

        [Fact]
        public void Tributacao()
        {
            using (var cn = Abrir())
            {
                // cod_ncm is text, so Crud's key check only requires the two codes to differ. The
                // update targets the description.
                Crud(new NcmDAO(cn), Novo<Ncm>(x => { x.cod_ncm = "09012100"; x.nome_ncm = "CAFE TORRADO"; }), Novo<Ncm>(x => { x.cod_ncm = "17019900"; x.nome_ncm = "ACUCAR"; }), "cod_ncm", x => x.nome_ncm = "CAFE TORRADO NAO DESCAFEINADO", x => x.nome_ncm);
                Crud(new CestDAO(cn), Novo<Cest>(x => { x.cest = "1700100"; x.ncm = "1704"; }), Novo<Cest>(x => { x.cest = "1700200"; x.ncm = "1806"; }), "cest_id", x => x.descricao = "BALAS", x => x.descricao);
                // CFOP and CST also use their codes as keys, so the default finder receives those
                // strings.
                Crud(new CfopDAO(cn), Novo<Cfop>(x => { x.cfop = "5102"; x.nome_cfop = "VENDA"; }), Novo<Cfop>(x => { x.cfop = "5405"; x.nome_cfop = "VENDA ST"; }), "cfop", x => x.nome_cfop = "VENDA DE MERCADORIA", x => x.nome_cfop);
                Crud(new CstDAO(cn), Novo<Cst>(x => { x.cod_cst = "00"; }), Novo<Cst>(x => x.cod_cst = "60"), "cod_cst", x => x.nome_cst = "TRIBUTADA INTEGRALMENTE", x => x.nome_cst);
                // This finder passes the key as object with "" as the second argument, and b sets
                // only its name.
                Crud(new NaturezaOperacaoDAO(cn), Novo<NaturezaOperacao>(x => { x.nome_natureza = "VENDA"; x.tipo = "S"; }), Novo<NaturezaOperacao>(x => x.nome_natureza = "COMPRA"), "natureza_operacao_id", x => x.nome_natureza = "VENDA CONSUMIDOR", x => x.nome_natureza, k => new NaturezaOperacaoDAO(cn).LocalizarRegistro(k, ""));
                // One PIS/COFINS CST row serves as both the entry and the exit code, and the
                // listing is filtered on it through the T alias.
                int cst = Id(cn, "INSERT INTO cst_piscofins (cod_cst, descricao_cst) VALUES ('01', 'TRIBUTAVEL')");
                Crud(new TipoPisCofinsDAO(cn), Novo<TipoPisCofins>(x => { x.nome_tipo = "TRIBUTADO"; x.cst_entrada = cst; x.cst_saida = cst; x.aliq_pis = 1.65m; }), Novo<TipoPisCofins>(x => { x.nome_tipo = "MONOFASICO"; x.cst_entrada = cst; x.cst_saida = cst; }),
                    "tipo_piscofins_id", x => x.aliq_cofins = 7.6m, x => x.aliq_cofins, null, " WHERE T.cst_entrada = " + cst);
                Crud(new IbptDAO(cn), Novo<Ibpt>(x => { x.codigo = "09012100"; x.nacionalfederal = 13.45m; }), Novo<Ibpt>(x => x.codigo = "17019900"), "ibpt_id", x => x.estadual = 18m, x => x.estadual);
                var cf = new CfopDAO(cn);
                // Both CFOPs below share this nature. The report filtered on 5202 must then give
                // exactly one row, because Single throws on zero or several, and that row carries
                // the nature's name.
                int nat = Id(cn, "INSERT INTO natureza_operacao (nome_natureza) VALUES ('DEVOLUCAO')");
                cf.InserirRegistro(Novo<Cfop>(x => { x.cfop = "5202"; x.nome_cfop = "DEVOLUCAO"; x.natureza_operacao_id = nat; }), null);
                cf.InserirRegistro(Novo<Cfop>(x => { x.cfop = "5411"; x.nome_cfop = "DEVOLUCAO ST"; x.natureza_operacao_id = nat; }), null);
                Assert.Equal("DEVOLUCAO", cf.Relatorio(" WHERE C.cfop = '5202'").Single().NomeNatureza); // the report keeps to its filter
                var pt = new ProdutoTributacaoDAO(cn);
                // The product is created inside the model lambda, which runs after Preencher, so
                // produto_id is set before the insert.
                ProdutoTributacao trib = pt.InserirRegistro(Novo<ProdutoTributacao>(x => { x.produto_id = NovoProduto(cn, "TINTA", "7891000100110", 30m); x.cst_icms_saida = "20"; x.reducao_base_calculo = 33.33m; }), null);
                ProdutoTributacao tribLida = pt.LocalizarRegistro(trib.produto_tributacao_id);
                // The stored CST text and the two-decimal reduction must come back unchanged.
                Assert.Equal("20", tribLida.cst_icms_saida); Assert.Equal(33.33m, tribLida.reducao_base_calculo);
            }
        }

        [Fact]
        public void Pessoas()
        {
            using (var cn = Abrir())
            {
                Crud(new BancoDAO(cn), Novo<Banco>(x => { x.codbanco = "001"; x.nome_banco = "BRASIL"; }), Novo<Banco>(x => x.codbanco = "104"), "banco_id", x => x.nome_banco = "BANCO DO BRASIL", x => x.nome_banco);
                var dao = new PessoaDAO(cn);
                // Sets company 1 and the city and country codes on the address object Preencher
                // created on each person.
                Action<Pessoa> end = x => { x.empresa_id = 1; x.EnderecoPessoa.codibge = "3550308"; x.EnderecoPessoa.codigo_pais = 1058; };
                Pessoa p = Crud(dao, Novo<Pessoa>(x => { x.nome_pessoa = "JOSE DA SILVA"; x.tipo_cliente = "S"; x.inativo = "N"; end(x); }), Novo<Pessoa>(x => { x.nome_pessoa = "MARIA"; end(x); }),
                    "pessoa_id", x => x.razao_social = "JOSE DA SILVA ME", x => x.razao_social, null, null);
                Assert.Contains(dao.TodosRegistros(" WHERE P.pessoa_id = " + p.pessoa_id, false).Cast<Pessoa>(), x => x.nome_pessoa == "JOSE DA SILVA");
                // b is a person with nothing but Preencher's defaults, and the same holds for the
                // other default rows in this test.
                Crud(new ConvenioDAO(cn), Novo<Convenio>(x => x.nome_convenio = "SINDICATO"), Novo<Convenio>(), "convenio_id", x => x.nome_convenio = "SINDICATO RURAL", x => x.nome_convenio);
                Crud(new RamoAtividadeDAO(cn), Novo<RamoAtividade>(x => x.nome_ramo_atividade = "VAREJO"), Novo<RamoAtividade>(), "ramo_atividade_id", x => x.nome_ramo_atividade = "ATACADO", x => x.nome_ramo_atividade);
            }
        }

        [Fact]
        public void Empresa_Terminais()
        {
            using (var cn = Abrir())
            {
                var emp = new EmpresaDAO(cn);
                // The insert returns the company with its key, which must be above 1.
                Empresa e = emp.InserirRegistro(Novo<Empresa>(x => { x.nome_empresa = "FILIAL 2"; x.cnpj = "11222333000262"; x.codibge = "3550308"; x.inativa = "N"; }), null);
                Assert.True(e.empresa_id > 1);
                // After the update, the listing filtered on the E alias must return exactly one
                // row carrying the new name.
                e.nome_empresa = "FILIAL CENTRO"; emp.AtualizarRegistro(e, null);
                Assert.Equal("FILIAL CENTRO", emp.TodosRegistros(" WHERE E.empresa_id = " + e.empresa_id).Single().nome_empresa);
                // RetornaIdEmpresa finds the company by its CNPJ string.
                Assert.Equal(e.empresa_id, emp.RetornaIdEmpresa("11222333000262"));
                Crud(new TerminalDAO(cn), Novo<Terminal>(x => { x.nome_terminal = "CAIXA 01"; x.empresa_id = 1; }), Novo<Terminal>(x => { x.nome_terminal = "CAIXA 02"; x.empresa_id = 1; }), "terminal_id", x => x.nome_estacao = "PDV-01", x => x.nome_estacao);
                // The C# literal's doubled backslashes become single ones, giving a UNC path.
                Crud(new ImpressoraDAO(cn), Novo<Impressora>(x => x.nome_impressora = "COZINHA"), Novo<Impressora>(), "impressora_id", x => x.caminho_impressora = "\\\\SRV\\EPSON", x => x.caminho_impressora);
                // hora_tarefa starts at 10:30 from Preencher, and the update changes it to 23:00.
                Crud(new AgendadorTarefaDAO(cn), Novo<AgendadorTarefa>(x => x.nome_tarefa = "BACKUP"), Novo<AgendadorTarefa>(), "agendador_tarefa_id", x => x.hora_tarefa = new TimeSpan(23, 0, 0), x => x.hora_tarefa);
            }
        }

        [Fact]
        public void Usuarios_Permissoes()
        {
            using (var cn = Abrir())
            {
                var login = new LoginDAO(cn);
                // The finder passes the key as int; l is the stored login, and the permission and
                // audit rows below point at it.
                Login l = Crud(login, Novo<Login>(x => { x.nome_login = "CAIXA1"; x.pessoa_id = 1; x.senha_login = "123"; }), Novo<Login>(x => x.nome_login = "CAIXA2"), "login_id", x => x.supervisor = "S", x => x.supervisor, k => login.LocalizarRegistro((int)k));
                Crud(new PermissoesDAO(cn), Novo<Permissoes>(x => { x.IdLogin = l.login_id; x.NomeForm = "FrmProduto"; x.Permitir = "S"; }), Novo<Permissoes>(x => { x.IdLogin = l.login_id; x.NomeForm = "FrmPessoa"; }), "IdPermissoes", x => x.Deleta = "S", x => x.Deleta);
                Crud(new AuditoriaDAO(cn), Novo<Auditoria>(x => { x.usuario_id = l.login_id; x.operacao = "ALTERAR"; x.empresa_id = 1; }), Novo<Auditoria>(x => x.usuario_id = l.login_id), "auditoria_id", x => x.descricao = "PRECO ALTERADO", x => x.descricao);
                var aud = new AuditoriaDAO(cn);
                // A second connection opens database erp_dao_auditoria, on which another
                // AuditoriaDAO is constructed.
                using (var outro = TestDb.Abrir("erp_dao_auditoria"))
                {
                    new AuditoriaDAO(outro);
                    // The insert goes through aud, built on cn before the second DAO existed. It
                    // must land in cn's database and leave no row with this text in the other one.
                    Auditoria x = aud.InserirRegistro(Novo<Auditoria>(z => { z.usuario_id = l.login_id; z.empresa_id = 1; z.descricao = "NA PRIMEIRA CONEXAO"; }), null);
                    Assert.Equal("NA PRIMEIRA CONEXAO", Um(cn, "SELECT descricao FROM auditoria WHERE auditoria_id = " + x.auditoria_id));
                    Assert.Equal(0, Convert.ToInt32(Um(outro, "SELECT COUNT(*) FROM auditoria WHERE descricao = 'NA PRIMEIRA CONEXAO'")));
                }
            }
        }

        [Fact]
        public void NotasSaida()
        {
            using (var cn = Abrir())
            {
                // Seeds one client, one product and a sale nature for the invoice flow.
                int cli = NovaPessoa(cn, "CLIENTE NF"), prod = NovoProduto(cn, "ARROZ 5KG", "7891000200202", 25m), nat = Id(cn, "INSERT INTO natureza_operacao (nome_natureza, tipo) VALUES ('VENDA', 'S')");
                var nf = new NfSaidaDAO(cn);
                var xml = new NfSaidaXmlDAO(cn);
                // The NS alias filter keeps the listing to this client's invoices.
                NfSaida n = Crud(nf, Novo<NfSaida>(x => { x.pessoa_id = cli; x.empresa_id = 1; x.natureza_operacao_id = nat; x.modelo = "55"; x.serie = "1"; x.numero_nota = 501; x.valor_nf = 50m; }), Novo<NfSaida>(x => { x.pessoa_id = cli; x.empresa_id = 1; x.natureza_operacao_id = nat; }),
                    "nf_saida_id", x => x.observacao = "ENTREGAR PELA MANHA", x => x.observacao, null, " WHERE NS.pessoa_id = " + cli);
                // xml_retorno is written through the XML DAO and read back both from that DAO and
                // from LocalizarNota. LocalizarNota finds the invoice by model, series, subseries,
                // the number as text, and company 1.
                xml.AtualizarXmlRetorno(new NfSaidaXml { nf_saida_id = n.nf_saida_id, xml_retorno = "<retEnviNFe/>" });
                Assert.Equal("<retEnviNFe/>", xml.LocalizarRegistro(n.nf_saida_id).xml_retorno);
                Assert.Equal("<retEnviNFe/>", nf.LocalizarNota("55", "1", n.subserie, "501", 1).xml_retorno);
                var it = new NfSaidaItensDAO(cn);
                int un = Convert.ToInt32(Um(cn, "SELECT MIN(unidade_medida_id) FROM unidade_medida"));
                // Items reuse the invoice, the product and the smallest unit; the listing is
                // filtered to this invoice.
                Crud(it, Novo<NfSaidaItens>(x => { x.nf_saida_id = n.nf_saida_id; x.produto_id = prod; x.unidademedida_id = un; x.quantidade = 2; x.preco_venda = 25m; }), Novo<NfSaidaItens>(x => { x.nf_saida_id = n.nf_saida_id; x.produto_id = prod; x.unidademedida_id = un; x.quantidade = 1; }),
                    "nf_saida_itens_id", x => x.quantidade = 3, x => x.quantidade, null, " WHERE NS.nf_saida_id = " + n.nf_saida_id);
                int fp = Id(cn, "INSERT INTO forma_pagamento (nome_forma_pagamento, inativo) VALUES ('DINHEIRO', 'N')");
                // Two payments of 30 and 20 under the same method; a's value becomes 45 on update.
                Crud(new NfSaidaPagamentoDAO(cn), Novo<NfSaidaPagamento>(x => { x.nf_saida_id = n.nf_saida_id; x.forma_pagamento_id = fp; x.valor = 30m; }), Novo<NfSaidaPagamento>(x => { x.nf_saida_id = n.nf_saida_id; x.forma_pagamento_id = fp; x.valor = 20m; }),
                    "saida_pagamentos_id", x => x.valor = 45m, x => x.valor, null, " WHERE E.nf_saida_id = " + n.nf_saida_id);
            }
        }

        [Fact]
        public void Cte()
        {
            using (var cn = Abrir())
            {
                // CT-e rows for company 1 whose decimal vTPrest changes on update.
                Crud(new NfSaidaConhecimentoFreteDAO(cn), Novo<NfSaidaConhecimentoFrete>(x => { x.empresa_id = 1; x.nCT = 101; x.serie = "1"; x.vTPrest = 350m; }), Novo<NfSaidaConhecimentoFrete>(x => { x.empresa_id = 1; x.nCT = 102; }),
                    "nf_saida_conhecimento_frete_id", x => x.vTPrest = 420.5m, x => x.vTPrest);
                // This finder is LocalizarRegistroConhecimentoFrete, given the key as object, and
                // a null where skips the listing.
                Crud(new ConhecimentoFreteDAO(cn), Novo<ConhecimentoFrete>(x => { x.NumeroNota = 55; x.Cfop = "1353"; x.IdNfEntrada = 9001; }), Novo<ConhecimentoFrete>(x => { x.NumeroNota = 56; x.Cfop = "2353"; x.IdNfEntrada = 9002; }),
                    "IdConhecimentoFrete", x => x.ValorNf = 99.9m, x => x.ValorNf, k => new ConhecimentoFreteDAO(cn).LocalizarRegistroConhecimentoFrete(k), null); // deleted by nf_entrada_id
                int rem = NovaPessoa(cn, "REMETENTE CTE");
                // The DELETE clears earlier rows numbered 7301, so exactly these three share that
                // number: company 1 series 1, company 2 series 2, and company 2 series 1.
                // LocalizarChave(7301, "1", 2) must then pick the only row matching both series 1
                // and company 2.
                TestDb.Executar(cn, "DELETE FROM nf_saida_conhecimento_frete WHERE nCT = 7301; INSERT INTO nf_saida_conhecimento_frete (empresa_id, serie, modelo, nCT, remetente_id, chave_cte) " +
                    "VALUES (1, '1', '57', 7301, " + rem + ", 'CTE-EMPRESA1'), (2, '2', '57', 7301, " + rem + ", 'CTE-SERIE2'), (2, '1', '57', 7301, " + rem + ", 'CTE-EMPRESA2')");
                Assert.Equal("CTE-EMPRESA2", new NfSaidaConhecimentoFreteDAO(cn).LocalizarChave(7301, "1", 2).chave_cte); // the same number in another company and series
            }
        }

        [Fact]
        public void Mdfe()
        {
            using (var cn = Abrir())
            {
                // Driver and vehicle lookups use the default finder and an unfiltered listing.
                Crud(new MotoristaDAO(cn), Novo<Motorista>(x => { x.nome_motorista = "JOAO"; x.cpf = "52998224725"; }), Novo<Motorista>(x => x.nome_motorista = "PEDRO"), "motorista_id", x => x.telefone = "11999990000", x => x.telefone);
                Crud(new VeiculoDAO(cn), Novo<Veiculo>(x => { x.placa = "ABC1D23"; x.tara = 3500; }), Novo<Veiculo>(x => x.placa = "XYZ9K87"), "veiculo_id", x => x.tara = 4200, x => x.tara);
                var md = new NfSaidaManifestoDocumentoDAO(cn);
                // m is the stored manifest; the route rows below point at it.
                NfSaidaManifestoDocumento m = Crud(md, Novo<NfSaidaManifestoDocumento>(x => { x.empresa_id = 1; x.nMDF = 7; x.serie = "1"; x.UFIni = "SP"; x.UFFim = "MG"; }), Novo<NfSaidaManifestoDocumento>(x => { x.empresa_id = 1; x.nMDF = 8; }),
                    "nf_saida_manifesto_documento_id", x => x.qCarga = 1250.5m, x => x.qCarga);
                Crud(new NfSaidaManifestoDocumentoPercursoDAO(cn), Novo<NfSaidaManifestoDocumentoPercurso>(x => x.nf_saida_manifesto_documento_id = m.nf_saida_manifesto_documento_id), Novo<NfSaidaManifestoDocumentoPercurso>(x => x.nf_saida_manifesto_documento_id = m.nf_saida_manifesto_documento_id),
                    "nf_saida_manifesto_documento_percurso_id", x => x.UFPer = "RJ", x => x.UFPer);
            }
        }

        [Fact]
        public void NotasEntrada_Compras()
        {
            using (var cn = Abrir())
            {
                int forn = NovaPessoa(cn, "FORNECEDOR NF"), prod = NovoProduto(cn, "FEIJAO 1KG", "7891000300309", 8m);
                var ne = new NfEntradaDAO(cn);
                // A null where skips the listing. The notes differ only by number.
                NfEntrada n = Crud(ne, Novo<NfEntrada>(x => { x.fornecedor_id = forn; x.empresaid = 1; x.numero_nota = 1234; }), Novo<NfEntrada>(x => { x.fornecedor_id = forn; x.empresaid = 1; x.numero_nota = 1235; }),
                    "nf_entrada_id", x => x.observacao = "CONFERIDA", x => x.observacao, null, null);
                // Crud deleted b, so a is the supplier's only remaining note, and ListarNotasId
                // must return exactly its id.
                Assert.Equal(new[] { n.nf_entrada_id }, ne.ListarNotasId(" WHERE fornecedor_id = " + forn).Select(x => x.nf_entrada_id));
                var it = new NfEntradaItensDAO(cn);
                Crud(it, Novo<NfEntradaItens>(x => { x.nf_entrada_id = n.nf_entrada_id; x.produto_id = prod; x.quantidade = 12; x.preco_custo_final = 6.5m; }), Novo<NfEntradaItens>(x => { x.nf_entrada_id = n.nf_entrada_id; x.produto_id = prod; }),
                    "nf_entrada_itens_id", x => x.quantidade = 24, x => x.quantidade, null, null);
                // b's item was deleted by Crud, so the note keeps a single item.
                Assert.Single(it.TodosRegistros(n.nf_entrada_id));
                Crud(new PedidoCompraDAO(cn), Novo<PedidoCompra>(x => { x.IdFornecedor = forn; x.IdEmpresa = 1; }), Novo<PedidoCompra>(x => { x.IdFornecedor = forn; x.IdEmpresa = 1; }), "IdPedidoCompra", x => x.Observacao = "URGENTE", x => x.Observacao, null, null); // its list carries no ids
                var pc = new PedidoCompraDAO(cn);
                // A fresh order gets explicit values in its three alteration fields, which must
                // survive an update and a reread.
                PedidoCompra pedido = pc.InserirRegistro(Novo<PedidoCompra>(x => { x.IdFornecedor = forn; x.IdEmpresa = 1; }), null);
                pedido.DataUltimaAlteracao = new DateTime(2026, 3, 2); pedido.HoraUltimaAlteracao = new TimeSpan(15, 45, 0); pedido.IdUsuarioAlteracao = 7;
                pc.AtualizarRegistro(pedido, null);
                PedidoCompra alterado = pc.LocalizarRegistro(pedido.IdPedidoCompra);
                Assert.Equal(new DateTime(2026, 3, 2), alterado.DataUltimaAlteracao); Assert.Equal(new TimeSpan(15, 45, 0), alterado.HoraUltimaAlteracao); Assert.Equal(7, alterado.IdUsuarioAlteracao);
                pedido.HoraUltimaAlteracao = null; pc.AtualizarRegistro(pedido, null); // a screen that leaves the time empty
                Assert.Null(pc.LocalizarRegistro(pedido.IdPedidoCompra).HoraUltimaAlteracao);
            }
        }

        [Fact]
        public void PreVendas_Entregas()
        {
            using (var cn = Abrir())
            {
                // A payment method and a pre-sale payment of 20 are made with raw SQL.
                int fpPv = Id(cn, "INSERT INTO forma_pagamento (nome_forma_pagamento, destino) VALUES ('DINHEIRO PV', '1')");
                int pag = Id(cn, "INSERT INTO pre_venda_pagamentos (valor, troco, forma_pagamento_id, cartao, pre_venda_id, percentual_desconto) VALUES (20, 0, " + fpPv + ", '', 0, 5)");
                NfSaidaPagamento pgTab = new PreVendaPagamentoDAO(cn).TodosRegistros_Tabela(" WHERE E.pre_venda_pagamentos_id = " + pag).Single(); // a pre-sale payment has no cash turn
                Assert.Equal(20m, pgTab.valor); Assert.Equal(0, pgTab.caixa_turnos_id);
                int prod = NovoProduto(cn, "OLEO 900ML", "7891000400406", 7.5m);
                // A pre-sale header for person 1 and company 1, with the server's current time.
                int pv = Id(cn, "INSERT INTO pre_venda (pessoa_id, empresa_id, data_emissao) VALUES (1, 1, GETDATE())");
                var it = new PreVendaItemDAO(cn);
                Crud(it, Novo<PreVendaItem>(x => { x.pre_venda_id = pv; x.produto_id = prod; x.quantidade = 2; x.preco_venda = 7.5m; x.total_item = 15m; }), Novo<PreVendaItem>(x => { x.pre_venda_id = pv; x.produto_id = prod; x.quantidade = 1; }),
                    "pre_venda_item_id", x => x.quantidade = 4, x => x.quantidade, null, null);
                // b was deleted by Crud, so the pre-sale keeps one item.
                Assert.Single(it.TodosRegistros(pv));
                var en = new EntregaDAO(cn);
                // The listing is filtered on this product's deliveries; a starts with
                // quantidade_entregue 0.
                Entrega e = Crud(en, Novo<Entrega>(x => { x.produto_id = prod; x.empresa_id = 1; x.pessoa_id = 1; x.quantidade = 10; x.quantidade_entregue = 0; }), Novo<Entrega>(x => { x.produto_id = prod; x.empresa_id = 1; x.quantidade = 1; }),
                    "entrega_id", x => x.status_entrega = "P", x => x.status_entrega, null, " WHERE E.produto_id = " + prod);
                // Each call must add to the stored figure: 0 + 4 + 2.5 = 6.5, read straight from
                // the table.
                en.AtualizarQuantidade(new Entrega { entrega_id = e.entrega_id, quantidade_entregue = 4, data_ultima_alteracao = DateTime.Now }, null);
                en.AtualizarQuantidade(new Entrega { entrega_id = e.entrega_id, quantidade_entregue = 2.5m, data_ultima_alteracao = DateTime.Now }, null);
                Assert.Equal(6.5m, Convert.ToDecimal(Um(cn, "SELECT quantidade_entregue FROM entrega WHERE entrega_id = " + e.entrega_id))); // its reads don't carry it
                Crud(new RotaDAO(cn), Novo<Rota>(x => x.nome_rota = "CENTRO"), Novo<Rota>(x => x.nome_rota = "ZONA NORTE"), "rota_id", x => x.nome_rota = "CENTRO EXPANDIDO", x => x.nome_rota);
                // The DELETE removes earlier rows with this rate and CST, so the INSERT leaves
                // exactly one match, and Id returns that row's identity.
                int ecf = Id(cn, "DELETE FROM aliquota_ecf WHERE icms = 13.75 AND cod_cst = '090'; INSERT INTO aliquota_ecf (cod_aliquota_ecf, nome_aliquota_ecf, icms, cod_cst) VALUES ('T13', 'TRIBUTADO 13,75', 13.75, '090')");
                Assert.Equal(ecf, new RomaneioDAO(cn).RetornaIdEcf(13.75m, "090"));
            }
        }

        [Fact]
        public void Financeiro()
        {
            using (var cn = Abrir())
            {
                // Account plans, cost centres and payment conditions each go through the default
                // finder and the unfiltered listing.
                Crud(new PlanoContaDAO(cn), Novo<PlanoConta>(x => { x.cod_conta = "1.01"; x.descricao_conta = "RECEITAS"; x.tipo_conta = "R"; }), Novo<PlanoConta>(x => x.cod_conta = "2.01"), "plano_conta_id", x => x.descricao_conta = "RECEITAS DE VENDAS", x => x.descricao_conta);
                Crud(new CentroCustoDAO(cn), Novo<CentroCusto>(x => { x.cod_conta = "01"; x.nome_centro_custo = "LOJA"; }), Novo<CentroCusto>(x => x.cod_conta = "02"), "centro_custo_id", x => x.nome_centro_custo = "LOJA CENTRO", x => x.nome_centro_custo);
                Crud(new CondicaoPagamentoDAO(cn), Novo<CondicaoPagamento>(x => x.nome_condicao_pagamento = "30/60"), Novo<CondicaoPagamento>(), "condicao_pagamento_id", x => x.nome_condicao_pagamento = "30/60/90", x => x.nome_condicao_pagamento);
                int cli = NovaPessoa(cn, "CLIENTE FIADO");
                var dao = new ContaPagarReceberDAO(cn);
                // a carries an explicit due date and b gets today's date from Preencher. The
                // finder passes the int key with null, and the listing is filtered on the CP alias
                // by this client.
                ContaPagarReceber c = Crud(dao, Novo<ContaPagarReceber>(x => { x.tipo = "R"; x.pessoa_id = cli; x.emitente_id = cli; x.empresa_id = 1; x.valor = 100m; x.data_vencimento = new DateTime(2026, 12, 20); }),
                    Novo<ContaPagarReceber>(x => { x.tipo = "R"; x.pessoa_id = cli; x.emitente_id = cli; x.empresa_id = 1; x.valor = 50m; }),
                    "conta_pagar_receber_id", x => x.valor = 120.5m, x => x.valor, k => dao.LocalizarRegistro((int)k, null), " WHERE CP.pessoa_id = " + cli);
                // The returned row keeps a's explicit due date.
                Assert.Equal(new DateTime(2026, 12, 20), c.data_vencimento);
                // The bank account comes from raw SQL; the listing must join it to report its
                // number.
                int cb = Id(cn, "INSERT INTO conta_bancaria (numero_conta, agencia, empresa_id) VALUES ('12345', '0001', 1)");
                var mov = new ContaMovimentacaoDAO(cn);
                ContaMovimentacao m = mov.InserirRegistro(Novo<ContaMovimentacao>(x => { x.conta_bancaria_id = cb; x.empresa_id = 1; x.valor_credito = 80m; x.forma_pagamento_id = 0; }), null); // a bank entry with no payment method
                Assert.Equal(80m, mov.LocalizarRegistro(m.conta_movimentacao_id).valor_credito);
                Assert.Equal("12345", mov.TodosRegistros(" WHERE CM.conta_bancaria_id = " + cb).Single().numero_conta);
            }
        }

        [Fact]
        public void FormasPagamento_Cartoes_Pix()
        {
            using (var cn = Abrir())
            {
                var fp = new FormaPagamentoDAO(cn);
                // This finder passes the int key with null; a's commission changes from zero to
                // 1.5.
                Crud(fp, Novo<FormaPagamento>(x => { x.nome_forma_pagamento = "DINHEIRO"; x.inativo = "N"; x.destino = "1"; }), Novo<FormaPagamento>(x => { x.nome_forma_pagamento = "CARTAO"; x.destino = "2"; }), "forma_pagamento_id", x => x.comissao_venda = 1.5m, x => x.comissao_venda, k => fp.LocalizarRegistro((int)k, null));
                Crud(new BandeiraCartaoDAO(cn), Novo<BandeiraCartao>(x => { x.nome_bandeira = "VISA"; x.percentual = 2.5m; }), Novo<BandeiraCartao>(x => x.nome_bandeira = "MASTER"), "bandeira_cartao_id", x => x.prazo_recebimento = 30, x => x.prazo_recebimento);
                var vc = new VendaCartaoDAO(cn);
                // The invoice number comes from the clock and lies between 800000 and 899999; the
                // second sale uses nf + 1.
                int nf = 800000 + (int)(DateTime.Now.Ticks % 100000);
                vc.InserirRegistro(Novo<VendaCartao>(x => { x.IdNfSaida = nf; x.IdFormaPagamento = 2; x.empresa_id = 1; x.Nsu = "123456"; x.ValorParcela = 50m; x.ValorVenda = 100m; x.DataBaixa = null; }), null);
                vc.InserirRegistro(Novo<VendaCartao>(x => { x.IdNfSaida = nf + 1; x.IdFormaPagamento = 2; x.empresa_id = 1; x.ValorParcela = 10m; }), null);
                // Card sales are found by invoice id, not by their own key, and the first one must
                // return its NSU and instalment.
                VendaCartao v = vc.LocalizarRegistro(nf);
                Assert.Equal("123456", v.Nsu); Assert.Equal(50m, v.ValorParcela);
                // AtualizaDataBaixa takes the sale's own key. The reread by invoice id must show
                // the new date.
                vc.AtualizaDataBaixa(v.IdVendaCartao, new DateTime(2026, 12, 10), null);
                Assert.Equal(new DateTime(2026, 12, 10), vc.LocalizarRegistro(nf).DataBaixa);
                // ExcluirRegistro reports success with true, and the lookup then returns null.
                Assert.True(vc.ExcluirRegistro(vc.LocalizarRegistro(nf + 1)));
                Assert.Null(vc.LocalizarRegistro(nf + 1));
                var pix = new TransacaoPixDAO(cn);
                // A new GUID in "N" format, 32 hex digits, is the key the transaction is looked up
                // by.
                string uuid = Guid.NewGuid().ToString("N");
                TransacaoPix t = pix.InserirRegistro(new TransacaoPix { transacao_uuid = uuid, empresa_id = 1, terminal_id = 3, valor = 19.9m, integradora = "PSP", status = "PENDENTE", status_transacao_local = "A", sincronizado = "N", data_cadastro = DateTime.Now }, null);
                Assert.True(t.transacao_pix_id > 0);
                // The status and approval time change through AtualizarStatus with 2 as its first
                // argument. The reread by uuid must show the new status and the unchanged value.
                t.status = "APROVADA"; t.data_aprovacao = DateTime.Now; pix.AtualizarStatus(2, t);
                TransacaoPix lida = pix.LocalizarRegistro(uuid);
                Assert.Equal("APROVADA", lida.status); Assert.Equal(19.9m, lida.valor);
                Crud(new TipoVendaDAO(cn), Novo<TipoVenda>(x => x.nome_tipo_venda = "BALCAO"), Novo<TipoVenda>(x => x.nome_tipo_venda = "DELIVERY"), "tipo_venda_id", x => x.nome_tipo_venda = "BALCAO RAPIDO", x => x.nome_tipo_venda);
            }
        }

        [Fact]
        public void Caixa()
        {
            using (var cn = Abrir())
            {
                var ab = new CaixaAberturaFechamentoDAO(cn);
                // A null where skips the listing; the update sets a closing time.
                CaixaAberturaFechamento c = Crud(ab, Novo<CaixaAberturaFechamento>(x => { x.IdEmpresa = 1; x.IdTerminal = 1; x.IdOperador = 1; x.Turno = 1; }), Novo<CaixaAberturaFechamento>(x => { x.IdEmpresa = 1; x.IdTerminal = 2; x.IdOperador = 1; }),
                    "IdCaixaAberturaFechamento", x => x.HoraFechamento = new TimeSpan(18, 5, 0), x => x.HoraFechamento, null, null);
                var tu = new CaixaTurnosDAO(cn);
                // Both shifts belong to c, and b has Turno 2 and defaults elsewhere.
                CaixaTurnos t = Crud(tu, Novo<CaixaTurnos>(x => { x.IdCaixaAberturaFechamento = c.IdCaixaAberturaFechamento; x.IdTerminal = 1; x.IdOperador = 1; x.Turno = 1; }), Novo<CaixaTurnos>(x => { x.IdCaixaAberturaFechamento = c.IdCaixaAberturaFechamento; x.Turno = 2; }),
                    "IdCaixaTurnos", x => x.HoraFechamento = new TimeSpan(22, 0, 0), x => x.HoraFechamento, null, null);
                // The turn is marked as checked with two amounts, then read back through
                // VerificarConferencia.
                tu.AtualizarRegistroConferido(t.IdCaixaTurnos, 150.25m, 150m, null);
                Assert.Equal("S", tu.VerificarConferencia(t.IdCaixaTurnos).sincronizado); // conferido is handed back in sincronizado
                var mv = new CaixaMovimentoDAO(cn);
                // Two entries of 100 and 50.25 on turn t; the balance must be their sum, 150.25.
                mv.InserirRegistro(Novo<CaixaMovimento>(x => { x.IdCaixaTurnos = t.IdCaixaTurnos; x.IdTerminal = 1; x.IdFormaPagamento = 1; x.Tipo = 1; x.Valor = 100m; }), null);
                mv.InserirRegistro(Novo<CaixaMovimento>(x => { x.IdCaixaTurnos = t.IdCaixaTurnos; x.IdTerminal = 1; x.IdFormaPagamento = 1; x.Tipo = 1; x.Valor = 50.25m; }), null);
                Assert.Equal(150.25m, mv.RetornaSaldoCaixaTurno(t.IdCaixaTurnos));
            }
        }

        [Fact]
        public void Restaurante()
        {
            using (var cn = Abrir())
            {
                // st is the stored sector, and both tables below belong to it.
                Setor st = Crud(new SetorDAO(cn), Novo<Setor>(x => x.nome_setor = "SALAO"), Novo<Setor>(x => x.nome_setor = "VARANDA"), "setor_id", x => x.nome_setor = "SALAO PRINCIPAL", x => x.nome_setor);
                Crud(new MesaDAO(cn), Novo<Mesa>(x => { x.nome_mesa = "01"; x.empresa_id = 1; x.setor_id = st.setor_id; x.status_mesa = "L"; }), Novo<Mesa>(x => { x.nome_mesa = "02"; x.empresa_id = 1; x.setor_id = st.setor_id; }),
                    "mesa_id", x => x.taxa_servico = 10m, x => x.taxa_servico);
                Crud(new CardapioDAO(cn), Novo<Cardapio>(x => { x.nome_cardapio = "PIZZA"; x.preco_venda = 45m; x.unidade_medida_id = 1; }), Novo<Cardapio>(x => x.nome_cardapio = "SUCO"), "cardapio_id", x => x.preco_venda = 49.9m, x => x.preco_venda);
                var cm = new ContaMesaDAO(cn);
                // The insert must return the bill with its key, which the items below use.
                ContaMesa conta = cm.InserirRegistro(Novo<ContaMesa>(x => { x.nome_mesa = "01"; x.empresa_id = 1; x.pessoa_id = 1; x.vendedor_id = 1; x.conta_mesa_status = "A"; x.status_mesa = "O"; x.quantidade_pessoas = 2; }), null);
                Assert.True(conta.conta_mesa_id > 0);
                var it = new ContaMesaItensDAO(cn);
                int prato = NovoProduto(cn, "PIZZA G", "2000000000015", 49.9m); // items point at the product sold
                // Both items carry the product id in cardapio_id; the update adds an observation.
                Crud(it, Novo<ContaMesaItens>(x => { x.conta_mesa_id = conta.conta_mesa_id; x.cardapio_id = prato; x.quantidade = 1; x.preco_venda = 49.9m; }), Novo<ContaMesaItens>(x => { x.conta_mesa_id = conta.conta_mesa_id; x.cardapio_id = prato; x.quantidade = 2; }),
                    "conta_mesa_itens_id", x => x.observacoes = "SEM CEBOLA", x => x.observacoes, null, null);
                // The bill is read back by its key, and the two people set at insert must remain.
                Assert.Equal(2, cm.LocalizarRegistroContaMesaId(conta.conta_mesa_id).quantidade_pessoas);
            }
        }

        [Fact]
        public void Estoque()
        {
            using (var cn = Abrir())
            {
                // l is the stored location, used as the first stock place below.
                LocalEstoque l = Crud(new LocalEstoqueDAO(cn), Novo<LocalEstoque>(x => { x.nome = "DEPOSITO"; x.empresa_id = 1; }), Novo<LocalEstoque>(x => { x.nome = "LOJA"; x.empresa_id = 1; }), "local_estoque_id", x => x.nome = "DEPOSITO CENTRAL", x => x.nome);
                // The product and a second location, l2, come from raw SQL.
                int prod = NovoProduto(cn, "MACARRAO", "7891000500503", 4m), l2 = Id(cn, "INSERT INTO local_estoque (nome, empresa_id) VALUES ('VITRINE', 1)");
                var pe = new ProdutoEstoqueDAO(cn);
                // The update moves a from l to l2; the listing is filtered on this product through
                // the pe alias.
                Crud(pe, Novo<ProdutoEstoque>(x => { x.IdProduto = prod; x.IdLocalEstoque = l.local_estoque_id; x.Quantidade = 10; }), Novo<ProdutoEstoque>(x => { x.IdProduto = prod; x.IdLocalEstoque = l2; x.Quantidade = 1; }),
                    "IdProdutoEstoque", x => x.IdLocalEstoque = l2, x => x.IdLocalEstoque, null, " WHERE pe.produto_id = " + prod);
                var pv = new ProdutoValidadeDAO(cn);
                // Lot A enters 10; lot B enters 6 and then leaves 6. The total is therefore 10 + 6
                // − 6 = 10.
                pv.InserirRegistro(Novo<ProdutoValidade>(x => { x.produto_id = prod; x.empresa_id = 1; x.local_estoque_id = l.local_estoque_id; x.lote = "A"; x.data_validade = new DateTime(2027, 3, 1); x.quantidade_entrada = 10; x.quantidade_saida = 0; x.nf_entrada_id = 1; }), null);
                pv.InserirRegistro(Novo<ProdutoValidade>(x => { x.produto_id = prod; x.empresa_id = 1; x.local_estoque_id = l.local_estoque_id; x.lote = "B"; x.data_validade = new DateTime(2027, 1, 15); x.quantidade_entrada = 6; x.quantidade_saida = 0; x.nf_entrada_id = 1; }), null);
                pv.InserirRegistro(Novo<ProdutoValidade>(x => { x.produto_id = prod; x.empresa_id = 1; x.local_estoque_id = l.local_estoque_id; x.lote = "B"; x.data_validade = new DateTime(2027, 1, 15); x.quantidade_entrada = 0; x.quantidade_saida = 6; x.nf_saida_id = 1; }), null);
                Assert.Equal(10m, pv.retornaQuantidade(prod));
                Assert.Equal(new DateTime(2027, 3, 1), pv.retornaProdutoValidadeMaisAntigo(prod, l.local_estoque_id).data_validade); // lot B is used up
                // Movements of 5 and 3 at one location, the 3 dated earlier on the cutoff day. The
                // expected 5 counts only the first of them.
                TestDb.Executar(cn, "INSERT INTO movimenta_estoque (empresa_id, local_estoqueid, produto_id, quantidade, data_cadastro) VALUES " +
                    "(1, " + l.local_estoque_id + ", " + prod + ", 5, '2026-03-09 10:00'), (1, " + l.local_estoque_id + ", " + prod + ", 3, '2026-03-10 08:00')");
                Assert.Equal(5m, new ProdutoDAO(cn).RetornaEstoqueRetroativoProduto(prod, 1, l.local_estoque_id, new DateTime(2026, 3, 10, 12, 0, 0)));
                // Lots and production orders follow the default finder and listing; b sets only
                // its company.
                Crud(new LoteDAO(cn), Novo<Lote>(x => x.nome_lote = "L001"), Novo<Lote>(x => x.nome_lote = "L002"), "lote_id", x => x.nome_lote = "L001A", x => x.nome_lote);
                Crud(new ProducaoDAO(cn), Novo<Producao>(x => { x.empresa_id = 1; x.local_estoque_id = l.local_estoque_id; x.status_producao = "A"; }), Novo<Producao>(x => x.empresa_id = 1), "producao_id", x => x.observacao = "LOTE DA MANHA", x => x.observacao);
            }
        }

        [Fact]
        public void Sped()
        {
            using (var cn = Abrir())
            {
                // cod_genero_sped is text, so Crud's key check only needs the two codes to differ.
                Crud(new GeneroSpedDAO(cn), Novo<GeneroSped>(x => { x.cod_genero_sped = "09"; x.nome_genero_sped = "CAFE"; }), Novo<GeneroSped>(x => x.cod_genero_sped = "17"), "cod_genero_sped", x => x.nome_genero_sped = "CAFE, CHA E MATE", x => x.nome_genero_sped);
                // SPED lines are stored whole, and the update rewrites the text of a's line.
                Crud(new RegistroSpedDAO(cn), Novo<RegistroSped>(x => { x.empresa_id = 1; x.registro = "C100"; x.linha = "|C100|0|1|"; }), Novo<RegistroSped>(x => { x.empresa_id = 1; x.registro = "C170"; }), "registro_sped_id", x => x.linha = "|C100|1|0|", x => x.linha);
                Crud(new AjusteApuracaoDAO(cn), Novo<AjusteApuracao>(x => { x.empresa_id = 1; x.valor = 10m; }), Novo<AjusteApuracao>(x => x.empresa_id = 1), "ajuste_apuracao_id", x => x.valor = 12.34m, x => x.valor);
            }
        }

        [Fact]
        public void Farmacia()
        {
            using (var cn = Abrir())
            {
                int prod = NovoProduto(cn, "DIPIRONA", "7891000600600", 9m);
                // A medicine row for the product, using the smallest unit.
                TestDb.Executar(cn, "INSERT INTO produto_medicamento (produto_id, registro_ms, unidade_medida_id) SELECT " + prod + ", '1057300020011', MIN(unidade_medida_id) FROM unidade_medida");
                // Both SNGPC movements are for the same product in different lots; the update sets
                // the patient's name.
                Crud(new SNGPC_MovimentoDAO(cn), Novo<SNGPC_Movimento>(x => { x.produto_id = prod; x.empresa_id = 1; x.lote = "A1"; x.quantidade = 2; }), Novo<SNGPC_Movimento>(x => { x.produto_id = prod; x.empresa_id = 1; x.lote = "A2"; }),
                    "sngpc_movimento_id", x => x.nome_paciente = "MARIA", x => x.nome_paciente);
                Crud(new SNGPC_InventarioDAO(cn), Novo<SNGPC_Inventario>(x => { x.produto_id = prod; x.empresa_id = 1; x.quantidade = 30; }), Novo<SNGPC_Inventario>(x => { x.produto_id = prod; x.empresa_id = 1; }),
                    "sngpc_inventario_id", x => x.quantidade = 28, x => x.quantidade);
                Crud(new FarmaciaPopularDAO(cn), Novo<FarmaciaPopular>(x => { x.empresa_id = 1; x.cpf = "52998224725"; x.total = 20m; }), Novo<FarmaciaPopular>(x => x.empresa_id = 1), "farmacia_popular_id", x => x.crm = "12345", x => x.crm);
                var itens = new FarmaciaPopularItensDAO(cn);
                // The item insert returns the model with its key. The update changes the requested
                // quantity from 2 to 3, which the reread must show.
                var item = itens.InserirRegistro(new FarmaciaPopularItens { farmacia_popular_id = 1, produto_id = prod, preco_venda = 9m, quantidade_solicitada = 2m }, null);
                item.quantidade_solicitada = 3m; item.usuario_alteracao_id = 1;
                itens.AtualizarRegistro(item, null);
                Assert.Equal(3m, itens.LocalizarRegistro(item.farmacia_popular_itens_id).quantidade_solicitada);
            }
        }

        [Fact]
        public void Gado()
        {
            using (var cn = Abrir())
            {
                // POJOS.Gado is written out because this class has a method named Gado, which the
                // plain name would resolve to.
                Crud(new GadoDAO(cn), Novo<POJOS.Gado>(x => { x.nome_gado = "MIMOSA"; x.valor = 3500m; }), Novo<POJOS.Gado>(x => x.nome_gado = "ESTRELA"), "gado_id", x => x.valor = 3800m, x => x.valor);
                int boi = NovoProduto(cn, "BOI CASADO", "2000000000022", 20m), perda = NovoProduto(cn, "PERDA DESOSSA", "2000000000039", 0m);
                var pb = new ProdutoPartesBoiDAO(cn);
                // Two parts for the ox product: the loss product at 3 and the ox itself at 50.
                pb.InserirRegistro(new ProdutoPartesBoi { produto_id = boi, produto_id2 = perda, porcentagem = 3m }); pb.InserirRegistro(new ProdutoPartesBoi { produto_id = boi, produto_id2 = boi, porcentagem = 50m });
                // Ids come from the grid's first column in ascending order, which puts the
                // earlier-inserted loss row in partes[0] and the 50 row in partes[1].
                int[] partes = pb.getDataTable(boi).Rows.Cast<DataRow>().Select(r => (int)r[0]).OrderBy(x => x).ToArray(); // its screen reloads the grid
                Assert.Equal(2, partes.Length);
                // Update by key alone: the loss row gets 4.5, and its lookup must name the loss
                // product in Descricao.
                pb.AtualizarRegistro(new ProdutoPartesBoi { produto_partes_boi_id = partes[0], produto_id2 = perda, porcentagem = 4.5m });
                Assert.Equal("PERDA DESOSSA", pb.LocalizarRegistro(partes[0]).Descricao);
                // Deleting the 50 row leaves only the loss row, so the total losses must equal its
                // 4.5.
                Assert.True(pb.ExcluirRegistro(new ProdutoPartesBoi { produto_partes_boi_id = partes[1] }));
                Assert.Null(pb.LocalizarRegistro(partes[1]));
                Assert.Equal(4.5m, new ProdutoPartesBoiDAO(cn).RetornaTotalPerdas_partesboi(boi));
                // Breeds, coats, pastures and blood grades go through the default Crud flow.
                Crud(new RacaDAO(cn), Novo<Raca>(x => x.nome_raca = "NELORE"), Novo<Raca>(x => x.nome_raca = "GIROLANDO"), "raca_id", x => x.qtde_dias_gestacao = 290, x => x.qtde_dias_gestacao);
                Crud(new PelagemDAO(cn), Novo<Pelagem>(x => x.nome_pelagem = "BRANCA"), Novo<Pelagem>(), "pelagem_id", x => x.nome_pelagem = "MALHADA", x => x.nome_pelagem);
                Crud(new PastoDAO(cn), Novo<Pasto>(x => { x.nome_pasto = "RETIRO"; x.empresa_id = 1; }), Novo<Pasto>(x => x.empresa_id = 1), "pasto_id", x => x.nome_pasto = "RETIRO NOVO", x => x.nome_pasto);
                Crud(new GrauSangueDAO(cn), Novo<GrauSangue>(x => x.nome_grau_sangue = "PO"), Novo<GrauSangue>(), "grau_sangue_id", x => x.nome_grau_sangue = "3/4", x => x.nome_grau_sangue);
            }
        }

        [Fact]
        public void Locacao_Salas()
        {
            using (var cn = Abrir())
            {
                var dao = new LocadorDAO(cn);
                Crud(dao, Novo<Locador>(x => { x.nome_locador = "ANA"; x.uf = "SP"; }), Novo<Locador>(x => x.nome_locador = "BIA"), "locador_id", x => x.telefone = "11988887777", x => x.telefone);
                // Rooms have their own methods on LocadorDAO; the second room's key must exceed
                // the first's.
                Sala a = dao.InserirRegistroSala(Novo<Sala>(x => x.nome_sala = "SALA 1")), b = dao.InserirRegistroSala(Novo<Sala>(x => x.nome_sala = "SALA 2"));
                Assert.True(b.sala_id > a.sala_id);
                // The update of a's note is read back by key, then b's delete returns true and its
                // lookup returns null.
                a.observacao = "COM PROJETOR"; dao.AtualizarRegistroSala(a);
                Assert.Equal("COM PROJETOR", dao.LocalizarRegistroSala(a.sala_id).observacao);
                Assert.True(dao.ExcluirRegistroSala(b));
                Assert.Null(dao.LocalizarRegistroSala(b.sala_id));
            }
        }

        [Fact]
        public void Backup_Configuracao()
        {
            using (var cn = Abrir())
            {
                var be = new BackupEmpresaDAO(cn);
                // The first row sets name, flag, interval and company; the second sets only its
                // name.
                be.InserirRegistro(Novo<BackupEmpresa>(x => { x.NomeBanco = "erp_a"; x.Ativo = true; x.IntervaloMinutos = 60; x.EmpresaId = 2; })); be.InserirRegistro(Novo<BackupEmpresa>(x => x.NomeBanco = "erp_b"));
                // Ordering by name puts erp_a's id first and erp_b's second.
                int[] ids = be.TodosRegistros(" WHERE nome_banco LIKE 'erp_%' ORDER BY nome_banco").Select(x => x.backup_empresa_id).ToArray();
                BackupEmpresa a = be.LocalizarRegistro(ids[0]);
                Assert.Equal("erp_a", a.NomeBanco); Assert.True(a.Ativo);
                Assert.Equal(2, Convert.ToInt32(Um(cn, "SELECT empresa_id FROM backup_empresa WHERE backup_empresa_id = " + ids[0]))); // the model's company is stored
                // The retention days change through the update, which is then checked against a
                // fresh read.
                a.DiasRetencao = 15; be.AtualizarRegistro(a);
                Assert.Equal(15, be.LocalizarRegistro(ids[0]).DiasRetencao);
                Assert.Equal(60, be.LocalizarRegistro(ids[0]).IntervaloMinutos); // the update keeps the interval the row was found with
                Assert.True(be.ExcluirRegistro(be.LocalizarRegistro(ids[1])));
                Assert.Null(be.LocalizarRegistro(ids[1]));
                var cb = new ConfigBackupDAO(cn);
                // The insert returns the configuration with its key. Later the hour is updated and
                // found in the unfiltered list by that key.
                ConfigBackup c = cb.InserirRegistro(Novo<ConfigBackup>(x => { x.caminho_servidor = "/srv/backup"; x.backup_minutos = 30; }));
                c.backup_diario_hora = 22; cb.AtualizarRegistro(c);
                Assert.Equal(22, cb.TodosRegistros("").Single(x => x.config_backup_id == c.config_backup_id).backup_diario_hora);
                // Both backup locations belong to c; the update changes a's path.
                Crud(new ConfigBackupLocalDAO(cn), Novo<ConfigBackupLocal>(x => { x.config_backup_id = c.config_backup_id; x.local = "/mnt/a"; }), Novo<ConfigBackupLocal>(x => { x.config_backup_id = c.config_backup_id; x.local = "/mnt/b"; }),
                    "config_backup_local_id", x => x.local = "/mnt/c", x => x.local);
            }
        }

        [Fact]
        public void Sincronizacao()
        {
            using (var cn = Abrir())
            {
                var dao = new CargaStatusTerminalDAO(cn);
                // Two terminals get a status row, one of them with ERRO and a message.
                dao.GravarStatus(new CargaStatusTerminal { terminal_id = 31, empresa_id = 1, nome_terminal = "PDV31", tipo = "PRODUTO", status = "OK", arquivo = "p.json", qtd_registros = 120, mensagem = "", data_processamento = DateTime.Now });
                dao.GravarStatus(new CargaStatusTerminal { terminal_id = 32, empresa_id = 1, nome_terminal = "PDV32", tipo = "PRODUTO", status = "ERRO", arquivo = "p.json", qtd_registros = 0, mensagem = "FALHA", data_processamento = DateTime.Now });
                // The later write of 25 replaces 10. A terminal that was never written reads back
                // as 0.
                dao.GravarUltimoSeq(31, 1, 10); dao.GravarUltimoSeq(31, 1, 25);
                Assert.Equal(25, dao.LerUltimoSeq(31));
                Assert.Equal(0, dao.LerUltimoSeq(33));
                var dia = new DateTime(2026, 12, 1, 8, 30, 0);
                // The stored synchronisation time must come back exactly, minutes included.
                dao.GravarUltimaSincronizacao(31, 1, dia);
                Assert.Equal(dia, dao.LerUltimaSincronizacao(31));
                Assert.Contains(dao.TodosRegistros(1), x => x.terminal_id == 32 && x.status == "ERRO");
                // The server clock must be within five minutes of the test machine's clock.
                Assert.True(Math.Abs((dao.DataHoraServidor() - DateTime.Now).TotalMinutes) < 5);
            }
        }

        [Fact]
        public void WhatsApp_IA_Consultas()
        {
            using (var cn = Abrir())
            {
                // Makes sure nature id 13 exists through an explicit identity insert and clears
                // company 77's invoices. It then adds four: 100 and 200.5 with status_sefaz 100 on
                // the first and second days, 999 with 101 on the first day, and 50 on the third
                // day.
                TestDb.Executar(cn, "IF NOT EXISTS (SELECT 1 FROM natureza_operacao WHERE natureza_operacao_id = 13) BEGIN SET IDENTITY_INSERT natureza_operacao ON; INSERT INTO natureza_operacao (natureza_operacao_id, nome_natureza, tipo) VALUES (13, 'VENDA', 'S'); SET IDENTITY_INSERT natureza_operacao OFF; END; " +
                    "DELETE FROM nf_saida WHERE empresa_id = 77; " +
                    "INSERT INTO nf_saida (pessoa_id, empresa_id, natureza_operacao_id, status_nf_saida, status_sefaz, data_saida, valor_nf) VALUES (1, 77, 13, 'F', 100, '2026-11-10 10:00', 100), (1, 77, 13, 'F', 100, '2026-11-11 23:59', 200.5), (1, 77, 13, 'F', 101, '2026-11-10', 999), (1, 77, 13, 'F', 100, '2026-11-12', 50)");
                // The period runs from the first day to the second day at 15:30. The expected
                // 300.5 is 100 + 200.5 over 2 notes, with an average of 150.25. The 200.5 note at
                // 23:59 counts even though it is past 15:30; the 101 note and the third-day note
                // are left out.
                WhatsAppVendaResumo r = new ConsultaVendasWhatsAppDAO(cn).FaturamentoPeriodo(new DateTime(2026, 11, 10), new DateTime(2026, 11, 11, 15, 30, 0), 77);
                Assert.Equal(300.5m, r.valor_total); Assert.Equal(2, r.qtde_notas); Assert.Equal(150.25m, r.ticket_medio);
                var ia = new IAMapeamentoProdutoDAO(cn);
                // The supplier's earlier mappings are deleted so only the two below exist.
                TestDb.Executar(cn, "DELETE FROM ia_mapeamento_produtos WHERE fornecedor_id = 5");
                int prod = NovoProduto(cn, "DETERGENTE", "7891000700707", 2.5m);
                IAMapeamentoProduto m = ia.InserirRegistro(new IAMapeamentoProduto { fornecedor_id = 5, produto_id = prod, ean_fornecedor = "7891000700707", codigo_fornecedor = "DT01", descricao_fornecedor = "DETERG 500ML", origem = "IA", confianca = 0.9m }, null);
                ia.InserirRegistro(new IAMapeamentoProduto { fornecedor_id = 5, produto_id = prod, ean_fornecedor = "", codigo_fornecedor = "DT02", descricao_fornecedor = "DETERG CX", origem = "IA", confianca = 0.5m }, null);
                // One use is counted and the mapping confirmed; the lookup by supplier code must
                // then show one use and the confirmation.
                ia.IncrementarUso(m.id, null); ia.ConfirmarMapeamento(m.id, null);
                IAMapeamentoProduto achado = ia.BuscarPorCodigoFornecedor(5, "DT01");
                Assert.Equal(prod, achado.produto_id); Assert.Equal(1, achado.vezes_utilizado); Assert.True(achado.confirmado_por_usuario);
                // The lookup by the supplier's EAN must return the first mapping; the second has
                // an empty EAN.
                Assert.Equal(m.id, ia.BuscarPorEan(5, "7891000700707").id);
            }
        }

        [Fact]
        public void Infraestrutura_UteisDAO()
        {
            using (var cn = Abrir())
            {
                // The tables list must include produto in any letter case. Inserting one bank must
                // raise banco's count by exactly one.
                var dao = new UteisDAO(cn);
                Assert.Contains(dao.ListarTabelas().Rows.Cast<DataRow>(), r => string.Equals(r["TABLE_NAME"].ToString(), "produto", StringComparison.OrdinalIgnoreCase));
                int antes = dao.TotalRegistros("banco");
                new BancoDAO(cn).InserirRegistro(Novo<Banco>(x => x.codbanco = "341"), null);
                Assert.Equal(antes + 1, dao.TotalRegistros("banco"));
                // _GenericDAO runs a raw SELECT into a DataTable, whose first cell must hold the
                // inserted code.
                DataTable t = new _GenericDAO(cn).GetDataTable("SELECT codbanco FROM banco WHERE codbanco = '341'");
                Assert.Equal("341", t.Rows[0][0]);
            }
        }

        // ---- rules the flows rest on ----

        [Fact]
        public void Identidade_Explicita_Com_IDENTITY_INSERT_E_Sequencia_Ressincronizada()
        {
            using (var cn = Abrir())
            {
                var dao = new GrupoDAO(cn);
                // One hundred above the current largest key, so no existing row can hold it.
                int id = Convert.ToInt32(Um(cn, "SELECT ISNULL(MAX(grupo_id), 0) + 100 FROM grupo"));
                // The finally block restores the static flag even when the insert throws, so no
                // later insert in the process keeps explicit keys.
                try
                {
                    ConexaoSql.DesativarAutoIncrementoPM = true; // the migration path: keys come from the source system
                    dao.InserirRegistro(Novo<Grupo>(g => { g.grupo_id = id; g.nome_grupo = "MIGRADO"; g.empresa_id = 1; }), null);
                }
                finally { ConexaoSql.DesativarAutoIncrementoPM = false; }
                Assert.Equal("MIGRADO", dao.LocalizarRegistro(id).nome_grupo);
                // A normal insert afterwards must get a key above the explicit one, so the
                // identity has to move past it.
                Grupo novo = dao.InserirRegistro(Novo<Grupo>(g => { g.nome_grupo = "NOVO"; g.empresa_id = 1; }), null);
                Assert.True(novo.grupo_id > id);
                // The same explicit-key path is checked on banco, again one hundred above its
                // largest key.
                int banco = Convert.ToInt32(Um(cn, "SELECT ISNULL(MAX(banco_id), 0) + 100 FROM banco"));
                try
                {
                    ConexaoSql.DesativarAutoIncrementoPM = true;
                    new BancoDAO(cn).InserirRegistro(Novo<Banco>(x => { x.banco_id = banco; x.codbanco = "237"; x.nome_banco = "MIGRADO"; }), null);
                }
                finally { ConexaoSql.DesativarAutoIncrementoPM = false; }
                Assert.Equal("MIGRADO", new BancoDAO(cn).LocalizarRegistro(banco).nome_banco);
            }
        }

        [Fact]
        public void Upsert_Com_ROWCOUNT_Atualiza_Ou_Insere()
        {
            using (var cn = Abrir())
            {
                var dao = new EtiquetaConfigDAO(cn);
                // InserirModelo returns the new model id, which both languages' configurations
                // below share.
                int modelo = dao.InserirModelo("GONDOLA 3 COL", 1, null);
                dao.AtualizarOuInserirConfig(new EtiquetaConfig { etiquetas_modelo_id = modelo, linguagem = "PPLA", linha = "L1", tamanho_descricao = 20, descricao_quebra_linha = "N" }, null);
                dao.AtualizarOuInserirConfig(new EtiquetaConfig { etiquetas_modelo_id = modelo, linguagem = "PPLA", linha = "L2", tamanho_descricao = 32, descricao_quebra_linha = "S" }, null);
                dao.AtualizarOuInserirConfig(new EtiquetaConfig { etiquetas_modelo_id = modelo, linguagem = "ZPL", linha = "Z1", tamanho_descricao = 10, descricao_quebra_linha = "N" }, null);
                // Two PPLA calls and one ZPL call leave two rows, so the second PPLA call updated
                // the first instead of adding one.
                Assert.Equal(2, Convert.ToInt32(Um(cn, "SELECT COUNT(*) FROM etiqueta_config WHERE etiquetas_modelo_id = " + modelo)));
                // LocalizarRegistro takes a full SELECT; the PPLA row must carry the second call's
                // L2 and 32.
                EtiquetaConfig e = dao.LocalizarRegistro("SELECT etiqueta_config_id, linha, tamanho_descricao, descricao_quebra_linha FROM etiqueta_config WHERE etiquetas_modelo_id = " + modelo + " AND linguagem = 'PPLA'");
                Assert.Equal("L2", e.linha); Assert.Equal(32, e.tamanho_descricao);
            }
        }

        // ---- a new database holds every table the code reads but does not create itself ----

        const string Tabelas = "produto nf_saida produto_custo pessoa nf_saida_itens nf_entrada_itens conta_pagar_receber nf_entrada conta_movimentacao plano_conta produto_estoque " +
            "nf_saida_xml unidade_medida grupo tipo_piscofins mesa login empresa caixa_abertura_fechamento caixa_movimento aliquota_ecf produto_validade " +
            "caixa_turnos natureza_operacao conta_mesa_itens conta_mesa pessoa_documento forma_pagamento local_estoque nf_saida_pagamentos pessoa_endereco cidade " +
            "pessoa_venda venda_cartao pre_venda_item cst_piscofins cardapio_produto sngpc_movimento produto_ean produto_kit conta_pagar_receber_rateio " +
            "grade_movimento manifestacao_nota terminal plano_conta_contabil produto_tributacao caixa_forma_pagamentos permissoes promocao cardapio transacao_tef " +
            "config bandeira_cartao produtos_promocao cfop conta_mesa_adiantamento cotacao_fornecedor nf_saida_manifesto_documento transferencia auditoria " +
            "balanco_produto cardapio_impressora carga_status_terminal cest cotacao_fornecedor_produto nf_saida_conhecimento_frete pedido_compra producao " +
            "producao_item producao_item_insumos registro_sped sngpc_inventario transferencia_itens movimenta_estoque secao produto_promocao_combo " +
            "caixa_turnos_cancelamneto_nfce_aberto comandas ibpt natureza_receita_sped pagamento_forma pessoa_vale_credito recebimento_forma categoria entrega " +
            "estado etiqueta_config impressora pais pessoa_contato pessoa_grupo_comissao pre_venda_pagamentos produto_medicamento produto_partes_boi " +
            "scantech_promocao terminal_configuracao menu_permissao forma_pagamento_cartao banco nf_saida_itens_producao balanco cenario cfop_credito_pis_cofins " +
            "controle_perda cor devolucao empresa_contabilidade ia_mapeamento_produtos ncm nf_saida_nota_gerada pessoa_cartao_fidelidade pre_venda " +
            "produto_ficha_tecnica produto_grade rota sped_filial valida_registro_m105 backup_empresa locador_movimento_hora locador_venda_hora " +
            "caixa_turnos_fechamento inventario_produto pessoa_informacao produto_alteracao_preco anp centro_custo centro_receita condicao_pagamento_prazo " +
            "cotacao_produto cst departamento devolucao_itens gado grade_nfce historico_atualizacoes login_senhas motorista natureza_operacao_cfop " +
            "nf_saida_manifesto_documento_contratante orcamento_grade ordem_servico_item pessoa_cartao pre_venda_fatura pre_venda_grade " +
            "produto_promocao_combo_rateio_temp produto_promocao_combo_temp produto_recontagem_estoque sincronizacao_pendente sngpc_remessa tabelas_sped_historico " +
            "tarefa_executada tipo_venda transacao_pix validacaocstcfop produto_cartao_desconto agenda_sala caixa_fechamento locador sala tipo_documento " +
            "acompanhamento agenda_telefonica agendador_tarefa ajuste_apuracao associar_produto_temp centro_custo_contabil cfop_devolucao clt_v2_coleta_importada " +
            "condicao_pagamento config_backup config_backup_local consulta_sql convenio credito_pressumido_estoque cst_ipi emitente enquadramento_ipi entrega_item " +
            "etiquetas_modelo familia_preco farmacia_popular farmacia_popular_itens filasyncnuvem forma_pagamento_nfe genero_sped grau_sangue grupo_tributacao " +
            "historico historico_transferencia_mesa historico_transferencia_mesa_itens ia_interpretacao_cache ia_log_processamento inventario local_pagamento lote " +
            "ncm_nao_tributado nf_entrada_conhecimento_frete nf_saida_documentos_referenciados nf_saida_entrega nf_saida_manifesto_documento_carregamento " +
            "nf_saida_manifesto_documento_cte nf_saida_manifesto_documento_descarregamento nf_saida_manifesto_documento_motorista " +
            "nf_saida_manifesto_documento_pagamento nf_saida_manifesto_documento_percurso nf_saida_manifesto_documento_veiculo nf_saida_transportador operacao " +
            "pagamento pasto pelagem pessoa_dado_bancario pessoa_representante produto_semelhantes produto_tabela_nutricional produto_tabela_preco " +
            "produto_tributacao_icms_estado raca ramo_atividade registro_1600 romaneio setor teste_form tipo_credito_pis_cofins_apuracao tipo_produto_sped " +
            "tipo_venda_forma_pagamento trib_beneficio trib_cclasstrib trib_cst trib_regime_especial troca_produto_fornecedor veiculo cotacao devolucao_fatura " +
            "familia_preco_produto filasyncnuvemstatus formata_grade nf_saida_eventos nf_saida_itens_estoque_adicional produtoestoquesnapshotmercadapp " +
            "registro_0205 conta_bancaria subgrupo ajuste cest_sped credito_pis_cofins ia_configuracao merca_facil_pedido nf_saida_conhecimento_frete_xml " +
            "nf_saida_manifesto_documento_pagamento_banco nf_saida_manifesto_documento_pagamento_fatura nf_saida_manifesto_documento_xml permissao_modelo " +
            "conta_mesa_itens_cancelados balanco_estoque bandeira_sitef nf_entrada_pagamentos produto_tributacao_entrada scantech_promocao_detalhe " +
            "scantech_promocao_detalhe_condicoes scantech_promocao_detalhe_condicoes_itens balancoproduto bandeira_nfe natureza_base_calculo_pis_cofins " +
            "nf_saida_xml_temp ordem_servico produtos remessa_enviada scantech_promocao_detalhe_beneficios scantech_promocao_detalhe_beneficios_itens status_sefaz " +
            "tabela_preco tipo_credito_pis_cofins video_aula nf_saida_buyhelp grupo_usuario grupo_usuario_permissao backup_configuracao backup_execucao " +
            "backup_fila_upload conta_mesa_pagamentos ";

        [Fact]
        public void Banco_Novo_Tem_Todas_As_Tabelas()
        {
            // Uses a separate database, erp_dao_tabelas, so the other tests' seeding does not
            // affect the probe.
            using (var cn = Abrir("erp_dao_tabelas"))
            {
                var faltando = new List<string>();
                // Splits Tabelas on spaces, and RemoveEmptyEntries drops the piece after the
                // trailing space. Each name is probed with SELECT TOP 1 *, and a SqlException
                // marks it missing. Collecting every miss lets one failure list all missing
                // tables, while any other exception stops the test.
                foreach (string t in Tabelas.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    try { Um(cn, "SELECT TOP 1 * FROM " + t); } catch (SqlException) { faltando.Add(t); }
                Assert.Empty(faltando);
            }
        }
    }
}
