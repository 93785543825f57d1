using CyneTor.Tool;
using UnityEngine;

namespace CyneTor.Widget
{
  /// <summary>
  /// One line in the level-up unlock list.
  /// </summary>
  public class PlayerLevelUpUnlockLineWidget : MonoBehaviour
  {
  //--------------------------------ATTRIBUTES--------------------------------//
  
        [SerializeField] private GameObject _newTag;
        [SerializeField] private CustomText _description;
        
  //--------------------------------PUBLIC METHODS--------------------------------//
  
        /// <summary>
        /// Inits the player level up unlock line.
        /// </summary>
        /// <param name="description">Description.</param>
        /// <param name="isNew">If set to <c>true</c> is new.</param>
        public void InitPlayerLevelUpUnlockLine(string description, bool isNew)
        {
            _description.text = description;
            // The "new" tag is shown only when isNew is true.
            _newTag.SetActive(isNew);
        }
  }
}
