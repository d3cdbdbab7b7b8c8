using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.BusinessLayer.Core
{
    /// <summary>
    /// Reads and saves the single GST return options record of a company file.
    /// </summary>
    public class NZGSTReturnOptionsManager
    {
        private readonly IUnitOfWork _uow;

        public NZGSTReturnOptionsManager(IUnitOfWork uow)
        {
            _uow = uow;
        }

        private Table<NZGSTReturnOptions> Table
        {
            get { return ((HuxleyDataContext)_uow).GetTable<NZGSTReturnOptions>(); }
        }

        public NZGSTReturnOptions GetNewNZGSTReturnOptions()
        {
            return new NZGSTReturnOptions();
        }

        /// <summary>
        /// The stored options, or new (unsaved) options when the company file has none yet.
        /// </summary>
        public NZGSTReturnOptions GetNZGSTReturnOptions()
        {
            return Table.OrderBy(o => o.RecordID).FirstOrDefault() ?? GetNewNZGSTReturnOptions();
        }

        /// <summary>
        /// Saves the options as the company file's only record: the first save adds it, later saves replace its values.
        /// </summary>
        public void UpdateNZGSTReturnOptions(NZGSTReturnOptions options)
        {
            var stored = Table.OrderBy(o => o.RecordID).FirstOrDefault();
            if (stored == null)
            {
                options.RecordID = 0;
                Table.InsertOnSubmit(options);
                return;
            }
            stored.LastReportingDate = options.LastReportingDate;
        }
    }
}
