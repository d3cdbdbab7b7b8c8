using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICustomField : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }

        CustomFieldType Type { get; set; }

        int Index { get; set; }

        bool IsSystem { get; set; }

        /// <summary>The field's index, as the lookups by index name it.</summary>
        int FieldIndex { get; }
    }
}
