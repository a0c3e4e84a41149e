using System;

/// <summary>
/// One installment of a manifest payment, linked by nf_saida_manifesto_documento_pagamento_id; a
/// null vencimento_parcela is passed to the parameter as a null value.
/// </summary>
public class NfSaidaManifestoDocumentoPagamentoFaturas
{
    #region Atributos
    ///SqlDbType:                        int, Allow Nulls: False                3
    public int nf_saida_manifesto_documento_pagamento_id { get; set; }

    ///SqlDbType:                        int, Allow Nulls: False                3
    public int nf_saida_manifesto_documento_pagamento_fatura_id { get; set; }

    ///SqlDbType:                        int, Allow Nulls: False                3
    public int numParcela { get; set; }

    ///SqlDbType:                        decimal, Allow Nulls: False                3
    public decimal valor_parcela { get; set; }

    ///SqlDbType:                        datetime, Allow Nulls: True                3
    public DateTime? vencimento_parcela { get; set; }

    #endregion
}
