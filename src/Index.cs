// Indexes passed to int parameters.

// Touch.PlaySE: se00 is the button sound.
public static class SE_IDX
{
	public const int OK = 0;
}

// Touch.PlayBgm: 1 is the practice music.
public static class BGM_IDX
{
	public const int TYPING = 1;
}

// EfkPlayer slots.
public static class EFK_IDX
{
	public const int COOL = 0;
}

// Touch.GetButton2.
public static class BUTTON2_IDX
{
	public const int MAIN = 4;
	public const int RECORD = 6;
}
