using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A template that TransferMoney transactions are made from.
    /// </summary>
    public interface ITransferMoneyEventTemplate : IBusinessEventTemplate
    {
        decimal Amount { get; set; }

        int? FromAccountId { get; set; }

        int? ToAccountId { get; set; }

        int? CategoryId { get; set; }

        string Memo { get; set; }
    }
}
