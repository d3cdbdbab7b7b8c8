using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of PromptUserToCreateSaleQuoteFromTemplateAction.
    /// </summary>
    public interface ISAPIPromptUserToCreateSaleQuoteFromTemplateAction : IPromptUserToCreateSaleQuoteFromTemplateAction, ICloneable<ISAPIPromptUserToCreateSaleQuoteFromTemplateAction>
    {
    }
}
