#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Huxley.Activation.ClientUtils;
using VALNEVIK.Activation.API;
using VALNEVIK.Activation.API.Confirmation;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.MSuper;
using VALNEVIK.Huxley.API.Security;
using VALNEVIK.Huxley.API.Security.Licensing;
using VALNEVIK.Huxley.API.Services.BankFeeds;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Journal;
using VALNEVIK.Huxley.Services.Core.DatabaseKey;
using VALNEVIK.Huxley.Services.Core.Licensing;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using VALNEVIK.Huxley.Utilities;

#endregion

namespace VALNEVIK.Huxley.Services.Core
{
    /// <summary>
    ///     The licence service.
    /// </summary>
    [RegisterProfiledType(typeof(API.Services.CompanyFile.ILicenceService))]
    [EndpointContract(typeof(API.Services.CompanyFile.ILicenceService))]
    public class LicenceService : Service, ISAPILicenceService, API.Services.CompanyFile.ILicenceService
    {
        /// <summary>
        /// The logger
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The _repository
        /// </summary>
        private readonly ILicenceRepository _repository;

        /// <summary>
        /// The journal service
        /// </summary>
        private readonly ISAPIJournalService _journalService;

        /// <summary>
        /// The _application licence
        /// </summary>
        private readonly IApplicationLicence _applicationLicence;

        /// <summary>
        /// The _activation confirmation request builder
        /// </summary>
        private readonly IActivationConfirmationRequestBuilder _activationConfirmationRequestBuilder;

        /// <summary>
        /// The _licence builder
        /// </summary>
        private readonly ICompanyFileLicenceBuilder _licenceBuilder;

        /// <summary>
        /// The _fingerprint
        /// </summary>
        private readonly IFileFingerPrintHelper _fingerprint;

        /// <summary>
        /// The _bank feed account service
        /// </summary>
        private readonly IBankFeedAccountService _bankFeedAccountService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="LicenceService" /> class.
        /// </summary>
        public LicenceService(ICompanyFile companyFile)
            : base(companyFile)
        {
            _journalService = Application.CreateService<ISAPIJournalService>(companyFile);
            _applicationLicence = Application.Licence;
            _bankFeedAccountService = Application.CreateService<IBankFeedAccountService>(this.CompanyFile);
            string activationServiceUrl = this.Application.ConfigurationSettings.ActivationServiceUrl;
            int timeout = this.Application.ActivationServiceTimeout;
            // The company file must be an ISAPICompanyFile, otherwise this cast throws during
            // construction.
            _fingerprint = new FileFingerPrintHelper((ISAPICompanyFile)companyFile);
            _activationConfirmationRequestBuilder = new ActivationConfirmationRequestBuilder(activationServiceUrl, new ActivationServiceUtil(), timeout);
            _licenceBuilder = new CompanyFileLicenceBuilder(Licensing.Activation.Certificates);
            // The repository returned for ISAPILicence is cast to ILicenceRepository, so it must
            // implement that interface.
            _repository = (ILicenceRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPILicence>();
        }

        // For unit testing only
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenceService"/> class.
        /// </summary>
        /// <param name="cf">The cf.</param>
        /// <param name="journalService">The journal service.</param>
        /// <param name="applicationLicence">The application licence.</param>
        /// <param name="activationConfirmationRequestBuilder">The activation confirmation request builder.</param>
        /// <param name="companyFileLicenceBuilder">The company file licence builder.</param>
        /// <param name="licenceRepository">The licence repository.</param>
        /// <param name="fingerprint">The fingerprint.</param>
        /// <param name="bankFeedAccountService">The bank feed account service.</param>
        /// <exception cref="ArgumentNullException">journalService</exception>
        internal LicenceService(
            ICompanyFile cf,
            ISAPIJournalService journalService,
            IApplicationLicence applicationLicence,
            IActivationConfirmationRequestBuilder activationConfirmationRequestBuilder,
            ICompanyFileLicenceBuilder companyFileLicenceBuilder,
            ILicenceRepository licenceRepository,
            IFileFingerPrintHelper fingerprint,
            IBankFeedAccountService bankFeedAccountService = null)
            : base(cf)
        {
            // Only the journal service is null-checked. The other dependencies are used without
            // checks.
            if (journalService == null)
            {
                throw new ArgumentNullException("journalService");
            }
            _journalService = journalService;
            _applicationLicence = applicationLicence;
            _activationConfirmationRequestBuilder = activationConfirmationRequestBuilder;
            _licenceBuilder = companyFileLicenceBuilder;
            _repository = licenceRepository;
            _fingerprint = fingerprint;
            _bankFeedAccountService = bankFeedAccountService;
        }

        /// <summary>
        ///     Gets the company file licence.
        /// </summary>
        /// <returns>
        ///     An instance of <see cref="ICompanyFileLicence" />
        /// </returns>
        /// <exception cref="HuxleySecurityException">Thrown if the connection is not authorized.</exception>
        /// <exception cref="HuxleyActivationException">Thrown in case of an activation error.</exception>
        public ICompanyFileLicence GetCompanyFileLicence()
        {
            this.Authorize();
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return this.GetCompanyFileLicence(uow);
            }
        }

        /// <summary>
        ///     Validates the current company file licence.
        /// </summary>
        /// <returns>
        ///     A list of <see cref="IValidationResult" /> objects with
        ///     details of the licence validation performed.
        /// </returns>
        /// <exception cref="HuxleyActivationException">Thrown in case of an activation error.</exception>
        /// <exception cref="HuxleyValidationException">Thrown in case of a validation error.</exception>
        public IEnumerable<IValidationResult> ValidateLicence()
        {
            return this.ValidateLicence(this.GetCompanyFileLicence(), DateUtility.NowForServices());
        }

        /// <summary>
        ///     Validates the licence.
        /// </summary>
        /// <param name="licence">The licence.</param>
        /// <param name="checkDate">The date the file is being accessed.</param>
        /// <returns>A list of <see cref="IValidationResult" /> objects containing validation information.</returns>
        /// <exception cref="HuxleySecurityException">Thrown if the connection is not authorized.</exception>
        /// <exception cref="HuxleyActivationException">Thrown in case of an activation error.</exception>
        public IEnumerable<IValidationResult> ValidateLicence(ICompanyFileLicence licence, DateTime checkDate)
        {
            if (licence == null)
            {
                throw new HuxleyValidationException(
                    new ValidationResult(ValidationCodes.ValidationNoCompanyFileLicence, Severity.Error));
            }

            // check Activation, Expiry, TransactionCount
            if (!licence.IsActivated && !licence.IsSampleFile && !licence.IsTutorialFile)
            {
                var validationResults = new[]
                                            {
                                                CheckExpiryDate(licence, checkDate),
                                                CheckTransactionCount()
                                            };
                // Both checks always return an object. Code 0 (NotSet) means the check passed and
                // is filtered out, so an empty list means the licence is valid.
                return validationResults.Where(x => x != null && x.Code != 0x0).ToList();
            }

            return Enumerable.Empty<IValidationResult>();
        }

        /// <summary>
        ///     Updates the company file licence.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="companyName">Name of the company.</param>
        /// <exception cref="HuxleySecurityException">Thrown if the connection is not authorized.</exception>
        public void UpdateLicence(string serialNumber, string companyName)
        {
            this.Authorize();
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
            {
                ISAPILicence licence = _repository.GetLicence(uow);
                if (licence != null)
                {
                    // The company name argument is not used. Only the serial number is applied,
                    // and the stored product profile is reused.
                    this.PrepareLicence(licence, serialNumber, licence.ProductProfile);
                    _repository.Update(uow, licence);
                    uow.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// Updates the company file licence with the specified serial number.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        public void UpdateLicence(string serialNumber)
        {
            // Once the file is activated, user read-only or disabled, the registration number is
            // locked. CheckRegistrationNumberReadOnly returns true in those states.
            if (CheckRegistrationNumberReadOnly())
            {
                throw new HuxleyValidationException(
                    new ValidationResult(ValidationCodes.ValidationRegistrationNumberCannotBeChanged, Severity.Error));
            }

            this.UpdateLicence(serialNumber, CompanyFile.Company == null ? string.Empty : CompanyFile.Company.CompanyName);
        }

        /// <summary>
        ///     Updates the product code.
        /// </summary>
        /// <param name="productCode">The product code.</param>
        /// <exception cref="HuxleySecurityException">Thrown if the connection is not authorized.</exception>
        public void UpdateLicence(ProductCode productCode)
        {
            // The read-only check runs before Authorize, so a locked file is rejected with a
            // validation error even for an unauthorised caller.
            if (CheckRegistrationNumberReadOnly())
            {
                throw new HuxleyValidationException(
                    new ValidationResult(ValidationCodes.ValidationRegistrationNumberCannotBeChanged, Severity.Error));
            }
            this.Authorize();
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
            {
                ISAPILicence licence = this._repository.GetLicence(uow);
                if (licence != null)
                {
                    // A new profile object is built that copies region and level and changes only
                    // the product code. The profile is not modified in place.
                    var newProductProfile = new ProductProfile { ComplianceRegion = licence.ProductProfile.ComplianceRegion, ProductCode = productCode, Level = licence.ProductProfile.Level };
                    licence.ProductProfile = newProductProfile;
                    this._repository.Update(uow, licence);
                    uow.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// Deletes the licence.
        /// </summary>
        public void DeleteLicence()
        {
            this.Authorize();
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
            {
                ISAPILicence licence = this._repository.GetLicence(uow);
                if (licence != null)
                {
                    this._repository.Delete(uow, licence);
                    uow.SubmitChanges();
                }
            }
        }

        /// <summary>
        ///     Gets the expiry date.
        /// </summary>
        /// <param name="licence">The licence.</param>
        /// <param name="checkDate"></param>
        private static IValidationResult CheckExpiryDate(ICompanyFileLicence licence, DateTime checkDate)
        {
            var code = ValidationCodes.NotSet;
            // The check is strict. On the next check date itself the licence still passes, and it
            // fails from the following instant.
            if (licence.NextCheckDate < checkDate)
            {
                code = ValidationCodes.ConfirmationDateExceeded;
            }

            return new ValidationResult(code, Severity.Error);
        }

        /// <summary>
        ///     Gets a value indicating whether [exceeds transaction limit].
        /// </summary>
        /// <returns>
        ///     <c>true</c> if [exceeds transaction limit]; otherwise, <c>false</c> .
        /// </returns>
        private IValidationResult CheckTransactionCount()
        {
            ValidationCodes code = ValidationCodes.NotSet;
            // Online files are never limited. A threshold of zero or less turns the limit off, and
            // the count must exceed the threshold, so a count equal to it still passes. For
            // example, with a threshold of 1000, 1000 transactions pass and 1001 fail.
            if (!CompanyFile.IsOnlineFile
                && this._applicationLicence.TransactionCountThreshold > 0
                && this.GetJournalTransactionsCount() > this._applicationLicence.TransactionCountThreshold)
            {
                code = ValidationCodes.TransactionCountExceedsEnvironmentLimit;
            }

            return new ValidationResult(code, Severity.Error);
        }

        /// <summary>
        ///     Fetches a count of all transactions in the journal.
        /// </summary>
        /// <returns>
        ///     A count of all transactions in the journal.
        /// </returns>
        private int GetJournalTransactionsCount()
        {
            return _journalService.ItemCount();
        }

        /// <summary>
        ///     Gets the company file licence.
        /// </summary>
        /// <param name="ds">The ds.</param>
        /// <returns>
        ///     An instance of <see cref="ICompanyFileLicence" />
        /// </returns>
        /// <exception cref="HuxleySecurityException">Thrown if the connection is not authorized.</exception>
        /// <exception cref="HuxleyActivationException">Thrown in case of an activation error.</exception>
        private ICompanyFileLicence GetCompanyFileLicence(IDataSession ds)
        {
            ISAPILicence licence = this._repository.GetLicence((IUnitOfWork)ds);
            if (licence == null)
            {
                throw new HuxleySecurityException(ExceptionCodes.SecurityNoCompanyFileLicence);
            }

            // The transaction limit is checked before the licence is built because the builder
            // takes the result as an input. Any code other than NotSet counts as exceeded.
            var transactionCountExceeded = CheckTransactionCount().Code != ValidationCodes.NotSet;

            ICompanyFileLicence companyLicence;
            try
            {
                companyLicence = this._licenceBuilder.GetCompanyFileLicence(licence, transactionCountExceeded);
                // A fingerprint is checked only when a loken is stored. An unactivated file with
                // no loken skips the check.
                if (!string.IsNullOrEmpty(licence.Loken))
                {
                    var loken = Loken.FromXml(licence.Loken);
                    this.ValidateFingerprint(loken.Fingerprint);
                }
            }
            catch (HuxleyActivationException exception)
            {
                // Only an expired confirmation is recovered from. Every other activation error,
                // including a fingerprint mismatch raised below, reaches the caller unchanged.
                if (exception.ExceptionCode != ExceptionCodes.ActivationConfirmationExpired)
                {
                    throw;
                }
                else
                {
                    // An expired confirmation on a sample or tutorial file is tolerated. The
                    // stored loken XML is scanned directly because the builder threw before
                    // producing a licence object. Lower-casing and stripping spaces lets
                    // "<Is_Sample> true </Is_Sample>" match as well.
                    bool isSample = licence.Loken.ToLower().Replace(" ", "")
                        .Contains("<is_sample>true</is_sample>");
                    bool isTutorial = licence.Loken.ToLower().Replace(" ", "")
                        .Contains("<is_tutorial>true</is_tutorial>");
                    if (isSample | isTutorial)
                    {
                        Logger.ErrorException(
                            "InvalidLicenceToken: It's a sample or tutorial file. Creating a basic licence object", exception);
                        // Clearing the loken here only changes the in-memory object and is not
                        // saved, so the file keeps its stored loken and takes this branch again on
                        // every read.
                        licence.Loken = null;
                        companyLicence = this._licenceBuilder.GetCompanyFileLicenceWithNoLoken(
                            licence, transactionCountExceeded, isSample, isTutorial);
                    }
                    else
                    {
                        Logger.ErrorException(
                            "InvalidLicenceToken: deleting existing loken to force confirmation", exception);
                        // For any other file, the expired loken is removed from storage so the
                        // builder produces a licence with no loken. This forces the user through
                        // confirmation again, for example after the system clock was moved.
                        licence = this.DeleteLicenceLoken();
                        companyLicence = this._licenceBuilder.GetCompanyFileLicence(licence, transactionCountExceeded);
                    }
                    
                }
            }

            return companyLicence;
        }

        /// <summary>
        /// Deletes the licence Loken in order to force an expired token to be updated in certain circumstances e.g. the user has manually changed the clock.
        /// </summary>
        /// <returns><see cref="ISAPILicence"/></returns>
        private ISAPILicence DeleteLicenceLoken()
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
            {
                ISAPILicence licence = this._repository.GetLicence(uow);
                licence.Loken = null;
                this._repository.Update(uow, licence);
                uow.SubmitChanges();
                return licence;
            }
        }

        /// <summary>
        ///     Adds the new licence.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="productProfile">The product profile.</param>
        /// <param name="companyName">Name of the company.</param>
        /// <exception cref="HuxleyValidationException">Thrown if a licence is already present.</exception>
        public void CreateLicence(string serialNumber, IProductProfile productProfile, string companyName)
        {
            // No Authorize call is made here, unlike the other write operations.
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
            {
                // Only one licence may exist per file. This throws if one is already stored,
                // inside the same unit of work as the insert.
                this.ValidateForInitialise(uow);
                var licence = this._repository.GetNewItem();
                this.PrepareLicence(licence, serialNumber, productProfile);
                this._repository.Insert(uow, licence);
                uow.SubmitChanges();
            }
        }

        /// <summary>
        /// Preparations the licence.
        /// </summary>
        /// <param name="licence">The licence.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="productProfile">The product profile.</param>
        private void PrepareLicence(ISAPILicence licence, string serialNumber, IProductProfile productProfile)
        {
            licence.SerialNumber = serialNumber;
            licence.ProductProfile = productProfile;
            licence.ProductVersion = Application.Version;
            // The trial period runs from today when the licence is written. Because UpdateLicence
            // also calls this method, changing the serial number on an unactivated file restarts
            // the trial. For example, 30 trial days from the 1st gives a next check date on the
            // 31st.
            licence.NextCheckDate = DateUtility.TodayForServices().AddDays(this._applicationLicence.TrialPeriodDays);
            licence.MaxConcurrentUsers = this._applicationLicence.MaxConcurrentUsers;
            // Education status and concurrent users are reset from the application licence every
            // time. Values in an existing licence are overwritten by UpdateLicence.
            licence.IsEducation = false;
        }

        /// <summary>
        ///     Validates for initialise.
        /// </summary>
        /// <param name="ds">The ds.</param>
        /// <exception cref="HuxleyValidationException">Thrown if a licence is already present.</exception>
        private void ValidateForInitialise(IDataSession ds)
        {
            ISAPILicence licence = this._repository.GetLicence((IUnitOfWork)ds);
            if (licence != null)
            {
                throw new HuxleyValidationException(
                    new ValidationResult(ValidationCodes.ValidationLicenceAlreadyPresent, Severity.Error));
            }
        }

        #region read-only

        /// <summary>
        ///     Makes the file read only.
        /// </summary>
        public void MakeFileReadOnly()
        {
            this.SetUserActivatedReadOnlyFlag(true);
        }

        /// <summary>
        /// Sets the user activated read only flag.
        /// </summary>
        /// <param name="status">if set to <c>true</c> [status].</param>
        private void SetUserActivatedReadOnlyFlag(bool status)
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
            {
                ISAPILicence licence = this._repository.GetLicence(uow);
                // An unchanged flag returns before any write or licence refresh. Unlike the
                // checked-in-out setter, this one writes nothing when the value is already set.
                if (licence.UserActivatedReadOnly == status)
                {
                    return;
                }

                licence.UserActivatedReadOnly = status;
                this._repository.Update(uow, licence);
                uow.SubmitChanges();
            }

            // The company file's cached licence is refreshed after the unit of work is disposed,
            // so the new flag is visible to the read-only checks on CompanyFile.Licence.
            CompanyFile.RefreshLicence();
        }

        /// <summary>
        ///     Makes the file read writable.
        /// </summary>
        public void MakeFileReadWritable()
        {
            this.SetUserActivatedReadOnlyFlag(false);
        }

        /// <summary>
        /// Sets the checked in out read only flag.
        /// </summary>
        /// <param name="status">if set to <c>true</c> [status].</param>
        private void SetCheckedInOutReadOnlyFlag(bool status)
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
            {
                ISAPILicence licence = this._repository.GetLicence(uow);
                // The value is written and the licence refreshed even when the flag already has
                // this value.
                licence.CheckedInOutReadOnly = status;
                this._repository.Update(uow, licence);
                uow.SubmitChanges();
            }

            CompanyFile.RefreshLicence();
        }

        /// <summary>
        ///     Makes the file read only.
        /// </summary>
        public void MakeFileCheckedInOutReadOnly()
        {
            this.SetCheckedInOutReadOnlyFlag(true);
        }

        /// <summary>
        ///     Makes the file read writable.
        /// </summary>
        public void MakeFileCheckedInOutReadWritable()
        {
            this.SetCheckedInOutReadOnlyFlag(false);
        }
        #endregion

        #region Activation

        /// <summary>
        /// Changes the serial number.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>An instance of <see cref="ICompanyFileLicence" />
        /// .</returns>
        /// <exception cref="System.ArgumentNullException">serialNumber</exception>
        public ICompanyFileLicence ChangeSerialNumber(string serialNumber)
        {
            if (string.IsNullOrWhiteSpace(serialNumber))
            {
                throw new ArgumentNullException("serialNumber");
            }

            this.Authorize();
            // All preconditions are checked before the online service is contacted, so a rejected
            // change makes no network request and records no response id.
            this.CheckIfCanChangeSerialNumber();
            ProductCode productCode = CompanyFile.Licence.ProductProfile.ProductCode;
            var activationResponse = this.GetActivationResponse(serialNumber, productCode, isChangingSerialNumber: true);
            // A non-zero response code is an error from the service. Its response id is saved to
            // the licence before throwing so the failed attempt can be traced.
            // ThrowActivationException always throws, so the lines below run only on success.
            if (activationResponse.ResponseCode != 0)
            {
                this.SaveResponseId(activationResponse.ResponseId);
                this.ThrowActivationException(serialNumber, productCode, activationResponse);
            }

            // Even with code 0, a response without a loken or response id is rejected before the
            // loken is verified.
            ValidateActivationResponse(activationResponse);
            // The two flags differ from Activate's. This call passes false for the last flag when
            // changing the serial number.
            var verifiedLoken = this._licenceBuilder.GetVerifiedLoken(serialNumber, CompanyFile.Licence, activationResponse.Loken, true, false);
            // The verified loken must carry exactly the serial number the caller supplied, not the
            // whitespace-free form that was sent to the service. A serial typed with spaces
            // therefore fails here.
            ValidateActivationLoken(serialNumber, verifiedLoken);

            // The fingerprint in the new loken must match the current journal data before anything
            // is saved. On a mismatch the stored loken is left as it was.
            this.ValidateFingerprint(verifiedLoken.Fingerprint);
            this.SaveLoken(verifiedLoken, activationResponse.Loken);

            // The licence is refreshed so callers receive the state built from the loken that was
            // just saved.
            return CompanyFile.RefreshLicence();
        }

        /// <summary>
        ///     Activates the specified serial number.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>
        ///     An instance of <see cref="ICompanyFileLicence" />
        ///     .
        /// </returns>
        /// <exception cref="HuxleyActivationException">Thrown when the company file is checked out.</exception>
        public ICompanyFileLicence Activate(string serialNumber)
        {
            this.Authorize();
            // A checked-in or checked-out file cannot be activated. This check reads the cached
            // licence, so it depends on earlier refreshes.
            this.CheckIfNotIsCheckedInOutReadOnly();

            if (string.IsNullOrWhiteSpace(serialNumber))
            {
                throw new ArgumentNullException("serialNumber");
            }

            ProductCode productCode = CompanyFile.Licence.ProductProfile.ProductCode;
            var activationResponse = this.GetActivationResponse(serialNumber, productCode);
            if (activationResponse.ResponseCode != 0)
            {
                this.SaveResponseId(activationResponse.ResponseId);
                this.ThrowActivationException(serialNumber, productCode, activationResponse);
            }

            ValidateActivationResponse(activationResponse);
            var verifiedLoken = this._licenceBuilder.GetVerifiedLoken(serialNumber, CompanyFile.Licence, activationResponse.Loken, true, true);
            ValidateActivationLoken(serialNumber, verifiedLoken);

            this.ValidateFingerprint(verifiedLoken.Fingerprint);
            this.SaveLoken(verifiedLoken, activationResponse.Loken);

            return CompanyFile.RefreshLicence();
        }

        /// <summary>
        /// Activates the file with loken as XML.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="lokenAsXml">The loken as XML.</param>
        /// <returns>
        /// An instance of <see cref="ICompanyFileLicence" />
        /// .
        /// </returns>
        /// <exception cref="HuxleyActivationException">
        /// Thrown when the company file is checked out.
        /// </exception>
        public ICompanyFileLicence ActivateWithLoken(string serialNumber, string lokenAsXml)
        {
            Authorize();
            CheckIfNotIsCheckedInOutReadOnly();

            // The loken is supplied by the caller, so no service call, response check or serial
            // number comparison is made. Signature verification is left to the builder, and the
            // fingerprint and entitlement checks still apply.
            var verifiedLoken = this._licenceBuilder.GetVerifiedLoken(serialNumber, CompanyFile.Licence, lokenAsXml, true, true);

            this.ValidateFingerprint(verifiedLoken.Fingerprint);
            this.SaveLoken(verifiedLoken, lokenAsXml);

            return CompanyFile.RefreshLicence();
        }

        /// <summary>
        ///     Confirms this instance.
        /// </summary>
        /// <returns>
        ///     An instance of <see cref="ICompanyFileLicence" />
        ///     .
        /// </returns>
        /// <exception cref="HuxleyActivationException">Thrown when the company file is checked out.</exception>
        public ICompanyFileLicence Confirm()
        {
            return this.Confirm(CompanyFile.Licence.ProductProfile.ProductCode);
        }

        /// <summary>
        ///     Confirms this instance.
        /// </summary>
        /// <returns>
        ///     An instance of <see cref="ICompanyFileLicence" />
        ///     .
        /// </returns>
        /// <exception cref="HuxleyActivationException">Thrown when the company file is checked out.</exception>
        public ICompanyFileLicence Confirm(ProductCode newProductCode)
        {
            this.Authorize();
            this.CheckIfNotIsCheckedInOutReadOnly();
            // Confirmation requires an activated file, or a file that has been disabled. A merely
            // unactivated file must go through Activate instead.
            this.CheckConfirmUnactivatedFile();

            string serialNumber = CompanyFile.Licence.SerialNumber;
            // Passing a different product code confirms the file under that code. The entitlement
            // check in SaveLoken still compares against the stored product code.
            var activationResponse = this.GetActivationResponse(serialNumber, newProductCode);
            if (activationResponse.ResponseCode != 0)
            {
                this.SaveResponseId(activationResponse.ResponseId);
                this.ThrowActivationException(serialNumber, newProductCode, activationResponse);
            }

            ValidateActivationResponse(activationResponse);
            var verifiedLoken = _licenceBuilder.GetVerifiedLoken(serialNumber, CompanyFile.Licence, activationResponse.Loken, true, true);
            // Confirmation also requires the loken to belong to this data file. The GUID is
            // compared only when the licence has one, while the id is always compared.
            ValidateConfirmationLoken(CompanyFile.Licence, verifiedLoken);

            this.ValidateFingerprint(verifiedLoken.Fingerprint);
            this.SaveLoken(verifiedLoken, activationResponse.Loken);

            return CompanyFile.RefreshLicence();
        }

        /// <summary>
        /// Confirms the file with loken as XML.
        /// </summary>
        /// <param name="lokenAsXml">The loken as XML.</param>
        /// <returns>
        /// An instance of <see cref="ICompanyFileLicence" />
        /// .
        /// </returns>
        /// <exception cref="HuxleyActivationException">Thrown when the company file is checked out.</exception>
        public ICompanyFileLicence ConfirmWithLoken(string lokenAsXml)
        {
            this.Authorize();
            this.CheckIfNotIsCheckedInOutReadOnly();
            this.CheckConfirmUnactivatedFile();

            var route = CompanyFile.Licence;
            // The serial number comes from the stored licence, because confirmation does not
            // change it.
            var verifiedLoken = _licenceBuilder.GetVerifiedLoken(route.SerialNumber, route, lokenAsXml, true, true);
            this.ValidateFingerprint(verifiedLoken.Fingerprint);
            this.SaveLoken(verifiedLoken, lokenAsXml);

            return CompanyFile.RefreshLicence();
        }

        /// <summary>
        ///     Checks if not is checked in out read only.
        /// </summary>
        /// <exception cref="HuxleyActivationException">readonly.</exception>
        private void CheckIfNotIsCheckedInOutReadOnly()
        {
            if (CompanyFile.Licence.ReadOnlyStatus.HasFlag(ReadOnlyStatus.CheckedInOut))
            {
                throw new HuxleyActivationException(ExceptionCodes.Activation_Failed_CheckedInOut);
            }
        }

        /// <summary>
        /// Checks the confirm unactivated file.
        /// </summary>
        /// <exception cref="HuxleyActivationException">File has been disabled.</exception>
        private void CheckConfirmUnactivatedFile()
        {
            // A disabled file may be confirmed even if it is not activated, so confirming is how
            // it can be re-enabled.
            if (!CompanyFile.Licence.IsActivated && !CompanyFile.Licence.ReadOnlyStatus.HasFlag(ReadOnlyStatus.FileDisabled))
            {
                throw new HuxleyActivationException(ExceptionCodes.Activation_Confirm_Not_Activated);
            }
        }

        /// <summary>
        /// Check whether registration number can be change or not.
        /// </summary>
        /// <returns>True - No Edit, False - Allow Edit</returns>
        private bool CheckRegistrationNumberReadOnly()
        {
            // Any one of activated, user read-only or disabled locks the registration number. The
            // flags are tested separately with HasFlag, so combined states also lock it.
            return CompanyFile.Licence.IsActivated || CompanyFile.Licence.ReadOnlyStatus.HasFlag(ReadOnlyStatus.UserActivated) ||
                    CompanyFile.Licence.ReadOnlyStatus.HasFlag(ReadOnlyStatus.FileDisabled);
        }

        /// <summary>
        /// Validates the activation response but throws an exception if there is no response or it is missing required properties.
        /// </summary>
        /// <param name="activationResponse"><see cref="ActivationResponse" /> to check.</param>
        /// <exception cref="HuxleyActivationException">Thrown when the response is an error.</exception>
        private static void ValidateActivationResponse(ActivationResponse activationResponse)
        {
            // These checks apply only to success codes. Error responses are handled by the caller
            // before this method is reached.
            if (activationResponse.ResponseCode == 0
                && string.IsNullOrWhiteSpace(activationResponse.Loken))
            {
                throw new HuxleyActivationException(ExceptionCodes.Generic_Activation_Exception, "Response Invalid. Missing Loken.");
            }

            if (activationResponse.ResponseCode == 0
                && string.IsNullOrWhiteSpace(activationResponse.ResponseId))
            {
                throw new HuxleyActivationException(ExceptionCodes.Generic_Activation_Exception, "Response Invalid. Missing ResponseId.");
            }
        }

        /// <summary>
        /// Validates the current loken against the current application and company file plus the loken from the activation response.
        /// </summary>
        /// <param name="licence">A <see cref="ICompanyFileLicence" /> object to validate the new loken against.</param>
        /// <param name="verifiedLoken">A <see cref="Loken" /> obejct to validate.</param>
        /// <exception cref="HuxleyActivationException">Thrown in case of invalid object.</exception>
        private static void ValidateConfirmationLoken(ICompanyFileLicence licence, Loken verifiedLoken)
        {
            ValidateActivationLoken(licence.SerialNumber, verifiedLoken);

            // A GUID-less licence accepts any GUID in the loken, but the data file id must always
            // match exactly.
            if ((licence.DataFileGuid.HasValue && licence.DataFileGuid != verifiedLoken.DataFileGuid)
                    || licence.DataFileId != verifiedLoken.DataFileId)
            {
                throw new HuxleyActivationException(ExceptionCodes.Generic_Activation_Exception);
            }
        }

        /// <summary>
        /// Validates the activation response.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="verifiedLoken">The verified loken.</param>
        /// <exception cref="HuxleyActivationException">Thrown when the loken serial no does not match the one the user entered</exception>
        private static void ValidateActivationLoken(string serialNumber, Loken verifiedLoken)
        {
            if (verifiedLoken.SerialNumber != serialNumber)
            {
                throw new HuxleyActivationException(ExceptionCodes.Activation_Invalid_Serial_Number);
            }
        }

        /// <summary>
        ///     Gets the activation response.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="productCode">The product code.</param>
        /// <param name="isChangingSerialNumber">Flag to indicate the activation is for change serial number.</param>
        /// <returns><see cref="ActivationResponse" /> from the confirmation server.</returns>
        /// <exception cref="HuxleyActivationException">Thrown in case of an activation error.</exception>
        private ActivationResponse GetActivationResponse(
            string serialNumber, ProductCode productCode, bool isChangingSerialNumber = false)
        {
            try
            {
                // The journal count and fingerprint are taken at request time, so the service sees
                // the file as it is now. Posting transactions between activation and the
                // fingerprint check can change the last journal row and cause a mismatch.
                int transactionCount = GetJournalTransactionsCount();

                // Normalise serial number by removing whitespaces
                string formattedSerialNumber = NormaliseSerialNumber(serialNumber);

                // Get Fp using algorithm 2.
                string fingerpintinfo = this.GetFingerPrint(FpAlgorithmId.JournalData);
                return this._activationConfirmationRequestBuilder.GetActivationResponse(
                    formattedSerialNumber, productCode, this.CompanyFile, transactionCount, fingerpintinfo, isChangingSerialNumber);
            }
            catch (HuxleyActivationClientException activationException)
            {
                throw new HuxleyActivationException(ExceptionCodes.Activation_Confirmation_Failed, activationException);
            }
        }

        /// <summary>
        /// Normalize and formats the serial number.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>The normalised serial number</returns>
        private static string NormaliseSerialNumber(string serialNumber)
        {
            // All whitespace is removed, including inner spaces, tabs and line breaks. For
            // example, "ABC 123\t45" becomes "ABC12345". Null and empty strings pass through
            // unchanged.
            return string.IsNullOrEmpty(serialNumber) ? serialNumber : Regex.Replace(serialNumber, @"\s", string.Empty);
        }

        /// <summary>
        ///     Saves the loken.
        /// </summary>
        /// <param name="verifiedLoken">A <see cref="Loken" /> object to save against with the company file.</param>
        /// <param name="signedLokenXml">The signed loken XML.</param>
        /// <exception cref="HuxleyActivationException">
        ///     Thrown when the loken to be applied is lower.
        /// </exception>
        private void SaveLoken(Loken verifiedLoken, string signedLokenXml)
        {
            // Entitlements are checked before the unit of work is opened, so a rejected loken
            // leaves the licence untouched.
            this.VerifyEntitlements(verifiedLoken);
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
            {
                ISAPILicence licence = this._repository.GetLicence(uow);
                this._licenceBuilder.UpdateLicenceFromLoken(licence, verifiedLoken, signedLokenXml);
                // The last check date is set to today, not taken from the loken.
                licence.LastCheckDate = (DateUtility.TodayForServices());
                this._repository.Update(uow, licence);
                uow.SubmitChanges();
            }
        }

        /// <summary>
        ///     Saves the id of the activation response.
        /// </summary>
        /// <param name="responseId">The id of the activation response.</param>
        private void SaveResponseId(string responseId)
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
            {
                ISAPILicence licence = this._repository.GetLicence(uow);
                // If no licence is stored, the response id is silently dropped.
                if (licence != null)
                {
                    licence.LastResponseId = responseId;
                    this._repository.Update(uow, licence);
                    uow.SubmitChanges();
                }
            }
        }

        /// <summary>
        ///     Verifies the entitlements.
        /// </summary>
        /// <param name="clientLoken">The client loken.</param>
        /// <exception cref="HuxleyActivationException">
        ///     Thrown when this application is:
        ///     - lower major or minor version
        ///     - lower major product code
        ///     - in this or sub-region.
        /// </exception>
        private void VerifyEntitlements(Loken clientLoken)
        {
            // Check ProductVersion 
            if (this._applicationLicence.ProductVersion != null)
            {
                var verDbLoken = new Version(clientLoken.ProductVersionMajor, clientLoken.ProductVersionMinor);
                var verLicence = new Version(this._applicationLicence.ProductVersion.Major, this._applicationLicence.ProductVersion.Minor);
                if (verLicence > verDbLoken)
                {
                    throw new HuxleyActivationException(
                        ExceptionCodes.Activation_Higher_Version, "Higher product version required", verDbLoken, verLicence);
                }
            }

            // Check ProductCode
            var productCode = (ProductCode)clientLoken.ProductCode;
            // Product codes are compared by their enum order. A loken whose code ranks below the
            // file's current code is rejected, while an equal or higher code is accepted.
            if (CompanyFile.Licence.ProductProfile.ProductCode > productCode)
            {
                throw new HuxleyActivationException(ExceptionCodes.Activation_Higher_ProductCode, "Higher product code required", productCode);
            }

            // Check ComplianceRegion
            var complianceRegion = (ComplianceRegion)clientLoken.ComplianceRegion;
            // The compliance region must match exactly, with no sub-region matching.
            if (CompanyFile.Licence.ProductProfile.ComplianceRegion != complianceRegion)
            {
                throw new HuxleyActivationException(ExceptionCodes.Activation_CompliacneRegion, "Another compliance region required", complianceRegion);
            }
        }

        /// <summary>
        ///     Method to generate Fingerprint , based on <see cref="FingerPrintData" />
        /// </summary>
        /// <param name="fingerPrintAlgorithm">Enum to identfy fingerprint algorithm and the methods necessary to create it.</param>
        /// <returns>associated string Fingerprint value</returns>
        public string GetFingerPrint(FpAlgorithmId fingerPrintAlgorithm)
        {
            FingerPrintData fingerPrint = default(FingerPrintData);
            fingerPrint.AlgorithmId = fingerPrintAlgorithm;

            // The flag test means any algorithm id that includes the JournalData bit adds journal
            // data, not only an exact match.
            if ((fingerPrint.AlgorithmId & FpAlgorithmId.JournalData)
                == FpAlgorithmId.JournalData)
            {
                using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
                {
                    int id = this._journalService.GetLastItemId(uow);
                    fingerPrint.RecordId = id;
                    // An empty journal gives a record id of 0 or less. In that case no row hash is
                    // added and the fingerprint covers the id alone.
                    if (id > 0)
                    {
                        fingerPrint.RecordData = _journalService.GetItemRowHash(uow, id);
                    }
                }
            }

            return this._fingerprint.EncodeFingerPrint(fingerPrint);
        }

        /// <summary>
        /// Method to get Fingerprint using default algorithm..
        /// </summary>
        /// <returns>Fingerprint value.</returns>
        public string GetFingerPrint()
        {
            return this.GetFingerPrint(FpAlgorithmId.Default);
        }

        /// <summary>
        ///     Validates the fingerprint.
        /// </summary>
        /// <param name="origfingerprint">FP from LokenXML</param>
        /// <exception cref="HuxleyActivationException">if Fingerprint decoded from Loken and current file do not match or in case of invalid Fingerprint.</exception>
        private void ValidateFingerprint(string origfingerprint)
        {
            // A loken without a fingerprint is accepted without comparison.
            if (string.IsNullOrEmpty(origfingerprint))
            {
                return;
            }

            if (CompanyFile == null)
            {
                throw new HuxleyActivationException(ExceptionCodes.Activation_No_Company_File);
            }

            try
            {
                FingerPrintData origData = this._fingerprint.DecodeFingerPrint(origfingerprint);
                // The file side is rebuilt using the loken's own algorithm and record id, so the
                // same journal row is hashed. If that row was later changed or deleted, the
                // encodings differ and the check fails.
                var fileData = new FingerPrintData { AlgorithmId = origData.AlgorithmId, RecordId = origData.RecordId };

                if ((origData.AlgorithmId & FpAlgorithmId.JournalData) == FpAlgorithmId.JournalData)
                {
                    using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
                    {
                        if (origData.RecordId > 0)
                        {
                            fileData.RecordData = _journalService.GetItemRowHash(uow, origData.RecordId);
                        }
                    }
                }

                if (this._fingerprint.EncodeFingerPrint(fileData) != origfingerprint)
                {
                    throw new HuxleyActivationException(ExceptionCodes.Activation_Fingerprint_MisMatch);
                }
            }
            catch (HuxleyActivationException)
            {
                // Activation exceptions, including the mismatch above, are rethrown as they are.
                // Any other failure, such as a decode error or a missing row, is reported as a
                // fingerprint mismatch.
                throw;
            }
            catch (Exception ex)
            {
                throw new HuxleyActivationException(ExceptionCodes.Activation_Fingerprint_MisMatch, ex);
            }
        }

        /// <summary>
        /// Checks if can change serial number.
        /// </summary>
        /// <exception cref="HuxleyActivationException">Throw exceptions based on conditions which do not allowed to change serial number.</exception>
        private void CheckIfCanChangeSerialNumber()
        {
            if (CompanyFile.IsOnlineFile)
            {
                throw new HuxleyActivationException(ExceptionCodes.Activation_CannotChangeSerialNumberOnlineCompanyFile);
            }

            if (!CompanyFile.CurrentUser.IsAdministrator)
            {
                throw new HuxleyActivationException(ExceptionCodes.Activation_CannotChangeSerialNumberNonAdminUser);
            }

            if (string.IsNullOrEmpty(CompanyFile.Licence.SerialNumber))
            {
                throw new HuxleyActivationException(ExceptionCodes.Activation_CannotChangeSerialNumber_NullOrEmpty);
            }

            if (CompanyFile.Licence.IsSampleFile || CompanyFile.Licence.IsTutorialFile)
            {
                throw new HuxleyActivationException(ExceptionCodes.Activation_SampleOrTutorial_FileSerialNumberCannotChange);
            }

            // In the public constructor this service is always created. The internal constructor
            // can leave it null, so unit tests that reach this point must supply one.
            if (this._bankFeedAccountService.IsBankFeedsSetup())
            {
                throw new HuxleyActivationException(ExceptionCodes.Activation_Cannot_Change_SerialNumber_OnBankFeedSetUp);
            }

            // The check-out state is read through a separate summary session rather than the
            // cached licence.
            using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession(true))
            {
                if (this._repository.IsCheckOutFile(uow))
                {
                    throw new HuxleyActivationException(ExceptionCodes.Activation_CannotChangeSerialNumber_OnCheckOutFile);
                }
            }

            // This runs last because it calls an external service through the bridge. Any status
            // other than Unregistered blocks the change, including pending states.
            if (IsCompanyRegisteredForPaySuper())
            {
                throw new HuxleyActivationException(ExceptionCodes.Activation_Cannot_Change_SerialNumber_On_LiveSuper_Register);
            }
        }

        /// <summary>
        /// Determines whether liveSuper register status is Registered or not.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if liveSuper register status is Registered; otherwise, <c>false</c>.
        /// </returns>
        private bool IsCompanyRegisteredForPaySuper()
        {
            return ARLiveBridge.RunNewStack.Execute<ILiveServiceRegisterStatus>(
                "InvokeCheckAndUpdateLiveSuperRegistrationStatus", new object[] { this.CompanyFile }).LiveSuperServiceRegisterStatus != LiveSuperRegisterEnum.Unregistered;
        }

        /// <summary>
        /// Throws an appropriate <see cref="HuxleyActivationException" />
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="productCode">The product code.</param>
        /// <param name="activationResponse">activation response from the Activation Confirm Service</param>
        /// <exception cref="HuxleyActivationException">Activation Exception</exception>
        private void ThrowActivationException(string serialNumber, ProductCode productCode, ActivationResponse activationResponse)
        {
            // The message carries the normalised serial number and the numeric product code. The
            // exception code is mapped from the service's response code.
            string messageParam = string.Format("SerialNumber: {0}, ProductCode: {1}", NormaliseSerialNumber(serialNumber), (int)productCode);
            throw new HuxleyActivationException(ActivationConfirmationRequestBuilder.GetExceptionCode(activationResponse.ResponseCode), messageParam);
        }
        #endregion Activation
    }
}
