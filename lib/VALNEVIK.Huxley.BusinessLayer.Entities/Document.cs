/*
 * Document entity whose only own member, Clone, returns a copy as IDocument through CloneAs.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Document : EntityBase, IDocument
    {
        public IDocument Clone()
        {
            return CloneAs<IDocument>();
        }
    }
}
