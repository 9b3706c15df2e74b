using System.Globalization;

public class GeneralFunctions
{
	/// <summary>
	/// Each word starting with a capital.
	/// </summary>
	public static string ToTitleCase(string text)
	{
		return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text);
	}
}
