namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A role that a user has.
    /// </summary>
    public class UserRole : EntityBase
    {
        public int UserId { get; set; }

        public User User { get; set; }

        public int RoleId { get; set; }
    }
}
