/*
 * Data describing one order: its identity, display text and sprite path, several tag strings, and
 * the duration and cooldown that Order hands to its timer. The string fields start as empty
 * strings rather than null.
 */
using System;
using CyneTor.Enum;
using UnityEngine;

namespace CyneTor.Type
{
    public class OrderConfig
    {
        public uint id;
        public string name = String.Empty;

        public string eventKey = String.Empty;

        public string tagShow = String.Empty;

        public string tagInit = String.Empty;

        public string tagStart = String.Empty;

        public string tagRunning = String.Empty;

        public string tagStop = String.Empty;

        public string description = String.Empty;

        public string spritePath = String.Empty;

        public Sprite sprite;

        public float duration;
        public float cooldown;

        public OrderConfig Clone()
        {
            // Each field is copied into a new instance. Strings are immutable, so they act as
            // independent copies, while sprite is a Unity object reference and is shared with the
            // original.
            OrderConfig config = new OrderConfig()
            {
                id = this.id,
                name = this.name,
                eventKey = this.eventKey,
                tagShow = this.tagShow,
                tagInit = this.tagInit,
                tagStart = this.tagStart,
                tagRunning = this.tagRunning,
                tagStop = this.tagStop,
                description = this.description,
                spritePath = this.spritePath,
                sprite = this.sprite,
                duration = this.duration,
                cooldown = this.cooldown
            };
            return config;
        }
    }
}
