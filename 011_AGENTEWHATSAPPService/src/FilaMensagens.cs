using System;
using System.Collections.Concurrent;
using System.Threading;
using AGENTEWHATSAPP.Models;

namespace AGENTEWHATSAPP.Service
{
    /// <summary>
    /// Fila de processamento em background.
    /// O endpoint do webhook responde rápido (a Evolution espera retorno rápido),
    /// enquanto o processamento pesado (IA + banco + PDF + envio) acontece na thread.
    /// </summary>
    public class FilaMensagens
    {
        private readonly ConcurrentQueue<MensagemRecebida> _fila = new ConcurrentQueue<MensagemRecebida>();
        /// <summary>
        /// AutoResetEvent: several Enqueue calls before the worker wakes collapse into one signal,
        /// which is why Loop drains the whole queue per wake.
        /// </summary>
        private readonly AutoResetEvent _sinal = new AutoResetEvent(false);
        private readonly Action<MensagemRecebida> _processar;
        private readonly Action<string> _log;
        private Thread _worker;
        private volatile bool _rodando;

        public FilaMensagens(Action<MensagemRecebida> processar, Action<string> log)
        {
            _processar = processar;
            _log = log ?? delegate { };
        }

        /// <summary>
        /// Snapshot only; it can change right after it is read.
        /// </summary>
        public int Pendentes { get { return _fila.Count; } }

        public void Enfileirar(MensagemRecebida mensagem)
        {
            _fila.Enqueue(mensagem);
            _sinal.Set();
        }

        public void Iniciar()
        {
            if (_rodando) return;
            _rodando = true;
            _worker = new Thread(Loop) { IsBackground = true, Name = "WhatsAppWorker" };
            _worker.Start();
        }

        public void Parar()
        {
            _rodando = false;
            // Wakes the worker now instead of after its 1 s wait.
            _sinal.Set();
            if (_worker != null) _worker.Join(TimeSpan.FromSeconds(10));
        }

        private void Loop()
        {
            while (_rodando)
            {
                // Espera um sinal de nova mensagem, com timeout para checagem do flag de parada.
                _sinal.WaitOne(TimeSpan.FromSeconds(1));

                MensagemRecebida msg;
                // _rodando is checked per message, so after Parar the messages still queued are
                // left unprocessed.
                while (_rodando && _fila.TryDequeue(out msg))
                {
                    try
                    {
                        // Failures are caught per message so one bad message does not end the
                        // worker thread.
                        _processar(msg);
                    }
                    catch (Exception ex)
                    {
                        _log("ERRO no worker da fila: " + ex.Message);
                    }
                }
            }
        }
    }
}
