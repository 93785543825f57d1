/*
 * Declares an empty view type deriving from AbstractView, adding no fields or methods beyond what
 * its base class supplies.
 */
using ZalroZa;
using RenleTia;
using Valmetec.View;
using CyneTor.Controller;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Widget;
using ValmetecLang.Service;
using UnityEngine;
using UnityEngine.UI;


namespace CyneTor.View
{
    public class GUIDView : AbstractView
    {
    }
}
