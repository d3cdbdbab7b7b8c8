/*
 * Gets and sets the company file's preferences as one ICompanyPreferences object.
 */
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Core
{
    public interface ICompanyPreferencesService : IService
    {
        ICompanyPreferences GetPreferences();

        void SetPreferences(ICompanyPreferences companyPreferences);
    }
}
