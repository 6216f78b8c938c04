namespace Ahsoka.Utility;

/// <summary>
/// An IProgress that calls its handler at once on the reporting thread, so reports arrive in
/// order and before the reporting call returns (unlike Progress&lt;T&gt;, which posts them).
/// </summary>
public class LocalProgress<T> : IProgress<T>
{
    private readonly Action<T> handler;

    public LocalProgress(Action<T> handler)
    {
        this.handler = handler;
    }

    public event EventHandler<T> ProgressChanged;

    public void Report(T value)
    {
        handler?.Invoke(value);
        ProgressChanged?.Invoke(this, value);
    }
}
