/// <summary>
/// Payment row of a manifest document; CNPJCPF and NomeContratante are filled only by the joined
/// read in ListaContratantesPagamento, and the insert and update ignore them.
/// </summary>
public class NfSaidaManifestoDocumentoPagamento
{
    #region Atributos
    ///SqlDbType: int, Allow Nulls: False
    public int nf_saida_manifesto_documento_id { get; set; }
    ///SqlDbType: int, Allow Nulls: False
    public int nf_saida_manifesto_documento_pagamento_id { get; set; }
    ///SqlDbType: int, Allow Nulls: False
    public int contratante_id { get; set; }
    ///SqlDbType: int, Allow Nulls: False
    public int tipo_pagamento { get; set; }
    ///SqlDbType: decimal, Allow Nulls: False
    public decimal valor_contrato { get; set; }
    ///SqlDbType: string, Allow Nulls: False
    public string CNPJCPF { get; set; }
    ///SqlDbType: string, Allow Nulls: False
    public string NomeContratante { get; set; }

    #endregion
}
