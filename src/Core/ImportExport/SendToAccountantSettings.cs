/*
 * Holds the choices for sending company data to an accountant as a bindable BusinessObject. Each
 * setter stores the new value and raises PropertyChanged through OnPropertyChangedEvent. Each
 * setter returns early when the value is unchanged, so listeners hear only of real changes.
 */
using System.ComponentModel;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Helpers.ImportExportService;
using VALNEVIK.Huxley.API.Services.Helpers.SendToAccountant;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    public class SendToAccountantSettings : BusinessObject, ISendToAccountantSettings
    {
        #region Private Fields

        private readonly ISAPICompanyFile _companyFile;

        private int _selectedFY;
        private int _startReportingMonth;
        private int _endReportingMonth;
        private bool _is13Period;
        private SendToAccountantOption _informationRequired;
        private int? _linkAccountantCardId;
        private string _myeFileName;
        private string _zipFileName;
        private string _emailAddress;
        private string _subject;
        private string _message;
        private SendToAccountantAction _action;

        #endregion Private Fields

        #region Public Properties

        public SendToAccountantSettings(ICompanyFile companyFile)
        {
            // The cast throws InvalidCastException if the supplied ICompanyFile does not also
            // implement ISAPICompanyFile.
            _companyFile = (ISAPICompanyFile)companyFile;
        }

        /// <summary>
        /// Returns 0 for every instance; these settings carry no identity of their own.
        /// </summary>
        public override int Id
        {
            get { return 0; }
        }

        public int SelectedFY
        {
            get { return _selectedFY; }
            set
            {
                // This equality guard is repeated in every setter below: assigning the current
                // value is a no-op and raises no PropertyChanged.
                if (_selectedFY == value)
                {
                    return;
                }

                _selectedFY = value;
                // Change notification is matched by name, so this literal must be renamed together
                // with the property.
                OnPropertyChangedEvent(this, new PropertyChangedEventArgs("SelectedFY"));
            }
        }

        /// <summary>
        /// Months are stored as given; neither this setter nor EndReportingMonth checks the range
        /// or that the start comes before the end.
        /// </summary>
        public int StartReportingMonth
        {
            get { return _startReportingMonth; }
            set
            {
                if (_startReportingMonth == value)
                {
                    return;
                }

                _startReportingMonth = value;
                OnPropertyChangedEvent(this, new PropertyChangedEventArgs("StartReportingMonth"));
            }
        }

        public int EndReportingMonth
        {
            get { return _endReportingMonth; }
            set
            {
                if (_endReportingMonth == value)
                {
                    return;
                }

                _endReportingMonth = value;
                OnPropertyChangedEvent(this, new PropertyChangedEventArgs("EndReportingMonth"));
            }
        }

        public bool Is13Period
        {
            get { return _is13Period; }
            set
            {
                if (_is13Period == value)
                {
                    return;
                }

                _is13Period = value;
                OnPropertyChangedEvent(this, new PropertyChangedEventArgs("Is13Period"));
            }
        }

        public SendToAccountantOption InformationRequired
        {
            get { return _informationRequired; }
            set
            {
                if (_informationRequired == value)
                {
                    return;
                }

                _informationRequired = value;
                OnPropertyChangedEvent(this, new PropertyChangedEventArgs("InformationRequired"));
            }
        }

        public int? LinkAccountantCardId
        {
            get { return _linkAccountantCardId; }
            set
            {
                // Lifted nullable comparison: null equals null, but null against a card id such as
                // 5 counts as a change, so clearing the link raises the event.
                if (_linkAccountantCardId == value)
                {
                    return;
                }

                _linkAccountantCardId = value;
                OnPropertyChangedEvent(this, new PropertyChangedEventArgs("LinkAccountantCardId"));
            }
        }

        public string MyeFileName
        {
            get { return _myeFileName; }
            set
            {
                // String == compares by ordinal value, not by reference. Setting an equal but
                // separate string raises nothing, while a case-only change such as "report" to
                // "Report" raises the event.
                if (_myeFileName == value)
                {
                    return;
                }

                _myeFileName = value;
                OnPropertyChangedEvent(this, new PropertyChangedEventArgs("MyeFileName"));
            }
        }

        public string ZipFileName
        {
            get { return _zipFileName; }
            set
            {
                if (_zipFileName == value)
                {
                    return;
                }

                _zipFileName = value;
                OnPropertyChangedEvent(this, new PropertyChangedEventArgs("ZipFileName"));
            }
        }

        public string EmailAddress
        {
            get { return _emailAddress; }
            set
            {
                // No format check happens here; any string, including null or empty, is stored.
                if (_emailAddress == value)
                {
                    return;
                }

                _emailAddress = value;
                OnPropertyChangedEvent(this, new PropertyChangedEventArgs("EmailAddress"));
            }
        }

        public string Subject
        {
            get { return _subject; }
            set
            {
                if (_subject == value)
                {
                    return;
                }

                _subject = value;
                OnPropertyChangedEvent(this, new PropertyChangedEventArgs("Subject"));
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                if (_message == value)
                {
                    return;
                }

                _message = value;
                OnPropertyChangedEvent(this, new PropertyChangedEventArgs("Message"));
            }
        }

        public SendToAccountantAction Action
        {
            get { return _action; }
            set
            {
                if (_action == value)
                {
                    return;
                }

                _action = value;
                OnPropertyChangedEvent(this, new PropertyChangedEventArgs("Action"));
            }
        }

        #endregion Public Properties
    }
}
