/*
 * Checks the login service's sign-in paths on the shared fixture: a system user logging in, a user
 * logging in through a linked Mydot identity, and an existing session resumed by its id. A
 * repeated login with the same session id is expected to return that same session. Failures are
 * expected to raise exceptions carrying a specific code.
 */
using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    public class LoginServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public LoginServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private ILoginService Login => _file.Application.CreateService<ILoginService>(_file.CompanyFile);

        [Fact]
        public void TpaLogin_OfASystemUser_WithAndWithoutASessionId()
        {
            // A system user must exist before TpaLogin can succeed. The ordinary administrator
            // user is refused on this path further down.
            _file.Application.CreateService<IUserService>(_file.CompanyFile).CreateSystemUser("Tpa", "secret");

            var session = Login.TpaLogin("Tpa", "secret");
            Assert.Equal("Tpa", session.User.UserName);
            Assert.Equal(session.SessionId, Login.TpaLogin("Tpa", "secret", session.SessionId).SessionId);
            // Passing no session id still returns the session already open for this user.
            Assert.Equal(session.SessionId, Login.TpaLogin("Tpa", "secret", null).SessionId);

            var wrong = Assert.Throws<HuxleySecurityException>(() => Login.TpaLogin("Tpa", "wrong", session.SessionId));
            Assert.Equal(ExceptionCodes.LoginFailedBadCredentials, wrong.Code);
            var ordinary = Assert.Throws<HuxleySecurityException>(() => Login.TpaLogin(TestCompanyFile.Administrator, string.Empty, session.SessionId));
            Assert.Equal(ExceptionCodes.SystemUserNotAllowedToLogin, ordinary.Code);
        }

        [Fact]
        public void LoginWithMydot_FindsTheUserLinkedToTheIdentity_WithAndWithoutASessionId()
        {
            // The identity is linked in mixed case and looked up in lower case, so the match is
            // expected to ignore case.
            _file.Application.CreateService<IUserService>(_file.CompanyFile).LinkMydotUser(TestCompanyFile.Administrator, "Owner@Example.com");

            var session = Login.LoginWithMydot("owner@example.com");
            Assert.Equal(TestCompanyFile.Administrator, session.User.UserName);
            Assert.Equal(session.SessionId, Login.LoginWithMydot("owner@example.com", session.SessionId).SessionId);
            // A session id that was never issued is treated as a timed-out session, not as a
            // request for a new one.
            Assert.Throws<HuxleySessionTimeoutException>(() => Login.LoginWithMydot("owner@example.com", Guid.NewGuid()));

            var e = Assert.Throws<HuxleySecurityException>(() => Login.LoginWithMydot("someone@example.com", session.SessionId));
            Assert.Equal(ExceptionCodes.MydotUserNotLinked, e.Code);
        }

        [Fact]
        public void Login_WithASessionId_ResumesThatSession_WhenSessionsNeverExpire()
        {
            var interval = _file.Application.Settings.LoginSessionExpiryInterval;
            // A zero expiry interval is the setting under which sessions never expire. The old
            // value is restored in finally because the fixture is shared with the other tests.
            _file.Application.Settings.LoginSessionExpiryInterval = TimeSpan.Zero;
            try
            {
                var sessionId = Login.Login(TestCompanyFile.Administrator, string.Empty).SessionId;

                Assert.Equal(sessionId, Login.Login(TestCompanyFile.Administrator, string.Empty, sessionId).SessionId);
            }
            finally
            {
                _file.Application.Settings.LoginSessionExpiryInterval = interval;
            }
        }
    }
}
