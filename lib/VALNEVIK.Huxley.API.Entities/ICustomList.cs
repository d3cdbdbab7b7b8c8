using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICustomList : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }

        CustomListType Type { get; set; }

        int Index { get; set; }

        bool IsSystem { get; set; }
    }
}
