namespace VALNEVIK.Huxley.API.Entities
{
    public interface IIntCompanyPreferences : ICompanyPreferences
    {
    }
}
