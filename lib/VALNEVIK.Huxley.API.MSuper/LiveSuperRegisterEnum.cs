/*
 * Three registration states, from unregistered through pending to registered, numbered zero to
 * two.
 */
namespace VALNEVIK.Huxley.API.MSuper
{
    public enum LiveSuperRegisterEnum
    {
        Unregistered = 0,
        Pending = 1,
        Registered = 2
    }
}
