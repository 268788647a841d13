using System.Linq;
using System.Windows;
using Coletor.MV;
using Coruja.Model;

namespace Coletor.View
{
    /// <summary>
    /// Lets staff free a storage slot when all of them are taken.
    /// </summary>
    public partial class EnderecoCleanView : Window
    {
        public EnderecoCleanView()
        {
            InitializeComponent();
            this.viewModel = new EnderecoCleanViewModel();
        }

        public EnderecoCleanViewModel viewModel { get; set; }

        /// <summary>
        /// Lists the items holding a slot, one per product code (Tipo 1) or barcode (Tipo 2),
        /// shown by that code.
        /// </summary>
        public void alterDisplayMember()
        {
            lstItens.DisplayMemberPath = viewModel.Tipo == 1 ? "Codigo" : "CodigoBarra";
            lstItens.ItemsSource = viewModel.Itens.Where(c => c.Endereco != null)
                .GroupBy(c => viewModel.Tipo == 1 ? c.Codigo : c.CodigoBarra)
                .Select(c => c.First()).ToList();
        }

        private void Liberar_Click(object sender, RoutedEventArgs e)
        {
            if (lstItens.SelectedItem != null)
            {
                viewModel.ProdutoModelSelected = (ProdutoModel)lstItens.SelectedItem;
                viewModel.Cleaned = true;
                this.DialogResult = true;
            }
        }
    }
}
