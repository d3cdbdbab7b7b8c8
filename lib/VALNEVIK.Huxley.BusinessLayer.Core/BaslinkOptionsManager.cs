using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.BusinessLayer.Core
{
    /// <summary>
    /// Reads and saves the single business activity statement options record of a company file.
    /// </summary>
    public class BaslinkOptionsManager
    {
        private readonly IUnitOfWork _uow;

        public BaslinkOptionsManager(IUnitOfWork uow)
        {
            _uow = uow;
        }

        private Table<BaslinkOptions> Table
        {
            get { return ((HuxleyDataContext)_uow).GetTable<BaslinkOptions>(); }
        }

        public BaslinkOptions GetNewBASLinkOptions()
        {
            return new BaslinkOptions();
        }

        /// <summary>
        /// The stored options, or new (unsaved) options when the company file has none yet.
        /// </summary>
        public BaslinkOptions GetBASLinkOptions()
        {
            return Table.OrderBy(o => o.RecordID).FirstOrDefault() ?? GetNewBASLinkOptions();
        }

        /// <summary>
        /// Saves the options as the company file's only record: the first save adds it, later saves replace its values.
        /// </summary>
        public void UpdateBASLinkOptions(BaslinkOptions options)
        {
            var stored = Table.OrderBy(o => o.RecordID).FirstOrDefault();
            if (stored == null)
            {
                options.RecordID = 0;
                Table.InsertOnSubmit(options);
                return;
            }
            stored.GSTFreeSalesRate = options.GSTFreeSalesRate;
            stored.GSTFreePurchasesRate = options.GSTFreePurchasesRate;
            stored.GSTInstalmentAmount = options.GSTInstalmentAmount;
            stored.PAYGInstalmentRate = options.PAYGInstalmentRate;
            stored.PAYGInstalmentAmount = options.PAYGInstalmentAmount;
            stored.FBTInstalmentAmount = options.FBTInstalmentAmount;
            stored.GSTReportingFreq = options.GSTReportingFreq;
            stored.GSTCalcMethod = options.GSTCalcMethod;
            stored.IsSimplifiedAccountingMethod = options.IsSimplifiedAccountingMethod;
            stored.GSTOption = options.GSTOption;
            stored.PAYGInstallmentRepFreq = options.PAYGInstallmentRepFreq;
            stored.PAYGInstalmentOption = options.PAYGInstalmentOption;
            stored.HasFBTObligations = options.HasFBTObligations;
        }
    }
}
