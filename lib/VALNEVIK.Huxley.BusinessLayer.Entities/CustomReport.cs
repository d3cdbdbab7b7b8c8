/*
 * Stores a custom report's name, description and Content string; Clone returns the result of
 * CloneAs typed as ISAPICustomReport.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CustomReport : EntityBase, ISAPICustomReport
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string Content { get; set; }

        public ISAPICustomReport Clone()
        {
            return CloneAs<ISAPICustomReport>();
        }
    }
}
