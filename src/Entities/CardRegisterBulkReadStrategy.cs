/*
 * Bulk reader for card register values. Its TryGetItemsBulk override passes the requested keys,
 * together with the company file taken from the context, to the repository it was given, and
 * returns whatever items that repository finds.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Core;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Entities
{
    using Huxley.BusinessLayer.API;
    using Huxley.BusinessLayer.API.Repositories;

    public class CardRegisterBulkReadStrategy : PeriodicValueServiceReadStrategy<ICardRegister, ISAPICardRegister, CardRegisterKey>
    {
        /// <summary>
        /// Public setter, so the repository can be replaced after construction.
        /// </summary>
        public ICardRegisterRepository Repository { get; set; }

        public CardRegisterBulkReadStrategy(ICardRegisterRepository repository)
        {
            this.Repository = repository;
        }

        protected override IEnumerable<ICardRegister> TryGetItemsBulk(
            IPeriodicValueServiceContext context, IList<CardRegisterKey> keys)
        {
            return this.Repository.TryGetItemsBulk(context.CompanyFile, keys);
        }
    }
}
