using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Huxley.Utilities;

using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;

using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;

using VALNEVIK.Huxley.DataAccessLayer.Utilities;

using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;

using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.XmlHelper;

using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;

using ValidationCodes = VALNEVIK.Huxley.ValidationFramework.ValidationCodes;


namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// Service for the Currency entity.
    /// </summary>
    [RegisterProfiledType( typeof( ICurrencyService ), ProductCode.None )]
    [EndpointContract( contractType: typeof( IIntCurrencyService ) )]
    public class CurrencyService : BusinessObjectService<ICurrency, ISAPICurrency>, ISAPICurrencyService
    {
        private GetXmlUtil _getXmlUtil;

        /// <summary>
        /// Initialise a new instance of the <see cref="CurrencyService"/> class.
        /// </summary>
        /// <param name="cf">The company file.</param>
        public CurrencyService( ICompanyFile cf )
            : base( cf )
        {
        }

        /// <summary>
        /// Lazily creates a single GetXmlUtil per service instance.
        /// </summary>
        private GetXmlUtil GetXmlUtil()
        {
            return _getXmlUtil ?? ( _getXmlUtil = new GetXmlUtil() );
        }

        private ICurrencyRepository CurrencyRepository
        {
            get { return (ICurrencyRepository)Repository; }
        }

        /// <summary>
        /// Check if the currency code is unused in the DB or unique if there is a new Currency with that code.
        /// </summary>
        /// <param name="code">Currency code to check</param>
        /// <returns>True if currency code is unused or new and unique.</returns>
        public bool CheckCodeIsUnusedOrUnique( string code )
        {
            // A read-only unit of work is enough here because this only queries.
            using( IUnitOfWork uow = CompanyFile.GetNewUnitOfWork( true ) )
            {
                return CurrencyRepository.CheckCodeIsUnusedOrUnique( uow, code );
            }
        }

        /// <summary>
        /// Get currency by code.
        /// </summary>
        /// <param name="code">Currency code to search for.</param>
        /// <returns>Currency if found, otherwise null.</returns>
        public ICurrency GetCurrencyByCode( string code )
        {
            using( IUnitOfWork uow = CompanyFile.GetNewUnitOfWork( true ) )
            {
                return GetCurrencyByCode( uow, code );
            }
        }

        /// <summary>
        /// Get currency by code.
        /// </summary>
        /// <param name="ds">Data session to retrieve the entity from.</param>
        /// <param name="code">Currency code to search for.</param>
        /// <returns>Currency if found, otherwise null.</returns>
        public ICurrency GetCurrencyByCode( IDataSession ds, string code )
        {
            // Authorization is checked before argument validation, so an unauthorized caller is
            // refused even when ds is null.
            Authorize();
            if( ds == null )
            {
                // A null session is rejected instead of opening a new one; the overload without a
                // session exists for that case.
                throw new ArgumentNullException( "ds", "Should use signature GetCurrencyByCode(string code) instead of passing in null DataSession" );
            }

            // Note that the GetCurrencyByCode method call below expects an IUnitOfWork type
            // and not an IDataSession type
            return CurrencyRepository.GetCurrencyByCode( ds, code );
        }

        /// <summary>
        /// Create system currencies from the Currency.xml file.
        /// This creates the master currency list in the database.
        /// </summary>
        /// <returns>True if we processed currencies, false if we skipped adding them.</returns>
        public bool CreateCurrencyList()
        {
            using( IUnitOfWork uow = CompanyFile.GetNewUnitOfWork( true ) )
            {
                return CreateCurrencyList( uow );
            }
        }

        /// <summary>
        /// Create system currencies from the Currency.xml file.
        /// This creates the master currency list in the database.             
        /// </summary>
        /// <param name="ds">Data session to create the entities in.</param>
        /// <returns>True if we processed currencies, false if we skipped adding them.</returns>
        public bool CreateCurrencyList( IDataSession ds )
        {
            Authorize();

            // A null session is rejected; the overload without a session opens its own unit of
            // work.
            if( ds == null )
            {
                throw new ArgumentNullException( "ds", "Should use signature CreateCurrencyList() instead of passing in null DataSession" );
            }

            // Do we have any currencies in the table?  
            // If so then abort.
            if( !CurrencyRepository.IsCurrencyListEmpty( ds ) )
            {
                // Seeding only ever happens into an empty table. If any currency already exists,
                // nothing from the file is added, so running this again never creates duplicates.
                return false;
            }

            // Load the XML file.
            try
            {
                // The list comes from a resource embedded in the assembly, not from a file on
                // disk.
                string fileContent = DbScriptsUtil.GetEmbeddedResource( "Currency.xml" );
                if( string.IsNullOrEmpty( fileContent ) )
                {
                    // The log message names a different file than the resource actually loaded.
                    Logger.Error( "The currencylist.xml is empty." );
                    return false;
                }
                var doc = XDocument.Load( new StringReader( fileContent ) );
                // The root element must be named "currencies". If it is missing, root is null and
                // whatever LoadEntities does with null is caught by the handler below.
                XElement root = doc.Element( "currencies" );

                // Each currency is built through GetNewItem, so it starts with the service's
                // default values before the XML fields are applied.
                IEnumerable<ICurrency> xmlCurrencies = GetXmlUtil().LoadEntities<ISAPICurrency, ICurrency>( root, () => GetNewItem() as ISAPICurrency );

                //Write Currency to store
                InsertItems( xmlCurrencies );
            }
            catch( Exception ex )
            {
                // Any failure while parsing or inserting is logged only at Info level and
                // swallowed. The method then still returns true, so true means "seeding was
                // attempted", not "currencies were stored".
                Logger.LogException( LogLevel.Info, "Exception caught when reading from currency.xml", ex );
            }

            return true;
        }

        /// <summary>
        /// Appends an Error result that points at itemToDelete whenever the supplied predicate
        /// reports the parameter as invalid.
        /// </summary>
        private static void CheckValidationRule<T>( Func<IUnitOfWork, T, bool> isInvalid, IUnitOfWork ds, IEntity itemToDelete, T param, ValidationCodes code, ICollection<IValidationResult> validationResults )
        {
            if( isInvalid( ds, param ) )
            {
                validationResults.Add( new ValidationResult {BusinessObject = itemToDelete, Code = code, Severity = Severity.Error} );
            }
        }

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    }
}
