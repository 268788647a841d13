using System.Windows;

namespace Coletor.View
{
    /// <summary>
    /// Asks staff for the barcode of a scanned product that the box does not hold.
    /// </summary>
    public partial class ConfirmarProdutoView : Window
    {
        public ConfirmarProdutoView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The code that was scanned; the barcode field starts with it.
        /// </summary>
        public string Ultimo
        {
            get
            {
                return txtUltimo.Text;
            }
            set
            {
                txtUltimo.Text = value;
                txtConfimado.Text = value;
                txtConfimado.SelectAll();
            }
        }
        /// <summary>
        /// The barcode confirmed by staff; null until then.
        /// </summary>
        public string Confimado { get; set; }

        private void Confirmar_Click(object sender, RoutedEventArgs e)
        {
            this.Confimado = txtConfimado.Text.Trim();
            this.DialogResult = true;
        }
    }
}
