namespace RELATORIOS
{
    /// <summary>
    /// Um total do relatório gerado: função (SUM, COUNT, AVG, MIN, MAX) sobre um campo, com rótulo e formato.
    /// </summary>
    public class GroupTotal
    {
        #region Atributos
        public string FieldName { get; set; }
        public string Funcao { get; set; }
        public string Format { get; set; }
        public string Label { get; set; }
        public TextAlign Align { get; set; }
        #endregion
    }
}
