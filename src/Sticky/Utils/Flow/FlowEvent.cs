/*
 * Abstract base type for events that conditions and remapping select by type.
 */
namespace Sticky.Utils.Flow {
  public abstract class FlowEvent {
    protected FlowEvent() {
    }
  }
}
