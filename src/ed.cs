/// <summary>
/// A CloudScript parameter that carries a single value (e.g. the mail id for "OpenPlayerMail").
/// </summary>
public class ed<T>
{
    public T Value;

    public ed(T value)
    {
        Value = value;
    }
}
