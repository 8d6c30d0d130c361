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
}
