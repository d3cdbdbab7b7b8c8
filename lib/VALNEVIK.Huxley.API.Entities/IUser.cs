using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A user of a company file, with the roles it has.
    /// </summary>
    public interface IUser : IAggregateRoot
    {
        int Id { get; }

        string UserName { get; }

        string Name { get; }

        string EmailAddress { get; set; }

        bool IsActive { get; set; }

        bool IsSystem { get; }

        bool IsAdministrator { get; }

        bool IsAdvisor { get; set; }

        bool IsOnlineAdministrator { get; set; }

        string DecodedMydotIdentity { get; set; }

        IList<int> RoleIds { get; }
    }
}
