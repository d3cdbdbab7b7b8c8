using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIUser : IUser, IAggregateRoot
    {
        string UserName { get; set; }

        IList<int> RoleIds { get; }
    }
}
