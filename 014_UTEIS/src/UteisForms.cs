using DAO;
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace UTEIS
{
    /// <summary>
    /// Rotinas comuns das telas e serviços: logs, data/hora do servidor, consultas rápidas,
    /// permissões, validações e formatações, e a cifra das chaves de API.
    /// </summary>
    public class UteisForms
    {
        #region Atributos
        private SqlConnection _connection;

        /// <summary>Texto do andamento de um processamento longo, lido pela tela que o exibe.</summary>
        public static string _MensagemProcessamento = "";

        /// <summary>Valor de cada membro antes da primeira vez que ConfiguracoesSistema o atribuiu.</summary>
        private static readonly Dictionary<MemberInfo, object> _valoresAntesDaConfig = new Dictionary<MemberInfo, object>();
        #endregion

        public UteisForms(SqlConnection connection)
        {
            this._connection = connection;
        }

        #region Logs
        /// <summary>Acrescenta ao arquivo uma linha com data/hora e a mensagem; falha de gravação não interrompe quem chamou.</summary>
        public static void ArquivoLog(string Arquivo, string Mensagem)
        {
            try
            {
                // Os caminhos do código usam '\'; fora do Windows passam a usar o separador local.
                string arq = Arquivo.Replace('\\', Path.DirectorySeparatorChar);
                string pasta = Path.GetDirectoryName(arq);
                if (!string.IsNullOrEmpty(pasta)) Directory.CreateDirectory(pasta);
                File.AppendAllText(arq, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " - " + Mensagem + Environment.NewLine);
            }
            catch { }
        }

        /// <summary>Registra um erro de tela/método no log de erros do dia.</summary>
        public static void ArquivoLogErros(string NomeTela, string NomeMetodo, string Erro)
        {
            ArquivoLog(Application.StartupPath + "\\log_dia\\LogErros-" + DateTime.Now.ToString("ddMMyyyy") + ".txt",
                "Tela: " + NomeTela + " | Metodo: " + NomeMetodo + " | Erro: " + Erro);
        }
        #endregion

        #region Servidor
        /// <summary>Data e hora do próprio SQL Server.</summary>
        public static DateTime DataServidor()
        {
            using (SqlConnection conn = new ConexaoSql().Open())
            using (SqlCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT GETDATE()";
                return Convert.ToDateTime(cmd.ExecuteScalar());
            }
        }

        /// <summary>Hora do SQL Server (parte de hora da data do servidor).</summary>
        public static TimeSpan HoraServidor()
        {
            return DataServidor().TimeOfDay;
        }

        /// <summary>Executa a consulta numa conexão nova e devolve o resultado numa DataTable.</summary>
        public static DataTable getDataTable(string sqlConsulta)
        {
            using (SqlConnection conn = new ConexaoSql().Open())
            using (SqlCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlConsulta;
                cmd.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                DataTable dt = new DataTable();
                new SqlDataAdapter(cmd).Fill(dt);
                return dt;
            }
        }

        /// <summary>Primeira coluna da primeira linha da consulta como inteiro; 0 quando não há linha ou é nula.</summary>
        public int GetCodigo(string sqlConsulta)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlConsulta;
                object valor = cmd.ExecuteScalar();
                return (valor == null || valor == DBNull.Value) ? 0 : Convert.ToInt32(valor);
            }
        }

        /// <summary>
        /// Carrega a tabela config da empresa UteisEmpresa.IdEmpresa nos membros estáticos de
        /// ConfiguracaoSistema, ConfigFrenteCaixa e ConfigRetaguarda de mesmo nome que o parâmetro
        /// (sem diferenciar maiúsculas e ignorando '_', ex.: tipo_emissao_nfe → TipoEmissaoNFe).
        /// </summary>
        public static void ConfiguracoesSistema()
        {
            // A empresa carregada não herda o que só a anterior tinha na config: volta cada membro já
            // carregado ao valor de antes da primeira carga.
            foreach (var v in _valoresAntesDaConfig) AtribuiMembro(v.Key, v.Value);
            var membros = new Dictionary<string, List<MemberInfo>>();
            foreach (Type t in new[] { typeof(ConfiguracaoSistema), typeof(ConfigFrenteCaixa), typeof(ConfigRetaguarda) })
                foreach (MemberInfo m in t.GetMembers(BindingFlags.Public | BindingFlags.Static))
                    if (m is FieldInfo || (m is PropertyInfo p && p.CanWrite))
                    {
                        string chave = NomeConfig(m.Name);
                        if (!membros.ContainsKey(chave)) membros[chave] = new List<MemberInfo>();
                        membros[chave].Add(m);
                    }
            try
            {
                using (SqlConnection conn = new ConexaoSql().Open())
                {
                    foreach (ConfiguracaoSistema c in new ConfiguracaoSistemaDAO(conn).TodosRegistros(UteisEmpresa.IdEmpresa).ToList())
                    {
                        if (c.Parametro == null || !membros.TryGetValue(NomeConfig(c.Parametro), out var lista)) continue;
                        foreach (MemberInfo m in lista)
                        {
                            Type tipo = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
                            object valor = ConverteValorConfig(c.ValorParametro, tipo);
                            if (valor == null) continue;
                            if (!_valoresAntesDaConfig.ContainsKey(m))
                                _valoresAntesDaConfig[m] = m is FieldInfo fa ? fa.GetValue(null) : ((PropertyInfo)m).GetValue(null);
                            AtribuiMembro(m, valor);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : UteisForms.ConfiguracoesSistema\n Erro :" + ex.Message);
                throw;
            }
        }

        private static void AtribuiMembro(MemberInfo m, object valor)
        {
            if (m is FieldInfo f) f.SetValue(null, valor); else ((PropertyInfo)m).SetValue(null, valor);
        }

        private static string NomeConfig(string nome) { return nome.Replace("_", "").Trim().ToLowerInvariant(); }

        private static object ConverteValorConfig(string valor, Type tipo)
        {
            valor = valor ?? "";
            if (tipo == typeof(string)) return valor;
            Type baseTipo = Nullable.GetUnderlyingType(tipo) ?? tipo;
            if (baseTipo == typeof(int)) return int.TryParse(valor.Trim(), out int i) ? (object)i : null;
            if (baseTipo == typeof(decimal))
                return decimal.TryParse(valor.Trim().Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out decimal d) ? (object)d : null;
            if (baseTipo == typeof(bool)) return valor.Trim().ToUpper() == "S" || valor.Trim().ToLower() == "true";
            return null;
        }
        #endregion

        #region Permissões
        /// <summary>
        /// Permissão do login na tela (nome_forma) do módulo: Tipo "I" insere, "A" atualiza,
        /// "D" deleta, "C" consulta, "R" relatório. Administrador tem acesso a tudo.
        /// </summary>
        public static bool Permissoes(string Tipo, string NomeForm, int IdLogin, string Modulo)
        {
            string coluna = Tipo == "I" ? "insere" : Tipo == "A" ? "atualiza" : Tipo == "D" ? "deleta" : Tipo == "C" ? "consulta" : "relatorio";
            using (SqlConnection conn = new ConexaoSql().Open())
            using (SqlCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = " SELECT L.administrador, PE." + coluna + " FROM login L (NOLOCK) " +
                                  " LEFT JOIN permissoes PE (NOLOCK) ON (PE.login_id = L.login_id AND PE.nome_forma = @nome_forma AND PE.modulo = @modulo) " +
                                  " WHERE L.login_id = @login_id";
                cmd.Parameters.Add("@nome_forma", SqlDbType.NVarChar).Value = NomeForm ?? "";
                cmd.Parameters.Add("@modulo", SqlDbType.NVarChar).Value = Modulo;
                cmd.Parameters.Add("@login_id", SqlDbType.Int).Value = IdLogin;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    if (!dr.Read()) return false;
                    if (!dr.IsDBNull(0) && dr.GetString(0) == "S") return true;
                    return !dr.IsDBNull(1) && dr.GetString(1) == "S";
                }
            }
        }

        /// <summary>Permissão "permitir" do login numa funcionalidade do módulo (ex.: PDV); administrador sempre pode.</summary>
        public static bool VerificarPermissao(int IdLogin, string NomeForm, string Modulo)
        {
            PermissaoNFEC p = LoginDAO.verificaAcesso(IdLogin, NomeForm, 1, Modulo);
            return p != null && (p.Administrador == "S" || p.Permitir == "S");
        }

        /// <summary>Id do grupo de usuários da retaguarda (grupo_usuario.tipo_sistema = 1); 0 quando não há.</summary>
        public static int RetornaIdGrupoUsuarioRet()
        {
            using (SqlConnection conn = new ConexaoSql().Open())
                return new UteisForms(conn).GetCodigo("SELECT TOP 1 grupo_usuario_id FROM grupo_usuario (NOLOCK) WHERE tipo_sistema = 1 ORDER BY grupo_usuario_id");
        }
        #endregion

        #region Validações
        /// <summary>True quando já existe na tabela outro registro (CampoId diferente de ValorId) com Campo igual a Valor.</summary>
        public static bool ValidarDuplicidade(string CampoId, string ValorId, string Campo, string Tabela, string Valor)
        {
            using (SqlConnection conn = new ConexaoSql().Open())
            using (SqlCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT COUNT(*) FROM " + Tabela + " (NOLOCK) WHERE " + Campo + " = @valor AND " + CampoId + " <> @id";
                cmd.Parameters.Add("@valor", SqlDbType.NVarChar).Value = Valor ?? "";
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = int.TryParse(ValorId, out int id) ? id : 0;
                return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Campos obrigatórios da tela são os controles com Tag "obrigatorio": o primeiro vazio
        /// recebe o foco, o usuário é avisado e o retorno é false.
        /// </summary>
        public static bool campoObrigatorio(Control Tela)
        {
            foreach (Control c in Tela.Controls)
            {
                if (c.Tag is string tag && tag.Equals("obrigatorio", StringComparison.OrdinalIgnoreCase) && string.IsNullOrWhiteSpace(c.Text))
                {
                    MsgUI.Show("Campo obrigatório não informado: " + (string.IsNullOrEmpty(c.AccessibleName) ? c.Name : c.AccessibleName), "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    c.Focus();
                    return false;
                }
                if (c.HasChildren && !campoObrigatorio(c)) return false;
            }
            return true;
        }

        public static bool ValidaConvertStringTOInt(string Valor) { return int.TryParse(Valor, out _); }

        public static bool IsNumeric(string Valor) { return decimal.TryParse(Valor, out _); }

        public static bool IsDate(string Valor) { return DateTime.TryParse(Valor, out _); }

        public static bool validaCpf(string cpf)
        {
            cpf = SoNumeros(cpf);
            if (cpf.Length != 11 || cpf.Distinct().Count() == 1) return false;
            return cpf[9] - '0' == DigitoModulo11(cpf.Substring(0, 9), 10, 100) && cpf[10] - '0' == DigitoModulo11(cpf.Substring(0, 10), 11, 100);
        }

        public static bool validaCnpj(string cnpj)
        {
            cnpj = SoNumeros(cnpj);
            if (cnpj.Length != 14 || cnpj.Distinct().Count() == 1) return false;
            return cnpj[12] - '0' == DigitoModulo11(cnpj.Substring(0, 12), 5, 9) && cnpj[13] - '0' == DigitoModulo11(cnpj.Substring(0, 13), 6, 9);
        }

        // Dígito módulo 11: pesos decrescentes a partir de pesoInicial, voltando a 9→2 (CNPJ) quando passam de 2.
        private static int DigitoModulo11(string numeros, int pesoInicial, int pesoMaximo)
        {
            int soma = 0, peso = pesoInicial;
            foreach (char ch in numeros)
            {
                soma += (ch - '0') * peso;
                peso = peso == 2 ? pesoMaximo : peso - 1;
            }
            int resto = soma % 11;
            return resto < 2 ? 0 : 11 - resto;
        }
        #endregion

        #region Formatações
        public static string SoNumeros(string Texto) { return new string((Texto ?? "").Where(char.IsDigit).ToArray()); }

        /// <summary>Troca letras acentuadas pela letra sem acento e retira tudo que não for letra, número ou espaço.</summary>
        public static string removeCaracteresEspeciais(string Texto)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char ch in (Texto ?? "").Normalize(NormalizationForm.FormD))
                if (char.IsLetterOrDigit(ch) || ch == ' ') sb.Append(ch);
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>"a,b" → "'a','b'", para uma lista IN do SQL.</summary>
        public static string AdicionarAspasSimples(string Lista)
        {
            return string.Join(",", (Lista ?? "").Split(',').Select(s => "'" + s.Trim().Replace("'", "''") + "'"));
        }

        /// <summary>Quebra o texto em linhas de no máximo Tamanho caracteres, sem cortar palavras que caibam numa linha.</summary>
        public static List<string> QuebraAutomaticaDeLinha(int Tamanho, string Texto)
        {
            List<string> linhas = new List<string>();
            string linha = "";
            foreach (string palavra in (Texto ?? "").Split(new[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string p = palavra;
                if (linha.Length > 0 && linha.Length + 1 + p.Length > Tamanho) { linhas.Add(linha); linha = ""; }
                while (p.Length > Tamanho) { linhas.Add(p.Substring(0, Tamanho)); p = p.Substring(Tamanho); }
                linha = linha.Length == 0 ? p : linha + " " + p;
            }
            if (linha.Length > 0) linhas.Add(linha);
            return linhas;
        }

        /// <summary>Data (sem hora) no formato curto da cultura corrente.</summary>
        public static string formataData(string Data) { return Convert.ToDateTime(Data).ToShortDateString(); }

        public static string formataDataAAAAMMDD(string Data) { return Convert.ToDateTime(Data).ToString("yyyyMMdd"); }

        public static DateTime PrimeiroDiaMes(DateTime Data) { return new DateTime(Data.Year, Data.Month, 1); }

        /// <summary>Último dia (número) do mês da data.</summary>
        public static int RetornaUltimoDiaMes(DateTime Data) { return DateTime.DaysInMonth(Data.Year, Data.Month); }

        public static decimal ArredonaDecimal(decimal Valor, int Casas) { return Math.Round(Valor, Casas, MidpointRounding.AwayFromZero); }

        /// <summary>Percentual do valor, em duas casas: calculaValor(200, 7.5) = 15.</summary>
        public static decimal calculaValor(decimal Valor, decimal Percentual) { return ArredonaDecimal(Valor * Percentual / 100, 2); }
        #endregion

        #region Consultas de apoio
        /// <summary>Id da unidade de medida pela sigla de saída; sem ela, o da unidade "UN"; 0 se nenhuma existe.</summary>
        public static int RetornaIdUnidadeMedidaPadrao(string Sigla)
        {
            using (SqlConnection conn = new ConexaoSql().Open())
            {
                UnidadeMedidaDAO dao = new UnidadeMedidaDAO(conn);
                UnidadeMedida un = dao.getIdUnidadeMedida((Sigla ?? "").Trim().ToUpper(), "S") ?? dao.getIdUnidadeMedida("UN", "S");
                return un == null ? 0 : un.unidade_medida_id;
            }
        }

        public static int RetornaIdUltimoBalanco()
        {
            using (SqlConnection conn = new ConexaoSql().Open())
                return new BalancoDAO(conn).RetornaIdUltimoBalanco(UteisEmpresa.IdEmpresa);
        }

        /// <summary>Data (formato curto) da primeira nota de saída da empresa; "" quando não há.</summary>
        public static string RetornaDataPrimeiraSaidaNotas()
        {
            using (SqlConnection conn = new ConexaoSql().Open())
            {
                DateTime? d = new BalancoDAO(conn).RetornaDataPrimeiraSaidaNotas(UteisEmpresa.IdEmpresa);
                return d.HasValue ? d.Value.ToShortDateString() : "";
            }
        }

        /// <summary>Data (formato curto) da primeira nota de entrada da empresa; "" quando não há.</summary>
        public static string RetornaDataPrimeiraEntradaNotas()
        {
            using (SqlConnection conn = new ConexaoSql().Open())
            {
                DateTime? d = new BalancoDAO(conn).RetornaDataPrimeiraEntradaNotas(UteisEmpresa.IdEmpresa);
                return d.HasValue ? d.Value.ToShortDateString() : "";
            }
        }
        #endregion

        #region Criptografia
        // Cifrar/Decifrar: chaves de API do config.xml (valor "enc:..."); Encripta/Desencripta:
        // coluna ia_configuracao.api_key_encrypted. AES-256-CBC, chave derivada (PBKDF2) de uma
        // frase do sistema; o IV aleatório vai à frente do texto cifrado, tudo em Base64.
        private const string FraseConfig = "UTEIS.config.xml/api_key";
        private const string FraseTabela = "UTEIS.ia_configuracao/api_key_encrypted";

        public static string Cifrar(string Texto) { return CifraAes(Texto, FraseConfig); }

        public static string Decifrar(string Cifrado) { return DecifraAes(Cifrado, FraseConfig); }

        public static string Encripta(string Texto) { return CifraAes(Texto, FraseTabela); }

        public static string Desencripta(string Cifrado) { return DecifraAes(Cifrado, FraseTabela); }

        private static Aes CriaAes(string Frase)
        {
            Aes aes = Aes.Create();
            using (var kdf = new Rfc2898DeriveBytes(Frase, Encoding.UTF8.GetBytes("UTEIS.UteisForms"), 10000))
                aes.Key = kdf.GetBytes(32);
            return aes;
        }

        private static string CifraAes(string Texto, string Frase)
        {
            using (Aes aes = CriaAes(Frase))
            {
                aes.GenerateIV();
                byte[] dados = Encoding.UTF8.GetBytes(Texto ?? "");
                byte[] cifrado;
                using (ICryptoTransform enc = aes.CreateEncryptor()) cifrado = enc.TransformFinalBlock(dados, 0, dados.Length);
                return Convert.ToBase64String(aes.IV.Concat(cifrado).ToArray());
            }
        }

        private static string DecifraAes(string Cifrado, string Frase)
        {
            byte[] tudo = Convert.FromBase64String(Cifrado.Trim());
            using (Aes aes = CriaAes(Frase))
            {
                aes.IV = tudo.Take(16).ToArray();
                using (ICryptoTransform dec = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(tudo, 16, tudo.Length - 16));
            }
        }
        #endregion
    }
}
