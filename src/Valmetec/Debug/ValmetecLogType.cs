/*
 * Declares log categories as single-bit flags that can be combined with |, namely ORDER 1, ERROR
 * 2, BINDINGS 4, RUNTIME 8, EVENT 16 and CUSTOM 32, and a separate plain severity scale.
 */
using UnityEngine;
using Valmetec.EventDispatcher;
using Valmetec.View;
using Valmetec.Controller;
using Valmetec.Event;
using RenleTia;

namespace Valmetec.Debug
{
    public enum ValmetecLogType
    {
        ORDER = 1 << 0,
        ERROR= 1 << 1,
        BINDINGS = 1 << 2,
        RUNTIME = 1 << 3,
        EVENT = 1 << 4,
        CUSTOM = 1 << 5
    };

    public enum LogLevel
    {
        LOG,
        WARNING ,
        ERROR,
        EXCEPTION
    }
}
