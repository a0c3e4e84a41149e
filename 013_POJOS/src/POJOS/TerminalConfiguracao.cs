/*
 * Per-terminal settings object with no behaviour, tied to a terminal by terminal_id. Options such
 * as ativar_balanca_F2, habilitar_localdb, tef and permitir_emissao_nota_pre_venda are strings,
 * not bools, so callers compare text; balanca_modelo, balanca_velocidade and tipo_papel are ints
 * with no range checks.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class TerminalConfiguracao
    {
        #region Atributos
        public string ativar_balanca_F2 { get; set; }
        /// <summary>
        /// An int count, so 0 is both a valid setting and the value when never assigned.
        /// </summary>
        public int avancar_linhas { get; set; }
        public int balanca_modelo { get; set; }
        public string balanca_porta { get; set; }
        public int balanca_velocidade { get; set; }
        public string certicado { get; set; }
        public string chave_farmacia_popular { get; set; }
        public string client_id_pix { get; set; }
        public int etiqueta_tamanho_codigo { get; set; }
        public string etiqueta_tipo { get; set; }
        public string gaveta { get; set; }
        public string habilitar_localdb { get; set; }
        public string impressora_padrao { get; set; }
        public string ip_servidor_tef { get; set; }
        public string modeloimpressora { get; set; }
        public string motivo_contingencia { get; set; }
        public string nome_log { get; set; }
        /// <summary>
        /// Held as a string, so any arithmetic on this number needs parsing and formatting back.
        /// </summary>
        public string numero_nota_nfec { get; set; }
        public string permitir_emissao_nota_pre_venda { get; set; }
        public string porta_impressora_matricial { get; set; }
        public string portaimpressora { get; set; }
        public string resolucao { get; set; }
        public string senha_certificado { get; set; }
        public string serie_nfec { get; set; }
        public string tef { get; set; }
        public int terminal_configuracao_id { get; set; }
        public int terminal_id { get; set; }
        public string tipo_certificado { get; set; }
        public string tipo_emissao { get; set; }
        public int tipo_papel { get; set; }
        #endregion
    }
}
