using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class ReportBatch : EntityBase, ISAPIReportBatch
    {
        public string BatchName { get; set; }

        public List<ReportBatchLine> Lines { get; set; } = new List<ReportBatchLine>();

        ICollection<IReportBatchLine> IReportBatch.Lines => new InterfaceCollection<IReportBatchLine, ReportBatchLine>(Lines);

        public ISAPIReportBatch Clone()
        {
            return CloneAs<ISAPIReportBatch>();
        }
    }
}
