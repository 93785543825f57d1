/*
 * Debug overlay that shows the frame rate and the name of the server environment the network
 * service points at. Initialize fills in the environment label now if the network service is
 * already initialized; otherwise it waits for the connected signal. Update counts frames and,
 * every half second of real time, turns the count into an FPS figure.
 */
using RenleTia;
using Valmetec.Event;
using Valmetec.Network;
using Valmetec.View;
using CyneTor.UnityComponent;
using CyneTor.Event;
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Enum;
using CyneTor.Helper;
using System.Collections.Generic;

namespace CyneTor.View
{
    public class DebugView : AbstractView
    {
        #region Constants
        private const string FPS_MESSAGE = "{0} FPS";
        private const float FPS_MEASURE_PERIOD = 0.5f;
        #endregion

        #region Fields
        [SerializeField]
        private Text _fps;

        [SerializeField]
        private Text _environment;

        private NetworkService _networkService;

        private int _fpsAccumulator = 0;
        private int _currentFps;

        /// <summary>
        /// Real-time deadline that closes the current FPS sampling period.
        /// </summary>
        private float _fpsNextPeriod = 0;
        #endregion

        #region Unity lifecycle methods
        public override void Initialize()
        {
            _networkService = GetService<NetworkService>();

            _fpsNextPeriod = Time.realtimeSinceStartup + FPS_MEASURE_PERIOD;

            if (_networkService.IsInit())
            {
                NetworkServiceInitializedHandler(true);
            }
            else
            {
                _networkService.connected.Bind(NetworkServiceInitializedHandler);
            }
        }
        #endregion

        #region Event handlers
        private void NetworkServiceInitializedHandler(bool _)
        {
            // Reverse lookup by URL string: the first matching entry's key becomes the label. With
            // no match, the label is left unchanged.
            foreach (KeyValuePair<EnvironmentEnum, string> element in RouteHelper.ENVIRONMENT_TO_SERVER_URL)
            {
                if (element.Value == NetworkService.environmentUrl.ToString())
                {
                    _environment.text = element.Key.ToString();
                    break;
                }
            }
        }
        #endregion

        #region Unity lifecylce methods
        void Update()
        {
            _fpsAccumulator++;
            if (Time.realtimeSinceStartup > _fpsNextPeriod)
            {
                // Frames counted in one 0.5 s period are divided by 0.5; for example, 30 frames
                // gives 60 FPS. The cast to int drops the fraction.
                _currentFps = (int)(_fpsAccumulator / FPS_MEASURE_PERIOD);
                _fpsAccumulator = 0;
                // The deadline moves forward by exactly one period rather than being reset from
                // now, which keeps the periods evenly spaced.
                _fpsNextPeriod += FPS_MEASURE_PERIOD;
                _fps.text = string.Format(FPS_MESSAGE, _currentFps);
            }
        }
        #endregion
    }
}
