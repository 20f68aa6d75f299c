/// <summary>
/// Weak-key record of one key: misses, summed input time and number of inputs.
/// </summary>
public struct WeakInfo
{
	public char key;
	public int miss;
	public float input;
	public int num;
}
