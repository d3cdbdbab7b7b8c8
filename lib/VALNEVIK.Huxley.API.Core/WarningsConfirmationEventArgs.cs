using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// Asks whether to go on despite critical results; no one has agreed until Proceed is set.
    /// </summary>
    public class WarningsConfirmationEventArgs : EventArgs
    {
        public WarningsConfirmationEventArgs(IEnumerable<IValidationResult> warnings)
        {
            Warnings = warnings;
        }

        public IEnumerable<IValidationResult> Warnings { get; }

        public bool Proceed { get; set; }
    }
}
