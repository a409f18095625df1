/*
 * Sends feature-usage names to UsageCounter; the enum overload lets exceptions propagate, while
 * the string overload catches them and writes them to the console.
 */
using System;


using SmartAssembly.ReportUsage;

namespace SyvoVik
{
	public static class UseReporter
	{
		public static void ReportFeatureUse(Features feature)
		{
			UsageCounter.ReportUsage(feature.ToString());
		}

		public static void ReportFeatureUse(string feature)
		{
			try
			{
				UsageCounter.ReportUsage(feature);
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex.ToString());
			}
		}
	}
}
