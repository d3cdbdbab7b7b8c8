// Stand-in for the activation client library: sends a request to the activation server.
using VALNEVIK.Activation.API.Confirmation;

namespace Huxley.Activation.ClientUtils
{
    public interface IActivationServiceUtil
    {
        ActivationResponse SendActivateMessage(string serviceAddress, int timeout, ActivationRequest request);
    }
}
