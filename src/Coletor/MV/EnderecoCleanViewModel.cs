using System.Collections.ObjectModel;
using Coruja.Model;

namespace Coletor.MV
{
    /// <summary>
    /// Data of the dialog that frees a storage slot: the items to choose from, the slot type
    /// (1: per product code, 2: per barcode) and the choice made.
    /// </summary>
    public class EnderecoCleanViewModel
    {
        public ObservableCollection<ProdutoModel> Itens { get; set; }
        public int Tipo { get; set; }
        public bool Cleaned { get; set; }
        public ProdutoModel ProdutoModelSelected { get; set; }
    }
}
