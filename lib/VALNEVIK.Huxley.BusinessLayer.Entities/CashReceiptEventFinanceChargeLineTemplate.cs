using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The finance charge line of a receive money template.
    /// </summary>
    public class CashReceiptEventFinanceChargeLineTemplate : CashReceiptEventLineTemplate, ICashReceiptEventFinanceChargeLineTemplate
    {
    }
}
