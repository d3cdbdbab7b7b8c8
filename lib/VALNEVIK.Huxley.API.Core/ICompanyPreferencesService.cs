using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Core
{
    public interface ICompanyPreferencesService : IService
    {
        ICompanyPreferences GetPreferences();

        void SetPreferences(ICompanyPreferences companyPreferences);
    }
}
