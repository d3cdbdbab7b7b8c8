using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>An Australian business number and its branch.</summary>
    public interface IABN : IDomainObject
    {
        string Number { get; set; }

        string Branch { get; set; }
    }
}
