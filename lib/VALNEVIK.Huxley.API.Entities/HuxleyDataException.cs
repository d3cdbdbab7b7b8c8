using System;
using VALNEVIK.Huxley.API;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>Data handed to a service that cannot be processed (e.g. a journal line without an amount).</summary>
    public class HuxleyDataException : HuxleyApplicationException
    {
        public HuxleyDataException(ExceptionCodes code)
            : base(code)
        {
        }

        public HuxleyDataException(ExceptionCodes code, string message)
            : base(code, message)
        {
        }

        public HuxleyDataException(ExceptionCodes code, string format, params object[] args)
            : base(code, string.Format(format, args))
        {
        }
    }
}
