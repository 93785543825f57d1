namespace Fentanor.Enum
{
    public enum MarkerKeyEnum
    {
        ARCHETYPE,
        BT,
        NAVMESH,
        LOGICLAYER,
        OCCLUDER,
        ARCH_TO_PARSE,
        FSM_TO_PARSE
    }
}
