/*
 * CameraEvent names a camera by CameraEnum, for example under ACTIVATE_CAMERA. CameraRegisterEvent
 * extends it with the Camera instance itself, so listeners handling REGISTER_CAMERA get both the
 * enum key and the component.
 */
using Valmetec.Event;
using CyneTor.Enum;
using UnityEngine;

namespace CyneTor.Event
{
    public class CameraEvent : ValmetecEvent
    {
        public static readonly int REGISTER_CAMERA = EventIdProvider.GetNextId("CameraEvent.REGISTER_CAMERA");
        public static readonly int ACTIVATE_CAMERA = EventIdProvider.GetNextId("CameraEvent.ACTIVE_CAMERA");

        public CameraEnum cameraEnum;
        
        public CameraEvent(int eventId, CameraEnum cameraEnum) : base(eventId)
        {
            this.cameraEnum = cameraEnum;
        }
    }

    /// <summary>
    /// The base constructor already stores cameraEnum; this subclass additionally keeps the Camera
    /// reference.
    /// </summary>
    public class CameraRegisterEvent : CameraEvent
    {
        public Camera camera;
        
        public CameraRegisterEvent(int eventId, CameraEnum cameraEnum, Camera camera) : base(eventId, cameraEnum)
        {
            this.cameraEnum = cameraEnum;
            this.camera = camera;
        }
    }
}
