namespace RELATORIOS
{
    /// <summary>
    /// Página e título do relatório gerado. As medidas vão como texto RDLC ("21cm").
    /// </summary>
    public class ReportOptions
    {
        #region Atributos
        public string Title { get; set; }
        public string Author { get; set; }
        public bool ShowTitleOnPage { get; set; }
        public string PageWidthCm { get; set; }
        public string PageHeightCm { get; set; }
        public string MarginLeftCm { get; set; }
        public string MarginRightCm { get; set; }
        public string MarginTopCm { get; set; }
        public string MarginBottomCm { get; set; }
        #endregion
    }
}
