using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of a tax transaction, whose components can be added to.
    /// </summary>
    public interface ISAPITaxTransaction : ITaxTransaction
    {
        new ICollection<ISAPITaxTransactionComponent> Component { get; }
    }
}
