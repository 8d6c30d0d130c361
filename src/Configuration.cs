/// <summary>
/// The game's settings. The addresses point at this machine; a host can change them.
/// </summary>
public static class Configuration
{
	/// <summary>
	/// The base address of the game's web services.
	/// </summary>
	public static string Api_Url = "http://127.0.0.1:8080/";

	/// <summary>
	/// The key that requests and responses are signed with, and that encrypted responses are XORed with.
	/// </summary>
	public static string HashKey = "local-development-key";

	public enum LocalizationEditorSetting { NONE, FORCE_GAME_LOCALIZER, FORCE_WEB, FORCE_RESOURCES }

	/// <summary>
	/// In the editor, forces one localization pathway.
	/// </summary>
	public static LocalizationEditorSetting LocalizationEditorOverride = LocalizationEditorSetting.NONE;

	/// <summary>
	/// The localization index in Resources, without its extension.
	/// </summary>
	public static string ResourcesURL = "Localization/index";

	/// <summary>
	/// The localization index on the game's web server.
	/// </summary>
	public static string WebLocalizationURL = "http://127.0.0.1:8080/Localization/index.json";

	/// <summary>
	/// The localization index that the game localizer publishes.
	/// </summary>
	public static string GameLocalizerURL = "http://127.0.0.1:8080/GameLocalizer/index.json";
}
