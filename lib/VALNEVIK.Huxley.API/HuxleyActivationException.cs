using System;

namespace VALNEVIK.Huxley.API
{
    /// <summary>
    /// Activation, confirmation or licence verification failed.
    /// </summary>
    public class HuxleyActivationException : HuxleyApplicationException
    {
        public HuxleyActivationException(ExceptionCodes code)
            : base(code)
        {
        }

        public HuxleyActivationException(ExceptionCodes code, string message)
            : base(code, message)
        {
        }

        public HuxleyActivationException(ExceptionCodes code, Exception innerException)
            : base(code, innerException)
        {
        }

        /// <summary>
        /// The message with the values it names ({0}, {1}...) filled in; the values are kept in Arguments.
        /// </summary>
        public HuxleyActivationException(ExceptionCodes code, string message, params object[] arguments)
            : base(code, arguments == null || arguments.Length == 0 ? message : string.Format(message + " ({0})", string.Join(", ", arguments)))
        {
            Arguments = arguments;
        }

        public ExceptionCodes ExceptionCode => Code;

        public object[] Arguments { get; }
    }
}
