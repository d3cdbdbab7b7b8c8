/*
 * Adds to the user service the login variants that each return an ILoginSession.
 */
using System;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the user service.
    /// </summary>
    public interface ISAPIUserService : VALNEVIK.Huxley.API.Services.Entities.IUserService
    {
        /// <summary>
        /// Each login kind has an overload with an optional session id as a nullable Guid.
        /// </summary>
        ILoginSession Login(string username, string password, Guid? sessionId);

        /// <summary>
        /// Takes only the username, with no password.
        /// </summary>
        ILoginSession LoginWithMydot(string myDotUsername);

        ILoginSession LoginWithMydot(string myDotUsername, Guid? sessionId);

        /// <summary>
        /// Takes only a username, with no password.
        /// </summary>
        ILoginSession SystemLogin(string username);

        ILoginSession SystemLogin(string username, Guid? sessionId);

        /// <summary>
        /// Takes a username and a password, like Login.
        /// </summary>
        ILoginSession TpaLogin(string username, string password);

        ILoginSession TpaLogin(string username, string password, Guid? sessionId);
    }
}
