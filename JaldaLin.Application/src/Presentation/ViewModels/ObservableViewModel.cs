using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JaldaLin.Application.Presentation.ViewModels
{
    /// <summary>
    /// Represents the default base class that decorates object properties to be supported by the
    /// <see cref="PropertyChangedEventHandler"/>.
    /// </summary>
    public abstract class ObservableViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets the property with a new value, doing appropriate checks to call OnPropertyChanging/OnPropertyChanged.
        /// </summary>
        /// <remarks>
        /// This method does not invoke any INotifyPropertyChanged logic when the property value does not change.
        /// </remarks>
        /// <typeparam name="T"></typeparam>
        /// <param name="storage"></param>
        /// <param name="newValue"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        protected bool SetProperty<T>(ref T storage, T newValue, [CallerMemberName] string propertyName = null)
        {
            // The default OnPropertyChanging compares with object.Equals, so value types are boxed
            // for the comparison. Setting a value equal to the current one leaves storage
            // untouched, raises nothing and returns false. An override can veto a change or force
            // a notification.
            if (!OnPropertyChanging(propertyName, storage, newValue))
                return false;

            // Storage is written before notifying, so handlers that read the property see the new
            // value.
            storage = newValue;
            NotifyPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The subclass hook runs before external PropertyChanged subscribers are called.
            OnPropertyChanged(propertyName);
            // The null-conditional call reads the event once, so a handler removed between the
            // check and the call cannot cause a null reference.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Receives notification when a property changes and performs any custom logic.
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(string propertyName) { }

        /// <summary>
        /// Receives notification when a property is going to change and performs any custom logic.
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        protected virtual bool OnPropertyChanging(string propertyName, object oldValue, object newValue) => !object.Equals(oldValue, newValue);
    }
}
