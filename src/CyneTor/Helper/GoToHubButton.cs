using UnityEngine;
using UnityEngine.SceneManagement;

namespace CyneTor.Helper
{
    //<summary>Go to the scene containing buttons to load all scenes specified in the level names file</summary>
    public class GoToHubButton : MonoBehaviour
    {
        /// <summary>
        /// Must match the hub scene's name as listed in the build settings.
        /// </summary>
        private string HUB = "Hub";

        /// <summary>
        /// LoadScene takes effect on the next frame, so the Destroy below still runs.
        /// </summary>
        public void LoadScene()
        {
            SceneManager.LoadScene(HUB);
            Destroy(gameObject.transform.parent.gameObject); // Needed to remove the "go to Hub" button when we go in the hub scene
        }

        // Use this for initialization
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
