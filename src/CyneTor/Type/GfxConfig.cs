/*
 * Asset holding the prefab and material references used for gun fire effects, ally and enemy
 * trails, a character view canvas and soldier markers.
 */
using UnityEngine;

namespace CyneTor.Type
{
    public class GfxConfig : ScriptableObject
    {
        [Header("FX")]
        public GameObject GunFireParticuleSystemPrefab;
        public GameObject GunTrailPrefabAlly;
        public GameObject GunTrailPrefabEnemy;

        [Header("Materials")]
        public Material burstMaterial;
        public Material strongShotMaterial;

        [Header("Canvas")]
        public GameObject CanvasCharacterViewPrefab;

        [Header("Components")]
        public GameObject SoldierMarkerPrefab;
    }
}
