/*
 * Carries one account for a pick list; PresentationLookupService fills each from the account
 * service's items, with ParentPtr taken from ParentAccountId.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Presentation.API.PresentationEntities;

namespace VALNEVIK.Huxley.Services.Presentation
{
    public class AccountLookup : IAccountLookup
    {
        public int Id { get; set; }

        public string Identifier { get; set; }

        public string AccountName { get; set; }

        public AccountType AccountType { get; set; }

        public int? ParentPtr { get; set; }

        public bool IsHeader { get; set; }
    }
}
