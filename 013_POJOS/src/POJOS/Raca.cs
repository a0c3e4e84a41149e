using System;

namespace POJOS
{
    public class Raca
    {
        public int raca_id { get; set; }
        public string nome_raca { get; set; }
        /// <summary>
        /// Value-type properties from here through qtde_dias_gestacao have no null form, and
        /// RacaDAO reads their columns without NULL checks.
        /// </summary>
        public int idade_minima_inseminacao { get; set; }
        public int idade_maxima_inseminacao { get; set; }
        public int idade_maxima_primeiro_parto { get; set; }
        public int idade_maxima_proxima_cobertura { get; set; }
        public int dias_pos_parto { get; set; }
        public decimal peso_desmama_macho { get; set; }
        public decimal peso_desmama_femea { get; set; }
        public decimal peso_primeiro_ano_macho { get; set; }
        public decimal peso_primeiro_ano_femea { get; set; }
        public decimal ganhopeso_diario_primeiro_ano_macho { get; set; }
        public decimal ganhopeso_diario_primeiro_ano_femea { get; set; }
        public decimal peso_primeiro_18meses_macho { get; set; }
        public decimal peso_primeiro_18meses_femea { get; set; }
        public decimal ganhopeso_diario_primeiro_18meses_macho { get; set; }
        public decimal ganhopeso_diario_primeiro_18meses_femea { get; set; }
        public decimal qtde_dias_dignostico_monta { get; set; }
        public decimal qtde_dias_dignostico_iatf { get; set; }
        public int qtde_dias_gestacao { get; set; }
        public DateTime? data_cadastro { get; set; }
        public int usuario_cadastro_id { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int usuario_alteracao_id { get; set; }

    }
}
