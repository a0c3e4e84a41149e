using System;
using System.Collections.Generic;

namespace AGENTEWHATSAPP.Models
{
    /// <summary>
    /// Configuração de uma empresa que pode ter o agente no WhatsApp.
    /// </summary>
    public class EmpresaWhatsAppConfig
    {
        public int EmpresaId { get; set; }

        /// <summary>
        /// Connection string do banco da empresa.
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// Nome da instância Evolution API dedicada a esta empresa.
        /// </summary>
        public string EvolutionInstancia { get; set; }

        /// <summary>
        /// Números de WhatsApp autorizados a usar o agente desta empresa.
        /// Formato: apenas dígitos com DDI.
        /// </summary>
        public List<string> NumerosAutorizados { get; set; }

        public EmpresaWhatsAppConfig()
        {
            NumerosAutorizados = new List<string>();
        }

        /// <summary>
        /// Both the given number and each stored number are reduced to digits before comparing, so
        /// formatting never decides a match. An empty list authorizes no one.
        /// </summary>
        public bool NumeroAutorizado(string telefone)
        {
            var digitos = WhatsAppConfig.SomenteDigitos(telefone);
            foreach (var n in NumerosAutorizados)
            {
                if (NumerosEquivalentes(digitos, WhatsAppConfig.SomenteDigitos(n)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compara dois números de telefone tolerando a ausência (ou presença) do
        /// nono dígito dos celulares brasileiros: com o nono dígito (13 dígitos:
        /// 55 + DDD + 9XXXXXXXX) ou sem ele (12 dígitos: 55 + DDD + XXXXXXXX).
        /// </summary>
        internal static bool NumerosEquivalentes(string a, string b)
        {
            if (a == b)
            {
                return true;
            }
            // The ninth-digit variant is tried on each side, because either the incoming number or
            // the stored one may be the one missing it.
            return VarianteBR(a) == b || a == VarianteBR(b);
        }

        private static string VarianteBR(string n)
        {
            // Numbers without the 55 country code come back unchanged, so they match only exactly.
            if (string.IsNullOrEmpty(n) || !n.StartsWith("55"))
            {
                return n;
            }
            if (n.Length == 13)
            {
                // Removes the leading 9 after the area code. For example, 5511987654321 becomes
                // 551187654321.
                var sub = n.Substring(4);
                if (sub.Length == 9 && sub[0] == '9')
                {
                    return "55" + n.Substring(2, 2) + sub.Substring(1);
                }
            }
            else if (n.Length == 12)
            {
                var sub = n.Substring(4);
                if (sub.Length == 8)
                {
                    // Inserts a 9 after the area code. For example, 551187654321 becomes
                    // 5511987654321.
                    return "55" + n.Substring(2, 2) + "9" + sub;
                }
            }
            // Other lengths, and 13-digit numbers whose ninth-from-last digit is not 9, have no
            // variant.
            return n;
        }
    }
}
