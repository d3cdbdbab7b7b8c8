using VALNEVIK.Huxley.Services.API.Entities;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// EmployeePayrollCategoryRegisters
    /// </summary>
    public class EmployeePayrollCategoryRegisters : EntityBase, ISAPIEmployeePayrollCategoryRegisters
    {
        public ISAPIEmployeePayrollCategoryRegisters Clone()
        {
            return CloneAs<ISAPIEmployeePayrollCategoryRegisters>();
        }

        public int EmployeePayrollDetailsId { get; set; }

        public int PayrollCategoryId { get; set; }

        public int Year { get; set; }

        public int Month { get; set; }

        public decimal Amount { get; set; }

        public decimal Hours { get; set; }

        [NotMapped]
        public bool IsNew => RecordID == 0;
    }
}
