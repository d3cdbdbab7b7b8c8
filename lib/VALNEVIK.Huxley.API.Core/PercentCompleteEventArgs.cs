using System;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// How far a long piece of work has come, in percent.
    /// </summary>
    public class PercentCompleteEventArgs : EventArgs
    {
        public PercentCompleteEventArgs(int percentComplete)
        {
            PercentComplete = percentComplete;
        }

        public int PercentComplete { get; }
    }
}
