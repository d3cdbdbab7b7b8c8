/*
 * Exposes one read-only value for the live super service's registration state.
 */
namespace VALNEVIK.Huxley.API.MSuper
{
    public interface ILiveServiceRegisterStatus
    {
        LiveSuperRegisterEnum LiveSuperServiceRegisterStatus { get; }
    }
}
