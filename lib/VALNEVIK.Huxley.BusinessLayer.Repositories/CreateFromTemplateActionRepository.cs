/*
 * Looks up which template a create-from-template action uses.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The create-from-template actions of every kind.
    /// </summary>
    public class CreateFromTemplateActionRepository : RepositoryBase<CreateFromTemplateAction, ISAPICreateFromTemplateAction>, ICreateFromTemplateActionRepository
    {
        public int GetTemplateIdById(IDataSession ds, int id)
        {
            // The result is 0 when no action has this id, because FirstOrDefault returns the int
            // default.
            return Table(ds).Where(a => a.RecordID == id).Select(a => a.TemplateId).FirstOrDefault();
        }
    }
}
