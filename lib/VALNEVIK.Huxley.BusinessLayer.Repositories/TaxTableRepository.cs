using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The tax scales of a company file, read with their bands. An update saves the bands as they now are.
    /// </summary>
    public class TaxTableRepository : RepositoryBase<TaxTable, ISAPITaxTable>, ITaxTableRepository
    {
        private const string WithholdingVariation = "Withholding Variation";

        public override IQueryable<ISAPITaxTable> GetAllItemsE(IUnitOfWork uow)
        {
            return Scales(uow);
        }

        public override IEnumerable<ISAPITaxTable> GetMultipleItemsById(IUnitOfWork uow, IEnumerable<int> ids)
        {
            var list = ids.ToList();
            return Scales(uow).Where(t => list.Contains(t.RecordID)).ToList();
        }

        public override ISAPITaxTable GetItemById(IUnitOfWork uow, int id)
        {
            return Scales(uow).FirstOrDefault(t => t.RecordID == id);
        }

        public override void Update(IUnitOfWork uow, ISAPITaxTable item)
        {
            var table = (TaxTable)item;
            var kept = table.Lines.Select(l => l.RecordID).Where(id => id != 0).ToList();
            var context = (HuxleyDataContext)uow;
            foreach (var removed in context.GetTable<TaxTableLine>().Where(l => l.TaxTableId == table.RecordID && !kept.Contains(l.RecordID)).ToList())
            {
                context.Remove(removed);
            }
            base.Update(uow, item);
        }

        public ITaxTableLine GetNewLine()
        {
            return new TaxTableLine();
        }

        /// <summary>
        /// The scale of that name; with a revision date, only the scale loaded for that revision.
        /// </summary>
        public ITaxTable GetTaxTableByDescription(IUnitOfWork uow, string description, DateTime? revisionDate)
        {
            var query = Scales(uow).Where(t => t.Description == description);
            if (revisionDate.HasValue)
            {
                var date = revisionDate.Value;
                query = query.Where(t => t.RevisionDate == date);
            }
            return query.FirstOrDefault();
        }

        /// <summary>
        /// The revision of the loaded tax tables, which the withholding variation scale carries.
        /// </summary>
        public DateTime? GetRevisionDate(IUnitOfWork uow)
        {
            return Table(uow).Where(t => t.Description == WithholdingVariation).Select(t => (DateTime?)t.RevisionDate).FirstOrDefault();
        }

        private static IQueryable<TaxTable> Scales(IUnitOfWork uow)
        {
            return Table(uow).Include(t => t.Lines);
        }
    }
}
