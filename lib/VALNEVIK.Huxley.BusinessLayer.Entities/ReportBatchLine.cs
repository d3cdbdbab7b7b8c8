using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// One report of a report batch, kept with the batch.
    /// </summary>
    public class ReportBatchLine : EntityBase, IReportBatchLine
    {
        public int ReportBatchId { get; set; }

        public string ReportName { get; set; }

        public int LineNumber { get; set; }
    }
}
