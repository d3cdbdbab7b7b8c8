using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// A user's password: how it is hashed, the hash and its salt.
    /// </summary>
    public interface ISAPIUserData : IAggregateRoot
    {
        int UserId { get; set; }

        int D1 { get; set; }

        byte[] D2 { get; set; }

        byte[] D3 { get; set; }
    }
}
