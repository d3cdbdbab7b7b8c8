/*
 * Serializable data contract holding one feature's check result: its name, whether it is
 * restricted, check and limit statuses, and optional counts for the limit, current usage and
 * delta.
 */
using System;
using System.Runtime.Serialization;

namespace VALNEVIK.Huxley.Services.PremiumFeature
{
    [Serializable]
    [DataContract]
    public class PlatformFeatureStatus
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool IsRestricted { get; set; }

        [DataMember]
        public FeatureStatus CheckStatus { get; set; }

        [DataMember]
        public FeatureLimitStatus LimitStatus { get; set; }

        [DataMember]
        public int? NumberLimit { get; set; }

        [DataMember]
        public int? CurrentNumber { get; set; }

        [DataMember]
        public int? NumberDelta { get; set; }
    }
}
