using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.DataAccessLayer
{
    /// <summary>
    /// A tax transaction is always read with its components.
    /// </summary>
    public class TaxTransactionConfiguration : IEntityTypeConfiguration<TaxTransaction>
    {
        public void Configure(EntityTypeBuilder<TaxTransaction> builder)
        {
            builder.Navigation(t => t.Component).AutoInclude();
        }
    }
}
