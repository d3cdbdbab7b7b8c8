namespace VALNEVIK.Huxley.Services.Core
{
	/// <summary>
	/// The accounts that have been linked to tax codes, mirrors the sapi enum
	/// </summary>
	public enum TaxCodeLinkedAccountType
	{
		/// <summary>
		/// Sales tax collected account - This link type is obsolete, use GST Collected instead
		/// </summary>
		SalesTaxCollected = 0, 
		/// <summary>
		/// GST/Tax Collected
		/// </summary>
		GSTCollected = 1,
		/// <summary>
		/// GST/Tax Paid
		/// </summary>
		GSTPaid = 2, 
		/// <summary>
		/// Import duty payable - This link type is obsolete, use GST Paid instead
		/// </summary>        
		ImportDutyPayable = 3, 
		/// <summary>
		/// Withholdings payable
		/// </summary>
		WithholdingsPayable = 4, 
		/// <summary>
		/// Tax withheld on acounting matches
		/// </summary>
		WithholdingCredits = 5, 
		/// <summary>
		/// ABN credits - This link type is obsolete, use withholding credits instead
		/// </summary>
		ABNCredits = 6, 
		/// <summary>
		/// ABN payable - This link type is obsolete, use withholding payable instead
		/// </summary>
		ABNPayable = 7, 
		/// <summary>
		/// Luxury Car Tax collected - This link type is obsolete, use GST Collected instead
		/// </summary>
		LuxuryCarTaxCollected = 8
	}
}
