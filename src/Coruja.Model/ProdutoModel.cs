/*
 * Represents one invoice line for binding and JSON transfer. Most fields are plain properties,
 * while QtdeValidado, Endereco, IsSelected and IsErro raise PropertyChanged when set. Excesso and
 * Falta are computed from Qtde and QtdeValidado and hold no state, so changing Qtde announces
 * neither of them.
 */
using System;
using System.ComponentModel;

namespace Coruja.Model
{
    /// <summary>
    /// One invoice line in a box: the expected quantity (Qtde) and the counted one (QtdeValidado).
    /// </summary>
    public class ProdutoModel : INotifyPropertyChanged
    {
        int _qtdeValidado;
        string _endereco;
        bool _isSelected;
        bool _isErro;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Caixa { get; set; }
        public string ChaveNFE { get; set; }
        public string Codigo { get; set; }
        public string CodigoBarra { get; set; }
        public string Cor { get; set; }
        public string CorCodigo { get; set; }
        public string Descricao { get; set; }
        public string Grade { get; set; }
        public string ItemImpressao { get; set; }
        public string Localizacao { get; set; }
        public string NFSaida { get; set; }
        public string Pedido { get; set; }
        public string Tamanho { get; set; }
        public decimal Preco { get; set; }
        public decimal Peso { get; set; }
        public int Qtde { get; set; }
        public int QtdeEmbalagem { get; set; }
        public int TamanhoOrder { get; set; }
        public bool IsChecked { get; set; }
        public bool IsConferido { get; set; }
        public bool IsViolado { get; set; }
        public int QtdeValidado
        {
            get
            {
                return _qtdeValidado;
            }
            set
            {
                // Excesso and Falta are announced too because both read QtdeValidado; without this
                // a bound view would keep their old values.
                _qtdeValidado = value;
                this.notifyPropertyChanged("QtdeValidado");
                this.notifyPropertyChanged("Excesso");
                this.notifyPropertyChanged("Falta");
            }
        }
        public string Endereco
        {
            get
            {
                return _endereco;
            }
            set
            {
                _endereco = value;
                this.notifyPropertyChanged("Endereco");
            }
        }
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
            }
        }
        public bool IsErro
        {
            get
            {
                return _isErro;
            }
            set
            {
                _isErro = value;
                this.notifyPropertyChanged("IsErro");
            }
        }
        /// <summary>
        /// Units counted above the expected quantity, never below 0.
        /// </summary>
        public int Excesso
        {
            get
            {
                // Example: Qtde 10 and QtdeValidado 12 give 2. With QtdeValidado 7 the difference
                // is -3, and Max makes it 0.
                return Math.Max(0, this.QtdeValidado - this.Qtde);
            }
        }
        /// <summary>
        /// Units expected above the counted quantity, never below 0.
        /// </summary>
        public int Falta
        {
            get
            {
                // Example: Qtde 10 and QtdeValidado 7 give 3. From QtdeValidado 10 up it stays 0,
                // so Excesso and Falta are never both above 0.
                return Math.Max(0, this.Qtde - this.QtdeValidado);
            }
        }

        /// <summary>
        /// Sends the name to any attached handler; with none attached it does nothing.
        /// </summary>
        void notifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
