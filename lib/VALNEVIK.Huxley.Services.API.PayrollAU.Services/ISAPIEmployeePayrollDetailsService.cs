using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the EmployeePayrollDetails service.
    /// </summary>
    public interface ISAPIEmployeePayrollDetailsService : IIntEmployeePayrollDetailsService, ISAPIBusinessObjectService<IEmployeePayrollDetails>
    {

        bool HasReferencedToEmploymentClassification(IDataSession ds, int employmentClassificationId);

        void RemoveEmploymentClassificationReferenced(IDataSession ds, int employmentClassificationId);

        bool HasReferencedToSuperannuationFund(IDataSession ds, int superannuationFundId);

        void RemoveSuperannuationFundReferenced(IDataSession ds, int superannuationFundId);
    }
}
