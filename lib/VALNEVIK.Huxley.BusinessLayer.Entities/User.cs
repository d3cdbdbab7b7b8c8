/*
 * A user with stored names, email address, flags and MydotIdentity, plus values that are never
 * stored. IsActive inverts IsInactive, while DecodedMydotIdentity, IsAdministrator and RoleIds are
 * held in memory only. Clone gives the copy its own RoleIds list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A user of the company file. Its roles are kept in UserRole; the repository fills RoleIds and
    /// IsAdministrator when it reads the user.
    /// </summary>
    public class User : EntityBase, ISAPIUser
    {
        public string UserName { get; set; }

        public string Name { get; set; }

        public string EmailAddress { get; set; }

        public bool IsInactive { get; set; }

        public DateTime? UserSince { get; set; }

        public bool IsSystem { get; set; }

        public bool IsAdvisor { get; set; }

        public bool IsOnlineAdministrator { get; set; }

        public string MydotIdentity { get; set; }

        [NotMapped]
        public string DecodedMydotIdentity { get; set; }

        [NotMapped]
        public bool IsActive
        {
            // IsActive and IsInactive are one stored value, so setting IsActive to false sets
            // IsInactive to true.
            get { return !IsInactive; }
            set { IsInactive = !value; }
        }

        [NotMapped]
        public bool IsAdministrator { get; set; }

        [NotMapped]
        public IList<int> RoleIds { get; set; } = new List<int>();

        public ISAPIUser Clone()
        {
            // A new list is built from RoleIds, so the clone holds a list of its own whatever
            // CloneAs gives it, and role edits on one user do not reach the other.
            var clone = (User)CloneAs<ISAPIUser>();
            clone.RoleIds = new List<int>(RoleIds);
            return clone;
        }
    }
}
