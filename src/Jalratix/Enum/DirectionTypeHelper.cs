/*
 * Maps a compass direction to its opposite, for example TOP_RIGHT to BOTTOM_LEFT.
 */
namespace Jalratix.Enum {
    
    public class DirectionTypeHelper 
    {
        /// <summary>
        /// Applying Mirror twice returns the original value for every named direction.
        /// </summary>
        public static DirectionType Mirror(DirectionType type) 
        {
            switch(type) 
            {
                case DirectionType.TOP          : return DirectionType.BOTTOM;
                case DirectionType.TOP_RIGHT    : return DirectionType.BOTTOM_LEFT;
                case DirectionType.RIGHT        : return DirectionType.LEFT;
                case DirectionType.BOTTOM_RIGHT : return DirectionType.TOP_LEFT;
                case DirectionType.BOTTOM       : return DirectionType.TOP;
                case DirectionType.BOTTOM_LEFT  : return DirectionType.TOP_RIGHT;
                case DirectionType.LEFT         : return DirectionType.RIGHT;
                case DirectionType.TOP_LEFT     : return DirectionType.BOTTOM_RIGHT;
                // NONE, and any value outside the eight named directions, mirrors to NONE.
                default                         : return DirectionType.NONE;
            }
        }
    }

}
