/*
 * Minimal event contract exposing only an integer id.
 */
namespace Valmetec.Event
{
    public interface IEvent
    {
        int id { get; }
    }
}
