/// <summary>
/// Untyped holder that reports readiness, exposes its current value as object and can be reset.
/// </summary>
internal interface IValueHolder
{
    bool IsReady();
    object CurrentValue();
    void Reset();
}
