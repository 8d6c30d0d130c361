/*
 * Choices a Route holds for how its objects are unloaded.
 */
namespace Uncle
{
	public enum ObjectUnloadBehaviour { RouteBased, ObjectBased }
}
