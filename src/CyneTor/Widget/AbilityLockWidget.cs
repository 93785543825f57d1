/*
 * Lock overlay that also shows the level at which an ability unlocks.
 */
using UnityEngine;
using CyneTor.Tool;
using CyneTor.Helper;

namespace CyneTor.Widget
{
    public class AbilityLockWidget : LockWidget
    {
        [SerializeField] private CustomText _unlockLevel;

        public void SetAbilityUnlockLevel(int unlockLevel)
        {
            // The null check makes the level label optional.
            if (_unlockLevel != null)
                _unlockLevel.text = string.Empty + unlockLevel;
        }
    }
}
