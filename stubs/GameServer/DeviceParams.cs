// Stand-in for the game server's device quality service: picks a quality tier of Data/deviceparams.json
// from the screen size and GPU a device sends (deviceparams.connect), or from the frame rate of its bench
// (deviceparams.bench), and answers the tier's parameters with their types. A device is asked to run the
// bench (doBench) only when benchUnknownDevices is set and the server has no bench result for it.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        private readonly Dictionary<string, float> _benchFrameRates = new Dictionary<string, float>();
        private JObject _deviceParams;

        /// <summary>Whether devices without a bench result are asked to run the bench.</summary>
        public bool benchUnknownDevices { get; set; }

        private void LoadDeviceParams()
        {
            _deviceParams = (JObject)ReadData("deviceparams.json");
        }

        private JObject DeviceParamsConnect(Request request)
        {
            string device = (string)request.parameters["deviceUniqueId"];
            float frameRate;
            if (_benchFrameRates.TryGetValue(device, out frameRate)) return QualityAnswer(Tier("minFrameRate", frameRate), false);

            JObject tier = Tier("minPixels", (float)request.parameters["screenWidth"] * (float)request.parameters["screenHeight"]);
            foreach (JToken gpu in _deviceParams["weakGpus"])
            {
                if ((string)gpu == (string)request.parameters["gpu"]) tier = (JObject)_deviceParams["tiers"][0];
            }
            return QualityAnswer(tier, benchUnknownDevices);
        }

        private JObject DeviceParamsBench(Request request)
        {
            float duration = (float)request.parameters["duration"];
            if (duration <= 0f || (int)request.parameters["version"] != (int)_deviceParams["benchVersion"]) return null;

            float frameRate = (float)request.parameters["frameCount"] / duration;
            _benchFrameRates[(string)request.parameters["deviceUniqueId"]] = frameRate;
            return QualityAnswer(Tier("minFrameRate", frameRate), false);
        }

        /// <summary>The highest tier (tiers go from low to high) whose minimum the score reaches.</summary>
        private JObject Tier(string minimum, float score)
        {
            JObject chosen = null;
            foreach (JObject tier in _deviceParams["tiers"])
            {
                if (chosen == null || (float)tier[minimum] <= score) chosen = tier;
            }
            return chosen;
        }

        private JObject QualityAnswer(JObject tier, bool doBench)
        {
            JObject parameters = (JObject)tier["parameters"].DeepClone();
            JArray types = new JArray();
            foreach (JProperty parameter in parameters.Properties()) types.Add(_deviceParams["types"][parameter.Name]);
            return new JObject { { "parameters", parameters }, { "types", types }, { "doBench", doBench } };
        }
    }
}
