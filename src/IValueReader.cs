/// <summary>
/// Covariant source that yields a value of type T on each Read call.
/// </summary>
public interface IValueReader<out T>
{
    T Read();
}
