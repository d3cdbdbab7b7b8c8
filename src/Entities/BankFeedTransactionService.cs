namespace VALNEVIK.Huxley.Services.Entities
{
	using VALNEVIK.Huxley.API.Configuration;
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Services.BankFeeds;
	using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
	using VALNEVIK.Huxley.BusinessLayer.Core;
	using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
	using VALNEVIK.Huxley.Services.API.EntityServices;
	using VALNEVIK.Huxley.Services.API.Entities;

	/// <summary>
	/// Registered for every product and compliance region, so a single implementation serves all
	/// company files.
	/// </summary>
	[RegisterProfiledType(typeof (ISAPIBankFeedTransactionService), ProductCode.Undefined, ComplianceRegion.Global)]
	public class BankFeedTransactionService : Core.BusinessObjectService<ISAPIBankFeedTransaction, ISAPIBankFeedTransaction>, ISAPIBankFeedTransactionService
	{
		/// <summary>
		/// Initializes the <see cref="BankFeedTransactionService" />class.
		/// </summary>
		/// <param name="cf">
		/// The company file.
		/// </param>
		public BankFeedTransactionService(ICompanyFile cf)
			: base(cf)
		{
		}

		/// <summary>
		/// Updates the status of the bank feed transactions with the given IDs.
		/// </summary>
		/// <param name="ds">
		/// The data session.
		/// </param>
		/// <param name="bankFeedTransactionId">
		/// The IDs of the bank feed transactions to update as an array.
		/// </param>
		/// <param name="status">
		/// The new status.
		/// </param>
		public void UpdateStatus(IDataSession ds, int[] bankFeedTransactionId, FeedTransactionStatus status)
		{
			// The casts assume the repository for this entity implements
			// IBankFeedTransactionRepository and that the session is a unit of work; either cast
			// throws InvalidCastException otherwise.
			var repo = CompanyFile.RepositoryFactory.GetRepository<ISAPIBankFeedTransaction>();
			((IBankFeedTransactionRepository)repo).UpdateStatus((IUnitOfWork)ds, bankFeedTransactionId, status);
		}
	}
}
