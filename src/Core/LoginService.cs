/*
 * Exposes login entry points as a service contract and forwards each call unchanged to a user
 * service bound to the same company file. Every public method, in its overloads with and without a
 * session id, gets a user service through GetUserService and returns the login session that
 * service produces. The class keeps no state of its own beyond the company file passed to the base
 * class, so callers see exactly the results and exceptions of the user service.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ProductManagement.Tp.Access;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.EntityServices;
using System;

namespace VALNEVIK.Huxley.Services.Core
{
	[RegisterProfiledType(typeof(ILoginService), ProductCode.Unknown, ComplianceRegion.Unknown)]
	[EndpointContract(typeof(ILoginService))]
	public class LoginService : Service, ILoginService
	{
		public LoginService(ICompanyFile cf) : base(cf) { }

		public ILoginSession Login(string username, string password)
		{
			return GetUserService().Login(username, password);
		}

		public ILoginSession Login(string username, string password, System.Guid? sessionId)
		{
			return GetUserService().Login(username, password, sessionId);
		}

		public ILoginSession LoginWithMydot(string myDotUsername)
		{
			return GetUserService().LoginWithMydot(myDotUsername);
		}

		public ILoginSession LoginWithMydot(string myDotUsername, Guid? sessionId)
		{
			return GetUserService().LoginWithMydot(myDotUsername, sessionId);
		}

		public ILoginSession SystemLogin(string username)
		{
			return GetUserService().SystemLogin(username);
		}

		public ILoginSession SystemLogin(string username, System.Guid? sessionId)
		{
			return GetUserService().SystemLogin(username, sessionId);
		}

		public ILoginSession TpaLogin(string username, string password)
		{
			return GetUserService().TpaLogin(username, password);
		}

		public ILoginSession TpaLogin(string username, string password, System.Guid? sessionId)
		{
			return GetUserService().TpaLogin(username, password, sessionId);
		}

		/// <summary>
		/// Asks Application for the user service on every call and keeps no reference to it between
		/// calls, so each login resolves the service against CompanyFile anew.
		/// </summary>
		private ISAPIUserService GetUserService()
		{
			return Application.CreateService<ISAPIUserService>(CompanyFile);
		}
	}
}
