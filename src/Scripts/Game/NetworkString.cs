/// <summary>A string for network variables, converting to and from string.</summary>
public struct NetworkString
{
    private string info;

    public override string ToString() => info;

    public static implicit operator string(NetworkString s) => s.info;

    public static implicit operator NetworkString(string s) => new NetworkString() { info = s };
}
