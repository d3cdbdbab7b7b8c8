namespace VALNEVIK.Huxley.API.Core.Validation
{
    /// <summary>
    /// The codes of the sale template financial line rules.
    /// </summary>
    public static class AR00209Codes
    {
        public const VALNEVIK.Huxley.ValidationFramework.ValidationCodes SaleEvtFrmTmpInputTaxedCodeNotAllowedE = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.SaleEvtFrmTmpInputTaxedCodeNotAllowedE;

        public const VALNEVIK.Huxley.ValidationFramework.ValidationCodes SaleEvtFrmTmpIncomeAccRequiredE = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.SaleEvtFrmTmpIncomeAccRequiredE;
    }
}
