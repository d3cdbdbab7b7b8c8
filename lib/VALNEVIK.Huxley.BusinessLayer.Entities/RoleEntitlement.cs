using System.ComponentModel.DataAnnotations.Schema;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// How a role differs from the default entitlements of its system role: an entitlement added (DeltaToggle
    /// set) or taken away.
    /// </summary>
    public class RoleEntitlement : EntityBase
    {
        public int RoleId { get; set; }

        public int EntitlementId { get; set; }

        public bool IsReadOnly { get; set; }

        public bool DeltaToggle { get; set; }

        [NotMapped]
        public int SystemEntitlement
        {
            get { return EntitlementId; }
            set { EntitlementId = value; }
        }

        public static bool IsSameAs(RoleEntitlement left, RoleEntitlement right)
        {
            return left.RoleId == right.RoleId && left.EntitlementId == right.EntitlementId
                && left.IsReadOnly == right.IsReadOnly && left.DeltaToggle == right.DeltaToggle;
        }
    }
}
