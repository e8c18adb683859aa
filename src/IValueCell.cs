/// <summary>
/// Typed value holder that can be invalidated; its CurrentValue hides the untyped one from
/// IValueHolder.
/// </summary>
internal interface IValueCell<T> : IValueHolder , IInvalidatable
{
    [System.Runtime.CompilerServices.SpecialName]
    T CurrentValue();
}
