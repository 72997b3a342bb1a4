// Stand-in for Smart Localization's ChangeLanguageEventHandler (SmartLocalization): raised after a language is loaded.
namespace SmartLocalization
{
	public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);
}
