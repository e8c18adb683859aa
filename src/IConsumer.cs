/// <summary>
/// Contravariant sink that receives items one at a time through Accept.
/// </summary>
public interface IConsumer<in T>
{
    void Accept(T item);
}
