// Stand-in for Smart Localization's SmartCultureInfo (SmartLocalization): one entry of the AvailableCultures list.
namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public string languageCode;
	}
}
