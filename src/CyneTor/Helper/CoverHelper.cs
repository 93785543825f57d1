/*
 * Holds two string keys; COVER_KEY has the same text as BlackboardHelper.COVER.
 */
using UnityEngine;

namespace CyneTor.Helper
{
    public class CoverHelper : MonoBehaviour
    {
        public static readonly string DATA_KEY_HIDDEN_AGENT = "HiddenAgent";
        public static readonly string COVER_KEY = "Cover";
    }
}
