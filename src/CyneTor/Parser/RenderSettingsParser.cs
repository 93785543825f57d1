/*
 * Builds a RenderSettings value from a JSON object that holds colour strings and fog and vignette
 * numbers. The root-keyed overload pulls out a child object and passes it to the object overload,
 * which does all the parsing. Fog values are read only when the fog colour and both fog distances
 * are present. Any exception is logged and turns into a null result, so callers have to check for
 * null.
 */
using UnityEngine;
using Json.Parser;
using CyneTor.Model;
using CyneTor.Type.Rendering;
using RenderSettings = CyneTor.Type.Rendering.RenderSettings;

namespace CyneTor.Parser
{
    public class RenderSettingsParser
    {
        /// <summary>
        /// JSON keys read from the settings object; the three fog keys together decide whether fog
        /// is enabled.
        /// </summary>
        public static readonly string AMBIENT_COLOR = "ambientColor";
        public static readonly string REALTIME_SHADOW_COLOR = "realtimeShadowColor";
        public static readonly string FOG_COLOR = "fogColor";
        public static readonly string FOG_START_DISTANCE = "fogStartDist";
        public static readonly string FOG_END_DISTANCE = "fogEndDist";
        public static readonly string VIGNETTE_COLOR = "vignetteColor";
        public static readonly string VIGNETTE_POWER = "vignettePower";

        public RenderSettingsParser()
        {
        }

        static public RenderSettings Parse(JSON json, string root)
        {
            // Fetches the child object under root and delegates; nothing else differs between the
            // two overloads.
            return Parse(json.ToJSON(root));
        }

        static public RenderSettings Parse(JSON settingsJSON)
        {
            try
            {
                Color ambient = Color.gray;
                Color shadow = Color.gray;
                // Fog counts as enabled only when all three fog keys exist; for example, an object
                // with fogColor and fogStartDist but no fogEndDist gives fogEnabled false, zero
                // distances and a gray fog colour, because the fog colour is never parsed.
                bool fogEnabled = settingsJSON.fields.ContainsKey(FOG_COLOR) && settingsJSON.fields.ContainsKey(FOG_START_DISTANCE) && settingsJSON.fields.ContainsKey(FOG_END_DISTANCE) == true;
                Color fog = Color.gray;
                if (fogEnabled)
                {
                    ColorUtility.TryParseHtmlString(settingsJSON.ToString(FOG_COLOR), out fog);
                }
                ColorUtility.TryParseHtmlString(settingsJSON.ToString(AMBIENT_COLOR), out ambient);
                ColorUtility.TryParseHtmlString(settingsJSON.ToString(REALTIME_SHADOW_COLOR), out shadow);
                Color vignette = Color.black;
                ColorUtility.TryParseHtmlString(settingsJSON.ToString(VIGNETTE_COLOR), out vignette);
                // Argument order must match the RenderSettings constructor: ambient, shadow, fog
                // flag, fog colour, fog start, fog end, vignette colour, vignette power; when fog
                // is off, the distance keys are not read at all and 0 is passed.
                var renderSettings = new RenderSettings(ambient,
                                                        shadow, 
                                                        fogEnabled, 
                                                        fog,
                                                        fogEnabled ? settingsJSON.ToFloat(FOG_START_DISTANCE) : 0,
                                                        fogEnabled ? settingsJSON.ToFloat(FOG_END_DISTANCE) : 0,
                                                        vignette,
                                                        settingsJSON.ToFloat(VIGNETTE_POWER));
                return renderSettings;
            }
            catch (System.Exception ex)
            {
                // Any failure, such as a missing or badly typed number, is logged and reported as
                // null rather than as partly filled settings.
                Debug.LogException(ex);
                return null;
            }
        }
    }
}
