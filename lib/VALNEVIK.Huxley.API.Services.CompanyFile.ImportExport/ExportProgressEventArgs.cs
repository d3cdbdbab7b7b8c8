/*
 * Carries an export's progress as a percent complete, which is set in the constructor and only
 * read afterwards.
 */
using System;

namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    public class ExportProgressEventArgs : EventArgs
    {
        public ExportProgressEventArgs(int percentComplete)
        {
            PercentComplete = percentComplete;
        }

        public int PercentComplete { get; }
    }
}
