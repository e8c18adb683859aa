internal interface IValueHolderProvider
{
    /// <summary>
    /// Untyped counterpart of the GetValueHolder in IChainedProvider, which returns IValueCell.
    /// </summary>
    IValueHolder GetValueHolder();
}
