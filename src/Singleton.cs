/// <summary>
/// Hands out one shared T, created with new T() the first time instance is read.
/// </summary>
public class Singleton<T> where T : class, new() {
	//Singleton

	private Singleton() {

	}

	private static T obj;

	public static T instance {
		get {
			if( Singleton<T>.obj == null ) {
				Singleton<T>.obj = new T();
			}

			return( Singleton<T>.obj );
		}
	}
}
