/*
 * Kinds of JSON value, numbered by position from BoolFalse at 0, so inserting a member shifts
 * every later value.
 */
using UnityEngine;
using System;

namespace RennoVio
{
    public enum JsonValueType
    {
        BoolFalse = 0,
        /// <summary>
        /// Follows BoolFalse, so a bool maps to 0 or 1.
        /// </summary>
        BoolTrue ,
        Null ,
        Number ,
        String ,
        Array ,
        Object ,
        Unknown ,
        BoolNull ,
        NumberNull ,
        StringNull ,
        StringNullFlag ,
        StringConstChar ,
        StringConstCharNull ,
        StringURL ,
        NumberDouble ,
        NumberDoubleNull ,
        ObjectNull ,
        ArrayNull ,


    }
}
