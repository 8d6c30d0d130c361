using Sticky.Utils.Services;

namespace Uncle
{
	/// <summary>
	/// The state of the running game.
	/// </summary>
	public class GameService : IService
	{
		public enum Mode { SinglePlayer, MultiPlayer }

		public Mode CurrentMode { get; set; }
	}
}
