/*
 * Keeps a character's canvas turned toward the camera and relays UI updates. Health goes to the
 * life bar, and crouch or stand moves the top container between two preset heights.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.UnityComponent {
    public class CanvasCharacterMonoBehaviour : MonoBehaviour {
        public TextIndicatorManagerMonoBehaviour textIndicatorManagerView;
        public AbilityIconManagerMonoBehaviour durationIconManagerView;
        public AbilityIconManagerMonoBehaviour castIconManagerView;
        public LifeBarMonoBehaviour lifeBarManager;
        public Text soldierName;
        public GameObject targeted;

        public ReloadMonoBehaviour reloadMonoBehaviour;
        public AbilityCooldownMonoBehaviour abilityCooldownMonoBehaviour;
        public RectTransform topContainer;

        /// <summary>
        /// Local positions of the top container for standing and crouching.
        /// </summary>
        private readonly Vector3 DELTA_HEIGHT_STANDING = new Vector3(0, 180, 0);
        private readonly Vector3 DELTA_HEIGHT_CROUCHING = new Vector3(0, 120, 0);

        private readonly float RELOAD_DELTA_POSITION = 1.25f;

        public void SetHealth(int health) {
            lifeBarManager.SetHealth (health);
        }

        public void SetCrouchUI() {
            topContainer.localPosition = DELTA_HEIGHT_CROUCHING;
        }

        public void SetStandUI() {
            topContainer.localPosition = DELTA_HEIGHT_STANDING;
        }

        private void Update () {
            // Aligning with the camera's forward axis, rather than looking at the camera itself,
            // keeps every canvas parallel to the screen.
            transform.LookAt (transform.position + Camera.main.transform.forward);
            // Places the reload gauge 1.25 units from its parent, toward the camera, so it sits
            // between the character and the camera.
            reloadMonoBehaviour.transform.position = reloadMonoBehaviour.transform.parent.transform.position + (Camera.main.transform.position - reloadMonoBehaviour.transform.parent.position).normalized * RELOAD_DELTA_POSITION;
        }
    }
}
