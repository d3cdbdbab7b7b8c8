using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A user property; each value type is a table of its own beside this one (UserPropertyInt...).
    /// </summary>
    public class UserProperty : EntityBase, ISAPIUserProperty
    {
        public int UserId { get; set; }

        public string Name { get; set; }

        public ISAPIUserProperty Clone()
        {
            return CloneAs<ISAPIUserProperty>();
        }
    }
}
