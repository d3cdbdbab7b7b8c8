namespace VALNEVIK.Huxley.API.Entities.Notification
{
    /// <summary>
    /// The kind of document an email sends.
    /// </summary>
    public enum EmailResourceType
    {
        Invoice,
        Quote,
        Order,
        Statement,
        Remittance,
        PaySlip,
        Other
    }
}
