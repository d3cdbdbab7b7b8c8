using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IContactLog : IAggregateRoot
    {
        int Id { get; }

        int CardId { get; set; }

        DateTime ContactDate { get; set; }

        string Notes { get; set; }

        string ContactName { get; set; }

        /// <summary>When the card is to be contacted again.</summary>
        DateTime? NextContactDate { get; set; }

        /// <summary>How long the contact took (minutes).</summary>
        int ElapseTime { get; set; }


    }
}
