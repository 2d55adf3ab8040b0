/*
 * Logs a fixed message naming NicePrint.
 */
using UnityEngine;

public class NicePrint : IPrint
{
    public void Log()
    {
        Debug.Log("This message was printed with: NicePrint");
    }
}
