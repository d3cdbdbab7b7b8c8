namespace VALNEVIK.Huxley.Services.Tax
{
	/// <summary>
	/// Represents a container of tax code id, total amount pair
	/// </summary>
	internal class TaxCodeAmountPair
	{
		/// <summary>
		/// Pairs a tax code id with the total amount accumulated for it.
		/// </summary>
		public int TaxCodeId;
		public decimal TotalAmount;
	}
}
