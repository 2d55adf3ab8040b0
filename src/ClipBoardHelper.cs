/*
 * Exposes Unity's system clipboard as a static string property that reads and writes
 * GUIUtility.systemCopyBuffer.
 */
using UnityEngine;

public class ClipboardHelper
{
	public static string clipBoard
    {
        get
        {
            return GUIUtility.systemCopyBuffer;
        }
        set
        {
            GUIUtility.systemCopyBuffer = value;
        }
    }
}
