namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// Told how far a long piece of work has come.
    /// </summary>
    public delegate void PercentCompleteEventHandler(object sender, PercentCompleteEventArgs e);
}
