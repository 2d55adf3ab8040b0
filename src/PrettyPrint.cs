using UnityEngine;

public class PrettyPrint : IPrint
{
    public void Log()
    {
        // Logs which implementation was called.
        Debug.Log("This message was printed with: PrettyPrint");
    }
}
