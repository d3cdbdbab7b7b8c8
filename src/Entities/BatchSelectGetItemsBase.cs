/*
 * Loads many aggregate roots for a batch of keys with one SQL query and can add new items for keys
 * that no row matched. GetItems asks the subclass's PrepareCommand for the statement and its
 * values, binds the values by position, and runs the query through a unit of work. It turns each
 * row into an entity with ConvertEntity. When CreateNew is set, it then uses DifferPredicate to
 * find keys that no loaded entity matches and gets a new item for each one from the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities.ORMs.Dapper;
using VALNEVIK.Huxley.BusinessLayer.Entities.ORMs.PetaPoco;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.Core;

namespace VALNEVIK.Huxley.Services.Entities
{
	internal abstract partial class BatchSelectGetItemsBase<TAggregateRoot, TSapi, TKey> : PeriodicValueServiceReadStrategy<TAggregateRoot, TSapi, TKey>
		where TAggregateRoot : class, IAggregateRoot 
		where TSapi : TAggregateRoot, ICloneable<TSapi>
	{
		protected BatchSelectGetItemsBase()
		{
			// The DefaultValue attribute assigns nothing by itself, so this line is what makes
			// true the real default.
			CreateNew = true;
			// Allows creation of new items for the keys that don't have a corresponding entry in the database
		}

		[DefaultValue(true)]
		protected virtual bool CreateNew { get; set; }

		/// <summary>
		/// GetItems calls this once for every row returned, whatever CreateNew is set to.
		/// </summary>
		protected virtual TAggregateRoot ConvertEntity(dynamic dynamicObject)
		{
			throw new NotImplementedException("Should be implemented by the concerete class if CreateNew is true.");
		}

		/// <summary>
		/// A key gets a new item only when this test is false for every loaded entity.
		/// </summary>
		protected virtual Func<TAggregateRoot, bool> DifferPredicate(TKey key)
		{
			throw new NotImplementedException("Should be implemented by the concerete class if CreateNew is true.");
		}

		public override IEnumerable<TAggregateRoot> GetItems(IPeriodicValueServiceContext context, IEnumerable<TKey> keys)
		{
			List<TAggregateRoot> list;
			// The rows are fully copied into list before the unit of work is disposed.
			using (var uow = context.CompanyFile.GetNewUnitOfWork(true))
			{
				string sqlStatement;
				object[] values;
				PrepareCommand(keys, out sqlStatement, out values);

				// The unit of work must also implement IDynamicQueryContext, or this cast throws
				// InvalidCastException.
				var repo = (IDynamicQueryContext) uow;
				var dynamicEnumerable = repo.ExecuteQuery<dynamic>(sqlStatement, new DynamicQueryGetItemsValue(values));
				list = CreateFromDynamicRange(dynamicEnumerable);
				if (CreateNew)
				{
					// CreateDifferList is lazy and checks list again for each key, so items added
					// here are seen by later checks. keys is enumerated a second time here, so it
					// must be re-enumerable.
					var differList = CreateDifferList(keys, list);
					foreach (var key in differList)
						list.Add(((IPeriodicValueRepository<TSapi, TKey>)context.Repository).GetNewItem(key));
				}
			}
			return list;
		}

		private List<TAggregateRoot> CreateFromDynamicRange(IEnumerable<dynamic> dynObjects)
		{
			var ret = new List<TAggregateRoot>();
			foreach (var dyn in dynObjects)
				ret.Add(ConvertEntity(dyn));
			return ret;
		}

		private IEnumerable<TKey> CreateDifferList(IEnumerable<TKey> keys, IEnumerable<TAggregateRoot> list)
		{
			foreach (var key in keys)
			{		
				if (!list.Any(DifferPredicate(key)))
					yield return key;
			}
		}

		private class DynamicQueryGetItemsValue : DynamicParameters
		{
			public DynamicQueryGetItemsValue(object[] values)
			{
				for (int i = 0; i < values.Length; i++)
					Add(string.Concat("@", i.ToString()), values[i]);
			}
		}

		/// <summary>
		/// The length of the values array sets how many parameters are bound.
		/// </summary>
		protected abstract void PrepareCommand(IEnumerable<TKey> keys, out string sqlStatement, out object[] values);
	}
}
