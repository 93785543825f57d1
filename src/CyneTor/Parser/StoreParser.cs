/*
 * Turns store JSON into a map from store CRC key to Store, in two passes over the same text. The
 * first pass creates one Store per Store_Define row, and the second appends each Store_Item_List
 * row to the store it names. Item rows must name stores from the first pass, because nothing here
 * catches a failed lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;
using Json;
using Json.Parser;

  namespace CyneTor.Parser
  {
    public static class StoreParser
    {
      public static readonly string STORE_DEFINE = "Store_Define";
      public static readonly string STORE_KEY_CRC = "Store_Key_CRC";
      public static readonly string STORE_REFERENCE_ID = "Store_Key";
      public static readonly string MONEY_CRC = "Money_CRC";
      public static readonly string STORE_ITEM_LIST = "Store_Item_List";
      public static readonly string ITEM_ID_CRC = "Item_ID_CRC";
      public static readonly string QUANTITY = "Quantity";
      public static readonly string STOCK = "Stock";
      public static readonly string PRICE = "Price";

      public static Dictionary<uint, Store> ParseStores(string jsonText)
      {
        Dictionary<uint, Store> storeIdToStore = new Dictionary<uint, Store>();
        
        JSON json = JSON.CreateFromText(jsonText);
        List<JSON> serializedStores = json.ToJSONList(STORE_DEFINE);

        for (int iStore = 0, lenStores = serializedStores.Count; iStore < lenStores; iStore++)
        {
          Store store = new Store();
          store.id = serializedStores[iStore].ToUInt(STORE_KEY_CRC);
          // The Store_Key text is not uppercased here, so its case must match a StoreTypeEnum
          // member name exactly, or Enum.Parse throws.
          store.storeTypeEnum = (StoreTypeEnum) System.Enum.Parse(typeof(StoreTypeEnum), serializedStores[iStore].ToString(STORE_REFERENCE_ID));
          // A repeated CRC replaces the earlier Store.
          storeIdToStore[store.id] = store;
        }
        
        ParseItems(storeIdToStore, jsonText);
        return storeIdToStore;
      }
      
      private static void ParseItems(Dictionary<uint, Store> storeIdToStore, string jsonText)
      {
        JSON json = JSON.CreateFromText(jsonText);
        List<JSON> serializedStoreItems = json.ToJSONList(STORE_ITEM_LIST);
        for (int i = 0, len = serializedStoreItems.Count; i < len; i++)
        {
          uint storeId = serializedStoreItems[i].ToUInt(STORE_KEY_CRC);
          uint itemId = serializedStoreItems[i].ToUInt(ITEM_ID_CRC);
          int quantity = serializedStoreItems[i].ToInt(QUANTITY);
          int stock = serializedStoreItems[i].ToInt(STOCK);
          int price = serializedStoreItems[i].ToInt(PRICE);
          // The money CRC is mapped to an item type through a static table. An unknown CRC throws
          // KeyNotFoundException and stops the whole parse.
          ItemTypeEnum currency = ItemIdHelper.itemTypeIdToItemTypeEnum[serializedStoreItems[i].ToUInt(MONEY_CRC)];

          Store store = storeIdToStore[storeId];
          // The five lists stay parallel: position k in each describes the same item, in file
          // order, so they must always be appended together.
          store.itemIds.Add(itemId);
          store.quantities.Add(quantity);
          store.stock.Add(stock);
          store.prices.Add(price);
          store.currencies.Add(currency);
        }
      }

    }
  }
