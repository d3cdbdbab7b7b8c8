/*
 * Declares the repository of documents, typed on IDocument, with no members of its own.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IDocumentRepository : IRepository<IDocument>
    {
    }
}
