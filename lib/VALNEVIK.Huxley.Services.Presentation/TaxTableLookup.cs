/*
 * Holds one tax table for a pick list: just the Id and Description that PresentationLookupService
 * copies.
 */
using VALNEVIK.Huxley.Presentation.API.PresentationEntities;

namespace VALNEVIK.Huxley.Services.Presentation
{
    public class TaxTableLookup : ITaxTableLookup
    {
        public int Id { get; set; }

        public string Description { get; set; }
    }
}
