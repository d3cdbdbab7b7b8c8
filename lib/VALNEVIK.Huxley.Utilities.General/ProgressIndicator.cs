using System;

namespace VALNEVIK.Huxley.Utilities.General
{
    /// <summary>
    /// Counts the steps of a task and tells, as a percent of the whole, how far it has got; a sub-task fills the
    /// part of its parent that its settings give.
    /// </summary>
    public class ProgressIndicator
    {
        private readonly ProgressIndicatorSettings _settings;
        private readonly int _steps;
        private int _done;

        public ProgressIndicator(int steps)
            : this(new ProgressIndicatorSettings(0, 100), steps)
        {
        }

        public ProgressIndicator(ProgressIndicatorSettings settings, int steps)
        {
            _settings = settings ?? new ProgressIndicatorSettings(0, 100);
            _steps = Math.Max(steps, 1);
        }

        public event EventHandler ValueChanged;

        public int ValueAsPercent => (int)Math.Round(_settings.StartPercent + _settings.SpanPercent * Math.Min(_done, _steps) / _steps);

        public void IncrementProgress()
        {
            _done++;
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The part of this task that its next step covers.
        /// </summary>
        public ProgressIndicatorSettings GetProgressIndicatorSettingsForSubTask()
        {
            var span = _settings.SpanPercent / _steps;
            return new ProgressIndicatorSettings(_settings.StartPercent + span * Math.Min(_done, _steps - 1), span);
        }
    }
}
