using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;

namespace VALNEVIK.Huxley.Services.API.Core
{
    /// <summary>
    /// The service side of an event template service.
    /// </summary>
    public interface ISAPIEventTemplateService<TTemplate, TEvent> : IEventTemplateService<TTemplate, TEvent>, ISAPIBusinessObjectService<TTemplate>
        where TTemplate : class, IBusinessEventTemplate
    {
    }
}
