/// <summary>
/// A pooled object with its flag: MaterialCache keeps each copy with whether it is in use.
/// A class, so the flag can be changed through the list that holds it.
/// </summary>
public class KeyVal<TKey, TValue>
{
	public TKey active;
	public TValue Value;

	public KeyVal(TKey key, TValue value)
	{
		active = key;
		Value = value;
	}
}
