/*
 * Exposes a soldier's name label text, reading empty and ignoring writes when no label is
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.UnityComponent.InGame
{
    public class SoldierNameBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Text _soldierName;

        public string soldierName { get { return _soldierName != null ? _soldierName.text : string.Empty; } set { if (_soldierName != null) _soldierName.text = value; } }
    }
}
