using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A user's password: D1 is how it is hashed, D2 the hash and D3 its salt.
    /// </summary>
    public class UserData : EntityBase, ISAPIUserData
    {
        public int UserId { get; set; }

        public User User { get; set; }

        public int D1 { get; set; }

        public byte[] D2 { get; set; }

        public byte[] D3 { get; set; }
    }
}
