using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A professional line of a sale event: a dated amount for work done.
    /// </summary>
    public interface ISaleEventProfessionalLine : ISaleEventFinancialLine
    {

    }
}
