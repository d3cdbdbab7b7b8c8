/*
 * Checks that adding audit history details stores one record for each changed value. An update
 * with two changes gives two saved records, each with the operation text Update. The first record
 * carries the first change's new value. The records are added through a unit of work that the test
 * opens and disposes.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.AuditHistory;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class AuditHistoryServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public AuditHistoryServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void AuditHistory_KeepsOneRecordPerChangedValue()
        {
            var service = (ISAPIAuditHistoryService)_file.Application.CreateService<IAuditHistoryService>(_file.CompanyFile);
            var details = new AuditHistoryDetails
            {
                Created = new DateTime(2026, 5, 4),
                ResourceId = 12,
                ResourceName = "Acme Supplies",
                EntityType = "Supplier",
                OperationType = AuditHistoryOperationType.Update,
                AuditChanges = new[]
                {
                    new AuditHistoryChange { ResourceType = "BSB", OldValue = "062-000", NewValue = "063-000" },
                    new AuditHistoryChange { ResourceType = "AccountNumber", OldValue = "1234", NewValue = "5678" }
                }
            };
            var correlation = Guid.NewGuid();

            using (var ds = _file.CompanyFile.GetNewUnitOfWork())
            {
                // The details go in with a fresh correlation guid. Only the count, the operation
                // and the values are checked.
                var saved = service.AddAuditHistoryDetails(ds, details, correlation).ToList();

                Assert.Equal(2, saved.Count);
                Assert.All(saved, h => Assert.Equal("Update", h.Operation));
                Assert.Equal("063-000", saved.First().NewValue);
            }
        }
    }
}
