/*
 * Tints every Graphic on this object and its children with alert red when it wakes.
 */
using CyneTor.Helper;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
    public class BossWarningWidget : MonoBehaviour
    {
        private void Awake()
        {
            Graphic[] Graphics = GetComponentsInChildren<Graphic>();
            foreach (Graphic Graphic in Graphics)
                Graphic.color = CustomColorHelper.ALERT_RED;
        }
    }
}
