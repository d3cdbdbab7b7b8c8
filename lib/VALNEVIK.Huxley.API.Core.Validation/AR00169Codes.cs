/*
 * Gives two validation codes under this class's name; each constant equals the ValidationCodes
 * member of the same name, so callers can name them through this class.
 */
namespace VALNEVIK.Huxley.API.Core.Validation
{
    /// <summary>
    /// The codes of the sale financial line rules.
    /// </summary>
    public static class AR00169Codes
    {
        public const VALNEVIK.Huxley.ValidationFramework.ValidationCodes RecieveMoneyEvtIncParTaxCodeNotAvailG = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.RecieveMoneyEvtIncParTaxCodeNotAvailG;

        public const VALNEVIK.Huxley.ValidationFramework.ValidationCodes SaleEvtFinacLineIncomeAccountRequiredE = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.SaleEvtFinacLineIncomeAccountRequiredE;
    }
}
