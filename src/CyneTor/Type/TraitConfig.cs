/*
 * Describes a trait: its type, display text and icon, plus a list of calculation entries. Each
 * entry pairs trigger and target ids with a Buff.
 */
using CyneTor.Enum;
using System.Collections.Generic;

namespace CyneTor.Type
{
    public class TraitConfig
    {
        // For debug UI purpose
        public TraitTypeEnum type;
        public string name = string.Empty;
        public string description = string.Empty;
        public string icon = string.Empty;

        public List<TraitCalcConfig> calcConfigs = new List<TraitCalcConfig>();
    }

    public class TraitCalcConfig
    {
        public uint triggerTypeId;
        public uint triggerLayerId;
        public uint targetTypeId;
        public Buff buff;
    }
}
