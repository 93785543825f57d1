/*
 * Turns one JSON text of item tables into typed item configs and fills four dictionaries owned by
 * the caller; they are added to, not cleared. Parse runs the table readers in a fixed order, and
 * the item type table must come first because SetItemType resolves each type CRC through the map
 * it builds. Items, tokens, events, gear and weapons all go into the same id-to-config dictionary.
 * The item and event tabs insert with Add and throw on an id already present, while the token,
 * gear and weapon tabs assign by index and replace any earlier config with that id.
 */
using System;
using System.Collections.Generic;

using Json.Parser;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;

namespace CyneTor.Parser {
	public class ItemParser {

		private static readonly string SEPARATOR = "_";

		public ItemParser() {}

		public static void Parse(string json, Dictionary<uint, ItemConfig> itemIdToItemConfig, Dictionary<uint, uint> soldierIdToTokenId, Dictionary<ItemTypeEnum, List<uint>> itemTypeToItemIds, Dictionary<uint, WeaponFamilyConfig> weaponFamilyIdToWeaponFamilyConfig) {
			// Local lookup from type CRC to enum. The item and event readers share it, and it is
			// discarded when Parse returns.
			Dictionary<uint, ItemTypeEnum> itemTypeCrcToItemType = new Dictionary<uint, ItemTypeEnum>();

			JSON jsonObject = JSON.CreateFromText(json);
			// Must run before ParseItemDefine and ParseEventDefine, which index this map and would
			// throw KeyNotFoundException if it were empty.
			ParseItemTypeDefine(jsonObject.ToJSONList(Helper.ItemHelper.ITEM_TYPE_DEFINE), itemTypeCrcToItemType);
			ParseItemDefine(Helper.ItemHelper.ITEM_DEFINE, jsonObject.ToJSONList(Helper.ItemHelper.ITEM_DEFINE), itemIdToItemConfig, itemTypeCrcToItemType, itemTypeToItemIds);
			ParseTokenDefine(Helper.ItemHelper.TOKEN_DEFINE, jsonObject.ToJSONList(Helper.ItemHelper.TOKEN_DEFINE), itemIdToItemConfig, soldierIdToTokenId);
			ParseEventDefine(Helper.ItemHelper.EVENT_ITEM_DEFINE, jsonObject.ToJSONList(Helper.ItemHelper.EVENT_ITEM_DEFINE), itemIdToItemConfig, itemTypeCrcToItemType, itemTypeToItemIds);
			ParseGearDefine(Helper.ItemHelper.GEAR_DEFINE, jsonObject.ToJSONList(Helper.ItemHelper.GEAR_DEFINE), itemIdToItemConfig);
			ParseWeaponFamilyDefine(jsonObject.ToJSONList(Helper.ItemHelper.WEAPON_FAMILY_DEFINE), weaponFamilyIdToWeaponFamilyConfig);
			ParseWeaponDefine(Helper.ItemHelper.WEAPON_DEFINE, jsonObject.ToJSONList(Helper.ItemHelper.WEAPON_DEFINE), itemIdToItemConfig, weaponFamilyIdToWeaponFamilyConfig);

		}

		public static void ParseItemTypeDefine(List<JSON> itemTypeJSONs, Dictionary<uint, ItemTypeEnum> itemTypeCrcToItemType) {
			for (int i = 0, count = itemTypeJSONs.Count; i < count; i++) {
				// Enum.Parse matches case-sensitively and throws ArgumentException when the text
				// names no ItemTypeEnum member. A repeated CRC keeps the type from the last row.
				itemTypeCrcToItemType[itemTypeJSONs[i].ToUInt(Helper.ItemHelper.ITEM_TYPE_ID_CRC)] = (ItemTypeEnum)System.Enum.Parse(typeof(ItemTypeEnum), itemTypeJSONs[i].ToString(Helper.ItemHelper.ENUM));
			}
		}

		public static void ParseItemDefine(string TabName, List<JSON> itemJSONs, Dictionary<uint, ItemConfig> itemIdToItemConfig, Dictionary<uint, ItemTypeEnum> itemTypeCrcToItemType, Dictionary<ItemTypeEnum, List<uint>> itemTypeToItemIds) {
			for (int i = 0, count = itemJSONs.Count; i < count; i++) {
				ItemConfig itemConfig = new ItemConfig();
				ParseItem(itemJSONs[i], TabName, out itemConfig.id, out itemConfig.referenceId, out itemConfig.name, out itemConfig.nameKey, out itemConfig.descriptionKey, out itemConfig.iconPath);
				uint itemTypeCrc = itemJSONs[i].ToUInt(Helper.ItemHelper.ITEM_TYPE_CRC);
				// A type CRC of 0 means no type, so the item keeps the default type and is left
				// out of every type list.
				if (itemTypeCrc > 0) {
					SetItemType(itemConfig, itemTypeCrc, itemTypeCrcToItemType, itemTypeToItemIds);
				}
				// Add throws ArgumentException on a duplicate id, so this tab must go into a
				// dictionary that holds no config with the same id yet.
				itemIdToItemConfig.Add(itemConfig.id, itemConfig);
			}
		}

		/// <summary>
		/// Fills the fields shared by every item kind. The name comes straight from the name
		/// column, while the two localisation keys are built from the tab name, a column-name
		/// constant and the reference id.
		/// </summary>
		public static void ParseItem(JSON itemJSON, string TabName, out uint itemId, out string referenceId, out string name, out string nameKey, out string descriptionKey, out string icon) {
			itemId = itemJSON.ToUInt(Helper.ItemHelper.ITEM_ID_CRC);
			referenceId = itemJSON.ToString(Helper.ItemHelper.ITEM_ID);
			name = itemJSON.ToString(Helper.ItemHelper.NAME_KEY);
			icon = itemJSON.ToString(Helper.ItemHelper.ICON);

			// Keys take the shape TAB_COLUMN_REFERENCE, with the tab and column upper-cased and
			// the reference id left as is. For example, tab weapon_define, column Name and
			// reference Sword1 give WEAPON_DEFINE_NAME_Sword1.
			nameKey = TabName.ToUpper() + SEPARATOR + Helper.ItemHelper.NAME_KEY.ToUpper() + SEPARATOR + referenceId;
			descriptionKey = TabName.ToUpper() + SEPARATOR + Helper.ItemHelper.DESCRIPTION_KEY.ToUpper() + SEPARATOR + referenceId;
		}

		public static void ParseTokenDefine(string tabName, List<JSON> tokenJSONs, Dictionary<uint, ItemConfig> itemIdToItemConfig, Dictionary<uint, uint> soldierIdToTokenId) {
			for (int i = 0, count = tokenJSONs.Count; i < count; i++) {
				TokenItemConfig itemConfig = new TokenItemConfig();
				ParseItem(tokenJSONs[i], tabName, out itemConfig.id, out itemConfig.referenceId, out itemConfig.name, out itemConfig.nameKey, out itemConfig.descriptionKey, out itemConfig.iconPath);
				itemConfig.soldierId = tokenJSONs[i].ToUInt(Helper.ItemHelper.SOLDIER_CRC);
				itemConfig.soldierReferenceId = tokenJSONs[i].ToInt(Helper.ItemHelper.SOLDIER);
				// A soldier named by several tokens maps to the last token read. The indexer
				// assignment below also replaces any item config already stored under this id.
				soldierIdToTokenId[itemConfig.soldierId] = itemConfig.id;
				itemIdToItemConfig[itemConfig.id] = itemConfig;
			}
		}

		public static void ParseEventDefine(string tabName, List<JSON> eventJSONs, Dictionary<uint, ItemConfig> itemIdToItemConfig, Dictionary<uint, ItemTypeEnum> itemTypeCrcToItemType, Dictionary<ItemTypeEnum, List<uint>> itemTypeToItemIds) {
			for (int i = 0, count = eventJSONs.Count; i < count; i++) {
				EventItemConfig itemConfig = new EventItemConfig();
				ParseItem(eventJSONs[i], tabName, out itemConfig.id, out itemConfig.referenceId, out itemConfig.name, out itemConfig.nameKey, out itemConfig.descriptionKey, out itemConfig.iconPath);
				itemConfig.giftable = eventJSONs[i].ToBoolean(Helper.ItemHelper.GIFTABLE);
				itemConfig.recharge = eventJSONs[i].ToBoolean(Helper.ItemHelper.RECHARGE);
				uint itemTypeCrc = eventJSONs[i].ToUInt(Helper.ItemHelper.ITEM_TYPE_CRC);
				if (itemTypeCrc > 0) {
					SetItemType(itemConfig, itemTypeCrc, itemTypeCrcToItemType, itemTypeToItemIds);
				}
				// Events use Add, so an event id that matches an item or token already stored
				// throws ArgumentException and stops Parse.
				itemIdToItemConfig.Add(itemConfig.id, itemConfig);
			}
		}

		private static void SetItemType(ItemConfig itemConfig, uint itemTypeCrc, Dictionary<uint, ItemTypeEnum> itemTypeCrcToItemType, Dictionary<ItemTypeEnum, List<uint>> itemTypeToItemIds) {
			// The indexer throws KeyNotFoundException when the CRC is missing from the type table,
			// so every nonzero type CRC must be listed there.
			ItemTypeEnum itemType = itemTypeCrcToItemType[itemTypeCrc];
			itemConfig.type = itemType;
			// The type's list is created on first use. Ids then follow table order, with items
			// before events because ParseItemDefine runs first.
			if (!itemTypeToItemIds.ContainsKey(itemType)) {
				itemTypeToItemIds[itemType] = new List<uint> { itemConfig.id };
			}
			else {
				itemTypeToItemIds[itemType].Add(itemConfig.id);
			}
		}

		public static void ParseGearDefine(string tabName, List<JSON> gearJSONs, Dictionary<uint, ItemConfig> itemIdToItemConfig) {
			for (int i = 0, count = gearJSONs.Count; i < count; i++) {
				GearItemConfig itemConfig = new GearItemConfig();
				ParseItem(gearJSONs[i], tabName, out itemConfig.id, out itemConfig.referenceId, out itemConfig.name, out itemConfig.nameKey, out itemConfig.descriptionKey, out itemConfig.iconPath);
				itemConfig.tier = gearJSONs[i].ToString(Helper.ItemHelper.TIER);
				itemIdToItemConfig[itemConfig.id] = itemConfig;
			}
		}

		public static void ParseWeaponFamilyDefine(List<JSON> weaponFamilyJSONs, Dictionary<uint, WeaponFamilyConfig> weaponFamilyIdToWeaponFamilyConfig) {
			for (int i = 0, count = weaponFamilyJSONs.Count; i < count; i++) {
				WeaponFamilyConfig weaponFamilyConfig = new WeaponFamilyConfig();
				weaponFamilyConfig.id = weaponFamilyJSONs[i].ToUInt(Helper.ItemHelper.WEAPON_FAMILY_ID_CRC);
				weaponFamilyConfig.referenceId = weaponFamilyJSONs[i].ToString(Helper.ItemHelper.WEAPON_FAMILY_ID);
				weaponFamilyConfig.name = weaponFamilyJSONs[i].ToString(Helper.ItemHelper.NAME_KEY);
				weaponFamilyConfig.iconPath = weaponFamilyJSONs[i].ToString(Helper.ItemHelper.ICON);

				// A repeated family CRC keeps the last row. This map is filled before the weapon
				// tab is read.
				weaponFamilyIdToWeaponFamilyConfig[weaponFamilyConfig.id] = weaponFamilyConfig;
			}
		}

		public static void ParseWeaponDefine(string tabName, List<JSON> weaponJSONs, Dictionary<uint, ItemConfig> itemIdToItemConfig, Dictionary<uint, WeaponFamilyConfig> weaponFamilyIdToWeaponFamilyConfig) {
			for (int i = 0, count = weaponJSONs.Count; i < count; i++) {
				WeaponItemConfig itemConfig = new WeaponItemConfig();
				ParseItem(weaponJSONs[i], tabName, out itemConfig.id, out itemConfig.referenceId, out itemConfig.name, out itemConfig.nameKey, out itemConfig.descriptionKey, out itemConfig.iconPath);
				itemConfig.tier = weaponJSONs[i].ToString(Helper.ItemHelper.WEAPON_TIER);
				// Only the family CRC is stored, so the family config has to be looked up in the
				// family map by this id.
				itemConfig.familyId = weaponJSONs[i].ToUInt(Helper.ItemHelper.WEAPON_FAMILY_ID_CRC);
				itemConfig.smallIconPath = weaponJSONs[i].ToString(Helper.ItemHelper.SMALL_ICON);

				itemIdToItemConfig[itemConfig.id] = itemConfig;
			}
		}
	}
}
