using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using System;
using VALNEVIK.Huxley.API.Services.Entities;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    /// <summary>Exports the cards of one kind [Customer, Supplier, Employee or Personal] with the Identifiers, the postcode
    /// and the custom list values asked for (an empty postcode or a value 0 asks for nothing).</summary>
    [RegisterProfiledType(typeof(ICardExportService))]
    public class CardExportService : ExportServiceBase<ICard>, ICardExportService
    {
        public CardExportService(ICompanyFile cf) : base(cf)
        {
        }

        protected override IEnumerable<ICard> GetRecords(object[] criterias)
        {
            var cards = CompanyFile.Application.CreateService<ICardService>(CompanyFile).GetAllItems();
            if (criterias.Length < 6)
                return cards;
            var kind = (CardType)Enum.Parse(typeof(CardType), (string)criterias[0]);
            var postcode = criterias[2] as string;
            var values = criterias.Skip(3).Cast<int>().Where(v => v != 0).ToList();
            return cards.Where(c => c.Type == kind
                                    && HasIdentifiers(c, criterias[1])
                                    && (string.IsNullOrEmpty(postcode) || c.Addresses.Values.Any(a => a != null && a.PostalCode == postcode))
                                    && values.All(v => c.CustomListValues.Contains(v)));
        }
    }
}
