using DAO;
using POJOS;
using System;
using System.Collections;
using System.Data.SqlClient;

namespace UTEIS
{
    /// <summary>
    /// Dados da empresa em uso, estáticos para todo o processo; LocalizarDados os preenche a partir
    /// da tabela empresa.
    /// </summary>
    public class UteisEmpresa
    {
        #region Atributos
        private SqlConnection _connection;

        public static int IdEmpresa { get; set; }
        public static string Cnpj { get; set; }
        public static string RazaoSocial { get; set; }
        public static string NomeEmpresa { get; set; }
        public static string Logradouro { get; set; }
        public static string Numero { get; set; }
        public static string Bairro { get; set; }
        public static string Cidade { get; set; }
        public static string CodIbge { get; set; }
        public static string Telefone { get; set; }
        public static string NFEAMBIENTE { get; set; }
        public static int numero_inicial_cte { get; set; }

        /// <summary>
        /// Cabeçalho de relatórios: [0] nome, [1] endereço, [2] telefone, [3] e-mail, [4] CNPJ,
        /// [5] I.E., [6] razão social, [7] site.
        /// </summary>
        public static ArrayList DadosEmpresa { get; set; }
        #endregion

        public UteisEmpresa(SqlConnection connection)
        {
            this._connection = connection;
        }

        /// <summary>Carrega a empresa nos dados estáticos; devolve null (e não altera nada) quando ela não existe.</summary>
        public EmpresaDados LocalizarDados(int Id)
        {
            try
            {
                Empresa e = new EmpresaDAO(_connection).LocalizarRegistro(Id);
                if (e == null) return null;

                IdEmpresa = e.empresa_id;
                Cnpj = e.cnpj;
                RazaoSocial = e.razao_social;
                NomeEmpresa = e.nome_empresa;
                Logradouro = e.logradouro;
                Numero = e.numero;
                Bairro = e.bairro;
                Cidade = e.cidade;
                CodIbge = e.codibge;
                Telefone = e.telefone;
                NFEAMBIENTE = e.NFE_AMBIENTE;
                numero_inicial_cte = e.numero_inicial_cte;
                DadosEmpresa = new ArrayList
                {
                    e.nome_empresa,
                    e.logradouro + ", " + e.numero + " - " + e.bairro + " - " + e.cidade + "/" + e.estado,
                    e.telefone, e.email, e.cnpj, e.ie, e.razao_social, e.website
                };
                return new EmpresaDados();
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : UteisEmpresa.LocalizarDados\n Erro :" + ex.Message);
                throw;
            }
        }
    }

    /// <summary>Resultado de UteisEmpresa.LocalizarDados (null quando a empresa não existe).</summary>
    public class EmpresaDados
    {
    }
}
