/// <summary>
/// One grid line of a quote item: quantidade of a single produto_grade_id, tied to both the quote
/// and the item.
/// </summary>
public class OrcamentoGrade
{
    #region Atributos
    ///SqlDbType:                        int, Allow Nulls: False                3
    public int orcamento_grade_id { get; set; }

    ///SqlDbType:                        int, Allow Nulls: False                3
    public int orcamento_id { get; set; }

    ///SqlDbType:                        int, Allow Nulls: False                3
    public int orcamento_item_id { get; set; }

    ///SqlDbType:                        int, Allow Nulls: False                3
    public int produto_grade_id { get; set; }

    ///SqlDbType:                        decimal, Allow Nulls: False                3
    public decimal quantidade { get; set; }

    #endregion

}
