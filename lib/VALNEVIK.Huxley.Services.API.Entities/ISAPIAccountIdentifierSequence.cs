using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>The running number sequence of one account (e.g. the cheque numbers of a bank account).</summary>
    public interface ISAPIAccountIdentifierSequence : ISAPIIdentifierSequence, ICloneable<ISAPIAccountIdentifierSequence>
    {
        int AccountId { get; set; }
    }
}
