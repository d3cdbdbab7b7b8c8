using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line that adjusts the tax-inclusive total of a sale.</summary>
    public class SaleEventAdjustmentLine : SaleEventFinancialLine, ISaleEventAdjustmentLine
    {

    }
}
