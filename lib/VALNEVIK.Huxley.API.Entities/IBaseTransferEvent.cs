using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A business event that moves an amount, with its tax.
    /// </summary>
    public interface IBaseTransferEvent : IBusinessEventBase
    {
        IMutableAmount Amount { get; }

        IMutableAmount EffectiveTaxAmount { get; }
    }
}
