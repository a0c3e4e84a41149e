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
    /// <summary>008_DAO groups (shared/gaps/dao_domains.txt) against the SQL Server stand-in, database erp_dao; each test seeds its own rows.</summary>
    public partial class DaoTests
    {
        static SqlConnection Abrir(string banco = "erp_dao")
        {
            SqlConnection cn = TestDb.Abrir(banco);
            ConexaoSql.SetarConexao = "1";
            ConexaoSql.DesativarAutoIncrementoPM = false;
            return cn;
        }

        static object Um(SqlConnection cn, string sql)
        {
            using (var cmd = new SqlCommand(sql, cn)) return cmd.ExecuteScalar();
        }

        static int Id(SqlConnection cn, string insert) => Convert.ToInt32(Um(cn, insert + "; SELECT CAST(SCOPE_IDENTITY() AS int)"));

        /// <summary>A model as a screen fills it: text flags "N", dates today, nested POJOs filled one level down.</summary>
        static T Novo<T>(Action<T> set = null) where T : new()
        {
            var o = new T();
            Preencher(o, 1);
            set?.Invoke(o);
            return o;
        }

        static void Preencher(object o, int nivel)
        {
            foreach (var p in o.GetType().GetProperties().Where(p => p.CanWrite && p.CanRead && p.GetIndexParameters().Length == 0))
            {
                Type t = p.PropertyType; object v = p.GetValue(o);
                if (t == typeof(string) && v == null) p.SetValue(o, "N");
                else if (t == typeof(DateTime) && (DateTime)v == DateTime.MinValue) p.SetValue(o, DateTime.Today);
                else if (nivel > 0 && v == null && t.IsClass && t.Namespace == "POJOS" && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object n = Activator.CreateInstance(t); Preencher(n, nivel - 1); p.SetValue(o, n);
                }
            }
        }

        static object Chamar(object dao, string nome, params object[] args)
        {
            MethodInfo m = dao.GetType().GetMethods().Where(x => x.Name == nome && x.GetParameters().Length >= args.Length
                    && x.GetParameters().Take(args.Length).Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(b => b)
                    && x.GetParameters().Skip(args.Length).All(p => !p.ParameterType.IsValueType || p.ParameterType == typeof(bool)))
                .OrderBy(x => x.GetParameters().Length).First();
            object[] todos = m.GetParameters().Select((p, i) => i < args.Length ? args[i] : p.ParameterType == typeof(bool) ? (object)false : p.ParameterType == typeof(object[]) ? new object[0] : null).ToArray();
            try { return m.Invoke(dao, todos); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        static int Chave(object o, string chave) => Convert.ToInt32(o.GetType().GetProperty(chave).GetValue(o));

        /// <summary>The CRUD flow of a DAO as its screen runs it: insert a and b, update a, list, find, delete b.
        /// Returns a as found after the update.</summary>
        static T Crud<T>(object dao, T a, T b, string chave, Action<T> altera, Func<T, object> lido, Func<object, T> localizar = null, string where = "")
        {
            Chamar(dao, "InserirRegistro", a); Chamar(dao, "InserirRegistro", b);
            int ia = Chave(a, chave), ib = Chave(b, chave);
            Assert.True(ia > 0 && ib > ia, chave + " " + ia + " " + ib);
            localizar = localizar ?? (k => (T)Chamar(dao, "LocalizarRegistro", new object[] { new object[] { k } }));
            altera(a);
            Chamar(dao, "AtualizarRegistro", a);
            if (where != null)
            {
                var ids = ((IEnumerable)Chamar(dao, "TodosRegistros", where)).Cast<object>().Select(x => Chave(x, chave)).ToList();
                Assert.Contains(ia, ids); Assert.Contains(ib, ids);
            }
            T achado = localizar(ia);
            Assert.Equal(lido(a), lido(achado));
            Chamar(dao, "ExcluirRegistro", b);
            Assert.Null(localizar(ib));
            return achado;
        }

        // ---- issue 5: DB.ConexaoSql with real DAO classes ----

        [Fact]
        public void ConexaoSql_Dao_Identidade_Leitura_Tipada_Rollback_E_Erro()
        {
            using (var cn = Abrir())
            {
                var dao = new GrupoDAO(cn);
                Grupo g = dao.InserirRegistro(new Grupo { empresa_id = 1, nome_grupo = "BEBIDAS", exiber_cardapio = "S", margem_padrao = 35.5m, comissao_venda = 2.25m, usuario_cadastro_id = 1 });
                Assert.True(g.grupo_id > 0);
                Grupo lido = dao.LocalizarRegistro(g.grupo_id);
                Assert.Equal("BEBIDAS", lido.nome_grupo);
                Assert.Equal(35.5m, lido.margem_padrao);
                Assert.Equal(2.25m, lido.comissao_venda);
                Assert.Equal("S", lido.exiber_cardapio);
                Assert.Equal(1, lido.empresa_id);

                SqlTransaction tran = cn.BeginTransaction();
                Grupo t = dao.InserirRegistro(new Grupo { empresa_id = 1, nome_grupo = "DESFEITO", exiber_cardapio = "N" }, tran);
                Assert.NotNull(dao.LocalizarRegistro(t.grupo_id, tran));
                tran.Rollback();
                Assert.Null(dao.LocalizarRegistro(t.grupo_id));

                var erro = Assert.Throws<SqlException>(() => new CategoriaDAO(cn).TodosRegistros(" WHERE coluna_que_nao_existe = 1").ToList());
                Assert.NotEqual(0, erro.Number);
                Assert.Equal("BEBIDAS", dao.LocalizarRegistro(g.grupo_id).nome_grupo); // the connection stays usable
            }
        }

        // ---- groups ----

        [Fact]
        public void Produtos()
        {
            using (var cn = Abrir())
            {
                var dao = new ProdutoDAO(cn);
                Produto a = Novo<Produto>(p => { p.nome_produto = "CAFE 500G"; p.ean_principal = "7890000000017"; p.inativo = "N"; p.produto_uso = "N"; p.ProdutoCusto.preco_venda = 12.9m; });
                Produto b = Novo<Produto>(p => { p.nome_produto = "ACUCAR 1KG"; p.ean_principal = "7890000000024"; });
                Crud(dao, a, b, "produto_id", p => p.nome_produto = "CAFE 1KG", p => p.nome_produto,
                    k => dao.LocalizarRegistro(k == (object)a.produto_id ? a.ean_principal : b.ean_principal, "ean_principal", null, 1, false), null);
                var ean = new ProdutoEanDao(cn);
                Crud(ean, new ProdutoEan { produto_id = a.produto_id, ean = "7891", descricao = "CX" }, new ProdutoEan { produto_id = a.produto_id, ean = "7892", descricao = "UN" },
                    "produto_ean_id", e => e.descricao = "FARDO", e => e.descricao, k => ean.LocalizarRegistroID(k.ToString(), null));
                Assert.Equal("FARDO", ean.LocalizarRegistro("7891", null).descricao);
                Crud(new CorDAO(cn), Novo<Cor>(c => c.nome_cor = "AZUL"), Novo<Cor>(c => c.nome_cor = "VERDE"), "cor_id", c => c.nome_cor = "ANIL", c => c.nome_cor);
                Crud(new UnidadeMedidaDAO(cn), Novo<UnidadeMedida>(u => u.sigla = "CX12"), Novo<UnidadeMedida>(u => u.sigla = "PC"), "unidade_medida_id", u => u.sigla = "CX6", u => u.sigla);
            }
        }

        [Fact]
        public void Classificacao()
        {
            using (var cn = Abrir())
            {
                Crud(new GrupoDAO(cn), Novo<Grupo>(g => { g.nome_grupo = "LATICINIOS"; g.empresa_id = 1; }), Novo<Grupo>(g => { g.nome_grupo = "FRIOS"; g.empresa_id = 1; }), "grupo_id", g => g.margem_padrao = 20, g => g.margem_padrao);
                Crud(new SecaoDAO(cn), Novo<Secao>(s => s.nome_secao = "MERCEARIA"), Novo<Secao>(s => s.nome_secao = "PADARIA"), "secao_id", s => s.nome_secao = "ACOUGUE", s => s.nome_secao);
                Crud(new CategoriaDAO(cn), Novo<Categoria>(), Novo<Categoria>(), "categoria_id", c => c.nome_categoria = "PREMIUM", c => c.nome_categoria);
                Crud(new DepartamentoDAO(cn), Novo<Departamento>(), Novo<Departamento>(), "departamento_id", d => d.nome_departamento = "ALIMENTOS", d => d.nome_departamento);
            }
        }
    }
}
