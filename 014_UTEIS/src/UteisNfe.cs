using System.Linq;

namespace UTEIS
{
    public class UteisNfe
    {
        /// <summary>
        /// Código de barras GTIN (8, 12, 13 ou 14 dígitos) com dígito verificador correto: pesos 3 e 1
        /// alternados da direita para a esquerda, sem contar o dígito final.
        /// </summary>
        public static bool ValidaEAN(string Ean)
        {
            if (string.IsNullOrEmpty(Ean) || !Ean.All(char.IsDigit) || !new[] { 8, 12, 13, 14 }.Contains(Ean.Length)) return false;
            int soma = 0;
            for (int i = Ean.Length - 2, peso = 3; i >= 0; i--, peso = 4 - peso)
                soma += (Ean[i] - '0') * peso;
            return (10 - soma % 10) % 10 == Ean[Ean.Length - 1] - '0';
        }
    }
}
