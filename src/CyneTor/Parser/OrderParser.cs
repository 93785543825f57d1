/*
 * Reads order definitions and a root-level death cooldown boost from a JSON text. Each order is
 * built by the private Parse(JSON) overload and appended to the caller's list. The boost is
 * written through ref only if it reads without error.
 */
using System;
using System.Collections.Generic;

using Json.Parser;
using UnityEngine;

using CyneTor.Type;
using CyneTor.Helper;

namespace CyneTor.Parser {
	public class OrderParser {

		public static readonly string ROOT                  = "orders";
		public static readonly string FIELD_ID              = "id";
		public static readonly string FIELD_NAME            = "name";
		public static readonly string FIELD_DESCRIPTION     = "description";
		public static readonly string FIELD_SPRITE          = "sprite";
		public static readonly string FIELD_EVENT_KEY       = "eventKey";
		public static readonly string FIELD_UNLOCK_ID       = "unlockId";
		public static readonly string FIELD_DURATION        = "duration";
		public static readonly string FIELD_COOLDOWN        = "cooldown";
		public static readonly string FIELD_COOLDOWN_BOOST  = "deathSoldierCooldownBoost";

		public static void Parse(string json, List<OrderConfig> orders, ref float cooldownBoost) {
			JSON jsonObject = JSON.CreateFromText(json);
			List<JSON> jsons = jsonObject.ToJSONList(ROOT);
			for (int i = 0, count = jsons.Count; i < count; i++) {
				OrderConfig order = Parse(jsons[i]);
				orders.Add(order);
			}

			try {
			    // If this read fails, the exception is logged and the caller's cooldownBoost keeps
			    // its earlier value.
			    cooldownBoost = jsonObject.ToFloat(FIELD_COOLDOWN_BOOST);
            }
			catch (Exception e) {
                UnityEngine.Debug.LogException(e);
            }
		}

		private static OrderConfig Parse(JSON json) {
			OrderConfig config = new OrderConfig();

			// A failure here is logged, but the config is still returned and added. It keeps the
			// fields set before the throw and defaults for the rest.
			try{
				config.id = json.ToUInt(FIELD_ID);
				config.name = json.ToString(FIELD_NAME);
				config.description = json.ToString(FIELD_DESCRIPTION);
				config.spritePath = json.ToString(FIELD_SPRITE);
				config.duration = json.ToFloat(FIELD_DURATION);
				config.cooldown = json.ToFloat(FIELD_COOLDOWN);
				config.eventKey = json.ToString(FIELD_EVENT_KEY);

				// Each tag is a TagHelper template with the event key put in place of placeholder
				// {0}. For example, a template Order_{0}_Show with key Rally gives
				// Order_Rally_Show.
				config.tagShow 		= string.Format(TagHelper.ORDER_SHOW, config.eventKey);
				config.tagInit 		= string.Format(TagHelper.ORDER_INIT, config.eventKey);
				config.tagStart 	= string.Format(TagHelper.ORDER_START, config.eventKey);
				config.tagRunning 	= string.Format(TagHelper.ORDER_RUNNING, config.eventKey);
				config.tagStop 		= string.Format(TagHelper.ORDER_STOP, config.eventKey);
			}
			catch (Exception e) {
				UnityEngine.Debug.LogException(e);
			}

			return config;
		}
	}
}
