/*
 * Holds data key strings for items, plus two calculations for capped, regenerating items.
 * GetItemCap finds an item's maximum quantity. GetFullRefillTime combines that cap with a per-unit
 * regen time and the quantity held to get the time until full.
 */
using CyneTor.Enum;
using CyneTor.Model;
using CyneTor.Type;
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.Helper
{
    //<summary>Item helper</summary>
    public static class ItemHelper
    {
        public static readonly string ITEM_DEFINE = "Item_Define";
        public static readonly string KEY_DEFINE = "Key_Define";
        public static readonly string TOKEN_DEFINE = "Token_Define";
        public static readonly string GEAR_DEFINE = "Gear_Define";
        public static readonly string ITEM_TYPE_DEFINE = "Item_Type_Define";
        public static readonly string WEAPON_DEFINE = "Weapon_Define";
        public static readonly string WEAPON_FAMILY_DEFINE = "Weapon_Family_Define";
        /// <summary>
        /// The name says event item, but the stored value is "Event_Define".
        /// </summary>
        public static readonly string EVENT_ITEM_DEFINE = "Event_Define";
        public static readonly string ITEM_TYPE_CRC = "Item_Type_CRC";
        public static readonly string ITEM_TYPE_ID_CRC = "Item_Type_Id_CRC";
        public static readonly string ENUM = "Enum";
        public static readonly string ITEM_ID_CRC = "Item_ID_CRC";
        public static readonly string ITEM_ID = "Item_ID";
        public static readonly string NAME_KEY = "Name";
        public static readonly string DESCRIPTION_KEY = "Description";
        public static readonly string ICON = "Icon";
        public static readonly string SOLDIER_CRC = "Soldier_CRC";
        public static readonly string SOLDIER = "Soldier";
        public static readonly string GIFTABLE = "Giftable";
        public static readonly string RECHARGE = "Recharge";
        public static readonly string TIER = "Tier";
        public static readonly string WEAPON_TIER = "Weapon_Tier";
        public static readonly string WEAPON_FAMILY_ID = "Family_ID";
        public static readonly string WEAPON_FAMILY_ID_CRC = "Family_ID_CRC";
        public static readonly string SMALL_ICON = "Small_Icon";

        /// <summary>
        /// A per-level cap list takes priority over the key rule, even for keys. The list is
        /// indexed by player level, so it needs an entry for every level reached. Keys otherwise
        /// use the event energy maximum truncated to int. All other items get int.MaxValue, meaning
        /// no cap.
        /// </summary>
        public static int GetItemCap(PlayerModel playerModel, ConstantModel constantModel, uint itemId)
        {
            int cap = int.MaxValue;
            if (playerModel.itemIdToPlayerLevelCap.TryGetValue(itemId, out List<int> playerLevelToCap))
            {
                cap = playerLevelToCap[playerModel.playerLevel];
            }
            else if (itemId == ItemIdHelper.BLUE_KEY_ID || itemId == ItemIdHelper.RED_KEY_ID)
            {
                cap = (int)constantModel.idToConstant[ConstantIdHelper.EVENT_ENERGY_MAX];
            }

            return cap;
        }

        public static int GetFullRefillTime(PlayerModel playerModel, ConstantModel constantModel, uint itemId)
        {
            int refillTime = 0;
            if (itemId == ItemIdHelper.ENERGY_ID)
            {
                refillTime = (int)constantModel.idToConstant[ConstantIdHelper.PVE_ENERGY_REGEN];
            }
            else if (itemId == ItemIdHelper.BLUE_KEY_ID || itemId == ItemIdHelper.RED_KEY_ID)
            {
                refillTime = (int)constantModel.idToConstant[ConstantIdHelper.EVENT_ENERGY_REGEN];
            }

            // Computes regen × (cap − (quantity + 1)). Example: regen 300, cap 10, quantity 4
            // gives 3000 − 1500 = 1500. At quantity cap − 1 the result is 0, and above that it
            // turns negative. Items other than energy and the two keys always give 0.
            refillTime = refillTime * GetItemCap(playerModel, constantModel, itemId) - refillTime * (playerModel.GetItemQuantity(itemId) + 1);
            return refillTime;
        }
    }
}
