/*
 * Loads bundle items from JSON text in two passes over the same text. ParseBundles creates a
 * BundleItemConfig for each Bundle_Define entry, stores it in the shared item table and lists its
 * id under ItemTypeEnum.BUNDLE. It then calls ParseItems, which reads the Bundle_Item_List rows
 * and appends each row's item id, quantity and first bonus to the bundle the row names. ParseItems
 * therefore needs every referenced bundle to be in the table already.
 */
using System.Collections.Generic;
using Json.Parser;
using CyneTor.Enum;
using CyneTor.Type;
using UnityEngine;
using CyneTor.Helper;

namespace CyneTor.Parser
{
	public static class BundleItemParser
	{
		public static void ParseBundles(Dictionary<uint, ItemConfig> itemIdToItemConfig, Dictionary<ItemTypeEnum, List<uint>> itemTypeToItemIds, string jsonText ){
			JSON jSON = JSON.CreateFromText (jsonText);
			List<JSON> bundleDefineList = jSON.ToJSONList (BUNDLE_DEFINE);
			int count = bundleDefineList.Count;
			
			for (int i = 0; i < count; i++) {
				BundleItemConfig bundleItemConfig = new BundleItemConfig ();
				bundleItemConfig.type = ItemTypeEnum.BUNDLE;
				bundleItemConfig.id = bundleDefineList [i].ToUInt (BUNDLE_ID_CRC);
				bundleItemConfig.referenceId = bundleDefineList [i].ToString (BUNDLE_REFERENCE);
				bundleItemConfig.name = bundleDefineList [i].ToString (NAME);
				bundleItemConfig.iconPath = bundleDefineList [i].ToString (ICON);
				// Uses indexer assignment, so a repeated bundle id replaces the earlier config,
				// but the id is still added to the BUNDLE list a second time.
				itemIdToItemConfig[bundleItemConfig.id] = bundleItemConfig;

				// Creates the BUNDLE id list on first use and appends to it afterwards.
				if(!itemTypeToItemIds.ContainsKey(ItemTypeEnum.BUNDLE)){
					itemTypeToItemIds[ItemTypeEnum.BUNDLE] = new List<uint>(){bundleItemConfig.id};
				}else{
					itemTypeToItemIds[ItemTypeEnum.BUNDLE].Add(bundleItemConfig.id);
				}
			}

			ParseItems (itemIdToItemConfig,jsonText);
		}

		public static readonly string BUNDLE_DEFINE = "Bundle_Define";
		public static readonly string BUNDLE_ITEM_LIST = "Bundle_Item_List";
		public static readonly string ITEM_ID_CRC = "Item_ID_CRC";
		public static readonly string ITEM_REFERENCE = "Item_ID";
		public static readonly string ICON = "Icon";
		public static readonly string BUNDLE_ID_CRC = "Bundle_Key_CRC";
		public static readonly string BUNDLE_REFERENCE = "Bundle_Key";
		public static readonly string NAME = "Name";
		public static readonly string QUANTITY = "Quantity";
		public static readonly string FIRST_BONUS = "FirstBonus";

		public static void ParseItems(Dictionary<uint, ItemConfig> itemIdToItemConfig, string jsonText ) {
			JSON jSON = JSON.CreateFromText(jsonText);
			List<JSON> bundleItemList = jSON.ToJSONList (BUNDLE_ITEM_LIST);
			int count = bundleItemList.Count;

			for (int i = 0; i < count; i++) {
				uint bundleId =  bundleItemList [i].ToUInt (BUNDLE_ID_CRC);
				// Throws KeyNotFoundException if the bundle id was never defined and
				// InvalidCastException if the id belongs to an item that is not a bundle; nothing
				// catches these, so the remaining rows are not parsed.
				BundleItemConfig bundleItemConfig = (BundleItemConfig)itemIdToItemConfig [bundleId];
				uint itemId = bundleItemList [i].ToUInt (ITEM_ID_CRC);
				int quantity = bundleItemList [i].ToInt (QUANTITY);
				int firstBonus = bundleItemList [i].ToInt (FIRST_BONUS);

				// The three lists stay parallel: two rows for bundle 7 put its first item at index
				// 0 of itemIds, quantities and firstBonus, and its second item at index 1.
				bundleItemConfig.itemIds.Add(itemId);
				bundleItemConfig.quantities.Add (quantity);
				bundleItemConfig.firstBonus.Add (firstBonus);
			}
		}
	}
}
