using System.ComponentModel;
using Coruja.Model;

namespace Coletor.MV
{
    /// <summary>
    /// Base of the view models: change notification, the busy state and the logged-in user.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        bool _executing;

        public event PropertyChangedEventHandler PropertyChanged;

        public UsuarioModel UsuarioLogado { get; set; }
        public bool Executing
        {
            get
            {
                return _executing;
            }
            set
            {
                _executing = value;
                this.notifyPropertyChanged("Executing");
                this.notifyPropertyChanged("NotExecuting");
                this.notifyPropertyChangedExecuting();
            }
        }
        public bool NotExecuting
        {
            get
            {
                return !_executing;
            }
        }

        /// <summary>
        /// Called whenever Executing changes, for the properties that depend on it.
        /// </summary>
        protected virtual void notifyPropertyChangedExecuting()
        {
        }
        protected void notifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        protected void OnPropertyChanged(string name)
        {
            this.notifyPropertyChanged(name);
        }
    }
}
