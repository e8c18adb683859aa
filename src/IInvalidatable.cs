/// <summary>
/// Object whose state can be invalidated with a single call.
/// </summary>
internal interface IInvalidatable
{
    void Invalidate();
}
