// Stand-in for the SmartAssembly usage-reporting library (not served by any registry): the
// telemetry service records nothing; feature reports and the ReportUsage attribute have no effect.
using System;

namespace SmartAssembly.ReportUsage
{
    public static class UsageCounter
    {
        public static void ReportUsage(string featureName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ReportUsageAttribute : Attribute
    {
    }
}
