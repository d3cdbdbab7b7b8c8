using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// A reference to a payroll category of any kind; a superannuation reference may ask for the user-defined
    /// line of the category.
    /// </summary>
    public interface IBasicPayrollCategoryRef : IPayrollCategoryRef<PayrollCategoryType>
    {
        bool IsUserDefined { get; set; }
    }
}
