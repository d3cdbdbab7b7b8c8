using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Core.Validation;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEvent;
using VALNEVIK.Huxley.Services.Core;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
	/// <summary>
	/// This is a base class for Identifier Sequence Service
	/// This class handles the logic to increment sequence IDs based on
	/// the Identifier Sequence
	/// @concreteclass
	/// </summary>
	/// <typeparam name="TAggregateRoot">Our external business object type.</typeparam>
	/// <typeparam name="TINT">Our internal business object type.</typeparam>
	public class IdentifierSequenceServiceBase<TAggregateRoot, TINT> : BusinessObjectService<TAggregateRoot, TINT>
		where TAggregateRoot : class, IAggregateRoot
		where TINT : TAggregateRoot, ICloneable<TINT>
	{
		/// <summary>
		/// Creates a new IdentifierSequenceService.
		/// </summary>
		/// <param name="cf">A company file context object.</param>
		public IdentifierSequenceServiceBase(ICompanyFile cf)
			: base(cf)
		{
		}

		/// <summary>
		/// Returns formatted value using type's formatSpecifier
		/// </summary>
		/// <returns>A formatted value based on type's formatSpecifier, e.g. "INV-0000001".</returns>
		protected string GetFormattedValue(ISAPIIdentifierSequence identifierSeq, long nextValue)
		{
			// A value past MaxValue wraps to 1 before it is formatted.
			nextValue = GetValidNextNumber(nextValue, identifierSeq.MaxValue);

			// A null prefix is treated as empty, and surrounding whitespace is trimmed.
			string prefix = identifierSeq.Prefix ?? string.Empty;

			// Example: prefix "INV-" with format "0000000" and value 1 gives "INV-0000001".
			return string.Format("{0}{1}", prefix.Trim(), nextValue.ToString(identifierSeq.FormatSpecifier));
			
		}

		/// <summary>
		/// Return the in-range next number
		/// </summary>
		/// <param name="nextValue">The next value for that specific event type</param>
		/// <param name="maxValue">The maximum value for that specific event type</param>
		/// <returns>Returns the nextValue if nextValue is in range, otherwise returns 1</returns>
		protected long GetValidNextNumber(long nextValue, long maxValue)
		{
			// Values equal to maxValue are still valid; only values strictly greater wrap.
			// Example: maxValue 999 turns 1000 into 1, while 999 stays 999.
			return nextValue > maxValue ? 1L : nextValue;
		}

		/// <summary>
		/// Gets the repository.
		/// </summary>
		/// <value>The repository.</value>
		protected ISequenceNumberRepository SequenceNumberRepository
		{
			get { return (ISequenceNumberRepository)this.CompanyFile.RepositoryFactory.GetRepository<ISAPISequenceNumber>(); }
		}

	}

}
