namespace Utility.Extensions
{
    public static class Texto
    {
        /// <summary>
        /// The number left-padded with zeros to the given length: (8, 3) gives "008".
        /// </summary>
        public static string CompleteNumero(int numero, int tamanho)
        {
            return numero.ToString().PadLeft(tamanho, '0');
        }
    }
}
