/*
 * Service-side user that adds cloning, redeclares UserName with a setter, and adds MydotIdentity.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIUser : IUser, ICloneable<ISAPIUser>
    {
        new string UserName { get; set; }

        string MydotIdentity { get; set; }
    }
}
