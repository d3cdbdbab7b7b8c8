namespace VALNEVIK.Huxley.API.Forms
{
    /// <summary>
    /// What a PayID is: an email address, an ABN or an Australian mobile number.
    /// </summary>
    public enum PayIdType
    {
        Email,
        ABN,
        AUMobileNumber
    }
}
