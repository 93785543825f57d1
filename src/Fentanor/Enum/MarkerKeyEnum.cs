/*
 * Keys under which Marker instances track the resource names they have already handled.
 */
namespace Fentanor.Enum
{
    public enum MarkerKeyEnum
    {
        ARCHETYPE,
        BT,
        NAVMESH,
        LOGICLAYER,
        OCCLUDER,
        FSM_TO_PARSE
    }
}
