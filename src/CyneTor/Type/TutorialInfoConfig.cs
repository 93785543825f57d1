/*
 * Display data for one tutorial step: chain id, order, pointer and mask settings with a radius,
 * two anchors, a sprite path, an input name and a dialogue key.
 */
using CyneTor.Enum;

namespace CyneTor.Type
{
    public class TutorialInfoConfig
    {
        // Which chain are bound this config
        public uint chainId;
        public int order;
        public bool pointer;
        public bool mask;
        public float maskRadius;
        public UIAnchorEnum horizontalAnchorEnum;
        public UIAnchorEnum verticalAnchorEnum;

        // Path on assets
        public string spritePath = string.Empty;
        public string inputName = string.Empty;
        /// <summary>
        /// Starts at 1, while the other numeric fields start at 0.
        /// </summary>
        public float pointerScale = 1;
        public string dialogueKey = string.Empty;
    }
}
