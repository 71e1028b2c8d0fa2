/*
 * Lets derived models notify bindings that a property changed, by name; with no subscriber,
 * raising does nothing.
 */
using System.ComponentModel;

namespace LORVIMEX.Common.Hamradio
{
    /// <summary>
    /// Base for bindable models.
    /// </summary>
    public abstract class BaseINPC : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
