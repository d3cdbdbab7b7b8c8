using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.ValueObjects
{
    public interface ISAPIDecimalRegister : IDecimalRegister
    {
        /// <summary>Whether the amount of this name (Activity, Adjustment) changed since the register was read.</summary>
        bool IsPropertyDirty(string propertyName);
    }
}
