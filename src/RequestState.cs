/// <summary>
/// Mutable holder for a request's label, description, path, token, owner and byte count. Each field
/// is read and written only through its own Get/Set method pair, and setters store values as given
/// with no validation. Until set, the strings are null and the byte count is zero.
/// </summary>
public sealed class RequestState
{
    private string label;

    private string description;

    private string path;

    private string token;

    private string owner;

    private long byteCount;

    public string GetLabel()
    {
        return this.label;
    }

    public void SetLabel(string value)
    {
        this.label = value;
    }

    public string GetDescription()
    {
        return this.description;
    }

    public void SetDescription(string value)
    {
        this.description = value;
    }

    public string GetPath()
    {
        return this.path;
    }

    public void SetPath(string value)
    {
        this.path = value;
    }

    public string GetToken()
    {
        return this.token;
    }

    public void SetToken(string value)
    {
        this.token = value;
    }

    public string GetOwner()
    {
        return this.owner;
    }

    public void SetOwner(string value)
    {
        this.owner = value;
    }

    public long GetByteCount()
    {
        return this.byteCount;
    }

    public void SetByteCount(long value)
    {
        this.byteCount = value;
    }
}
