/*
 * Keeps a company file's payroll tax tables in step with tax table documents. A document is
 * fetched through a blob-backed retriever or parsed from a string, its raw data is stored as a
 * data row keyed by revision date, and its scale groups are written out as tax tables with lines,
 * plus a "Withholding Variation" table. Whether to load is decided by comparing the revision dates
 * and data versions of the stored data row and the tables, and IsTaxTablesValid compares stored
 * lines with a document's lines to decide on a forced reload. Most public methods open their own
 * unit of work, while the private load helpers write into the caller's unit of work and submit it.
 * Callers load tables from a document before saving its data row, because the load check reads the
 * previously stored data version.
 */
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU.TaxTableDataRetrievers;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Payroll;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.PayrollAU.TaxTableDataRetrievers;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.AzureBlob;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement
{
  [RegisterProfiledType(typeof (ITaxTableService), ProductCode.AccountRight, ComplianceRegion.AU)]
  [EndpointContract(typeof (IIntTaxTableService))]
  public class TaxTableService : BusinessObjectService<ITaxTable, ISAPITaxTable>, ISAPITaxTableService
  {
    /// <summary>
    /// Reads and writes the tax tables and their lines; the public constructor casts it from the
    /// base class repository.
    /// </summary>
    private readonly ITaxTableRepository _taxTableRepository;
    /// <summary>
    /// Holds raw tax table documents as data rows with revision date, data version and minimum
    /// product version; the lookups here expect at most one row per revision date.
    /// </summary>
    private readonly ITaxTableDataRepository _taxTableDataRepository;
    /// <summary>
    /// Fetches tax table documents for a date from outside the company file; used when stored data
    /// is missing, outdated or invalid and retrieval is allowed.
    /// </summary>
    private readonly ITaxTableDataRetriever _taxTableDataRetriever;
    /// <summary>
    /// Turns stored raw data back into a document; the public constructor also passes this same
    /// instance to the retriever.
    /// </summary>
    private readonly IPay2ValnevikParser _pay2ValnevikParser;

    /// <summary>
    /// Builds every collaborator from the company file and its configuration.
    /// </summary>
    public TaxTableService(ICompanyFile cf)
      : base(cf)
    {
      // Must be assigned before InitializeTaxTableDataRetriever runs, because that method passes
      // this field to the retriever; reversing the order would hand it a null parser.
      _pay2ValnevikParser = new SignedXmlTaxTableParser();
      _taxTableRepository = (ITaxTableRepository) Repository;
      _taxTableDataRepository = (ITaxTableDataRepository) CompanyFile.RepositoryFactory.GetRepository<ISAPITaxTableData>();
      _taxTableDataRetriever = InitializeTaxTableDataRetriever(cf);
    }

    /// <summary>
    /// Takes every collaborator from the caller instead of building them, so nothing here reads
    /// configuration or creates a blob client.
    /// </summary>
    internal TaxTableService(ICompanyFile cf, ITaxTableRepository taxTableRepository, ITaxTableDataRepository taxTableDataRepository, ITaxTableDataRetriever taxTableDataRetriever, IPay2ValnevikParser pay2ValnevikParser)
      : base(cf)
    {
      _taxTableRepository = taxTableRepository;
      _taxTableDataRepository = taxTableDataRepository;
      _taxTableDataRetriever = taxTableDataRetriever;
      _pay2ValnevikParser = pay2ValnevikParser;
    }

    private ITaxTableDataRetriever InitializeTaxTableDataRetriever(ICompanyFile cf)
    {
      // The retriever gets a new blob client, the shared parser, the container URL from
      // configuration and the running application version.
      return (ITaxTableDataRetriever) new BlobClientTaxTableDataRetriever(new BlobClient(), _pay2ValnevikParser, cf.Application.ConfigurationSettings.TaxTableContainerUrl, ((ICompanyFile) CompanyFile).Application.Version);
    }

    /// <summary>
    /// Lists tables for display: "HELP" tables are dropped, "FS" names become "STSL" unless that
    /// name already exists, "Working Holiday Maker" gains " - Registered" unless that name already
    /// exists, and the result is sorted by description.
    /// </summary>
    public IEnumerable<ITaxTable> GetAllFilteredAndRemappedTaxTables()
    {
      IEnumerable<ITaxTable> source = GetAllItems();
      // Only the result drops "HELP" tables; source still holds them, so they still count as
      // existing STSL descriptions below.
      IEnumerable<ITaxTable> taxTables = source.Filter(x => !x.Description.Contains("HELP"));
      IEnumerable<string> existingSTSLDescription = source.Filter(x => x.Description.Contains("STSL")).Map(x => x.Description);
      Func<ITaxTable, bool> predicate = (Func<ITaxTable, bool>) (x => x.Description == "Working Holiday Maker - Registered");
      ITaxTable existingWHMRegistered = source.FirstOrDefault(predicate);
      return taxTables.Map(x =>
      {
        // Replace swaps every "FS" in the text; for example "Tax Free Threshold + FS" becomes "Tax
        // Free Threshold + STSL".
        string stslDescription = x.Description.Replace("FS", "STSL");
        string str = existingSTSLDescription.FirstOrDefault(y => y == stslDescription);
        if (x.Description.Contains("FS"))
        {
          // If a table already carries the STSL name, the FS table is dropped so the listing shows
          // that name once; otherwise the FS table takes the STSL name.
          if (str != null)
            return (ITaxTable) null;
          // The description is changed on the item returned by GetAllItems itself; this method
          // makes no copy of it.
          x.Description = stslDescription;
        }
        if (x.Description != "Working Holiday Maker")
          return x;
        // Same rule as for FS: an existing registered table wins and the plain one is dropped
        // rather than shown twice.
        if (existingWHMRegistered != null)
          return (ITaxTable) null;
        x.Description += " - Registered";
        return x;
      }).Filter(x => x != null).OrderBy(a => a.Description).ToList();
    }

    /// <summary>
    /// AddTaxTable asks for one such line per document row.
    /// </summary>
    public ITaxTableLine GetNewLine()
    {
      return this._taxTableRepository.GetNewLine();
    }

    public void SaveTaxTableData(TaxTableDocument taxTableDocument)
    {
      // A null document returns before any unit of work is opened.
      if (taxTableDocument == null)
        return;
      using (IUnitOfWork unitOfWork = CompanyFile.GetNewUnitOfWork(false))
      {
        List<ISAPITaxTableData> list = ((IRepository<ISAPITaxTableData>) _taxTableDataRepository).GetAllItemsE(unitOfWork).ToList();
        TaxTableData newTaxTableData = CreateTaxTableData(taxTableDocument);
        bool isStored = false;
        bool isChanged = false;
        // SingleOrDefault throws when two stored rows share the revision date.
        ISAPITaxTableData entity = list.SingleOrDefault((Func<ISAPITaxTableData, bool>) (a => a.RevisionDate == newTaxTableData.RevisionDate));
        if (entity != null)
        {
          isStored = true;
          // Example: stored DataVersion 2 and document version 3 counts as changed; with equal
          // versions, the row is updated only when the string hash of the data differs.
          isChanged = entity.DataVersion < newTaxTableData.DataVersion || entity.Data.GetHashCode() != newTaxTableData.Data.GetHashCode();
        }
        if (!isStored)
          ((IRepository<ISAPITaxTableData>) _taxTableDataRepository).Insert(unitOfWork, (ISAPITaxTableData) newTaxTableData);
        else if (isChanged)
        {
          // Every column is copied, including RevisionDate, which already matches the new value.
          entity.MinProductMajorVersion = newTaxTableData.MinProductMajorVersion;
          entity.MinProductMinorVersion = newTaxTableData.MinProductMinorVersion;
          entity.DataVersion = newTaxTableData.DataVersion;
          entity.FormatVersion = newTaxTableData.FormatVersion;
          entity.RevisionDate = newTaxTableData.RevisionDate;
          entity.Data = newTaxTableData.Data;
          ((IRepository<ISAPITaxTableData>) _taxTableDataRepository).Update(unitOfWork, entity);
        }
        // Submitted even when nothing was inserted or updated.
        unitOfWork.SubmitChanges();
      }
    }

    public ITaxTable GetTaxTableByDescription(string description)
    {
      // Passes no revision date, leaving the choice of revision to the repository.
      return this.GetTaxTableByDescription(description, new DateTime?());
    }

    public ITaxTable GetTaxTableByDescription(string description, DateTime? revisionDate)
    {
      // The unit of work is disposed as soon as the repository call returns.
      using (IDataSession uow = CompanyFile.GetNewUnitOfWork(true))
        return this._taxTableRepository.GetTaxTableByDescription((IUnitOfWork) uow, description, revisionDate);
    }

    /// <summary>
    /// Returns false only for a null document; a non-null document returns true whether or not the
    /// tables were reloaded.
    /// </summary>
    public bool LoadTaxTableDocumentToTaxTables(TaxTableDocument taxTableDocument)
    {
      if (taxTableDocument == null)
        return false;
      TaxTableVersion taxTableVersion = taxTableDocument.Header.TaxTableVersion;
      DateTime documentRevisionDate = taxTableVersion.RevisionDate;
      using (IUnitOfWork unitOfWork = CompanyFile.GetNewUnitOfWork(false))
      {
        // SingleOrDefault throws if more than one data row has this revision date.
        ISAPITaxTableData entity = ((IRepository<ISAPITaxTableData>) _taxTableDataRepository).GetAllItemsE(unitOfWork).SingleOrDefault((Func<ISAPITaxTableData, bool>) (a => a.RevisionDate == documentRevisionDate));
        // Loading is the default; it is skipped only when a data row, the tables and the document
        // all share the revision date and the stored data version is not lower than the
        // document's.
        bool isLoadNeeded = true;
        if (entity != null)
        {
          DateTime? tablesRevisionDate = _taxTableRepository.GetRevisionDate(unitOfWork);
          DateTime dateTime = documentRevisionDate;
          // Nonzero only when the tables have a revision date equal to the document's; a null
          // table revision date leaves isLoadNeeded true.
          if ((tablesRevisionDate.HasValue ? (tablesRevisionDate.GetValueOrDefault() == dateTime ? 1 : 0) : 0) != 0)
          {
            int dataVersion = entity.DataVersion;
            taxTableVersion = taxTableDocument.Header.TaxTableVersion;
            int version = taxTableVersion.Version;
            // Example: stored version 2 and document version 3 gives true; 3 and 3 gives false.
            // Callers save the data row after this method, so the stored version here is the one
            // from before this document.
            isLoadNeeded = dataVersion < version;
          }
        }
        // ForceLoadTaxTablesForDate submits this unit of work itself.
        if (isLoadNeeded)
          this.ForceLoadTaxTablesForDate(unitOfWork, taxTableDocument);
      }
      return true;
    }

    private void ForceLoadTaxTablesForDate(IUnitOfWork uow, TaxTableDocument taxTableDocument)
    {
      if (taxTableDocument == null)
        return;
      TaxTableVersion taxTableVersion = taxTableDocument.Header.TaxTableVersion;
      DateTime revisionDate = taxTableVersion.RevisionDate;
      // Tables are read once before any insert, so a table inserted later in this loop is not in
      // the list and a second group with the same description would insert another table.
      List<ISAPITaxTable> list = _taxTableRepository.GetAllItemsE(uow).ToList();
      ISAPITaxTable entity = list.FirstOrDefault((Func<ISAPITaxTable, bool>) (t => t.Description == "Withholding Variation"));
      // The Withholding Variation table gets the document's revision date but no lines;
      // IsTaxTablesValid checks its revision date first.
      this.AddWithholdingVariationSpecialTaxTable(uow, revisionDate, entity);
      foreach (TaxTableSetupObjectGroup tableSetUpObject in taxTableDocument.TaxTableSetUpObjects)
      {
        string description = tableSetUpObject.GetDescription();
        // SingleOrDefault throws if two stored tables share the description.
        this.AddTaxTable(uow, revisionDate, tableSetUpObject, list.SingleOrDefault((Func<ISAPITaxTable, bool>) (t => t.Description == description)), description);
      }
      uow.SubmitChanges();
    }

    public bool LoadTaxTableDataForDate(DateTime date, bool retrieveTaxTableDataIfUnavailable = true)
    {
      using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
      {
        Version version = ((ICompanyFile) CompanyFile).Application.Version;
        // The repository picks the stored row for this date and the running application version;
        // null means there is none.
        ISAPITaxTableData taxTableDataForDate = _taxTableDataRepository.GetTaxTableDataForDate(uow, date, version);
        if (retrieveTaxTableDataIfUnavailable)
        {
          try
          {
            // With a stored row, the retriever is asked only for a document newer than that row's
            // revision date and data version; without one, for any document that covers the date.
            TaxTableDocument tableDocumentTable = taxTableDataForDate != null ? _taxTableDataRetriever.GetTaxTableDocumentForDateIfNewer(date, taxTableDataForDate.RevisionDate, taxTableDataForDate.DataVersion, version) : _taxTableDataRetriever.GetTaxTableDocumentForDate(date);
            // Null means nothing newer or nothing found, and the stored tables stay as they are.
            if (tableDocumentTable == null)
              return false;
            // Tables are loaded before the data row is saved because the load check compares
            // against the stored data version; each call opens its own unit of work instead of
            // using uow.
            LoadTaxTableDocumentToTaxTables(tableDocumentTable);
            this.SaveTaxTableData(tableDocumentTable);
            return true;
          }
          catch (HuxleyServiceException )
          {
            // Service exceptions pass through unchanged; any other failure is wrapped as
            // TaxTableDataRetrievalFailed, with the original as the inner exception.
            throw;
          }
          catch (Exception ex1)
          {
            throw new HuxleyServiceException(ExceptionCodes.TaxTableDataRetrievalFailed, ex1);
          }
        }
        else
        {
          try
          {
            if (taxTableDataForDate == null)
              throw new HuxleyServiceException(ExceptionCodes.TaxTableDataNotAvailable);
            // Parsing here only makes invalid stored data surface as an exception; the parsed
            // document is not kept and no tables are loaded.
            _pay2ValnevikParser.Parse(taxTableDataForDate.Data);
            return false;
          }
          catch (Exception ex1)
          {
            throw ex1;
          }
        }
      }
    }

    /// <summary>
    /// Returns the revision date whose tables were written, or null when the tables already matched
    /// the stored document or the retriever found nothing.
    /// </summary>
    public DateTime? LoadTaxTableForDate(DateTime date, bool retrieveTaxTableDataIfUnavailable = true)
    {
      using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
      {
        Version version = ((ICompanyFile) CompanyFile).Application.Version;
        ISAPITaxTableData taxTableDataForDate = _taxTableDataRepository.GetTaxTableDataForDate(uow, date, version);
        // Stored data is missing: download it when allowed, otherwise fail with
        // TaxTableDataNotAvailable.
        if (taxTableDataForDate == null)
        {
          if (retrieveTaxTableDataIfUnavailable)
            return this.RetrieveAndLoadTaxTablesForDate(uow, date);
          throw new HuxleyServiceException(ExceptionCodes.TaxTableDataNotAvailable);
        }
        TaxTableDocument taxTableDocument;
        try
        {
          taxTableDocument = _pay2ValnevikParser.Parse(taxTableDataForDate.Data);
        }
        catch (HuxleyServiceException ex1)
        {
          // Invalid stored data is replaced by a fresh download when retrieval is allowed; any
          // other exception code propagates.
          if (ex1.ExceptionCode == ExceptionCodes.TaxTableDataInvalid && retrieveTaxTableDataIfUnavailable)
            return this.RetrieveAndLoadTaxTablesForDate(uow, date);
          throw ex1;
        }
        catch (Exception ex1)
        {
          throw ex1;
        }
        // The tables are rewritten from the stored document only when they no longer match it line
        // for line.
        if (!this.IsTaxTablesValid(uow, taxTableDocument))
        {
          this.ForceLoadTaxTablesForDate(uow, taxTableDocument);
          // The revision date comes from the stored data row.
          return new DateTime?(taxTableDataForDate.RevisionDate);
        }
      }
      return new DateTime?();
    }

    /// <summary>
    /// Calls LoadTaxTableForDate with retrieval allowed and turns any exception into false with a
    /// null revisionDate.
    /// </summary>
    public bool TryLoadTaxTable(DateTime date, out DateTime? revisionDate)
    {
      try
      {
        // True with a null revisionDate means nothing needed loading or the retriever found
        // nothing.
        revisionDate = LoadTaxTableForDate(date);
        return true;
      }
      catch(Exception ex)
      {
        revisionDate = new DateTime?();
        return false;
      }
    }

    private DateTime? RetrieveAndLoadTaxTablesForDate(IUnitOfWork uow, DateTime date)
    {
      TaxTableDocument taxTableDocument;
      try
      {
        // No version check is made here: whatever document covers the date is fetched.
        taxTableDocument = _taxTableDataRetriever.GetTaxTableDocumentForDate(date);
      }
      catch (HuxleyServiceException )
      {
        throw;
      }
      catch (Exception ex1)
      {
        throw new HuxleyServiceException(ExceptionCodes.TaxTableDataRetrievalFailed, ex1);
      }
      // Nothing found: nothing is saved or loaded, and the caller gets null.
      if (taxTableDocument == null)
        return new DateTime?();
      // The data row is saved through its own unit of work; the tables then go into uow, which
      // ForceLoadTaxTablesForDate submits.
      SaveTaxTableData(taxTableDocument);
      ForceLoadTaxTablesForDate(uow, taxTableDocument);
      TaxTableVersion taxTableVersion = taxTableDocument.Header.TaxTableVersion;
      // Reports the revision date from the downloaded document's header.
      return new DateTime?(taxTableVersion.RevisionDate);
    }

    public bool IsTaxTablesValid(TaxTableDocument taxTableDocument)
    {
      using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
        return this.IsTaxTablesValid(uow, taxTableDocument);
    }

    /// <summary>
    /// True only when the Withholding Variation table and every document group have a stored table
    /// with the document's revision date, and each group's lines match.
    /// </summary>
    private bool IsTaxTablesValid(IUnitOfWork uow, TaxTableDocument taxTableDocument)
    {
      IEnumerable<ISAPITaxTable> allItemsE = _taxTableRepository.GetAllItemsE(uow);
      ISAPITaxTable isapiTaxTable = allItemsE.FirstOrDefault((Func<ISAPITaxTable, bool>) (t => t.Description == "Withholding Variation"));
      TaxTableVersion taxTableVersion;
      // Without a Withholding Variation table the tables count as not loaded.
      if (isapiTaxTable == null)
        return false;
      DateTime variationRevisionDate = ((ITaxTable) isapiTaxTable).RevisionDate;
      taxTableVersion = taxTableDocument.Header.TaxTableVersion;
      if (variationRevisionDate != taxTableVersion.RevisionDate)
        return false;
      // If the document has no groups, the result is true once the Withholding Variation table
      // matches.
      foreach (TaxTableSetupObjectGroup tableSetUpObject in taxTableDocument.TaxTableSetUpObjects)
      {
        string description = tableSetUpObject.GetDescription();
        // FirstOrDefault takes the first match if two tables share a description.
        ISAPITaxTable isapiTaxTable1 = allItemsE.FirstOrDefault((Func<ISAPITaxTable, bool>) (t => t.Description == description));
        IList<Decimal> lowEnds = tableSetUpObject.GetLowEnds();
        IList<Decimal> highEnds = tableSetUpObject.GetHighEnds();
        IList<Decimal> rates = tableSetUpObject.GetRates();
        IList<Decimal> amounts = tableSetUpObject.GetAmounts();
        if (isapiTaxTable1 != null)
        {
          DateTime revisionDate = ((ITaxTable) isapiTaxTable1).RevisionDate;
          taxTableVersion = taxTableDocument.Header.TaxTableVersion;
          if (revisionDate == taxTableVersion.RevisionDate)
          {
            IList<ITaxTableLine> taxLines = ((ITaxTable) isapiTaxTable1).TaxLines;
            // The stored lines are compared with the document's lines as whole rows, ignoring
            // order. All four columns of a line must match together, and missing, extra or
            // duplicated lines are detected. Document rows are built by low-end count, as on load.
            IEnumerable<Tuple<Decimal, Decimal, Decimal, Decimal>> storedLines = taxLines.Select(x => Tuple.Create(x.LowEnd, x.HighEnd, x.TaxRate, x.TaxAmount)).OrderBy(x => x);
            IEnumerable<Tuple<Decimal, Decimal, Decimal, Decimal>> documentLines = Enumerable.Range(0, lowEnds.Count).Select(i => Tuple.Create(lowEnds[i], highEnds[i], rates[i], amounts[i])).OrderBy(x => x);
            // Tuples sort item by item, so both sides line up; for example stored rows (100, 200,
            // 0.1, 10) then (0, 100, 0, 0) equal the same document rows in reverse order.
            if (storedLines.SequenceEqual(documentLines))
              continue;
            return false;
          }
        }
        // Reached when the group has no stored table or the table has another revision date.
        return false;
      }
      return true;
    }

    /// <summary>
    /// Loads tables from a document string, then stores its raw data as a data row, in the order
    /// the load check needs.
    /// </summary>
    public void LoadTaxTable(string taxTableXmlAsString)
    {
      // The string goes through a file reader wrapping an XML parser that wraps a plain parser,
      // not through the signed XML parser used for stored data.
      TaxTableDocument taxTableDocument = new TaxTableFileReader((IPay2ValnevikParser) new XmlTaxTableParser((IPay2ValnevikParser) new PlainTaxTableParser())).Parse(taxTableXmlAsString);
      LoadTaxTableDocumentToTaxTables(taxTableDocument);
      SaveTaxTableData(taxTableDocument);
    }

    public bool IsTaxTableDataLoaded()
    {
      using (IUnitOfWork unitOfWork = CompanyFile.GetNewUnitOfWork(true))
        return _taxTableDataRepository.ItemCount(unitOfWork) > 0;
    }

    /// <summary>
    /// Reads the revision date recorded on the tax tables, not on the stored data rows.
    /// </summary>
    public DateTime? GetTaxTableRevisionDate(bool fromTaxTable = false)
    {
      using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
        return _taxTableRepository.GetRevisionDate(uow);
    }

    public int? GetTaxTableVersionByRevisionDate(DateTime revisionDate)
    {
      using (IUnitOfWork unitOfWork = CompanyFile.GetNewUnitOfWork(true))
      {
        int? nullable = new int?();
        // Exact revision date match; SingleOrDefault throws if two rows share it, and no row gives
        // null.
        ISAPITaxTableData entity = ((IRepository<ISAPITaxTableData>) _taxTableDataRepository).GetAllItemsE(unitOfWork).SingleOrDefault((Func<ISAPITaxTableData, bool>) (a => a.RevisionDate == revisionDate));
        if (entity != null)
          nullable = new int?(entity.DataVersion);
        return nullable;
      }
    }

    /// <summary>
    /// Moves employees off each retired table named in the mapping onto its target table, deletes
    /// the retired table, then renames the two Shearer tables; everything is submitted together at
    /// the end.
    /// </summary>
    public void RemoveFloodLevyTaxScales()
    {
      using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
      {
        Dictionary<string, string> floodLevyMapping = GetFloodLevyMapping();
        // The list is read once; later lookups and renames use these entities even after deletes.
        List<ISAPITaxTable> list = _taxTableRepository.GetAllItemsE(uow).ToList();
        ISAPIEmployeePayrollDetailsService payrollDetailsService = ((ICompanyFile) CompanyFile).Application.CreateService<ISAPIEmployeePayrollDetailsService>((ICompanyFile) CompanyFile);
        foreach (KeyValuePair<string, string> kvp in floodLevyMapping)
        {
          // SingleOrDefault throws if two tables share the retired description.
          ISAPITaxTable existingTaxTable = list.SingleOrDefault(a => a.Description == kvp.Key);
          if (existingTaxTable != null)
          {
            string mappedScaleDescription = kvp.Value;
            ISAPITaxTable mappedTaxTable = list.SingleOrDefault(a => a.Description == mappedScaleDescription);
            // Employees assigned to the retired table; each one is pointed at the mapped table.
            IEnumerable<IEmployeePayrollDetails> payrollDetails = payrollDetailsService.GetItemsByTaxTable((IDataSession) uow, existingTaxTable.Id);
            foreach (IEmployeePayrollDetails employeePayrollDetails in payrollDetails)
            {
              // A missing target only fails when someone is assigned: a retired table with no
              // employees is deleted even if its target is absent.
              if (mappedTaxTable == null)
                throw new HuxleyDataException(ExceptionCodes.ProvideValidValue, string.Format("Cannot find tax scale {0}. Move employees from {1} before loading tax tables", (object) mappedScaleDescription, (object) kvp.Key), new object[0]);
              employeePayrollDetails.TaxTableId = new int?(mappedTaxTable.Id);
              ((ISAPIBusinessObjectService<IEmployeePayrollDetails>) payrollDetailsService).UpdateItem((IDataSession) uow, employeePayrollDetails, false);
            }
            // The table is deleted only after its employees have been moved off it.
            this.DeleteItem((IDataSession) uow, existingTaxTable.Id);
          }
        }
        // The renames run after the mapping loop, so employees from "Horticultural Resident" and
        // "Horticultural Foreign Resident" land on the Shearer tables, found by their old names,
        // before these are renamed.
        ISAPITaxTable entity1 = list.SingleOrDefault(a => a.Description == "Shearer Resident");
        if (entity1 != null)
        {
          entity1.Description = "Shearer / Horticultural Resident";
          this.UpdateItem((IDataSession) uow, (ITaxTable) entity1);
        }
        ISAPITaxTable entity2 = list.SingleOrDefault(a => a.Description == "Shearer Foreign Resident");
        if (entity2 != null)
        {
          entity2.Description = "Shearer / Horticultural Foreign Resident";
          this.UpdateItem((IDataSession) uow, (ITaxTable) entity2);
        }
        uow.SubmitChanges();
      }
    }

    /// <summary>
    /// Maps retired table descriptions to their replacements; keys must stay distinct or the
    /// initializer throws, and several keys may share one target, as with the two "Tax Free
    /// Threshold" entries.
    /// </summary>
    private static Dictionary<string, string> GetFloodLevyMapping()
    {
      return new Dictionary<string, string>()
      {
        {
          "EX FL-No Tax Free Threshold",
          "No Tax Free Threshold"
        },
        {
          "EX FL-Tax Free Threshold",
          "Tax Free Threshold"
        },
        {
          "EX FL-Foreign Residents",
          "Foreign Resident"
        },
        {
          "EX FL-Full Medicare Exemption",
          "Full Medicare Exemption"
        },
        {
          "EX FL-Half Medicare Exemption",
          "Half Medicare Exemption"
        },
        {
          "EX FL-Tax Free Threshold/No LL",
          "Tax Free Threshold"
        },
        {
          "EX FL-No Tax Free Threshold + HELP",
          "No Tax Free Threshold + HELP"
        },
        {
          "EX FL-Tax Free Threshold + HELP",
          "Tax Free Threshold + HELP"
        },
        {
          "EX FL-Foreign Residents + HELP",
          "Foreign Resident + HELP"
        },
        {
          "EX FL-Full Medicare Exemption + HELP",
          "Full Medicare Exemption + HELP"
        },
        {
          "EX FL-Half Medicare Exemption + HELP",
          "Half Medicare Exemption + HELP"
        },
        {
          "EX FL-Tax Free Threshold/No LL + HELP",
          "Tax Free Threshold + HELP"
        },
        {
          "EX FL-No Tax Free Threshold + FS",
          "No Tax Free Threshold + FS"
        },
        {
          "EX FL-No Tax Free Threshold HELP + FS",
          "No Tax Free Threshold HELP + FS"
        },
        {
          "EX FL-Tax Free Threshold + FS",
          "Tax Free Threshold + FS"
        },
        {
          "EX FL-Tax Free Threshold HELP + FS",
          "Tax Free Threshold HELP + FS"
        },
        {
          "EX FL-Foreign Resident + FS",
          "Foreign Resident + FS"
        },
        {
          "EX FL-Foreign Resident HELP + FS",
          "Foreign Resident HELP + FS"
        },
        {
          "EX FL-Full Medicare Exemption + FS",
          "Full Medicare Exemption + FS"
        },
        {
          "EX FL-Full Medicare Exemption HELP + FS",
          "Full Medicare Exemption HELP + FS"
        },
        {
          "EX FL-Half Medicare Exemption + FS",
          "Half Medicare Exemption + FS"
        },
        {
          "EX FL-Half Medicare Exemption HELP + FS",
          "Half Medicare Exemption HELP + FS"
        },
        {
          "EX FL-Tax Free Threshold/No LL + FS",
          "Tax Free Threshold + FS"
        },
        {
          "EX FL-Tax Free Threshold/No LL HELP + FS",
          "Tax Free Threshold HELP + FS"
        },
        {
          "EX FL-Senior Single",
          "Senior Single"
        },
        {
          "EX FL-Senior Illness Separated",
          "Senior Illness Separated"
        },
        {
          "EX FL-Senior Member Of A Couple",
          "Senior Member Of A Couple"
        },
        {
          "Tax Free Threshold/No LL",
          "Tax Free Threshold"
        },
        {
          "Tax Free Threshold/No LL + HELP",
          "Tax Free Threshold + HELP"
        },
        {
          "Tax Free Threshold/No LL + FS",
          "Tax Free Threshold + FS"
        },
        {
          "Tax Free Threshold/No LL HELP + FS",
          "Tax Free Threshold HELP + FS"
        },
        {
          "Horticultural Resident",
          "Shearer Resident"
        },
        {
          "Horticultural Foreign Resident",
          "Shearer Foreign Resident"
        }
      };
    }

    /// <summary>
    /// Builds the data row saved for a document: minimum product version split into major and
    /// minor, revision date and data version from the header, format version fixed at 1, and the
    /// document's raw data.
    /// </summary>
    private static TaxTableData CreateTaxTableData(TaxTableDocument taxTableDocument)
    {
      TaxTableHeader header = taxTableDocument.Header;
      Version minProductVersion = header.MinProductVersion;
      return new TaxTableData()
      {
        MinProductMajorVersion = minProductVersion.Major,
        MinProductMinorVersion = minProductVersion.Minor,
        RevisionDate = header.TaxTableVersion.RevisionDate,
        DataVersion = header.TaxTableVersion.Version,
        FormatVersion = 1,
        Data = taxTableDocument.RawData
      };
    }

    /// <summary>
    /// Inserts a "Withholding Variation" table when none is passed, otherwise updates the given
    /// one; in both cases only its revision date is set.
    /// </summary>
    private void AddWithholdingVariationSpecialTaxTable(IUnitOfWork uow, DateTime revisionDate, ITaxTable taxTable)
    {
      bool isNew;
      if (taxTable == null)
      {
        taxTable = GetNewItem();
        taxTable.Description = "Withholding Variation";
        isNew = true;
      }
      else
        isNew = false;
      taxTable.RevisionDate = revisionDate;
      if (isNew)
        InsertItem((IDataSession) uow, taxTable, false);
      else
        UpdateItem((IDataSession) uow, taxTable, false);
    }

    /// <summary>
    /// Writes one document group into a table: a new table takes the description, an existing one
    /// loses all its lines, and the lines are rebuilt from the group.
    /// </summary>
    private void AddTaxTable(IUnitOfWork uow, DateTime revisionDate, TaxTableSetupObjectGroup taxTableSetupObjectGroup, ITaxTable taxTable, string description)
    {
        Decimal[] lowEnds = taxTableSetupObjectGroup.GetLowEnds().ToArray<Decimal>();
        Decimal[] highEnds = taxTableSetupObjectGroup.GetHighEnds().ToArray<Decimal>();
        Decimal[] rates = taxTableSetupObjectGroup.GetRates().ToArray<Decimal>();
        Decimal[] amounts = taxTableSetupObjectGroup.GetAmounts().ToArray<Decimal>();
        bool isNew;
        if (taxTable == null)
        {
            isNew = true;
            taxTable = GetNewItem();
            taxTable.Description = description;
        }
        else
        {
            isNew = false;
            // Clearing first means the table ends up with exactly the document's rows, with
            // nothing left over from earlier loads.
            taxTable.TaxLines.Clear();
        }
        taxTable.RevisionDate = revisionDate;
        // The row count comes from lowEnds; the other three arrays are read at the same position.
        for (int index = 0; index < lowEnds.Count<Decimal>(); ++index)
        {
            ITaxTableLine newTaxTableLine = GetNewLine();
            newTaxTableLine.LowEnd = lowEnds[index];
            newTaxTableLine.HighEnd = highEnds[index];
            newTaxTableLine.TaxRate = rates[index];
            newTaxTableLine.TaxAmount = amounts[index];
            taxTable.TaxLines.Add(newTaxTableLine);
        }
        if (isNew)
            InsertItem((IDataSession) uow, taxTable, false);
        else
            UpdateItem((IDataSession) uow, taxTable, false);
    }

    public override IEnumerable<IBusinessRuleDescriptor> GetValidationRules(
      Type t)
    {
      // Validation rules come from a validation service created for this company file on each
      // call.
      return ((IValidationService) (ISAPIValidationService) ((ICompanyFile) CompanyFile).Application.CreateService<IValidationService>((ICompanyFile) CompanyFile)).GetInterfaceValidationRules(t);
    }
  }
}
