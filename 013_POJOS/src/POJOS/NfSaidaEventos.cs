/*
 * Holds one event entry for an outgoing invoice; data_hora and fuso_horario are strings, so no
 * parsing or time-zone conversion happens here.
 */
namespace POJOS
{
   public class NfSaidaEventos
    { 
        public int nf_saida_eventos_id { get; set; }
        public int nf_saida_id { get; set; }
        public string observacao { get; set; }
        public string fuso_horario { get; set; }
        public string data_hora { get; set; }
        public string uf { get; set; }
        public string tipo_evento { get; set; }
        public int usuario_cadastro_id { get; set; }
        public string Xml { get; set; } 
    }
}
