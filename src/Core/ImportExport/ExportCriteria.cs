/*
 * Holds the filter values for an export as a bindable business object: a date range, sale and
 * purchase register status, a balance year and month, identifier and postcode text, journal
 * selections, three custom list values, a balance date and a thirteen-period option. It does no
 * filtering itself and exposes the values through IExportCriteria. Each setter stores a new value
 * and raises the base class's property-changed event with the property's name, but only when the
 * value differs, so assigning the same value again is silent.
 */
using System;
using System.ComponentModel;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Helpers.ImportExportService;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
	public class ExportCriteria : BusinessObject, IExportCriteria
	{
		#region Private

		/// <summary>
		/// Both range ends are nullable and start null; setting null over null is seen as no change
		/// and raises no event.
		/// </summary>
		private DateTime? _fromDate;
		private DateTime? _toDate;
		/// <summary>
		/// Enum fields start at their type's zero value until they are set.
		/// </summary>
		private ExportSaleRegisterType _saleStatus;
		private ExportPurchaseRegisterType _purchaseStatus;
		/// <summary>
		/// Int fields start at 0, so an unset balance year, month or custom list value reads 0.
		/// </summary>
		private int _balanceAsOfFY;
		private int _balanceAsOfMonth;
		/// <summary>
		/// Strings start null; the setters compare them by value, so an equal but separate string
		/// instance raises no event.
		/// </summary>
		private string _identifiers;
		private string _postcode;
		private SourceJournal _sourceJournal;
		private DisbursementJournalType _disbursementJournalType;
		private ReceiptJournalType _receiptJournalType;
		private int _customListValue1;
		private int _customListValue2;
		private int _customListValue3;
		/// <summary>
		/// Unlike the range dates this is not nullable, so when unset it reads DateTime.MinValue.
		/// </summary>
		private DateTime _balanceAsAt;
		private ThirteenPeriodOptions _thirteenPeriodOption;

		#endregion

		#region Constructors

		public ExportCriteria()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Overrides the base Id with a constant 0 and offers no setter, so instances carry no
		/// identity of their own.
		/// </summary>
		public override int Id
		{
			get { return 0; }
		}

		public DateTime? FromDate
		{
			get { return _fromDate; }
			set
			{
				// The lifted != compares both HasValue and the value, so a change from null to a
				// date, or from a date to null, counts as a change.
				if (_fromDate != value)
				{
					_fromDate = value;
					// The literal must match the property name exactly for bound listeners to
					// refresh the right property, so renaming the property means renaming this
					// string too.
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("FromDate"));
				}
			}
		}

		public DateTime? ToDate
		{
			get { return _toDate; }
			set
			{
				if (_toDate != value)
				{
					_toDate = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("ToDate"));
				}
			}
		}

		public ExportSaleRegisterType SaleStatus
		{
			get { return _saleStatus; }
			set
			{
				if (_saleStatus != value)
				{
					_saleStatus = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("SaleStatus"));
				}
			}
		}

		public ExportPurchaseRegisterType PurchaseStatus
		{
			get { return _purchaseStatus; }
			set
			{
				if (_purchaseStatus != value)
				{
					_purchaseStatus = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("PurchaseStatus"));
				}
			}
		}

		public int BalanceAsOfFY
		{
			get { return _balanceAsOfFY; }
			set
			{
				if (_balanceAsOfFY != value)
				{
					_balanceAsOfFY = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("BalanceAsOfFY"));
				}
			}
		}

		public int BalanceAsOfMonth
		{
			get { return _balanceAsOfMonth; }
			set
			{
				if (_balanceAsOfMonth != value)
				{
					_balanceAsOfMonth = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("BalanceAsOfMonth"));
				}
			}
		}

		public string Identifiers
		{
			get { return _identifiers; }
			set
			{
				// String != is an ordinal comparison, so a change in letter case alone, such as
				// "abc" to "ABC", counts as a change.
				if (_identifiers != value)
				{
					_identifiers = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("Identifiers"));
				}
			}
		}

		public string Postcode
		{
			get { return _postcode; }
			set
			{
				if (_postcode != value)
				{
					_postcode = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("Postcode"));
				}
			}
		}

		public SourceJournal SourceJournal
		{
			get { return _sourceJournal; }
			set
			{
				if (_sourceJournal != value)
				{
					_sourceJournal = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("SourceJournal"));
				}
			}
		}

		public DisbursementJournalType DisbursementJournalType
		{
			get { return _disbursementJournalType; }
			set
			{
				if (_disbursementJournalType != value)
				{
					_disbursementJournalType = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("DisbursementJournalType"));
				}
			}
		}

		public ReceiptJournalType ReceiptJournalType
		{
			get { return _receiptJournalType; }
			set
			{
				if (_receiptJournalType != value)
				{
					_receiptJournalType = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("ReceiptJournalType"));
				}
			}
		}

		public int CustomListValue1
		{
			get { return _customListValue1; }
			set
			{
				if (_customListValue1 != value)
				{
					_customListValue1 = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("CustomListValue1"));
				}
			}
		}

		public int CustomListValue2
		{
			get { return _customListValue2; }
			set
			{
				if (_customListValue2 != value)
				{
					_customListValue2 = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("CustomListValue2"));
				}
			}
		}

		public int CustomListValue3
		{
			get { return _customListValue3; }
			set
			{
				if (_customListValue3 != value)
				{
					_customListValue3 = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("CustomListValue3"));
				}
			}
		}

		public DateTime BalanceAsAt
		{
			get { return _balanceAsAt; }
			set
			{
				// DateTime equality compares ticks only, so two values that differ only in Kind
				// are equal here and raise no event.
				if (_balanceAsAt != value)
				{
					_balanceAsAt = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("BalanceAsAt"));
				}
			}
		}

		public ThirteenPeriodOptions ThirteenPeriodOption
		{
			get { return _thirteenPeriodOption; }
			set
			{
				if (_thirteenPeriodOption != value)
				{
					_thirteenPeriodOption = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("ThirteenPeriodOption"));
				}
			}
		}
		#endregion
	}
}
