using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of CreateSaleEventFromTemplateAction.
    /// </summary>
    public interface ISAPICreateSaleEventFromTemplateAction : ICreateSaleEventFromTemplateAction, ICloneable<ISAPICreateSaleEventFromTemplateAction>
    {
    }
}
