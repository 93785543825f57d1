/*
 * Holds the Weapon and Halo layer names as shared static strings.
 */
using UnityEngine;
using Fentanor.AI.Controller;

namespace CyneTor.Helper
{
    public static class SmartObjectHelper
    {
        public static readonly string WEAPON_LAYER = "Weapon";
        public static readonly string HALO_LAYER = "Halo";
    }
}
