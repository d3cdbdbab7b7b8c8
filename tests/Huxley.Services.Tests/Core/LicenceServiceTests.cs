/*
 * Tests the licence service against a shared company file fixture. Each test goes through
 * Service(), which sets fixed file key data and inserts a company row when the file has none. It
 * then deletes any existing licence and creates a fresh trial licence, so every test starts
 * unactivated even though the fixture's file is shared across the class. The tests then drive
 * activation, serial number changes and read-only modes, and check the exception codes and licence
 * fields that result.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Services.CompanyFile;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    public class LicenceServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public LicenceServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private ILicenceService Service()
        {
            // The key data is replaced on every call, so licence creation sees the same key
            // whatever an earlier test left on the shared file.
            _file.CompanyFile.FileKeyData = new FileKeyData { FileKeyStr = "key", FileCreationDate = new DateTime(2024, 1, 1) };
            // The company row is inserted only once, and later calls find it and skip the insert.
            // It is written through the data context and submitted before the service is created.
            if (_file.CompanyFile.Company == null)
            {
                using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
                {
                    uow.GetTable<Company>().InsertOnSubmit(new Company { CompanyName = "Acme" });
                    uow.SubmitChanges();
                }
            }
            var service = _file.Application.CreateService<ILicenceService>(_file.CompanyFile);
            // The delete has to come first, because CreateLicence on a file that already has a
            // licence throws, as the first test asserts.
            service.DeleteLicence();
            service.CreateLicence("1234 5678", new ProductProfile(ComplianceRegion.AU, ProductCode.Huxley, false), "Acme");
            return service;
        }

        [Fact]
        public void NewLicence_RunsOnItsTrialPeriodUntilTheNextCheckDate()
        {
            var service = Service();

            var licence = service.GetCompanyFileLicence();

            Assert.False(licence.IsActivated);
            // A new licence's next check date is thirty days after today by the services' clock.
            // Validating with no date gives no results, but validating one day past the check date
            // gives a single ConfirmationDateExceeded result.
            Assert.Equal(DateUtility.TodayForServices().AddDays(30), licence.NextCheckDate);
            Assert.Empty(service.ValidateLicence());
            Assert.Equal((int)ValidationCodes.ConfirmationDateExceeded,
                (int)service.ValidateLicence(licence, licence.NextCheckDate.AddDays(1)).Single().Code);
            Assert.Throws<HuxleyValidationException>(() => service.CreateLicence("other", licence.ProductProfile, "Acme"));
        }

        [Fact]
        public void Activation_IsRefusedByTheActivationServer_AndTheFileStaysOnTrial()
        {
            var service = Service();

            // In this environment both the plain serial path and the loken path fail to activate,
            // each with its own exception code.
            var refused = Assert.Throws<HuxleyActivationException>(() => service.Activate("1234 5678"));
            var badLoken = Assert.Throws<HuxleyActivationException>(() => service.ActivateWithLoken("12345678", "<Loken><Serial_Number>12345678</Serial_Number></Loken>"));

            // A non-empty cloud data file guid makes ChangeSerialNumber refuse with the
            // online-file code. The guid is reset straight after, so later tests see an offline
            // file again.
            _file.CompanyFile.CloudDataFileGuid = Guid.NewGuid();
            var online = Assert.Throws<HuxleyActivationException>(() => service.ChangeSerialNumber("555"));
            _file.CompanyFile.CloudDataFileGuid = Guid.Empty;

            Assert.Equal(ExceptionCodes.Activation_CannotChangeSerialNumberOnlineCompanyFile, online.Code);
            Assert.Equal(ExceptionCodes.NsUnableToRegisterIio, refused.Code);
            Assert.Equal(ExceptionCodes.NsBadLokenReceived, badLoken.Code);
            // After the failed attempts the reloaded licence is still not activated, yet it holds
            // a last response id.
            Assert.False(_file.CompanyFile.RefreshLicence().IsActivated);
            Assert.False(string.IsNullOrEmpty(_file.CompanyFile.Licence.LastResponseId));
        }
    

        [Fact]
        public void ReadOnlyModes_LockTheSerialNumberAndActivation()
        {
            var service = Service();

            // MakeFileReadOnly sets the UserActivated read-only flag, and while that flag is set
            // UpdateLicence throws. Once the file is writable again, the same update succeeds.
            service.MakeFileReadOnly();
            Assert.True(_file.CompanyFile.Licence.ReadOnlyStatus.HasFlag(VALNEVIK.Huxley.API.Security.Licensing.ReadOnlyStatus.UserActivated));
            Assert.Throws<HuxleyValidationException>(() => service.UpdateLicence("999"));
            service.MakeFileReadWritable();
            service.UpdateLicence("999");
            // The checked-in/out read-only mode blocks Activate with its own code. After leaving
            // that mode, Confirm fails because the licence was never activated, and the serial set
            // by the earlier update is kept.
            service.MakeFileCheckedInOutReadOnly();

            Assert.Equal(ExceptionCodes.Activation_Failed_CheckedInOut, Assert.Throws<HuxleyActivationException>(() => service.Activate("999")).Code);
            service.MakeFileCheckedInOutReadWritable();
            Assert.Equal(ExceptionCodes.Activation_Confirm_Not_Activated, Assert.Throws<HuxleyActivationException>(() => service.Confirm()).Code);
            Assert.Equal("999", service.GetCompanyFileLicence().SerialNumber);
        }
    }
}
