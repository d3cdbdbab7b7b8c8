using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Location : EntityBase, ISAPILocation
    {
        public string Identifier { get; set; }

        public string Name { get; set; }

        public bool IsPrimary { get; set; }

        public bool CanSell { get; set; } = true;

        public ISAPILocation Clone()
        {
            return CloneAs<ISAPILocation>();
        }
    }
}
