namespace RELATORIOS
{
    /// <summary>
    /// Campo calculado do relatório gerado. Os chamadores atuais não usam (passam null).
    /// </summary>
    public class FunctionField
    {
    }
}
