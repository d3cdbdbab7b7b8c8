using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using VALNEVIK.Huxley.BusinessLayer.Entities;

namespace VALNEVIK.Huxley.DataAccessLayer
{
    /// <summary>
    /// A journal transaction is always read with its lines.
    /// </summary>
    public class JournalTransactionConfiguration : IEntityTypeConfiguration<JournalTransaction>
    {
        public void Configure(EntityTypeBuilder<JournalTransaction> builder)
        {
            builder.Navigation(t => t.JournalLine).AutoInclude();
        }
    }
}
