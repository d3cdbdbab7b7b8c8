using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>The freight charged on a sale.</summary>
    public class SaleEventFreightLine : SaleEventFinancialLine, ISaleEventFreightLine
    {

    }
}
