/*
 * Holds one PacoteAberto row by column name, so Ler fills it from SELECT * and Comando binds each
 * property as a parameter.
 */
namespace Coletor.LocalData
{
    /// <summary>
    /// The local record of a shipment being checked.
    /// </summary>
    public class PacoteLocalModel
    {
        /// <summary>
        /// Assigned by AUTOINCREMENT and written back by CriarPacote; ApagarPacoteAberto deletes by
        /// it.
        /// </summary>
        public int Id { get; set; }
        public string Caixa { get; set; }
        public string Cliente { get; set; }
        public string Codigo { get; set; }
        public string Filial { get; set; }
        public string Moeda { get; set; }
        public string NFSaida { get; set; }
        public string TabelaPreco { get; set; }
        public string TabelaPrecoDesc { get; set; }
        public string Transportadora { get; set; }
        public string Usuario { get; set; }
    }
}
