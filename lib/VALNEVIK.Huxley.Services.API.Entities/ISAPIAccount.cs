using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of an account: the values it was read with, to see what a save changes.
    /// </summary>
    public interface ISAPIAccount : IAccount, ICloneable<ISAPIAccount>
    {
        TrackingReference<string> TrackedIdentifier { get; }

        TrackingReference<bool> TrackedIsHeader { get; }

        TrackingReference<int?> TrackedParentId { get; }

        TrackingReference<int?> TrackedCurrencyId { get; }

        TrackingReference<SubAccountType> TrackedSubType { get; }

        TrackingReference<decimal> TrackedOpeningBalance { get; }

        TrackingReference<decimal> TrackedOpeningBalanceForeign { get; }

        bool IsSwitchedFromHeaderAccount { get; }

        void AddToOpenBalance(decimal amount, bool isCredit);
    }
}
