/*
 * A component that holds only two static string keys.
 */
using UnityEngine;

namespace CyneTor.Helper
{
    [ExecuteInEditMode]
    public class OutOfCoverHelper : MonoBehaviour
    {
        public static readonly string DATA_KEY_HIDDEN_AGENT = "HiddenAgent";
        public static readonly string COVER_KEY = "OutOfCover";
    }
}
