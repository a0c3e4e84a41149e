namespace RELATORIOS
{
    /// <summary>
    /// Quebra (agrupamento) do relatório gerado. Os chamadores atuais não agrupam (passam null).
    /// </summary>
    public class GroupInfo
    {
    }
}
