/*
 * Runs the device-parameter exchange. Launch sends a "deviceparams.connect" activity with GPU,
 * screen and common device fields, and OnConnect starts PerformanceTester when the model's doBench
 * is set. A successful test sends "deviceparams.bench", and OnProcessFinished then turns the
 * model's string parameters into typed values for the caller's callback. Start must run before
 * Launch, because it fetches the network service and the model that every later step uses.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Valmetec.Service;
using Valmetec.Network;
using RenleTia;

namespace DeviceParams
{
    public class DeviceParamsService : AbstractService
    {
        private NetworkService _networkService = null;
        private System.Action<Dictionary<string, object>> _callback = null;
        private DeviceParamsModel _deviceParamsModel = null;

        public override void Start()
        {
            // No per-frame work is needed, because the whole flow is driven by callbacks.
            updateMode = ServiceUpdateMode.NONE;

            _networkService = GetService<NetworkService>();
            _deviceParamsModel = GetModel<DeviceParamsModel>();
        }

        public override void Update()
        {
        }

        public override void Stop()
        {
        }

        public override void Destroy()
        {
            // Clearing the callback keeps a response that arrives after destruction from reaching
            // the caller.
            _callback = null;
        }

        public void Launch(System.Action<Dictionary<string, object>> callback)
        {
            // A second Launch replaces the stored callback, so only the latest caller is notified.
            _callback = callback;

            string name = "deviceparams.connect";
            var parameters = new Dictionary<string, object>();
            parameters.Add("vendor", _deviceParamsModel.vendor);
            parameters.Add("gpu", _deviceParamsModel.gpu);
            parameters.Add("screenWidth", _deviceParamsModel.screenWidth);
            parameters.Add("screenHeight", _deviceParamsModel.screenHeight);

            var activity = new Activity(name, AddCommonParameter(parameters), _deviceParamsModel, false);
            _networkService.PushActivity(activity, OnConnect);
        }

        private void OnConnect(bool success)
        {
            // A failed connect skips the benchmark even when doBench is true.
            if (success && _deviceParamsModel.doBench)
            {
                PerformanceTester.StartTest(OnFinishPerformanceTest);
            }
            else
            {
                OnProcessFinished(success);
            }
        }

        /// <summary>
        /// Matches PerformanceTester.TestFinishedDelegate, and the three numbers are sent as
        /// strings.
        /// </summary>
        private void OnFinishPerformanceTest(bool testWasSuccessful, int duration, int frameCount, int version)
        {
            if (testWasSuccessful)
            {
                string name = "deviceparams.bench";
                var parameters = new Dictionary<string, object>();
                parameters.Add("frameCount", frameCount.ToString());
                parameters.Add("duration", duration.ToString());
                parameters.Add("version", version.ToString());

                var activity = new Activity(name, AddCommonParameter(parameters), _deviceParamsModel, false);
                _networkService.PushActivity(activity, OnProcessFinished);
            }
            else
            {
                // A failed test skips the bench request but still delivers the converted
                // parameters.
                OnProcessFinished(false);
            }
        }

        /// <summary>
        /// Builds the result from whatever the model currently holds, so with no parameters the
        /// callback gets an empty dictionary.
        /// </summary>
        private void OnProcessFinished(bool success)
        {
            var dictionary = new Dictionary<string, object>();

            int i = 0;
            foreach(KeyValuePair<string, string> parameter in _deviceParamsModel.parameters)
            {
                // types must have at least as many entries as parameters, or this index throws
                // ArgumentOutOfRangeException.
                string type = _deviceParamsModel.types[i++];
                switch(type)
                {
                    case "boolean":
                    {
                        bool value;
                        // bool.TryParse accepts "true" or "false" in any letter case. Anything
                        // else, such as "1", leaves the key out of the result.
                        if(bool.TryParse(parameter.Value, out value))
                        {
                            dictionary.Add(parameter.Key, value);
                        }
                        break;   
                    }

                    case "integer":
                    {
                        int value;
                        // Values outside int range fall back to long, e.g. "3000000000" becomes a
                        // long. Text that parses as neither is dropped.
                        if(int.TryParse(parameter.Value, out value))
                        {
                            dictionary.Add(parameter.Key, value);
                        }
                        else
                        {
                            long bigValue;
                            if(long.TryParse(parameter.Value, out bigValue))
                            {
                                dictionary.Add(parameter.Key, bigValue);
                            }
                        }
                        break;   
                    }

                    case "float":
                    {
                        float value;
                        // Invariant culture makes "1.5" parse the same under every device locale.
                        // "1,5" fails, and the key is dropped.
                        if(float.TryParse(parameter.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                        {
                            dictionary.Add(parameter.Key, value);
                        }
                        break;   
                    }

                    case "flags":
                    {
                        // Splits the string into its characters, each as a one-character string,
                        // e.g. "abc" becomes ["a", "b", "c"].
                        dictionary.Add(parameter.Key, parameter.Value.Cast<object>().Select(x => x.ToString()).ToArray());
                        break;
                    }

                    default:
                    {
                        // Unknown types pass the raw string through unchanged.
                        dictionary.Add(parameter.Key, parameter.Value);
                        break;   
                    }
                }
            }

            if(_callback != null)
            {
                _callback(dictionary);
            }
        }

        /// <summary>
        /// Mutates and returns the same dictionary. Add throws if any of the three keys is already
        /// present, which the fresh dictionaries built by the callers avoid.
        /// </summary>
        private Dictionary<string, object> AddCommonParameter(Dictionary<string, object> dictionary)
        {
            dictionary.Add("device", _deviceParamsModel.device);
            dictionary.Add("deviceUniqueId", _deviceParamsModel.deviceUniqueId);
            dictionary.Add("platform", _deviceParamsModel.platform);
            return dictionary;
        }
    }
}
