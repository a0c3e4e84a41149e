/*
 * Declares an internal, empty class, visible only within its own assembly.
 */
namespace INTEGRACOES.RALLAVIK.Models.CTB_V2
{
    internal class notaFiscalCTB_V2
    {
    }
}
