using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of GeneralAccountingEventTemplate records: templates made from journal entries, and an
    /// entry's details copied back to its template.
    /// </summary>
    public interface IGeneralAccountingEventTemplateRepository : IRepository<ISAPIGeneralAccountingEventTemplate>
    {
        IGeneralAccountingEventLineTemplate GetNewLine();

        IGeneralAccountingEventTemplate GetNewItem(IGeneralAccountingEvent generalAccountingEvent);

        void Save2Template(IDataSession ds, IGeneralAccountingEvent generalAccountingEvent, IGeneralAccountingEventTemplate template);

        void Update(IDataSession ds, ISAPIGeneralAccountingEventTemplate template);

        IEnumerable<ISAPIGeneralAccountingEventTemplate> GetGeneralAccountingTemplateByJobId(IDataSession ds, int jobId);
    }
}
