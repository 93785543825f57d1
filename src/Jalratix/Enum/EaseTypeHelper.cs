/*
 * Swaps an ease type between its ease-in and ease-out forms. For instance, EASEINQUAD becomes
 * EASEOUTQUAD and back again, so applying it twice restores the input.
 */
namespace Jalratix.Enum {

    public class EaseTypeHelper {

        /// <summary>
        /// Covers ten pairs: quad, cubic, quart, quint, sine, expo, circ, bounce, back and elastic.
        /// </summary>
        public static EaseType Mirror(EaseType type) {
            switch(type) {
                case EaseType.EASEINQUAD    : return EaseType.EASEOUTQUAD;
                case EaseType.EASEOUTQUAD   : return EaseType.EASEINQUAD;
                case EaseType.EASEINCUBIC   : return EaseType.EASEOUTCUBIC;
                case EaseType.EASEOUTCUBIC  : return EaseType.EASEINCUBIC;
                case EaseType.EASEINQUART   : return EaseType.EASEOUTQUART;
                case EaseType.EASEOUTQUART  : return EaseType.EASEINQUART;
                case EaseType.EASEINQUINT   : return EaseType.EASEOUTQUINT;
                case EaseType.EASEOUTQUINT  : return EaseType.EASEINQUINT;
                case EaseType.EASEINSINE    : return EaseType.EASEOUTSINE;
                case EaseType.EASEOUTSINE   : return EaseType.EASEINSINE;
                case EaseType.EASEINEXPO    : return EaseType.EASEOUTEXPO;
                case EaseType.EASEOUTEXPO   : return EaseType.EASEINEXPO;
                case EaseType.EASEINCIRC    : return EaseType.EASEOUTCIRC;
                case EaseType.EASEOUTCIRC   : return EaseType.EASEINCIRC;
                case EaseType.EASEINBOUNCE  : return EaseType.EASEOUTBOUNCE;
                case EaseType.EASEOUTBOUNCE : return EaseType.EASEINBOUNCE;
                case EaseType.EASEINBACK    : return EaseType.EASEOUTBACK;
                case EaseType.EASEOUTBACK   : return EaseType.EASEINBACK;
                case EaseType.EASEINELASTIC : return EaseType.EASEOUTELASTIC;
                case EaseType.EASEOUTELASTIC: return EaseType.EASEINELASTIC;
                // Types without an in/out pair, such as the in-out variants, LINEAR and SPRING,
                // come back unchanged.
                default                     : return type;
            }
        }

    }

}
