using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IBusinessDocument : IBusinessObject
    {
        DateTime DateOccurred { get; }

        /// <summary>The document's number.</summary>
        string EventId { get; set; }
    }
}
