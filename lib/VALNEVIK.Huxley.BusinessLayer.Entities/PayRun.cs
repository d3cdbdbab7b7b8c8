using VALNEVIK.Huxley.API.Entities.PayrollAU;
using System;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// PayRun
    /// </summary>
    public class PayRun : EntityBase, ISAPIPayRun
    {
        public ISAPIPayRun Clone()
        {
            return CloneAs<ISAPIPayRun>();
        }
    }
}
