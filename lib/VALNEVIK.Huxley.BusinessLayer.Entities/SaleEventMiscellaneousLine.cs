using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of a miscellaneous sale.</summary>
    public class SaleEventMiscellaneousLine : SaleEventFinancialLine, ISaleEventMiscellaneousLine
    {

    }
}
