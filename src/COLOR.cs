/// <summary>
/// A colour with 0-255 components.
/// </summary>
public struct COLOR
{
	public int r, g, b;

	public COLOR(int r1, int g1, int b1)
	{
		r = r1;
		g = g1;
		b = b1;
	}
}
