/*
 * Header that sets one title text, with the field open to subclasses.
 */
using UnityEngine;
using CyneTor.Tool;

namespace CyneTor.Widget
{
    public class BasicHeaderWidget : MonoBehaviour
    {
        [SerializeField] protected CustomText _title;

        public void SetHeader(string title)
        {
            _title.text = title;
        }
    }
}
