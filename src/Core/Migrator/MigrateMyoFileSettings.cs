/*
 * Carries the user's choices for upgrading a company file: the source path, a password, the target
 * name and folder, upgrade options and the target location type, together with status flags.
 * Change-tracked properties raise the base class's property-changed event only when the value
 * differs, and setting UpgradedFilePath also recomputes ServerInstanceIsValid. FolderPath,
 * FileWithFolderpath and UpgradedFileNameWithExtension are worked out on each read from
 * UpgradedFilePath and UpgradedFileName, so they always reflect the current values.
 */
using System.ComponentModel;
using System.IO;
using System.Security;
using VALNEVIK.Huxley.API.Services.Helpers.MigratorService;
using VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.Services.Core.Migrator
{
    public class MigrateMyoFileSettings : BusinessObject, IMigrateMyoFileSettings
    {
		#region Private
	    private bool _migrationPerformed;
	    private bool _fileUploaded;
	    private string _migratedDatabaseInfo;
	    private string _sourceMyoFilePath;
	    private SecureString _userPassword;
	    private string _upgradedFileName;
	    private string _upgradedFilePath;
	    private bool _upgradeCustomFormsLettersReport;
	    private bool _exportCreditCardDetail;
	    private bool _serverInstanceIsValid;
	    /// <summary>
	    /// A fixed default with no setter, so every instance reports this user name.
	    /// </summary>
	    private string _userName = "Administrator";
		private CompanyFileLocation _fileLocation;

		#endregion

		#region Constructors

		public MigrateMyoFileSettings()
        {
        }

		#endregion

		#region Properties

		/// <summary>
		/// Always 0, with no setter.
		/// </summary>
		public override int Id
		{
			get { return 0; }
		}

		public bool MigrationPerformed
		{
			get { return _migrationPerformed; }
			set
			{
				if (_migrationPerformed != value)
				{
					_migrationPerformed = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("MigrationPerformed"));
				}
			}

		}

		public bool FileUploaded
		{
			get { return _fileUploaded; }
			set
			{
				if (_fileUploaded != value)
				{
					_fileUploaded = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("FileUploaded"));
				}
			}

		}

		public string MigratedDatabaseInfo
		{
			get { return _migratedDatabaseInfo; }
			set
			{
				if (_migratedDatabaseInfo != value)
				{
					_migratedDatabaseInfo = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("MigratedDatabaseInfo"));
				}
			}

		}

		public string SourceMyoFilePath
		{
			get { return _sourceMyoFilePath; }
			set
			{
				if (_sourceMyoFilePath != value)
				{
					_sourceMyoFilePath = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("SourceMyoFilePath"));
				}
			}

		}

		public string UserName
		{
			get { return _userName; }
		}

		public SecureString UserPassword
		{
			get { return _userPassword; }
			set
			{
				// Change is judged by reference, so a different SecureString holding the same
				// characters still raises the event; the old instance is not disposed here.
				if (!ReferenceEquals(_userPassword, value))
				{
					_userPassword = value;

					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("UserPassword"));
				}
			}

		}

		public string UpgradedFileName
		{
			get { return _upgradedFileName; }
			set
			{
				if (_upgradedFileName != value)
				{
					_upgradedFileName = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("UpgradedFileName"));
				}
			}

		}

		public string UpgradedFilePath
		{
			get { return _upgradedFilePath; }
			set
			{
				if (_upgradedFilePath != value)
				{
					_upgradedFilePath = value;
					// This runs before the property's own event, so listeners see
					// ServerInstanceIsValid change first. Setting "" clears the flag, and any
					// non-empty text sets it whether or not the folder exists.
					ServerInstanceIsValid = !string.IsNullOrEmpty(value);

					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("UpgradedFilePath"));
				}
			}

		}

		public bool UpgradeCustomFormsLettersReport
		{
			get { return _upgradeCustomFormsLettersReport; }
			set
			{
				if (_upgradeCustomFormsLettersReport != value)
				{
					_upgradeCustomFormsLettersReport = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("UpgradeCustomFormsLettersReport"));
				}
			}

		}

		public bool ExportCreditCardDetail
		{
			get { return _exportCreditCardDetail; }
			set
			{
				if (_exportCreditCardDetail != value)
				{
					_exportCreditCardDetail = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("ExportCreditCardDetail"));
				}
			}

		}

		public bool ServerInstanceIsValid
		{
			get { return _serverInstanceIsValid; }
			set
			{
				if (_serverInstanceIsValid != value)
				{
					_serverInstanceIsValid = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("ServerInstanceIsValid"));
				}
			}

		}

		/// <summary>
		/// PortNo and the auto-properties further down raise no change event when set.
		/// </summary>
		public int PortNo { get; set; }

		//Where the new data will be stored (including sub folders like the LogFolder)
		public string FolderPath
		{
			get { return UpgradedFilePath; }
		}

		//The Fully Qualified Path and Name of the new data file
		public string FileWithFolderpath
		{
			get
			{
				// Joins with a single backslash: folder C:\Data and name Books give
				// C:\Data\Books.myox. With no folder, only the file name is returned.
				if (!string.IsNullOrEmpty(FolderPath))
					return FolderPath + "\\" + UpgradedFileNameWithExtension;
				else
					return UpgradedFileNameWithExtension;
			}
		}

		#region Local Changes

		public CompanyFileLocation FileLocation
		{
			get { return _fileLocation; }
			set
			{
				// The default is the enum's zero value, which the helper's null-location and
				// empty-name rules check for.
				if(_fileLocation !=value)
				{
					_fileLocation = value;
					OnPropertyChangedEvent(this, new PropertyChangedEventArgs("FileLocation"));
				}
			}
		}

		public string UpgradedFileNameWithExtension
		{
			get
			{
				// The name is lowercased only for the check, so "Books.MYOX" stays as it is while
				// "Books" becomes "Books.myox"; null or empty names come back unchanged.
				if (!string.IsNullOrEmpty(UpgradedFileName) && (!UpgradedFileName.ToLower().EndsWith(".myox")))
					return UpgradedFileName + ".myox";
				else
					return UpgradedFileName;
			}
			
		}

		public string TempWorkingPathName { get; set; }

		public string ServerAddress { get; set; }

		public string ServerName { get; set; }



		#endregion

		#endregion

		

    }

}
