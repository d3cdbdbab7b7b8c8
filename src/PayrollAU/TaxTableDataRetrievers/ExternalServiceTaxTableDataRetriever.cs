/*
 * Gets tax table data from an external REST service rather than blob storage. The request sends
 * the payment date, the caller's current data version and revision date, the serial number and the
 * data file GUID. The response code decides the outcome: data is parsed, "no new data" yields
 * null, and every other code throws a HuxleyServiceException. REST client failures are wrapped in
 * a HuxleyServiceException too.
 */
using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU.TaxTableDataRetrievers;
using VALNEVIK.Huxley.BusinessLayer.Payroll;
using VALNEVIK.Huxley.Utilities.RestClient;

namespace VALNEVIK.Huxley.Services.PayrollAU.TaxTableDataRetrievers
{
    /// <summary>
    /// Tax table data retriever external tax table service
    /// </summary>
    public class ExternalServiceTaxTableDataRetriever : ITaxTableDataRetriever
    {
        private readonly IHttpRestClient _httpRestClient;
        private readonly IPay2ValnevikParser _parser;
        private readonly Version _companyFileVersion;
        private readonly string _serialNumber;
        private readonly Guid? _dataFileGuid;

        public ExternalServiceTaxTableDataRetriever(IHttpRestClient httpRestClient, IPay2ValnevikParser parser, Version companyFileVersion, string serialNumber, Guid? dataFileGuid)
        {
            _httpRestClient = httpRestClient;
            _parser = parser;
            _companyFileVersion = companyFileVersion;
            _serialNumber = serialNumber;
            _dataFileGuid = dataFileGuid;
        }

        public TaxTableDocument GetTaxTableDocumentForDate(DateTime date)
        {
            // With DateTime.MinValue and -1, the service is asked for data as if the caller had
            // none.
            return GetTaxTableDocumentForDateIfNewer(date, DateTime.MinValue, -1, _companyFileVersion);
        }

        public TaxTableDocument GetTaxTableDocumentForDateIfNewer(DateTime date, DateTime currentTaxTableDataRevisionDate, int currentTaxTableDataVersion, Version version)
        {


            try
            {
                // A missing GUID is sent as Guid.Empty. The yyyy-MM-dd format drops the time part
                // of both dates.
                string serviceUrl = $"TaxTables?PaymentDate={date:yyyy-MM-dd}&CurrentTaxTableDataVersion={currentTaxTableDataVersion}&CurrentTaxTableDataRevisionDate={currentTaxTableDataRevisionDate:yyyy-MM-dd}&SerialNumber={_serialNumber}&DataFileGuid={_dataFileGuid ?? Guid.Empty}";
                var response = _httpRestClient.GetJson<ExternalTaxTableServiceResponse>(serviceUrl);

                TaxTableDocument taxTableDoc = null;

                switch(response.ResponseCode)
                {
                    case ExternalTaxTableServiceResponseCode.Data:
                        taxTableDoc = _parser.Parse(response.Data);
                        break;
                    // A null result here matches what the blob retriever returns when nothing
                    // newer exists.
                    case ExternalTaxTableServiceResponseCode.NoNewData:
                        break;
                    case ExternalTaxTableServiceResponseCode.NoMatchingData:
                        throw new HuxleyServiceException(ExceptionCodes.SecondaryTaxFileExistError);
                    case ExternalTaxTableServiceResponseCode.InvalidSerialOrDataFileGUIDPair:
                        throw new HuxleyServiceException(ExceptionCodes.NotTrialOrExpiredSerial);
                    case ExternalTaxTableServiceResponseCode.NoResult:
                        throw new HuxleyServiceException(ExceptionCodes.FailedToGetTaxTables);
                    // Any unrecognised response code is treated like NoResult.
                    default:
                        throw new HuxleyServiceException(ExceptionCodes.FailedToGetTaxTables);
                }

                return taxTableDoc;
            }
            catch (RestClientException ex)
            {
                // Only RestClientException is caught. The HuxleyServiceExceptions thrown in the
                // switch pass through unchanged, while a transport or REST failure always surfaces
                // as NotTrialOrExpiredSerial.
                throw new HuxleyServiceException(ExceptionCodes.NotTrialOrExpiredSerial, ex);
            }
        }
    }
}
