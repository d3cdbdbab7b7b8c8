namespace VALNEVIK.Huxley.Utilities.Cryptography
{
    /// <summary>
    /// How a user's password is hashed in the company file.
    /// </summary>
    public enum PasswordType
    {
        MD5 = 0,
        Sha2 = 1
    }
}
