namespace VALNEVIK.Huxley.API.Services.Core
{
    /// <summary>
    /// The published side of IBusinessObjectServiceBase.
    /// </summary>
    public interface IIntBusinessObjectServiceBase : IBusinessObjectServiceBase
    {
    }
}
