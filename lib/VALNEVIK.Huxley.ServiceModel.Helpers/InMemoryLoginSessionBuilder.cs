/*
 * Builds a LoginSession for a user with a new random session id, and with both its access and
 * heartbeat times set to one current service time.
 */
using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.ServiceModel.Helpers
{
    public class InMemoryLoginSessionBuilder : IInMemoryLoginSessionBuilder
    {
        public ILoginSession CreateInMemoryLoginSession(ISAPIUser user)
        {
            var now = DateUtility.NowForServices();
            // The cast throws InvalidCastException for any user that is not a User.
            return new LoginSession { SessionId = Guid.NewGuid(), User = (User)user, UserId = user.Id, LastAccessed = now, LastHeartbeat = now };
        }
    }
}
