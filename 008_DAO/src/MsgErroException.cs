/*
 * Collects error messages into one shared static string, one message per line.
 */
namespace DAO
{
   public class MsgErroException
    {
        public static string MensagemException { get; set; }

        public static void GeraMsgException(string MsgErro)
        {
            MensagemException = MensagemException + MsgErro + "\n";
        }

    }
}
