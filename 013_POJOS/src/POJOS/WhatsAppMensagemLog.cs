/*
 * Plain holder for one logged WhatsApp exchange: phone, company id, received text, selected query,
 * JSON parameters, reply, success flag, error text and total time in milliseconds.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class WhatsAppMensagemLog
    {
        #region Atributos
        public string consulta_selecionada { get; set; }
        public int empresa_id { get; set; }
        public string erro_mensagem { get; set; }
        public string mensagem_recebida { get; set; }
        public string parametros_json { get; set; }
        public string resposta_enviada { get; set; }
        public bool sucesso { get; set; }
        public string telefone { get; set; }
        public int tempo_total_ms { get; set; }
        #endregion
    }
}
