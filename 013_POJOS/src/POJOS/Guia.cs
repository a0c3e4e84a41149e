namespace POJOS
{
    /// <summary>Tour guide who brings customers to a table and earns a commission on the bill.</summary>
    public class Guia
    {
        #region Atributos
        public int guia_id { get; set; }
        public string nome { get; set; }
        public decimal comissao { get; set; }
        #endregion
    }
}
