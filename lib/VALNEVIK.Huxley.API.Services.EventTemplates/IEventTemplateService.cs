using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.EventTemplates
{
    /// <summary>
    /// The templates of one kind of business event: events made from templates and templates made from events.
    /// </summary>
    public interface IEventTemplateService<TTemplate, TEvent> : IBusinessObjectService<TTemplate>
        where TTemplate : class, IBusinessEventTemplate
    {
        TTemplate GetNewItem(TTemplate template);

        TEvent CreateEventFromTemplate(TTemplate template);

        TTemplate CreateTemplateFromEvent(TEvent actualEvent);

        void CopyEventToTemplate(TEvent sourceEvent, TTemplate destTemplate);
    }
}
