/*
 * Groups one role filter tile with its sub-role tiles and keeps them consistent. Selecting or
 * clearing the role sets both sub-roles the same way, and any sub-role change re-derives the role
 * as "on if either of the first two sub-roles is on". Both paths re-raise onFilterClicked.
 * InitRole and at least two InitSubRole calls must come first, since the sync methods index
 * sub-roles 0 and 1 directly.
 */
using System.Collections.Generic;
using CyneTor.View;
using Signal;
using CyneTor.Tool;
using UnityEngine;

namespace CyneTor.Widget
{
    public class SoldierFilterTileRoleWidget : MonoBehaviour
    {
        [SerializeField]
        SoldierFilterTileWidget     _filterRole;
        [SerializeField]
        SoldierFilterTileBasicWidget  _filterSubRolePrefab;

        [SerializeField]
        Transform[]                 _filterSubRoleParents = new Transform[2];

        /// <summary>
        /// Sub-role tiles in creation order; position n is the subRoleNum that GetFilterValue
        /// reads.
        /// </summary>
        List<SoldierFilterTileBasicWidget>    _filterSubRoles = new List<SoldierFilterTileBasicWidget>();

        private Signal<bool> _onFilterClicked = new Signal<bool>();
        public Signal<bool> onFilterClicked { get { return _onFilterClicked;  } }
        

        public void InitRole(uint idRole, Sprite roleIcon, string roleName)
        {
            _filterRole.Init(idRole, roleName, roleIcon);
            _filterRole.onFilterClicked.Bind(RoleHandler);
        }

        public SoldierFilterTileBasicWidget InitSubRole(uint idSubRole, string subRoleName)
        {
            // The n-th call is placed under _filterSubRoleParents[n], so the number of calls is
            // bounded by that array's length (2 by default).
            int subRoleIndex = _filterSubRoles.Count;
            _filterSubRoles.Add(GameObject.Instantiate(_filterSubRolePrefab).GetComponent<SoldierFilterTileBasicWidget>());

            _filterSubRoles[subRoleIndex].transform.SetParent(_filterSubRoleParents[subRoleIndex]);
            RectTransform rect = _filterSubRoles[subRoleIndex].transform as RectTransform;
            rect.localScale = Vector2.one;
            // The edges sit flush with the anchors horizontally and half the tile's height above
            // and below them vertically.
            float halfHeight = rect.rect.height * 0.5f;
            rect.offsetMin = new Vector2(0, -halfHeight);
            rect.offsetMax = new Vector2(0, halfHeight);

            _filterSubRoles[subRoleIndex].Init(idSubRole, subRoleName);
            _filterSubRoles[subRoleIndex].onFilterClicked.Bind(SubRoleHandler);

            return _filterSubRoles[subRoleIndex];
        }

        public void SetRoleFilter(bool filterBySubRole1, bool filterBySubRole2)
        {
            _filterSubRoles[0].SetSelection(filterBySubRole1);
            _filterSubRoles[1].SetSelection(filterBySubRole2);

            // SetSelection raises no signals, so the role state has to be refreshed here by hand.
            RefreshRoleStatus();
        }


        public void RefreshRoleStatus()
        {
            _filterRole.SetSelection(_filterSubRoles[0].isSelected || _filterSubRoles[1].isSelected);
        }


        /// <summary>
        /// The role tile has already flipped itself. Forcing both sub-roles to match turns a role
        /// click into select-all or clear-all.
        /// </summary>
        private void RoleHandler(bool isSelected)
        {
            _filterSubRoles[0].SetSelection(isSelected);
            _filterSubRoles[1].SetSelection(isSelected);

            _onFilterClicked.Execute(isSelected);
        }

        private void SubRoleHandler(bool a) 
        {
            // For example, sub-role 0 on and sub-role 1 off leaves the role selected, while both
            // off clears it. The signal carries the clicked sub-role's new state.
            RefreshRoleStatus();
            _onFilterClicked.Execute(a);
        }


        //Return the filter value. zero if this rol snot selected
        public uint GetFilterValue(int subRoleNum)
        {
            // subRoleNum is zero-based: 0 or 1 after the usual two InitSubRole calls.
            return _filterSubRoles[subRoleNum].GetFilterValue();
        }
    }
}
