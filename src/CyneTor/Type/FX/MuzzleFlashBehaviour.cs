/*
 * Cycles textures on a mesh renderer to draw a muzzle flash, writing the texture through a
 * MaterialPropertyBlock. OnEnable prepares the renderer and block once, resets the timers and
 * shows a first texture; Update then paces the flash with two clocks, timePerShot between shots
 * and lifetime per step. In animated mode the textures play in order once and the GameObject
 * deactivates after the last; otherwise the renderer blinks on and off, moving to the next texture
 * each time it hides.
 */
using System.Collections.Generic;
using UnityEngine;

using CyneTor.Service;
using CyneTor.Model;
using CyneTor.UnityComponent.FX;

namespace CyneTor.Type.FX {
    [RequireComponent (typeof (MeshRenderer))]
    public class MuzzleFlashBehaviour : MonoBehaviour {
        private MaterialPropertyBlock propertyBlock;
        private MeshRenderer meshRenderer;
        private int _currentIdx = 0;
        private float _elapsedTimeSinceLastShot = 0f;
        private float _elapsedTime = 0f;
        private bool _initialized = false;
        [SerializeField] List<Texture2D> _gunshotTextures = new List<Texture2D> ();

        public float timePerShot;
        public float lifetime;
        public bool isPaused;
        public bool animated = false;

        private List<int> _randomIndexes = new List<int> ();

        public void Update () {

            // With fewer than two textures nothing is animated, so the texture set in OnEnable
            // stays.
            if (!_initialized || isPaused || _gunshotTextures.Count < 2) {
                return;
            }

            // Si assez de temps s'est écoulé depuis le dernier tir, on peut afficher un nouveau flash.
            if (_elapsedTimeSinceLastShot < timePerShot) {
                _elapsedTimeSinceLastShot += Time.deltaTime;
                return;
            }

            if (_elapsedTime >= lifetime) {
                if (animated) {
                    _currentIdx++;
                    if (_currentIdx >= _gunshotTextures.Count) {
                        // Si on a dépassé le nombre de textures disponibles, on arrête l'affichage du flash.
                        this.gameObject.SetActive (false);
                    } else {
                        meshRenderer.GetPropertyBlock (propertyBlock);
                        propertyBlock.SetTexture (ShaderModel.mainTex, _gunshotTextures[_currentIdx]);
                        meshRenderer.SetPropertyBlock (propertyBlock);
                    }
                } else {
                    if (meshRenderer.enabled) {
                        // Wraps to the first texture; with three textures, index 2 goes back to 0.
                        _currentIdx = _currentIdx >= _gunshotTextures.Count - 1 ? 0 : _currentIdx + 1;
                        meshRenderer.enabled = false;
                        // Hiding pushes the shot counter back by one interval, so the next show
                        // normally waits for a further timePerShot to accumulate.
                        _elapsedTimeSinceLastShot -= timePerShot;
                    } else {
                        meshRenderer.GetPropertyBlock (propertyBlock);
                        propertyBlock.SetTexture (ShaderModel.mainTex, _gunshotTextures[_currentIdx]);
                        meshRenderer.SetPropertyBlock (propertyBlock);
                        meshRenderer.enabled = true;
                    }
                }
                // Subtracting rather than zeroing keeps the overshoot: with lifetime 0.05 and 0.07
                // accumulated, the next step starts from 0.02.
                _elapsedTime -= lifetime;

            } else {
                _elapsedTime += Time.deltaTime;
            }
        }

        public void OnEnable () {

            if (!_initialized) {
                if (meshRenderer == null) {
                    meshRenderer = this.GetComponent<MeshRenderer> ();
                }

                if (propertyBlock == null) {
                    propertyBlock = new MaterialPropertyBlock ();
                }

                // Builds ten random texture indexes where no entry equals the one before it; on a
                // repeat the index steps down by one, wrapping 0 to the last texture. Entry 0
                // picks the first non-animated texture shown below.
                if (!animated && _gunshotTextures.Count > 1) {
                    for (int i = 0; i < 10; i++) {
                        int rand = Random.Range (0, _gunshotTextures.Count);
                        if (_randomIndexes.Count == 0 || _randomIndexes[_randomIndexes.Count - 1] != rand) {
                            _randomIndexes.Add (rand);
                        } else {
                            rand = rand == 0 ? _gunshotTextures.Count - 1 : rand - 1;
                            _randomIndexes.Add (rand);
                        }
                    }
                }
                _initialized = true;
            }

            _elapsedTime = 0;
            // Starting the shot counter at timePerShot lets the first Update skip the wait.
            _elapsedTimeSinceLastShot = timePerShot;
            // Non-animated flashes keep their index, so cycling continues from the last texture
            // across enables.
            if (animated) {
                _currentIdx = 0;
            }

            meshRenderer.GetPropertyBlock (propertyBlock);
            propertyBlock.SetTexture (ShaderModel.mainTex, animated || _gunshotTextures.Count == 1 ? _gunshotTextures[_currentIdx] : _gunshotTextures[_randomIndexes[0]]);
            meshRenderer.SetPropertyBlock (propertyBlock);
        }
    }
}
