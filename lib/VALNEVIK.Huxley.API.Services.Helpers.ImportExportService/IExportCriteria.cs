/*
 * Holds the filters an export runs with. The helper service's GetNewExportCriterias creates the
 * object and its ExportFile call takes it back. Either date may be null. Each of the status and
 * journal enums it uses has an All choice.
 */
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Services.Helpers.ImportExportService
{
    public interface IExportCriteria : IDomainObject
    {
        DateTime? FromDate { get; set; }

        DateTime? ToDate { get; set; }

        ExportSaleRegisterType SaleStatus { get; set; }

        ExportPurchaseRegisterType PurchaseStatus { get; set; }

        int BalanceAsOfFY { get; set; }

        int BalanceAsOfMonth { get; set; }

        string Identifiers { get; set; }

        string Postcode { get; set; }

        SourceJournal SourceJournal { get; set; }

        DisbursementJournalType DisbursementJournalType { get; set; }

        ReceiptJournalType ReceiptJournalType { get; set; }

        int CustomListValue1 { get; set; }

        int CustomListValue2 { get; set; }

        int CustomListValue3 { get; set; }

        DateTime BalanceAsAt { get; set; }

        ThirteenPeriodOptions ThirteenPeriodOption { get; set; }
    }
}
