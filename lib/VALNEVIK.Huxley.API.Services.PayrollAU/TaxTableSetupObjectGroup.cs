using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// One tax scale of a tax table document: for each band of weekly earnings, the rate and the amount taken
    /// off.
    /// </summary>
    public class TaxTableSetupObjectGroup
    {
        private readonly List<(decimal LowEnd, decimal HighEnd, decimal Rate, decimal Amount)> bands = new List<(decimal, decimal, decimal, decimal)>();

        public TaxTableSetupObjectGroup(string description)
        {
            Description = description;
        }

        public string Description { get; }

        public void AddBand(decimal lowEnd, decimal highEnd, decimal rate, decimal amount)
        {
            bands.Add((lowEnd, highEnd, rate, amount));
        }

        public string GetDescription() => Description;

        public IList<decimal> GetLowEnds() => bands.Select(b => b.LowEnd).ToList();

        public IList<decimal> GetHighEnds() => bands.Select(b => b.HighEnd).ToList();

        public IList<decimal> GetRates() => bands.Select(b => b.Rate).ToList();

        public IList<decimal> GetAmounts() => bands.Select(b => b.Amount).ToList();
    }
}
