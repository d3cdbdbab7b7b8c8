using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>The line of a historical sale (an opening balance brought into the file).</summary>
    public class SaleEventHistoricalLine : SaleEventLineBase, ISaleEventHistoricalLine
    {

    }
}
