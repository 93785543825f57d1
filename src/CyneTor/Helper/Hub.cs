/*
 * Builds a scene menu at start. It reads scene names from a binary resource and makes one button
 * per name, skipping the active scene. Each button activates the go-to-hub canvas, keeps it alive
 * across the load, and loads the scene by the name's position in the list.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CyneTor.Helper
{
    //<summary>Add buttons in the game view. These buttons can load every scene specified in the level names file</summary>
    public class Hub : MonoBehaviour
    {
        public GameObject buttonPrefab;
        public GameObject container;

        public GameObject goToHubCanvas;

        string sceneFilename = "LevelNames";

        // Use this for initialization
        void Start()
        {
            string[] scenes = new string[10];
            scenes = GetLevelNames();

            for (int i = 0; i < scenes.Length; i++)
            {
                if (scenes[i] == SceneManager.GetActiveScene().name)
                {
                    continue;
                }

                GameObject button = Instantiate(buttonPrefab, container.transform, false);

                // Copies i because the for loop shares one variable across iterations. Without the
                // copy, every button would load the index one past the last name.
                int currentScene = i;

                button.GetComponent<Button>().onClick.AddListener(() =>
                {
                    goToHubCanvas.SetActive(true);
                    DontDestroyOnLoad(goToHubCanvas);
                    // Loads by build index, so the order of names in the resource must match the
                    // build scene order.
                    SceneManager.LoadScene(currentScene);
                });

                button.GetComponentInChildren<Text>().text = scenes[i];
            }
        }

        string BuildLoadFilename()
        {
            return "LevelNames" + '/' + sceneFilename;
        }

        string[] GetLevelNames()
        {
            string[] names = null;

            TextAsset binAsset = Resources.Load(BuildLoadFilename()) as TextAsset;

            if (binAsset != null)
            {
                Stream stream = new MemoryStream( binAsset.bytes );
                BinaryReader reader = new BinaryReader(stream);
                // Expects a 32-bit count followed by that many length-prefixed strings, as
                // BinaryWriter.Write(string) produces them. Null is returned when the asset is
                // missing or the count is zero or less.
                int n = reader.ReadInt32();
                if (n > 0)
                {
                    names = new string[n];
                    for (int i = 0; i < n; i++)
                        names[i] = reader.ReadString();
                }
            }

            return names;
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
