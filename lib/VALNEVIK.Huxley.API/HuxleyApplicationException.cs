/*
 * Base exception that pairs an ExceptionCodes value with the message; every constructor sets Code,
 * either directly or by chaining to one that does.
 */
using System;

namespace VALNEVIK.Huxley.API
{
    /// <summary>
    /// An error of the business services, with its code.
    /// </summary>
    public class HuxleyApplicationException : Exception
    {
        /// <summary>
        /// With no message given, the code's enum name becomes the message.
        /// </summary>
        public HuxleyApplicationException(ExceptionCodes code)
            : this(code, code.ToString())
        {
        }

        public HuxleyApplicationException(ExceptionCodes code, string message)
            : base(message)
        {
            Code = code;
        }

        /// <summary>
        /// The message is the code's enum name; the inner exception is kept as the cause.
        /// </summary>
        public HuxleyApplicationException(ExceptionCodes code, Exception innerException)
            : base(code.ToString(), innerException)
        {
            Code = code;
        }

        /// <summary>
        /// Without a code, ApplicationError is used.
        /// </summary>
        public HuxleyApplicationException(string message)
            : this(ExceptionCodes.ApplicationError, message)
        {
        }

        /// <summary>
        /// Chains to the three-argument constructor, so Code becomes ApplicationError.
        /// </summary>
        public HuxleyApplicationException(string message, Exception innerException)
            : this(ExceptionCodes.ApplicationError, message, innerException)
        {
        }

        public HuxleyApplicationException(ExceptionCodes code, string message, Exception innerException)
            : base(message, innerException)
        {
            Code = code;
        }

        public ExceptionCodes Code { get; }

        /// <summary>
        /// Returns Code itself.
        /// </summary>
        public ExceptionCodes ExceptionCode => Code;
    }
}
