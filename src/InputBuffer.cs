/*
 * Double-buffers typed characters with their shift state. Append fills a pending buffer, Refresh
 * moves it to the readable input and rewinds, and Now, IsShift and Next step through it.
 */
using UnityEngine;


public static class InputBuffer{
	
	private const int	MAX_SIZE=32;
	
	public static int Length{
		get { return size; }
	}
	
	private static char[] buffer=new char[MAX_SIZE];
	private static bool[] buffer_shift=new bool[MAX_SIZE];
	private static int buffer_now=0;
	//	now
	private static char[] input=new char[MAX_SIZE];
	private static bool[] input_shift=new bool[MAX_SIZE];
	private static int input_now=0;
	private static int size=0;
	
	public static void Clear() {
		buffer_now=0;
		input_now=0;
		size=0;
	}
	
	/// <summary>
	/// Nothing bounds buffer_now, so at most MAX_SIZE characters may be appended between Refresh
	/// calls.
	/// </summary>
	public static void Append(char c,bool shift)
	{
		buffer[buffer_now]=c;
		buffer_shift[buffer_now]=shift;
		buffer_now++;
	}
	
	public static void Refresh() {
		for( int i=0; i<buffer_now; i++ ) {
			input[i]=buffer[i];
			input_shift[i]=buffer_shift[i];
		}
		size=buffer_now;
		buffer_now=0;
		input_now=0;
	}
	
	public static char Now() {
		if( size==0 ) {return '\0';}
		return input[input_now];
	}
	
	public static bool IsShift() {
		return input_shift[input_now];
	}
	
	public static bool Next() {
		input_now++;
		// With two characters, the second Next makes input_now 2. Clear then drops the input and
		// any pending appends, and Next returns false.
		if ( input_now >= size ) {
			Clear();
			return false;
		}
		return true;
	}
}
