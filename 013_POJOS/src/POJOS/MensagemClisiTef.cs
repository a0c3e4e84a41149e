/*
 * Holds a message text and an integer field type, and notifies subscribers such as data bindings
 * whenever either value actually changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace POJOS
{
    public class MensagemClisiTef : INotifyPropertyChanged
    {
        private int tipoCampo;

        private string mensagem;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Mensagem { get => mensagem;
            set
            {
                // The event is raised only when the value differs, so assigning the same text
                // again (null to null included) notifies nobody.
                if (mensagem != value)
                {
                    mensagem = value;
                    RaisePropertyChanged();
                }
            }
        }

        public int TipoCampo
        {
            get => tipoCampo;
            set
            {
                if (tipoCampo != value)
                {
                    tipoCampo = value;
                    RaisePropertyChanged();
                }
            }
        }

        public MensagemClisiTef() { }
        /// <summary>
        /// Assigns through the setters, but no handler can be subscribed yet, so nothing is raised.
        /// </summary>
        public MensagemClisiTef( string mensagem, int tipoCampo)
        {
            this.Mensagem = mensagem;
            this.TipoCampo = tipoCampo;
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, for example "TipoCampo" from that
        /// setter.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string name = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
