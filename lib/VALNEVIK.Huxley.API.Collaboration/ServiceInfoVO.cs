namespace VALNEVIK.Huxley.API.Collaboration
{
    /// <summary>
    /// A service of the collaboration platform that a company file is linked to.
    /// </summary>
    public class ServiceInfoVO
    {
    }
}
