/*
 * Builds a PlacementInfo from one JSON object. It reads two name strings plus local position,
 * rotation as Euler angles, and scale, each read as a Vector3 through UnityParserHelper.
 */
using CyneTor.Type;
using CyneTor.Helper;
using Json.Parser;
using UnityEngine;

namespace CyneTor.Parser {
	public static class PlacementInfoParser {
		public static PlacementInfo Parse(JSON json) {
			PlacementInfo info = new PlacementInfo();
			info.haloName = json.ToString(PlacementInfoHelper.HALO_NAME);
			info.parentPath = json.ToString(PlacementInfoHelper.PARENT_PATH);
			info.localPosition = UnityParserHelper.DeserializeVector3(json, PlacementInfoHelper.POSITION);
			info.localEulerAngles = UnityParserHelper.DeserializeVector3(json, PlacementInfoHelper.ROTATION);
			info.localScale = UnityParserHelper.DeserializeVector3(json, PlacementInfoHelper.SCALE);
			return info;
		}
	}
}
