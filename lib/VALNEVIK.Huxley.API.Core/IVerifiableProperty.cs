using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>An item that knows which of its properties were changed since it was read.</summary>
    public interface IVerifiableProperty
    {
        bool AreThesePropertiesDirty(IEnumerable<string> propertyNames);
    }
}
