namespace DAO
{
    /// <summary>
    /// One cost-centre share of a payable or receivable; Percentual is the part given to
    /// IdCentroCusto.
    /// </summary>
    public class ContaPagarReceberRateio
    {
        #region Atributos
        ///SqlDbType: int, Allow Nulls: False
        public int IdContaPagarReceberRateio { get; set; }
        ///SqlDbType: int, Allow Nulls: False
        public int IdContaPagarReceber { get; set; }
        ///SqlDbType: decimal, Allow Nulls: False
        public decimal Percentual { get; set; }
        ///SqlDbType: int, Allow Nulls: False
        public int IdCentroCusto { get; set; }

        #endregion
    }
}
