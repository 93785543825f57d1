/*
 * Caches one copy of a material per height value and announces each new copy through
 * materialCreated. AddMaterial clones the given material, names it, sets the shader's sprite
 * height and stores the clone. Exists and GetMaterial look up by the same float key, which is
 * compared by exact equality.
 */
using CyneTor.Model;
using Valmetec.Model;
using UnityEngine;
using Signal;
using System.Collections.Generic;

namespace CyneTor.Model
{
    public class MaterialModel : IModel
    {
        private static readonly string BEVEL_MATERIAL_NAME = "BevelMaterial_";

        private Dictionary<float, Material> _materials = new Dictionary<float, Material>();
        private Signal<Material> _materialCreated = new Signal<Material>();

        public Signal<Material> materialCreated
        {
            get
            {
                return _materialCreated;
            }
        }

        public void Destroy()
        {
            _materialCreated.Dispose();
            _materials.Clear();
        }

        /// <summary>
        /// Only disposes the signal; the cached materials survive, unlike in Destroy.
        /// </summary>
        public void Reset()
        {
            _materialCreated.Dispose();
        }

        public bool Exists(float height)
        {
            return _materials.ContainsKey(height);
        }

        /// <summary>
        /// A height already present is ignored, with no copy and no signal. For height 2, a new
        /// copy is named "BevelMaterial_2".
        /// </summary>
        public void AddMaterial(Material mat, float height)
        {
            if(!_materials.ContainsKey(height))
            {
                var copy = new Material(mat);
                copy.name = BEVEL_MATERIAL_NAME + height;
                copy.SetFloat(ShaderModel.spriteHeight, height);
                _materials.Add(height, copy);

                // Fires only for the new copy, never for the source material passed in.
                _materialCreated.Execute(copy);
            }
        }

        /// <summary>
        /// Returns null for an unknown height instead of throwing.
        /// </summary>
        public Material GetMaterial(float height)
        {
            return _materials.ContainsKey(height) ? _materials[height] : null;
        }
    }
}
