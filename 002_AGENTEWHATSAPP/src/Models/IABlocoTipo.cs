namespace AGENTEWHATSAPP.Models
{
    /// <summary>
    /// Tipo de um bloco de conteúdo dentro de uma mensagem do agente.
    /// </summary>
    public enum IABlocoTipo
    {
        Texto,
        Imagem,
        Documento,
        /// <summary>
        /// A ToolUse block is the model asking for a tool to run. A ToolResult block carries that
        /// tool's output back.
        /// </summary>
        ToolUse,
        ToolResult
    }
}
