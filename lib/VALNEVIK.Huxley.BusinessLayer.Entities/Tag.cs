using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A tag; the system tags that a company file comes with cannot be deleted.
    /// </summary>
    public class Tag : EntityBase, ISAPITag
    {
        public string Name { get; set; }

        public string Label { get; set; }

        public bool IsSystem { get; set; }

        public ISAPITag Clone()
        {
            return CloneAs<ISAPITag>();
        }
    }
}
