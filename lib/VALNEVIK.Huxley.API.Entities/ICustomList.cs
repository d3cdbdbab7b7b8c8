using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICustomList : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }

        CustomListType Type { get; set; }

        int Index { get; set; }

        /// <summary>The list's index, as the item and card rules name it.</summary>
        int ListIndex { get; }

        bool IsSystem { get; set; }
    }
}
