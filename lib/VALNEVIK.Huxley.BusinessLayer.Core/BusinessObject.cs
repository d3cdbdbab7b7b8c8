using System.ComponentModel;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.BusinessLayer.Core
{
    /// <summary>
    /// Base of the settings objects the services hand out: an id and change notification.
    /// </summary>
    public abstract class BusinessObject : IDomainObject, INotifyPropertyChanged
    {
        public abstract int Id { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised when the object has been read or saved and is ready for use.</summary>
        public event System.EventHandler Loaded;

        public void InvokeOnLoaded()
        {
            Loaded?.Invoke(this, System.EventArgs.Empty);
        }

        protected void OnPropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(sender, e);
        }
    }
}
