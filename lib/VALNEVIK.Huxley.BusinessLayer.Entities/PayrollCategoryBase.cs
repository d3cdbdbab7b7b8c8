using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The columns that every payroll category table has.
    /// </summary>
    public abstract class PayrollCategoryBase : EntityBase
    {
        public string Description { get; set; }

        public bool IsSystem { get; set; }

        public STPCategory StpCategory { get; set; }

        public STPCategory Stp2Category { get; set; }

        [NotMapped]
        public bool IsNew => RecordID == 0;
    }
}
