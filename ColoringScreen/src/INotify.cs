/// <summary>
/// A Messenger subscriber; Messenger keeps every subscriber under this untyped base.
/// </summary>
public interface INotify
{
}

/// <summary>
/// A Messenger subscriber for messages of type T.
/// </summary>
public interface INotify<T> : INotify
{
    void OnListen(T value);
}
