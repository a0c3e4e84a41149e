using DAO;
using DB;
using INTEGRACOES.CTributaria.Models;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace INTEGRACOES.CTributaria
{
    /// <summary>
    /// Envio da base de produtos para a CTributária: carrega a base (vendidos nos últimos 12 meses
    /// e, depois da 1ª carga, os cadastrados desde o último envio), cria o cliente a partir das
    /// preferências e envia em lotes, marcando cada produto enviado.
    /// </summary>
    public static class CTributariaEnvio
    {
        #region Atributos
        private const int TAMANHO_LOTE = 200;
        private const int TIMEOUT_PADRAO_SEGUNDOS = 100;
        #endregion

        public static List<AppDashProdutoTributacao> CarregarProdutosEnvio(SqlConnection conn, int empresaId, DateTime? ultimoEnvio)
        {
            try
            {
                return new ProdutoDAO(conn).ListaProdutosCTributariaEnvio(empresaId, true, ultimoEnvio);
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CTributariaEnvio.CarregarProdutosEnvio\n Erro :" + ex.Message);
                throw;
            }
        }

        /// <summary>Null quando url, aud, login ou senha não estão configurados.</summary>
        public static CTributariaService CriarService()
        {
            if (string.IsNullOrWhiteSpace(ConfiguracaoSistema.url_ctributaria) || string.IsNullOrWhiteSpace(ConfiguracaoSistema.aud_ctributaria)
                || string.IsNullOrWhiteSpace(ConfiguracaoSistema.login_ctributaria) || string.IsNullOrWhiteSpace(ConfiguracaoSistema.senha_ctributaria))
                return null;

            int timeout;
            if (!int.TryParse(ConfiguracaoSistema.timeout_ctributaria, out timeout) || timeout <= 0)
                timeout = TIMEOUT_PADRAO_SEGUNDOS;

            return new CTributariaService(ConfiguracaoSistema.url_ctributaria, ConfiguracaoSistema.aud_ctributaria,
                ConfiguracaoSistema.login_ctributaria, ConfiguracaoSistema.senha_ctributaria, timeout);
        }

        /// <summary>
        /// Autentica e envia em lotes; um lote que falha fica registrado no log e não conta em Enviados.
        /// </summary>
        public static async Task<ResultadoEnvioCTributaria> EnviarBaseAsync(CTributariaService service, List<AppDashProdutoTributacao> produtos, Action<string> log)
        {
            var resultado = new ResultadoEnvioCTributaria { Total = produtos.Count };
            if (produtos.Count == 0) return resultado;

            await service.AutenticarAsync().ConfigureAwait(false);

            for (int i = 0; i < produtos.Count; i += TAMANHO_LOTE)
            {
                List<AppDashProdutoTributacao> lote = produtos.Skip(i).Take(TAMANHO_LOTE).ToList();
                int nLote = i / TAMANHO_LOTE + 1;
                try
                {
                    int recebidos = await service.EnviarProdutosAsync(lote).ConfigureAwait(false);
                    using (SqlConnection conn = new ConexaoSql().Open())
                    {
                        ProdutoDAO dao = new ProdutoDAO(conn);
                        foreach (AppDashProdutoTributacao p in lote)
                            dao.AtualizaStatusEnvioCTributaria(p.ean, "S", null);
                    }
                    resultado.Enviados += recebidos;
                    log?.Invoke("Lote " + nLote + ": " + recebidos + "/" + lote.Count + " produto(s) enviados OK");
                }
                catch (Exception ex)
                {
                    log?.Invoke("Lote " + nLote + " FALHOU: " + ex.Message);
                }
            }
            return resultado;
        }
    }
}
