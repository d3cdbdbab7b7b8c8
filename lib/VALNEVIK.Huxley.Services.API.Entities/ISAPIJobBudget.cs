/*
 * Cloneable service-side job budget exposing the budget as first loaded, plus tracking references
 * for its optional job id and account id.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIJobBudget : IJobBudget, ICloneable<ISAPIJobBudget>
    {
        IAmount FirstLoadedBudget { get; }

        VALNEVIK.Huxley.Services.API.Entities.TrackingReference<int?> TrackJobId { get; }

        VALNEVIK.Huxley.Services.API.Entities.TrackingReference<int?> TrackAccountId { get; }
    }
}
