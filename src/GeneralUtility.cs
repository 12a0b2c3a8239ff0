public static class GeneralUtility
{
	// Thousands separators, e.g. 1234567 gives "1,234,567".
	public static string FormatNumber(long value)
	{
		return value.ToString("#,##0");
	}
}
