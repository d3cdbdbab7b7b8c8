using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// Tax withheld from the payment and posted to the tax code's linked account.
    /// </summary>
    public class WithheldComponent : TaxTransactionComponent, ISAPIWithheldComponent
    {
    }
}
