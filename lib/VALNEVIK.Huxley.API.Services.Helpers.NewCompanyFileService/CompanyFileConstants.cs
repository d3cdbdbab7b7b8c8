using System;

namespace VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService
{
    public static class CompanyFileConstants
    {
        /// <summary>
        /// The name an online company file is known by locally.
        /// </summary>
        public static string GetOnlineCompanyFileName(Guid onlineCompanyFileId)
        {
            return "Online_" + onlineCompanyFileId.ToString("N");
        }
    }
}
