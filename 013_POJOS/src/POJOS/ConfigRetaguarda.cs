/*
 * Keeps back-office session state and settings as static members, one copy shared by all code in
 * the process, with no logic of its own. Values keep their language defaults (0, false, null)
 * until assigned, so readers rely on earlier code having set them.
 */
using System.Collections;
using System.Collections.Generic;

namespace POJOS
{
    public class ConfigRetaguarda
    {
        public static int IdUsuario { get; set; }
        public static int IdLogin { get; set; }
        public static string NomeUsuario { get; set; }
        public static int IdEmpresa { get; set; }
        public static string UltimaAlteracao { get; set; }
        public static string Versao { get; set; }

        public static string nome_projeto { get; set; }

        public static decimal QuantidadeTotalGrade { get; set; }

        public static string TipoEntrega { get; set; }
        public static int TotalNotasContingencia { get; set; }

        public static int ProcessoCorrenteId { get; set; }

        public static bool logOff { get; set; }

        /// <summary>
        /// A public field rather than an auto-property, unlike most of its neighbors; it starts as
        /// false.
        /// </summary>
        public static bool ModoServico;

        public static int IdBalanco { get; set; }

        public static string caminhoLogoEmpresa { get; set; }
        
        public static string UltimocStat { get; set; }

        /// <summary>
        /// These timestamps are held as strings, so any comparison or ordering of them depends on
        /// the text format the writer uses, not on date values.
        /// </summary>
        public static string DataHoraArquivoAliquotaZero { get; set; }
        public static string DataHoraArquivoSuspensao { get; set; }
        public static string DataHoraSemIncidencia { get; set; }
        public static string DataHoraAliquotaDif { get; set; }
        public static string DataHoraMonoDif { get; set; }
        public static string DataHoraMonoUni { get; set; }
        public static string DataHoraSt { get; set; }
        public static string DataHoraAgroInd { get; set; }
        public static string DataHoraIsencao { get; set; }

        public static bool backpLocal { get; set; }
        public static string backupOrigem { get; set; }

        public static int TipoRelatorioVenda { get; set; }
        public static int TipoRelatorioCompra { get; set; }

        public static string DataHoraUltimoBackup { get; set; }
        public static string SenhaUsuario { get; set; }
        public static string MensagemLoop { get; set; }

        /// <summary>
        /// A generic list field whose elements need no cast, while the two ArrayList fields below
        /// hold untyped objects that readers must cast; all three start as null.
        /// </summary>
        public static List<NfEntradaItens> listaCompraFornecedorPedido;

        public static ArrayList ListaNotificacoes;

        public static ArrayList ListaGenerica;

        public static int TotalPageMixFiscal { get; set; }
    }
}
