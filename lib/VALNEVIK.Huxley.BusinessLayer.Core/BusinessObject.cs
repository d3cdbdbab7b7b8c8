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

        protected void OnPropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(sender, e);
        }
    }
}
