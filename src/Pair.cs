using System;

/// <summary>
/// This is for pairing any 2 Objects.
/// eg.
///  Pair<float, float> or Pair<string, string>
/// </summary>
/// <typeparam name="T">The type of the Objects to pair
public class Pair<T>
{
    public Pair(T first, T second)
    {
        this.First = first;
        this.Second = second;
    }

    public T First { get; set; }
    /// <summary>
    /// Second can only be set through the constructor while First stays writable; changing First
    /// after the pair is used as a key changes its hash.
    /// </summary>
    public T Second { get; private set; }

    public override int GetHashCode()
    {
        // XOR makes the hash symmetric, so (a, b) and (b, a) collide although Equals tells them
        // apart.
        return First.GetHashCode() ^ Second.GetHashCode();
    }

    public override bool Equals(object other)
    {
        Pair<T> objAsPair = other as Pair<T>;

        if (objAsPair == null)
        {
            return false;
        }
        else
        {
            return First.Equals(objAsPair.First) && Second.Equals(objAsPair.Second);
        }
    }

}
