/*
 * Logs a user on in four ways, each returning an ILoginSession: name and password, a Mydot user
 * name, a system login by name alone, or TpaLogin with name and password. Every way also has an
 * overload that takes a nullable session id.
 */
using System;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Core
{
    /// <summary>
    /// Logs a user on to a company file.
    /// </summary>
    public interface ILoginService : IService
    {
        ILoginSession Login(string username, string password);

        ILoginSession Login(string username, string password, Guid? sessionId);

        ILoginSession LoginWithMydot(string myDotUsername);

        ILoginSession LoginWithMydot(string myDotUsername, Guid? sessionId);

        ILoginSession SystemLogin(string username);

        ILoginSession SystemLogin(string username, Guid? sessionId);

        ILoginSession TpaLogin(string username, string password);

        ILoginSession TpaLogin(string username, string password, Guid? sessionId);
    }
}
