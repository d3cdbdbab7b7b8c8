/*
 * Saves and reads periodic-value aggregates for a company file. The bulk Update opens a unit of
 * work, attaches existing items, then routes each item to InsertItem or UpdateItem by IsNew. Both
 * paths validate first, run their hook, and write through the repository cast to
 * IPeriodicValueRepository, and the unit of work is submitted once at the end. Reads go to a
 * replaceable read strategy, which receives this service as IPeriodicValueServiceContext so it can
 * reach the repository and the company file.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework;
using VALNEVIK.Huxley.ProductManagement.Core;
using VALNEVIK.Huxley.ProductManagement.Tp.Common;
using VALNEVIK.Huxley.Services.API.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using ApiCore = VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.Core
{
	public class PeriodicValueService<TAggregateRoot, TSapi, TKey> : BusinessObjectService<TAggregateRoot, TSapi>, IPeriodicValueServiceContext
		where TAggregateRoot : class, IAggregateRoot
		where TSapi : TAggregateRoot, ICloneable<TSapi>
	{
		private IPeriodicValueServiceReadStrategy<TAggregateRoot, TSapi, TKey> _retrieveStrategyImplementation;

		public PeriodicValueService(ICompanyFile cf) : base(cf)
		{
			RetrieveStrategy = new PeriodicValueServiceReadStrategy<TAggregateRoot, TSapi, TKey>();
		}

		public IPeriodicValueServiceReadStrategy<TAggregateRoot, TSapi, TKey> RetrieveStrategy
		{
			get
			{
				return _retrieveStrategyImplementation;
			}
			set
			{
				SetStrategy(value);
			}
		}

		/// <summary>
		/// Rejects null so GetItems and GetItemByKey never call through a missing strategy.
		/// </summary>
		private void SetStrategy(IPeriodicValueServiceReadStrategy<TAggregateRoot, TSapi, TKey> value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			_retrieveStrategyImplementation = value;
		}

		public TAggregateRoot Update(TAggregateRoot item)
		{
			Update(new[] { item });
			return GetItemByKey(item);
		}

		/// <summary>
		/// Returns default here (null, given the class constraint), so the single-item Update
		/// returns null unless a derived class overrides this.
		/// </summary>
		public virtual TAggregateRoot GetItemByKey(TAggregateRoot item)
		{
			return default(TAggregateRoot);
		}

		public void Update(IEnumerable<TAggregateRoot> items)
		{
			using (IUnitOfWork unitOfWork = CompanyFile.GetNewUnitOfWork(false))
			{
				// Only existing items are attached to the unit of work; new items pass through as
				// given, and Concat puts all inserts before the updates.
				IEnumerable<TAggregateRoot> newItems = items.Where(t => t.IsNew);
				IEnumerable<TAggregateRoot> updatedItems = AttachItems(unitOfWork, items.Where(t => !t.IsNew));
				IEnumerable<TAggregateRoot> itemList = newItems.Concat(updatedItems);

				Update(unitOfWork, itemList);
				// Runs only after every item has been processed; a validation or repository
				// exception leaves the using block first, so SubmitChanges is never called.
				unitOfWork.SubmitChanges();
			}
		}
		public void Update(ApiCore.IDataSession ds, IEnumerable<TAggregateRoot> items, bool performValidation = true)
		{
			foreach (var update in items)
			{
				if (update.IsNew)
				{
					InsertItem(ds, update, performValidation);
				}
				else
				{
					UpdateItem(ds, update, performValidation);
				}
			}
		}

		public TAggregateRoot GetItemByKey(TKey key)
		{
			using (ApiCore.IDataSession ds = CompanyFile.GetNewUnitOfWork(true))
			{
				return GetItemByKey(ds, key);
			}
		}

		public IEnumerable<TAggregateRoot> GetItems(IEnumerable<TKey> keys)
		{
			return _retrieveStrategyImplementation.GetItems(this, keys);
		}

		public TAggregateRoot GetItemByKey(ApiCore.IDataSession ds, TKey key)
		{
			return _retrieveStrategyImplementation.GetItemByKey(this, ds, key);
		}

		/// <summary>
		/// Only results of Error severity block the insert; warnings pass. The caller's item is
		/// cast to TSapi and cloned, and the clone is hooked, stored and returned.
		/// HuxleyApplicationException is rethrown unchanged, while any other failure, such as a
		/// failed cast, is wrapped with ExceptionCodes.NotSpecified; validation exceptions are
		/// thrown before the try and are never wrapped.
		/// </summary>
		public override TAggregateRoot InsertItem(ApiCore.IDataSession ds, TAggregateRoot item, bool validateItem)
		{
			if (validateItem)
			{
				OnBeforeInsertValidation(ds, item);
				IEnumerable<IValidationResult> errors = PerformInsertValidation(ds, item);
				if (errors.Count(x => x.Severity == Severity.Error) > 0)
				{
					throw new HuxleyValidationException(errors);
				}
			}

			try
			{
				TSapi convertedItem = (TSapi)item;
				var insertItem = convertedItem.Clone();
				OnInsertItem(ds, insertItem);
				UpdateItemToRepository(ds, insertItem);
				return insertItem;
			}
			catch (HuxleyApplicationException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new HuxleyApplicationException(ExceptionCodes.NotSpecified, e);
			}
		}

		/// <summary>
		/// Unlike InsertItem, stores the caller's own object without cloning and does not wrap
		/// exceptions.
		/// </summary>
		private TAggregateRoot UpdateItem(ApiCore.IDataSession ds, TAggregateRoot item, bool validateItem)
		{
			if (validateItem)
			{
				OnBeforeUpdateValidation(ds, item);
				IEnumerable<IValidationResult> errors = PerformUpdateValidation(ds, item);
				if (errors.Count(x => x.Severity == Severity.Error) > 0)
				{
					throw new HuxleyValidationException(errors);
				}
			}
			OnUpdateItem(ds, item);
			UpdateItemToRepository(ds, item);
			return item;
		}

		private void UpdateItemToRepository(ApiCore.IDataSession ds, TAggregateRoot aggregate)
		{
			((IPeriodicValueRepository<TSapi, TKey>)Repository).Update(ds, (TSapi)aggregate);
		}

		/// <summary>
		/// Explicit implementations that hand the read strategy the repository and company file
		/// through the context interface.
		/// </summary>
		IRepositoryBase IPeriodicValueServiceContext.Repository
		{
			get { return Repository; }
		}

		ISAPICompanyFile IPeriodicValueServiceContext.CompanyFile
		{
			get { return CompanyFile; }
		}
	}
}
