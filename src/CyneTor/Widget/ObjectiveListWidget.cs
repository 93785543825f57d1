/*
 * Keeps a list of objective rows under a root object and reuses rows by position. SetObjective
 * creates a row only when the list is too short, then activates and fills the row at that index.
 * Clear only hides rows, so the next fill can reuse them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Tool;
using System.Collections.Generic;

namespace CyneTor.Widget
{
    public class ObjectiveListWidget : MonoBehaviour
    {
        [SerializeField]
        private GameObject _objectiveListRoot;

        [SerializeField]
        private GameObject _objectiveWidgetPrefab;

        private List<GameObject> _objectives = new List<GameObject>();

        void Awake()
        {
        }

        public void SetObjective(int index, uint id, bool isMainObjective, string name, string description, Sprite iconeSprite, int currentQuantity, int quantity, bool isLocked, int minLevel, bool isCollected, List<Sprite> rewardSprites, List<int> rewardMaxQuantities, List<uint> itemIds, uint lastItemIdSearched, int lastItemSearchedQuantity, Action<uint> onClaimReward, Action<uint> onGoToLink, bool hasLink, CyneTor.Enum.ObjectiveTypeEnum objectiveTypeEnum, string claimText, string goText, string requiredLevelText)
        {
            GameObject objectiveContent = null;
            // A new row is appended at position Count, not at index, so callers should fill
            // indices in order from 0.
            if (_objectives.Count <= index) //New Objective
            {
                // Passing false keeps the prefab's local layout values under the new parent.
                objectiveContent = Instantiate(_objectiveWidgetPrefab, _objectiveListRoot.transform, false);
                ObjectiveWidget o = objectiveContent.GetComponent<ObjectiveWidget>();
                o.Initialize();
                // Handlers are bound only when a row is created; callbacks passed in later calls
                // for an existing row are not bound.
                o.onClaimReward.Bind(onClaimReward);
                o.onGoToLink.Bind(onGoToLink);
                _objectives.Add(objectiveContent);
            }
            else
            {
                objectiveContent = _objectives[index];
            }

            objectiveContent.SetActive(true);
            objectiveContent.GetComponent<ObjectiveWidget>().SetContent(id, isMainObjective, name, description, iconeSprite, currentQuantity, quantity, isLocked, minLevel, isCollected, rewardSprites, rewardMaxQuantities, itemIds, lastItemIdSearched, lastItemSearchedQuantity, hasLink, objectiveTypeEnum, claimText, goText, requiredLevelText);
        }

        public void Clear()
        {
            for (int i = 0; i < _objectives.Count; ++i)
            {
                _objectives[i].SetActive(false);
            }
        }
    }
}
