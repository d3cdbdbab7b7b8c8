/*
 * Checks RunNewStack.Execute, which calls a bridge method chosen by name and returns its result as
 * the requested type. Called with the company file, the live registration check returns
 * Unregistered. An unknown method name throws InvalidOperationException, and a null argument
 * throws ArgumentNullException.
 */
using System;
using VALNEVIK.Huxley.API.MSuper;
using VALNEVIK.Huxley.Services.ARLiveBridge;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    public class RunNewStackTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public RunNewStackTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void Execute_CallsTheBridgeByName_AndRefusesAnUnknownMethod()
        {
            var status = RunNewStack.Execute<ILiveServiceRegisterStatus>("InvokeCheckAndUpdateLiveSuperRegistrationStatus", _file.CompanyFile);

            Assert.Equal(LiveSuperRegisterEnum.Unregistered, status.LiveSuperServiceRegisterStatus);
            Assert.Throws<InvalidOperationException>(() => RunNewStack.Execute<ILiveServiceRegisterStatus>("NoSuchMethod"));
            // The null is passed as one element of an argument array, not as a null array.
            Assert.Throws<ArgumentNullException>(() => RunNewStack.Execute<ILiveServiceRegisterStatus>("InvokeCheckAndUpdateLiveSuperRegistrationStatus", new object[] { null }));
        }
    }
}
