// Stand-in for the activation client library: the activation server could not be reached.
using System;

namespace Huxley.Activation.ClientUtils
{
    public class HuxleyActivationClientException : Exception
    {
        public HuxleyActivationClientException(string message)
            : base(message)
        {
        }
    }
}
