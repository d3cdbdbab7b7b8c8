using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An employment classification of the company file.
    /// </summary>
    public class EmploymentClassification : EntityBase, ISAPIEmploymentClassification
    {
        public string Description { get; set; }

        public ISAPIEmploymentClassification Clone()
        {
            return CloneAs<ISAPIEmploymentClassification>();
        }
    }
}
