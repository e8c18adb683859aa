/// <summary>
/// Holds a value of type T that can be read and overwritten.
/// </summary>
public interface IMutableValue<T>
{
    T ReadValue();
    void WriteValue(T value);
}
