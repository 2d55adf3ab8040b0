/// <summary>
/// Events of pooled objects.
/// </summary>
public interface IPoolEvents
{
    void Reset();
    void Free();
}
