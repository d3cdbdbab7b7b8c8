using VALNEVIK.Huxley.API.Configuration;

namespace VALNEVIK.Huxley.Services.API.Configuration
{
    /// <summary>
    /// The service side of the business-rule values: a rule of a type, by name.
    /// </summary>
    public interface ISAPIBRVPolicy : IBRVPolicy
    {
        BRVRuleInfo GetRuleInfo(string ruleName, string typeName);
    }
}
