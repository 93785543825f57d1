using UnityEngine;
using UnityEngine.UI;

namespace Fentanor.AI.Controller
{
    [AddComponentMenu("Fentanor/Environment/FPSGUIController")]
    /// <summary>
    /// FPSGUIController is an utility component designed for the visualisation of the current FPS
    /// value of the application.
    /// It is bound to a text component on the same game object.
    /// </summary>
    public class FPSGUIController : MonoBehaviour
    {
        private float accum = 0F;

        private float timeLeft = 0.0f;

        private int frames = 0;

        public float updateInterval = 0.5F;

        private Text _text = null;

        private void Start()
        {
            timeLeft = updateInterval;
            _text = gameObject.GetComponent<Text>();
        }

        private void Update()
        {
            timeLeft -= Time.deltaTime;
            // Adds the instantaneous frame rate scaled by timeScale. For example, a deltaTime of
            // 0.02 at timeScale 1 adds 50. With timeScale 0 it adds 0, so a paused game shows 0
            // FPS.
            accum += Time.timeScale / Time.deltaTime;
            ++frames;

            if (timeLeft < 0)
            {
                // Shows the mean over the frames in roughly one updateInterval. A Text component
                // must be on this object.
                float fps = accum / frames;
                string format = System.String.Format("{0:F2} FPS", fps);
                _text.text = format;
                timeLeft = updateInterval;
                accum = 0.0F;
                frames = 0;
            }
        }
    }
}
