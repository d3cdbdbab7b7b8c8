using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>The amounts of a period register: its activity, its adjustment and their total.</summary>
    public interface IDecimalRegister
    {
        IMutableAmount Activity { get; }

        IMutableAmount Adjustment { get; }

        IAmount Value { get; }

        /// <summary>Adds the amount to the activity of the period.</summary>
        void AddActivity(decimal amount);
    }
}
