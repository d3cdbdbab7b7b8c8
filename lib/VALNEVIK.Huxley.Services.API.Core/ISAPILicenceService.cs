/*
 * Extends the licence service with a fingerprint lookup that takes the algorithm to use as an
 * FpAlgorithmId.
 */
using VALNEVIK.Huxley.API.Services.CompanyFile;
using VALNEVIK.Huxley.Services.Core.DatabaseKey;

namespace VALNEVIK.Huxley.Services.API.Core
{
    public interface ISAPILicenceService : ILicenceService
    {
        string GetFingerPrint(FpAlgorithmId fingerPrintAlgorithm);
    }
}
