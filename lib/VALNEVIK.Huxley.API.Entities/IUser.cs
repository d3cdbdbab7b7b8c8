using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IUser
    {
        int Id { get; }

        string UserName { get; }

        bool IsAdministrator { get; }

        IEnumerable<int> RoleIds { get; }
    }
}
