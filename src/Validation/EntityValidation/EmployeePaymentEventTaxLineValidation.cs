using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Provides validations for the Entities.PayrollAuStp.EmployerPaymentEventTaxLine
    /// </summary>
    public class EmployeePaymentEventTaxLineValidation
    {
    }

}
