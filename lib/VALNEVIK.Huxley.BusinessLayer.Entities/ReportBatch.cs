using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class ReportBatch : EntityBase, ISAPIReportBatch
    {
        public ISAPIReportBatch Clone()
        {
            return CloneAs<ISAPIReportBatch>();
        }
    }
}
