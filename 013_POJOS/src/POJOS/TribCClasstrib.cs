/*
 * Classification record of auto-properties with no logic. Its key cclasstrib_id is a long, and
 * cst_codigo with cst_descricao mirror the fields of TribCst. One block of bools is named after
 * document models (indNFe, indNFCe, indCTe and others) and another block carries ind_ switches;
 * all default to false. pred_cbs and pred_ibs are non-nullable decimals, so an unset value reads
 * 0, unlike the nullable PercReducao of TribBeneficio.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class TribCClasstrib
    {
        #region Atributos
        public string cclasstrib_codigo { get; set; }
        public string cclasstrib_desc { get; set; }
        public long cclasstrib_id { get; set; }
        public string cclasstrib_nome { get; set; }
        public string credito_para { get; set; }
        public DateTime? criado_em { get; set; }
        public string cst_codigo { get; set; }
        public string cst_descricao { get; set; }
        public DateTime? data_atualizacao { get; set; }
        public bool indBPe { get; set; }
        public bool indBPeTM { get; set; }
        public bool indCTe { get; set; }
        public bool indCteOS { get; set; }
        public bool indNF3e { get; set; }
        public bool indNFCe { get; set; }
        public bool indNFCom { get; set; }
        public bool indNFSe { get; set; }
        public bool indNFe { get; set; }
        public bool ind_credito_pres { get; set; }
        public bool ind_mono { get; set; }
        public bool ind_mono_dif { get; set; }
        public bool ind_mono_ret { get; set; }
        public bool ind_mono_reten { get; set; }
        public bool ind_trib_regular { get; set; }
        public string lc_referencia { get; set; }
        public decimal pred_cbs { get; set; }
        public decimal pred_ibs { get; set; }
        public string tipo_aliquota { get; set; }
        /// <summary>
        /// Nullable, with nothing here checking that it falls after vigencia_inicio.
        /// </summary>
        public DateTime? vigencia_fim { get; set; }
        public DateTime? vigencia_inicio { get; set; }
        #endregion
    }
}
