/*
 * A named unit of measure that Clone copies through CloneAs.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class UnitOfMeasure : EntityBase, ISAPIUnitOfMeasure
    {
        public string Name { get; set; }

        public ISAPIUnitOfMeasure Clone()
        {
            return CloneAs<ISAPIUnitOfMeasure>();
        }
    }
}
