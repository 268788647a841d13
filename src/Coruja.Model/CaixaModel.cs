/*
 * Holds one box of a shipment for binding. The counted totals and the Checked, Bipado and
 * IsSelected flags raise PropertyChanged when set. For rechecks, ListRecoferencia holds the lines
 * of the current pass, and AddHistorico snapshots it into Historico under the current
 * QtdeTentativas. Callers therefore set the attempt number and fill the list before calling it.
 * They can clear the list afterward without touching the snapshot.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Coruja.Model
{
    /// <summary>
    /// One box of the shipment, its totals and its recheck passes.
    /// </summary>
    public class CaixaModel : INotifyPropertyChanged
    {
        bool _checked;
        bool _bipado;
        bool _isSelected;
        int _qtdeBipado;
        int _qtdeExcesso;
        int _qtdeFalta;
        int _qtdeTentativas;

        public event PropertyChangedEventHandler PropertyChanged;

        public CaixaModel()
        {
            // ListRecoferencia can only be set here, so it is never null for callers; Historico
            // has a public setter and can be replaced.
            this.ListRecoferencia = new List<ProdutoModel>();
            this.Historico = new List<HistoricoConferenciaModel>();
        }

        /// <summary>
        /// Codigo, Violado and QtdeItens raise no PropertyChanged, so a bound view does not refresh
        /// when they change.
        /// </summary>
        public string Codigo { get; set; }
        public bool Violado { get; set; }
        public int QtdeItens { get; set; }
        /// <summary>
        /// The counts of the last pass, kept to compare with the next one.
        /// </summary>
        public List<ProdutoModel> ListRecoferencia { get; private set; }
        public List<HistoricoConferenciaModel> Historico { get; set; }
        public bool Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                _checked = value;
                this.notifyPropertyChanged("Checked");
            }
        }
        public bool Bipado
        {
            get
            {
                return _bipado;
            }
            set
            {
                _bipado = value;
                this.notifyPropertyChanged("Bipado");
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
        public int QtdeExcesso
        {
            get
            {
                return _qtdeExcesso;
            }
            set
            {
                _qtdeExcesso = value;
                this.notifyPropertyChanged("QtdeExcesso");
            }
        }
        public int QtdeFalta
        {
            get
            {
                return _qtdeFalta;
            }
            set
            {
                _qtdeFalta = value;
                this.notifyPropertyChanged("QtdeFalta");
            }
        }
        public int QtdeTentativas
        {
            get
            {
                return _qtdeTentativas;
            }
            set
            {
                _qtdeTentativas = value;
                this.notifyPropertyChanged("QtdeTentativas");
            }
        }

        /// <summary>
        /// Empties the list in place; earlier Historico entries are separate lists and keep their
        /// lines.
        /// </summary>
        public void CleanListReconferencia()
        {
            this.ListRecoferencia.Clear();
        }
        /// <summary>
        /// Records the pass just copied into ListRecoferencia, with its attempt number.
        /// </summary>
        public void AddHistorico()
        {
            // The new list copies references, not the ProdutoModel objects, so a later change to a
            // line's QtdeValidado also shows in the history. Example: QtdeTentativas 2 and three
            // lines in the list add one entry with Tentativa 2 and three Itens.
            this.Historico.Add(new HistoricoConferenciaModel()
            {
                Tentativa = this.QtdeTentativas,
                Itens = new List<ProdutoModel>(this.ListRecoferencia)
            });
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
