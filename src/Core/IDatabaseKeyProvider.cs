/*
 * Declares a provider of key values built from a hash or a salt, and an enum naming the three key
 * kinds.
 */
namespace VALNEVIK.Huxley.Services.Core
{
    public interface IDatabaseKeyProvider
    {
        byte[] GetFingerPrintValue(byte[] hash);
        byte[] GetTamperValue(byte[] hash);
        byte[] GetEmailValue(string salt);
    }

    /// <summary>
    /// Values start at 1, so the default 0 names no key kind.
    /// </summary>
    public enum KeyDiscrimnator
    {
        TamperKey = 1,
        FingerprintKey = 2,
        EmailKey = 3
    }
}
