using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A user's own preferences.
    /// </summary>
    public class UserPreferences : EntityBase, ISAPIUserPreferences
    {
        public int UserId { get; set; }

        [NotMapped]
        public bool IsNew => RecordID == 0;
    }
}
