/// <summary>
/// Interface declaring one parameterless, void method, PerformCrash, for platform implementations.
/// </summary>
public interface ICrashLogFactory
{
    void PerformCrash();
}
