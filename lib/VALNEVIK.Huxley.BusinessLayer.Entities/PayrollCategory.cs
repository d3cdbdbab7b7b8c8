using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The columns that every payroll category has. Each kind of payroll category is a table of its own that
    /// extends this one, so a payroll category id is unique over all the kinds.
    /// </summary>
    public class PayrollCategory : EntityBase
    {
        public string Description { get; set; }

        public bool IsSystem { get; set; }

        public STPCategory StpCategory { get; set; }

        public STPCategory Stp2Category { get; set; }

        [NotMapped]
        public bool IsNew => RecordID == 0;
    }
}
