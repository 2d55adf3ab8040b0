/*
 * Swaps IPrint implementations behind one static field: Test logs through NicePrint, then
 * PrettyPrint, then the readonly NicePrint instance.
 */
using UnityEngine;

public interface IPrint
{
    void Log();
}

public class InterfaceInjection : MonoBehaviour
{
    private static IPrint PrintInterface;

    private static readonly IPrint PrintInterfaceTest = new NicePrint();

    public static void Test()
    {
        PrintInterface = new NicePrint();

        PrintInterface.Log();

        PrintInterface = new PrettyPrint();

        PrintInterface.Log();

        PrintInterfaceTest.Log();
    }
}
