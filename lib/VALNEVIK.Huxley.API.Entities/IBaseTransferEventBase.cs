/*
 * Read-only date and amount; IBaseTransferEvent hides both with new members and makes the date
 * settable there.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public interface IBaseTransferEventBase
    {
        System.DateTime DateOccurred { get; }

        VALNEVIK.Huxley.API.Core.IMutableAmount Amount { get; }
    }
}
