using UnityEngine;

using Fentanor.Type;

namespace Fentanor.AI.Controller
{
    [AddComponentMenu("Fentanor/Environment/GameObjectFactoryController")]
    /// <summary>
    /// GameObjectFactoryController is designed to easylty setup a factory that generate
    /// game object as we wanted by setting up a few number of parameters and a game object model.
    /// It will be generated several time and will check each time if we encounter some fps drop 
    /// in order to stop the generation.
    /// It can be usefull for the generation of a bunch of agent for example.
    /// </summary>
    public class GameObjectFactoryController : MonoBehaviour
    {
        /// <summary>
        /// The model we ant to use for the generation.
        /// </summary>
        public GameObject factoryItem = null;
        
        //Set the numItem to the total amount you want to create
        public int numItem = 0;

        //Set creation at the the num you want to create at start
        public bool creationAtStart = true;

        //Set the targetFPS at or above which the factory generates items
        public int targetFPS = 60;

        //Set the number the factory will create each frame until targetFPS is reached
        public int numItemPerFrame = 1;

        //Number of frames skipped after each generation to avoid congestion
        public int skipFrame = 0;

        //Set the position randomisation of the factory item
        public bool randomPosition = true;

        //Random size apply to the factory item
        public float randomSize = 20f;

        //Random vector offset apply to factory item
        public Vector3 randomOffset = Vector3.zero;

        private Terrain _terrain = null;

        //Number of items created so far
        public int _numcreatedItem = 0;

        //FPS
        private float _updateInterval = 0.5f;
        private float _accum = 0;
        private int _frames = 0;
        private float _timeLeft = 0;
        private float _skipFrame = 0;
        /// <summary>
        /// This starting value is replaced on the first Update, because _timeLeft starts at 0 and
        /// goes negative at once.
        /// </summary>
        private float _fps = 30;

        public void Start()
        {
            //Cache terrain
            _terrain = FindObjectOfType<Terrain>();

            // Creating everything here brings _numcreatedItem up to numItem, so Update then
            // creates nothing.
            if (creationAtStart)
            {
                //We want to create item at start
                for (int i = 0; i < numItem; i++)
                {
                    //Create model instance
                    CreateObject();

                    //Increment number created
                    _numcreatedItem++;
                }
            }
        }

        public void Update()
        {
            //Start FPS code
            _timeLeft -= Time.deltaTime;
            // This averages per-frame rates, not frames over time. Frames of 10 ms and 30 ms give
            // (100 + 33.3) / 2 ≈ 66.7, not 50.
            _accum += 1.0f / Time.deltaTime;
            _frames++;
            // Interval ended - start next interval
            if (_timeLeft < 0)
            {
                //Compute Average FPS
                _fps = _accum / _frames;
                _timeLeft = _updateInterval;
                _accum = 0.0f;
                _frames = 0;
            }
            //End FPS Code

            //Check if we are at or above the target framerate, if yes then generate objects
            if (_fps >= targetFPS)
            {
                //Decrease skipframe num for congestion
                if (_skipFrame > 0)
                {
                    // Only frames at or above targetFPS count down the skip; slower frames leave
                    // it unchanged.
                    _skipFrame--;
                    return;
                }

                //Generate numItemPerFrame amount of item while above target framerate
                for (int i = 0; i < numItemPerFrame && _numcreatedItem < numItem; i++)
                {
                    //Create model instance
                    CreateObject();

                    //Increment number created
                    _numcreatedItem++;

                    //Check if we created everything, if yes then log it
                    if (_numcreatedItem == numItem) UnityEngine.Debug.LogWarning("Factory created all objets.");
                }

                // Reset even when the loop created nothing because numItem was already reached.
                _skipFrame = skipFrame;
            }
        }

        /// <summary>
        /// Create a factory object and place it at the standard position plus the random position + offset
        /// </summary>
        private void CreateObject()
        {
            UnityEngine.Debug.Log("Create instance of " + factoryItem.name);

            // The random offset and randomOffset apply only when randomPosition is true.
            // Random.Range on floats includes both ends.
            GameObject obj = (GameObject)Instantiate(factoryItem);

            //Set position plus randomisation
            if (randomPosition) obj.transform.position = this.gameObject.transform.position
                                                         + new Vector3(Random.Range(-randomSize, randomSize), 0, Random.Range(-randomSize, randomSize))
                                                         + randomOffset;
            else obj.transform.position = this.gameObject.transform.position;

            // Setting parent keeps the world position just computed.
            obj.transform.parent = this.gameObject.transform;

            if (_terrain != null)
            {
                // Only y is replaced with the terrain height, after the random x and z are fixed.
                float height = TerrainUtils.GetHeight(_terrain, obj.transform.position.x, obj.transform.position.z, true);
                obj.transform.position = new Vector3(obj.transform.position.x, height, obj.transform.position.z);
            }
        }
    }
}
