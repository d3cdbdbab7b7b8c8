/*
 * The roles the product defines; AdministratorRole has the default value 0.
 */
namespace VALNEVIK.Huxley.API.Enums
{
    public enum SystemRoleId
    {
        AdministratorRole
    }
}
