/*
 * Record splitting each timestamp into a nullable DateTime date and a separate nullable TimeSpan
 * time (cadastro, tabela_sped, ultima_alteracao); a full moment is data_cadastro.Value.Date +
 * hora_cadastro.Value, e.g. a date at midnight plus 14:30 gives 14:30 that day. The cst appears
 * twice, as int cst_entrada and cst_saida and as string cod_cst_entrada and cod_cst_saida, with
 * nothing keeping them equal.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class TipoPisCofins
    {
        #region Atributos
        public string NomeCstEntrada { get; set; }
        public string NomeCstSaida { get; set; }
        public decimal aliq_cofins { get; set; }
        public decimal aliq_cofins_credito { get; set; }
        public decimal aliq_pis { get; set; }
        public decimal aliq_pis_credito { get; set; }
        public string cod_cst_entrada { get; set; }
        public string cod_cst_saida { get; set; }
        public int cst_entrada { get; set; }
        public int cst_saida { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_tabela_sped { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public string datahorarquivo { get; set; }
        public TimeSpan? hora_cadastro { get; set; }
        public TimeSpan? hora_tabela_sped { get; set; }
        public TimeSpan? hora_ultima_alteracao { get; set; }
        public string nome_tipo { get; set; }
        public int tipo_piscofins_id { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
