/*
 * Extends the accounting properties with one more read-only value, ChangeCtr.
 */
namespace VALNEVIK.Huxley.API.Core
{
    public interface IIntAccountingProperties : IAccountingProperties
    {
        int ChangeCtr { get; }
    }
}
