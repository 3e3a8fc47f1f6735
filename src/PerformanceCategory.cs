/// <summary>
/// How much the device can take: Reduced for devices short of memory (see
/// AppSettings.PerformanceCategory), Default otherwise.
/// </summary>
public enum PerformanceCategory
{
	Default,
	Reduced
}
