/*
 * Serializable pair of a feature string and an identifier string, with plain settable properties,
 * implementing IFeatureToggleContainer.
 */
using VALNEVIK.Huxley.API.ApplicationServices.Container;
using System;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Containers
{
    [Serializable]
    public class FeatureToggleContainer : IFeatureToggleContainer
    {
        public string Feature { get; set; }
        public string Identifier { get; set; }
    }
}
