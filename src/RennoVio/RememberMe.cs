/*
 * Remember-me switch whose zero, and so default, value is Enabled.
 */
using UnityEngine;

namespace RennoVio
{
    public enum RememberMe
    {
        Enabled = 0,

        Disabled = 1,
    }

}
