/*
 * Holds a single description string; Clone returns the result of CloneAs typed as ISAPIComment.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Comment : EntityBase, ISAPIComment
    {
        public string Description { get; set; }

        public ISAPIComment Clone()
        {
            return CloneAs<ISAPIComment>();
        }
    }
}
