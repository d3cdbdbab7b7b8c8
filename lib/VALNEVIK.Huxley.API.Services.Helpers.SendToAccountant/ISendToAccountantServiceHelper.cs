/*
 * Compresses the company file or the reports for an accountant, and creates the settings object
 * that holds these choices. Both compress calls take a save flag.
 */
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Helpers.SendToAccountant
{
    /// <summary>
    /// Packs the files an accountant is sent.
    /// </summary>
    public interface ISendToAccountantServiceHelper : IService
    {
        void CompressFiles(SendToAccountantOption option, string path, string myeFileName, bool save);

        void CompressReports(string path, string zipFileName, bool save);

        ISendToAccountantSettings GetNewSendToAccountantSettings();
    }
}
