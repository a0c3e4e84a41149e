namespace POJOS
{
    /// <summary>Named by TransmissaoACBr (using alias); no member is read yet.</summary>
    public class NfDestinatario
    {
    }
}
