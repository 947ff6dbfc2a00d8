/// <summary>
/// A key and a value, exposed only through read-only properties.
/// </summary>
public class ConfigData<TKey, TValue> {
    private TKey key;
    private TValue value;

    public TKey Key {
        get { return key; }
    }

    public TValue Value {
        get { return value; }
    }
}
