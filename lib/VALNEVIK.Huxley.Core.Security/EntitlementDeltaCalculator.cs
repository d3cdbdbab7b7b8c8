using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;

namespace VALNEVIK.Huxley.Core.Security
{
    /// <summary>
    /// Works out a role's entitlements from its system role's defaults and the role's own differences, and the
    /// differences from a wanted set.
    /// </summary>
    public class EntitlementDeltaCalculator
    {
        /// <summary>
        /// The defaults without the ones taken away, with the added ones (an added one replaces a default of
        /// the same system entitlement).
        /// </summary>
        public IEnumerable<IEntitlement> ApplyDeltaToDefaults(IEnumerable<Entitlement> defaults, EntitlementDelta delta)
        {
            var removed = new HashSet<int>(delta.Removes);
            var added = delta.Adds.ToList();
            var addedIds = new HashSet<int>(added.Select(a => a.SystemEntitlement));
            return defaults
                .Where(d => !removed.Contains(d.SystemEntitlement) && !addedIds.Contains(d.SystemEntitlement))
                .Cast<IEntitlement>()
                .Concat(added)
                .ToList();
        }

        /// <summary>
        /// What is added to (or differs from) the defaults to give the wanted entitlements, and which defaults
        /// the wanted set does not have.
        /// </summary>
        public EntitlementDelta GetDeltaFromDefaults(IEnumerable<Entitlement> defaults, IEnumerable<IEntitlement> wanted)
        {
            var defaultList = defaults.ToList();
            var wantedList = wanted.ToList();
            return new EntitlementDelta
            {
                Adds = wantedList
                    .Where(w => !defaultList.Any(d => d.SystemEntitlement == w.SystemEntitlement && d.IsReadOnly == w.IsReadOnly))
                    .ToArray(),
                Removes = defaultList
                    .Where(d => wantedList.All(w => w.SystemEntitlement != d.SystemEntitlement))
                    .Select(d => d.SystemEntitlement)
                    .ToArray()
            };
        }
    }
}
