/*
 * Converts XElement fragments of default company data into ADO.NET DataSets. Each public method
 * turns its element into a UTF-8 string, reads that through an XmlReader and lets DataSet.ReadXml
 * infer the schema, all inside LocalisationHelper.ExecuteWithCultureInfo with either the company
 * file's culture or one passed in. For settings, the inferred string fields are converted one by
 * one into a new table whose typed columns and defaults AddCompanySettingColumnsToDataSet defines.
 * For accounts, extra typed columns with defaults are appended to the second inferred table after
 * loading. AddNewColumn builds the columns for both paths and reads the text "Null" as "no
 * default, nulls allowed".
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;

namespace VALNEVIK.Huxley.Services.Core
{
    /// <summary>
    /// Help methods for helping with default data such as Get Default Account or Company file
    /// </summary>
    internal static class DefaultCompanyDataHelper
    {
        #region Public Methods

        /// <summary>
        /// Get Dataset from default company preference file
        /// </summary>
        /// <param name="selectedCompanyFilePreferencesList">Preferences</param>
        /// <param name="companyFile">Company File</param>
        /// <returns></returns>
        public static DataSet GetCompanyFilePreferencesDataSetFromResource(XElement selectedCompanyFilePreferencesList, ICompanyFile companyFile)
        {
            // Declared outside the lambda so the lambda can assign it and the method can return it
            // afterwards. If the lambda never runs, the method returns null.
            DataSet companyPreferencesDataSet = null;
            // Reads and parses under the culture of the company file passed in. companyFile and
            // its Culture must be non-null, or this line throws before any XML is read.
            LocalisationHelper.ExecuteWithCultureInfo(
                companyFile.Culture.CultureInfo,
                () =>
                {
                    companyPreferencesDataSet = new DataSet();
                    // The element goes through a string and a UTF-8 byte stream so that ReadXml
                    // gets an XmlReader. The whole element, root included, becomes the document
                    // that ReadXml sees.
                    XmlReader companyPreferencesXmlReader = XmlReader.Create(new MemoryStream(Encoding.UTF8.GetBytes(selectedCompanyFilePreferencesList.ToString())));
                    // No schema is supplied, so ReadXml infers tables and columns from the element
                    // structure. Leaf values arrive as strings, and the table layout depends
                    // entirely on how the XML is nested.
                    companyPreferencesDataSet.ReadXml(companyPreferencesXmlReader);
                });
            // Returns the DataSet with the schema exactly as ReadXml inferred it. Unlike the
            // settings and account paths, no columns are added or converted.
            return companyPreferencesDataSet;
        }

        /// <summary>
        /// Get Dataset from default company settings file
        /// </summary>
        /// <param name="selectedCompanyFileSettingsList">Settings</param>
        /// <param name="companyFile">Company File</param>
        /// <returns></returns>
        public static DataSet GetCompanyFileSettingsDataSetFromResource(XElement selectedCompanyFileSettingsList, ICompanyFile companyFile)
        {
            // Filled inside the culture wrapper below. The string-to-number and string-to-date
            // conversions in the loop use Convert without a format provider, so they parse with
            // the thread's current culture at that moment.
            DataSet companySettingsDataSet = null;
            LocalisationHelper.ExecuteWithCultureInfo(
                companyFile.Culture.CultureInfo,
                () =>
                {
                    // The output DataSet is created empty, and its single table gets its full
                    // typed schema before any row is added.
                    companySettingsDataSet = new DataSet();
                    // The output table has exactly one table, so Tables[0] in the copy loop always
                    // refers to "companysettings".
                    companySettingsDataSet.Tables.Add("companysettings");
                    // The columns must exist before the loop calls Rows.Add, because each new row
                    // is filled from the column defaults and then overwritten field by field.
                    AddCompanySettingColumnsToDataSet(companySettingsDataSet);
                    // Like the preferences path, the source element is serialized to UTF-8 and
                    // read back. Here it goes into a throwaway DataSet rather than the result.
                    XmlReader companySettingsXmlReader = XmlReader.Create(new MemoryStream(Encoding.UTF8.GetBytes(selectedCompanyFileSettingsList.ToString())));

                    // Holds the XML as ReadXml infers it, with string columns, purely as a source
                    // to convert from. Only its first table is read, and it is never returned.
                    DataSet tempDataSet = new DataSet();
                    // The inferred table only has columns for elements that appear in the XML.
                    // Every Field<string> lookup by name below requires that element to be
                    // present, or it throws ArgumentException.
                    tempDataSet.ReadXml(companySettingsXmlReader);

                    // Copies each source row into a new typed row at the same index. An empty
                    // source table yields an empty "companysettings" table, while a source with no
                    // inferred table at all makes Tables[0] throw.
                    for (int count = 0; count < tempDataSet.Tables[0].Rows.Count; count++)
                    {
                        // Rows.Add with no arguments appends a row filled with each column's
                        // DefaultValue, or DBNull where none is set.
                        companySettingsDataSet.Tables[0].Rows.Add();
                        // The output table started empty and gains one row per iteration, so index
                        // count always addresses the row just added.
                        DataRow newRow = companySettingsDataSet.Tables[0].Rows[count];
                        DataRow resourceRow = tempDataSet.Tables[0].Rows[count];
                        // Flags are matched with an ordinal, case-sensitive string Equals. "true"
                        // gives true, while "True", "1" or "yes" give false. A DBNull value makes
                        // Field return null, and the Equals call then throws
                        // NullReferenceException.
                        newRow.SetField("CoInfo", resourceRow.Field<string>("CoInfo").Equals("true"));
                        newRow.SetField("GLLinks", resourceRow.Field<string>("GLLinks").Equals("true"));
                        newRow.SetField("GLBalances", resourceRow.Field<string>("GLBalances").Equals("true"));
                        newRow.SetField("ARLinks", resourceRow.Field<string>("ARLinks").Equals("true"));
                        newRow.SetField("ARBalances", resourceRow.Field<string>("ARBalances").Equals("true"));
                        newRow.SetField("APLinks", resourceRow.Field<string>("APLinks").Equals("true"));
                        newRow.SetField("APBalances", resourceRow.Field<string>("APBalances").Equals("true"));
                        newRow.SetField("IBoxPacking", resourceRow.Field<string>("IBoxPacking").Equals("true"));
                        newRow.SetField("IBoxUnpacked", resourceRow.Field<string>("IBoxUnpacked").Equals("true"));
                        newRow.SetField("Purge13", resourceRow.Field<string>("Purge13").Equals("true"));
                        newRow.SetField("UsedTransAssist", resourceRow.Field<string>("UsedTransAssist").Equals("true"));
                        newRow.SetField("PurgeInvoice13", resourceRow.Field<string>("PurgeInvoice13").Equals("true"));
                        newRow.SetField("PurgePurchase13", resourceRow.Field<string>("PurgePurchase13").Equals("true"));
                        newRow.SetField("PurgeInvDetail13", resourceRow.Field<string>("PurgeInvDetail13").Equals("true"));
                        newRow.SetField("PurgePurchDetail13", resourceRow.Field<string>("PurgePurchDetail13").Equals("true"));
                        newRow.SetField("NeedTALExport", resourceRow.Field<string>("NeedTALExport").Equals("true"));
                        newRow.SetField("CurrencyFormatDisplayLeadingZeros", resourceRow.Field<string>("CurrencyFormatDisplayLeadingZeros").Equals("true"));
                        // Convert.ToInt32 returns 0 for a null string but throws FormatException
                        // for an empty or non-numeric one. For example, "42" becomes 42 and ""
                        // throws. Values outside the Int32 range throw OverflowException.
                        newRow.SetField("LastGeneralJournalNumber", Convert.ToInt32(resourceRow.Field<string>("LastGeneralJournalNumber")));
                        newRow.SetField("LastSalesJournalNumber", Convert.ToInt32(resourceRow.Field<string>("LastSalesJournalNumber")));
                        newRow.SetField("LastPurchJournalNumber", Convert.ToInt32(resourceRow.Field<string>("LastPurchJournalNumber")));
                        newRow.SetField("LastCashDispNumber", Convert.ToInt32(resourceRow.Field<string>("LastCashDispNumber")));
                        newRow.SetField("LastCashReceiptNumber", Convert.ToInt32(resourceRow.Field<string>("LastCashReceiptNumber")));
                        newRow.SetField("LastInventoryJournalNumber", Convert.ToInt32(resourceRow.Field<string>("LastInventoryJournalNumber")));
                        newRow.SetField("LastSaleInvoiceNumber", Convert.ToInt32(resourceRow.Field<string>("LastSaleInvoiceNumber")));
                        newRow.SetField("LastPurchInvoiceNumber", Convert.ToInt32(resourceRow.Field<string>("LastPurchInvoiceNumber")));
                        newRow.SetField("LastReceiptNumber", Convert.ToInt32(resourceRow.Field<string>("LastReceiptNumber")));
                        newRow.SetField("AOEntityId", Convert.ToInt32(resourceRow.Field<string>("AOEntityId")));
                        newRow.SetField("LastPaymentNumber", Convert.ToInt32(resourceRow.Field<string>("LastPaymentNumber")));
                        newRow.SetField("OSCConnectionId", Convert.ToInt32(resourceRow.Field<string>("OSCConnectionId")));
                        newRow.SetField("CurrencyFormatNumberOfDigitsAfterDecimal", Convert.ToInt32(resourceRow.Field<string>("CurrencyFormatNumberOfDigitsAfterDecimal")));
                        newRow.SetField("CurrencyFormatPositionOfCurrencySymbolInternal", Convert.ToInt32(resourceRow.Field<string>("CurrencyFormatPositionOfCurrencySymbolInternal")));
                        newRow.SetField("CurrencyFormatNegativeNumberFormatInternal", Convert.ToInt32(resourceRow.Field<string>("CurrencyFormatNegativeNumberFormatInternal")));
                        // These flags use the same exact-match rule as the earlier ones: only the
                        // lowercase text "true" sets them.
                        newRow.SetField("BackupTemplate", resourceRow.Field<string>("BackupTemplate").Equals("true"));
                        newRow.SetField("DisplayFormFilter", resourceRow.Field<string>("DisplayFormFilter").Equals("true"));
                        newRow.SetField("DisableProcessPayrollWarning", resourceRow.Field<string>("DisableProcessPayrollWarning").Equals("true"));
                        newRow.SetField("Lock13", resourceRow.Field<string>("Lock13").Equals("true"));
                        // The weekday flags come straight from the XML, so the Monday-to-Friday
                        // defaults declared on the columns are overwritten for every copied row.
                        newRow.SetField("isSundayBusinessDay", resourceRow.Field<string>("isSundayBusinessDay").Equals("true"));
                        newRow.SetField("isMondayBusinessDay", resourceRow.Field<string>("isMondayBusinessDay").Equals("true"));
                        newRow.SetField("isTuesdayBusinessDay", resourceRow.Field<string>("isTuesdayBusinessDay").Equals("true"));
                        newRow.SetField("isWednesdayBusinessDay", resourceRow.Field<string>("isWednesdayBusinessDay").Equals("true"));
                        newRow.SetField("isThursdayBusinessDay", resourceRow.Field<string>("isThursdayBusinessDay").Equals("true"));
                        newRow.SetField("isFridayBusinessDay", resourceRow.Field<string>("isFridayBusinessDay").Equals("true"));
                        newRow.SetField("isSaturdayBusinessDay", resourceRow.Field<string>("isSaturdayBusinessDay").Equals("true"));
                        // Nullable record ids are copied only when the text is non-empty.
                        // Otherwise the column, which has no default, keeps DBNull instead of
                        // failing in Convert.ToInt32. The element itself must still exist, because
                        // the check reads the column by name.
                        if (!IsDataFieldNullOrEmpty(resourceRow, "DefaultSalespersonRecordId"))
                        {
                            newRow.SetField("DefaultSalespersonRecordId", Convert.ToInt32(resourceRow.Field<string>("DefaultSalespersonRecordId")));
                        }

                        if (!IsDataFieldNullOrEmpty(resourceRow, "DefaultCustomerAccountRecordId"))
                        {
                            newRow.SetField("DefaultCustomerAccountRecordId", Convert.ToInt32(resourceRow.Field<string>("DefaultCustomerAccountRecordId")));
                        }

                        if (!IsDataFieldNullOrEmpty(resourceRow, "DefaultSupplierAccountRecordId"))
                        {
                            newRow.SetField("DefaultSupplierAccountRecordId", Convert.ToInt32(resourceRow.Field<string>("DefaultSupplierAccountRecordId")));
                        }

                        if (!IsDataFieldNullOrEmpty(resourceRow, "AOAccountantId"))
                        {
                            newRow.SetField("AOAccountantId", Convert.ToInt32(resourceRow.Field<string>("AOAccountantId")));
                        }

                        if (!IsDataFieldNullOrEmpty(resourceRow, "DefaultCustomerPaymentMethodRecordId"))
                        {
                            newRow.SetField("DefaultCustomerPaymentMethodRecordId", Convert.ToInt32(resourceRow.Field<string>("DefaultCustomerPaymentMethodRecordId")));
                        }

                        if (!IsDataFieldNullOrEmpty(resourceRow, "DefaultSupplierPaymentMethodRecordId"))
                        {
                            newRow.SetField("DefaultSupplierPaymentMethodRecordId", Convert.ToInt32(resourceRow.Field<string>("DefaultSupplierPaymentMethodRecordId")));
                        }

                        if (!IsDataFieldNullOrEmpty(resourceRow, "SuperPaymentAccountRecordId"))
                        {
                            newRow.SetField("SuperPaymentAccountRecordId", Convert.ToInt32(resourceRow.Field<string>("SuperPaymentAccountRecordId")));
                        }

                        if (!IsDataFieldNullOrEmpty(resourceRow, "ACHPaymentAccountRecordId"))
                        {
                            newRow.SetField("ACHPaymentAccountRecordId", Convert.ToInt32(resourceRow.Field<string>("ACHPaymentAccountRecordId")));
                        }

                        // Converted to Int16 to match the column type. Text above 32767 or below
                        // -32768, for example "40000", throws OverflowException.
                        newRow.SetField("DefaultSaleLayout", Convert.ToInt16(resourceRow.Field<string>("DefaultSaleLayout")));
                        newRow.SetField("DefaultPurchaseLayout", Convert.ToInt16(resourceRow.Field<string>("DefaultPurchaseLayout")));
                        newRow.SetField("NumberCurrentIBoxConnections", Convert.ToInt16(resourceRow.Field<string>("NumberCurrentIBoxConnections")));
                        // Strings are copied as is. SetField with a null string stores DBNull,
                        // replacing any column default; for example, the "GJ" style prefixes are
                        // not kept when the XML value is null.
                        newRow.SetField("OscId", resourceRow.Field<string>("OscId"));
                        newRow.SetField("BackupDirName", resourceRow.Field<string>("BackupDirName"));
                        newRow.SetField("CurrencyFormatCode", resourceRow.Field<string>("CurrencyFormatCode"));
                        newRow.SetField("CurrencyFormatName", resourceRow.Field<string>("CurrencyFormatName"));
                        newRow.SetField("CurrencyFormatSymbol", resourceRow.Field<string>("CurrencyFormatSymbol"));
                        newRow.SetField("CurrencyFormatDecimalSymbol", resourceRow.Field<string>("CurrencyFormatDecimalSymbol"));
                        newRow.SetField("CurrencyFormatDigitGroupingSymbol", resourceRow.Field<string>("CurrencyFormatDigitGroupingSymbol"));
                        // Unlike the other counts, this value is passed as a string into an Int32
                        // column. The column converts it on assignment, so "3" is stored as 3, and
                        // non-numeric text fails here.
                        newRow.SetField("CurrencyFormatNumberOfDigitsInGroup", resourceRow.Field<string>("CurrencyFormatNumberOfDigitsInGroup"));
                        newRow.SetField("GeneralAccountingPrefix", resourceRow.Field<string>("GeneralAccountingPrefix"));
                        newRow.SetField("CashReceiptPrefix", resourceRow.Field<string>("CashReceiptPrefix"));
                        newRow.SetField("InventoryPrefix", resourceRow.Field<string>("InventoryPrefix"));

                        // Dates are parsed with Convert.ToDateTime under the current culture, so
                        // day and month order in the text follows that culture. Blank values are
                        // skipped and left as DBNull.
                        if (!IsDataFieldNullOrEmpty(resourceRow, "PurgeDate"))
                        {
                            newRow.SetField("PurgeDate", Convert.ToDateTime(resourceRow.Field<string>("PurgeDate")));
                        }

                        if (!IsDataFieldNullOrEmpty(resourceRow, "LastBackupDate"))
                        {
                            newRow.SetField("LastBackupDate", Convert.ToDateTime(resourceRow.Field<string>("LastBackupDate")));
                        }

                        if (!IsDataFieldNullOrEmpty(resourceRow, "LastVerificationDate"))
                        {
                            newRow.SetField("LastVerificationDate", Convert.ToDateTime(resourceRow.Field<string>("LastVerificationDate")));
                        }

                        if (!IsDataFieldNullOrEmpty(resourceRow, "PurgeSalesDate"))
                        {
                            newRow.SetField("PurgeSalesDate", Convert.ToDateTime(resourceRow.Field<string>("PurgeSalesDate")));
                        }

                        if (!IsDataFieldNullOrEmpty(resourceRow, "PurgePurchasesDate"))
                        {
                            newRow.SetField("PurgePurchasesDate", Convert.ToDateTime(resourceRow.Field<string>("PurgePurchasesDate")));
                        }

                        if (!IsDataFieldNullOrEmpty(resourceRow, "PurgeSaleDetailsDate"))
                        {
                            newRow.SetField("PurgeSaleDetailsDate", Convert.ToDateTime(resourceRow.Field<string>("PurgeSaleDetailsDate")));
                        }

                        if (!IsDataFieldNullOrEmpty(resourceRow, "PurgePurchaseDetailsDate"))
                        {
                            newRow.SetField("PurgePurchaseDetailsDate", Convert.ToDateTime(resourceRow.Field<string>("PurgePurchaseDetailsDate")));
                        }

                        // Convert.ToDecimal parses with the current culture's separators. "12.50"
                        // becomes 12.50 where "." is the decimal separator, but the same text can
                        // be read differently where "." groups digits.
                        newRow.SetField("LastSlipNumber", Convert.ToDecimal(resourceRow.Field<string>("LastSlipNumber")));
                        newRow.SetField("DefaultCustomerBillingRate", Convert.ToDecimal(resourceRow.Field<string>("DefaultCustomerBillingRate")));
                        newRow.SetField("DefaultSupplierBillingRate", Convert.ToDecimal(resourceRow.Field<string>("DefaultSupplierBillingRate")));
                        newRow.SetField("DefaultSupplierCostPerHour", Convert.ToDecimal(resourceRow.Field<string>("DefaultSupplierCostPerHour")));
                        // This flag uses Convert.ToBoolean, not exact matching. It accepts "True"
                        // or "true" in any case, returns false for a null value, and throws
                        // FormatException for text such as "1".
                        newRow.SetField("ExcludeARLForms", Convert.ToBoolean(resourceRow.Field<string>("ExcludeARLForms")));
                    }
                });
            // Returns the typed single-table DataSet. The temporary inferred DataSet is not
            // returned.
            return companySettingsDataSet;
        }

        /// <summary>
        /// Get Dataset from Account
        /// </summary>
        /// <param name="selectedAccountsList">Account List</param>
        /// <returns></returns>
        public static DataSet GetAccountDataSetFromResource(XElement selectedAccountsList, CultureInfo cultureInfo)
        {
            // Loads the account XML under the supplied culture, with the table layout inferred
            // from its nesting.
            DataSet accountDataSet = GetDataSetFromXml(selectedAccountsList, cultureInfo);
            // Adds the typed columns after the rows are loaded, and outside the culture wrapper.
            // Adding a column to a table that already has rows gives each existing row that
            // column's default. For example, every loaded account gets IsVisible true and
            // CurrentBalance 0.0 unless the default is "Null".
            AddAccountColumnsToDataSet(accountDataSet);

            return accountDataSet;
        }

        /// <summary>
        /// Get Dataset from Tax Codes
        /// </summary>
        /// <param name="taxCodesList"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public static DataSet GetTaxCodesDataSetFromResource(XElement taxCodesList, CultureInfo cultureInfo)
        {
            // Tax codes need no extra columns, so the inferred DataSet is returned unchanged.
            return GetDataSetFromXml(taxCodesList, cultureInfo);
        }

        /// <summary>
        /// Get Dataset from default company send email profile file
        /// </summary>
        /// <param name="companySendEmailProfileList">companySendEmailProfileList</param>
        /// <param name="companyFile">Company File</param>
        /// <returns></returns>
        public static DataSet GetCompanySendEmailProfileDataSetFromResource(XElement companySendEmailProfileList, ICompanyFile companyFile)
        {
            // Follows the same pattern as the preferences method: the result is assigned inside
            // the culture wrapper and returned afterwards, and it stays null if the lambda does
            // not run.
            DataSet companyPreferencesDataSet = null;
            LocalisationHelper.ExecuteWithCultureInfo(
                companyFile.Culture.CultureInfo,
                () =>
                {
                    companyPreferencesDataSet = new DataSet();
                    // The email profile element is serialized to UTF-8 and re-read, so ReadXml
                    // infers its tables and string columns.
                    XmlReader companyPreferencesXmlReader = XmlReader.Create(new MemoryStream(Encoding.UTF8.GetBytes(companySendEmailProfileList.ToString())));
                    companyPreferencesDataSet.ReadXml(companyPreferencesXmlReader);
                });
            // Returns the inferred DataSet without adding or converting any columns.
            return companyPreferencesDataSet;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Add the company setting columns to the company setting dataset
        /// It is required because schema of dataset of xml is different from the schema required for setting api
        /// </summary>
        /// <param name="companySettingsDataSet">Company Setting dataset</param>
        private static void AddCompanySettingColumnsToDataSet(DataSet companySettingsDataSet)
        {
            // Defines every typed column that the copy loop fills. Column names must match the
            // SetField names exactly, because SetField looks columns up by name and throws
            // ArgumentException for an unknown one.
            AddNewColumn(companySettingsDataSet.Tables[0], "CoInfo", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "GLLinks", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "GLBalances", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "ARLinks", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "ARBalances", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "APLinks", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "APBalances", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "IBoxPacking", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "IBoxUnpacked", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "Purge13", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "UsedTransAssist", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "PurgeInvoice13", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "PurgePurchase13", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "PurgeInvDetail13", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "PurgePurchDetail13", Type.GetType("System.Boolean"), "false");
            // String columns get an empty-string default, while "Null" is reserved to mean no
            // default. A literal default of the text "Null" therefore cannot be expressed.
            AddNewColumn(companySettingsDataSet.Tables[0], "OscId", Type.GetType("System.String"), "");
            AddNewColumn(companySettingsDataSet.Tables[0], "BackupDirName", Type.GetType("System.String"), "");
            AddNewColumn(companySettingsDataSet.Tables[0], "LastGeneralJournalNumber", Type.GetType("System.Int32"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "LastSalesJournalNumber", Type.GetType("System.Int32"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "LastPurchJournalNumber", Type.GetType("System.Int32"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "LastCashDispNumber", Type.GetType("System.Int32"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "LastCashReceiptNumber", Type.GetType("System.Int32"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "LastInventoryJournalNumber", Type.GetType("System.Int32"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "LastSaleInvoiceNumber", Type.GetType("System.Int32"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "LastPurchInvoiceNumber", Type.GetType("System.Int32"), "0");
            // The "Null" sentinel leaves the date column without a default, so Rows.Add starts it
            // as DBNull. It stays DBNull unless the guarded copy in the loop assigns a parsed
            // date.
            AddNewColumn(companySettingsDataSet.Tables[0], "PurgeDate", Type.GetType("System.DateTime"), "Null");
            AddNewColumn(companySettingsDataSet.Tables[0], "LastBackupDate", Type.GetType("System.DateTime"), "Null");
            AddNewColumn(companySettingsDataSet.Tables[0], "NeedTALExport", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "LastSlipNumber", Type.GetType("System.Decimal"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "LastVerificationDate", Type.GetType("System.DateTime"), "Null");
            AddNewColumn(companySettingsDataSet.Tables[0], "LastReceiptNumber", Type.GetType("System.Int32"), "0");
            // The optional record ids use "Null", which is why the loop wraps them in
            // IsDataFieldNullOrEmpty checks. Every other column here is assigned unconditionally
            // by the loop.
            AddNewColumn(companySettingsDataSet.Tables[0], "DefaultSalespersonRecordId", Type.GetType("System.Int32"), "Null");
            AddNewColumn(companySettingsDataSet.Tables[0], "DefaultCustomerAccountRecordId", Type.GetType("System.Int32"), "Null");
            AddNewColumn(companySettingsDataSet.Tables[0], "DefaultSupplierAccountRecordId", Type.GetType("System.Int32"), "Null");
            AddNewColumn(companySettingsDataSet.Tables[0], "DefaultCustomerBillingRate", Type.GetType("System.Decimal"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "DefaultSupplierBillingRate", Type.GetType("System.Decimal"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "DefaultSupplierCostPerHour", Type.GetType("System.Decimal"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "DefaultSaleLayout", Type.GetType("System.Int16"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "DefaultPurchaseLayout", Type.GetType("System.Int16"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "AOEntityId", Type.GetType("System.Int32"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "AOAccountantId", Type.GetType("System.Int32"), "Null");
            AddNewColumn(companySettingsDataSet.Tables[0], "DefaultCustomerPaymentMethodRecordId", Type.GetType("System.Int32"), "Null");
            AddNewColumn(companySettingsDataSet.Tables[0], "DefaultSupplierPaymentMethodRecordId", Type.GetType("System.Int32"), "Null");
            AddNewColumn(companySettingsDataSet.Tables[0], "LastPaymentNumber", Type.GetType("System.Int32"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "PurgeSalesDate", Type.GetType("System.DateTime"), "Null");
            AddNewColumn(companySettingsDataSet.Tables[0], "PurgePurchasesDate", Type.GetType("System.DateTime"), "Null");
            AddNewColumn(companySettingsDataSet.Tables[0], "PurgeSaleDetailsDate", Type.GetType("System.DateTime"), "Null");
            AddNewColumn(companySettingsDataSet.Tables[0], "PurgePurchaseDetailsDate", Type.GetType("System.DateTime"), "Null");
            AddNewColumn(companySettingsDataSet.Tables[0], "SuperPaymentAccountRecordId", Type.GetType("System.Int32"), "Null");
            AddNewColumn(companySettingsDataSet.Tables[0], "OSCConnectionId", Type.GetType("System.Int32"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "ACHPaymentAccountRecordId", Type.GetType("System.Int32"), "Null");
            AddNewColumn(companySettingsDataSet.Tables[0], "NumberCurrentIBoxConnections", Type.GetType("System.Int16"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "CurrencyFormatCode", Type.GetType("System.String"), "");
            AddNewColumn(companySettingsDataSet.Tables[0], "CurrencyFormatName", Type.GetType("System.String"), "");
            AddNewColumn(companySettingsDataSet.Tables[0], "CurrencyFormatSymbol", Type.GetType("System.String"), "");
            AddNewColumn(companySettingsDataSet.Tables[0], "CurrencyFormatPositionOfCurrencySymbolInternal", Type.GetType("System.Int32"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "CurrencyFormatNegativeNumberFormatInternal", Type.GetType("System.Int32"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "CurrencyFormatDecimalSymbol", Type.GetType("System.String"), "");
            AddNewColumn(companySettingsDataSet.Tables[0], "CurrencyFormatDisplayLeadingZeros", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "CurrencyFormatNumberOfDigitsAfterDecimal", Type.GetType("System.Int32"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "CurrencyFormatDigitGroupingSymbol", Type.GetType("System.String"), "");
            AddNewColumn(companySettingsDataSet.Tables[0], "CurrencyFormatNumberOfDigitsInGroup", Type.GetType("System.Int32"), "0");
            AddNewColumn(companySettingsDataSet.Tables[0], "BackupTemplate", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "DisplayFormFilter", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "DisableProcessPayrollWarning", Type.GetType("System.Boolean"), "false");
            // The defaults "GJ", "CR" and "IJ" only survive on rows that Rows.Add creates without
            // the loop's unconditional SetField overwriting them.
            AddNewColumn(companySettingsDataSet.Tables[0], "GeneralAccountingPrefix", Type.GetType("System.String"), "GJ");
            AddNewColumn(companySettingsDataSet.Tables[0], "CashReceiptPrefix", Type.GetType("System.String"), "CR");
            AddNewColumn(companySettingsDataSet.Tables[0], "InventoryPrefix", Type.GetType("System.String"), "IJ");
            AddNewColumn(companySettingsDataSet.Tables[0], "Lock13", Type.GetType("System.Boolean"), "false");
            // The weekday defaults mark Monday to Friday as business days and Saturday and Sunday
            // as not. The copy loop replaces them with the XML values for every row it copies.
            AddNewColumn(companySettingsDataSet.Tables[0], "isSundayBusinessDay", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "isMondayBusinessDay", Type.GetType("System.Boolean"), "true");
            AddNewColumn(companySettingsDataSet.Tables[0], "isTuesdayBusinessDay", Type.GetType("System.Boolean"), "true");
            AddNewColumn(companySettingsDataSet.Tables[0], "isWednesdayBusinessDay", Type.GetType("System.Boolean"), "true");
            AddNewColumn(companySettingsDataSet.Tables[0], "isThursdayBusinessDay", Type.GetType("System.Boolean"), "true");
            AddNewColumn(companySettingsDataSet.Tables[0], "isFridayBusinessDay", Type.GetType("System.Boolean"), "true");
            AddNewColumn(companySettingsDataSet.Tables[0], "isSaturdayBusinessDay", Type.GetType("System.Boolean"), "false");
            AddNewColumn(companySettingsDataSet.Tables[0], "ExcludeARLForms", Type.GetType("System.Boolean"), "false");
        }

        /// <summary>
        /// Field&lt;string&gt; maps DBNull to null, so this returns true for DBNull, null and "".
        /// It throws ArgumentException when the column is absent, because the column is looked up
        /// by name.
        /// </summary>
        private static bool IsDataFieldNullOrEmpty(DataRow dataRow, string strField)
        {
            return string.IsNullOrEmpty(dataRow.Field<string>(strField));
        }

        /// <summary>
        /// Add columns to AccountDataSet
        /// </summary>
        /// <param name="accountDataSet">AccountDataSet</param>
        private static void AddAccountColumnsToDataSet(DataSet accountDataSet)
        {
            // Tables[1] is the second table that ReadXml inferred, so the account XML must nest
            // deeply enough to produce at least two tables. Any column name here that the XML
            // already produced throws DuplicateNameException.
            AddNewColumn(accountDataSet.Tables[1], "AccountNumber", Type.GetType("System.Int32"), "0");
            // The text "0.0" is converted to the column's Decimal type when assigned as
            // DefaultValue, so rows default to 0.0m.
            AddNewColumn(accountDataSet.Tables[1], "ConversionOpeningBalance", Type.GetType("System.Decimal"), "0.0");
            // Foreign-currency amounts default to DBNull, not zero, so a missing foreign balance
            // stays distinguishable from 0.
            AddNewColumn(accountDataSet.Tables[1], "ConversionOpeningBalanceForeign", Type.GetType("System.Decimal"), "Null");
            AddNewColumn(accountDataSet.Tables[1], "CurrentBalance", Type.GetType("System.Decimal"), "0.0");
            AddNewColumn(accountDataSet.Tables[1], "CurrentBalanceForeign", Type.GetType("System.Decimal"), "Null");
            // "Null" sentinel: with no default, ParentPtr is DBNull on every loaded account.
            AddNewColumn(accountDataSet.Tables[1], "ParentPtr", Type.GetType("System.Int32"), "Null");
            AddNewColumn(accountDataSet.Tables[1], "LastCheckNumber", Type.GetType("System.Int32"), "0");
            AddNewColumn(accountDataSet.Tables[1], "ReportSubtotal", Type.GetType("System.Boolean"), "false");
            AddNewColumn(accountDataSet.Tables[1], "ClassificationForStatementOfCashFlow", Type.GetType("System.Int16"), "0");
            // Accounts default to visible. Existing rows pick this value up when the column is
            // added.
            AddNewColumn(accountDataSet.Tables[1], "IsVisible", Type.GetType("System.Boolean"), "true");
            AddNewColumn(accountDataSet.Tables[1], "TaxCodeRecordId", Type.GetType("System.Int32"), "Null");
            // The literal string.Empty is used here, matching the "" used elsewhere. Either way it
            // stays distinct from the "Null" sentinel that AddNewColumn checks for.
            AddNewColumn(accountDataSet.Tables[1], "AccountDescription", Type.GetType("System.String"), string.Empty);
            AddNewColumn(accountDataSet.Tables[1], "AccountantLinkCode", Type.GetType("System.String"), string.Empty);
            AddNewColumn(accountDataSet.Tables[1], "ForeignCurrencyId", Type.GetType("System.Int32"), "Null");
            AddNewColumn(accountDataSet.Tables[1], "IsSystem", Type.GetType("System.Boolean"), "false");
            AddNewColumn(accountDataSet.Tables[1], "IsImmutable", Type.GetType("System.Boolean"), "false");
            AddNewColumn(accountDataSet.Tables[1], "PostingDisabled", Type.GetType("System.Boolean"), "false");
            AddNewColumn(accountDataSet.Tables[1], "LastReconcileDate", Type.GetType("System.DateTime"), "Null");
            AddNewColumn(accountDataSet.Tables[1], "DisplayInLocalCurrency", Type.GetType("System.Boolean"), "false");
        }
        
        /// <summary>
        /// Add new field with default value to data table
        /// </summary>
        /// <param name="dataTable">Data Table</param>
        /// <param name="columnName">Column Name</param>
        /// <param name="columnType">Column Type</param>
        /// <param name="defaultValue">Default Value</param>
        private static void AddNewColumn(DataTable dataTable, string columnName, Type columnType, string defaultValue)
        {
            // Builds a column of the requested type. callers pass Type.GetType with full System
            // type names, which resolve to the core types.
            DataColumn dc = new DataColumn(columnName, columnType);
            // An exact, case-sensitive match on "Null" selects the nullable, no-default branch.
            // "null" or "NULL" would instead be assigned as a default value and fail to convert
            // for non-string types.
            if (defaultValue.Equals("Null"))
            {
                // No DefaultValue is set on this branch, so new rows and rows already in the table
                // get DBNull for this column.
                dc.AllowDBNull = true;
            }
            else
            {
                // The default is given as text. The DataColumn converts it to columnType on
                // assignment, so "false" becomes false, "0" becomes 0 and "0.0" becomes 0.0m. Text
                // that does not fit the type throws here.
                dc.DefaultValue = defaultValue;
            }

            // The column stays writable so the copy loop's SetField calls can overwrite the
            // defaults.
            dc.ReadOnly = false;
            // Adding the column fixes its place in the schema. On a table that already has rows,
            // each row is given the default from above.
            dataTable.Columns.Add(dc);
        }

        private static DataSet GetDataSetFromXml(System.Xml.Linq.XElement element, CultureInfo cultureInfo)
        {
            // Shared by the account and tax-code paths. The result is assigned inside the lambda
            // and returned after the culture wrapper.
            DataSet accountDataSet = null;
            // Parsing runs under the caller-supplied culture rather than a company file's culture.
            // This lets callers without an ICompanyFile use it.
            LocalisationHelper.ExecuteWithCultureInfo(
                cultureInfo, 
                () =>
                {
                    accountDataSet = new DataSet();
                    // Serializes the element to UTF-8 bytes and wraps them in a MemoryStream and
                    // XmlReader, the same round trip the other public methods use.
                    XmlReader companyFileResourceXmlReader = XmlReader.Create(new MemoryStream(Encoding.UTF8.GetBytes(element.ToString())));
                    // Schema inference creates one table per repeating or nested element, with
                    // string-typed leaf columns. Callers such as GetAccountDataSetFromResource
                    // depend on the order of the tables it produces.
                    accountDataSet.ReadXml(companyFileResourceXmlReader);
                });

            // Returns the inferred DataSet, or null if the lambda did not run.
            return accountDataSet;
        }
        #endregion
    }
}
