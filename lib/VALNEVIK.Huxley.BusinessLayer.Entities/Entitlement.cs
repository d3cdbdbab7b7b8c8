using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// Something a role lets its users do (one of the system entitlements), perhaps only to look. Two
    /// entitlements are equal when they are the same system entitlement with the same access.
    /// </summary>
    public class Entitlement : IEntitlement
    {
        public int SystemEntitlement { get; set; }

        public bool IsReadOnly { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as IEntitlement;
            return other != null && other.SystemEntitlement == SystemEntitlement && other.IsReadOnly == IsReadOnly;
        }

        public override int GetHashCode()
        {
            return SystemEntitlement * 2 + (IsReadOnly ? 1 : 0);
        }
    }
}
