/*
 * Drives the shipment screen. The constructor builds the logged-in user from appSettings and binds
 * the window to a PacoteViewModel. Each handler calls that view model, shows any errors of its
 * MessageResponse in Erro through Mostrar, then calls NotifyPacote. Enter in the code field is
 * routed by the view model's Status. Only the first step runs off the UI thread, and it is awaited
 * so the handler resumes on the UI thread.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Coletor.MV;
using Coruja.Enum;
using Coruja.Model;
using Utility.Comunication;

namespace Coletor.View
{
    /// <summary>
    /// Main window: every step of checking a shipment is reached from here. Enter in the code
    /// field acts by the current step.
    /// </summary>
    public partial class PacoteView : Window
    {
        readonly PacoteViewModel viewModel = new PacoteViewModel();

        /// <summary>
        /// A missing IsAdmin setting gives false from Convert.ToBoolean, while text other than True
        /// or False throws a FormatException when the window is created.
        /// </summary>
        public PacoteView()
        {
            InitializeComponent();
            // Sign-in stand-in: no sign-in service can be had here, so the logged-in user comes
            // from the appSettings of App.config.
            viewModel.UsuarioLogado = new UsuarioModel()
            {
                Login = ConfigurationManager.AppSettings["Login"],
                Cnpj = ConfigurationManager.AppSettings["Cnpj"],
                IsAdmin = Convert.ToBoolean(ConfigurationManager.AppSettings["IsAdmin"])
            };
            // Set after UsuarioLogado, so bindings start on the filled view model.
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Acts only on Enter. Erro is cleared first so only this step's errors show, and
        /// NotifyPacote runs after every branch.
        /// </summary>
        private async void txtCodigo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter)
            {
                return;
            }
            viewModel.Erro = "";
            switch (viewModel.Status)
            {
                case CaixaStatusEnum.Inicio:
                    // The trimmed scan, with null read as empty, becomes the shipment code. Tipo
                    // is 2 when the box radio button is checked and 1 otherwise, and the field is
                    // emptied for the next scan.
                    viewModel.Pacote.Codigo = (viewModel.CodigoBarra ?? "").Trim();
                    viewModel.Pacote.Tipo = rbCaixa.IsChecked == true ? 2 : 1;
                    viewModel.CodigoBarra = "";
                    // Executing brackets the awaited call so NotExecuting reports the busy state.
                    // AtualizarPacote runs on a pool thread and is handed the Dispatcher.
                    viewModel.Executing = true;
                    var resposta = await Task.Run(() => viewModel.AtualizarPacote(Dispatcher));
                    viewModel.Executing = false;
                    Mostrar(resposta);
                    // Runs after the await, back on the UI thread.
                    txtCodigo.Focus();
                    break;
                case CaixaStatusEnum.ConferirCaixa:
                    Mostrar(viewModel.AtualizarCaixas(this));
                    break;
                case CaixaStatusEnum.AbrirCaixa:
                    Mostrar(viewModel.OpenCaixa(this));
                    break;
                // ConferirProduto and ReConferirProduto reach AtualizarItens here; its outcome is
                // not passed through Mostrar.
                default:
                    viewModel.AtualizarItens(this);
                    break;
            }
            viewModel.NotifyPacote();
        }
        private void AbrirCaixas_Click(object sender, RoutedEventArgs e)
        {
            viewModel.FlowOpenCaixa();
        }
        private void FinalizarCaixa_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Erro = "";
            Mostrar(viewModel.VerificarCaixa());
            viewModel.NotifyPacote();
        }
        private void CancelarCaixa_Click(object sender, RoutedEventArgs e)
        {
            viewModel.CancelarCaixa(Dispatcher);
            viewModel.AtualizarTotaisBipados();
            viewModel.NotifyPacote();
        }
        private void Salvar_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Erro = "";
            var resposta = viewModel.Salvar();
            Mostrar(resposta);
            viewModel.NotifyPacote();
            // Result is true only on success. On failure Mostrar has already filled Erro and no
            // message box appears.
            if (resposta.Result)
            {
                MessageBox.Show(this, "Conferência salva: " + viewModel.Pacote.Caixa, this.Title);
            }
        }
        private void Validar_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Erro = "";
            // Validation runs first, then the box totals are recounted and the validation buttons
            // updated from that state.
            Mostrar(viewModel.AtualizarPacoteItensValidacao());
            viewModel.AtualizarTotaisBipadosCaixas();
            viewModel.atualizarBotoesValidacao();
            viewModel.NotifyPacote();
        }
        private void Sair_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void CancelarNota_Click(object sender, RoutedEventArgs e)
        {
            viewModel.CancelarPacote(Dispatcher);
            viewModel.NotifyPacote();
        }

        /// <summary>
        /// Shows the errors of a response in Erro.
        /// </summary>
        private void Mostrar(MessageResponse<bool> resposta)
        {
            // Erro is left as it is when there are no errors, which is why handlers clear it
            // first. Several errors are joined with a comma, as "a, b".
            if (resposta.HasErrors())
            {
                viewModel.Erro = string.Join(", ", resposta.Exceptions.Select(c => c.Description));
            }
        }
    }
}
