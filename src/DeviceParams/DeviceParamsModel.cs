/*
 * Exposes device facts for the device-parameter requests. Hardware and platform strings are read
 * live from SystemInfo and Application, and the screen size is fixed when the model is built.
 * Three [SyncProperty] members (parameters, types, doBench) are read by DeviceParamsService after
 * its network activities complete.
 */
using UnityEngine;
using System.Collections.Generic;
using Valmetec.Model;
using Valmetec.Network;
using Valmetec.Service;

namespace DeviceParams
{
    [SyncModel]
    public class DeviceParamsModel : AbstractStateModel
    {
        private Dictionary<string, string> _parameters = new Dictionary<string, string>();
        private List<string> _types = new List<string>();
        private bool _doBench = false;
        /// <summary>
        /// Set once in the constructor. screenWidth and screenHeight format its fields as strings,
        /// e.g. 1920 becomes "1920".
        /// </summary>
        private Resolution _maxResolution;

        public string deviceUniqueId
        {
            get { return SystemInfo.deviceUniqueIdentifier; }
        }

        public string device
        {
            get { return SystemInfo.deviceModel; }
        }

        public string platform
        {
            get { return Application.platform.ToString(); }
        }

        public string vendor
        {
            get { return SystemInfo.graphicsDeviceVendor; }
        }

        public string gpu
        {
            get { return SystemInfo.graphicsDeviceName; }
        }

        public string screenWidth
        {
            get { return _maxResolution.width.ToString(); }
        }

        public string screenHeight
        {
            get { return _maxResolution.height.ToString(); }
        }

        /// <summary>
        /// Read together with types by position: the i-th entry enumerated here is converted using
        /// types[i].
        /// </summary>
        [SyncProperty]
        public Dictionary<string, string> parameters
        {
            get
            {
                return _parameters;
            }
            set
            {
                _parameters = value;
            }
        }

        [SyncProperty]
        public List<string> types
        {
            get
            {
                return _types;
            }
            set
            {
                _types = value;
            }
        }

        /// <summary>
        /// When this is true after the connect activity succeeds, DeviceParamsService runs the
        /// performance test before finishing.
        /// </summary>
        [SyncProperty]
        public bool doBench
        {
            get
            {
                return _doBench;
            }
            set
            {
                _doBench = value;
            }
        }


        public DeviceParamsModel()
        {
            var resolutions = Screen.resolutions;
            // Takes the last entry of Screen.resolutions as the maximum and uses currentResolution
            // when the array is empty, so the screen size fields always have a value.
            if (resolutions.Length > 0)
            {
                _maxResolution = resolutions[resolutions.Length - 1];
            }
            else
            {
                _maxResolution = Screen.currentResolution;
            }
        }
    }
}
