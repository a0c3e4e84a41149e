/*
 * Horizontal text alignment options, each pinned to a fixed integer value.
 */
namespace RELATORIOS
{
    public enum TextAlign
    {
        Left = 0,
        Center = 1,
        Right = 2
    }
}
