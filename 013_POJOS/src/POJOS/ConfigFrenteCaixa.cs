/*
 * Holds checkout-side session, device and document settings as static members, so every part of
 * the process reads and writes one shared copy and instances carry no state. No member has logic
 * of its own. Each value keeps its language default until some caller assigns it: 0, false, null,
 * or DateTime.MinValue for the non-nullable date. Readers therefore depend on other code having
 * filled a value in first. Most members are auto-properties, a few are plain public fields, and
 * the ArrayList members hold whatever objects callers add.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace POJOS
{
    public class ConfigFrenteCaixa
    {
        public static int IdCaixaAberturaFechamento { get; set; }
        public static int IdTerminal { get; set; }
        /// <summary>
        /// Nullable so that null can mark a date or time not yet set, unlike the int identifiers,
        /// whose unset value 0 cannot be told apart from an assigned 0.
        /// </summary>
        public static DateTime? DataMovimento { get; set; }
        public static TimeSpan? HoraAbertura { get; set; }

        public static int IdOperador { get; set; }
        public static string NomeOperador { get; set; }

        public static int IdOperadorTurno { get; set; }
        public static string NomeOperadorTurno { get; set; }
        public static int IdCaixaTurnos { get; set; }
        public static string Turno { get; set; }

        public static string BalancaModelo { get; set; }
        public static string BalancaPorta { get; set; }
        public static string BalancaVelocidade { get; set; }

        public static string EtiquetaTamanhoCodigo { get; set; }
        public static string EtiquetaTotalPeso { get; set; }
        public static int AvancaLinhas { get; set; }

        public static string Uf { get; set; }
        public static string Cnpj { get; set; }
        public static string CRT { get; set; }

        public static string GerouNota { get; set; }
        public static string TpEmis { get; set; }

        public static string CpfCnpj { get; set; }
        public static string Cliente { get; set; }

        public static string BuyHelpTelefone { get; set; }
        public static string BuyHelpClienteNome { get; set; }

        public static int IdLogin { get; set; }
        public static int IdLoginPreVendaTemp { get; set; }

        public static string TipoPapel { get; set; }
        public static string ImpressoraPadrao { get; set; }

        public static string Tef { get; set; }
        public static int RetornoColetaTef { get; set; }
        public static bool SairFluxoTEF { get; set; }

        public static int NumeracaoNota { get; set; }
        public static string SerieNfce { get; set; }
        public static string Logo { get; set; }
        public static string Certificado { get; set; }

        public static string TipoEmissao { get; set; }
        public static string MotivoContigencia { get; set; }
        public static string ativar_balanca_F2 { get; set; }

        public static string HabilitarGaveta { get; set; }
        public static string PortaImpressora { get; set; }
        public static string ModeloImpressora { get; set; }
        public static string Resolucao { get; set; }

        public static string senha_certificado { get; set; }
        public static string TipoCerticado { get; set; }

        public static string permitir_emissao_nota_pre_venda { get; set; }

        public static string HabilitarLocalDB { get; set; }
        public static int IdNFSaida_LocalDB { get; set; }
        public static int Tipo_ConexaoBanco { get; set; }

        /// <summary>
        /// A plain field rather than an auto-property, so code that enumerates properties by
        /// reflection will not see it; it starts as null.
        /// </summary>
        public static string SenhaOperador;

        public static string CaminhoFundo { get; set; }
        public static string Versao { get; set; }
        public static string VersaoDataUltimaAlteracao { get; set; }

        public static string NomeEstacao { get; set; }
        public static string ModeloNota { get; set; }
        public static int TipoTerminal { get; set; }


        public static string CaminhoNFCe { get; set; }
        public static int IdVendedor { get; set; }
        public static string chave_farmacia_popular { get; set; }
        public static string duplicar_nfce { get; set; }
        public static decimal valor_venda_atual { get; set; }

        public static string porta_impressora_matricial { get; set; }
        public static string Modulo { get; set; }
        public static string promocao_scantech { get; set; }
        public static int StatusSefazRetorno { get; set; }

        public static string IpSevidorTef { get; set; }

        /// <summary>
        /// ArrayList stores items as object, so readers must cast each element back to whatever
        /// type the writer added. It starts as null and needs an instance assigned before items can
        /// be added.
        /// </summary>
        public static ArrayList ListaItensMercaFacil { get; set; }
        public static int PedidoIdMercaFacil { get; set; }
        /// <summary>
        /// Typed as MercaFacilPedidoCliente, the same type used for the recovered QueroDelivery
        /// order below, so both order sources share one shape.
        /// </summary>
        public static MercaFacilPedidoCliente PedidoMercaFacilRecuperado { get; set; }

        public static int PedidoIdQueroDelivery { get; set; }
        public static ArrayList ListaItensQueroDelivery { get; set; }        
        public static MercaFacilPedidoCliente PedidoQueroDeliveryRecuperado { get; set; }

        public static string TransacaoId_MercaFacilPdv { get; set; }
        public static bool ClinteId_MercaFacilPdv { get; set; }

        /// <summary>
        /// Kept as separate nullable time and date parts, like DataMovimento and HoraAbertura, and
        /// null until assigned.
        /// </summary>
        public static TimeSpan? HoraTransacaoTef { get; set;}
        public static DateTime? DataTransacaoTef { get; set; }
        public static int IdTransacaoTef { get; set; }
        public static bool TransacaoTefConfirmada { get; set; }

        public static bool cupom_sempre_verde { get; set; }
        public static string cupom_verde_impressao { get; set; }

        public static string chaveNFe { get; set; }
        public static string UuidTransacaoPix { get; set; }
        public static bool TransacaoPixConfirmada { get; set; }
        public static bool SairFluxoPIX { get; set; }
        public static string Token_pix { get; set; }
        public static string Client_id_pix { get; set; }
        /// <summary>
        /// Non-nullable, so before any assignment it holds DateTime.MinValue, and any comparison
        /// against the current time treats an unset value as already past.
        /// </summary>
        public static DateTime Token_pix_expiration { get; set; }
        public static int TipoVendaId { get; set; }
        public static ArrayList ListaConferenciaCaixaFechamento { get; set; }

        /// <summary>
        /// A plain field holding a generic list, so, unlike the ArrayList members, its elements
        /// need no cast; it starts as null.
        /// </summary>
        public static List<CardapioItens> ListaCardapioProdutoTemp;

        public static bool PixCopiaColaConfirmada { get; set; }
    }
}
