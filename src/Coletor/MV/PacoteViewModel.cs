/*
 * Drives the conference of one shipment on a collector: it loads the order items, groups them into
 * boxes, and counts barcode scans against the quantities each box should hold. AtualizarPacote
 * fills Itens either from a locally saved open package or from PacoteClient, and
 * AtualizarCaixaItens derives ItensCaixa and the starting stage. The scanning methods then read
 * CodigoBarra in stage order: AtualizarCaixas checks boxes, OpenCaixa picks one, and
 * AtualizarItens counts its products. VerificarCaixa either closes the box or forces a recount,
 * and Salvar sends the result. Status, CaixaSelected, Itens and ItensCaixa are shared by all these
 * steps, and each counted scan is written to PacoteLocal once IdPacoteAberto is positive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Coruja.Model;
using Proxy;
using Utility.Comunication;
using System.Windows.Threading;
using Coletor.LocalData;
using Utility.Sound;
using Utility.Extensions;
using Coruja.Enum;
using Coletor.View;
using System.Windows;

namespace Coletor.MV
{
    /// <summary>
    /// Members such as notifyPropertyChanged, OnPropertyChanged, NotExecuting and UsuarioLogado are
    /// used here but not declared in this class, so they come from ViewModelBase.
    /// </summary>
    public class PacoteViewModel : ViewModelBase
    {
        #region Tipos_de_Busca
        /// <summary>
        /// Compared with EnderecoConfig.TipoId in getEndereco: under REFERENCIA, items with the
        /// same product Codigo share one slot; under SKU, items with the same trimmed barcode share
        /// it.
        /// </summary>
        const int REFERENCIA = 1;
        const int SKU = 2;
        #endregion
        #region Campos
        /// <summary>
        /// Replaced as a whole by AtualizarPacote and CancelarPacote, so bindings must go through
        /// the Pacote setter or NotifyPacote to see a new order.
        /// </summary>
        PedidoModel _pacote;
        CaixaModel _caixaSelected;
        string _codigoBarra;
        string _erro;
        bool _isSelected;
        EnderecoTipoModel _enderecoTipoSelected;
        CaixaStatusEnum _status;
        bool _liberarComplementacao;
        bool _liberarDevolucao;
        EnderecoConfigModel _enderecoConfig;
        ConferenciaConfigModel _confConfig;
        /// <summary>
        /// Written only through QtdeBipado and ValorBipado, which AtualizarTotaisBipados and
        /// AtualizarTotaisBipadosCaixas recompute from the item lists.
        /// </summary>
        int _qtdeBipado;
        decimal _valorBipado;
        #endregion
        #region Properties
        public ObservableCollection<ProdutoModel> Itens { get; set; }
        public ObservableCollection<ProdutoModel> ItensValidacao { get; set; }
        /// <summary>
        /// Builds a new collection on every read, holding items with a positive validated quantity.
        /// When a box is selected, only that box's items are kept, compared on trimmed box codes.
        /// getEndereco uses it to find the slots already handed out, so adding to the returned
        /// collection does not change Itens.
        /// </summary>
        public ObservableCollection<ProdutoModel> ItensBipado {
            get {
                if (CaixaSelected != null)
                    return new ObservableCollection<ProdutoModel>(Itens.Where(c => c.QtdeValidado > 0 && CaixaSelected.Codigo.Trim() == c.Caixa.Trim()).ToList());
                else
                    return new ObservableCollection<ProdutoModel>(Itens.Where(c => c.QtdeValidado > 0).ToList());
            }
        }
        /// <summary>
        /// Returns a fresh snapshot of the selected box's items, or of every item when no box is
        /// selected. VerificarCaixa sums Falta, Excesso and Qtde over it, so it must be read while
        /// CaixaSelected is still set.
        /// </summary>
        public ObservableCollection<ProdutoModel> ItensCaixaSelected {
            get {
                if (CaixaSelected != null)
                    return new ObservableCollection<ProdutoModel>(Itens.Where(c => CaixaSelected.Codigo.Trim() == c.Caixa.Trim()).ToList());
                else
                    return new ObservableCollection<ProdutoModel>(Itens.ToList());
            }
        }
        /// <summary>
        /// Picks its source by priority: server-validated rows in ItensValidacao first, then items
        /// of the boxes flagged Bipado, then all of Itens when ItensCaixa is empty. If boxes exist
        /// but none is Bipado, the result is empty rather than all items.
        /// </summary>
        public ObservableCollection<ProdutoModel> ItensCaixaBipados {
            get {
                if (ItensValidacao != null && ItensValidacao.Count > 0)
                {
                    // Merges rows that agree on note key, product, barcode, colour and size, and
                    // leaves Caixa and Pedido blank. For example, rows from boxes A and B with
                    // Qtde 3 and 2 and validated 3 and 1 become one row with Qtde 5 and
                    // QtdeValidado 4. Price, weight and the other non-key values come from the
                    // first row of the group.
                    var listItensFiltroNota = ItensValidacao.GroupBy(i =>
                        new
                        {
                            i.ChaveNFE,
                            i.Codigo,
                            i.CodigoBarra,
                            i.Cor,
                            i.CorCodigo,
                            i.Descricao,
                            i.NFSaida,
                            i.Tamanho,
                            i.TamanhoOrder
                        }).Select(I => new ProdutoModel()
                        {
                            ChaveNFE = I.Key.ChaveNFE,
                            Caixa = "",
                            Codigo = I.Key.Codigo,
                            CodigoBarra = I.Key.CodigoBarra,
                            Cor = I.Key.Cor,
                            CorCodigo = I.Key.CorCodigo,
                            Descricao = I.Key.Descricao,
                            ItemImpressao = I.FirstOrDefault().ItemImpressao,
                            Localizacao = I.FirstOrDefault().Localizacao,
                            NFSaida = I.Key.NFSaida,
                            Pedido = "",
                            Peso = I.FirstOrDefault().Peso,
                            Preco = I.FirstOrDefault().Preco,
                            Qtde = I.Sum(c => c.Qtde),
                            QtdeEmbalagem = I.FirstOrDefault().QtdeEmbalagem,
                            QtdeValidado = I.Sum(c => c.QtdeValidado),
                            Tamanho = I.Key.Tamanho,
                            TamanhoOrder = I.Key.TamanhoOrder,
                        }).ToList();
                    return new ObservableCollection<ProdutoModel>(listItensFiltroNota);
                }
                else if (ItensCaixa != null && ItensCaixa.Count > 0)
                {
                    // Trimmed codes of the boxes already counted. Items are matched on their
                    // trimmed Caixa, so stray spaces on either side do not split a box.
                    List<String> caixasBipadas = new List<String>(ItensCaixa.Where(c => c.Bipado).Select(c => c.Codigo.Trim()));
                    return new ObservableCollection<ProdutoModel>((Itens.Where(c => caixasBipadas.Contains(c.Caixa.Trim())).ToList()));
                }
                else
                    return new ObservableCollection<ProdutoModel>(Itens.ToList());
            }
        }
        /// <summary>
        /// Rebuilt from scratch by AtualizarCaixaItens. Each CaixaModel carries the box-level
        /// Checked, Bipado and Violado flags that the stage logic reads.
        /// </summary>
        public ObservableCollection<CaixaModel> ItensCaixa { get; set; }
        public ObservableCollection<EnderecoTipoModel> EnderecosTipos { get; set; }
        #endregion
        #region Ctor
        /// <summary>
        /// The collections are created up front because getters such as ItensBipado and
        /// IsAllCaixaConf call LINQ on them without null checks.
        /// </summary>
        public PacoteViewModel()
        {
            Itens = new ObservableCollection<ProdutoModel>();
            ItensValidacao = new ObservableCollection<ProdutoModel>();
            ItensCaixa = new ObservableCollection<CaixaModel>();
            this._pacote = new PedidoModel();
        }

        /// <summary>
        /// Sets up the same empty state as the parameterless constructor; the dispatcher is passed
        /// again to each method that changes bound collections.
        /// </summary>
        public PacoteViewModel(Dispatcher dispatcher)
        {
            this.Itens = new ObservableCollection<ProdutoModel>();
            this.ItensCaixa = new ObservableCollection<CaixaModel>();
            this.ItensValidacao = new ObservableCollection<ProdutoModel>(); 
            this._pacote = new PedidoModel();
        }
        #endregion

        #region Properties
        public PedidoModel Pacote
        {
            get
            {
                return _pacote;
            }
            set
            {
                _pacote = value;
                this.notifyPropertyChanged("Pacote");
            }
        }
        /// <summary>
        /// Raises the derived names that read the selected box, so the product-stage flag and the
        /// prompt text refresh when a box is picked or dropped.
        /// </summary>
        public CaixaModel CaixaSelected
        {
            get
            {
                return _caixaSelected;
            }
            set
            {
                _caixaSelected = value;
                this.notifyPropertyChanged("CaixaSelected");
                this.notifyPropertyChanged("IsConferenciaCaixa");
                this.notifyPropertyChanged("IsConferenciaProduto");
                this.notifyPropertyChanged("MensagemFlow");
            }
        }
        /// <summary>
        /// Every computed flag that reads _status is re-raised here. A new property derived from
        /// Status needs its name added to this list, or its bindings will go stale.
        /// </summary>
        public CaixaStatusEnum Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
                this.notifyPropertyChanged("Status");
                this.notifyPropertyChanged("IsConferenciaCaixa");
                this.notifyPropertyChanged("IsConferenciaProduto");
                this.notifyPropertyChanged("IsConferenciaCaixaOrOpen");
                this.notifyPropertyChanged("MensagemFlow");
                this.notifyPropertyChanged("CanOpenCaixa");
                this.notifyPropertyChanged("CanFinalizarCaixa");
                this.notifyPropertyChanged("IsAllCaixaConf");
            }
        }
        /// <summary>
        /// True during the first three stages, Inicio, ConferirCaixa and AbrirCaixa.
        /// </summary>
        public bool IsConferenciaCaixaOrOpen
        {
            get
            {
                return (_status == CaixaStatusEnum.ConferirCaixa || _status == CaixaStatusEnum.Inicio || _status == CaixaStatusEnum.AbrirCaixa);
            }
            set
            { }
        }
        public bool IsConferenciaCaixa
        {
            get
            {
                return _status == CaixaStatusEnum.ConferirCaixa || _status == CaixaStatusEnum.Inicio;
            }
            set
            { }
        }
        /// <summary>
        /// Requires a selected box as well as a product stage. A product status with CaixaSelected
        /// null still reports false.
        /// </summary>
        public bool IsConferenciaProduto
        {
            get
            {
                return this.CaixaSelected != null && (_status == CaixaStatusEnum.ConferirProduto || _status == CaixaStatusEnum.ReConferirProduto);
            }
            set
            { }
        }
        /// <summary>
        /// True when every checked box has also been counted. Unchecked boxes are ignored, and an
        /// empty ItensCaixa also yields true.
        /// </summary>
        public bool IsAllCaixaConf
        {
            get
            {
                return (this.ItensCaixa.Where(c => c.Checked && !c.Bipado).Count() == 0);
            }
            set
            { }
        }
        /// <summary>
        /// Requires every box to be checked, the ConferirCaixa stage and no running operation. It
        /// is recomputed only when one of the notifications that name it fires, for example after a
        /// scan or a status change.
        /// </summary>
        public bool CanOpenCaixa
        {
            get
            {
                return (this.ItensCaixa.Where(c => !c.Checked).Count() == 0
                    && Status == CaixaStatusEnum.ConferirCaixa && this.NotExecuting);
            }
        }
        /// <summary>
        /// Enabled as soon as at least one box is checked, unlike CanOpenCaixa, which needs all of
        /// them.
        /// </summary>
        public bool CanFinalizarCaixa
        {
            get
            {
                return (this.ItensCaixa.Where(c => c.Checked).Count() > 0
                    && Status == CaixaStatusEnum.ConferirCaixa && this.NotExecuting);
            }
        }
        public bool IsAbrirCaixa
        {
            get
            {
                return (_status == CaixaStatusEnum.AbrirCaixa);
            }
            set
            { }
        }
        /// <summary>
        /// Holds the last scanned text. Each scanning method trims it, consumes it and resets it to
        /// empty, and the setter re-raises the box buttons so they refresh after every read.
        /// </summary>
        public string CodigoBarra
        {
            get
            {
                return _codigoBarra;
            }
            set
            {
                _codigoBarra = value;
                this.notifyPropertyChanged("CodigoBarra");
                this.notifyPropertyChanged("CanOpenCaixa");
                this.notifyPropertyChanged("CanFinalizarCaixa");
            }
        }
        public string Erro
        {
            get
            {
                return _erro;
            }
            set
            {
                _erro = value;
                this.notifyPropertyChanged("Erro");
            }
        }

        /// <summary>
        /// Gives the operator the prompt for the current stage. Any status value outside the five
        /// listed cases falls to the default message.
        /// </summary>
        public string MensagemFlow {
            get {
                switch (Status)
                {
                    case CaixaStatusEnum.Inicio:
                        return "Coloque a nota fiscal.";
                    case CaixaStatusEnum.ConferirCaixa:
                        return "Confira todas as caixas.";
                    case CaixaStatusEnum.AbrirCaixa:
                        return "Coloque a caixa para conferir os itens.";
                    case CaixaStatusEnum.ConferirProduto:
                        if (CaixaSelected != null)
                            return "Confira os itens da caixa " + CaixaSelected.Codigo + ".";
                        else
                            return "Confira os itens da caixa.";
                    case CaixaStatusEnum.ReConferirProduto:
                        if (CaixaSelected != null)
                            return "Reconfira os itens da caixa " + CaixaSelected.Codigo + ".";
                        else
                            return "Reconfira os itens da caixa.";
                    default:
                        return "Algum erro no fluxograma.";
                }
            }    
        }

        public int QtdeBipado
        {
            get
            {
                return _qtdeBipado;
            }
            set
            {
                _qtdeBipado = value;
                this.notifyPropertyChanged("QtdeBipado");
            }
        }
        public decimal ValorBipado
        {
            get
            {
                return _valorBipado;
            }
            set
            {
                _valorBipado = value;
                this.notifyPropertyChanged("ValorBipado");
            }
        }
        /// <summary>
        /// IsSelected and NotSelected are two views of the one field _isSelected, so both setters
        /// raise all three dependent names.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                this.notifyPropertyChanged("IsSelected");
                this.notifyPropertyChanged("NotSelected");
                this.notifyPropertyChanged("NotSelectedOrNotExecuting");
            }
        }
        public bool NotSelected
        {
            get
            {
                return !_isSelected;
            }
            set
            {
                _isSelected = !value;
                this.notifyPropertyChanged("IsSelected");
                this.notifyPropertyChanged("NotSelected");
                this.notifyPropertyChanged("NotSelectedOrNotExecuting");
            }
        }
        public bool LiberarComplementacao
        {
            get
            {
                return _liberarComplementacao;
            }
            set
            {
                _liberarComplementacao = value;
                this.notifyPropertyChanged("LiberarComplementacao");
                this.notifyPropertyChanged("LiberarBotaoSair");
            }
        }
        public bool LiberarDevolucao
        {
            get
            {
                return _liberarDevolucao;
            }
            set
            {
                _liberarDevolucao = value;
                this.notifyPropertyChanged("LiberarDevolucao");
                this.notifyPropertyChanged("LiberarBotaoSair");
            }
        }
        /// <summary>
        /// True only when both release flags are set, which atualizarBotoesValidacao does when the
        /// order has no excess and no shortage.
        /// </summary>
        public bool LiberarBotaoSair
        {
            get
            {
                return _liberarDevolucao && _liberarComplementacao;
            }
            set
            {

            }
        }
        /// <summary>
        /// Also depends on NotExecuting from the base class. ChangeNotSelectedOrNotExecuting lets
        /// callers refresh it when the executing state changes, because the IsSelected setters
        /// cover only the selection side.
        /// </summary>
        public bool NotSelectedOrNotExecuting
        {
            get
            {
                return NotSelected || NotExecuting;
            }
        }
        public void ChangeNotSelectedOrNotExecuting()
        {
            this.notifyPropertyChanged("NotSelectedOrNotExecuting");
        }
        public EnderecoTipoModel EnderecoTipoSelected
        {
            get
            {
                return _enderecoTipoSelected;
            }
            set
            {
                _enderecoTipoSelected = value;
                OnPropertyChanged("EnderecoTipoSelected");
            }
        }
        /// <summary>
        /// Loaded from the local store in AtualizarPacote. getEndereco reads QtdeEnd and TipoId
        /// without a null check, so this must be set before the first product scan.
        /// </summary>
        public EnderecoConfigModel EnderecoConfig
        {
            get
            {
                return _enderecoConfig;
            }
            set
            {
                _enderecoConfig = value;
                OnPropertyChanged("EnderecoConfig");
            }
        }
        /// <summary>
        /// Read from the conference XML in AtualizarPacote. Its TipoEmbalagem decides whether one
        /// scan counts as one unit or as a whole package in AtualizarItemCaixa and
        /// atualizarProduto.
        /// </summary>
        public ConferenciaConfigModel ConfConfig
        {
            get
            {
                return _confConfig;
            }
            set
            {
                _confConfig = value;
                this.notifyPropertyChanged("ConfConfig");
            }
        }
        #endregion

        #region Methods

        #region Controller
        /// <summary>
        /// Lets callers refresh bindings after changing fields inside Pacote or Itens without
        /// replacing the objects.
        /// </summary>
        public void NotifyPacote()
        {
            this.notifyPropertyChanged("Pacote");
        }
        public void NotifyItens()
        {
            this.notifyPropertyChanged("Itens");
        }
        #endregion

        #region Comportamentos
        /// <summary>
        /// Re-raises the box-stage button flags; CanOpenCaixa and CanFinalizarCaixa read
        /// NotExecuting, so they must refresh when the executing state changes.
        /// </summary>
        protected override void notifyPropertyChangedExecuting()
        {
            this.notifyPropertyChanged("CanOpenCaixa");
            this.notifyPropertyChanged("CanFinalizarCaixa");
            this.notifyPropertyChanged("IsAllCaixaConf");
        }
        #endregion

        #region Complementar Front
        /// <summary>
        /// Loads the order named by Pacote.Codigo. A locally saved open package with items is
        /// restored from PacoteLocal; otherwise the order and its items are fetched from
        /// PacoteClient and a new local package is created. Changes to bound collections are made
        /// inside dispatcher.Invoke. The response carries the exceptions collected along the way.
        /// </summary>
        public MessageResponse<bool> AtualizarPacote(Dispatcher dispatcher)
        {
            var response = new MessageResponse<bool>();
            try
            {
                // A fresh instance is passed as the first argument to AbrirXml, and the call's
                // result replaces it.
                this.ConfConfig = new ConferenciaConfigModel();
                this.ConfConfig = Utility.Extensions.XmlExtensions.AbrirXml<Coruja.Model.ConferenciaConfigModel>(ConfConfig, Utility.Extensions.XmlExtensions.GetXmlConferenciaConfig());
                this.IsSelected = true;
                dispatcher.Invoke(new Action(() =>
                {
                    this.FlowConfCaixa();
                }));
                var pctL = new Coletor.LocalData.PacoteLocal();
                // Looks up the open package by the typed code, which is sent as both Codigo and
                // NFSaida, together with the operator's login.
                var respPacote = pctL.GetPacote(new PacoteLocalModel() { Codigo = this.Pacote.Codigo, NFSaida = this.Pacote.Codigo, Usuario = this.UsuarioLogado.Login });
                var respEndConfig = pctL.GetEnderecoConfig();
                if (respEndConfig.Result != null)
                {
                    this.EnderecoConfig = respEndConfig.Result;
                }
                // A positive Id marks a saved package. If that package has no saved rows, nothing
                // is loaded, and the remote branch is not taken either.
                if (respPacote.Result != null && respPacote.Result.Id > 0)
                {
                    var respLI = pctL.GetPacoteAbertoItens(new PacoteItemLocalModel() { PacoteId = respPacote.Result.Id, NF_Saida = respPacote.Result.NFSaida });
                    if (respLI.Result != null && respLI.Result.Count > 0)
                    {
                        var pct = respPacote.Result;
                        // Rebuilds the order header from the saved package; ClienteEntrega takes
                        // the same value as Cliente.
                        this.Pacote = new PedidoModel();
                        this.Pacote.Caixa = pct.Caixa;
                        this.Pacote.Cliente = pct.Cliente;
                        this.Pacote.ClienteEntrega = pct.Cliente;
                        this.Pacote.Codigo = pct.Codigo;
                        this.Pacote.NFSaida = pct.NFSaida;
                        this.Pacote.Filial = pct.Filial;
                        this.Pacote.IdPacoteAberto = pct.Id;
                        this.Pacote.Moeda = pct.Moeda;
                        this.Pacote.TabelaPrecoCodigo = pct.TabelaPreco;
                        this.Pacote.TabelaPreco = pct.TabelaPrecoDesc;
                        this.Pacote.Transportadora = pct.Transportadora;
                        dispatcher.Invoke(() =>
                        {
                            this.Itens.Clear();
                            foreach (PacoteItemLocalModel lItem in respLI.Result)
                            {
                                // Called on each saved row before its Checked, Bipado and Violado
                                // flags are copied.
                                lItem.PreencherFlags();
                                var item = new ProdutoModel();
                                item.Caixa = lItem.Caixa;
                                item.Codigo = lItem.Produto;
                                item.CodigoBarra = lItem.CodigoBarra;
                                item.Cor = lItem.CorDesc;
                                item.CorCodigo = lItem.Cor;
                                item.Descricao = lItem.ProdutoDesc;
                                item.NFSaida = lItem.NF_Saida;
                                item.Pedido = lItem.Pedido;
                                item.Qtde = lItem.Qtde;
                                item.QtdeEmbalagem = lItem.QtdeEmbalagem;
                                item.QtdeValidado = lItem.QtdeValidado;
                                item.Tamanho = lItem.TamanhoDesc;
                                item.TamanhoOrder = lItem.Tamanho;
                                item.Preco = lItem.Preco;
                                item.Endereco = lItem.Endereco;
                                item.ItemImpressao = lItem.ItemImpressao;
                                // The per-box flags are stored on every item of the box;
                                // AtualizarCaixaItens reads them back from the first item it finds
                                // for each box.
                                item.IsChecked = lItem.Checked;
                                item.IsConferido = lItem.Bipado;
                                item.IsViolado = lItem.Violado;
                                this.Itens.Add(item);
                            }
                            // Totals come first. AtualizarCaixaItens then picks the stage from the
                            // restored flags, replacing the ConferirCaixa set at the start of this
                            // method.
                            this.AtualizarTotaisBipados();
                            this.AtualizarCaixaItens();
                        });
                    }
                }
                else
                {
                    // Kept so that a failed lookup can put Tipo back before returning to the first
                    // stage.
                    var tipoPacoteOriginal = Pacote.Tipo;
                    var client = new PacoteClient();
                    // Non-admin users send their Cnpj as Usuario, which the remote lookup
                    // receives.
                    if (!this.UsuarioLogado.IsAdmin)
                        this.Pacote.Usuario = this.UsuarioLogado.Cnpj;
                    MessageResponse<PedidoModel> resp = client.GetPedidoRomaneio(this.Pacote);
                    if (!resp.HasErrors() && resp.Result != null)
                    {
                        resp.Result.IdPacoteAberto = this.Pacote.IdPacoteAberto;

                        // For Tipo 2, the typed code becomes the result's Caixa and the result
                        // keeps Tipo 2. Tipo is reset to 0 only after GetItensPedidoRomaneio, so
                        // the item request still sees Tipo 2.
                        if(this.Pacote.Tipo == 2)
                        {
                            resp.Result.Caixa = this.Pacote.Codigo;
                            resp.Result.Tipo = this.Pacote.Tipo;
                        }
                        this.Pacote = resp.Result;
                        var respItens = client.GetItensPedidoRomaneio(this.Pacote);
                        this.Pacote.Tipo = 0;
                        dispatcher.Invoke(() =>
                        {
                            this.Itens.Clear();
                            if (respItens.Result != null)
                            {
                                // Items are added in product, colour and size order, which is the
                                // order the lists show.
                                foreach (ProdutoModel item in respItens.Result.OrderBy(c => c.Codigo).ThenBy(c => c.Cor).ThenBy(c => c.TamanhoOrder))
                                {
                                    this.Itens.Add(item);
                                }
                            }
                            this.IsSelected = true;
                            this.Status = CaixaStatusEnum.ConferirCaixa;
                        });
                        // On an item-fetch error, any rows already added stay in Itens, but the
                        // code is cleared and the flow returns to Inicio.
                        if (respItens.HasErrors())
                        {
                            response.Exceptions.AddRange(respItens.Exceptions);
                            dispatcher.Invoke(new Action(() =>
                            {
                                this.Pacote.Codigo = "";
                                this.FlowInicio();
                            }));
                        }
                        else {
                            dispatcher.Invoke(new Action(() =>
                            {
                                // AtualizarCaixaItens may move Status again, for example to
                                // AbrirCaixa when every box is already checked and counted.
                                this.AtualizarTotaisBipados();
                                this.AtualizarCaixaItens();
                            }));
                            
                            // A local package is created only when the previous Pacote carried no
                            // id, copied in just after the server reply. Each item row is then
                            // saved without its box flags.
                            if (this.Pacote.IdPacoteAberto <= 0)
                            {
                                var pctResponse = pctL.CriarPacote(new PacoteLocalModel()
                                {
                                    Caixa = this.Pacote.Caixa != null ? this.Pacote.Caixa : "",
                                    NFSaida = Pacote.NFSaida,
                                    Usuario = UsuarioLogado.Login,
                                    Codigo = Pacote.Codigo,
                                    Cliente = Pacote.Cliente,
                                    Filial = Pacote.Filial,
                                    Moeda = Pacote.Moeda,
                                    TabelaPreco = Pacote.TabelaPrecoCodigo,
                                    TabelaPrecoDesc = Pacote.TabelaPreco,
                                    Transportadora = Pacote.Transportadora
                                });
                                if (!pctResponse.HasErrors() && pctResponse.Result != null && pctResponse.Result.Id > 0)
                                {
                                    foreach (ProdutoModel item in this.Itens)
                                    {
                                        var pctItem = new PacoteItemLocalModel();
                                        pctItem.Caixa = item.Caixa;
                                        pctItem.Cor = item.CorCodigo;
                                        pctItem.NF_Saida = item.NFSaida;
                                        pctItem.PacoteId = pctResponse.Result.Id;
                                        pctItem.Pedido = item.Pedido;
                                        pctItem.Produto = item.Codigo;
                                        pctItem.QtdeValidado = item.QtdeValidado;
                                        pctItem.Qtde = item.Qtde;
                                        pctItem.CorDesc = item.Cor;
                                        pctItem.ProdutoDesc = item.Descricao;
                                        pctItem.QtdeEmbalagem = item.QtdeEmbalagem;
                                        pctItem.Tamanho = item.TamanhoOrder;
                                        pctItem.TamanhoDesc = item.Tamanho;
                                        pctItem.CodigoBarra = item.CodigoBarra;
                                        pctItem.Preco = item.Preco;
                                        pctItem.ItemImpressao = item.ItemImpressao;
                                        pctL.SalvarItem(pctItem);
                                    }
                                    dispatcher.Invoke(() =>
                                    {
                                        // The new id is stored on the dispatcher thread; from then
                                        // on each counted scan is persisted through
                                        // salvarItemLocal.
                                        this.Pacote.IdPacoteAberto = pctResponse.Result.Id;
                                    });
                                }
                                if (pctResponse.HasErrors())
                                {
                                    // Local save errors are shown through Erro as one
                                    // comma-separated text rather than added to the response.
                                    this.Erro = string.Join(", ", pctResponse.Exceptions.Select(c => c.Description));
                                }
                            }
                        }
                    }
                    else
                    {
                        // The server's own exceptions are kept, and the fixed not-found message is
                        // added after them.
                        response.Exceptions.AddRange(resp.Exceptions);
                        response.Exceptions.Add(new MessageResponseException("Nota Fiscal não encontrado."));
                        dispatcher.Invoke(new Action(() =>
                        {
                            this.Pacote.Codigo = "";
                            this.Pacote.Tipo = tipoPacoteOriginal;
                            this.FlowInicio();
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends in Result false, with the code cleared and selection off, set
                // directly rather than through the dispatcher.
                response.Exceptions.Add(new MessageResponseException(ex.Message));
                response.Result = false;
                this.Pacote.Codigo = "";
                this.IsSelected = false;
            }
            return response;
        }
        /// <summary>
        /// Replaces ItensValidacao with the rows the server reports as already validated, sorted
        /// like Itens. It is cleared first, so a null result leaves it empty. ItensCaixaBipados
        /// then prefers these rows over Itens. AtualizarCaixaItens still rebuilds the boxes from
        /// Itens.
        /// </summary>
        public MessageResponse<bool> AtualizarPacoteItensValidacao()
        {
            var response = new MessageResponse<bool>();
            try
            {
                var client = new PacoteClient();
                MessageResponse<List<ProdutoModel>> resp = client.GetItensPedidoRomaneioBipados(this.Pacote);
                this.ItensValidacao.Clear();
                if (resp.Result != null)
                {
                    foreach (ProdutoModel item in resp.Result.OrderBy(c => c.Codigo).ThenBy(c => c.Cor).ThenBy(c => c.TamanhoOrder))
                    {
                        this.ItensValidacao.Add(item);
                    }
                }
                this.AtualizarCaixaItens();
            }
            catch (Exception ex)
            {
                response.Exceptions.Add(new MessageResponseException(ex.Message));
                response.Result = false;
            }
            return response;
        }
        /// <summary>
        /// Counts one product scan in the selected box. It returns 0 when a scan was counted, 1
        /// when hasCode is set but hasBipe is not, and 2 otherwise, including an empty scan or an
        /// invalid barcode. CaixaSelected must be set, because its code is read without a null
        /// check.
        /// </summary>
        public int AtualizarItens(Window window = null)
        {
            bool hasCode = false;
            bool hasBipe = false;
            var itemSelected = Itens.Where(c => c.IsSelected).FirstOrDefault();
            // The error highlight from the previous scan is cleared before the new code is
            // handled.
            var itemSelectedErro = Itens.Where(c => c.IsErro).FirstOrDefault();
            if (itemSelectedErro != null)
                itemSelectedErro.IsErro = false;
            if (!String.IsNullOrEmpty(this.CodigoBarra))
            {
                var codigoBarraTemp = this.CodigoBarra.Trim();
                var caixa = this.CaixaSelected.Codigo.Trim();
                // The first attempt counts the barcode only against items of the selected box,
                // compared on trimmed codes.
                AtualizarItemCaixa(window, ref hasCode, ref hasBipe, codigoBarraTemp, caixa);

                if (!hasCode && !hasBipe)
                {
                    // Barcodes that match nothing in the box must pass
                    // TextExtension.ValidacaoCompleta; otherwise only Erro is set and nothing is
                    // counted.
                    if (TextExtension.ValidacaoCompleta(codigoBarraTemp))
                    {

                        var cadastroProduto = false;
                        // Searches every box for a known product with this barcode. Rows with an
                        // empty Codigo, such as placeholders added by earlier scans, do not count
                        // as known.
                        var item = Itens.Where(c => c.CodigoBarra.Trim() == codigoBarraTemp.Trim() && !String.IsNullOrEmpty(c.Codigo)).FirstOrDefault();
                        if (item == null)
                        {
                            string codigoSelecionado = null;
                            // The dialog reopens until it returns a non-empty code, so the
                            // operator cannot leave without confirming one. The confirmed code
                            // then replaces the scanned barcode.
                            while (codigoSelecionado == null)
                            {
                                var dialog = new ConfirmarProdutoView();
                                dialog.Ultimo = codigoBarraTemp.Trim();
                                dialog.Owner = window;
                                dialog.ShowDialog();
                                if (!String.IsNullOrEmpty(dialog.Confimado))
                                {
                                    codigoSelecionado = dialog.Confimado;
                                }
                            }
                            codigoBarraTemp = codigoSelecionado.Trim();
                            cadastroProduto = true;
                        }
                        // If the confirmed code already exists in this box, that row is counted.
                        // Otherwise a new row is added to the box, including when the barcode was
                        // known only from another box.
                        if (cadastroProduto && Itens.Where(c => c.CodigoBarra.Trim() == codigoBarraTemp && c.Caixa.Trim() == caixa).Count() > 0)
                        {
                            AtualizarItemCaixa(window, ref hasCode, ref hasBipe, codigoBarraTemp, caixa);
                        }
                        else
                        {
                            item = Itens.Where(c => c.CodigoBarra.Trim() == codigoBarraTemp.Trim() && !String.IsNullOrEmpty(c.Codigo)).FirstOrDefault();
                            var newItem = new ProdutoModel();
                            newItem.CodigoBarra = codigoBarraTemp;
                            newItem.Caixa = caixa;
                            newItem.ChaveNFE = Pacote.Codigo;
                            newItem.Codigo = item == null ? "" : item.Codigo;
                            newItem.Cor = item == null ? "" : item.Cor;
                            newItem.CorCodigo = item == null ? "" : item.CorCodigo;
                            // Details are copied from a matching item in any box when there is
                            // one; otherwise placeholder text marks the product as unregistered
                            // for atualizarProduto to resolve.
                            newItem.Descricao = item == null ? "Produto não cadastrado." : item.Descricao;
                            newItem.Grade = item == null ? "" : item.Grade;
                            newItem.ItemImpressao = item == null ? "----" : item.ItemImpressao;
                            newItem.NFSaida = this.Pacote.NFSaida;
                            newItem.Pedido = "";
                            newItem.Peso = 0;
                            newItem.Preco = 0;
                            newItem.Qtde = 0;
                            newItem.QtdeEmbalagem = 1;
                            newItem.Tamanho = item == null ? "" : item.Tamanho;
                            newItem.TamanhoOrder = item == null ? 0 : item.TamanhoOrder;
                            newItem.IsSelected = true;
                            this.Itens.Add(newItem);
                            this.Erro = "Produto não participante da nota fiscal – Atenção a quantidade de múltiplo.";
                            // A new row counts its first scan as QtdeEmbalagem, which is 1 here,
                            // so QtdeValidado goes from 0 to 1 whatever TipoEmbalagem is.
                            var QtdeValidado = newItem.QtdeValidado + (newItem.QtdeEmbalagem > 0 ? newItem.QtdeEmbalagem : 1);
                            Beep.AssincronoBeep(TypeSound.Normal);
                            // The slot is chosen while QtdeValidado is still 0, so the new row is
                            // not yet in ItensBipado and cannot match itself in getEndereco.
                            var end = getEndereco(newItem, window);
                            if (end != null)
                            {
                                newItem.Endereco = end;
                            }
                            newItem.QtdeValidado = QtdeValidado;
                            this.CodigoBarra = "";
                            hasCode = true;
                            if (this.Pacote.IdPacoteAberto > 0)
                            {
                                // Persisted only when a local package exists; without one, the
                                // count lives only in memory until Salvar.
                                salvarItemLocal(newItem, this.Pacote.IdPacoteAberto);
                            }
                            hasBipe = true;
                        }
                    }
                    else
                    {
                        this.Erro = "Codigo de barra inválido.";
                    }
                }
                // The highlight moves to the scanned item. The previously selected item is
                // deselected unless it has the same barcode.
                if (hasBipe)
                {
                    if (itemSelected != null)
                        if (itemSelected.CodigoBarra.Trim() != codigoBarraTemp)
                            itemSelected.IsSelected = false;
                }
            }
            if (hasCode)
            {
                this.CodigoBarra = "";
            }
            this.AtualizarTotaisBipados();
            return hasBipe ? 0 : hasCode ? 1 : 2;
        }
        /// <summary>
        /// Counts at most one matching item of the box per call, because hasBipe stops the loop
        /// after the first. Under BipaUm with a positive QtdeEmbalagem, one scan adds the whole
        /// package. For example, QtdeEmbalagem 6 and QtdeValidado 12 become 18; otherwise the count
        /// rises by 1. The ref flags tell AtualizarItens whether anything was counted.
        /// </summary>
        private void AtualizarItemCaixa(Window window, ref bool hasCode, ref bool hasBipe, string codigoBarraTemp, string caixa)
        {
            foreach (ProdutoModel item in this.Itens.Where(c => c.CodigoBarra.Trim() == codigoBarraTemp && c.Caixa.Trim() == caixa))
            {
                if (!hasBipe)
                {
                    var multiplicador = 1;
                    if (ConfConfig.TipoEmbalagem == TipoEmbalagemEnum.BipaUm && item.QtdeEmbalagem > 0)
                    {
                        multiplicador = item.QtdeEmbalagem;
                    }
                    item.IsSelected = true;
                    var QtdeValidado = item.QtdeValidado + multiplicador;
                    Beep.AssincronoBeep(TypeSound.Normal);
                    // getEndereco runs before the new quantity is stored; an item that already has
                    // a slot keeps it.
                    var endereco = getEndereco(item, window);
                    if (endereco != null)
                    {
                        item.Endereco = endereco;
                    }
                   
                    item.QtdeValidado = QtdeValidado;
                    this.CodigoBarra = "";
                    hasBipe = true;
                    if (this.Pacote.IdPacoteAberto > 0)
                    {
                        salvarItemLocal(item, this.Pacote.IdPacoteAberto);
                    }
                    hasCode = true;
                    if (hasBipe)
                        break;
                }
            }
        }
        /// <summary>
        /// Marks the scanned box as checked during the box stage. A box already checked adds an
        /// exception and is left alone. Result is true when at least one box was newly checked, and
        /// CodigoBarra is cleared in every case.
        /// </summary>
        public MessageResponse<bool> AtualizarCaixas(Window window = null)
        {
            var response = new MessageResponse<bool>();
            var itemSelected = this.ItensCaixa.Where(c => c.IsSelected).FirstOrDefault();
            var hasBipe = false;
            if (itemSelected != null)
                itemSelected.IsSelected = false;
            if (!String.IsNullOrEmpty(this.CodigoBarra))
            {
                var codigoBarraTemp = this.CodigoBarra.Trim();
                foreach (CaixaModel item in this.ItensCaixa.Where(c => c.Codigo.Trim() == codigoBarraTemp))
                {
                    if (item.Checked)
                    {
                        response.Exceptions.Add(new MessageResponseException("Caixa já foi checado."));
                        continue;
                    }
                    item.Checked = true;
                    hasBipe = true;
                    ProdutoModel auxItem = null;
                    // Every item of the box gets IsChecked; the last one found is kept to carry
                    // the box code and flags to the local store.
                    foreach (ProdutoModel i in this.Itens.Where(c => c.Caixa.Trim() == codigoBarraTemp))
                    {
                        i.IsChecked = true;
                        auxItem = i;
                    }
                    if(auxItem != null)
                    {
                        // Boxes with no items get no local status write, since auxItem stays null.
                        AlteraStatusCaixa(auxItem, this.Pacote.IdPacoteAberto);
                    }
                }
            }
            this.CodigoBarra = "";
            this.notifyPropertyChanged("CanOpenCaixa");
            this.notifyPropertyChanged("CanFinalizarCaixa");
            response.Result = hasBipe;
            return response;
        }
        /// <summary>
        /// Opens a checked box for product counting: it selects the box, sets CaixaSelected and
        /// moves to ConferirProduto. Unchecked boxes are skipped without a message. Already counted
        /// boxes add an exception. If several boxes share the code, the last eligible one stays
        /// selected.
        /// </summary>
        public MessageResponse<bool> OpenCaixa(Window window = null)
        {
            var response = new MessageResponse<bool>();
            var itemSelected = this.ItensCaixa.Where(c => c.IsSelected).FirstOrDefault();
            var hasBipe = false;
            if (itemSelected != null)
                itemSelected.IsSelected = false;            
            if (!String.IsNullOrEmpty(this.CodigoBarra))
            {
                var codigoBarraTemp = this.CodigoBarra.Trim();
                foreach (CaixaModel item in this.ItensCaixa.Where(c => c.Codigo.Trim() == codigoBarraTemp && c.Checked))
                {
                    if (item.Bipado)
                    {
                        response.Exceptions.Add(new MessageResponseException("Caixa já foi conferida."));
                        continue;
                    }
                    item.IsSelected = true;
                    this.CaixaSelected = item;
                    hasBipe = true;
                    FlowConfItens();
                }
            } 
            this.CodigoBarra = "";
            response.Result = hasBipe; 
            return response;
        }
        /// <summary>
        /// Counts the scan against the first item with that barcode in any box, not just the
        /// selected one, with the same package multiplier rule. Unknown barcodes are accepted only
        /// when they pass ValidacaoEAN13 and start with a fixed prefix, and they become placeholder
        /// rows with no box. Saved rows use Pacote.Codigo as NF_Saida and carry fewer fields than
        /// salvarItemLocal writes.
        /// </summary>
        public int AtualizarItensOLD2(Window window = null)
        {
            bool hasCode = false;
            bool hasBipe = false;
            var itemSelected = Itens.Where(c => c.IsSelected).FirstOrDefault();
            if (itemSelected != null)
                itemSelected.IsSelected = false;
            var itemSelectedErro = Itens.Where(c => c.IsErro).FirstOrDefault();
            if (itemSelectedErro != null)
                itemSelectedErro.IsErro = false;
            if (!String.IsNullOrEmpty(this.CodigoBarra))
            {
                var codigoBarraTemp = this.CodigoBarra.Trim();
                foreach (ProdutoModel item in this.Itens)
                {
                    if (item.CodigoBarra.Trim() == codigoBarraTemp && !hasBipe)
                    {
                        var multiplicador = 1;
                        if (ConfConfig.TipoEmbalagem == TipoEmbalagemEnum.BipaUm && item.QtdeEmbalagem > 0)
                        {
                            multiplicador = item.QtdeEmbalagem;
                        }
                        item.IsSelected = true;
                        var QtdeValidado = item.QtdeValidado + multiplicador;
                        Beep.AssincronoBeep(TypeSound.Normal);
                        var end = getEndereco(item, window);
                        if (end != null)
                        {
                            item.Endereco = end;
                        }
                        item.QtdeValidado = QtdeValidado;
                        this.CodigoBarra = "";
                        hasCode = true;
                        if (this.Pacote.IdPacoteAberto > 0)
                        {
                            var pct = new PacoteLocal();
                            pct.SalvarItem(new PacoteItemLocalModel() { 
                                Cor = item.CorCodigo,
                                CodigoBarra = item.CodigoBarra,
                                NF_Saida = this.Pacote.Codigo,
                                Caixa = item.Caixa,
                                PacoteId = this.Pacote.IdPacoteAberto, 
                                Pedido = item.Pedido, 
                                Produto = item.Codigo, 
                                QtdeValidado = item.QtdeValidado, 
                                Tamanho = item.TamanhoOrder,
                                Endereco =  end
                            });
                        }
                        hasBipe = true;
                        if (hasBipe)
                            break;
                    }
                }
                if (!hasBipe && !hasCode)
                {
                    if (Utility.Extensions.TextExtension.ValidacaoEAN13(codigoBarraTemp) && codigoBarraTemp.StartsWith("7891276"))
                    {
                        var newItem = new ProdutoModel();
                        newItem.CodigoBarra = codigoBarraTemp;
                        newItem.Caixa = "";
                        newItem.ChaveNFE = Pacote.Codigo;
                        newItem.Codigo = "";
                        newItem.Cor = "";
                        newItem.CorCodigo = "";
                        newItem.Descricao = "Produto não cadastrado.";
                        newItem.Grade = "";
                        newItem.ItemImpressao = "----";
                        newItem.NFSaida = this.Pacote.NFSaida;
                        newItem.Pedido = "";
                        newItem.Peso = 0;
                        newItem.Preco = 0;
                        newItem.Qtde = 0;
                        newItem.QtdeEmbalagem = 1;
                        newItem.Tamanho = "";
                        newItem.TamanhoOrder = 0;
                        newItem.IsSelected = true;
                        this.Itens.Add(newItem);
                        this.Erro = "Produto não participante da nota fiscal – Atenção a quantidade de múltiplo.";
                        var QtdeValidado = newItem.QtdeValidado + (newItem.QtdeEmbalagem > 0 ? newItem.QtdeEmbalagem : 1);
                        Beep.AssincronoBeep(TypeSound.Normal);
                        var end = getEndereco(newItem, window);
                        if (end != null)
                        {
                            newItem.Endereco = end;
                        }
                        newItem.QtdeValidado = QtdeValidado;
                        this.CodigoBarra = "";
                        hasCode = true;
                        if (this.Pacote.IdPacoteAberto > 0)
                        {
                            var pct = new PacoteLocal();
                            pct.SalvarItem(new PacoteItemLocalModel() { 
                                Cor = newItem.CorCodigo, 
                                CodigoBarra = newItem.CodigoBarra,
                                CorDesc = newItem.Cor,
                                TamanhoDesc = newItem.Tamanho,
                                ProdutoDesc = newItem.Descricao,
                                NF_Saida = this.Pacote.Codigo,
                                Caixa = newItem.Caixa,
                                PacoteId = this.Pacote.IdPacoteAberto, 
                                Pedido = newItem.Pedido, 
                                Produto = newItem.Codigo, 
                                QtdeValidado = newItem.QtdeValidado, 
                                Tamanho = newItem.TamanhoOrder,
                                ItemImpressao = newItem.ItemImpressao,
                                Endereco = end
                            });
                        }
                        hasBipe = true;
                    }
                    else
                    {
                        this.Erro = "Codigo de barra inválido.";
                    }
                }
            }
            if (hasCode)
            {
                this.CodigoBarra = "";
            }
            this.AtualizarTotaisBipados();
            return hasBipe ? 0 : hasCode ? 1 : 2;
        }
        /// <summary>
        /// Compares the untrimmed scan with each trimmed item barcode and refuses to exceed the
        /// expected quantity. With Qtde 10, reaching 10 plays Value2 and is counted, while reaching
        /// 11 marks the item IsErro, leaves the count alone and returns 1. Itens is then cleared
        /// and refilled with the same items in the same order, which raises fresh collection
        /// notifications.
        /// </summary>
        public int AtualizarItensOLD()
        {
            var ListItensTemp = new List<ProdutoModel>();
            bool hasCode = false;
            bool hasBipe = false;
            var itemSelected = Itens.Where(c => c.IsSelected).FirstOrDefault();
            if (itemSelected != null)
                itemSelected.IsSelected = false;
            var itemSelectedErro = Itens.Where(c => c.IsErro).FirstOrDefault();
            if (itemSelectedErro != null)
                itemSelectedErro.IsErro = false;
            foreach (ProdutoModel item in this.Itens)
            {
                if (item.CodigoBarra.Trim() == this.CodigoBarra && !hasBipe)
                {
                    var multiplicador = 1;
                    if (ConfConfig.TipoEmbalagem == TipoEmbalagemEnum.BipaUm && item.QtdeEmbalagem > 0)
                    {
                        multiplicador = item.QtdeEmbalagem;
                    }
                    item.IsSelected = true;
                    var QtdeValidado = item.QtdeValidado + multiplicador;
                    if (QtdeValidado < item.Qtde)
                    { 
                        Beep.AssincronoBeep(TypeSound.Normal);
                    }
                    else if (QtdeValidado == item.Qtde)
                    {
                        Beep.AssincronoBeep(TypeSound.Value2);
                    }
                    else
                    {
                        item.IsErro = true;
                    }
                    if (item.Qtde >= QtdeValidado)
                    {
                        item.QtdeValidado = QtdeValidado;
                        this.CodigoBarra = "";
                        hasBipe = true;
                        if (this.Pacote.IdPacoteAberto > 0)
                        {
                            var pct = new PacoteLocal();
                            pct.SalvarItem(new PacoteItemLocalModel() { Cor = item.CorCodigo, NF_Saida = this.Pacote.Codigo, PacoteId = this.Pacote.IdPacoteAberto, Pedido = item.Pedido, Produto = item.Codigo, QtdeValidado = item.QtdeValidado, Tamanho = item.TamanhoOrder });
                        }
                    }
                    hasCode = true;
                }
                ListItensTemp.Add(item);
            }
            if (hasCode)
            {
                this.CodigoBarra = "";
            }
            this.Itens.Clear();
            foreach (ProdutoModel item in ListItensTemp)
            {
                this.Itens.Add(item);
            }
            this.AtualizarTotaisBipados();
            return hasBipe ? 0 : hasCode ? 1 : 2;
        }
        /// <summary>
        /// Recomputes the counters from Itens. For example, items validated 2 and 3 at prices 10
        /// and 5 give QtdeBipado 5 and ValorBipado 35. Order totals for quantity, excess and
        /// shortage come from each item's Qtde, Excesso and Falta. An empty list resets everything
        /// to zero.
        /// </summary>
        public void AtualizarTotaisBipados()
        {
            if (Itens != null && Itens.Count > 0)
            {
                this.QtdeBipado = Itens.Sum(c => c.QtdeValidado);
                this.ValorBipado = Itens.Sum(c => c.QtdeValidado * c.Preco);
                if (this.Pacote != null)
                {
                    this.Pacote.Qtde = Itens.Sum(c => c.Qtde);
                    this.Pacote.Valor = Itens.Sum(c => c.Qtde * c.Preco);
                    this.Pacote.QtdeExcesso = Itens.Sum(c => c.Excesso);
                    this.Pacote.ValorExcesso = Itens.Sum(c => c.Excesso * c.Preco);
                    this.Pacote.QtdeFalta = Itens.Sum(c => c.Falta);
                    this.Pacote.ValorFalta = Itens.Sum(c => c.Falta * c.Preco);
                }
            }
            else
            {
                this.QtdeBipado = 0;
                this.ValorBipado = 0;
                if (this.Pacote != null)
                {
                    this.Pacote.Qtde = 0;
                    this.Pacote.Valor = 0;
                    this.Pacote.QtdeExcesso = 0;
                    this.Pacote.ValorExcesso = 0;
                    this.Pacote.QtdeFalta = 0;
                    this.Pacote.ValorFalta = 0;
                }
            }
        }
        /// <summary>
        /// Same totals over ItensCaixaBipados. Each reference to that property rebuilds and, when
        /// validation rows exist, regroups the collection, so the sums below rebuild it once
        /// apiece.
        /// </summary>
        public void AtualizarTotaisBipadosCaixas()
        {
            if (ItensCaixaBipados != null && ItensCaixaBipados.Count > 0)
            {
                this.QtdeBipado = ItensCaixaBipados.Sum(c => c.QtdeValidado);
                this.ValorBipado = ItensCaixaBipados.Sum(c => c.QtdeValidado * c.Preco);
                if (this.Pacote != null)
                {
                    this.Pacote.Qtde = ItensCaixaBipados.Sum(c => c.Qtde);
                    this.Pacote.Valor = ItensCaixaBipados.Sum(c => c.Qtde * c.Preco);
                    this.Pacote.QtdeExcesso = ItensCaixaBipados.Sum(c => c.Excesso);
                    this.Pacote.ValorExcesso = ItensCaixaBipados.Sum(c => c.Excesso * c.Preco);
                    this.Pacote.QtdeFalta = ItensCaixaBipados.Sum(c => c.Falta);
                    this.Pacote.ValorFalta = ItensCaixaBipados.Sum(c => c.Falta * c.Preco);
                }
            }
            else
            {
                this.QtdeBipado = 0;
                this.ValorBipado = 0;
                if (this.Pacote != null)
                {
                    this.Pacote.Qtde = 0;
                    this.Pacote.Valor = 0;
                    this.Pacote.QtdeExcesso = 0;
                    this.Pacote.ValorExcesso = 0;
                    this.Pacote.QtdeFalta = 0;
                    this.Pacote.ValorFalta = 0;
                }
            }
        }
        /// <summary>
        /// Rebuilds ItensCaixa by grouping Itens on the untrimmed Caixa value and picks the stage.
        /// For example, items in boxes A, A, B with Qtde 2, 3, 4 give box A with QtdeItens 5 and
        /// box B with 4. Flags come from the first item of each box. Nothing changes when Itens is
        /// empty or Pacote is null.
        /// </summary>
        public void AtualizarCaixaItens()
        {
            if (Itens != null && Itens.Count > 0)
            {
                if (this.Pacote != null)
                {
                    this.ItensCaixa.Clear();

                    var caixas = Itens.GroupBy(i =>
                        new
                        {
                            i.Caixa
                        }).Select(G => new CaixaModel()
                        {
                            Codigo = G.Key.Caixa,
                            Checked = false,
                            Bipado = false,
                            QtdeItens = G.Sum(c => c.Qtde),
                            QtdeBipado = G.Sum(c => c.QtdeValidado),
                            QtdeExcesso = G.Sum(c => c.Excesso),
                            QtdeFalta = G.Sum(c => c.Falta)
                        }).ToList();
                    foreach (var caixa in caixas)
                    {
                        var item = this.Itens.Where(c => caixa.Codigo == c.Caixa).FirstOrDefault();
                        if (item != null)
                        {
                            caixa.Checked = item.IsChecked;
                            caixa.Bipado = item.IsConferido;
                            caixa.Violado = item.IsViolado;
                        }
                        this.ItensCaixa.Add(caixa);
                    }
                    // Any unchecked box sends the flow back to box checking; when every box is
                    // checked and counted, the flow goes to AbrirCaixa.
                    if(this.ItensCaixa.Where(c => !c.Checked).Count() > 0)
                    {
                        FlowConfCaixa();
                    }
                    else if(this.ItensCaixa.Where(c => !c.Bipado).Count() == 0)
                    {
                        this.FlowOpenCaixa();
                    }                    
                    else
                    {
                        // Otherwise the first uncounted box with expected items is selected and
                        // passed through ConferirProduto. The method ends in AbrirCaixa with that
                        // box still selected. If no such box exists, Status is left as it was.
                        var hasItens = false;
                        foreach(var i in this.ItensCaixa.Where(c => !c.Bipado))
                        {
                            if(this.Itens.Where(c => c.Caixa == i.Codigo && c.Qtde > 0).Count() > 0)
                            {
                                this.CaixaSelected = i;
                                this.FlowConfItens();
                                hasItens = true;
                                break;
                            }
                        }
                        if(hasItens)
                        {
                            this.FlowOpenCaixa();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the local open package by id, then resets the order, stage, selection, lists,
        /// scan text and counters on the dispatcher thread.
        /// </summary>
        public void CancelarPacote(Dispatcher dispatcher)
        {
            var client = new PacoteLocal();
            client.ApagarPacoteAberto(new PacoteLocalModel() { Id = this.Pacote.IdPacoteAberto });
            dispatcher.Invoke(new Action(() =>
            {
                this.Pacote = new PedidoModel();
                this.Status = CaixaStatusEnum.Inicio;
                this.CaixaSelected = null;
                this.Itens.Clear();
                this.ItensCaixa.Clear();
                this.ItensValidacao.Clear();                
                this.IsSelected = false;
                this.CodigoBarra = "";
                this.QtdeBipado = 0;
                this.ValorBipado = 0;
            }));
        }

        /// <summary>
        /// Discards the counting of the selected box: counts, retries and history are reset, and
        /// rows with Qtde 0 are removed from the box. Those rows are the ones added by scanning
        /// products that were not on the order. CaixaSelected must be set on entry. The flow then
        /// returns to AbrirCaixa with no box selected.
        /// </summary>
        public void CancelarCaixa(Dispatcher dispatcher)
        {
            dispatcher.Invoke(new Action(() =>
            {
                CancelarItensCaixa();
                CaixaSelected.Bipado = false;
                CaixaSelected.QtdeBipado = 0;
                CaixaSelected.QtdeExcesso = 0;
                CaixaSelected.QtdeFalta = 0;
                CaixaSelected.QtdeTentativas = 0;
                if (CaixaSelected != null && !String.IsNullOrEmpty(CaixaSelected.Codigo))
                {
                    var lst = Itens.Where(c => c.Caixa.Trim() == CaixaSelected.Codigo.Trim()
                        && c.Qtde == 0
                            ).ToList();
                    foreach (ProdutoModel item in lst)
                    {
                        this.Itens.Remove(item);
                    }
                }
                CaixaSelected = null;
                FlowOpenCaixa();
                CaixaSelected = null;
            }));
        }

        /// <summary>
        /// Same test as IsAllCaixaConf: every checked box has been counted.
        /// </summary>
        public bool ValidarCaixaCheckedIsConf() {
            return (this.ItensCaixa.Where(c => c.Checked && !c.Bipado).Count() == 0);
        }

        /// <summary>
        /// Sends the conference to the server. atualizarProduto runs first so unregistered barcodes
        /// are resolved before sending. A total validated quantity of zero or less stops here with
        /// a message. Pacote.Itens holds the same ProdutoModel objects as Itens, so the box flags
        /// copied afterwards still reach the payload.
        /// </summary>
        public MessageResponse<bool> Salvar()
        {
            var response = new MessageResponse<bool>();
            this.Pacote.Itens = new List<Coruja.Model.ProdutoModel>();
            this.Pacote.Usuario = this.UsuarioLogado.Login;
            atualizarProduto();
            foreach (ProdutoModel item in this.Itens)
            {
                this.Pacote.Itens.Add(item);
            }
            if (this.Pacote.Itens.Sum(c => c.QtdeValidado) <= 0)
            {
                response.Result = false;
                response.Exceptions.Add(new MessageResponseException("Nenhum produto foi adicionado na caixa"));
                return response;
            }
            if (ItensCaixa != null && Itens != null)
            {
                foreach (var caixa in this.ItensCaixa)
                {
                    foreach (ProdutoModel item in this.Itens.Where(c => c.Caixa.Trim() == caixa.Codigo.Trim()))
                    {
                        item.IsChecked = caixa.Checked;
                        item.IsConferido = caixa.Bipado;
                        item.IsViolado = caixa.Violado;
                    }
                }
            }
            // The order is marked closed when every box is both checked and counted; an empty
            // ItensCaixa also qualifies.
            if(ItensCaixa.Where(c => !c.Checked || !c.Bipado).Count() == 0)
                {
                    this.Pacote.IsFechado = true;
                }
            var client = new PacoteClient();
            MessageResponse<PedidoModel> resp = client.SalvarVendasProd(this.Pacote);
            if (resp.HasErrors())
            {
                response.Result = false;
                response.Exceptions.AddRange(resp.Exceptions);
            }
            else
            {
                // The server's Caixa and DataCad are taken only when a non-empty Caixa comes back.
                if (resp.Result != null && !String.IsNullOrEmpty(resp.Result.Caixa))
                {
                    this.Pacote.Caixa = resp.Result.Caixa;
                    this.Pacote.DataCad = resp.Result.DataCad;
                }
                response.Result = true;
            }
            return response;
        }
        /// <summary>
        /// Decides whether the selected box is accepted. The excess percentage uses integer
        /// division: 3 extra on 40 expected gives 300/40 = 7. An empty box counts as 100 percent. A
        /// box fails only when counts differ and there is either a shortage or excess above the
        /// configured limit. With a limit of 10, 7 percent excess and no shortage is accepted.
        /// </summary>
        public MessageResponse<bool> VerificarCaixa()
        {
            var response = new MessageResponse<bool>();
            int PorcExcesso = AppSettingsExtensions.GetPorcExcesso();
            int qtFalta = ItensCaixaSelected.Sum(c => c.Falta);
            int qtExcesso = ItensCaixaSelected.Sum(c => c.Excesso);
            int qtCaixa = ItensCaixaSelected.Sum(c => c.Qtde);
            int PorcExcessoCaixa = qtCaixa > 0 ? (qtExcesso * 100) / qtCaixa : 100;

            if (Status == CaixaStatusEnum.ConferirProduto)
            {
                if ((ItensCaixaSelected.Where(c => c.Qtde != c.QtdeValidado).Count() > 0) && (qtFalta > 0 || PorcExcessoCaixa > PorcExcesso))
                {
                    // On failure, the attempt counter grows and the current counts are snapshotted
                    // and zeroed for a recount. Result is the false returned by
                    // AddItensReconferencia, and the message carries the attempt number.
                    CaixaSelected.QtdeTentativas += 1;
                    this.FlowReConfItens();
                    response.Result = AddItensReconferencia();
                    var currentSituation = "Itens com diferença, reconfira a caixa. Tentativa n° " + CaixaSelected.QtdeTentativas.ToString();
                    response.Exceptions.Add(new MessageResponseException(currentSituation));
                    return response;
                }
                else
                {
                    // On success, the box totals are stored and the items persisted while
                    // CaixaSelected is still set, since atualizarProdutosCaixas reads it. The box
                    // is then released and the flow returns to AbrirCaixa.
                    CaixaSelected.Bipado = true;
                    CaixaSelected.QtdeBipado = ItensCaixaSelected.Sum(c => c.QtdeValidado);
                    CaixaSelected.QtdeExcesso = ItensCaixaSelected.Sum(c => c.Excesso);
                    CaixaSelected.QtdeFalta = ItensCaixaSelected.Sum(c => c.Falta);
                    CaixaSelected.QtdeTentativas = 0;
                    this.atualizarProdutosCaixas();
                    CaixaSelected = null;
                    this.FlowOpenCaixa();
                    response.Result = true;
                    return response;
                }
            }
            else if (Status == CaixaStatusEnum.ReConferirProduto)
            {
                // During a recount, each item is joined on barcode with the previous attempt's
                // snapshot, and only items whose count changed are kept. Matching the previous
                // count again therefore passes even with a shortage. Items absent from the
                // snapshot are not compared.
                var itensQtidadesDiferentes = ItensCaixaSelected
                    .Join(CaixaSelected.ListRecoferencia,
                        i => i.CodigoBarra,
                        r => r.CodigoBarra,
                        (i, r) => new { i, r })
                    .Where(c => c.i.QtdeValidado != c.r.QtdeValidado)
                    .Select(c => new { c.i, c.r })
                    .ToList();
                if (itensQtidadesDiferentes.Count() > 0 && (qtFalta > 0 || PorcExcessoCaixa > PorcExcesso))
                {
                    CaixaSelected.QtdeTentativas += 1;
                    this.FlowReConfItens();
                    response.Result = AddItensReconferencia();
                    var currentSituation = "Itens com diferença, reconfira a caixa. Tentativa n° " + CaixaSelected.QtdeTentativas.ToString();
                    response.Exceptions.Add(new MessageResponseException(currentSituation));
                    return response;
                }
                else
                {
                    CaixaSelected.Bipado = true;
                    CaixaSelected.QtdeBipado = ItensCaixaSelected.Sum(c => c.QtdeValidado);
                    CaixaSelected.QtdeExcesso = ItensCaixaSelected.Sum(c => c.Excesso);
                    CaixaSelected.QtdeFalta = ItensCaixaSelected.Sum(c => c.Falta);
                    CaixaSelected.QtdeTentativas = 0;
                    this.atualizarProdutosCaixas();
                    CaixaSelected = null;
                    this.FlowOpenCaixa();
                    response.Result = true;
                    return response;
                }
            }
            else
            {
                // Any other stage returns false without a message.
                response.Result = false;
                return response;
            }
        }

        /// <summary>
        /// Replaces the box's snapshot with copies of its items' identity and quantity fields, not
        /// the price, weight or flags. It then zeroes each item's count so the recount starts from
        /// nothing. AddHistorico runs after the snapshot is filled. The constant false becomes the
        /// response Result in VerificarCaixa.
        /// </summary>
        private bool AddItensReconferencia()
        {
            CaixaSelected.CleanListReconferencia();
            foreach (ProdutoModel item in this.Itens.Where(c => c.Caixa.Trim() == CaixaSelected.Codigo.Trim()))
            {
                ProdutoModel product = new ProdutoModel();
                product.Caixa = item.Caixa;
                product.ChaveNFE = item.ChaveNFE;
                product.Codigo = item.Codigo;
                product.CodigoBarra = item.CodigoBarra;
                product.Cor = item.Cor;
                product.CorCodigo = item.CorCodigo;
                product.Descricao = item.Descricao;
                product.Endereco = item.Endereco;
                product.Grade = item.Grade;
                product.ItemImpressao = item.ItemImpressao;
                product.Localizacao = item.Localizacao;
                product.NFSaida = item.NFSaida;
                product.Pedido = item.Pedido;
                product.Qtde = item.Qtde;
                product.QtdeEmbalagem = item.QtdeEmbalagem;
                product.QtdeValidado = item.QtdeValidado;
                product.Tamanho = item.Tamanho;
                product.TamanhoOrder = item.TamanhoOrder;
                CaixaSelected.ListRecoferencia.Add(product);
                item.QtdeValidado = 0;
            }
            CaixaSelected.AddHistorico();
            return false;
        }

        /// <summary>
        /// Clears the snapshot, retry count and history of the selected box and zeroes its items'
        /// counts; the returned false is not tied to any check.
        /// </summary>
        private bool CancelarItensCaixa()
        {
            CaixaSelected.CleanListReconferencia();
            CaixaSelected.QtdeTentativas = 0;
            CaixaSelected.Historico = new List<HistoricoConferenciaModel>();
            foreach (ProdutoModel item in this.Itens.Where(c => c.Caixa.Trim() == CaixaSelected.Codigo.Trim()))
            {
                item.QtdeValidado = 0;
            }
            return false;
        }

        /// <summary>
        /// Reads the order's excess and shortage totals, so it must run after
        /// AtualizarTotaisBipados or AtualizarTotaisBipadosCaixas has refreshed them.
        /// </summary>
        public void atualizarBotoesValidacao()
        {
            if (Pacote != null)
            {
                if (this.Pacote.QtdeExcesso > 0) { this.LiberarComplementacao = false; }
                else { this.LiberarComplementacao = true; }
                if (this.Pacote.QtdeFalta > 0) { this.LiberarDevolucao = false; }
                else { this.LiberarDevolucao = true; }
            }

        }
        /// <summary>
        /// Picks the storage slot for a scanned product. With QtdeEnd zero or less, every product
        /// gets "0000". A product that already has a slot keeps it. Otherwise a slot already used
        /// by the same reference or SKU among the counted items is reused. Failing that, the next
        /// number after the highest used slot is taken. For example, slots "003" and "007" with
        /// QtdeEnd 20 lead to CompleteNumero(8, 3).
        /// </summary>
        public string getEndereco(ProdutoModel produto, Window window = null)
        {
            string retorno;
            if (EnderecoConfig.QtdeEnd <= 0)
            {
                retorno = "0000";
            }
            else if (produto.Endereco == null)
            {
                if (Itens != null && Itens.Count > 0)
                {
                    ProdutoModel item = null;
                    if (EnderecoConfig.TipoId == REFERENCIA)
                    {
                        item = ItensBipado.Where(c => c.Endereco != null && c.Codigo == produto.Codigo).FirstOrDefault();
                    }
                    else if (EnderecoConfig.TipoId == SKU)
                    {
                        item = ItensBipado.Where(c => c.Endereco != null && c.CodigoBarra.Trim() == produto.CodigoBarra.Trim()).FirstOrDefault();
                    }
                    if (item != null)
                    {
                        retorno = item.Endereco;
                    }
                    else if (ItensBipado.Where(c => c.Endereco != null).Count() > 0)
                    {
                        // Slots are parsed with Convert.ToInt32, so "0000" counts as 0. A TipoId
                        // other than REFERENCIA or SKU also lands here, because no shared slot is
                        // searched.
                        var endereco = ItensBipado.Where(c => c.Endereco != null).Max(c => System.Convert.ToInt32(c.Endereco));
                        endereco++;

                        if (endereco <= EnderecoConfig.QtdeEnd)
                            retorno = Texto.CompleteNumero(endereco, 3);
                        else
                        {
                            // When the next number would pass QtdeEnd, the operator frees a slot
                            // in this dialog; closing it without a cleaned, selected product
                            // returns null.
                            var dialog = new EnderecoCleanView();
                            dialog.Topmost = true;
                            if (window != null)
                            {
                                dialog.Owner = window;
                            }
                            dialog.viewModel.Itens = Itens;
                            dialog.viewModel.Tipo = EnderecoConfig.TipoId;
                            dialog.alterDisplayMember();
                            dialog.ShowDialog();
                            // The chosen product's slot is taken first, then cleared on every
                            // matching item, and handed to the product being scanned.
                            if (dialog.viewModel.Cleaned && dialog.viewModel.ProdutoModelSelected != null)
                            {
                                retorno = dialog.viewModel.ProdutoModelSelected.Endereco;
                                if (dialog.viewModel.Tipo == REFERENCIA)
                                {
                                    foreach (ProdutoModel produtoModel in Itens.Where(c => c.Codigo == dialog.viewModel.ProdutoModelSelected.Codigo))
                                    {
                                        produtoModel.Endereco = null;
                                    }
                                }
                                else
                                {
                                    foreach (ProdutoModel produtoModel in Itens.Where(c => c.CodigoBarra == dialog.viewModel.ProdutoModelSelected.CodigoBarra))
                                    {
                                        produtoModel.Endereco = null;
                                    }
                                }
                            }
                            else
                            {
                                retorno = null;
                            }
                        }
                    }
                    else
                        retorno = Texto.CompleteNumero(1, 3);
                }
                else
                    retorno = null;
            }
            else
            {
                retorno = produto.Endereco;
            }
            return retorno;
        }
        /// <summary>
        /// Sends the barcodes of rows with no product code to GetCodigodeBarra and fills every item
        /// with a returned barcode from the reply. Under BipaUm, validated counts are scaled by the
        /// package size: a placeholder scanned twice with QtdeEmbalagem 12 becomes 24. The request
        /// is made even when the list is empty.
        /// </summary>
        public void atualizarProduto()
        {
            var list = Itens.Where(c => String.IsNullOrEmpty(c.Codigo)).Select(c => c.CodigoBarra.Trim()).ToList();
            var client = new PacoteClient();
            var resp = client.GetCodigodeBarra(list);
            if (resp.Result != null)
            {
                foreach (ProdutoModel i in resp.Result)
                {
                    var itensCodigoBarra = Itens.Where(c => c.CodigoBarra.Trim() == i.CodigoBarra.Trim()).ToList();
                    foreach (ProdutoModel m in itensCodigoBarra)
                    {
                        var multiplicador = 1;
                        if (ConfConfig.TipoEmbalagem == TipoEmbalagemEnum.BipaUm && i.QtdeEmbalagem > 0)
                        {
                            multiplicador = i.QtdeEmbalagem;
                        }
                        m.Codigo = i.Codigo;
                        m.Descricao = i.Descricao;
                        m.Cor = i.Cor;
                        m.CorCodigo = i.CorCodigo;
                        m.Tamanho = i.Tamanho;
                        m.TamanhoOrder = i.TamanhoOrder;
                        m.QtdeEmbalagem = i.QtdeEmbalagem;
                        m.QtdeValidado = m.QtdeValidado * multiplicador;
                    }
                }
            }

        }
        /// <summary>
        /// Copies the selected box's Checked flag into each item's IsConferido, and its Violado
        /// flag too, then saves every item locally. Boxes are matched on untrimmed codes, and any
        /// exception is swallowed so a storage failure does not stop VerificarCaixa.
        /// </summary>
        public void atualizarProdutosCaixas()
        {
            try
            {
                if (Itens != null && CaixaSelected != null)
                {
                    foreach (var item in Itens.Where(c => c.Caixa == CaixaSelected.Codigo))
                    {
                        item.IsConferido = CaixaSelected.Checked;
                        item.IsViolado = CaixaSelected.Violado;
                        this.salvarItemLocal(item, this.Pacote.IdPacoteAberto);
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Writes one item as a local row, including its box flags and slot, under the open package
        /// id; each counted scan calls it.
        /// </summary>
        public void salvarItemLocal(ProdutoModel i, int idLocal)
        {
            var pct = new PacoteLocal();
            pct.SalvarItem(new PacoteItemLocalModel() { 
                Caixa = i.Caixa,
                Checked = i.IsChecked,
                Bipado = i.IsConferido,
                Violado = i.IsViolado,
                Cor = i.CorCodigo, 
                NF_Saida = i.NFSaida, 
                PacoteId = idLocal, 
                Pedido = i.Pedido, 
                Produto = i.Codigo, 
                QtdeValidado = i.QtdeValidado, 
                Qtde = i.Qtde,
                CorDesc = i.Cor,
                ProdutoDesc = i.Descricao,
                QtdeEmbalagem = i.QtdeEmbalagem,
                Tamanho = i.TamanhoOrder,
                TamanhoDesc = i.Tamanho,
                CodigoBarra = i.CodigoBarra,
                Preco = i.Preco,
                Endereco = i.Endereco,
                ItemImpressao = i.ItemImpressao 
            });
        }
        /// <summary>
        /// Same row mapping as salvarItemLocal, minus the slot, sent to SalvarCaixaStatus to record
        /// the box flags carried by this item.
        /// </summary>
        public void AlteraStatusCaixa(ProdutoModel i, int idLocal)
        {
            var pct = new PacoteLocal();
            pct.SalvarCaixaStatus(new PacoteItemLocalModel()
            {
                Caixa = i.Caixa,
                Checked = i.IsChecked,
                Bipado = i.IsConferido,
                Violado = i.IsViolado,
                Cor = i.CorCodigo,
                NF_Saida = i.NFSaida,
                PacoteId = idLocal,
                Pedido = i.Pedido,
                Produto = i.Codigo,
                QtdeValidado = i.QtdeValidado,
                Qtde = i.Qtde,
                CorDesc = i.Cor,
                ProdutoDesc = i.Descricao,
                QtdeEmbalagem = i.QtdeEmbalagem,
                Tamanho = i.TamanhoOrder,
                TamanhoDesc = i.Tamanho,
                CodigoBarra = i.CodigoBarra,
                Preco = i.Preco,
                ItemImpressao = i.ItemImpressao
            });
        }
        #endregion

        #region Flow
        /// <summary>
        /// Each Flow method sets Status and IsSelected together; the Status setter refreshes every
        /// dependent flag and the prompt. Only FlowInicio turns selection off.
        /// </summary>
        public void FlowInicio()
        {
            this.Status = CaixaStatusEnum.Inicio;
            this.IsSelected = false;
        }
        public void FlowConfCaixa()
        {
            this.Status = CaixaStatusEnum.ConferirCaixa;
            this.IsSelected = true;
        }
        public void FlowOpenCaixa()
        {
            this.Status = CaixaStatusEnum.AbrirCaixa;
            this.IsSelected = true;
        }
        public void FlowConfItens()
        {
            this.Status = CaixaStatusEnum.ConferirProduto;
            this.IsSelected = true;
        }
        public void FlowReConfItens()
        {
            this.Status = CaixaStatusEnum.ReConferirProduto;
            this.IsSelected = true;
        }
        #endregion
        #endregion
    }
}
