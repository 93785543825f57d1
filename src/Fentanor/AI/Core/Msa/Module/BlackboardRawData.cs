/*
 * Holds one blackboard entry in serializable form: a key, a type id and one field per supported
 * value kind. It also keeps a shared static list of types. The list is built lazily: the types
 * getter, AddType and RemoveType all go through Restore while the list is still null, and Restore
 * fills in the eleven built-in types.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>
    /// This class helps for serialization
    /// </summary>
    [System.Serializable]
    public class BlackboardRawData
    {
        public static List<System.Type> types
        {
            get 
            {
                if (_types == null) Restore();

                return _types;
            }
        }

        /// <summary>
        /// Values of type that are considered basic: values under this can be linked
        /// to links for nodes - values above are only accessible via data
        /// </summary>
        public static readonly int basicType = 10;

        private static List<System.Type> _types = null;

        /// <summary>
        /// Restore replaces the list outright, so types added earlier with AddType are dropped. The
        /// built-in order comes back, with bool at index 0 through AnimationCurve at index 10.
        /// </summary>
        public static void Restore()
        {
            _types = new List<System.Type>();
            _types.Add(typeof(bool));
            _types.Add(typeof(int));
            _types.Add(typeof(float));
            _types.Add(typeof(double));
            _types.Add(typeof(string));
            _types.Add(typeof(Vector2));
            _types.Add(typeof(Vector3));
            _types.Add(typeof(Color));
            _types.Add(typeof(Stimulus));
            _types.Add(typeof(Texture));
            _types.Add(typeof(AnimationCurve));
        }

        public static void AddType(System.Type newType)
        {
            // A type already present is ignored, so adding it twice leaves one entry. A new type
            // goes to the end, at index 11 if none was added before.
            if(types.IndexOf(newType) == -1)
            {
                _types.Add(newType);
            }
        }

        public static void RemoveType(System.Type newType)
        {
            if(types.IndexOf(newType) != -1)
            {
                _types.Remove(newType);
            }
        }

        public string key = string.Empty;
        public int typeId = 0;

        public float SingleValue = 0.0f;
        public double DoubleValue = 0.0;
        public string StringValue = string.Empty;
        public bool BooleanValue = false;
        public int Int32Value = 0;
        public Vector3 Vector3Value = new Vector3();
        public Vector2 Vector2Value = new Vector2();
        public Color ColorValue = new Color();

        // Key > Indices of assets
        public List<int> customData = new List<int>();

        /// <summary>
        /// Special fields for Unity Objects
        /// </summary>
        public Texture TextureValue = null;
        public AnimationCurve AnimationCurveValue = new AnimationCurve();
        public Stimulus StimulusValue = new Stimulus();
    }
}
