using System.ComponentModel;

namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// Company properties the services know by name; the description is the stored property name.
    /// </summary>
    public enum KnownCompanyProperty
    {
        [Description("StpPhase2")]
        StpPhase2,

        [Description("StpPhase2Registration")]
        StpPhase2Registration,

        [Description("StpPhase2Registration")]
        STPPhase2Registration
    }
}
