namespace RELATORIOS
{
    /// <summary>
    /// Uma coluna da tabela do relatório gerado: campo do DataTable, cabeçalho, largura, alinhamento e formato.
    /// </summary>
    public class ColumnConfig
    {
        #region Atributos
        public string Name { get; set; }
        public string Header { get; set; }
        public double WidthCm { get; set; }
        public TextAlign Align { get; set; }
        public string Format { get; set; }
        #endregion
    }
}
