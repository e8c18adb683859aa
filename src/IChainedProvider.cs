/// <summary>
/// Redeclares GetValueHolder with a typed IValueCell result, hiding the untyped member inherited
/// from IValueHolderProvider.
/// </summary>
internal interface IChainedProvider<T> : IValueHolderProvider
{
    IValueCell<T> GetValueHolder();
}
