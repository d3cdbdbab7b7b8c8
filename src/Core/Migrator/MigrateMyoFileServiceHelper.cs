/*
 * Validates the settings for upgrading a company file into a new data file, and supplies their
 * starting values. The constructor builds one validation manager for IMigrateMyoFileSettings from
 * the product policy and registers eight error rules on it: three for the source path, three for
 * the target folder and two for the target file name. The Validate overloads run those rules
 * through the manager. Each overload first rejects a null or wrongly typed entity with
 * HuxleyApplicationException, and the list overload repeats the single-property overload for each
 * name. GetValidationRules wraps the manager's rules as descriptors for a given type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;

using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Helpers.MigratorService;
using VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService;
using VALNEVIK.Huxley.API.Services.Helpers.SystemService;
using VALNEVIK.Huxley.API.Configuration;

using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Core.Configuration;
using VALNEVIK.Huxley.DataAccessLayer.Validation;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.API;

using VALNEVIK.Huxley.ValidationFramework;

using VALNEVIK.Huxley.ServiceModel;

namespace VALNEVIK.Huxley.Services.Core.Migrator
{
	[RegisterProfiledType(typeof(IMigrateMyoFileServiceHelper), ProductCode.None, ComplianceRegion.None)]
	[EndpointContract(typeof(IMigrateMyoFileServiceHelper))]
	public class MigrateMyoFileServiceHelper : ServiceBase, IMigrateMyoFileServiceHelper
	{

		/// <summary>
		/// Gets the command validation manager.
		/// </summary>
		/// <value>The command validation manager.</value>
		protected IValidationManager ValidationManager { get; private set; }


		/// <summary>
		/// The manager is created once for each helper instance, and its rules must be registered
		/// here before any Validate call; every later call on this instance shares that rule set.
		/// </summary>
		public MigrateMyoFileServiceHelper(
			VALNEVIK.Huxley.API.Core.IApplication application)
			: base(application)
		{
			ValidationManager =
				new ValidationManager<IMigrateMyoFileSettings>(new PolicyManager().GetBRVPolicy(new ProductProfile()));

			AddBusinessRules(ValidationManager);
				
		}



		#region IMigrateMyoFileServiceHelper Members





		/// <summary>
		/// Returns a new object on each call, with empty paths and names, custom forms, letters and
		/// reports upgrade turned on, and every flag off. Assigning UpgradedFilePath runs its
		/// setter, which also sets ServerInstanceIsValid to false for the empty path, so the
		/// explicit false further down changes nothing.
		/// </summary>
		public IMigrateMyoFileSettings GetMigrateMyoFileSettings()
		{
			var migrateMyoFileSettings = new MigrateMyoFileSettings();
// ReSharper disable RedundantAssignment
			migrateMyoFileSettings.SourceMyoFilePath = string.Empty;
			// Gives an empty SecureString rather than null.
			migrateMyoFileSettings.UserPassword = new SecureString();
			migrateMyoFileSettings.UpgradedFileName = string.Empty;
			migrateMyoFileSettings.UpgradedFilePath = string.Empty;
			migrateMyoFileSettings.UpgradeCustomFormsLettersReport = true;
			migrateMyoFileSettings.MigratedDatabaseInfo = string.Empty;
			migrateMyoFileSettings.MigrationPerformed = false;
			migrateMyoFileSettings.FileUploaded = false;
			migrateMyoFileSettings.ServerInstanceIsValid = false;
			migrateMyoFileSettings.ExportCreditCardDetail = false;
// ReSharper restore RedundantAssignment
		    return migrateMyoFileSettings;
		}




		#endregion

		#region IValidator Members

		/// <summary>
		/// Validates the specified entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <returns>IEnumerable&lt;IValidationResult&gt;.</returns>
		/// <exception cref="VALNEVIK.Huxley.API.HuxleyApplicationException">Entity not supplied, ExceptionCodes.NotSupplied</exception>
		public IEnumerable<IValidationResult> Validate(object entity)
		{
			// The null check must come first, because GetType below would throw
			// NullReferenceException on null.
			if (entity == null)
			{
				throw new VALNEVIK.Huxley.API.HuxleyApplicationException(VALNEVIK.Huxley.API.ExceptionCodes.NotSupplied);
			}
			Type type = entity.GetType();

			// IsAssignableFrom accepts any type that implements the interface, but the cast to
			// IDomainObject below also needs the entity to be one.
			if (!typeof(IMigrateMyoFileSettings).IsAssignableFrom(type))
			{
				throw new VALNEVIK.Huxley.API.HuxleyApplicationException(VALNEVIK.Huxley.API.ExceptionCodes.TypeNotValid, "Type is not IMigrateMyoFileSettings");
			}

			var results = new List<IValidationResult>();

			// AddRange enumerates the manager's results at once, so the caller gets a filled list
			// rather than a lazy sequence.
			results.AddRange(ValidationManager.ValidateObject((IDomainObject)entity, null, null));


			return results;
		}

		/// <summary>
		/// Validates the specified entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="propertyName">Name of the property.</param>
		/// <returns>IEnumerable&lt;IValidationResult&gt;.</returns>
		/// <exception cref="VALNEVIK.Huxley.API.HuxleyApplicationException">Entity not supplied, ExceptionCodes.NotSupplied</exception>
		public IEnumerable<IValidationResult> Validate(object entity, string propertyName)
		{
			if (entity == null)
			{
				throw new VALNEVIK.Huxley.API.HuxleyApplicationException(VALNEVIK.Huxley.API.ExceptionCodes.NotSupplied);
			}
			Type type = entity.GetType();

			if (!typeof(IMigrateMyoFileSettings).IsAssignableFrom(type))
			{
				throw new VALNEVIK.Huxley.API.HuxleyApplicationException(VALNEVIK.Huxley.API.ExceptionCodes.TypeNotValid, "Type is not IMigrateMyoFileSettings");
			}
			// The property name is passed on as given; the rules registered below use
			// SourceMyoFilePath, UpgradedFilePath and UpgradedFileName.
			return ValidationManager.ValidateProperty((IDomainObject)entity, propertyName, null, null);
		}


		#endregion



		/// <summary>
		/// Gets the validation rules by Type.
		/// </summary>
		/// <param name="t">The object type to retrieve the validation rules for.</param>
		/// <returns>A collection of validation rule descriptors. </returns>
		public IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
		{
			var list = new List<IBusinessRuleDescriptor>();
			// A null or unrelated type gives an empty list, whereas Validate throws for the same
			// input.
			if (t != null && typeof(IMigrateMyoFileSettings).IsAssignableFrom(t))
			{
				foreach (IBusinessRule rule in ValidationManager.Rules)
				{
					// Each rule held by the manager becomes one descriptor tagged with the
					// requested type t.
					var descriptor = new BusinessRuleDescriptor(t, rule);
					list.Add(descriptor);
				}
			}
			return list;
		}


		/// <summary>
		/// Invokes validation on an entity.
		/// </summary>
		/// <param name="entity">The entity to validate.</param>
		/// <param name="propertyNames">The names of the properties to validate.</param>
		/// <returns>IEnumerable&lt;IValidationResult&gt;.</returns>
		public IEnumerable<IValidationResult> Validate(object entity, IEnumerable<string> propertyNames)
		{
			// Results are appended in the order of propertyNames. An empty sequence returns an
			// empty list without looking at entity, while a null entity throws on the first name.
			var results = new List<IValidationResult>();

			foreach (string propertyName in propertyNames)
			{
				results.AddRange(Validate(entity, propertyName));
			}
			return results;

		}




		/// <summary>
		/// Each rule pairs a predicate with the property it reports against and the message shown
		/// when it fails, all at Severity.Error. An empty source path fails both the not-found rule
		/// and the empty rule, so it gives two errors; a non-empty path to no file fails only the
		/// not-found rule.
		/// </summary>
		private void AddBusinessRules(IValidationManager migrateMyoFileSettingsValidationManager)
		{
			var addBusinessRuleOne = new BusinessRule(MyoSourceFileNotFound, Severity.Error, "SourceMyoFilePath",
			  "The company file you have entered cannot be found. Please make sure you have entered a valid path to the file.");
			migrateMyoFileSettingsValidationManager.AddBusinessRule(addBusinessRuleOne);

			var addBusinessRuleTwo = new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, "SourceMyoFilePath",
			  "SourceMyoFilePath Max length");
			migrateMyoFileSettingsValidationManager.AddBusinessRule(addBusinessRuleTwo);

			var addBusinessRuleThree = new BusinessRule(MyoSourceFileIsEmptyOrNull, Severity.Error, "SourceMyoFilePath",
			  "Please select a company file to upgrade!");
			migrateMyoFileSettingsValidationManager.AddBusinessRule(addBusinessRuleThree);

			var addBusinessRuleFour = new BusinessRule(UpgradedFileLocationNotAuthorised, Severity.Error, "UpgradedFilePath",
			  "You do not have full access control to this location, please choose another one.");
			migrateMyoFileSettingsValidationManager.AddBusinessRule(addBusinessRuleFour);

			var addBusinessRuleFive = new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, "UpgradedFilePath",
			  "UpgradedFilePath Max length");
			migrateMyoFileSettingsValidationManager.AddBusinessRule(addBusinessRuleFive);

			var addBusinessRuleSix = new BusinessRule(UpgradedFileLocationIsNull, Severity.Error, "UpgradedFilePath",
			  "Target location cannot be null. Please enter a valid location.");
			migrateMyoFileSettingsValidationManager.AddBusinessRule(addBusinessRuleSix);

			var addBusinessRuleSeven = new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, "UpgradedFileName",
			  "UpgradedFileName Max length");
			migrateMyoFileSettingsValidationManager.AddBusinessRule(addBusinessRuleSeven);

			var addBusinessRuleEight = new BusinessRule(UpgradedFileNameIsEmptyOrNull, Severity.Error, "UpgradedFileName",
			  "Target file name cannot be empty. Please enter at least a non-space character.");
			migrateMyoFileSettingsValidationManager.AddBusinessRule(addBusinessRuleEight);

		}


		/// <summary>
		/// Whitespace counts as empty here, so "  " fails. Each predicate sets e.Result.Code before
		/// it returns false, and true means the rule passes.
		/// </summary>
		private bool MyoSourceFileIsEmptyOrNull(object businessObject, BusinessRuleArgs e)
		{
			var po = (IMigrateMyoFileSettings)businessObject;

			if (string.IsNullOrWhiteSpace(po.SourceMyoFilePath))
			{
				e.Result.Code = ValidationCodes.SourceMyoFileIsEmptyOrNull;
				return false;
			}
			return true;
		}

		private bool MyoSourceFileNotFound(object businessObject, BusinessRuleArgs e)
		{
			var po = (IMigrateMyoFileSettings)businessObject;

			// A whitespace-only path gets past IsNullOrEmpty, but File.Exists returns false for
			// it; File.Exists also returns false for a directory path.
			if (string.IsNullOrEmpty(po.SourceMyoFilePath) || (!File.Exists(po.SourceMyoFilePath)))
			{
				e.Result.Code = ValidationCodes.SourceMyoFileNotFound;
				return false;
			}
			return true;
		}

		private bool UpgradedFileLocationIsNull(object businessObject, BusinessRuleArgs e)
		{
			var po = (IMigrateMyoFileSettings)businessObject;

			// This checks only the zero CompanyFileLocation value, and only null fails, so an
			// empty string passes.
			if (po.FileLocation == 0 && po.UpgradedFilePath == null)
			{
				e.Result.Code = ValidationCodes.UpgradedFileLocationIsNull;
				return false;
			}
			return true;
		}


		private bool UpgradedFileLocationNotFound(object businessObject, BusinessRuleArgs e)
		{
			var po = (IMigrateMyoFileSettings)businessObject;

			if (string.IsNullOrEmpty(po.UpgradedFilePath) || (!Directory.Exists(po.UpgradedFilePath)))
			{
				e.Result.Code = ValidationCodes.UpgradedFileLocationNotFound;
				return false;
			}
			return true;
		}


		private bool UpgradedFileLocationNotAuthorised(object businessObject, BusinessRuleArgs e)
		{
			var po = (IMigrateMyoFileSettings)businessObject;

			// The Backup and OnDesktop locations skip the permission check entirely.
			if (po.FileLocation == CompanyFileLocation.Backup || po.FileLocation == CompanyFileLocation.OnDesktop)
			{
				return true;
			}

			// An empty or nonexistent folder passes; this rule judges access only to a folder that
			// exists.
			if (string.IsNullOrEmpty(po.UpgradedFilePath) || (!Directory.Exists(po.UpgradedFilePath)))
			{
				return true;
			}

			var hasWritePermission = false;

			// Owner is the SID of the owner of the current process token, and Groups lists the
			// SIDs of the groups in that token.
			var windowsSid = WindowsIdentity.GetCurrent().Owner;
			var windowsGroups = WindowsIdentity.GetCurrent().Groups;
			var directory = new DirectoryInfo(po.UpgradedFilePath);
			// Both explicit and inherited rules are read, with identities as SIDs, so they compare
			// directly with the token's SIDs.
			var rules = directory.GetAccessControl().GetAccessRules(true, true, typeof(SecurityIdentifier));

			foreach (FileSystemAccessRule rule in rules)
			{
				var ruleSid = rule.IdentityReference as SecurityIdentifier;

				// A rule for the token owner's SID sets the flag without looking at the rule's
				// access type or rights.
				if (windowsSid.CompareTo(ruleSid) == 0)
				{
					hasWritePermission = true;
					break;
				}

				foreach (var windowsGroup in windowsGroups)
				{
					if (windowsGroup.Equals(rule.IdentityReference))
					{
						if (rule.AccessControlType.Equals(AccessControlType.Allow))
						{
							// FileSystemRights.Write combines several write bits, and all of them
							// must be present; a rule that grants only WriteData does not count.
							if ((rule.FileSystemRights & FileSystemRights.Write) == FileSystemRights.Write)
							{
								hasWritePermission = true;
								// This break leaves only the group loop; the check below then
								// leaves the rule loop.
								break;
							}
						}
					}
				}

				if (hasWritePermission)
				{
					break;
				}
			}

			// If no rule matches, for example when a folder grants access only to other accounts,
			// the rule fails with UpgradedFileLocationNotAuthorised.
			if (!hasWritePermission)
			{
				e.Result.Code = ValidationCodes.UpgradedFileLocationNotAuthorised;
				return false;
			}

			return true;
		}

		private bool UpgradedFileNameIsEmptyOrNull(object businessObject, BusinessRuleArgs e)
		{
			var po = (IMigrateMyoFileSettings)businessObject;

			// Like the null-location rule, this checks only the zero FileLocation; for any other
			// location an empty name passes.
			if (po.FileLocation == 0 && string.IsNullOrWhiteSpace(po.UpgradedFileName))
			{
				e.Result.Code = ValidationCodes.UpgradedFileNameIsEmptyOrNull;
				return false;
			}
			return true;
		}
	}
}
