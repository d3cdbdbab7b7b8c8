/*
 * Manages the users of a company file. It logs users in and out by password, by a linked mydot
 * identity or as system users, and it creates, updates, deletes, activates and deactivates them.
 * Every login path first validates a user. It then creates a new login session or resumes one by
 * id, writes a success or failure entry through the audit service, stores the session on the
 * CompanyFile and registers it in CompanyFileSessionCache. Each public operation opens its own
 * unit of work and submits it at the end. Mydot identities are stored encrypted under a key built
 * from the file key data and the username, and are decoded when read.
 */
using VALNEVIK.CoreServices.SDK;
using VALNEVIK.CoreServices.SDK.Enums;
using VALNEVIK.CoreServices.SDK.Exceptions;
using VALNEVIK.CoreServices.SDK.Models;
using VALNEVIK.CoreServices.SDK.Services;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.API.Security.UserSecurity;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Security.UserSecurity;
using VALNEVIK.Huxley.Core.Extensions;
using VALNEVIK.Huxley.Core.Security;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.ServiceModel.Common;
using VALNEVIK.Huxley.ServiceModel.Helpers;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Entities.CoreServicesApi;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Cryptography;
using VALNEVIK.Huxley.Utilities.Extensions.String;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Context;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Extensions;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// Registered as the IUserService implementation, and exposed as that endpoint contract.
    /// </summary>
    [RegisterProfiledType(typeof(IUserService), ProductCode.Unknown, ComplianceRegion.Global)]
    [EndpointContract(typeof(IUserService))]
    public class UserService : Service, ISAPIUserService
    {
        /// <summary>
        /// Username of the fixed system user, which DeleteSystemUser refuses to delete even though
        /// other system users may be deleted.
        /// </summary>
        private const string SystemUsername = "(SYSTEM)";

        private IUserRepository _userRepository;
        private IUserDataRepository _userDataRepository;
        private IUserPreferencesRepository _userPreferencesRepository;
        private IRoleRepository _roleRepository;
        private IValidator _validationService;
        /// <summary>
        /// Passed to the repository when old login sessions are pruned. The public constructors
        /// take it from ApplicationContext.IsWindowsService.
        /// </summary>
        private bool _networkMode;
        /// <summary>
        /// Builds a security manager for a given user. Password checks, creation, changes and
        /// deletion all go through the manager it returns.
        /// </summary>
        private Func<ISAPIUser, IUserSecurityManager> _userSecurityManagerFactory;
        private ISAPIUserAuditService _auditService;
        /// <summary>
        /// Inactivity period after which a session counts as expired. A zero value turns off both
        /// pruning at login and the expiry check in IsExpiredSession.
        /// </summary>
        private TimeSpan _loginSessionExpiryInterval;
        private IUserPropertyRepository _userPropertyRepository;
        private IClaimsIdentityHelper _claimsIdentityHelper;
        private ICoreServicesApiClient _coreServicesApiClient;
        /// <summary>
        /// Creates sessions that are never inserted through the repository. These sessions back the
        /// in-memory login paths.
        /// </summary>
        private IInMemoryLoginSessionBuilder _inMemoryLoginSessionBuilder;

        /// <summary>
        /// Default wiring: repositories come from the company file's repository factory, and the
        /// Core Services client is built over the default REST client factory. The security manager
        /// lambda reads the _userDataRepository field only when it is invoked, so it sees the
        /// repository that Initialize assigns.
        /// </summary>
        public UserService(ICompanyFile cf)
            : base(cf)
        {
            Initialize(
                GetRepository<IUserRepository, ISAPIUser>(),
                GetRepository<IUserDataRepository, ISAPIUserData>(),
                GetRepository<IUserPreferencesRepository, ISAPIUserPreferences>(),
                GetRepository<IUserPropertyRepository, ISAPIUserProperty>(),
                GetRepository<IRoleRepository, ISAPIRole>(),
                CompanyFile.Application.CreateService<IValidationService>(CompanyFile),
                u => new UserSecurityManager(_userDataRepository, u),
                Application.ConfigurationSettings.LoginSessionExpiryInterval,
                Application.CreateService<ISAPIUserAuditService>(CompanyFile),
                ApplicationContext.IsWindowsService,
                new ClaimsIdentityHelper(),
                GetCoreServicesApiClient(GetDefaultRestClientFactory()),
                new InMemoryLoginSessionBuilder());
        }

        /// <summary>
        /// Same wiring as the default constructor. The caller supplies the claims identity helper
        /// and the REST client factory used to build the Core Services client.
        /// </summary>
        public UserService(
            ICompanyFile cf,
            IClaimsIdentityHelper claimsIdentityHelper,
            IRestClientFactory restClientFactory)
            : base(cf)
        {
            Initialize(
                GetRepository<IUserRepository, ISAPIUser>(),
                GetRepository<IUserDataRepository, ISAPIUserData>(),
                GetRepository<IUserPreferencesRepository, ISAPIUserPreferences>(),
                GetRepository<IUserPropertyRepository, ISAPIUserProperty>(),
                GetRepository<IRoleRepository, ISAPIRole>(),
                CompanyFile.Application.CreateService<IValidationService>(CompanyFile),
                u => new UserSecurityManager(_userDataRepository, u),
                Application.ConfigurationSettings.LoginSessionExpiryInterval,
                Application.CreateService<ISAPIUserAuditService>(CompanyFile),
                ApplicationContext.IsWindowsService,
                claimsIdentityHelper,
                GetCoreServicesApiClient(restClientFactory),
                new InMemoryLoginSessionBuilder());
        }

        /// <summary>
        /// Takes every dependency directly. The factory it builds hands back the same
        /// userSecurityManager for every user, whatever user is passed in.
        /// </summary>
        internal UserService(ICompanyFile companyFile, IUserRepository userRepository, IUserDataRepository userDataRepository,
            IUserPreferencesRepository userPreferencesRepository, IUserPropertyRepository userPropertyRepository,
            IRoleRepository roleRepository, IValidator validator, IUserSecurityManager userSecurityManager, bool networkMode,
            TimeSpan loginSessionExpiryInterval, ISAPIUserAuditService userAuditService,
            IClaimsIdentityHelper claimsIdentityHelper, ICoreServicesApiClient coreServicesApiClient, IInMemoryLoginSessionBuilder inMemoryLoginSessionBuilder)
            : base(companyFile)
        {
            Initialize(userRepository, userDataRepository, userPreferencesRepository, userPropertyRepository, roleRepository, validator,
                _ => userSecurityManager, loginSessionExpiryInterval, userAuditService, networkMode, claimsIdentityHelper,
                coreServicesApiClient, inMemoryLoginSessionBuilder);
        }

        /// <summary>
        /// Shared by all constructors. Each reference dependency except the audit service is
        /// checked before any field is assigned, so a null argument throws ArgumentNullException
        /// and leaves the fields unset.
        /// </summary>
        private void Initialize(IUserRepository userRepository, IUserDataRepository userDataRepository,
            IUserPreferencesRepository userPreferencesRepository, IUserPropertyRepository userPropertyRepository,
            IRoleRepository roleRepository, IValidator validator, Func<ISAPIUser, 
                IUserSecurityManager> userSecurityManagerFactory, TimeSpan loginSessionExpiryInterval,
            ISAPIUserAuditService userAuditService, bool networkMode, IClaimsIdentityHelper claimsIdentityHelper,
            ICoreServicesApiClient coreServicesApiClient, IInMemoryLoginSessionBuilder inMemoryLoginSessionBuilder)
        {
            if (userRepository == null)
            {
                throw new ArgumentNullException("userRepository");
            }

            if (userDataRepository == null)
            {
                throw new ArgumentNullException("userDataRepository");
            }

            if (userPreferencesRepository == null)
            {
                throw new ArgumentNullException("userPreferencesRepository");
            }

            if (userPropertyRepository == null)
            {
                throw new ArgumentNullException("userPropertyRepository");
            }

            if (roleRepository == null)
            {
                throw new ArgumentNullException("roleRepository");
            }

            if (validator == null)
            {
                throw new ArgumentNullException("validator");
            }

            if (userSecurityManagerFactory == null)
            {
                throw new ArgumentNullException("userSecurityManagerFactory");
            }

            if (claimsIdentityHelper == null)
            {
                throw new ArgumentNullException("claimsIdentityHelper");
            }

            if (coreServicesApiClient == null)
            {
                throw new ArgumentNullException(nameof(coreServicesApiClient));
            }

            if (inMemoryLoginSessionBuilder == null)
            {
                throw new ArgumentNullException(nameof(inMemoryLoginSessionBuilder));
            }

            _userRepository = userRepository;
            _userDataRepository = userDataRepository;
            _userPreferencesRepository = userPreferencesRepository;
            _userPropertyRepository = userPropertyRepository;
            _roleRepository = roleRepository;
            _validationService = validator;
            _userSecurityManagerFactory = userSecurityManagerFactory;
            _networkMode = networkMode;
            _loginSessionExpiryInterval = loginSessionExpiryInterval;
            _auditService = userAuditService;
            _claimsIdentityHelper = claimsIdentityHelper;
            _coreServicesApiClient = coreServicesApiClient;
            _inMemoryLoginSessionBuilder = inMemoryLoginSessionBuilder;
        }

        /// <summary>
        /// Prunes stored login sessions in a separate unit of work from the caller's, and commits
        /// that unit straight away. A data-changed conflict is logged and ignored, so a concurrent
        /// change does not stop the login that triggered the pruning.
        /// </summary>
        private void DeleteLoginSessions()
        {
            try
            {
                using (var uow = CompanyFile.GetNewUnitOfWork())
                {
                    _userRepository.DeleteLoginSessions(uow, _networkMode, _loginSessionExpiryInterval);
                    uow.SubmitChanges();
                }
            }
            catch (HuxleyDataChangedConflictException e)
            {
                // It is only a non-critical attempt, so can ignore if it does not succeed due to data changed conflict
                _logger.Information("Unsuccessful attempt to delete old sessions whilst logging in (" + e.Message + ").");
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Password login that always creates a fresh session. If validation or session creation
        /// throws, the CompanyFile is disposed before the exception is rethrown.
        /// </summary>
        public ILoginSession Login(string userName, string password)
        {
            try
            {
                using (var uow = CompanyFile.GetNewUnitOfWork())
                {
                    var sapiuser = GetValidUser(userName, password, uow);
                    return GenerateLoginSession(uow, sapiuser, userName);
                }
            }
            catch (Exception)
            {
                CompanyFile.Dispose();
                throw;
            }
        }

        /// <summary>
        /// With a session id, this checks the credentials and resumes that stored session. Without
        /// one, it returns the session the CompanyFile already holds, or null when it holds no
        /// session id; no credentials are checked on that path. Unlike the two-argument overload,
        /// failures here do not dispose the CompanyFile.
        /// </summary>
        public ILoginSession Login(string username, string password, Guid? sessionId)
        {
            if (sessionId != null)
            {
                using (var uow = CompanyFile.GetNewUnitOfWork())
                {
                    var sapiuser = GetValidUser(username, password, uow);
                    return GenerateLoginSession(sessionId.Value, username, uow, sapiuser);
                }
            }

            if (CompanyFile.LoginSessionId == null)
            {
                return null;
            }

            return GetLoginSession(CompanyFile.LoginSessionId.Value, CompanyFile.CurrentUser.UserName);
        }

        public ILoginSession LoginWithMydot(string myDotUsername)
        {
            try
            {
                using (var uow = CompanyFile.GetNewUnitOfWork())
                {
                    var user = GetValidUser(myDotUsername, uow);

                    // A zero expiry interval means sessions never expire, so pruning is skipped.
                    if (_loginSessionExpiryInterval != TimeSpan.Zero)
                    {
                        DeleteLoginSessions();
                    }

                    var session = _userRepository.CreateNewLoginSession(uow, user);
                    InsertUserAuditLoginEntry(string.Format("{0}/{1}", user.UserName, myDotUsername), session);
                    CompanyFile.SetLoginSession(session);
                    CompanyFile.SetLoginSession(session.SessionId, session.User.UserName);
                    uow.SubmitChanges();

                    // The session is cached only after SubmitChanges returns, so a failed commit
                    // leaves the cache untouched.
                    CompanyFileSessionCache.AddSession(session.SessionId.ToString(), CompanyFile);

                    _logger.Debug(string.Format("User {0} has successfully logged into company file. New LoginSession: {1}",
                        myDotUsername, session.SessionId));

                    return session;
                }
            }
            catch (Exception)
            {
                CompanyFile.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Mydot login over an in-memory unit of work. The session comes from the in-memory
        /// builder, no changes are submitted, and on failure the CompanyFile is disposed.
        /// </summary>
        public ILoginSession LoginWithMydotInMemory(string myDotUsername)
        {
            try
            {
                using (var uow = CompanyFile.GetNewUnitOfWork(useInMemoryHandle:true))
                {
                    var user = GetValidUser(myDotUsername, uow);
                    var auditUsername = user.UserName + "/" + myDotUsername;

                    return LoginInMemory(myDotUsername, user, auditUsername);
                }
            }
            catch (Exception)
            {
                CompanyFile.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Performs the shared steps of an in-memory login: build a session, audit it, set both
        /// forms of the session on the CompanyFile and cache it. The audit entry uses auditUserName
        /// when one is given, otherwise username.
        /// </summary>
        private ILoginSession LoginInMemory(string username, ISAPIUser user, string auditUserName = null)
        {
            // Create in-memory login session
            var session = _inMemoryLoginSessionBuilder.CreateInMemoryLoginSession(user);
            InsertUserAuditLoginEntry(auditUserName ?? username, session);

            CompanyFile.SetLoginSession(session);
            CompanyFile.SetLoginSession(session.SessionId, session.User.UserName);

            CompanyFileSessionCache.AddSession(session.SessionId.ToString(), CompanyFile);

            _logger.Debug(string.Format("User {0} has successfully logged into company file. New LoginSession: {1}",
                username, session.SessionId));

            return session;
        }


        /// <summary>
        /// Resumes a stored session by id after matching the mydot user, and audits the login under
        /// "userName/mydotName". Without a session id it falls back to the CompanyFile's current
        /// session, or null.
        /// </summary>
        public ILoginSession LoginWithMydot(string myDotUsername, Guid? sessionId)
        {
            if (sessionId != null)
            {
                using (var uow = CompanyFile.GetNewUnitOfWork())
                {
                    var user = GetValidUser(myDotUsername, uow);
                    var auditUsername = user.UserName + "/" + myDotUsername;
                    return GenerateLoginSession(sessionId.Value, myDotUsername, uow, user, auditUsername);
                }
            }

            if (CompanyFile.LoginSessionId == null)
            {
                return null;
            }

            return GetLoginSession(CompanyFile.LoginSessionId.Value, CompanyFile.CurrentUser.UserName);
        }

        /// <summary>
        /// Logs in a system user with no password check, because GetValidSystemUser is passed a
        /// null password. A new session is created. Failure disposes the CompanyFile.
        /// </summary>
        public ILoginSession SystemLogin(string username)
        {
            try
            {
                using (var uow = CompanyFile.GetNewUnitOfWork())
                {
                    var sapiuser = GetValidSystemUser(username, null, uow);
                    return GenerateLoginSession(uow, sapiuser, username);
                }
            }
            catch (Exception)
            {
                CompanyFile.Dispose();
                throw;
            }
        }

        /// <summary>
        /// In-memory version of SystemLogin: the same validation without a password, and a session
        /// from the in-memory builder.
        /// </summary>
        public ILoginSession SystemLoginInMemory(string username)
        {
            try
            {
                using (var uow = CompanyFile.GetNewUnitOfWork(useInMemoryHandle:true))
                {
                    var sapiuser = GetValidSystemUser(username, null, uow);
                    return LoginInMemory(username, sapiuser);
                }
            }
            catch (Exception)
            {
                CompanyFile.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Resume-or-current variant of SystemLogin. The password check is skipped on this path as
        /// well.
        /// </summary>
        public ILoginSession SystemLogin(string username, Guid? sessionId)
        {
            if (sessionId != null)
            {
                using (var uow = CompanyFile.GetNewUnitOfWork())
                {
                    var sapiuser = GetValidSystemUser(username, null, uow);
                    return GenerateLoginSession(sessionId.Value, username, uow, sapiuser);
                }
            }

            if (CompanyFile.LoginSessionId == null)
            {
                return null;
            }

            return GetLoginSession(CompanyFile.LoginSessionId.Value, CompanyFile.CurrentUser.UserName);
        }

        /// <summary>
        /// System-user login that does check the password, because a non-null password makes
        /// GetValidSystemUser authenticate it.
        /// </summary>
        public ILoginSession TpaLogin(string username, string password)
        {
            try
            {
                using (var uow = CompanyFile.GetNewUnitOfWork())
                {
                    var sapiuser = GetValidSystemUser(username, password, uow);
                    return GenerateLoginSession(uow, sapiuser, username);
                }
            }
            catch (Exception)
            {
                CompanyFile.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Resume-or-current variant of TpaLogin. The password is checked only when a session id is
        /// given.
        /// </summary>
        public ILoginSession TpaLogin(string username, string password, Guid? sessionId)
        {
            if (sessionId != null)
            {
                using (var uow = CompanyFile.GetNewUnitOfWork())
                {
                    var sapiuser = GetValidSystemUser(username, password, uow);
                    return GenerateLoginSession(sessionId.Value, username, uow, sapiuser);
                }
            }

            if (CompanyFile.LoginSessionId == null)
            {
                return null;
            }

            return GetLoginSession(CompanyFile.LoginSessionId.Value, CompanyFile.CurrentUser.UserName);
        }

        /// <summary>
        /// Resumes an existing session. UpdateLastAccessedTime runs first and throws a timeout if
        /// the session is missing or expired. The session is then reloaded for this user, and a
        /// null result also ends in a timeout. The login is audited, the session object is set on
        /// the CompanyFile, and the change to LastAccessed is submitted before the session is
        /// cached.
        /// </summary>
        private ILoginSession GenerateLoginSession(Guid sessionId, string username, IUnitOfWork uow, ISAPIUser user, string auditUserName = null)
        {
            UpdateLastAccessedTime(uow, sessionId);
            var session = _userRepository.GetLoginSession(uow, sessionId, user);
            if (session == null)
            {
                throw new HuxleySessionTimeoutException();
            }

            InsertUserAuditLoginEntry(auditUserName ?? username, session);

            CompanyFile.SetLoginSession(session);
            uow.SubmitChanges();

            CompanyFileSessionCache.AddSession(session.SessionId.ToString(), CompanyFile);

            return session;
        }             

        /// <summary>
        /// Creates a fresh session. Expired sessions are pruned first unless the expiry interval is
        /// zero. The new session is audited as a successful login, set on the CompanyFile both as
        /// an object and as an id and username pair, submitted, and only then added to the cache.
        /// </summary>
        private ILoginSession GenerateLoginSession(IUnitOfWork uow, ISAPIUser user, string username, string auditUserName = null)
        {
            if (_loginSessionExpiryInterval != TimeSpan.Zero)
            {
                DeleteLoginSessions();
            }

            var session = _userRepository.CreateNewLoginSession(uow, user);
            InsertUserAuditLoginEntry(auditUserName ?? username, session);
            CompanyFile.SetLoginSession(session);
            CompanyFile.SetLoginSession(session.SessionId, session.User.UserName);
            uow.SubmitChanges();

            CompanyFileSessionCache.AddSession(session.SessionId.ToString(), CompanyFile);

            _logger.Debug(string.Format("User {0} has successfully logged into company file. New LoginSession: {1}",
                username, session.SessionId));

            return session;
        }

        /// <summary>
        /// Checks the password through a security manager built for this user. The cast means the
        /// user must be an ISAPIUser.
        /// </summary>
        private bool IsAuthenticatedUser(string password, IUnitOfWork uow, IUser user)
        {
            var usm = _userSecurityManagerFactory((ISAPIUser)user);
            return usm.AuthenticateUser(uow, password);
        }
        
        /// <summary>
        /// Reports whether the password authenticates the named user, using that user's own
        /// security manager. Nothing is submitted.
        /// </summary>
        public bool IsPasswordSameAsAdmin(string username, string password)
        {
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                var user = _userRepository.GetUserByUserName(uow, username);

                var usm = _userSecurityManagerFactory(user);
                return usm.AuthenticateUser(uow, password);
            }
        }

        /// <summary>
        /// Applies the checks in a fixed order: the user exists, is not a system user, is active,
        /// and the password matches. Every failure first writes a login-failure audit entry with no
        /// session. An unknown user and a wrong password raise the same LoginFailedBadCredentials
        /// code, and an inactive user is rejected before the password is checked.
        /// </summary>
        private ISAPIUser GetValidUser(string username, string password, IUnitOfWork uow)
        {
            var user = _userRepository.GetUserByUserName(uow, username);
            if (user == null)
            {
                InsertUserAuditLoginEntry(username, null);
                throw new HuxleySecurityException(ExceptionCodes.LoginFailedBadCredentials);
            }

            if (user.IsSystem)
            {
                InsertUserAuditLoginEntry(username, null);
                // A 'system' user has insufficient privileges to login to the file
                throw new HuxleySecurityException(ExceptionCodes.SystemUserNotAllowedToLogin);
            }

            if (!user.IsActive)
            {
                InsertUserAuditLoginEntry(username, null);
                throw new HuxleySecurityException(ExceptionCodes.LoginFailedUserInactive);
            }

            if (!IsAuthenticatedUser(password, uow, user))
            {
                InsertUserAuditLoginEntry(username, null);
                throw new HuxleySecurityException(ExceptionCodes.LoginFailedBadCredentials);
            }

            return user;
        }

        /// <summary>
        /// Returns every user with DecodedMydotIdentity filled in. Select is lazy, so callers must
        /// enumerate the result while the unit of work is still open; GetAllUsers and GetValidUser
        /// do this with ToList.
        /// </summary>
        private IEnumerable<ISAPIUser> GetMydotDecodedUsers(IUnitOfWork uow)
        {
            var keyProvider = new DatabaseKeyProvider(CompanyFile.FileKeyData);
            return _userRepository.GetAllItemsE(uow).Select(sapiUser => DecodeIdentity(sapiUser, keyProvider));
        }

        /// <summary>
        /// Decodes the stored mydot identity into DecodedMydotIdentity on the same instance and
        /// returns it. A null user returns null. When no key provider is passed, one is built from
        /// the file key data.
        /// </summary>
        private ISAPIUser DecodeIdentity(ISAPIUser user, DatabaseKeyProvider keyProvider = null)
        {
            if (user == null)
            {
                return null;
            }

            // The decode key comes from the username, so an identity decodes correctly only under
            // the username it was encoded with in EncodeMydotIdentity.
            keyProvider = keyProvider ?? new DatabaseKeyProvider(CompanyFile.FileKeyData);
            user.DecodedMydotIdentity = CryptographyHelper.DecodeText(
                keyProvider.GetEmailValue(user.UserName),
                user.MydotIdentity);

            return user;
        }

        /// <summary>
        /// Finds the user linked to a mydot username. An exact, case-insensitive match on the
        /// decoded identity wins. Failing that, the advisor with the lowest Id whose identity ends
        /// with the same domain is chosen. A null name is treated as empty, and a name without "@"
        /// never matches, so it fails as MydotUserNotLinked.
        /// </summary>
        internal ISAPIUser GetValidUser(string myDotUsername, IUnitOfWork uow)
        {
            ISAPIUser matchedUser = null;
            myDotUsername = myDotUsername ?? string.Empty;

            if (myDotUsername.Contains("@"))
            {
                try
                {
                    // get the domain
                    var domain = "@" + myDotUsername.Split('@')[1];
                    domain = domain.ToLower();

                    // decode them so we can compare (calling the service wrapper here would recursively
                    // unlock the db)
                    var users = GetMydotDecodedUsers(uow).Where(u => !string.IsNullOrWhiteSpace(u.MydotIdentity)).ToList();
                    matchedUser = users.FirstOrDefault(u => string.Equals(u.DecodedMydotIdentity, myDotUsername, StringComparison.CurrentCultureIgnoreCase))
                        ?? users.Where(a => a.IsAdvisor && a.DecodedMydotIdentity.ToLower().EndsWith(domain))
                        .OrderBy(a => a.Id)
                        .FirstOrDefault();
                }
                catch (Exception)
                {
                }
            }

            // Each rejection writes a login-failure audit entry under the mydot name before
            // throwing.
            if (matchedUser == null)
            {
                InsertUserAuditLoginEntry(myDotUsername, null);
                throw new HuxleySecurityException(ExceptionCodes.MydotUserNotLinked);
            }

            if (!matchedUser.IsActive)
            {
                InsertUserAuditLoginEntry(myDotUsername, null);
                throw new HuxleySecurityException(ExceptionCodes.LoginFailedUserInactive);
            }

            return matchedUser;
        }

        /// <summary>
        /// Mirror of GetValidUser for system users: the user must exist, be a system user and be
        /// active. A null password skips authentication completely, which is what SystemLogin
        /// relies on, while TpaLogin passes a password so that it is checked.
        /// </summary>
        private ISAPIUser GetValidSystemUser(string username, string password, IUnitOfWork uow)
        {
            var user = _userRepository.GetUserByUserName(uow, username);

            if (user == null)
            {
                InsertUserAuditLoginEntry(username, null);
                throw new HuxleySecurityException(ExceptionCodes.LoginFailedBadCredentials);
            }

            if (!user.IsSystem)
            {
                InsertUserAuditLoginEntry(username, null);
                throw new HuxleySecurityException(ExceptionCodes.SystemUserNotAllowedToLogin);
            }

            if (!user.IsActive)
            {
                InsertUserAuditLoginEntry(username, null);
                throw new HuxleySecurityException(ExceptionCodes.LoginFailedUserInactive);
            }

            if (password != null && !IsAuthenticatedUser(password, uow, user))
            {
                InsertUserAuditLoginEntry(username, null);
                throw new HuxleySecurityException(ExceptionCodes.LoginFailedBadCredentials);
            }

            return user;
        }

        /// <summary>
        /// Loads the session without a user filter. It throws a timeout when the session is missing
        /// or expired, and otherwise stamps LastAccessed. The change is saved only when the caller
        /// submits its unit of work. The data session must be an IUnitOfWork for the cast to
        /// succeed.
        /// </summary>
        private void UpdateLastAccessedTime(IDataSession ds, Guid loginSessionId)
        {
            var session = _userRepository.GetLoginSession((IUnitOfWork)ds, loginSessionId, (ISAPIUser)null);

            if (session == null || IsExpiredSession(session))
            {
                throw new HuxleySessionTimeoutException();
            }

            session.LastAccessed = DateUtility.NowForServices();
        }

        // Used as the one place to get a LoginSession by Id.
        public ILoginSession GetLoginSession(Guid sessionId, string userName)
        {
            // Reads through a summary data session, and nothing is submitted.
            using (var uow = CompanyFile.GetSummaryDataSession(true))
            {
                return _userRepository.GetLoginSession(uow, sessionId, userName);
            }
        }

        /// <summary>
        /// A non-null session records LoginSuccessful; a null session records LoginFailure.
        /// </summary>
        private void InsertUserAuditLoginEntry(string userName, ILoginSession session)
        {
            InsertUserAudityEntry(userName, session, true);
        }

        private void InsertUserAuditLogoutEntry(ILoginSession session, string userName)
        {
            InsertUserAudityEntry(userName, session, false);
        }

        /// <summary>
        /// With a session, the entry carries the session id, the user id and a Login or Logout
        /// type. A login is dated by the session's LastHeartbeat, and a logout by the current time.
        /// Without a session, the entry is dated now, has no user id, and is typed LoginFailure for
        /// logins and Logout for logouts.
        /// </summary>
        private void InsertUserAudityEntry(string userName, ILoginSession session, bool isLogin)
        {
            var auditEntry = _auditService.GetNewItem();
            auditEntry.UserName = userName;
            auditEntry.UserAuthenticationId = CompanyFile.UserAuthenticationId;
            if (session != null)
            {
                auditEntry.SessionId = session.SessionId;
                auditEntry.UserId = session.User.Id;
                auditEntry.DateOccurred = isLogin ? session.LastHeartbeat : DateUtility.NowForServices();
                auditEntry.AuditEventType = isLogin
                    ? UserAuditEventType.LoginSuccessful
                    : UserAuditEventType.Logout;
            }
            else
            {
                auditEntry.DateOccurred = DateUtility.NowForServices();
                auditEntry.AuditEventType = isLogin
                    ? UserAuditEventType.LoginFailure
                    : UserAuditEventType.Logout;
            }

            _auditService.InsertItem(auditEntry);
        }

        /// <summary>
        /// Ends the CompanyFile's current session. The session is audited before it is cleared, so
        /// the logout entry can still carry the session and user ids. The id is cleared before the
        /// object, the change is submitted, and the entry is then removed from the cache. With no
        /// session id at all, GetValueOrDefault yields Guid.Empty and that value is logged out and
        /// removed.
        /// </summary>
        public void Logout(Guid session, string userName)
        {
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                if (CompanyFile.LoginSession == null)
                {
                    if (CompanyFile.LoginSessionId != null)
                    {
                        // Calling repository directly so as to avoid the number issues. The LoginSession object
                        // could be wrong here as it uses the serialised number rather than load it.
                        CompanyFile.SetLoginSession(_userRepository.GetLoginSession(uow,
                            CompanyFile.LoginSessionId.Value, userName));
                    }
                }

                InsertUserAuditLogoutEntry(CompanyFile.LoginSession, userName);                

                var sessionId = CompanyFile.LoginSessionId.GetValueOrDefault();
                _userRepository.Logout(uow, sessionId);
                CompanyFile.SetLoginSession(Guid.Empty, string.Empty);
                CompanyFile.SetLoginSession((ILoginSession)null);
                uow.SubmitChanges();

                CompanyFileSessionCache.RemoveSession(sessionId.ToString(), CompanyFile);

                _logger.Information(string.Format("User has successfully logged out from CompanyFile. LoginSession: {0}", sessionId));
            }
        }

        /// <summary>
        /// Changes the password after checking the old one through the user's security manager. An
        /// unknown user or a rejected old password writes a failure audit entry and throws. Success
        /// is audited before the change is submitted.
        /// </summary>
        public void ChangePassword(string userName, string oldpassword, string newpassword)
        {
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                var user = _userRepository.GetUserByUserName(uow, userName);

                if (user == null)
                {
                    InsertPasswordChangeUserAuditEntry(userName, false);
                    throw new HuxleyDataException(ExceptionCodes.HuxleyEntityNotFound, "UserName not found [{0}]", userName);
                }

                var usm = _userSecurityManagerFactory(user);
                if (!usm.ChangePassword(uow, oldpassword, newpassword))
                {
                    InsertPasswordChangeUserAuditEntry(userName, false);
                    throw new HuxleySecurityException(ExceptionCodes.LoginFailedBadCredentials);
                }

                InsertPasswordChangeUserAuditEntry(userName, true);
                uow.SubmitChanges();
            }
        }

        /// <summary>
        /// Records the acting user, meaning the user of the login session or else the current user,
        /// not the user whose password changed. The given userName is used only when neither is
        /// available. Without a session, the session id is Guid.Empty.
        /// </summary>
        private void InsertPasswordChangeUserAuditEntry(string userName, bool pwdChangeSuccessful)
        {
            // Password change as logged in user
            var user = CompanyFile.LoginSession != null
                ? CompanyFile.LoginSession.User
                : CompanyFile.CurrentUser;

            var auditEntry = _auditService.GetNewItem();
            auditEntry.UserName = user != null ? user.Name : userName;
            auditEntry.UserId = user != null ? user.Id : (int?)null;
            auditEntry.SessionId = CompanyFile.LoginSession != null ? CompanyFile.LoginSession.SessionId : Guid.Empty;
            auditEntry.DateOccurred = DateUtility.NowForServices();
            auditEntry.AuditEventType = pwdChangeSuccessful
                ? UserAuditEventType.PasswordChanged
                : UserAuditEventType.PasswordChangeFailure;
            auditEntry.UserAuthenticationId = CompanyFile.UserAuthenticationId;

            _auditService.InsertItem(auditEntry);
        }

        /// <summary>
        /// Creates a user with no roles, email or mydot identity. The entitlement check still
        /// applies through the public overload chain.
        /// </summary>
        public IUser CreateNewUser(string userName, string password)
        {
            return CreateNewUser(userName, password, Enumerable.Empty<int>());
        }

        /// <summary>
        /// Rejects a username that is already taken before running the general validator. The data
        /// session is cast to IUnitOfWork.
        /// </summary>
        private void PerformInsertValidation(IDataSession ds, IUser entity)
        {
            var nameMatch = _userRepository.GetUserByUserName((IUnitOfWork)ds, entity.UserName);
            if (nameMatch != null)
            {
                throw new HuxleyValidationException(
                    new ValidationResult(ValidationCodes.UserNameNotUnique, Severity.Error));
            }

            Validate(entity);
        }

        /// <summary>
        /// Builds the Core Services client from the configured API URL, certificate thumbprint and
        /// application version, with the retry and timeout values given here. The client logs
        /// through the static class logger.
        /// </summary>
        private ICoreServicesApiClient GetCoreServicesApiClient(IRestClientFactory restClientFactory)
        {
            var config = Application.ConfigurationSettings;

            return new CoreServicesApiClient(
                new CoreServicesConfiguration(
                    config.CoreServicesApiUrl,
                    config.CoreServicesApiCertificateThumbprint,
                    Application.Version,
                    maxRetries: 3,
                    timeoutMilliseconds: 100),
                restClientFactory,
                _logger);
        }

        /// <summary>
        /// Builds the default REST client factory from the same configuration values as
        /// GetCoreServicesApiClient.
        /// </summary>
        private IRestClientFactory GetDefaultRestClientFactory()
        {
            var config = Application.ConfigurationSettings;

            return new CoreServicesRestClientFactory(
                new CoreServicesConfiguration(
                    config.CoreServicesApiUrl,
                    config.CoreServicesApiCertificateThumbprint,
                    Application.Version,
                    maxRetries: 3,
                    timeoutMilliseconds: 100));
        }

        /// <summary>
        /// Steps run in a fixed order. Identity, email and the advisor flag are set before
        /// validation, while IsActive and roles are set after it. Duplicate role ids are dropped,
        /// so [2, 2, 5] adds 2 and 5. The password is created after the insert, and an invitation
        /// may be sent before SubmitChanges. If the invitation throws, nothing is submitted. The
        /// user is reloaded by Id after the commit so the caller gets the stored state.
        /// </summary>
        private IUser CreateNewUserAndSubmit(IUnitOfWork uow, string userName, string password, string userEmail,
            string mydotIdentity, bool isAdvisor, bool setupOnlineAccess, bool isOnlineAdministrator,
            IEnumerable<int> roleIds, bool asSystemUser = false)
        {
            var user = _userRepository.GetNewItem(userName, asSystemUser);
            
            var keyProvider = new DatabaseKeyProvider(CompanyFile.FileKeyData);
            // The decoded copy keeps the plain identity on the in-memory entity, while
            // MydotIdentity holds the encrypted value, or null when the identity is blank.
            user.DecodedMydotIdentity = mydotIdentity;
            user.MydotIdentity = EncodeMydotIdentity(userName, mydotIdentity, keyProvider);
            user.EmailAddress = userEmail;
            user.IsAdvisor = isAdvisor;

            PerformInsertValidation(uow, user);

            user.IsActive = true;

            if (roleIds != null)
            {
                foreach (var roleEntry in roleIds.Distinct())
                {
                    user.RoleIds.Add(roleEntry);
                }
            }

            _userRepository.Insert(uow, user);
            _userSecurityManagerFactory(user).CreatePassword(uow, password);            

            var isOnlineFile = CompanyFile.IsOnlineFile;

            // Invitations go out only for online files, only when an identity is given and only
            // when the caller asks for online access.
            if (isOnlineFile && !string.IsNullOrEmpty(mydotIdentity) && setupOnlineAccess)
            {
                InviteOnlineUser(userName, mydotIdentity, isOnlineAdministrator);
            }

            uow.SubmitChanges();

            user = _userRepository.GetItemById(uow, user.Id);
            return user;
        }

        /// <summary>
        /// Sends an invitation through Core Services. The mydot identity is used as the invitee
        /// email and the username as the first name. An administrator flag selects an
        /// OnlineAdministrator invitation; otherwise the invitation is TrialUser.
        /// </summary>
        private void InviteOnlineUser(string userName, string mydotIdentity, bool isOnlineAdministrator)
        {
            var newInvite = new NewUserInvitation
            {
                SerialNumber = CompanyFile.Licence.SerialNumber,
                DataFileGuid = CompanyFile.Licence.DataFileGuid,
                InviterUserId = _claimsIdentityHelper.GetLoggedOnUserId(),
                InvitationType = isOnlineAdministrator ? UserInvitationType.OnlineAdministrator : UserInvitationType.TrialUser,
                InviteeEmail = mydotIdentity,
                InviteeFirstName = userName,
                InviteeLastName = string.Empty,
                AutoAccept = false,
            };

            try
            {
                _coreServicesApiClient.InviteOnlineUser(newInvite);
            }
            catch (CoreServicesApiException exception)
            {
                // The invitation error handler tells non-critical errors apart from Error severity ones.
                // Non-critical errors are logged and processing carries on regardless.
                // Error severity errors propagate as HuxleyCoreServicesApiException.

                if (UserInvitationErrorHandler.HandleException(exception))
                {
                    _logger.WarningException("Non-critical error encountered while sending user invitation", exception);
                }
                else
                {
                    throw new HuxleyCoreServicesApiException(ExceptionCodes.CoreServicesException, exception);
                }
            }
        }

        /// <summary>
        /// Deletes a user by name. This requires the User Access entitlement and refuses system and
        /// administrator users. The remaining checks and the cleanup happen in DeleteUserImpl.
        /// </summary>
        public void DeleteUser(string userName)
        {
            RequireUserAccessEntitlement();

            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                var user = _userRepository.GetUserByUserName(uow, userName);
                if (user == null)
                {
                    throw new HuxleyDataException(
                        ExceptionCodes.HuxleyEntityNotFound,
                        "UserName not found [{0}]", userName);
                }

                if (user.IsSystem)
                {
                    throw new HuxleyValidationException(
                        new ValidationResult(ValidationCodes.InvalidForSystemUser, Severity.Error),
                        "Deleting System user is not supported.");
                }

                if (user.IsAdministrator)
                {
                    throw new HuxleyValidationException(
                        new ValidationResult(ValidationCodes.InvalidForAdministratoruser, Severity.Error),
                        "Delete Administrator not supported.");
                }

                DeleteUserImpl(uow, user);

                uow.SubmitChanges();
            }
        }

        /// <summary>
        /// Deletes a system user by id. A non-system user is refused, and so is the fixed
        /// "(SYSTEM)" user.
        /// </summary>
        public void DeleteSystemUser(int id)
        {
            RequireUserAccessEntitlement();

            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                var user = _userRepository.GetItemById(uow, id);
                if (user == null)
                {
                    throw new HuxleyDataException(
                        ExceptionCodes.HuxleyEntityNotFound,
                        "User not found [{0}]", id);
                }

                if (!user.IsSystem)
                {
                    throw new HuxleyValidationException(
                        new ValidationResult(ValidationCodes.InvalidForNonSystemUser, Severity.Error),
                        "User is not a System User.");
                }

                if (user.UserName == SystemUsername)
                {
                    throw new HuxleyValidationException(
                        new ValidationResult(ValidationCodes.InvalidForFixedSystemUser, Severity.Error),
                        "Deleting fixed System user is not supported.");
                }

                DeleteUserImpl(uow, user);

                uow.SubmitChanges();
            }
        }

        /// <summary>
        /// Refuses a user who is referenced elsewhere, then removes dependent data before the user
        /// row itself. The stored password is deleted only if password data exists. Preferences are
        /// deleted only when GetPreferences returned a stored record rather than a new one. User
        /// properties are deleted next, and the user record last.
        /// </summary>
        private void DeleteUserImpl(IUnitOfWork uow, ISAPIUser user)
        {
            if (_userRepository.HasUsage(uow, user.Id))
            {
                throw new HuxleyValidationException(
                    new ValidationResult(ValidationCodes.UserIsInUsage, Severity.Error),
                    "The user has been used in the system and cannot be deleted.");
            }

            var security = _userSecurityManagerFactory(user);
            var passwordData = _userDataRepository.GetByUserId(uow, user.Id);
            if (passwordData != null)
            {
                security.DeletePassword(uow);
            }

            var preferences = _userPreferencesRepository.GetPreferences(uow, user.Id);
            if (!preferences.IsNew)
            {
                _userPreferencesRepository.Delete(uow, (ISAPIUserPreferences)preferences);
            }

            _userPropertyRepository.DeleteByUser(uow, user.Id);

            _userRepository.Delete(uow, user);
        }

        /// <summary>
        /// Sets a new password without the old one, using the single-password overload of
        /// ChangePassword. This requires the User Access entitlement.
        /// </summary>
        public void ResetPassword(string userName, string password)
        {
            RequireUserAccessEntitlement();

            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                var user = _userRepository.GetUserByUserName(uow, userName);
                if (user == null)
                {
                    throw new HuxleyDataException(
                        ExceptionCodes.HuxleyEntityNotFound,
                        "UserName not found [{0}]", userName);
                }

                var security = _userSecurityManagerFactory(user);
                security.ChangePassword(uow, password);

                uow.SubmitChanges();
            }
        }

        /// <summary>
        /// Deactivates a user, which makes GetValidUser and GetValidSystemUser reject that user's
        /// logins. Administrators cannot be deactivated.
        /// </summary>
        public void MakeUserInactive(string userName)
        {
            RequireUserAccessEntitlement();

            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                var user = _userRepository.GetUserByUserName(uow, userName);
                if (user == null)
                {
                    throw new HuxleyDataException(
                        ExceptionCodes.HuxleyEntityNotFound,
                        "UserName not found [{0}]", userName);
                }

                if (user.IsAdministrator)
                {
                    throw new HuxleySecurityException(
                        ExceptionCodes.HuxleyEntityNotFound,
                        "Make Administrator Inactive Not Supported.");
                }

                user.IsActive = false;
                _userRepository.Update(uow, user);

                uow.SubmitChanges();
            }
        }

        public void CopyPermissions(string userName, string copyPermissionsUser)
        {
            RequireUserAccessEntitlement();

            throw new NotImplementedException("impleament this as a helper for the UI.");
        }

        /// <summary>
        /// Returns the user with the mydot identity decoded, or null when no user has that name.
        /// </summary>
        public IUser GetUser(string userName)
        {
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return DecodeIdentity(_userRepository.GetUserByUserName(uow, userName));
            }
        }

        /// <summary>
        /// Same as GetUser, but looks the user up by Id.
        /// </summary>
        public IUser GetItemById(int id)
        {
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
            {
                var user = _userRepository.GetItemById(uow, id);
                return DecodeIdentity(user);
            }
        }

        /// <summary>
        /// ToList forces decoding while the unit of work is open, so the caller gets a fully
        /// decoded list.
        /// </summary>
        public IEnumerable<IUser> GetAllUsers()
        {
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetMydotDecodedUsers(uow).ToList();
            }
        }

        /// <summary>
        /// Reactivates a user. Unlike MakeUserInactive, administrators are not refused.
        /// </summary>
        public void MakeUserActive(string userName)
        {
            RequireUserAccessEntitlement();

            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                var user = _userRepository.GetUserByUserName(uow, userName);
                if (user == null)
                {
                    throw new HuxleyDataException(
                        ExceptionCodes.HuxleyEntityNotFound,
                        "UserName not found [{0}]", userName);
                }

                user.IsActive = true;
                _userRepository.Update(uow, user);

                uow.SubmitChanges();
            }
        }

        /// <summary>
        /// Creates a user from role ids. The User Access entitlement is checked only when
        /// requireUserAccess is true; CreateNewUserForMydot passes false.
        /// </summary>
        internal IUser CreateNewUser(
            string userName,
            string password,
            string userEmail,
            string mydotIdentity,
            bool isAdvisor,
            bool setupOnlineAccess,
            bool isOnlineAdministrator,
            IEnumerable<int> roleIds,
            bool requireUserAccess)
        {
            if (requireUserAccess)
            {
                RequireUserAccessEntitlement();
            }

            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                return CreateNewUserAndSubmit(uow, userName, password, userEmail, mydotIdentity, isAdvisor, setupOnlineAccess, isOnlineAdministrator, roleIds);
            }
        }
        /// <summary>
        /// Same as the role-id overload, but system role ids are first turned into role ids in the
        /// same unit of work that creates the user.
        /// </summary>
        internal IUser CreateNewUser(
            string userName,
            string password,
            string userEmail,
            string mydotIdentity,
            bool isAdvisor,
            bool setupOnlineAccess,
            bool isOnlineAdministrator,
            IEnumerable<SystemRoleId> systemRoleIds,
            bool requireUserAccess)
        {
            if (requireUserAccess)
            {
                RequireUserAccessEntitlement();
            }

            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                var roleIds = _roleRepository.GetRoleIdsBySystemRoleId(uow, systemRoleIds)
                    .Select(m => m.Id);

                return CreateNewUserAndSubmit(uow, userName, password, userEmail, mydotIdentity, isAdvisor, setupOnlineAccess, isOnlineAdministrator, roleIds);
            }
        }

        /// <summary>
        /// Public entry point that always checks the User Access entitlement.
        /// </summary>
        public IUser CreateNewUser(
            string userName,
            string password,
            string userEmail,
            string mydotIdentity,
            bool isAdvisor,
            bool setupOnlineAccess,
            bool isOnlineAdministrator,
            IEnumerable<int> roleIds
        )
        {
            return CreateNewUser(userName, password, userEmail, mydotIdentity, isAdvisor, setupOnlineAccess, isOnlineAdministrator, roleIds, requireUserAccess: true);
        }

        /// <summary>
        /// Public entry point for system role ids that always checks the User Access entitlement.
        /// </summary>
        public IUser CreateNewUser(
            string userName,
            string password,
            string userEmail,
            string mydotIdentity,
            bool isAdvisor,
            bool setupOnlineAccess,
            bool isOnlineAdministrator,
            IEnumerable<SystemRoleId> roleIds
        )
        {
            return CreateNewUser(userName, password, userEmail, mydotIdentity, isAdvisor, setupOnlineAccess, isOnlineAdministrator, roleIds, requireUserAccess: true);
        }

        /// <summary>
        /// Creates a user with roles but no email, no mydot identity and all flags false. No
        /// invitation can be sent, because setupOnlineAccess is false.
        /// </summary>
        public IUser CreateNewUser(string userName, string password, IEnumerable<int> roleIds)
        {
            return CreateNewUser(userName, password, null, null, false, false, false, roleIds);
        }

        /// <summary>
        /// Creates a system user holding the administrator role. Such a user can then log in only
        /// through SystemLogin, TpaLogin or their in-memory variants.
        /// </summary>
        public IUser CreateSystemUser(string userName, string password)
        {
            RequireUserAccessEntitlement();

            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                var systemRoleIds = new[] { SystemRoleId.AdministratorRole };
                var roleIds = _roleRepository.GetRoleIdsBySystemRoleId(uow, systemRoleIds)
                    .Select(m => m.Id);

                return CreateNewUserAndSubmit(uow, userName, password, null, null, false, false, false, roleIds, asSystemUser: true);
            }
        }

        /// <summary>
        /// Gets a repository for the aggregate root type and casts it to the requested interface. A
        /// mismatched pair throws InvalidCastException.
        /// </summary>
        private RepositoryType GetRepository<RepositoryType, AggrRootType>()
            where AggrRootType : IAggregateRoot
        {
            return (RepositoryType)this.CompanyFile.RepositoryFactory.GetRepository<AggrRootType>();
        }

        /// <summary>
        /// When the company file carries no entitlements, the check is skipped and the call
        /// proceeds. Otherwise the User Access entitlement must be present.
        /// </summary>
        private void RequireUserAccessEntitlement()
        {
            if (CompanyFile.UserEntitlements == null)
            {
                return;
            }

            if (!CompanyFile.UserEntitlements.Entitlements.HasEntitlement(SystemEntitlementId.UserAccess))
            {
                throw new HuxleySecurityException(
                    ExceptionCodes.InsufficientPermissions,
                    "User Access entitlement required.");
            }
        }

        /// <summary>
        /// Any validation result fails the entity, whatever its severity, and all results are
        /// reported together in one exception.
        /// </summary>
        private void Validate(IAggregateRoot entity)
        {
            var results = _validationService.Validate(entity).ToList();
            if (results.Count > 0)
            {
                throw new HuxleyValidationException(results, "User validation failed.");
            }
        }

        public bool MultipleUsersExist()
        {
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return this._userRepository.MultipleUsersExist(uow);
            }
        }

        /// <summary>
        /// Saves a copy of the given user. The identity is re-encoded from DecodedMydotIdentity, so
        /// the caller edits the decoded value. On online files with setupOnlineAccess, an
        /// invitation is sent only when the identity changes from empty to set.
        /// </summary>
        public void UpdateUser(IUser user, bool setupOnlineAccess)
        {
            RequireUserAccessEntitlement();
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                var newUser = ((ISAPIUser)user).Clone();
                var keyProvider = new DatabaseKeyProvider(CompanyFile.FileKeyData);
                newUser.MydotIdentity = EncodeMydotIdentity(user.UserName, user.DecodedMydotIdentity, keyProvider);

                _userRepository.Attach(uow, newUser);
                _userRepository.Update(uow, newUser);

                var mydotIdentity = user.DecodedMydotIdentity;
                if (CompanyFile.IsOnlineFile && setupOnlineAccess)
                {
                    var username = user.UserName;
                    // GetItemById opens its own unit of work, so it reads the identity that is
                    // still stored before this update is submitted.
                    var initialIdentity = GetItemById(user.Id).DecodedMydotIdentity;

                    if (!string.IsNullOrEmpty(mydotIdentity) && string.IsNullOrEmpty(initialIdentity))
                    {
                        InviteOnlineUser(username, mydotIdentity, user.IsOnlineAdministrator);
                    }
                }

                uow.SubmitChanges();    
            }
        }

        /// <summary>
        /// Blank, whitespace-only or null identities are stored as null. Otherwise the identity is
        /// encrypted under a key derived from the username, which DecodeIdentity must reproduce.
        /// </summary>
        static private string EncodeMydotIdentity(string username, string identity, DatabaseKeyProvider keyProvider)
        {
            if (string.IsNullOrWhiteSpace(identity))
            {
                return null;
            }

            return CryptographyHelper.EncodeText(
                keyProvider.GetEmailValue(username),
                identity);
        }

        /// <summary>
        /// Returns the names of users with sessions active within the expiry interval. One
        /// occurrence of the current user's name is removed from the list.
        /// </summary>
        public IEnumerable<string> GetAllUsersLoggedIntoCompanyFile()
        {
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
            {
                IList<string> myUserNames = _userRepository.GetAllUsersLoggedIntoCompanyFile(uow, _loginSessionExpiryInterval);
                myUserNames.Remove(CompanyFile.CurrentUser.UserName);

                return myUserNames;
            }
        }

        /// <summary>
        /// Example: with a 20-minute interval and the time now 10:00, the limit is 9:40, so a
        /// session last accessed at 9:30 is expired. A zero interval or a null LastAccessed never
        /// counts as expired.
        /// </summary>
        private bool IsExpiredSession(ILoginSession ls)
        {
            var utcLastAccessed = ls.LastAccessed;
            var utcExpiredTimeLimit = DateUtility.NowForServices().Add(-_loginSessionExpiryInterval);

            return _loginSessionExpiryInterval != TimeSpan.Zero && utcLastAccessed != null && utcLastAccessed < utcExpiredTimeLimit;
        }

        /// <summary>
        /// Links a mydot identity to a user who has none. An empty mydot name is rejected, as is a
        /// user who is already linked.
        /// </summary>
        public void LinkMydotUser(string userName, string mydotUsername)
        {
            if (string.IsNullOrEmpty(mydotUsername))
            {
                throw new HuxleyDataException(
                    ExceptionCodes.HuxleyEntityNotFound,
                    "Mydot username is null [{0}]", mydotUsername);
            }

            using (var uow = CompanyFile.GetNewUnitOfWork(false))
            {
                var user = _userRepository.GetUserByUserName(uow, userName);
                if (user == null)
                {
                    throw new HuxleyDataException(
                        ExceptionCodes.HuxleyEntityNotFound,
                        "UserName not found [{0}]", userName);
                }

                if (!string.IsNullOrEmpty(user.MydotIdentity))
                {
                    throw new HuxleySecurityException(ExceptionCodes.UserAlreadyLinked);
                }

                var keyProvider = new DatabaseKeyProvider(CompanyFile.FileKeyData);
                user.MydotIdentity = EncodeMydotIdentity(user.UserName, mydotUsername, keyProvider);
                _userRepository.Update(uow, user);

                uow.SubmitChanges();
            }
        }

        /// <summary>
        /// Creates an extra user linked to the mydot name and copies the named user's roles. The
        /// new name is the username plus the first free counter: with "jo1" and "jo2" already
        /// taken, "jo" becomes "jo3". The User Access entitlement is not checked.
        /// </summary>
        public IUser CreateNewUserForMydot(string username, string password, string mydotUsername)
        {
            if (string.IsNullOrEmpty(mydotUsername))
            {
                throw new HuxleyDataException(
                    ExceptionCodes.HuxleyEntityNotFound,
                    "Mydot username is not null {0}", mydotUsername);
            }

            string newUsername;
            IEnumerable<int> roleIds;

            using (var uow = CompanyFile.GetNewUnitOfWork(false))
            {
                var correspondingUser = _userRepository.GetUserByUserName(uow, username);
                if (correspondingUser == null)
                {
                    throw new HuxleyDataException(
                        ExceptionCodes.HuxleyEntityNotFound,
                        "UserName not found [{0}]", username);
                }

                roleIds = correspondingUser.RoleIds;

                var users = _userRepository.GetAllItemsE(uow).ToList();
                var counter = 1;
                do
                {
                    newUsername = $"{username}{counter++}";
                } while (!users.All(x => x.UserName != newUsername));
            }
            return CreateNewUser(
                newUsername,                
                password,
                null,
                mydotUsername,
                false,
                false,
                false,
                roleIds,
                requireUserAccess: false);
        }
        
        /// <summary>
        /// Static, so the logger is already available while the constructors build the Core
        /// Services client.
        /// </summary>
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    }
}
