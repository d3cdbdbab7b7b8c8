/*
 * Creates, seeds, inspects and upgrades local company database files, and validates company file
 * settings. A new file is built at a temporary path and filled with reference data read as XML
 * resources from an INewDataManager chosen by region and product: tax codes, chart of accounts and
 * balances, company settings and preferences, users, lookup lists, identifier sequences and linked
 * accounts. The file is then moved to its final path, while AddReferenceData seeds an existing
 * connection instead. Seeding shares instance state (the chosen accounts list, the active company
 * file manager, the tax-code link map, the pending account balances and the default tax codes), so
 * the call order in GenerateReferenceData must be kept: tax codes, then accounts, then balances
 * and links. Upgrades work on a copy, rename the original to a versioned backup and move the
 * upgraded copy into its place, after the file's feature mask and the user's credentials are
 * checked with direct SQL.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Threading;
using System.Xml.Linq;
using AR.Common.Database;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.CompanyFile;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Forms;
using VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.EntityFactories;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.EntityFactories;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Repositories;
using VALNEVIK.Huxley.Core.Configuration;
using VALNEVIK.Huxley.Core.Core;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.API.Configuration;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core.DatabaseKey;
using VALNEVIK.Huxley.Services.XmlHelper;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.ARLive.Account;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.Utilities.Cryptography;
using VALNEVIK.Huxley.Utilities.FileSystem;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.VersionIndependent.Utilities;
using VALNEVIK.Huxley.VersionIndependent.Utilities.ErrorManagement;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using VALNEVIK.Huxley.VersionIndependent.Utilities.SQL;

#endregion

namespace VALNEVIK.Huxley.Services.Core
{
    [RegisterProfiledType(typeof (ICompanyFileService), ProductCode.Any, ComplianceRegion.Any)]
    public partial class CompanyFileService : ServiceBase, ISAPICompanyFileService
    {
        /// <summary>
        /// Writes the error text when a file's feature set does not match the application, before
        /// the mismatch exception is thrown.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Deepest chart level handled. UpdateAccountDataSetFields sizes its parent-tracking array
        /// as this plus one, so levels 0 to 5 each have a slot. A row at a deeper level makes the
        /// array access throw, which surfaces as ApplicationError.
        /// </summary>
        private const int MaxAccountLevel = 5;
        /// <summary>
        /// Name given to the account that CreateGstBalanceAccount creates. InsertNZGoImportTax
        /// looks the account up by this exact name among GST parent accounts, so both uses must
        /// stay equal.
        /// </summary>
        private const string GstBalanceAcctName = "GST Balance";
        /// <summary>
        /// Chart of accounts element that GenerateReferenceData picks for the settings'
        /// AccountsListType. CreateAccounts and UpdateLinkedAccounts read it afterwards, and it is
        /// null when the resource has no matching list.
        /// </summary>
        private XElement _accountsList;
        /// <summary>
        /// Opening balances keyed by account record id. Each UpdateAccountDataSetFields call
        /// rebuilds it, and CreateAccountBalances writes it out, so that method must run after
        /// CreateAccounts.
        /// </summary>
        private Dictionary<int, IAccountBalance> _accountBalanceDic;
        /// <summary>
        /// Company file manager for the current operation. DatabaseExists, the three-argument
        /// AddReferenceData and CreateDatabaseLocal each replace it, and CreateAccounts and
        /// InsertTaxCodes insert through whichever one was set last.
        /// </summary>
        private ICompanyFileManager _newCompanyFileManager;
        /// <summary>
        /// Maps a tax-code link type id to an account. LoadTaxCodeLinkAccount fills it with account
        /// XML ids, UpdateAccountDataSetFields rewrites the values to record ids, and
        /// LinkTaxCodesToAccounts reads those record ids through GetLinkedAccountId.
        /// </summary>
        private Dictionary<int, int> _taxTypeLinkAccIdToRec = new Dictionary<int, int>();
        /// <summary>
        /// Builds the resource data manager for a product profile. GenerateReferenceData asks for
        /// one that matches the settings' country and product; the reserved-word check asks for a
        /// fixed profile.
        /// </summary>
        private readonly NewDataManagerFactoryDelegate _newDataManagerFactory;
        private readonly IFileProfileRepository _fileDataRepository;
        /// <summary>
        /// Opens a data context over a connection; the boolean is the read-only flag. The writes in
        /// this class open it with false around their service calls.
        /// </summary>
        private readonly Func<IConnection, bool, IDataContext> _huxleyDataContextFactory;
        /// <summary>
        /// Default tax code ids keyed by DefaultTaxCodeType values. They are filled from the
        /// DefaultTaxCode resource and read when the preferences row is built.
        /// </summary>
        private readonly Dictionary<int, int> _custSupplierDefaultTaxCode = new Dictionary<int, int>();
        /// <summary>
        /// Caller-supplied preference values applied over the generated defaults. Each call of the
        /// public AddReferenceData replaces it, including with null, which skips the overrides.
        /// </summary>
        private Dictionary<string, string> _companyPreferences = new Dictionary<string, string>();
        /// <summary>
        /// Created on first use by GetXmlUtil and reused for later entity loads.
        /// </summary>
        private GetXmlUtil _getXmlUtil;

        /// <summary>
        /// Holds the rules added by AddBusinessRules; the Validate and GetValidationRules methods
        /// all delegate to it.
        /// </summary>
        private IValidationManager CompanyFileSettingsValidationManager { get; set; }

        /// <summary>
        /// Raised through FirePercentEvent while GenerateReferenceData runs, with values capped at
        /// 100.
        /// </summary>
        public event PercentCompleteEventHandler PercentComplete;

        #region - Public -

        /// <summary>
        /// Uses CreateNewDatabaseManagerObject, so each resource data manager is a NewDataManager.
        /// </summary>
        public CompanyFileService(IApplication application)
            : this(application, CreateNewDatabaseManagerObject)
        {
        }

        /// <summary>
        /// Supplies a new file profile repository and a settings validation manager built from the
        /// business rule policy of a default ProductProfile.
        /// </summary>
        public CompanyFileService(IApplication application, NewDataManagerFactoryDelegate newDataManagerFactory)
            : this(application, newDataManagerFactory, new FileProfileRepository(),
                new ValidationManager<ICompanyFileSettings>(
                    (ISAPIBRVPolicy) new PolicyManager().GetBRVPolicy(new ProductProfile())))
        {
        }

        #endregion

        #region - Internal -

        /// <summary>
        /// Every other constructor ends here. When huxleyDataContextFactory is omitted, contexts
        /// come from DataContextFactory.
        /// </summary>
        internal CompanyFileService(IApplication application, NewDataManagerFactoryDelegate newDataManagerFactory,
            IFileProfileRepository repository, IValidationManager validationManager,
            Func<IConnection, bool, IDataContext> huxleyDataContextFactory = null)
            : base(application)
        {
            // The three required collaborators are checked first; a null one throws
            // ArgumentNullException naming the parameter before any field is set.
            if (newDataManagerFactory == null)
                throw new ArgumentNullException("newDataManagerFactory");
            if (repository == null)
                throw new ArgumentNullException("repository");
            if (validationManager == null)
                throw new ArgumentNullException("validationManager");

            _fileDataRepository = repository;
            _newDataManagerFactory = newDataManagerFactory;
            // The default factory forwards both the connection and the read-only flag to
            // DataContextFactory.GetDataContext.
            _huxleyDataContextFactory = huxleyDataContextFactory ??
                                        ((conn, readOnly) => DataContextFactory.GetDataContext(conn, readOnly));
            CompanyFileSettingsValidationManager = validationManager;
            // Rules are registered during construction, after the manager is stored, so no
            // Validate call can reach a manager that lacks them.
            AddBusinessRules(CompanyFileSettingsValidationManager);
        }

        /// <summary>
        /// Returns the cached helper, creating it on the first call.
        /// </summary>
        private GetXmlUtil GetXmlUtil()
        {
            return _getXmlUtil ?? (_getXmlUtil = new GetXmlUtil());
        }

        /// <summary>
        /// Default factory for resource data managers: one new NewDataManager per requested
        /// profile.
        /// </summary>
        private static INewDataManager CreateNewDatabaseManagerObject(IProductProfile overrideProfile)
        {
            return new NewDataManager(overrideProfile);
        }

        /// <summary>
        /// Prepares the chart-of-accounts table for bulk insert. Row i is paired with row i of the
        /// tax code table, so both tables need the same order and count. Row i becomes record id i
        /// + 1, and balances, parent pointers and the link map all rely on that. Parents come from
        /// the levels array: rows at levels 1, 2, 3, 2 get ids 1 to 4. Row 2's parent is 1, row 3's
        /// parent is 2, and row 4's parent is 1 again because levels[1] still holds 1.
        /// </summary>
        private void UpdateAccountDataSetFields(ICompanyFile companyFile,
            INewCompanyFileSettings newCompanyFileSettings, DataTable accountTable, DataTable taxcodeIdTable,
            INewDataManager newDataManager)
        {
            // The UI culture's number format is used for the numeric conversions below.
            var currentCulture = Thread.CurrentThread.CurrentUICulture;

            try
            {
                // Both stay 0 when the LinkedAccount resource is empty, so the bank and PayPal
                // checks below then match only a row whose id is 0.
                int linkedBankXmLId = 0;
                int linkedPaypalXmlId = 0;
                string linkAccData = newDataManager.GetObject("LinkedAccount") as string;
                if (!string.IsNullOrEmpty(linkAccData))
                {
                    XDocument link1 = XDocument.Load(new StringReader(linkAccData));
                    // A link type whose value is 0 yields null from GetLinkedAccountXmlId, which
                    // is kept as 0, meaning no link. Any exception from this method is wrapped as
                    // ApplicationError.
                    linkedBankXmLId = GetLinkedAccountXmlId(newCompanyFileSettings, link1, 1, "linkedAccounts").GetValueOrDefault();
                    linkedPaypalXmlId = GetLinkedAccountXmlId(newCompanyFileSettings, link1, 2, "linkedAccounts").GetValueOrDefault();
                }

                // Slot n holds the record id of the latest account seen at level n, which becomes
                // the parent of the next account at level n + 1.
                var levels = new int[MaxAccountLevel + 1];
                // Each slot starts at 0, so an account below level 1 with no account yet at the
                // level above gets ParentPtr 0.
                for (int i = 0; i <= MaxAccountLevel; i++) // Set to 0
                {
                    levels.SetValue(0, i);
                }

                // The generated columns become writable here; SetField on a read-only column of an
                // existing row throws ReadOnlyException.
                foreach (DataColumn col in accountTable.Columns)
                {
                    col.ReadOnly = false;
                }

                // Replaced on each call, so balances from an earlier generation are not inserted
                // again.
                _accountBalanceDic = new Dictionary<int, IAccountBalance>();
                // The SAPI service interface provides GetNewItem, whose result is cast to the
                // settable balance type.
                var accountBalanceService = (ISAPIBusinessObjectService<IAccountBalance>)
                    Application.CreateService<IAccountBalanceService>(companyFile);

                // Hold parent xml ids
                var xmlIdMappingToRecId = new Dictionary<int, int>();

                for (int i = 0; i < accountTable.Rows.Count; i++)
                {
                    var accountRow = accountTable.Rows[i];
                    // The companion row at the same index carries this account's tax code id.
                    var accountTaxcodeId = taxcodeIdTable.Rows[i];

                    #region - set rec one ID -

                    // Record ids are 1-based row positions: the first row is 1 and the tenth is
                    // 10. The bulk insert must keep this order for the ids to line up.
                    var recId = i + 1;

                    #endregion

                    #region - set account number -

                    // AccountUtility derives the numeric account number from the Identifier text,
                    // and it is stored alongside that text.
                    var intAccountNumber =
                        (int) AccountUtility.GetIntAccountNumberFromIdentifier(accountRow.Field<string>("Identifier"));
                    accountRow.SetField("AccountNumber", intAccountNumber);

                    #endregion

                    #region - Account balance -

                    // One balance per row, headers included, carrying the row's current balance
                    // and foreign currency id.
                    var newAccountBalance = (ISAPIAccountBalance) accountBalanceService.GetNewItem();
                    newAccountBalance.AccountId = recId;
                    newAccountBalance.CurrentBalance = accountRow.Field<decimal>("CurrentBalance");
                    newAccountBalance.ForeignCurrencyId = accountRow.Field<int?>("ForeignCurrencyId");
                    _accountBalanceDic.Add(recId, newAccountBalance);

                    #endregion

                    // ChartLevel, IsHeader and id arrive as text from the XML dataset and are
                    // converted here. A non-numeric value throws and is wrapped as
                    // ApplicationError.
                    var level = Convert.ToInt16(accountRow.Field<string>("ChartLevel"),
                        currentCulture.NumberFormat);
                    // The comparison is exact and case-sensitive: only "True" marks a header, so
                    // "true" is treated as a posting account.
                    var isHeader = accountRow.Field<string>("IsHeader").Equals("True");
                    var xmlId = Convert.ToInt32(accountRow.Field<string>("id"));

                    var isBank = xmlId.Equals(linkedBankXmLId);
                    var isPaypal = xmlId.Equals(linkedPaypalXmlId);

                    // Add throws on a repeated XML id, which aborts the whole table with
                    // ApplicationError.
                    xmlIdMappingToRecId.Add(xmlId, recId);

                    // Only posting accounts get a tax code; a header's TaxCodeId_Text is never
                    // read.
                    if (!isHeader)
                    {
                        var taxCodeRecId = Convert.ToInt32(accountTaxcodeId.Field<string>("TaxCodeId_Text"));
                        accountRow.SetField("TaxCodeRecordID", taxCodeRecId);
                    }
                    else
                    {
                        // Headers are marked to print a subtotal in reports.
                        accountRow.SetField("ReportSubtotal", true);
                    }

                    var subAccountType = (SubAccountType) Convert.ToInt32(accountRow.Field<string>("SubAcctType"),
                        currentCulture.NumberFormat);

                    // Posting accounts get a cash flow classification from their sub-type. Headers
                    // at level 0 or 1 are instead locked as system, immutable and closed to
                    // posting.
                    if (!isHeader)
                    {
                        //Cash Flow Classification

                        var cashflowClassification = (short) GetDefaultCashFlowClassification(subAccountType);
                        accountRow.SetField("ClassificationForStatementOfCashFlow", cashflowClassification);
                    }
                    else if (level <= 1)
                    {
                        accountRow.SetField("IsSystem", true);
                        accountRow.SetField("IsImmutable", true);
                        accountRow.SetField("PostingDisabled", true);
                    }

                    // The linked bank account becomes a system account closed to posting; the
                    // linked PayPal account only becomes a system account. A row matching both ids
                    // takes the bank branch.
                    if (isBank)
                    {
                        accountRow.SetField("IsSystem", true);
                        accountRow.SetField("PostingDisabled", true);
                    }
                    else if (isPaypal)
                    {
                        accountRow.SetField("IsSystem", true);
                    }

                    // Rows at levels 0 and 1 keep whatever ParentPtr the resource gave them;
                    // deeper rows point at the latest account one level up.
                    if (level > 1)
                    {
                        accountRow.SetField("ParentPtr", Convert.ToInt32(levels.GetValue(level - 1),
                            currentCulture.NumberFormat));
                    }

                    // Written after the parent lookup, so a row never becomes its own parent, and
                    // later children at the next level see it.
                    levels.SetValue(recId, level);
                }

                // The XML-only columns are dropped after the loop, which still reads "id", and
                // before the table reaches InsertAccounts.
                accountTable.Columns.Remove("AccountsList_Id");
                accountTable.Columns.Remove("id");
                accountTable.Columns.Remove("Account_Id");

                // Translates each link type's account XML id into a record id: for a link 5 → 120
                // where XML id 120 was row 37, the entry becomes 5 → 37. An XML id not in the
                // chart leaves recNo at 0, and an entry is overwritten only when IsNew() is false
                // for the result.
                for (var i = 0; i < _taxTypeLinkAccIdToRec.Count; i++)
                {
                    int recNo;
                    xmlIdMappingToRecId.TryGetValue(_taxTypeLinkAccIdToRec.ElementAt(i).Value, out recNo);

                    if (recNo.IsNew() == false)
                        _taxTypeLinkAccIdToRec[_taxTypeLinkAccIdToRec.ElementAt(i).Key] = recNo;
                }
            }
            catch (HuxleyApplicationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new HuxleyApplicationException(ExceptionCodes.ApplicationError, ex);
            }
        }

        /// <summary>
        /// Fills the single generated preferences row. Every email subject default becomes "From "
        /// plus the company name, so a company named X gets "From X". Default tax codes come from
        /// _custSupplierDefaultTaxCode, and caller overrides are applied last.
        /// </summary>
        private void UpdateCompanyPreferencesDataSetFields(ICompany newISAPICompany,
            DataSet companyPreferencesDataSet)
        {
            try
            {
                DataRow companyPreferencesRow = companyPreferencesDataSet.Tables[0].Rows[0];

                var defaultSubject = string.Format("From {0}", newISAPICompany.CompanyName);
                companyPreferencesRow.SetField("DefaultSaleInvoiceEmailSubject", defaultSubject);
                companyPreferencesRow.SetField("DefaultSaleQuoteEmailSubject", defaultSubject);
                companyPreferencesRow.SetField("DefaultSaleOrderEmailSubject", defaultSubject);
                companyPreferencesRow.SetField("DefaultPurchaseInvoiceEmailSubject", defaultSubject);
                companyPreferencesRow.SetField("DefaultPurchaseQuoteEmailSubject", defaultSubject);
                companyPreferencesRow.SetField("DefaultPurchaseOrderEmailSubject", defaultSubject);
                companyPreferencesRow.SetField("DefaultStatementEmailSubject", defaultSubject);
                companyPreferencesRow.SetField("DefaultRemitEmailSubject", defaultSubject);
                companyPreferencesRow.SetField("DefaultPaySlipEmailSubject", defaultSubject);
                companyPreferencesRow.SetField("DefaultReceiptEmailSubject", defaultSubject);

                // TryGetValue leaves 0 when the type is absent, and 0, whether missing or stored,
                // becomes null rather than a tax code id. The same holds for all four default tax
                // code fields.
                int custTaxCodeId;
                _custSupplierDefaultTaxCode.TryGetValue((int) DefaultTaxCodeType.Customer, out custTaxCodeId);
                companyPreferencesRow.SetField("DefaultCustomerTaxStatusTaxCodeId",
                    custTaxCodeId == default(int) ? default(int?) : custTaxCodeId);

                int suppTaxCodeId;
                _custSupplierDefaultTaxCode.TryGetValue((int) DefaultTaxCodeType.Supplier, out suppTaxCodeId);
                companyPreferencesRow.SetField("DefaultSupplierTaxStatusTaxCodeId",
                    suppTaxCodeId == default(int) ? default(int?) : suppTaxCodeId);

                int custFreightTaxCodeId;
                _custSupplierDefaultTaxCode.TryGetValue((int) DefaultTaxCodeType.CustomerFreight,
                    out custFreightTaxCodeId);
                companyPreferencesRow.SetField("DefaultCustomerFreightTaxCodeId",
                    custFreightTaxCodeId == default(int) ? default(int?) : custFreightTaxCodeId);

                int suppFreightTaxCodeId;
                _custSupplierDefaultTaxCode.TryGetValue((int) DefaultTaxCodeType.SupplierFreight,
                    out suppFreightTaxCodeId);
                companyPreferencesRow.SetField("DefaultSupplierFreightTaxCodeId",
                    suppFreightTaxCodeId == default(int) ? default(int?) : suppFreightTaxCodeId);

                // Always cleared, so a new file starts without a default customer price level.
                companyPreferencesRow.SetField("DefaultCustomerPriceLevelId", default(int?));

                // Applied after the defaults, so an override for any column above wins. Keys must
                // be column names of the row; an unknown key throws inside SetField and is wrapped
                // as ApplicationError.
                if (null != _companyPreferences)
                {
                    _companyPreferences.ForEach(a => companyPreferencesRow.SetField(a.Key, a.Value));
                }
            }
            catch (HuxleyApplicationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new HuxleyApplicationException(ExceptionCodes.ApplicationError, ex);
            }
        }

        /// <summary>
        /// Fills the single generated settings row. Every purge date is set to the first day of the
        /// current financial year, and the default sale and purchase layouts follow the accounts
        /// list type.
        /// </summary>
        private static void UpdateCompanySettingDataSetFields(INewCompanyFileSettings newCompanyFileSettings,
            DataSet companySettingsDataSet)
        {
            try
            {
                DataRow companySettingsRow = companySettingsDataSet.Tables[0].Rows[0];

                #region - start application at purge till date -

                // The month after the financial year's last month, one year back, is the first day
                // of the financial year. With year Y and last month 6 this gives day 1 of month 7
                // in year Y − 1. With last month 12, AddMonths rolls to January of Y + 1, so the
                // result is January of Y. A month outside 1 to 12 throws and is wrapped as
                // ApplicationError.
                var lastFinancialMonth = new DateTime(newCompanyFileSettings.CurrentFinancialYear,
                    newCompanyFileSettings.LastFinancialMonth, 1);
                lastFinancialMonth = lastFinancialMonth.AddMonths(1);

                var startDateTime = lastFinancialMonth.AddYears(-1);
                companySettingsRow.SetField("PurgeDate", startDateTime);
                companySettingsRow.SetField("PurgeSalesDate", startDateTime);
                companySettingsRow.SetField("PurgePurchasesDate", startDateTime);
                companySettingsRow.SetField("PurgeSaleDetailsDate", startDateTime);
                companySettingsRow.SetField("PurgePurchaseDetailsDate", startDateTime);

                #endregion

                // Full global, US and Canada lists default to the Professional layout, the simple
                // US list to Service, and every other list to None.
                if (newCompanyFileSettings.AccountsListType == (int) AccountsListType.FullGlobal ||
                    (int) AccountsListType.FullUs == newCompanyFileSettings.AccountsListType ||
                    (int) AccountsListType.FullCanada == newCompanyFileSettings.AccountsListType)
                {
                    companySettingsRow.SetField("DefaultSaleLayout", (short) SaleLayoutType.Professional);
                    companySettingsRow.SetField("DefaultPurchaseLayout", (short) SaleLayoutType.Professional);
                }
                else if ((int) AccountsListType.SimpleUs == newCompanyFileSettings.AccountsListType)
                {
                    companySettingsRow.SetField("DefaultSaleLayout", (short) SaleLayoutType.Service);
                    companySettingsRow.SetField("DefaultPurchaseLayout", (short) SaleLayoutType.Service);
                }
                else
                {
                    companySettingsRow.SetField("DefaultSaleLayout", (short) SaleLayoutType.None);
                    companySettingsRow.SetField("DefaultPurchaseLayout", (short) SaleLayoutType.None);
                }
            }
            catch (HuxleyApplicationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new HuxleyApplicationException(ExceptionCodes.ApplicationError, ex);
            }
        }

        /// <summary>
        /// Loads the entities named by resourceName and tagName and inserts them with one
        /// InsertItems call on a service created for the company file. An empty resource inserts an
        /// empty sequence.
        /// </summary>
        private void CreateSimpleEntities<TISAPIInterface, TInterface, TService>(ICompanyFile companyFile,
            string resourceName, string tagName, INewDataManager newDataManager)
            where TISAPIInterface : class, TInterface
            where TInterface : class, IAggregateRoot
            where TService : class, IBusinessObjectService<TInterface>
        {
            if (companyFile == null)
                throw new ArgumentNullException("companyFile");

            var entities =
                GetSimpleEntities<TISAPIInterface, TInterface, TService>(companyFile, resourceName, tagName,
                    newDataManager);

            Application.CreateService<TService>(companyFile).InsertItems(entities);
        }

        /// <summary>
        /// Returns the entities parsed from the resource's tagName element, each starting from a
        /// fresh item supplied by TService.GetNewItem. A null or empty resource yields an empty
        /// sequence.
        /// </summary>
        private IEnumerable<TInterface> GetSimpleEntities<TISAPIInterface, TInterface, TService>(
            ICompanyFile companyFile, string resourceName, string tagName, INewDataManager newDataManager)
            where TISAPIInterface : class, TInterface
            where TInterface : class, IAggregateRoot
            where TService : class, IBusinessObjectService<TInterface>
        {
            if (companyFile == null)
                throw new ArgumentNullException("companyFile");

            var newCompanyFileData = newDataManager.GetObject(resourceName) as string;

            if (string.IsNullOrEmpty(newCompanyFileData))
                return Enumerable.Empty<TInterface>();

            var listOfSimpleEntities = XDocument.Load(new StringReader(newCompanyFileData)).Element(tagName);

            // The factory creates a new service for each item it builds.
            return GetXmlUtil().LoadEntities<TISAPIInterface, TInterface>(listOfSimpleEntities,
                () => { return GetNewItem<TISAPIInterface, TInterface, TService>(companyFile); });
        }

        /// <summary>
        /// Asks a service for a blank item and casts it with "as", so a service whose item is not a
        /// TISAPIInterface yields null.
        /// </summary>
        private TISAPIInterface GetNewItem<TISAPIInterface, TInterface, TService>(ICompanyFile companyFile)
            where TISAPIInterface : class, TInterface
            where TInterface : class, IAggregateRoot
            where TService : class, IBusinessObjectService<TInterface>
        {
            if (companyFile == null)
                throw new ArgumentNullException("companyFile");

            return Application.CreateService<TService>(companyFile).GetNewItem() as TISAPIInterface;
        }

        /// <summary>
        /// Users are created through the aggregate factory for the file's product profile rather
        /// than through a business object service.
        /// </summary>
        private ISAPIUser GetNewUserItem(ICompanyFile companyFile)
        {
            if (companyFile == null)
                throw new ArgumentNullException("companyFile");

            return ((IAggregateFactoryFactory) new AggregateFactoryFactory(companyFile.ProductProfile))
                .GetAggregateFactory<ISAPIUser>()
                .GetNewItem();
        }

        /// <summary>
        /// Loads entities the same way as the overload above, but the caller supplies the factory
        /// for blank items; CreateUsers passes GetNewUserItem.
        /// </summary>
        private IEnumerable<TInterface> GetSimpleEntities<TISAPIInterface, TInterface>(string resourceName,
            string tagName, Func<TISAPIInterface> newItem, INewDataManager newDataManager)
            where TISAPIInterface : class, TInterface
            where TInterface : class, IAggregateRoot
        {
            var newCompanyFileData = newDataManager.GetObject(resourceName) as string;

            if (string.IsNullOrEmpty(newCompanyFileData))
                return Enumerable.Empty<TInterface>();

            var listOfSimpleEntities = XDocument.Load(new StringReader(newCompanyFileData)).Element(tagName);

            return GetXmlUtil().LoadEntities<TISAPIInterface, TInterface>(listOfSimpleEntities, newItem);
        }

        /// <summary>
        /// Parses the resource into entities keyed by each child's integer id attribute, in
        /// ascending id order. Children are found under the name given in the container's childTag
        /// attribute. A missing resource, container or childTag gives an empty dictionary, and a
        /// repeated id makes Add throw.
        /// </summary>
        private Dictionary<int, TInterface> PreCacheSimpleEntities<TISAPIInterface, TInterface, TService>(
            ICompanyFile companyFile, string resourceName, string tagName, INewDataManager newDataManager)
            where TISAPIInterface : class, TInterface
            where TInterface : class, IAggregateRoot
            where TService : class, IBusinessObjectService<TInterface>
        {
            if (companyFile == null)
                throw new ArgumentNullException("companyFile");

            var dic = new Dictionary<int, TInterface>();

            var resourceData = newDataManager.GetObject(resourceName) as string;

            if (!string.IsNullOrEmpty(resourceData))
            {
                var listOfEntities = XDocument.Load(new StringReader(resourceData)).Element(tagName);
                if (listOfEntities == null)
                {
                    return dic;
                }
                var currentCulture = Thread.CurrentThread.CurrentUICulture;
                string itemName = null;
                if (listOfEntities.Attribute("childTag") != null)
                {
                    itemName = listOfEntities.Attribute("childTag").Value;
                }

                if (!string.IsNullOrEmpty(itemName))
                {
                    var id = 0;
                    TInterface entity = default(TInterface);
                    // Sorting by the parsed id means the dictionary is filled in ascending id
                    // order.
                    foreach (var item in
                        listOfEntities.Elements(itemName).OrderBy(itemID => int.Parse(itemID.Attribute("id").Value, currentCulture.NumberFormat)))
                    {
                        id = int.Parse(item.Attribute("id").Value, currentCulture.NumberFormat);
                        entity = GetXmlUtil()
                            .LoadEntity<TISAPIInterface, TInterface>(item, () => { return GetNewItem<TISAPIInterface, TInterface, TService>(companyFile); });
                        dic.Add(id, entity);
                    }
                }
            }

            return dic;
        }

        /// <summary>
        /// Returns the tagName element of the resource, or null when the resource is empty or lacks
        /// that element. The caller passes the result straight to the dataset helper.
        /// </summary>
        private XElement GetListOfTaxCodesFromResource(string resourceName, string tagName, INewDataManager newDataManager)
        {
            var resourceData = newDataManager.GetObject(resourceName) as string;
            if (!string.IsNullOrEmpty(resourceData))
            {
                var listOfTaxCodes = XDocument.Load(new StringReader(resourceData)).Element(tagName);
                if (listOfTaxCodes != null)
                {
                    return listOfTaxCodes;
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the DefaultTaxCode resource and stores each element's id attribute as a key, with
        /// its text as the tax code id. The resource must exist, since a null string makes
        /// StringReader throw, and a repeated id makes Add throw.
        /// </summary>
        private void LoadCustomerSuplierDefaultTaxCode(INewDataManager newDataManager)
        {
            var dataDoc =
                XDocument.Load(new StringReader((string) newDataManager.GetObject("DefaultTaxCode")));
            var listOfDefaultTaxCodes = dataDoc.Element("defaultTaxCodes");

            var defaultTaxCodes = listOfDefaultTaxCodes.Elements("defaultTaxCode");

            foreach (var defaultTaxCode in defaultTaxCodes)
            {
                var taxCodeId = Convert.ToInt32(defaultTaxCode.Value);
                _custSupplierDefaultTaxCode.Add(Convert.ToInt32(defaultTaxCode.Attribute("id").Value),
                    taxCodeId);
            }
        }

        /// <summary>
        /// Values match the id attributes of the defaultTaxCode elements; they are the keys read
        /// back in UpdateCompanyPreferencesDataSetFields.
        /// </summary>
        private enum DefaultTaxCodeType
        {
            Customer = 1,
            CustomerFreight = 2,
            Supplier = 3,
            SupplierFreight = 4
        }

        /// <summary>
        /// Selects the links group whose AccountsList attribute equals accountsListType and
        /// replaces the map with typeId → account XML id. First throws InvalidOperationException
        /// when no group matches, and ToDictionary throws on a repeated typeId.
        /// </summary>
        private void LoadTaxCodeLinkAccount(int accountsListType, INewDataManager newDataManager)
        {
            var taxCodeClsData =
                XDocument.Load(new StringReader((string) newDataManager.GetObject("TaxCodeLinkedAccount")));
            var currentCulture = Thread.CurrentThread.CurrentUICulture;

            var links = taxCodeClsData.Element("taxCodeLinkedAccounts").Elements("links")
                .First(cls => accountsListType == int.Parse(cls.Attribute("AccountsList").Value,
                    currentCulture.NumberFormat));

            _taxTypeLinkAccIdToRec =
                links.Elements("link").ToDictionary(el => Convert.ToInt32(el.Attribute("typeId").Value),
                    el => Convert.ToInt32(el.Value));
        }

        /// <summary>
        /// Finds the account XML id linked to linkedType for the settings' accounts list. The
        /// document must not be null. It must hold a links group for that list and a link element
        /// for that type, since First throws when either is missing.
        /// </summary>
        private static int? GetLinkedAccountXmlId(INewCompanyFileSettings newCompanyFileSettings, XContainer xLinkedAccountDoc, int linkedType, string xmlDocTag)
        {
            var currentCulture = Thread.CurrentThread.CurrentUICulture;
            int? id = default(int?);
            var links = xLinkedAccountDoc.Element(xmlDocTag);
            IEnumerable<XElement> xElements = null;
            var xlinks = links.Elements("links")
                .First(
                    links2 =>
                        newCompanyFileSettings.AccountsListType == int.Parse(links2.Attribute("AccountsList").Value,
                            currentCulture.NumberFormat));

            if (xlinks != null)
            {
                xElements = xlinks.Elements("link");
            }

            var link =
                xElements
                .First(
                    element =>
                        linkedType == int.Parse(element.Attribute("typeId").Value, currentCulture.NumberFormat));

            if (link != null)
            {
                id = int.Parse(link.Value, currentCulture.NumberFormat);
                id = id == 0 ? default(int?) : id;
            }
            return id;
        }

        /// <summary>
        /// Resolves a chart XML id to the stored account: it finds the childTag element whose id
        /// attribute equals id and looks up its Identifier text through the account service. A null
        /// id, or a list without childTag, returns null; an id with no element makes First throw.
        /// </summary>
        private IAccount GetAccountByXmlId(IAccountService acctSvc, XElement xmlAccountsList, int? id)
        {
            var currentCulture = Thread.CurrentThread.CurrentUICulture;
            IAccount result = null;

            string itemName = null;
            var childTag = xmlAccountsList.Attribute("childTag");
            if (childTag != null)
            {
                itemName = xmlAccountsList.Attribute("childTag").Value;
            }
            if (!string.IsNullOrEmpty(itemName) && id.HasValue)
            {
                var acct = xmlAccountsList.Elements(itemName)
                    .First(a => id == int.Parse(a.Attribute("id").Value, currentCulture.NumberFormat));

                var identifier = acct.Element("Identifier").Value;
                result = acctSvc.GetAccountByIdentifier(identifier);
            }
            return result;
        }

        /// <summary>
        /// Returns the companysettings root of the CompanySetting resource, or null when the
        /// resource is empty or has no such element. A resource that is not well-formed XML makes
        /// XDocument.Load throw before the try.
        /// </summary>
        private XElement GetCompanySettingsList(INewDataManager newDataManager)
        {
            var result = newDataManager.GetObject("CompanySetting") as string;
            if (!string.IsNullOrEmpty(result))
            {
                var dataDoc = XDocument.Load(new StringReader(result));
                try
                {
                    return dataDoc.Element("companysettings");
                }
                catch (Exception)
                {
                }
            }


            return null;
        }

        /// <summary>
        /// Same as GetCompanySettingsList, for the CompanyPreference resource and its
        /// companypreferences root.
        /// </summary>
        private XElement GetCompanyPreferenceList(INewDataManager newDataManager)
        {
            var result = newDataManager.GetObject("CompanyPreference") as string;
            if (!string.IsNullOrEmpty(result))
            {
                var dataDoc = XDocument.Load(new StringReader(result));
                try
                {
                    return dataDoc.Element("companypreferences");
                }
                catch (Exception)
                {
                }
            }


            return null;
        }

        /// <summary>
        /// Land-and-building accounts map to Investing, long-term debt and shareholders' equity to
        /// Financing, and every other sub-type to General.
        /// </summary>
        private static CashFlowClassification GetDefaultCashFlowClassification(SubAccountType subAccountType)
        {
            var cashFlowClassification = CashFlowClassification.General;
            switch (subAccountType)
            {
                case SubAccountType.PPSLandAndBuildings:
                    cashFlowClassification = CashFlowClassification.Investing;
                    break;
                case SubAccountType.LongTermDebt:
                case SubAccountType.ShareholdersEquity:
                    cashFlowClassification = CashFlowClassification.Financing;
                    break;
            }

            return cashFlowClassification;
        }

        /// <summary>
        /// Builds the settings dataset from the XML and fills in the computed fields. It returns a
        /// copy of the first table with parent relations and constraints removed, so the table
        /// stands apart from the rest of the dataset.
        /// </summary>
        private static DataTable CreateCompanySetting(INewCompanyFileSettings newCompanyFileSettings,
            XElement xmlCompanySettingList,
            ICompanyFile companyFile)
        {
            var companySettingsData = DefaultCompanyDataHelper.GetCompanyFileSettingsDataSetFromResource(
                xmlCompanySettingList, companyFile);

            UpdateCompanySettingDataSetFields(newCompanyFileSettings, companySettingsData);

            var dt = companySettingsData.Tables[0].Copy();
            dt.ParentRelations.Clear();
            dt.Constraints.Clear();

            return dt;
        }

        /// <summary>
        /// Pushes the conversion month, last financial month and current financial year from the
        /// settings onto the company file.
        /// </summary>
        private static void CreateAccountingProperties(ICompanyFile companyFile,
            INewCompanyFileSettings newCompanyFileSettings)
        {
            ((ISAPICompanyFile) companyFile).
                UpdateAccountingProperties(newCompanyFileSettings.ConversionMonth,
                    newCompanyFileSettings.LastFinancialMonth, newCompanyFileSettings.CurrentFinancialYear);
        }

        /// <summary>
        /// Same as CreateCompanySetting, for preferences: the first table of the generated dataset,
        /// filled and detached.
        /// </summary>
        private DataTable CreateCompanyPreference(ICompany newISAPICompany, XElement xmlCompanyPreferenceList,
            ICompanyFile companyFile)
        {
            var companyPreferenceData = DefaultCompanyDataHelper.GetCompanyFilePreferencesDataSetFromResource(
                xmlCompanyPreferenceList, companyFile);
            UpdateCompanyPreferencesDataSetFields(newISAPICompany, companyPreferenceData);

            var dt = companyPreferenceData.Tables[0].Copy();
            dt.ParentRelations.Clear();
            dt.Constraints.Clear();

            return dt;
        }


        /// <summary>
        /// Checks that the database exists
        /// </summary>
        /// <param name="newCompanyFileSettings">NewCompanyFileSettings</param>
        /// <returns>
        /// <c>true</c> if the database exists; otherwise, <c>false</c>.
        /// </returns>
        public bool DatabaseExists(INewCompanyFileSettings newCompanyFileSettings)
        {
            #region - If Cloud-Based is selected during file creation then no check is required -

            // Cloud-only files have no local file to check, so the answer is false without
            // touching the disk or the manager.
            if (newCompanyFileSettings.FileLocation == CompanyFileLocation.CloudBasedOnly)
            {
                return false;
            }

            #endregion

            // Path.Combine returns DatabaseFileName unchanged when it is already rooted; otherwise
            // the name goes under the library root. The manager created here stays in
            // _newCompanyFileManager after the call.
            var libraryRootPath = new LibraryPathHelper().LibraryRoot;
            _newCompanyFileManager =
                new SQLCompactCompanyFileManager(Path.Combine(libraryRootPath,
                    newCompanyFileSettings.DatabaseFileName));
            return _newCompanyFileManager.DatabaseExists();
        }

        /// <summary>
        /// Compares the name with the reservedWords list of the DatabaseName resource, ignoring
        /// case under the current culture. The list always comes from an Australian Basic profile,
        /// whatever the settings' region. Null and empty names are never reserved.
        /// </summary>
        private bool IsDatabaseNameReservedWord(string databaseName)
        {
            if (databaseName == null)
            {
                return false;
            }

            var xDocReserved =
                XDocument.Load(
                    new StringReader((string) _newDataManagerFactory(
                        new ProductProfile(ComplianceRegion.Australia, ProductCode.Basic, false))
                        .GetObject("DatabaseName")));

            XElement reservedList = xDocReserved.Element("reservedWords");
            return !string.IsNullOrEmpty(databaseName) &&
                   reservedList.Elements("reservedWord")
                       .Any(
                           el => databaseName.Equals(el.Value, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Determines whether the specified company file requires upgrade
        /// </summary>
        /// <param name="companyFilePath">Path to the company file</param>
        /// <returns>
        /// <c>true</c> if [is SQLCE4 update required] [the specified company file path]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsSQLCE4UpdateRequired(string companyFilePath)
        {
            // When SQL Express is allowed, no SQL CE 4 conversion is reported; otherwise the check
            // is delegated by name to the SQLCeExtension helper.
            if (Application.ConfigurationSettings.SqlExpressAllowed)
            {
                return false;
            }

            return SQLCeExtension.Execute<bool>("IsUpgradeRequired", companyFilePath);
        }

        /// <summary>
        /// Upgrades the database.
        /// </summary>
        /// <param name="fullCompanyFilePath">The full company file path.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        public void UpgradeDatabase(string fullCompanyFilePath, string userName, string password,
            bool useLibraryTempFolder = true)
        {
            // Upgrades the file at fullCompanyFilePath and keeps the old file as a backup named
            // after its previous version. The connection is validated first, and one abstract
            // factory chosen from the file path serves the copy, the upgrade and the final swap.
            LocalDbCompanyFileValidationProvider.ValidateCfConnection(fullCompanyFilePath,
                Application.ConfigurationSettings.SqlExpressAllowed);

            var abstractFactory = LocalDbAbstractFactory.CreateFromFilePath(fullCompanyFilePath);

            var companyFileManager = abstractFactory.GetCompanyFileManager(fullCompanyFilePath);

            // Copies the company file to a temp path generated by the factory and returns that
            // path. An IOException from the copy becomes FileExistsError.
            string CreateFileCopy()
            {
                string tempPath =
                    useLibraryTempFolder
                        ? new LibraryPathHelper().UpgradeFolderAbsolutePath
                        : Path.GetTempPath();


                string baseName = Path.GetFileName(fullCompanyFilePath);
                var fileNameToUpgrade = abstractFactory.GenerateTempFilePath();

                try
                {
                    // The company file is copied to the temp path (the manager copies, it does not
                    // move). The original stays in place until the final rename.
                    companyFileManager.MoveTempFileToFinalLocation(fullCompanyFilePath, fileNameToUpgrade);
                }
                catch (IOException ex)
                {
                    throw new HuxleyApplicationException(ExceptionCodes.FileExistsError, ex);
                }

                return fileNameToUpgrade;
            }

            // Reads the file's version, rejects a feature set this application cannot use, then
            // checks the user's credentials. The version is returned because it names the backup
            // file later.
            ICompanyFileVersion ValidateFileForUpgrading(string companyFile)
            {
                var generateVersion = GetCompanyFileVersion(companyFile);
                ValidateFeatureMatching(generateVersion);
                ValidatedCompanyFileForUpgrading(companyFile, userName, password);
                return generateVersion;
            }

            string fileNameToUpgrade = fullCompanyFilePath;
            ICompanyFileVersion generateVersion;

            // For a file needing SQL CE 4 conversion the copy is made first, so conversion and
            // validation touch only the copy. Otherwise the original is validated and then copied.
            if (IsSQLCE4UpdateRequired(fullCompanyFilePath))
            {
                try
                {
                    fileNameToUpgrade = CreateFileCopy();
                    SQLCeExtension.Execute<object>("EnsureVersion40ByFilePath", fileNameToUpgrade);
                    generateVersion = ValidateFileForUpgrading(fileNameToUpgrade);
                }
                catch (Exception)
                {
                    // The copy is deleted only when one was made, so a failure inside
                    // CreateFileCopy leaves nothing to clean; the exception is then rethrown.
                    if (fileNameToUpgrade != fullCompanyFilePath && File.Exists(fileNameToUpgrade))
                    {
                        File.Delete(fileNameToUpgrade);
                    }

                    throw;
                }
            }
            else
            {
                // Here a failed validation leaves no copy behind, because copying happens only
                // after it passes.
                generateVersion = ValidateFileForUpgrading(fileNameToUpgrade);
                fileNameToUpgrade = CreateFileCopy();
            }


            // The upgrade runs on the temp copy. The original is renamed to the backup name only
            // after the upgrade succeeds.
            companyFileManager.RunUpgradeProcess(fileNameToUpgrade, DatabaseSchemaVersion.Current);

            // The backup name puts the old version before the extension: Data.db at version 19.5
            // becomes "Data (Old v19.5).db" in the same directory.
            string appendString = OldFileNameVersion(generateVersion);
            string targetAppendFilename = Path.GetFileNameWithoutExtension(fullCompanyFilePath) + appendString +
                                          Path.GetExtension(fullCompanyFilePath);

            string directory = Path.GetDirectoryName(fullCompanyFilePath);
            string targetFilename = Path.Combine(directory, targetAppendFilename);

            // Ensure that the target does not exist.
            string fullPath = Path.GetFullPath(targetFilename);
            string fullPathOfCurrentDirectory = Path.GetFullPath(directory);

            // The combined name must resolve inside the original directory; an ordinal prefix
            // mismatch throws IOException before any file is deleted or renamed.
            if (fullPath.StartsWith(fullPathOfCurrentDirectory, StringComparison.Ordinal) == false)
            {
                throw new IOException("The file path: " + targetFilename +
                                      " is invalid because it is not within the valid directory: " + directory);
            }

            // An earlier backup with the same name is removed so the rename can take its place; a
            // failed delete becomes FileExistsError.
            if (File.Exists(fullPath))
            {
                try
                {
                    File.Delete(fullPath);
                }
                catch (IOException ex)
                {
                    throw new HuxleyApplicationException(ExceptionCodes.FileExistsError, ex);
                }
            }


            try
            {
                var absoluteFilePath = Path.GetFullPath(fullCompanyFilePath);
                // On Windows the original file's access rules are captured before the rename, so
                // they can be reapplied to the upgraded file placed at the original path.
                FileSecurity accessControl = OperatingSystem.IsWindows() ? new FileInfo(absoluteFilePath).GetAccessControl() : null;

                // The original is renamed to the backup name first, which frees its path; the
                // upgraded copy is then moved into that path. An IOException in either step
                // becomes FileExistsError.
                companyFileManager.RenameCompanyFile(absoluteFilePath, fullPath);

                abstractFactory.GetCompanyFileManager(fileNameToUpgrade)
                    .MoveTempFileToFinalLocation(fileNameToUpgrade, absoluteFilePath);

                // SetAccessRuleProtection(false, true) turns inheritance on and keeps the captured
                // rules; the rules are then applied to the new file.
                if (accessControl != null)
                {
                accessControl.SetAccessRuleProtection(false, true);
                new FileInfo(absoluteFilePath).SetAccessControl(accessControl);
                }
            }
            catch (IOException ex)
            {
                throw new HuxleyApplicationException(ExceptionCodes.FileExistsError, ex);
            }
        }

        /// <summary>
        /// Formats " (Old v{major}.{minor})" with a leading space, so version 3.2 gives " (Old
        /// v3.2)".
        /// </summary>
        private string OldFileNameVersion(ICompanyFileVersion previousVersion)
        {
            return string.Format(" (Old v{0}.{1})",
                previousVersion.VersionMajor, previousVersion.VersionMinor);
        }

        /// <summary>
        /// Validates the connection settings for the path, opens a direct connection to the file
        /// and runs the credential checks on it. The connection is disposed when they finish or
        /// throw.
        /// </summary>
        private void ValidatedCompanyFileForUpgrading(string fullCompanyFilePath, string userName, string password)
        {
            LocalDbCompanyFileValidationProvider.ValidateCfConnection(fullCompanyFilePath,
                Application.ConfigurationSettings.SqlExpressAllowed);
            using (DbConnection connection =
                LocalDbAbstractFactory.CreateFromFilePath(fullCompanyFilePath).GetDbFileWrapper(fullCompanyFilePath)
                    .GetDbConnection())
            {
                connection.Open();

                ValidateCompanyFileUpgradeUser(connection, userName, password);
            }
        }

        /// <summary>
        /// Asks the application whether a file with the given feature set mask can be used under
        /// its configured mask. When it cannot, both masks are logged and FeatureMismatchException
        /// is thrown.
        /// </summary>
        private void ValidateFeatureMatching(ICompanyFileVersion companyFileVersion)
        {
            var usabilityInfo = Application.CompanyFileCanBeUsed(companyFileVersion.FeatureSetMask,
                Application.ConfigurationSettings.FeatureSetMask);
            if (!usabilityInfo.IsUsable)
            {
                var errMsg = string.Format("Company File can not be used: " +
                                           "ApplicationFeatureSetMask={0}, " +
                                           "CompanyFileFeatureSetMask={1}",
                    usabilityInfo.ApplicationFeatureSetMask,
                    usabilityInfo.CompanyFileFeatureSetMask);
                Logger.Error(errMsg);
                throw new FeatureMismatchException(errMsg);
            }
        }


        /// <summary>
        /// Looks up the user by name through a parameter, and only the first matching row is read.
        /// No row gives BadAccountCredentials and an inactive user gives InactiveUser. Otherwise
        /// the password is checked with the user's record id and UserSince date, which may be null.
        /// </summary>
        private static void ValidateCompanyFileUpgradeUser(DbConnection connection, string userName,
            string password)
        {
            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText =
                    "Select RecordID, IsInactive, UserSince from [User] Where UserName = @UserName";

                var paraUserName = cmd.CreateParameter();
                paraUserName.ParameterName = "@UserName";
                paraUserName.DbType = DbType.String;
                paraUserName.Value = userName;
                cmd.Parameters.Add(paraUserName);

                using (var reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                        throw new HuxleySecurityException(ExceptionCodes.BadAccountCredentials);

                    int userId = reader.GetInt32(0);
                    bool isInactive = reader.GetBoolean(1);
                    DateTime? userSinceDate = reader.IsDBNull(2) ? null : (DateTime?) reader.GetDateTime(2);

                    if (isInactive)
                        throw new HuxleySecurityException(ExceptionCodes.InactiveUser);

                    AuthenticateUser(connection, userId, password, userSinceDate);
                }
            }
        }

        /// <summary>
        /// Reads the first UserData row for the user: column 0 is the password type, column 1 the
        /// stored hash and column 2 the salt. The hash buffer is sized for the type, while the salt
        /// is always read at the MD5 size. A missing row, an unknown type or a failed check all
        /// throw BadAccountCredentials.
        /// </summary>
        private static void AuthenticateUser(DbConnection connection, int userId, string password,
            DateTime? userSinceDate)
        {
            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText =
                    "Select D1, D2, D3 from UserData where UserId = @UserId";

                var paraUserId = cmd.CreateParameter();
                paraUserId.ParameterName = "@UserId";
                paraUserId.DbType = DbType.Int32;
                paraUserId.Value = userId;
                cmd.Parameters.Add(paraUserId);

                using (var reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                        throw new HuxleySecurityException(ExceptionCodes.BadAccountCredentials);

                    var passwordType = (PasswordType) reader.GetInt32(0);
                    int length = passwordType == PasswordType.MD5
                        ? CryptographyHelper.MD5_Hash_Size
                        : CryptographyHelper.SHA256_Hash_Size;
                    var hashValue = new byte[length];
                    var salt = new byte[CryptographyHelper.MD5_Hash_Size];
                    reader.GetBytes(1, 0, hashValue, 0, length);
                    reader.GetBytes(2, 0, salt, 0, CryptographyHelper.MD5_Hash_Size);

                    if (passwordType == PasswordType.MD5)
                    {
                        // The MD5 input is the upper-cased password, then the user id, then the
                        // Julian day of UserSince or 0. Password "abc" for user 7 with no
                        // UserSince is checked as "ABC70".
                        if (
                            !CryptographyHelper.VerifyMd5Hash(password.ToUpper() + userId.ToString() +
                                                              (userSinceDate.HasValue
                                                                  ? JulianDateConverter.ToJulian(
                                                                      userSinceDate.Value)
                                                                  : 0).ToString(), hashValue))
                            throw new HuxleySecurityException(ExceptionCodes.BadAccountCredentials);
                    }
                    else if (passwordType == PasswordType.Sha2)
                    {
                        // SHA-256 verification takes the password as typed, together with the
                        // stored hash and salt.
                        if (!CryptographyHelper.VerifySHA256Hash(password, hashValue, salt))
                            throw new HuxleySecurityException(ExceptionCodes.BadAccountCredentials);
                    }
                    else
                    {
                        throw new HuxleySecurityException(ExceptionCodes.BadAccountCredentials);
                    }
                }
            }
        }

        ///<summary>
        ///    Get All the Information from a company file (includes version)
        ///</summary>
        ///<param name="companyFilePath">filepath that the database resides</param>
        public ICompanyFileVersion GetCompanyFileVersion(string companyFilePath)
        {
            // A missing file throws FileDoesNotExist; every later failure, including an empty
            // Licence or DbVersionInfo table, is wrapped as FileValidationFailed.
            if (!File.Exists(companyFilePath))
            {
                throw new HuxleyApplicationException(ExceptionCodes.FileDoesNotExist);
            }

            ICompanyFileVersion generatedVersion = null;
            try
            {
                // A read-only file has that attribute cleared on disk before the connection opens,
                // so reading the version can change the file's attributes.
                FileAttributes attributes = File.GetAttributes(companyFilePath);
                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    File.SetAttributes(companyFilePath, (attributes & ~FileAttributes.ReadOnly));
                }

                LocalDbCompanyFileValidationProvider.ValidateCfConnection(companyFilePath,
                    Application.ConfigurationSettings.SqlExpressAllowed);
                using (DbConnection connection =
                    LocalDbAbstractFactory.CreateFromFilePath(companyFilePath).GetDbFileWrapper(companyFilePath)
                        .GetDbConnection())
                {
                    connection.Open();

                    using (DbCommand cmd = connection.CreateCommand())
                    {
                        // Licence
                        cmd.CommandText =
                            "Select VersionMajor, VersionMinor, ComplianceRegion, ProductCode, IsEducation from Licence";

                        using (DbDataReader rdr = cmd.ExecuteReader())
                        {
                            // Only the first Licence row is read; with no rows GetInt32 throws,
                            // which ends up as FileValidationFailed.
                            rdr.Read();

                            int fileCvMajor = rdr.GetInt32(0);
                            int fileCvMinor = rdr.GetInt32(1);
                            var complianceRegion = (ComplianceRegion) rdr.GetInt32(2);
                            var productCode = (ProductCode) rdr.GetInt32(3);
                            bool isEducation = rdr.GetBoolean(4);

                            // The Licence reader is closed before the same command runs again for
                            // the version row.
                            rdr.Close();
                            // Ordering by RecordID descending makes the first row read the most
                            // recent version record.
                            cmd.CommandText = "Select * from DbVersionInfo  order by RecordID desc";

                            using (DbDataReader sqlDataReader = cmd.ExecuteReader())
                            {
                                sqlDataReader.Read();

                                var fileSchemaMajorVersion =
                                    sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("SchemaMajorVersion"));

                                // A DbVersionInfo table without a FeatureSetMask column, or with
                                // null in it, gives a mask of 0.
                                int featureSetMask;
                                try
                                {
                                    var tempVal = sqlDataReader.GetValue(sqlDataReader.GetOrdinal("FeatureSetMask"));
                                    featureSetMask = tempVal != DBNull.Value ? Convert.ToInt32(tempVal) : 0;
                                }
                                catch (IndexOutOfRangeException)
                                {
                                    featureSetMask = 0;
                                }

                                // The profile is rebuilt from the Licence values, including the
                                // education flag stored in the file.
                                var pp = new ProductProfile(complianceRegion, productCode,
                                    isEducation);

                                generatedVersion = new CompanyFileVersion(
                                    fileCvMajor,
                                    fileCvMinor, pp,
                                    fileSchemaMajorVersion, featureSetMask);
                            }
                        }
                    }
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                throw new HuxleyApplicationException(ExceptionCodes.FileValidationFailed, ex);
            }

            return generatedVersion;
        }

        ///<summary>
        ///    Get Data File Guid of a company file
        ///</summary>
        ///<param name="companyFilePath">filepath that the database resides</param>
        public string GetCompanyFileDataFileGuid(string companyFilePath)
        {
            // Only a missing file throws; every later failure, including an empty Licence table,
            // yields an empty string.
            if (!File.Exists(companyFilePath))
            {
                throw new HuxleyApplicationException(ExceptionCodes.FileDoesNotExist);
            }

            string licenceDataFileGuid = string.Empty;
            try
            {
                string fullPath = Path.GetFullPath(companyFilePath);
                FileAttributes attributes = File.GetAttributes(fullPath);
                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    File.SetAttributes(fullPath, (attributes & ~FileAttributes.ReadOnly));
                }

                // Here the database factory is chosen from the SqlExpressAllowed setting, not from
                // the file path as in the other readers.
                using (DbConnection connection =
                    LocalDbAbstractFactory.CreateFrom(Application.ConfigurationSettings.SqlExpressAllowed)
                        .GetDbFileWrapper(companyFilePath)
                        .GetDbConnection())
                {
                    connection.Open();

                    using (DbCommand cmd = connection.CreateCommand())
                    {
                        // Licence
                        cmd.CommandText =
                            "Select DataFileGuid from Licence";

                        // ExecuteScalar returns the first column of the first row; with no row it
                        // returns null, and ToString then throws, which the catch turns into the
                        // empty result.
                        licenceDataFileGuid = cmd.ExecuteScalar().ToString();
                    }
                }
            }
            catch (Exception)
            {
            }

            return licenceDataFileGuid;
        }

        /// <summary>
        /// Returns users who have at least one LoginSession row, keyed by record id written with
        /// the invariant culture, with the user name as the value. A null UserId is stored under
        /// "0".
        /// </summary>
        public IDictionary<string, string> GetUsersLoggedOn(string companyFilePath)
        {
            if (!File.Exists(companyFilePath))
            {
                throw new HuxleyApplicationException(ExceptionCodes.FileDoesNotExist);
            }

            var dic = new Dictionary<string, string>();

            using (DbConnection connection =
                LocalDbAbstractFactory.CreateFromFilePath(companyFilePath).GetDbFileWrapper(companyFilePath)
                    .GetDbConnection())
            {
                connection.Open();

                using (DbCommand cmd = connection.CreateCommand())
                {
                    cmd.CommandText =
                        "select u.UserName, ls.UserId, max(ls.LastAccessed) as LastAccessed from [User] AS u inner join [LoginSession] as ls on ls.UserId = u.RecordID group by u.UserName, ls.UserId";

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string userName = reader.GetString(0);
                            int userRecordId = reader.IsDBNull(1) ? 0 : reader.GetInt32(1);
                            // Grouping by name and id gives one row per user, so Add sees each id
                            // once.
                            dic.Add(userRecordId.ToString(CultureInfo.InvariantCulture), userName);
                        }
                    }
                }
            }


            return dic;
        }

        /// <summary>
        /// Only credential failures turn into false; a missing file, connection or validation error
        /// still propagates from ValidatedCompanyFileForUpgrading.
        /// </summary>
        public bool IsValidCompanyFileUser(string companyFilePath, string userName, string password)
        {
            try
            {
                ValidatedCompanyFileForUpgrading(companyFilePath, userName, password);
                return true;
            }
            catch (HuxleySecurityException)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the database
        /// </summary>
        /// <param name="newCompanyFileSettings">New company file settings</param>
        public void CreateDatabase(INewCompanyFileSettings newCompanyFileSettings)
        {
            // Only LocalOnly and CloudAndLocal settings have a local database to create; a
            // cloud-only setting throws ArgumentException.
            if (newCompanyFileSettings.FileLocation != CompanyFileLocation.LocalOnly &&
                newCompanyFileSettings.FileLocation != CompanyFileLocation.CloudAndLocal)
            {
                throw new ArgumentException(
                    "NewCompanyFileSettings.FileLocation should be LocalOnly or CloudAndLocal.",
                    "newCompanyFileSettings");
            }

            // If a SyncFileAbsolutePath is specified, this is required instead of DatabaseName for the file creation
            var dbFilename = !string.IsNullOrWhiteSpace(newCompanyFileSettings.SyncFileAbsolutePath) ?
                             newCompanyFileSettings.SyncFileAbsolutePath :
                             newCompanyFileSettings.DatabaseFileName;

            // A relative path is rejected rather than resolved against the working directory.
            if (!Path.IsPathRooted(dbFilename))
            {
                throw new ArgumentException(
                    $"DatabaseFileName or SyncFileAbsolutePath ('{dbFilename}') should be a rooted path.",
                    "newCompanyFileSettings");
            }
            
            // Builds the file with reference data through the temp-then-move path of
            // CreateDatabaseLocal, replacing any file already at dbFilename.
            CreateDatabaseLocal(dbFilename, newCompanyFileSettings, true);
        }

        /// <summary>
        /// Addreferenceses the data.
        /// </summary>
        /// <param name="newCompanyFileSettings">The new company file settings.</param>
        /// <param name="connection">The connection.</param>
        /// <param name="retryDbAction">the RetryDbAction to use: null if the default CompanyFileAccess should be used</param>
        /// <param name="sqlTimeout"> Timeout length for any sql commands run from this call. </param>
        /// <param name="companyPreferences"> Company Preferences to over ride the default preferences. </param>
        /// <param name="isSmepCompanyFile"> Whether to setup additional SMEP properties. </param>
        public void AddReferenceData(INewCompanyFileSettings newCompanyFileSettings,
            ISAPIConnection connection, IRetryDbAction retryDbAction, TimeSpan sqlTimeout,
            Dictionary<string, string> companyPreferences = default(Dictionary<string, string>), bool isSmepCompanyFile = false)
        {
            // The settings and the retry action must be non-null; each missing one throws
            // ArgumentNullException.
            if (newCompanyFileSettings == null)
                throw new ArgumentNullException("newCompanyFileSettings");
            if (retryDbAction == null)
                throw new ArgumentNullException("retryDbAction");

            // Stored before seeding so that UpdateCompanyPreferencesDataSetFields, run during
            // generation, applies these overrides.
            _companyPreferences = companyPreferences;

            // Only cloud locations are seeded here; LocalOnly settings skip this step.
            if (newCompanyFileSettings.FileLocation == CompanyFileLocation.CloudBasedOnly ||
                newCompanyFileSettings.FileLocation == CompanyFileLocation.CloudAndLocal)
            {
                DatabaseManagerBase databaseManager =
                    DatabaseManagerFactory.CreateDatabaseManager(connection, retryDbAction, sqlTimeout);
                AddReferenceData(newCompanyFileSettings, connection, databaseManager);
            }

            // SMEP setup runs after the seeding, so it changes the generated settings, preferences
            // and GST accounts and, for NZ, the payroll links.
            if (isSmepCompanyFile)
            {
                SetSmepReferenceData(connection, newCompanyFileSettings.AccountsListType);
            }

            // Local-only NZ files get the GST on Imports code inside GenerateReferenceData; this
            // covers the other locations. It runs after SMEP setup because the SMEP path looks for
            // the GST Balance account that SetSmepReferenceData creates.
            if (newCompanyFileSettings.Country == ComplianceRegion.NewZealand &&
                newCompanyFileSettings.FileLocation != CompanyFileLocation.LocalOnly)
            {
                InsertNZGoImportTax(connection, isSmepCompanyFile);
            }
        }

        /// <summary>
        /// Loads the tax table effective at the given date, or at the current local time when no
        /// date is given.
        /// </summary>
        public void LoadTaxTable(ISAPIConnection connection, DateTime? date = null)
        {
            var effectiveDate = date ?? DateTime.Now;
            using (var companyFile = Application.GetCompanyFileWithFileKeyData(connection))
            {
                Application.CreateService<ISAPITaxTableService>(companyFile)
                    .LoadTaxTableForDate(effectiveDate, true);
            }
        }

        /// <summary>
        /// Returns the licence fingerprint for algorithm One; the service must be the concrete
        /// LicenceService for the cast to succeed.
        /// </summary>
        public string GetFingerPrint(INewCompanyFileSettings newCompanyFileSettings, ISAPIConnection connection)
        {
            using (var companyFile = Application.GetCompanyFileWithFileKeyData(connection))
            {
                return
                    ((LicenceService)
                        Application.CreateService<ISAPILicenceService>(companyFile))
                        .GetFingerPrint(FpAlgorithmId.One);
            }
        }

        public void AddReferenceData(INewCompanyFileSettings newCompanyFileSettings,
            ISAPIConnection connection, IDatabaseManager databaseManager)
        {
            if (newCompanyFileSettings == null)
                throw new ArgumentNullException("newCompanyFileSettings");
            if (connection == null)
                throw new ArgumentNullException("connection");
            if (databaseManager == null)
                throw new ArgumentNullException("databaseManager");

            // The manager matches the connection's database type and is kept in
            // _newCompanyFileManager, where CreateAccounts and InsertTaxCodes use it during
            // seeding.
            _newCompanyFileManager =
                CompanyFileManagerFactory.CreateCompanyFileManager(
                    connection.DatabaseType, newCompanyFileSettings, databaseManager);
            // Foreign keys stay disabled for the whole generation and are re-enabled when it
            // returns.
            _newCompanyFileManager.DisableFKConstraints();

            GenerateReferenceData(newCompanyFileSettings, connection);

            _newCompanyFileManager.EnableFKConstraints();
        }

        /// <summary>
        /// Sets default accounting periods for a new file from the current date: the conversion
        /// date from InitialiseConversionDate, a last financial month of 6 for Australia and 3
        /// otherwise, and a current financial year one after the conversion year.
        /// </summary>
        public void SetInitialAccountingPropertyValues(ISAPIConnection connection,
            INewCompanyFileSettings companyFileSettings)
        {
            using (var companyFile = Application.GetCompanyFileWithFileKeyData(connection))
            using (_huxleyDataContextFactory(connection, false))
            {
                //Set Default Conversion Date
                var conversionDate =
                    InitialiseConversionDate(companyFileSettings.Country, DateTime.Now);

                int lastFinancialMonth =
                    (companyFileSettings.Country == ComplianceRegion.Australia) ? 6 : 3;

                // For Australia at month 9 of year Y the conversion date is month 7 of Y − 1, so
                // the current financial year is Y. At month 3 of Y it is month 7 of Y − 2, and the
                // year is Y − 1.
                int currentFinancialYear = conversionDate.Year + 1;

                Application.CreateService<IAccountingPropertiesService>(companyFile)
                    .UpdateAccountingProperties(conversionDate, lastFinancialMonth,
                        currentFinancialYear);
            }
        }

        /// <summary>
        /// Returns day 1 of the financial year's first month (7 for Australia, 4 elsewhere), one
        /// year before the financial year that contains now. Australia at month 9 of year Y gives
        /// month 7 of Y − 1, and at month 3 gives month 7 of Y − 2. Elsewhere, month 5 of Y gives
        /// month 4 of Y − 1.
        /// </summary>
        internal DateTime InitialiseConversionDate(ComplianceRegion country, DateTime now)
        {
            //Set Default Conversion Date
            int conversionMonth =
                country == ComplianceRegion.Australia
                    ? 7
                    : 4;

            int conversionYear = now.Year - 1;
            int conversionYearTemp;
            if (country == ComplianceRegion.Australia)
            {
                conversionYearTemp = now.Month < 7 ? conversionYear - 1 : conversionYear;
            }
            else
            {
                conversionYearTemp = now.Month < 4 ? conversionYear - 1 : conversionYear;
            }

            return new DateTime(conversionYearTemp, conversionMonth, 1);
        }

        /// <summary>
        /// Applies SMEP defaults to a seeded file inside one data context. It excludes ARL forms
        /// and turns on alpha identifiers, bank feed auto-approve, auto-allocate and the hybrid
        /// layout. Taxable payments reporting is on for Australia only. It then creates the default
        /// form template and the GST Balance account.
        /// </summary>
        internal void SetSmepReferenceData(ISAPIConnection connection, int accountsListType)
        {
            using (var companyFile = Application.GetCompanyFileWithFileKeyData(connection))
            using (_huxleyDataContextFactory(connection, false))
            {
                var companySettingsService = Application.CreateService<ICompanySettingsService>(companyFile);
                var intSettings = companySettingsService.GetSettings() as IIntCompanySettings;

                // A settings or preferences object not of the Int interface type is left
                // unchanged.
                if (intSettings != null)
                {
                    intSettings.ExcludeARLForms = true;
                    companySettingsService.SetSettings(intSettings);
                }

                var compPrefService = Application.CreateService<ICompanyPreferencesService>(companyFile);
                var intCompPrefSettings = compPrefService.GetPreferences() as IIntCompanyPreferences;

                if (intCompPrefSettings != null)
                {
                    intCompPrefSettings.UseAlphaAccountIdentifier = true;
                    intCompPrefSettings.AutoApproveBankFeedMatches = true;
                    intCompPrefSettings.AutoAllocateBankFeedInvoiceBill = true;
                    intCompPrefSettings.UseHybridLayout = true;
                    intCompPrefSettings.TaxablePaymentsReporting = companyFile.ProductProfile.ComplianceRegion == ComplianceRegion.Australia;
                    compPrefService.SetPreferences(intCompPrefSettings);
                }

                // GST Balance is created, and the GST tax codes relinked to it, before GST
                // Collected and GST Paid are deleted, so no GST code still points at a deleted
                // account.
                CreateDefaultSlwFormTemplate(companyFile);
                CreateGstBalanceAccount(companyFile, accountsListType);
                DeleteGSTCollectedAndGSTPaidAccounts(companyFile);
                if (companyFile.ProductProfile.ComplianceRegion == ComplianceRegion.NewZealand)
                {
                    SetNZPayrollAccounts(companyFile, accountsListType);
                }
            }
        }

        /// <summary>
        /// Only the full NZ accounts list gets these payroll accounts; other types return before
        /// any check. The id of the newly inserted bank account becomes the payroll payment linked
        /// account, and the other payroll defaults are set to fixed ids.
        /// </summary>
        private void SetNZPayrollAccounts(ICompanyFile companyFile, int accountsListType)
        {
            if ((int) AccountsListType.FullNz != accountsListType)
            {
                return;
            }

            if (companyFile == null)
                throw new ArgumentNullException("companyFile");

            var compRegion = companyFile.ProductProfile.ComplianceRegion;
            // A non-NZ file reaching this point throws InvalidCompanyFile.
            if (compRegion != ComplianceRegion.NewZealand)
            {
                var errMsg = $"Invalid Compliance Region: {compRegion}";
                throw new HuxleyApplicationException(ExceptionCodes.InvalidCompanyFile, errMsg);
            }

            var acctSvc = Application.CreateService<IAccountService>(companyFile);

            var acct =
                new Account
                {
                    AcctType = (short) AccountType.Bank,
                    SubAcctType = (short) SubAccountType.BankParent,
                    ParentPtr = 1,
                    Identifier = "1-1110",
                    AccountName = "Business Bank Account #1",
                    ChartLevel = 2,
                    IsHeader = false,
                    TaxCodeId = 2
                };
            var newAccount = acctSvc.InsertItem(acct);

            var defaultAccountSvc = Application.CreateService<IDefaultAccountSettingsService>(companyFile);
            defaultAccountSvc.UpdateOrInsertDefaultAccount(DefaultAccountSettingType.PayrollPaymentLinkedAccountId,
                newAccount.Id);
            defaultAccountSvc.UpdateOrInsertDefaultAccount(DefaultAccountSettingType.PayrollPaymentTaxCode, 2);
            defaultAccountSvc.UpdateOrInsertDefaultAccount(DefaultAccountSettingType.PayAsYouGoLinkedAccountId, 4);
            defaultAccountSvc.UpdateOrInsertDefaultAccount(DefaultAccountSettingType.PayAsYouGoTaxCode, 21);
            defaultAccountSvc.UpdateOrInsertDefaultAccount(DefaultAccountSettingType.PayrollTaxLinkedAccountId,
                22);
            defaultAccountSvc.UpdateOrInsertDefaultAccount(DefaultAccountSettingType.EmployeePaymentsLinkedAccountId,
                9);
            defaultAccountSvc.UpdateOrInsertDefaultAccount(DefaultAccountSettingType.EmployeePaymentsTaxCode,
                9);
        }

        /// <summary>
        /// Adds a GOI (GST on Imports) tax code at rate 0 to an NZ file, with collected and paid
        /// accounts chosen by chart. The SMEP chart posts both to GST Balance and removes the IMP
        /// code. The standard chart uses GST Collected and GST Paid and sets an existing IMP code's
        /// rate to 5. A missing account throws InvalidAccountType, and a non-NZ file throws
        /// InvalidMethodUsage.
        /// </summary>
        internal void InsertNZGoImportTax(IConnection connection, bool isSmepCompanyFile)
        {
            using (var companyFile = Application.GetCompanyFileWithFileKeyData(connection))
            {
                if (companyFile == null)
                    throw new ArgumentNullException("companyFile");

                var compRegion = companyFile.ProductProfile.ComplianceRegion;

                if ((ComplianceRegion.NewZealand != compRegion))
                {
                    const string errMsg = "Can only be used for NZ company file";
                    throw new HuxleyApplicationException(ExceptionCodes.InvalidMethodUsage, errMsg);
                }
                

                // The data context stays open for the lookups, delete, update and insert below.
                using (_huxleyDataContextFactory(connection, false))
                {
                    IAccountService acctSvc = Application.CreateService<IAccountService>(companyFile);
                    ITaxCodeService taxCodeSvc = Application.CreateService<ITaxCodeService>(companyFile);

                    var taxCode = new TaxCode
                    {
                        Code = "GOI",
                        Description = "GST on Imports",
                        TaxCodeType = (short) TaxCodeType.GST,
                        Rate = 0.0,
                        IncludeInGstReturn = false,
                        CalculationMethod = "BasicProportional",
                        CollectedBehaviour = 1,
                        PayedBehaviour = 1,
                        RoundingMethod = "RoundMoney",
                        Threshold = 0.00m,
                        IsSystem = false,
                    };

                    var collectedAccount = new TaxCodeCollectedAccount();
                    var paidAccount = new TaxCodePaidAccount();

                    // Looked up before either branch, so the SMEP path can delete it and the
                    // standard path can update it; a missing IMP code is skipped in both.
                    var existingTaxCode = taxCodeSvc.GetTaxCodeByCode("IMP");

                    if (isSmepCompanyFile)
                    {
                        //Find the account
                        var gstBalance = acctSvc.GetAccountsBySubAccountType(SubAccountType.GstParent)
                            .Where(a => a.AccountName == GstBalanceAcctName).FirstOrDefault();

                        // FirstOrDefault returns null when no GST parent account is named exactly
                        // GST Balance, as in a file where SMEP setup has not run.
                        if (gstBalance == null)
                        {
                            var getErrMsg = $"Cannot find {GstBalanceAcctName} account";
                            throw new HuxleyApplicationException(ExceptionCodes.InvalidAccountType, getErrMsg);
                        }

                        collectedAccount.AccountRecordId = gstBalance.Id;
                        paidAccount.AccountRecordId = gstBalance.Id;

                        if (existingTaxCode != null)
                        {
                            taxCodeSvc.DeleteItem(existingTaxCode.Id);
                        }
                    }
                    else
                    {
                        var accounts = acctSvc.GetAccountsBySubAccountType(SubAccountType.GstParent);

                        //Find the accounts
                        var gstCollected = accounts.Where(a => a.AccountName == "GST Collected").FirstOrDefault();
                        if (gstCollected == null)
                        {
                            var getErrMsg = $"Cannot find GST Collected account";
                            throw new HuxleyApplicationException(ExceptionCodes.InvalidAccountType, getErrMsg);
                        }

                        var gstPaid = accounts.Where(a => a.AccountName == "GST Paid").FirstOrDefault();
                        if (gstPaid == null)
                        {
                            var getErrMsg = $"Cannot find GST Paid account";
                            throw new HuxleyApplicationException(ExceptionCodes.InvalidAccountType, getErrMsg);
                        }

                        collectedAccount.AccountRecordId = gstCollected.Id;
                        paidAccount.AccountRecordId = gstPaid.Id;

                        if (existingTaxCode != null)
                        {
                            existingTaxCode.Rate = 5.0;
                            taxCodeSvc.UpdateItem(existingTaxCode);
                        }
                    }

                    taxCode.TaxCodeCollectedAccount = collectedAccount;
                    taxCode.TaxCodePaidAccount = paidAccount;

                    // Inserted in both branches, after its accounts are attached.
                    taxCodeSvc.InsertItem(taxCode);                                    
                }
            }
        }

        /// <summary>
        /// Inserts one default form template, marked default and editable, with black feature and
        /// header colours, the Neo theme, a logo not placed left at size 100, and no images.
        /// </summary>
        private void CreateDefaultSlwFormTemplate(ICompanyFile companyFile)
        {
            if (companyFile == null)
                throw new ArgumentNullException("companyFile");

            var formTemplateSettingsService = Application.CreateService<IFormTemplateSettingsService>(companyFile);
            var defaultSlwFormTemplate =
                (ISAPIFormTemplateSettings) formTemplateSettingsService.GetNewItem();

            //create default settings from huxley
            defaultSlwFormTemplate.BusinessDetailsOptions = "BusinessName,StreetAddress,PhoneNumber,Email,Website,ABN";
            defaultSlwFormTemplate.FeatureColour = "#000000";
            defaultSlwFormTemplate.HeaderTextColour = "#000000";
            defaultSlwFormTemplate.LogoPlacementLeft = false;
            defaultSlwFormTemplate.LogoSize = 100;
            defaultSlwFormTemplate.TemplateName = "Standard";
            defaultSlwFormTemplate.Theme = "Neo";
            defaultSlwFormTemplate.UseAddressEnvelopePosition = false;
            defaultSlwFormTemplate.IsDefault = true;
            defaultSlwFormTemplate.HeaderBusinessDetailsStyle = HeaderBusinessDetailsStyle.Standard;
            defaultSlwFormTemplate.IsEditable = true;
            defaultSlwFormTemplate.Images = null;

            formTemplateSettingsService.InsertItem(defaultSlwFormTemplate);
        }

        /// <summary>
        /// Deletes every account named exactly GST Collected or GST Paid in one DeleteItems call;
        /// with no match nothing is deleted.
        /// </summary>
        internal void DeleteGSTCollectedAndGSTPaidAccounts(ICompanyFile companyFile)
        {
            if (companyFile == null)
                throw new ArgumentNullException("companyFile");

            var acctSvc = Application.CreateService<IAccountService>(companyFile);

            var ids = (from a in acctSvc.GetAllItems()
                where a.AccountName == "GST Collected" || a.AccountName == "GST Paid"
                select a.Id).ToList();

            acctSvc.DeleteItems(ids);
        }

        /// <summary>
        /// Adds the GST Balance account for Australian or NZ files and relinks GST tax codes to it.
        /// Any other region throws InvalidCompanyFile, as does an accounts list type outside
        /// FullGlobal to FullNz.
        /// </summary>
        private void CreateGstBalanceAccount(ICompanyFile companyFile, int accountsListType)
        {
            if (companyFile == null)
                throw new ArgumentNullException("companyFile");

            var compRegion = companyFile.ProductProfile.ComplianceRegion;

            switch (compRegion)
            {
                case ComplianceRegion.Australia:
                case ComplianceRegion.NewZealand:
                    if (accountsListType < (int) AccountsListType.FullGlobal ||
                        accountsListType > (int) AccountsListType.FullNz)
                    {
                        var errMsg = $"Invalid Accounts List Type, value: {accountsListType}";
                        throw new HuxleyApplicationException(
                            ExceptionCodes.InvalidCompanyFile,
                            errMsg);
                    }

                    var acctSvc = Application.CreateService<IAccountService>(companyFile);

                    //Set up Identifier
                    string identifier;
                    IAccount gstAccount;
                    // The branches rely on the enum's numeric order. Types from FullGlobal to
                    // SimpleCanada get identifier 2-1221 (Australia) or 2-1201, under account
                    // 2-1200. FullNz gets 2-3001, and the types in between get 2-3001 or 2-1201;
                    // both of these go under the top GST parent account.
                    if (accountsListType >= (int) AccountsListType.FullGlobal &&
                        accountsListType <= (int) AccountsListType.SimpleCanada)
                    {
                        identifier = (ComplianceRegion.Australia == compRegion) ? "2-1221" : "2-1201";
                        gstAccount = acctSvc.GetAccountByIdentifier("2-1200");
                    }
                    else if (accountsListType == (int) AccountsListType.FullNz)
                    {
                        identifier = "2-3001";
                        gstAccount = acctSvc.GetTopAccountBySubAccountType(SubAccountType.GstParent);
                    }
                    else
                    {
                        identifier = (ComplianceRegion.Australia == compRegion) ? "2-3001" : "2-1201";
                        gstAccount = acctSvc.GetTopAccountBySubAccountType(SubAccountType.GstParent);
                    }

                    var taxCodeService = Application.CreateService<ITaxCodeService>(companyFile);
                    // The parent id is null when no parent account is found, and the tax code is
                    // the service's default code.
                    var account =
                        new Account
                        {
                            Identifier = identifier,
                            SubAcctType = (short) SubAccountType.GstParent,
                            ParentPtr = gstAccount?.Id,
                            AccountName = GstBalanceAcctName,
                            TaxCodeRecordId = taxCodeService.GetDefaultTaxCode().Id,
                            ClassificationForStatementOfCashFlow = 0,
                            IsVisible = true,
                        };
                    var insertedGstAccount = acctSvc.InsertItem(account);

                    LinkTaxCodesToGstBalanceAccount(taxCodeService, insertedGstAccount.Id);

                    break;


                default:
                    var complianceRegionErrMsg = $"Invalid Compliance Region: {compRegion}";
                    throw new HuxleyApplicationException(ExceptionCodes.InvalidCompanyFile,
                        complianceRegionErrMsg);
            }
        }

        /// <summary>
        /// Sets both the collected and the paid account of every GST-type code to the new account,
        /// then passes the codes to UpdateItems in one call.
        /// </summary>
        private void LinkTaxCodesToGstBalanceAccount(ITaxCodeService taxCodeService, int gstBalanceAccountId)
        {
            var taxCodes = taxCodeService.GetAllItems()
                .Where(taxCode => taxCode.CodeType == TaxCodeType.GST);
            
            foreach (var taxCode in taxCodes) {
                taxCode.CollectedAccountId = gstBalanceAccountId;
                taxCode.PaidAccountId = gstBalanceAccountId;
            }

            taxCodeService.UpdateItems(taxCodes);
        }

        /// <summary>
        /// Builds a new file at a factory temp path and creates the schema for this application
        /// version and feature mask. It can seed reference data, with progress starting at
        /// startPoint, and adds foreign key constraints after the data. It can mark the file
        /// read-only, then replaces any file at fullPathFileName. The temp file is cleaned up in
        /// every case.
        /// </summary>
        private void CreateDatabaseLocal(string fullPathFileName,
            INewCompanyFileSettings newCompanyFileSettings,
            bool withReferenceData, int startPoint = 0, bool isReadOnly = false)
        {
            string tempFilePath = null;
            try
            {
                var dbAbstractFactory = LocalDbAbstractFactory.CreateFrom(Application.ConfigurationSettings.SqlExpressAllowed);

                tempFilePath = dbAbstractFactory.GenerateTempFilePath();

                _newCompanyFileManager = dbAbstractFactory.GetCompanyFileManager(tempFilePath);

                _newCompanyFileManager.CreateDatabase(Application.Version, Application.ConfigurationSettings.FeatureSetMask);

                if (withReferenceData)
                {
                    IConnection conn =
                        dbAbstractFactory.GetDatabaseManager(tempFilePath).CreateConnection(tempFilePath);

                    GenerateReferenceData(newCompanyFileSettings, conn, startPoint);
                }

                // Constraints are added only after the reference data is in.
                _newCompanyFileManager.InsertFKConstraints();

                if (isReadOnly)
                {
                    _newCompanyFileManager.MarkAsReadOnly();
                }

                try
                {
                    // An existing target is deleted first; a failure here or in the move is
                    // reported with both paths.
                    if (File.Exists(fullPathFileName))
                    {
                        File.Delete(fullPathFileName);
                    }

                    _newCompanyFileManager.MoveTempFileToFinalLocation(tempFilePath, fullPathFileName);
                }
                catch (Exception ex)
                {
                    throw new HuxleyApplicationException(
                        $"Could not copy temporary file '{tempFilePath}' to '{fullPathFileName}' during create",
                        ex);
                }
            }
            finally
            {
                    // Runs on success and on failure; after a successful move, CleanUpTempFile
                    // still receives the temp path that was moved.
                    _newCompanyFileManager.CleanUpTempFile(tempFilePath);
            }
        }

        /// <summary>
        /// Deletes the file if present and swallows every error, so cleanup never hides the
        /// caller's own exception.
        /// </summary>
        private static void TryDeleteFile(string filePath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(filePath))
                {
                    return;
                }

                var fullyQualifiedFilePath = Path.GetFullPath(filePath);
                if (File.Exists(fullyQualifiedFilePath))
                {
                    File.Delete(fullyQualifiedFilePath);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates an empty database under a random name in the system temp folder and hands its
        /// path to the callback. The file is deleted when the callback returns or throws, so the
        /// path is valid only during the callback.
        /// </summary>
        public void CreateTempDatabaseLocal(Action<string> tempDatabaseFilePathCallback)
        {
            string tempFilePath = null;
            try
            {
                tempFilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                var newCompanyFileManager = (CompanyFileManager)new SQLCompactCompanyFileManager(tempFilePath);

                newCompanyFileManager.CreateDatabase(Application.Version, Application.ConfigurationSettings.FeatureSetMask);
                tempDatabaseFilePathCallback(tempFilePath);
            }
            finally
            {
                TryDeleteFile(tempFilePath);
            }
        }

        /// <summary>
        /// Validates the settings, then seeds a connection's database in a fixed order. File key
        /// data and the licence are written through a file opened without key data, then everything
        /// else through one opened with it. Tax codes precede accounts, and CreateAccounts must
        /// precede CreateAccountBalances and LinkTaxCodesToAccounts, which read what it fills. Each
        /// progress step is a quarter of what remains above startProgress: 0 gives 25, 50, 75, and
        /// 10 gives 32, 54, 76.
        /// </summary>
        private void GenerateReferenceData(INewCompanyFileSettings newCompanyFileSettings,
            IConnection connection, int startProgress = 0, bool incrementProgressBar = true)
        {
            ValidateNewCompanyFileSettings(newCompanyFileSettings);

            var newData = _newDataManagerFactory(
                new ProductProfile(newCompanyFileSettings.Country,
                    (ProductCode) newCompanyFileSettings.ProductCode, false));

            // Null when the Account resource has no list for the type.
            _accountsList = GetChartOfAccountByAccountsListType(newCompanyFileSettings, newData);

            int eachTimeProgress = (100 - startProgress)/4;

            using (ICompanyFile noKeyFile = Application.GetCompanyFile(connection))
            {
                CreateFileData(noKeyFile);
                CreateLicence(noKeyFile, newCompanyFileSettings);
            }

            using (ICompanyFile companyFile = Application.GetCompanyFileWithFileKeyData(connection))
            using (_huxleyDataContextFactory(connection, false))
            {
                if (incrementProgressBar)
                {
                    FirePercentEvent(eachTimeProgress + startProgress);
                }

                // Base tax codes are bulk-inserted through the company file manager; consolidated
                // codes follow through the tax code service.
                InsertTaxCodes(companyFile, "TaxCode", newData);

                CreateTaxCodes(companyFile, "ConsolidatedTaxCode", newData);

                CreateAccounts(companyFile, newCompanyFileSettings, newData);
                CreateAccountBalances(companyFile);
                LinkTaxCodesToAccounts(companyFile);
                CreateCompany(companyFile, newCompanyFileSettings, newData);
                CreateCalendarEvents(companyFile);
                LoadDefaultSuperFund(companyFile);
                LoadEmploymentClassifications(companyFile);
                CreateUsers(companyFile, newData);
                CreatePartnerUsers(companyFile, newCompanyFileSettings);
                CreateStpPhase2Property(companyFile);
                
                CreateSimpleEntities<ISAPIShippingMethod, IShippingMethod, IShippingMethodService>(
                    companyFile, "ShippingMethod", "shippingMethods", newData);

                CreateSimpleEntities<ISAPIReferralSource, IReferralSource, IReferralSourceService>(
                    companyFile, "ReferralSource", "referralSources", newData);

                CreateSimpleEntities<ISAPIPaymentMethod, IPaymentMethod, IPaymentMethodService>(
                    companyFile, "PaymentMethod", "paymentMethods", newData);

                CreateSimpleEntities<ISAPILocation, ILocation, ILocationService>(companyFile, "Location",
                    "locations", newData);
                
                CreateSimpleEntities<ISAPIUnitOfMeasure, IUnitOfMeasure, IUnitOfMeasureService>(
                    companyFile, "UnitOfMeasure", "unitsofmeasure", newData);

                CreateIdentifierSequence(companyFile);
                
                // Only Australian files try to load a tax table.
                if (newCompanyFileSettings.Country == ComplianceRegion.Australia)
                {
                    TryLoadTaxTable(companyFile);
                }

                if (incrementProgressBar)
                {
                    FirePercentEvent((eachTimeProgress*2) + startProgress);
                }

                UpdateAccountBankingDetails(companyFile);

                if (incrementProgressBar)
                {
                    FirePercentEvent((eachTimeProgress*3) + startProgress);
                }

                // Runs after accounts, tax codes and banking details exist, and uses the accounts
                // list chosen above.
                UpdateLinkedAccounts(companyFile, newCompanyFileSettings, newData);

                // Local-only NZ files get the GST on Imports code here; other locations get it
                // from the public AddReferenceData.
                if(newCompanyFileSettings.FileLocation == CompanyFileLocation.LocalOnly && 
                    newCompanyFileSettings.Country == ComplianceRegion.NewZealand)
                {
                    InsertNZGoImportTax(connection, false);   
                }
            }     
        }

        /// <summary>
        /// Tries to load the table for the current date; the out value and the result are not used.
        /// </summary>
        private void TryLoadTaxTable(ICompanyFile companyFile)
        {
            var service = Application.CreateService<ISAPITaxTableService>(companyFile);
            DateTime? effective;
            service.TryLoadTaxTable(DateTime.Now, out effective);
        }

        /// <summary>
        /// Requires a financial year that is set, a last financial month from 1 to 12 and a
        /// conversion month that is set. A failed check throws ArgumentException naming settings.
        /// </summary>
        private static void ValidateNewCompanyFileSettings(INewCompanyFileSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");

            if (0 == settings.CurrentFinancialYear)
                throw new ArgumentException("The CurrentFinancialYear setting has not been set.", "settings");

            if ((1 > settings.LastFinancialMonth) || (12 < settings.LastFinancialMonth))
                throw new ArgumentException("The LastFinancialMonth setting is invalid.", "settings");

            if (default(DateTime) == settings.ConversionMonth)
                throw new ArgumentException("The ConversionMonth setting has not been set.", "settings");
        }

        /// <summary>
        /// Returns the AccountsList element whose id attribute equals the settings'
        /// AccountsListType. A missing resource, a missing ChartOfAccounts element or no matching
        /// list all return null, since the lookup's exceptions are swallowed.
        /// </summary>
        private XElement GetChartOfAccountByAccountsListType(INewCompanyFileSettings newCompanyFileSettings,
            INewDataManager newDataManager)
        {
            var currentCulture = Thread.CurrentThread.CurrentUICulture;
            var newCompanyFileData = newDataManager.GetObject("Account") as string;

            if (!string.IsNullOrEmpty(newCompanyFileData))
            {
                var dataDoc = XDocument.Load(new StringReader(newCompanyFileData));
                try
                {
                    return dataDoc.Element("ChartOfAccounts")
                        .Elements("AccountsList")
                        .First(cls => newCompanyFileSettings.AccountsListType ==
                                      int.Parse(cls.Attribute("id").Value, currentCulture.NumberFormat));
                }
                catch (Exception)
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Adds a system superannuation fund only for Australian files whose product code value is
        /// at least 30.
        /// </summary>
        private void LoadDefaultSuperFund(ICompanyFile companyFile)
        {
            if (companyFile.ProductProfile.ComplianceRegion == ComplianceRegion.Australia &&
                (int) companyFile.ProductProfile.ProductCode >= 30)
            {
                var superFundService = Application.CreateService<ISAPISuperannuationFundService>(companyFile);
                var fund = superFundService.GetNewSystemItem();
                fund.Description = "Spectrum Super";

                superFundService.InsertItem(fund);
            }
        }

        /// <summary>
        /// Inserts the nine construction worker classifications, one service call each, into every
        /// new file.
        /// </summary>
        private void LoadEmploymentClassifications(ICompanyFile companyFile)
        {
            var employmentClassifications = new List<string>();
            employmentClassifications.Add("Construction Worker Level 1 CW1(c)");
            employmentClassifications.Add("Construction Worker Level 1 CW1(d)");
            employmentClassifications.Add("Construction Worker Level 2 (CW2)");
            employmentClassifications.Add("Construction Worker Level 3 (CW3)");
            employmentClassifications.Add("Construction Worker Level 4 (CW4)");
            employmentClassifications.Add("Construction Worker Level 5 (CW5)");
            employmentClassifications.Add("Construction Worker Level 6 (CW6)");
            employmentClassifications.Add("Construction Worker Level 7 (CW7)");
            employmentClassifications.Add("Construction Worker Level 8 (CW8)");

            var employmentClassificationService =
                Application.CreateService<IIntEmploymentClassificationService>(companyFile);
            foreach (var item in employmentClassifications)
            {
                var employmentClassification = employmentClassificationService.GetNewItem();
                employmentClassification.Description = item;
                employmentClassificationService.InsertItem(employmentClassification);
            }
        }

        /// <summary>
        /// Creates each user from the User resource with an empty password and the resource's role
        /// ids.
        /// </summary>
        private void CreateUsers(ICompanyFile companyFile, INewDataManager newDataManager)
        {
            var userService = Application.CreateService<IUserService>(companyFile);

            GetSimpleEntities<ISAPIUser, IUser>("User", "users", () => GetNewUserItem(companyFile), newDataManager)
                .ForEach(item =>
                    userService.CreateNewUser(item.UserName, string.Empty, item.RoleIds));
        }

        /// <summary>
        /// Creates each partner user with the role whose name matches exactly. A user whose role is
        /// not found is skipped without error, and a null list does nothing. The email is passed
        /// for two parameters.
        /// </summary>
        private void CreatePartnerUsers(ICompanyFile companyFile, INewCompanyFileSettings newCompanyFileSettings)
        {
            var userService = Application.CreateService<IUserService>(companyFile);
            var roleService = Application.CreateService<IRoleService>(companyFile);

            var partnerUsers = newCompanyFileSettings.PartnerUsers;
            var roles = roleService.GetAllItems().ToList();

            if (partnerUsers != null)
            {
                foreach (var item in partnerUsers)
                {
                    var role = roles.FirstOrDefault(r => r.Name == item.Role);
                    if (role != null)
                    {
                        userService.CreateNewUser(item.Name, item.Password, item.Email, item.Email, item.IsAdvisor,
                            item.InviteUser, item.IsOnlineAdministrator, new[] {role.Id});
                    }
                }
            }
        }

        /// <summary>
        /// Stores a boolean company property named StpPhase2 with value true.
        /// </summary>
        private void CreateStpPhase2Property(ICompanyFile companyFile)
        {
            var propertyService =
                Application.CreateService<ICompanyPropertyService>(companyFile);
            var stpPhase2Prop = new CompanyPropertyBool();
            ((CompanyProperty) stpPhase2Prop).Name = "StpPhase2";
            stpPhase2Prop.ValueBool = true;
            ((CompanyProperty) stpPhase2Prop).Type = (int) CompanyPropertyType.Boolean;

            propertyService.InsertProperty(stpPhase2Prop);
        }

        /// <summary>
        /// Creates the file key data through a summary session, before GenerateReferenceData opens
        /// the file with key data.
        /// </summary>
        private void CreateFileData(ICompanyFile companyFile)
        {
            using (var uow = ((ISAPICompanyFile) companyFile).GetSummaryDataSession())
            {
                _fileDataRepository.CreateCompanyFileKeyData(uow);
            }
        }

        /// <summary>
        /// Loads the default tax codes and the tax-code link map, then builds the account dataset
        /// from the chosen accounts list using the file's culture. Table 1 (accounts) is filled
        /// with help from table 2 (per-account tax code ids) and inserted. Both copies are detached
        /// from the dataset first.
        /// </summary>
        private void CreateAccounts(ICompanyFile companyFile, INewCompanyFileSettings newCompanyFileSettings,
            INewDataManager newDataManager)
        {
            LoadCustomerSuplierDefaultTaxCode(newDataManager);
            LoadTaxCodeLinkAccount(newCompanyFileSettings.AccountsListType, newDataManager);

            var chartsData = DefaultCompanyDataHelper.GetAccountDataSetFromResource(_accountsList,
                companyFile.Culture.CultureInfo);
            var accountTable = chartsData.Tables[1].Copy();
            accountTable.ParentRelations.Clear();
            accountTable.Constraints.Clear();

            var chartTaxcodeTable = chartsData.Tables[2].Copy();
            chartTaxcodeTable.ParentRelations.Clear();
            chartTaxcodeTable.Constraints.Clear();

            UpdateAccountDataSetFields(companyFile, newCompanyFileSettings, accountTable, chartTaxcodeTable,
                newDataManager);

            _newCompanyFileManager.InsertAccounts(accountTable);
        }

        /// <summary>
        /// Bulk-inserts table 1 of the tax code dataset built from the resource's taxCodes element.
        /// </summary>
        private void InsertTaxCodes(ICompanyFile companyFile, string resourceName, INewDataManager newDataManager)
        {
            var taxCodeSet = DefaultCompanyDataHelper.GetTaxCodesDataSetFromResource(
                GetListOfTaxCodesFromResource(resourceName, "taxCodes", newDataManager),
                companyFile.Culture.CultureInfo);

            var taxCodes = taxCodeSet.Tables[1].Copy();
            taxCodes.ParentRelations.Clear();
            taxCodes.Constraints.Clear();

            _newCompanyFileManager.InsertTaxCodes(taxCodes);
        }

        /// <summary>
        /// Inserts the resource's tax codes in ascending id order inside one data session,
        /// submitted once all are added.
        /// </summary>
        private void CreateTaxCodes(ICompanyFile companyFile, string resourceName, INewDataManager newDataManager)
        {
            if (companyFile == null)
                throw new ArgumentNullException("companyFile");

            #region - Precache Tax Code -

            var taxCodeDic =
                PreCacheSimpleEntities<ISAPITaxCode, ITaxCode, ITaxCodeService>(companyFile, resourceName, "taxCodes",
                    newDataManager);

            var taxCodeService =
                (ISAPIBusinessObjectService<ITaxCode>)Application.CreateService<ITaxCodeService>(companyFile);

            SubmitDataSession(companyFile, ds => { taxCodeDic.OrderBy(kvp => kvp.Key).ForEach(kvp => { taxCodeService.InsertItem(ds, kvp.Value); }); });

            #endregion

        }
        

        /// <summary>
        /// Inserts the balances gathered by UpdateAccountDataSetFields in one session; it needs
        /// CreateAccounts to have built the dictionary.
        /// </summary>
        private void CreateAccountBalances(ICompanyFile companyFile)
        {
            var service = Application.CreateService<IAccountBalanceService>(companyFile);
            var isapiBusinessObjectService = (ISAPIBusinessObjectService<IAccountBalance>) service;

            SubmitDataSession(companyFile, ds =>
            {
                _accountBalanceDic.Values.ForEach(accountBalance =>
                {
                    isapiBusinessObjectService.InsertItem(ds, accountBalance);
                });
            });
        }

        /// <summary>
        /// Creates the licence record from the serial number, a non-education profile for the
        /// settings' country and product, and the company name.
        /// </summary>
        private void CreateLicence(ICompanyFile cf, INewCompanyFileSettings settings)
        {
            var sapiLicenceService = (ISAPILicenceService) Application.CreateService<ILicenceService>(cf);
            var pp = new ProductProfile(settings.Country, (ProductCode) settings.ProductCode, false);
            sapiLicenceService.CreateLicence(settings.SerialNumber, pp,
                settings.CompanyName);
        }

        /// <summary>
        /// Fills each tax code's collected and paid accounts from the link map according to its
        /// type; types not listed keep their accounts. Export and luxury car codes get only a
        /// collected account, import codes only a paid one. All codes go back in one UpdateItems
        /// call.
        /// </summary>
        private void LinkTaxCodesToAccounts(ICompanyFile companyFile)
        {
            var service = Application.CreateService<ITaxCodeService>(companyFile);
            var taxCodeService = (ISAPIBusinessObjectService<ITaxCode>) service;
            var taxCodes = service.GetAllItems();
            foreach (var taxCode in taxCodes)
            {
                switch (taxCode.CodeType)
                {
                    case TaxCodeType.Export:
                        taxCode.CollectedAccountId = GetLinkedAccountId(TaxCodeLinkedAccountType.SalesTaxCollected);
                        break;
                    case TaxCodeType.GST:
                        taxCode.CollectedAccountId = GetLinkedAccountId(TaxCodeLinkedAccountType.GSTCollected);
                        taxCode.PaidAccountId = GetLinkedAccountId(TaxCodeLinkedAccountType.GSTPaid);
                        break;
                    case TaxCodeType.ABN:
                        taxCode.CollectedAccountId = GetLinkedAccountId(TaxCodeLinkedAccountType.ABNCredits);
                        taxCode.PaidAccountId = GetLinkedAccountId(TaxCodeLinkedAccountType.ABNPayable);
                        break;
                    case TaxCodeType.Resident:
                        taxCode.CollectedAccountId =
                            GetLinkedAccountId(TaxCodeLinkedAccountType.WithholdingCredits);
                        taxCode.PaidAccountId =
                            GetLinkedAccountId(TaxCodeLinkedAccountType.WithholdingsPayable);
                        break;
                    case TaxCodeType.Import:
                        taxCode.PaidAccountId = GetLinkedAccountId(TaxCodeLinkedAccountType.ImportDutyPayable);
                        break;
                    case TaxCodeType.ABNLuxurty:
                        taxCode.CollectedAccountId = GetLinkedAccountId(TaxCodeLinkedAccountType.LuxuryCarTaxCollected);
                        break;
                }
            }

            taxCodeService.UpdateItems(taxCodes);
        }

        /// <summary>
        /// Returns the record id linked to the type, or null when the type is missing or maps to 0.
        /// A type mapped to record 12 gives 12; a type mapped to 0, or absent, gives null.
        /// </summary>
        private int? GetLinkedAccountId(TaxCodeLinkedAccountType taxCodeLinkedAccountType)
        {
            int id;
            _taxTypeLinkAccIdToRec.TryGetValue(Convert.ToInt32(taxCodeLinkedAccountType), out id);
            return id != default(int) ? id : default(int?);
        }

        /// <summary>
        /// Creates one identifier sequence per event type from JournalTransaction to Invoice,
        /// stepping through the enum values one at a time, in one session. Most get six digits, a
        /// maximum of 99999999999 and a two-letter prefix. Memos, quotes, sales orders and invoices
        /// use eight digits and a larger maximum.
        /// </summary>
        private void CreateIdentifierSequence(ICompanyFile companyFile)
        {
            var identifierSequenceService =
                Application.CreateService<ISAPIIdentifierSequenceService>(companyFile);

            SubmitDataSession(companyFile, ds =>
            {
                for (var i = IdentifierSequenceEventType.JournalTransaction;
                    i <= IdentifierSequenceEventType.Invoice;
                    i++)
                {
                    var sequence = identifierSequenceService.GetNewIdentifierSequence();
                    sequence.FormatSpecifier = "000000";
                    sequence.MaxValue = 99999999999;
                    sequence.SequenceType = i;

                    switch (i)
                    {
                        case IdentifierSequenceEventType.JournalTransaction:
                            sequence.Prefix = "GJ";
                            break;
                        case IdentifierSequenceEventType.TransferMoney:
                            sequence.Prefix = "TR";
                            break;
                        case IdentifierSequenceEventType.Spend:
                            sequence.Prefix = "CD";
                            break;
                        case IdentifierSequenceEventType.Receive:
                            sequence.Prefix = "CR";
                            break;
                        case IdentifierSequenceEventType.EmployeePayment:
                            sequence.Prefix = "EP";
                            break;
                        case IdentifierSequenceEventType.Customer:
                            sequence.Prefix = "SC";
                            break;
                        case IdentifierSequenceEventType.Employee:
                            sequence.Prefix = "IE";
                            break;
                        case IdentifierSequenceEventType.Supplier:
                            sequence.Prefix = "CS";
                            break;
                        case IdentifierSequenceEventType.EmployeeLeave:
                            sequence.Prefix = "IE";
                            break;
                        case IdentifierSequenceEventType.Sales:
                            sequence.Prefix = "SJ";
                            break;
                        case IdentifierSequenceEventType.Purchase:
                            sequence.Prefix = "PJ";
                            break;
                        // Debit and credit memos get an empty prefix.
                        case IdentifierSequenceEventType.AccountPayableDebitMemo:
                        case IdentifierSequenceEventType.AccountReceivableCreditMemo:
                            sequence.Prefix = "";
                            sequence.FormatSpecifier = "00000000";
                            sequence.MaxValue = 9999999999999;
                            break;
                        case IdentifierSequenceEventType.PayrollMemorisation:
                            sequence.Prefix = "PS";
                            break;
                        case IdentifierSequenceEventType.Item:
                            sequence.Prefix = "IJ";
                            break;
                        case IdentifierSequenceEventType.Account:
                            sequence.Prefix = "AS";
                            break;
                        case IdentifierSequenceEventType.Quote:
                            sequence.Prefix = "QU";
                            sequence.FormatSpecifier = "00000000";
                            sequence.MaxValue = 9999999999999;
                            break;
                        case IdentifierSequenceEventType.SalesOrder:
                            sequence.Prefix = "SO";
                            sequence.FormatSpecifier = "00000000";
                            sequence.MaxValue = 9999999999999;
                            break;
                        case IdentifierSequenceEventType.Invoice:
                            sequence.Prefix = "INV";
                            sequence.FormatSpecifier = "00000000";
                            sequence.MaxValue = 9999999999999;
                            break;
                    }
                    // EmployeeWage gets a sequence built but not inserted.
                    if (i != IdentifierSequenceEventType.EmployeeWage)
                    {
                        identifierSequenceService.InsertItem(ds, sequence);
                    }
                }
            });
        }

        /// <summary>
        /// Marks Monday to Friday as working days and creates calendar events for the current
        /// fiscal year and the next. The fiscal year comes from the file's accounting properties.
        /// </summary>
        private void CreateCalendarEvents(ICompanyFile companyFile)
        {
            var service = Application.CreateService<ISAPICalendarDayService>(companyFile);

            var workingDaysOfWeek = new Dictionary<DayOfWeek, bool>
                                    {
                                        {DayOfWeek.Sunday, false},
                                        {DayOfWeek.Monday, true},
                                        {DayOfWeek.Tuesday, true},
                                        {DayOfWeek.Wednesday, true},
                                        {DayOfWeek.Thursday, true},
                                        {DayOfWeek.Friday, true},
                                        {DayOfWeek.Saturday, false},
                                    };
            service.InitialiseDaysOff(workingDaysOfWeek);

            var fiscalYear = companyFile.AccountingProperties.CurrentFiscalYear;

            var eventService = Application.CreateService<ISAPICalendarEventService>(companyFile);

            eventService.CreateCalendarEventForYear(fiscalYear);
            eventService.CreateCalendarEventForYear(fiscalYear+1);
        }

        /// <summary>
        /// Every bank and credit card account gets new bank details, with bank file creation and
        /// self-balancing transactions off, and its own identifier sequence, all inside one
        /// session.
        /// </summary>
        private void UpdateAccountBankingDetails(ICompanyFile companyFile)
        {
            var service = Application.CreateService<IAccountService>(companyFile);
            var identifierSequenceService = Application.CreateService<ISAPIAccountIdentifierSequenceService>(companyFile);

            SubmitDataSession(companyFile, ds =>
            {
                foreach (var account in service.GetAccountsBySubAccountType(SubAccountType.BankParent))
                {
                    var accountBankDetail = service.GetNewAccountBankDetail();
                    accountBankDetail.CreateBankFile = false;
                    accountBankDetail.IncludeSelfBalancingTransaction = false;

                    account.BankingDetails = accountBankDetail;
                    service.UpdateItem(account);

                    var identifierSequence = identifierSequenceService.GetNewItemByAccountId(ds, account.Id);
                    identifierSequenceService.InsertItem(identifierSequence);
                }

                foreach (var account in service.GetAccountsBySubAccountType(SubAccountType.CreditCard))
                {
                    var accountBankDetail = service.GetNewAccountBankDetail();
                    accountBankDetail.CreateBankFile = false;
                    accountBankDetail.IncludeSelfBalancingTransaction = false;

                    account.BankingDetails = accountBankDetail;
                    service.UpdateItem(account);

                    var identifierSequence = identifierSequenceService.GetNewItemByAccountId(ds, account.Id);
                    identifierSequenceService.InsertItem(identifierSequence);
                }
            });
        }

        /// <summary>
        /// Runs the code against a summary session and submits once. If the code throws, nothing is
        /// submitted and the session is still disposed.
        /// </summary>
        private static void SubmitDataSession(ICompanyFile companyFile, Action<IUnitOfWork> code)
        {
            using (var ds = ((ISAPICompanyFile) companyFile).GetSummaryDataSession())
            {
                code(ds);
                ds.SubmitChanges();
            }
        }

        /// <summary>
        /// Points each default account setting at the chart account linked to its setting type for
        /// the settings' accounts list; with no default settings nothing changes. A link of 0
        /// leaves the setting unchanged, and a setting type missing from the LinkedAccount resource
        /// makes First throw. The settings are saved with InitializeDefaultAccounts.
        /// </summary>
        private void UpdateLinkedAccounts(ICompanyFile companyFile, INewCompanyFileSettings newCompanyFileSettings,
            INewDataManager newDataManager)
        {
            var defaultAccountService = companyFile.DefaultAccountSettingsService;
            var defaultAccounts = defaultAccountService.GetDefaultAccounts().ToList();
            if (!defaultAccounts.Any())
            {
                return;
            }

            var linkAccData = newDataManager.GetObject("LinkedAccount") as string;
            XDocument linkedDoc = null;
            if (!string.IsNullOrEmpty(linkAccData))
            {
                linkedDoc = XDocument.Load(new StringReader(linkAccData));
            }

            var accountService = Application.CreateService<IAccountService>(companyFile);
            foreach (var defaultAccount in defaultAccounts)
            {
                var account = GetAccountByXmlId(accountService, _accountsList,
                    GetLinkedAccountXmlId(newCompanyFileSettings, linkedDoc, (int) defaultAccount.SettingType, "linkedAccounts"));
                if (account != null)
                    defaultAccount.AccountId = account.Id.IsNew() ? default(int?) : account.Id;
            }

            defaultAccountService.InitializeDefaultAccounts(defaultAccounts);
        }

        /// <summary>
        /// Rejects null with InvalidArgument and any type not implementing ICompanyFileSettings
        /// with InvalidMethodUsage, then runs all rules.
        /// </summary>
        public IEnumerable<IValidationResult> Validate(object entity)
        {
            if (entity == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.InvalidArgument);
            }

            var entityType = entity.GetType();
            if (!typeof (ICompanyFileSettings).IsAssignableFrom(entityType))
                throw new HuxleyApplicationException(ExceptionCodes.InvalidMethodUsage,
                    "Type is not ICompanyFileSettings");

            return CompanyFileSettingsValidationManager.ValidateObject(entity as IDomainObject,
                null, null);
        }

        /// <summary>
        /// Makes the same checks as the single-argument Validate, then runs only the rules for
        /// propertyName.
        /// </summary>
        public IEnumerable<IValidationResult> Validate(object entity, string propertyName)
        {
            if (entity == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.InvalidArgument);
            }

            var entityType = entity.GetType();
            if (!typeof (ICompanyFileSettings).IsAssignableFrom(entityType))
                throw new HuxleyApplicationException(ExceptionCodes.InvalidMethodUsage,
                    "Type is not ICompanyFileSettings");

            return CompanyFileSettingsValidationManager.ValidateProperty(entity as IDomainObject,
                propertyName, null, null);
        }

        /// <summary>
        /// Returns one descriptor per rule for settings types, and an empty list for null or any
        /// other type.
        /// </summary>
        public IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            var result = new List<IBusinessRuleDescriptor>();
            if ((t != null) && (typeof (ICompanyFileSettings).IsAssignableFrom(t)))
                result.AddRange(CompanyFileSettingsValidationManager.Rules.Select(
                    rule => new BusinessRuleDescriptor(t, rule)));
            return result;
        }

        /// <summary>
        /// Concatenates the per-property results in the order of propertyNames; an empty list
        /// returns an empty result without checking the entity.
        /// </summary>
        public IEnumerable<IValidationResult> Validate(object entity, IEnumerable<string> propertyNames)
        {
            var result = new List<IValidationResult>();
            foreach (var propertyName in propertyNames)
            {
                result.AddRange(Validate(entity, propertyName));
            }
            return result;
        }

        #endregion

        #region - Business Rules -

        /// <summary>
        /// Registers length, required and format rules on InstanceName, ServerName and
        /// DatabaseName, plus the reserved-word check on DatabaseName.
        /// </summary>
        private void AddBusinessRules(IValidationManager companyFileSettingsValidationManager)
        {
            var ruleTest1 = new BusinessRule(
                CommonBusinessRules.StringMaxLength,
                Severity.Error,
                "InstanceName", "InstanceName Max length");
            companyFileSettingsValidationManager.AddBusinessRule(ruleTest1);

            var ruleTest2 = new BusinessRule(
                CommonBusinessRules.StringRequired,
                Severity.Error,
                "InstanceName", "You must enter an Instance Name");
            companyFileSettingsValidationManager.AddBusinessRule(ruleTest2);

            var ruleTest3 = new BusinessRule(
                CommonBusinessRules.StringMaxLength,
                Severity.Error,
                "ServerName", "ServerName Max length");
            companyFileSettingsValidationManager.AddBusinessRule(ruleTest3);

            var ruleTest4 = new BusinessRule(
                CommonBusinessRules.StringRequired,
                Severity.Error,
                "ServerName", "You must enter a Server Name");
            companyFileSettingsValidationManager.AddBusinessRule(ruleTest4);

            var ruleTest7 = new BusinessRule(
                CommonBusinessRules.StringMaxLength,
                Severity.Error,
                "DatabaseName", "DatabaseName Max length");
            companyFileSettingsValidationManager.AddBusinessRule(ruleTest7);

            var ruleTest8 = new BusinessRule(
                CommonBusinessRules.RegularExpressionMatch,
                Severity.Error,
                "DatabaseName", "DatabaseName format");
            companyFileSettingsValidationManager.AddBusinessRule(ruleTest8);

            var ruleTest9 = new BusinessRule(
                CommonBusinessRules.StringRequired,
                Severity.Error,
                "DatabaseName", "You must enter a Database Name");
            companyFileSettingsValidationManager.AddBusinessRule(ruleTest9);

            // The reserved-word rule reports the NewCompanyFileNameReserved code that
            // CheckReservedWords sets.
            var ruleTest10 = new BusinessRule(
                CheckReservedWords,
                Severity.Error,
                "DatabaseName", "You must enter a Database Name");
            companyFileSettingsValidationManager.AddBusinessRule(ruleTest10);
        }

        /// <summary>
        /// Fails the rule and sets the result code when the settings' DatabaseName is in the
        /// reserved list; otherwise it passes. The object must be an ICompanyFileSettings, or the
        /// cast throws.
        /// </summary>
        private bool CheckReservedWords(object businessObject, BusinessRuleArgs e)
        {
            var newCompanyFile = (ICompanyFileSettings) businessObject;
            if (IsDatabaseNameReservedWord(newCompanyFile.DatabaseName))
            {
                e.Result.Code = ValidationCodes.NewCompanyFileNameReserved;
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Copies the handler before the null check, caps the value at 100 and raises the event;
        /// with no subscriber nothing happens.
        /// </summary>
        private void FirePercentEvent(int value)
        {
            var mypercentComplete = PercentComplete;
            if (mypercentComplete != null)
            {
                value = (value <= 100) ? value : 100;
                mypercentComplete(this, new PercentCompleteEventArgs(value));
            }
        }
    }
}
