// Stand-in for the activation server (and the client that calls it). The real server cannot be had and no key is
// made, so it ALWAYS refuses: a request without a serial number is answered 1 (invalid serial), any other request 2
// (the serial is not registered with this server); no loken is ever issued. Each answer has a response id of its own.
using System;
using VALNEVIK.Activation.API.Confirmation;

namespace Huxley.Activation.ClientUtils
{
    public class ActivationServiceUtil : IActivationServiceUtil
    {
        private const int InvalidSerial = 1;
        private const int UnregisteredSerial = 2;

        public ActivationResponse SendActivateMessage(string serviceAddress, int timeout, ActivationRequest request)
        {
            if (string.IsNullOrWhiteSpace(serviceAddress))
            {
                throw new HuxleyActivationClientException("No activation service address.");
            }
            return new ActivationResponse
            {
                ResponseCode = request == null || string.IsNullOrWhiteSpace(request.SerialNumber) ? InvalidSerial : UnregisteredSerial,
                ResponseId = Guid.NewGuid().ToString("N"),
                Loken = null
            };
        }
    }
}
