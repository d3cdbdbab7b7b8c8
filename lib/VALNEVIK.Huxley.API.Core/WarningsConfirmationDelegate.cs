namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// Asks the caller whether to go on despite the warnings in the arguments.
    /// </summary>
    public delegate void WarningsConfirmationDelegate(object sender, WarningsConfirmationEventArgs e);
}
