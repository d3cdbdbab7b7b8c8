using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A business number, kept in the columns of the details that have it (none when both are empty).</summary>
    [Owned]
    public class ABN : IABN
    {
        public string Number { get; set; }

        public string Branch { get; set; }
    }
}
