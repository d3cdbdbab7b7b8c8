namespace VALNEVIK.Huxley.Services.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using VALNEVIK.Huxley.API.Configuration;
    using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
    using VALNEVIK.Huxley.DataAccessLayer.Data;
    using VALNEVIK.Huxley.ServiceModel;
    using VALNEVIK.Huxley.Services.API.EntityServices;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.Core;
    using API = VALNEVIK.Huxley.API;

    /// <summary>
    /// Provides a services of the user properties entity type to obtain all user default properties as well as saving and deleting user default properties.
    /// </summary>
    [RegisterProfiledType(typeof(API.Services.Core.IUserPropertyService), ProductCode.Firestarter, ComplianceRegion.AUSTRALIA)]
    [EndpointContract(typeof(API.Services.Core.IUserPropertyService))]
    public class UserPropertyService : Service, ISAPIUserPropertyService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserPropertyService"/> class.
        /// </summary>
        /// <param name="companyFile">The company file.</param>
        public UserPropertyService(API.Core.ICompanyFile companyFile)
            : base(companyFile)
        {
        }

        #region Repository

        private IUserPropertyRepository UserPropertyRepository
        {
            get
            {
                return (IUserPropertyRepository)this.CompanyFile.RepositoryFactory.GetRepository<ISAPIUserProperty>();
            }
        }

        #endregion

        #region ISAPIUserPropertyService Members

        /// <summary>
        /// Gets the property by name.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        public API.Entities.IUserProperty GetPropertyByName(string propertyName)
        {
            // Authorised here, unlike the session-based lookup by user and name below, which does no check.
            this.Authorize();

            using (var uow = this.CompanyFile.GetNewUnitOfWork())
                return UserPropertyRepository.GetPropertyByName(uow, propertyName);
        }

        /// <summary>
        /// Gets the property by the current user and name.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        /// <remarks>For this method to succeed the current <see cref="P:VALNEVIK.Huxley.Services.API.Core.ISAPICompanyFile.ISAPICompanyFile.CurrentUser"/> must be assigned.</remarks>
        public API.Entities.IUserProperty GetPropertyByCurrentUserAndName(string propertyName)
        {
            // Requires a current user; with none set this throws on reading its Id. The user's own
            // property is read through the session lookup, without the check on other users' ones.
            using (var uow = this.CompanyFile.GetNewUnitOfWork())
                return GetPropertyByUserAndName(uow, this.CompanyFile.CurrentUser.Id, propertyName);
        }

        /// <summary>
        /// Gets the property by user and name.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        public API.Entities.IUserProperty GetPropertyByUserAndName(int userId, string propertyName)
        {
            this.Authorize();

            using (var uow = this.CompanyFile.GetNewUnitOfWork())
                return GetPropertyByUserAndName(uow, userId, propertyName);
        }

        /// <summary>
        /// Gets the property by user and name.
        /// </summary>
        /// <param name="uow">The uow.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        public API.Entities.IUserProperty GetPropertyByUserAndName(API.Core.IDataSession uow, int userId, string propertyName)
        {
            // The session passed in must be a business-layer unit of work, or the cast throws; no
            // submit happens here, so the caller owns saving.
            return
                UserPropertyRepository.GetPropertyByUserAndName(
                    (BusinessLayer.Core.IUnitOfWork)uow,
                    userId,
                    propertyName);
        }

        /// <summary>
        /// Gets all properties.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns></returns>
        public IList<API.Entities.IUserProperty> GetAllProperties(int userId)
        {
            // The list is built before the unit of work is disposed.
            this.Authorize();

            using (var uow = this.CompanyFile.GetNewUnitOfWork())
                return UserPropertyRepository.GetAllProperties(uow, userId).ToList();
        }

        /// <summary>
        /// Inserts the property.
        /// </summary>
        /// <param name="userProperty">The user property.</param>
        /// <returns></returns>
        public API.Entities.IUserProperty InsertProperty(API.Entities.IUserProperty userProperty)
        {
            this.Authorize();

            using (var uow = this.CompanyFile.GetNewUnitOfWork())
            {
                // Saved only at the submit below; the returned object is the inserted copy, not
                // the argument.
                var res = this.InsertProperty(uow, userProperty);
                uow.SubmitChanges();
                return res;
            }
        }

        /// <summary>
        /// Inserts the property.
        /// </summary>
        /// <param name="uow">The uow.</param>
        /// <param name="userProperty">The user property.</param>
        /// <returns></returns>
        private API.Entities.IUserProperty InsertProperty(BusinessLayer.Core.IUnitOfWork uow, API.Entities.IUserProperty userProperty)
        {
            // A copy is inserted so the caller's object is not tracked by this unit of work.
            var p = ((ISAPIUserProperty)userProperty).Clone();
            this.UserPropertyRepository.Insert(uow, p);
            return p;
        }

        /// <summary>
        /// Inserts the properties.
        /// </summary>
        /// <param name="userProperties">The user properties.</param>
        /// <returns></returns>
        public IList<API.Entities.IUserProperty> InsertProperties(IList<API.Entities.IUserProperty> userProperties)
        {
            this.Authorize();
            var propertyList = new List<API.Entities.IUserProperty>();

            // All inserts share one transaction scope, so a failure part way leaves none of the
            // batch committed.
            using (var transaction = new HuxleyTransactionScope((this.CompanyFile.Connection as ISAPIConnection)))
            {
                using (var uow = this.CompanyFile.GetNewUnitOfWork())
                {
                    // Select is lazy; AddRange runs it here, so each insert is queued before the
                    // submit below.
                    propertyList.AddRange(userProperties.Select(t => InsertProperty(uow, t)));
                    uow.SubmitChanges();
                }

                // Complete must follow the submit; if an exception skips it, disposing the scope
                // rolls the batch back.
                transaction.Complete();
            }

            return propertyList;
        }

        /// <summary>
        /// Inserts the properties.
        /// </summary>
        /// <param name="uow">The uow.</param>
        /// <param name="userProperties">The user properties.</param>
        /// <returns></returns>
        public IList<API.Entities.IUserProperty> InsertProperties(API.Core.IDataSession uow, IList<API.Entities.IUserProperty> userProperties)
        {
            var propertyList = new List<API.Entities.IUserProperty>();
            // Runs inside the caller's session and does not submit; the caller decides when the
            // batch is saved.
            propertyList.AddRange(userProperties.Select(t => InsertProperty((BusinessLayer.Core.IUnitOfWork)uow, t)));
            return propertyList;
        }

        /// <summary>
        /// Updates the property.
        /// </summary>
        /// <param name="userProperty">The user property.</param>
        /// <returns></returns>
        public API.Entities.IUserProperty UpdateProperty(API.Entities.IUserProperty userProperty)
        {
            this.Authorize();

            using (var uow = this.CompanyFile.GetNewUnitOfWork())
            {
                var res = UpdateProperty(uow, userProperty);
                uow.SubmitChanges();
                return res;
            }
        }

        /// <summary>
        /// Updates the property.
        /// </summary>
        /// <param name="uow">The uow.</param>
        /// <param name="userProperty">The user property.</param>
        /// <returns></returns>
        private API.Entities.IUserProperty UpdateProperty(BusinessLayer.Core.IUnitOfWork uow, API.Entities.IUserProperty userProperty)
        {
            // The caller's object is copied and the copy attached, so the update is written from
            // the copy at submit.
            var p = ((ISAPIUserProperty)userProperty).Clone();
            this.UserPropertyRepository.Attach(uow, p);
            return p;
        }

        /// <summary>
        /// Updates the properties.
        /// </summary>
        /// <param name="userProperties">The user properties.</param>
        /// <returns></returns>
        public IList<API.Entities.IUserProperty> UpdateProperties(IList<API.Entities.IUserProperty> userProperties)
        {
            this.Authorize();
            var propertyList = new List<API.Entities.IUserProperty>();

            using (var uow = this.CompanyFile.GetNewUnitOfWork())
            {
                // Updates share one unit of work and one submit, but unlike inserts there is no
                // explicit transaction scope.
                propertyList.AddRange(userProperties.Select(i => UpdateProperty(uow, i)));
                uow.SubmitChanges();
            }

            return propertyList;
        }

        /// <summary>
        /// Updates the properties.
        /// </summary>
        /// <param name="uow">The uow.</param>
        /// <param name="userProperties">The user properties.</param>
        /// <returns></returns>
        public IList<API.Entities.IUserProperty> UpdateProperties(API.Core.IDataSession uow, IList<API.Entities.IUserProperty> userProperties)
        {
            var propertyList = new List<API.Entities.IUserProperty>();
            // No authorisation or submit here; both are left to whoever supplied the session.
            propertyList.AddRange(userProperties.Select(i => UpdateProperty((BusinessLayer.Core.IUnitOfWork)uow, i)));
            return propertyList;
        }

        /// <summary>
        /// Deletes the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public void DeleteProperty(string propertyName)
        {
            this.Authorize();

            using (var uow = this.CompanyFile.GetNewUnitOfWork())
            {
                // The delete is looked up by name alone, not by user.
                API.Entities.IUserProperty prop = UserPropertyRepository.GetPropertyByName(uow, propertyName);
                this.UserPropertyRepository.Delete(uow, (ISAPIUserProperty)prop);
                uow.SubmitChanges();
            }
        }

        /// <summary>
        /// Gets the new user property int.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public API.Entities.IUserPropertyInt GetNewUserPropertyInt(string name, int userId, int value)
        {
            // A null or empty name returns null instead of asking the repository, so callers must
            // check for null.
            if (string.IsNullOrEmpty(name))
                return null;

            using (var uow = this.CompanyFile.GetNewUnitOfWork())
                return UserPropertyRepository.GetNewUserPropertyInt(uow, name, userId, value);
        }

        /// <summary>
        /// Gets the new user property string.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public API.Entities.IUserPropertyString GetNewUserPropertyString(string name, int userId, string value)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            using (var uow = this.CompanyFile.GetNewUnitOfWork())
                return UserPropertyRepository.GetNewUserPropertyString(uow, name, userId, value);
        }

        /// <summary>
        /// Gets the new user property bool.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        /// <returns></returns>
        public API.Entities.IUserPropertyBool GetNewUserPropertyBool(string name, int userId, bool value)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            using (var uow = this.CompanyFile.GetNewUnitOfWork())
                return UserPropertyRepository.GetNewUserPropertyBool(uow, name, userId, value);
        }

        /// <summary>
        /// Gets the new user property date time.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public API.Entities.IUserPropertyDateTime GetNewUserPropertyDateTime(string name, int userId, DateTime value)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            using (var uow = this.CompanyFile.GetNewUnitOfWork())
                return UserPropertyRepository.GetNewUserPropertyDateTime(uow, name, userId, value);
        }

        /// <summary>
        /// Gets the new user property float.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public API.Entities.IUserPropertyFloat GetNewUserPropertyFloat(string name, int userId, float value)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            using (var uow = this.CompanyFile.GetNewUnitOfWork())
                return UserPropertyRepository.GetNewUserPropertyFloat(uow, name, userId, value);
        }

        #endregion
    }
}
