using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A professional line of a sale: an amount for work done.</summary>
    public class SaleEventProfessionalLine : SaleEventFinancialLine, ISaleEventProfessionalLine
    {

    }
}
