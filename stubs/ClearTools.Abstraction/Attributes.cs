// Stands in for ClearTools.Abstraction.Attributes (KeyVaultKey, AppConfigurationKey, FeatureFlag).
using System;

namespace ClearTools.Abstraction.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class KeyVaultKeyAttribute : Attribute
    {
        public KeyVaultKeyAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AppConfigurationKeyAttribute : Attribute
    {
        public AppConfigurationKeyAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class FeatureFlagAttribute : Attribute
    {
        public FeatureFlagAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
