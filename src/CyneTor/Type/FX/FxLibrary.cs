/*
 * ScriptableObject asset holding three lists: prefab keys, prefab paths and integer fx types;
 * nothing here checks that their lengths match.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.Type.FX
{
    [System.Serializable]
    public class FxLibrary : ScriptableObject
    {
        public List<string> prefabKeys = new List<string>();
        public List<string> prefabPaths = new List<string>();
        public List<int> fxTypes = new List<int>();
    }
}
