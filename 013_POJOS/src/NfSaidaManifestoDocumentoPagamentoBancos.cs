/// <summary>
/// Bank data for a manifest payment, linked by nf_saida_manifesto_documento_pagamento_id; the list
/// read turns NULL columns into empty strings.
/// </summary>
public class NfSaidaManifestoDocumentoPagamentoBancos
{
    #region Atributos
    ///SqlDbType:                        int, Allow Nulls: False                3
    public int nf_saida_manifesto_documento_pagamento_id { get; set; }

    ///SqlDbType:                        int, Allow Nulls: False                3
    public int nf_saida_manifesto_documento_pagamento_banco_id { get; set; }

    ///SqlDbType:                        string, Allow Nulls: False                3
    public string codBanco { get; set; }

    ///SqlDbType:                        string, Allow Nulls: False                3
    public string codAgencia { get; set; }

    ///SqlDbType:                        string, Allow Nulls: False                3
    public string CNPJIPEF { get; set; }

    #endregion
}
