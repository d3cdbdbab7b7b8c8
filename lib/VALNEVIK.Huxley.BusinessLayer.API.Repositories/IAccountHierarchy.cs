using System.Collections.Generic;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>An account and its parents up to the top (level 4 is the account itself).</summary>
    public interface IAccountHierarchy : IEnumerable<int>
    {
        int Level4AccountId { get; }

        int? Level3AccountId { get; }

        int? Level2AccountId { get; }

        int? Level1AccountId { get; }
    }
}
