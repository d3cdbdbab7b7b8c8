using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class ReportBatch : EntityBase, ISAPIReportBatch
    {
        /// <summary>The batch's name, of up to 255 characters (the length its rule takes from the policy).</summary>
        [MaxLength(255)]
        public string BatchName { get; set; }

        public List<ReportBatchLine> Lines { get; set; } = new List<ReportBatchLine>();

        ICollection<IReportBatchLine> IReportBatch.Lines => new InterfaceCollection<IReportBatchLine, ReportBatchLine>(Lines);

        public ISAPIReportBatch Clone()
        {
            return CloneAs<ISAPIReportBatch>();
        }
    }
}
