using System.Linq;

namespace Utility.Extensions
{
    public static class TextExtension
    {
        /// <summary>
        /// True for 13 digits whose last one is the EAN-13 check digit of the first twelve.
        /// </summary>
        public static bool ValidacaoEAN13(this string codigo)
        {
            if (codigo == null || codigo.Length != 13 || !codigo.All(c => c >= '0' && c <= '9'))
            {
                return false;
            }
            int soma = 0;
            for (int i = 0; i < 12; i++)
            {
                soma += (codigo[i] - '0') * (i % 2 == 0 ? 1 : 3);
            }
            return (10 - soma % 10) % 10 == codigo[12] - '0';
        }
        /// <summary>
        /// A valid EAN-13 of the company's own prefix.
        /// </summary>
        public static bool ValidacaoCompleta(this string codigo)
        {
            return ValidacaoEAN13(codigo) && codigo.StartsWith("7891276");
        }
    }
}
