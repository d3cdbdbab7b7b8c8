/*
 * Declares two serializable exceptions: one for a failed cloud file sync, which carries its inner
 * cause, and one for a cloud file creation timeout, which carries only a message.
 */
namespace VALNEVIK.Huxley.Services.Core
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class CloudFileSyncFailedException : System.Exception
    {
        public CloudFileSyncFailedException(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, as serializable exceptions require.
        /// </summary>
        protected CloudFileSyncFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class CreateCloudFileTimeoutException : Exception
    {
        public CreateCloudFileTimeoutException(string message) : base(message) { }

        protected CreateCloudFileTimeoutException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
