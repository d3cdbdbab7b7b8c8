/*
 * Names a price level and holds its short index and system flag; Clone returns an ISAPIPriceLevel
 * copy made by the base CloneAs.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class PriceLevel : EntityBase, ISAPIPriceLevel
    {
        public string Name { get; set; }

        public short Index { get; set; }

        public bool IsSystem { get; set; }

        public ISAPIPriceLevel Clone()
        {
            return CloneAs<ISAPIPriceLevel>();
        }
    }
}
