using System;

namespace VALNEVIK.Huxley.API
{
    /// <summary>
    /// A company file uses features that this application does not have.
    /// </summary>
    public class FeatureMismatchException : Exception
    {
        public FeatureMismatchException(string message)
            : base(message)
        {
        }
    }
}
