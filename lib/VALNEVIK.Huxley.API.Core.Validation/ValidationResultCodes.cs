using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.API.Core.Validation
{
    /// <summary>
    /// The result codes that carry a meaning of their own.
    /// </summary>
    public static class ValidationResultCodes
    {
        public const VALNEVIK.Huxley.ValidationFramework.ValidationCodes Success = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.Success;
    }
}
