using System.Collections;

/// <summary>
/// A started coroutine kept under a name, so it can be found and stopped by that name.
/// </summary>
public class NamedEnumerator
{
    public string Name;
    public IEnumerator Enumerator;
}
