/*
 * Narrows the generic business object service to payroll categories but adds no behavior of its
 * own.
 */
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.API.Core;
using System;

namespace Huxley.Services.PayrollAU.EventManagement
{
    public class PayrollCategoryService<T, TSapi> : BusinessObjectService<T, TSapi> where T : class, IAggregateRoot where TSapi : T, ICloneable<TSapi>
    {
        /// <summary>
        /// Passes the company file unchanged to the base constructor.
        /// </summary>
        public PayrollCategoryService(ICompanyFile cf) : base(cf) { }
    }
}
