/*
 * Describes one field offered for export: its attribute, label, name, mandatory marker, position
 * and whether it is selected. Each setter stores a new value only when it differs from the current
 * one, then raises a property-changed notification through the base class, so assigning an equal
 * value raises nothing.
 */
using System.ComponentModel;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Services.Helpers.ImportExportService;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    public class ExportField : BusinessObject,IExportField
    {
        private ImportExportAttributeName _importExportAttribute;
        private string _label;
        private string _name;
        /// <summary>
        /// Held as a string rather than a bool, so any text difference, including case, counts as a
        /// change and raises a notification.
        /// </summary>
        private string _isMandatory;
        private int _order;
        private bool _isSelected;

        public ExportField()
        {
        }

        /// <summary>
        /// Every instance reports Id 0, so Id cannot tell two export fields apart.
        /// </summary>
        public override int Id
        {
            get { return 0; }
        }

        public ImportExportAttributeName ImportExportAttribute
        {
            get { return _importExportAttribute; }
            set
            {
                if (_importExportAttribute != value)
                {
                    _importExportAttribute = value;
                    // Listeners match on this literal text, so it has to stay equal to the
                    // property's name if the property is renamed.
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("ImportExportAttribute"));
                }
            }
        }

        public string Label
        {
            get { return _label; }
            set
            {
                if (_label != value)
                {
                    _label = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("Label"));
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("Name"));
                }
            }
        }

        public string IsMandatory
        {
            get { return _isMandatory; }
            set
            {
                if (_isMandatory != value)
                {
                    _isMandatory = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("IsMandatory"));
                }
            }
        }

        public int Order
        {
            get { return _order; }
            set
            {
                // Only a different number counts as a change, so re-assigning the current position
                // leaves listeners unaware.
                if (_order != value)
                {
                    _order = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("Order"));
                }
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Setting the current selection state again raises no notification.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("IsSelected"));
                }
            }
        }
    }
}
