using System.Collections.Generic;

namespace Coruja.Model
{
    /// <summary>
    /// One recheck pass of a box: its attempt number and the lines as they were counted.
    /// </summary>
    public class HistoricoConferenciaModel
    {
        public int Tentativa { get; set; }
        public List<ProdutoModel> Itens { get; set; }
    }
}
