/*
 * Holds a role's name and description. A role with a SystemRoleId counts as a system role, and
 * Clone gives a copy through CloneAs.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Role : EntityBase, ISAPIRole
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public SystemRoleId? SystemRoleId { get; set; }

        [NotMapped]
        public bool IsSystem => SystemRoleId.HasValue;

        public ISAPIRole Clone()
        {
            return CloneAs<ISAPIRole>();
        }
    }
}
