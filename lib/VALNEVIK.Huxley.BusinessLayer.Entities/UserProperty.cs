using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A named value kept for a user.
    /// </summary>
    public class UserProperty : EntityBase, ISAPIUserProperty
    {
        public int UserId { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
