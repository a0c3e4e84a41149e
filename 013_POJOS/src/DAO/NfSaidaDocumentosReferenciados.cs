namespace DAO
{
    /// <summary>
    /// A document referenced by an outgoing invoice. nNF is a plain int, so a NULL column cannot be
    /// held here; the notes give each column's SQL length.
    /// </summary>
    public class NfSaidaDocumentosReferenciados
    {

        #region Atributos
        ///SqlDbType: int, Allow Nulls: False
        public int nf_saida_documentos_referenciados_id { get; set; }
        ///SqlDbType: int, Allow Nulls: False
        public int nf_saida_id { get; set; }
        ///SqlDbType: int, Allow Nulls: True
        public int nNF { get; set; }
        ///SqlDbType: VARCHAR(44), Allow Nulls: True
        public string nREF { get; set; }
        ///SqlDbType: CHAR(2), Allow Nulls: True
        public string mod { get; set; }
        ///SqlDbType: CHAR(3), Allow Nulls: True
        public string nECF { get; set; }
        ///SqlDbType: VARCHAR(6), Allow Nulls: True
        public string nCOO { get; set; }
        ///SqlDbType: VARCHAR(44), Allow Nulls: True
        public string refNFe { get; set; }
        ///SqlDbType: VARCHAR(4), Allow Nulls: True
        public string AAMM { get; set; }
        ///SqlDbType: VARCHAR(14), Allow Nulls: True
        public string CNPJ { get; set; }
        ///SqlDbType: CHAR(3), Allow Nulls: True
        public string serie { get; set; }
        ///SqlDbType: VARCHAR(2), Allow Nulls: True
        public string UF { get; set; }
        ///SqlDbType: VARCHAR(14), Allow Nulls: True
        public string ie { get; set; }

        #endregion
    }
}
