// Stand-in for the PreEmptive analytics attributes: markers only, as the real ones are;
// an obfuscator reads them at build time and nothing here runs.
using System;

namespace PreEmptive.Attributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class SetupAttribute : Attribute
    {
        public string CustomEndpoint { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class TeardownAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class FeatureAttribute : Attribute
    {
        public FeatureAttribute(string name)
        {
        }
    }
}
