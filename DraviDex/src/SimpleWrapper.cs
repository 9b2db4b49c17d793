/// <summary>
/// Holds one value-type value, fixed at construction; a null reference means nothing is stored.
/// </summary>
public class SimpleWrapper<T> where T : struct
{
    private T mValue;

    public SimpleWrapper(T pValue)
    {
        mValue = pValue;
    }

    public T Value
    {
        get { return mValue; }
    }
}
