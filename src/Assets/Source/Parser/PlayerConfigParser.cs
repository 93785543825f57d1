/*
 * Reads the player configuration rows from a JSON text and returns, through ref, a fresh two-slot
 * array holding the amounts of the first and second preset orders.
 */
using System.Collections.Generic;

using Json.Parser;
using UnityEngine;

namespace Assets.Source.Parser {
	public class PlayerConfigParser {

		public static readonly string PLAYER_CONFIG      = "Player_Config";
		public static readonly string SETTING            = "Setting";
		public static readonly string AMOUNT             = "Amount";

		public PlayerConfigParser() {}

		public static void Parse(string text, ref uint[] ordersPreselection) {
			JSON jsonObject = JSON.CreateFromText(text);
			List<JSON> playerConfig = jsonObject.ToJSONList(PLAYER_CONFIG);
			// This new array replaces whatever the caller passed in. A slot with no matching
			// setting row stays 0, a later duplicate row overwrites an earlier one, and rows with
			// any other setting are ignored.
			ordersPreselection = new uint[2];
			for (int i = 0; i < playerConfig.Count; i++) {
				if(playerConfig[i].ToString(SETTING) == "First_Order")
				{
					ordersPreselection[0] = playerConfig[i].ToUInt(AMOUNT);
				}
				if (playerConfig[i].ToString(SETTING) == "Second_Order") {
					ordersPreselection[1] = playerConfig[i].ToUInt(AMOUNT);
				}
            }
		}
	}
}
