using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A pay run of the company file.
    /// </summary>
    public class PayRun : EntityBase, ISAPIPayRun
    {
        public ISAPIPayRun Clone()
        {
            return CloneAs<ISAPIPayRun>();
        }
    }
}
