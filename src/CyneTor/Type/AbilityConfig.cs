/*
 * Holds the plain data for an ability; Ability reads its mode, channel and cooldown durations, and
 * usage limit (0 for none). Strings default to empty, color to magenta, mode to ACTIVE and type to
 * OFFENSIVE. The copy constructor copies each field; Color is a struct and strings are immutable,
 * so the copy shares no mutable state with its source.
 */
using CyneTor.Enum;
using System;
using UnityEngine;

namespace CyneTor.Type
{
    public class AbilityConfig
    {
        public string referenceId = string.Empty;
        public uint abilityId;
        public string name = string.Empty;
        public string description = string.Empty;
        public AbilityModeEnum mode = AbilityModeEnum.ACTIVE;
        public AbilityTypeEnum type = AbilityTypeEnum.OFFENSIVE;
        public string spritePath = string.Empty;
        public Color color = Color.magenta;
        public float channelDuration;
        public float cooldownDuration;
        public float abilityDuration;
        public int usageLimit;
        public string tag = string.Empty;
        public string btName = string.Empty;

        public AbilityConfig()
        {
        }

        /// <summary>
        /// A field added to this class must also be copied here, or copies keep its default value.
        /// </summary>
        public AbilityConfig(AbilityConfig config)
        {
            referenceId = config.referenceId;
            abilityId = config.abilityId;
            name = config.name;
            description = config.description;
            mode = config.mode;
            type = config.type;
            spritePath = config.spritePath;
            color = config.color;
            channelDuration = config.channelDuration;
            cooldownDuration = config.cooldownDuration;
            abilityDuration = config.abilityDuration;
            usageLimit = config.usageLimit;
            tag = config.tag;
            btName = config.btName;
        }
    }
}
