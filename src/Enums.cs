// Effect tween slots of the word engines.
public enum EFFECT
{
	EF_CORRECT_0 = 0,
	EF_MISS_1 = 1,
}

public enum PARTICLE
{
	PARA0 = 2,
	PARA1 = 3,
}

// Effect tween slots of the home-key drill.
public enum EFK_TYPE
{
	OK = 0,
	NG_LEFT = 1,
	NG_RIGHT = 3,
}

// EfkPlayer slots of a correct key and a miss.
public enum EFK
{
	CORRECT_1 = 0,
	MISS_2 = 1,
}

// Rows of User.m_nPlayNum and User.m_nConfig: Low, Low2, Low3, Middle, Middle2, High, High2, Tuto, Speed.
public enum eMenu
{
	High = 5,
	High2 = 6,
}

// Frames of the typing pages.
public enum eFrame
{
	Cool = 1,
	MAX = 3,
}

// Tabs of the advanced course.
public enum eLevelCategory
{
	Alice = 0,
	Oz = 1,
	MAX = 6,
}
