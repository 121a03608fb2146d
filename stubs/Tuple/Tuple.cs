// Stands in for the small vendored Tuple<T1, T2> (not in this tree; not System.Tuple): a pair with
// First and Second, used by TwitterUser.cs to queue user-id look-ups with their callbacks.
public class Tuple<T1, T2>
{
    public T1 First;
    public T2 Second;

    public Tuple(T1 first, T2 second)
    {
        First = first;
        Second = second;
    }
}
