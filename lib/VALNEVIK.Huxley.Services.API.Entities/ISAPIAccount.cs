using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIAccount : IAccount, ICloneable<ISAPIAccount>
    {
        string Identifier { get; set; }

        void AddToOpenBalance(decimal amount, bool isCreditAmount);

        AccountType AccountType { get; set; }

        SubAccountType SubType { get; set; }

        DateTime? LastReconcileDate { get; set; }
    }
}
