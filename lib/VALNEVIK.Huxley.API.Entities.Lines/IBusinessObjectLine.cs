using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of a business event.</summary>
    public interface IBusinessObjectLine : IBusinessObject
    {
    }
}
