/*
 * Names four states: pending, paused, cancelled and done.
 */
namespace Sticky.Utils
{
	public enum RequestState { PENDING, PAUSED, CANCELLED, DONE }
}
