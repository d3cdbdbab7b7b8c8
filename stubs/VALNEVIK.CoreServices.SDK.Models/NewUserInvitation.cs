// Stand-in for the core services SDK (the maker's online user-invitation service), which cannot be had.
using System;
using VALNEVIK.CoreServices.SDK.Enums;

namespace VALNEVIK.CoreServices.SDK.Models
{
    /// <summary>
    /// An invitation for a user to work on an online company file.
    /// </summary>
    public class NewUserInvitation
    {
        public string SerialNumber { get; set; }

        public Guid? DataFileGuid { get; set; }

        public string InviterUserId { get; set; }

        public UserInvitationType InvitationType { get; set; }

        public string InviteeEmail { get; set; }

        public string InviteeFirstName { get; set; }

        public string InviteeLastName { get; set; }

        public bool AutoAccept { get; set; }
    }
}
