/*
 * Chooses a team material: the blue one only when team equals TeamHelper.BLUE, and the red one for
 * any other value.
 */
using UnityEngine;

using CyneTor.Helper;

namespace CyneTor.UnityComponent {

    public class SoldierColorsMonoBehaviour : MonoBehaviour {
        public Material blueMaterial;
        public Material redMaterial;

        public Material GetTeamMaterial (string team) {
            if (team == TeamHelper.BLUE) {
                return blueMaterial;
            }
            return redMaterial;
        }
    }

}
