using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// Two account records to combine.
    /// </summary>
    public class AccountPair : IAccountPair
    {
        public int PrimaryAccountId { get; set; }

        public int SecondaryAccountId { get; set; }
    }
}
