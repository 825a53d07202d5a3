using System;
using System.Collections.Generic;

/// <summary>Which platform features this build has switched on (set in the inspector).</summary>
public class PlatformBuildSettings : SingletonPersistent<PlatformBuildSettings>
{
    public List<FeatureId> enabledFeatures = new List<FeatureId>();

    public bool IsFeatureEnabled(FeatureId feature)
    {
        return enabledFeatures.Contains(feature);
    }

    public void ExecuteIfFeatureEnabled(FeatureId feature, Action action)
    {
        if (IsFeatureEnabled(feature))
        {
            action();
        }
    }
}
