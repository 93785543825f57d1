/*
 * Holds an opaque orange colour, RGB 255/128/0, used for sandbox visual nodes.
 */
using UnityEngine;

namespace CyneTor.Helper
{
    public static class SandboxHelper
    {
        public static readonly Color VISUAL_NODE_COLOR = new Color32(255, 128, 0, 255);
    }
}
