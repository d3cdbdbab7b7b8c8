using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of CreateGeneralAccountingEventFromTemplateAction.
    /// </summary>
    public interface ISAPICreateGeneralAccountingEventFromTemplateAction : ICreateGeneralAccountingEventFromTemplateAction, ICloneable<ISAPICreateGeneralAccountingEventFromTemplateAction>
    {
    }
}
