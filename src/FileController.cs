/*
 * Stores one object per folder in a file named user, as LitJson JSON encrypted by Crypt. Load
 * returns null when the read throws an IOException, such as a missing file, and Save returns false
 * when the write throws.
 */
using System;
using System.IO;

using UnityEngine;

using LitJson;

public class FileController{
	
	public static bool IsUserFile( string path ) =>File.Exists( path + "/user" );
	
	public static T Load<T>( string path ) where T : class
	{
		string filePath = path + "/user";
		byte[] dat=null;
		try {
			dat=File.ReadAllBytes( filePath );
		} catch (IOException) {
			return default(T);
		}
		return JsonMapper.ToObject<T>( Crypt.Decrypt(dat) );
	}

	public static bool Save<T>( string path, T data ) where T : class
	{
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}

		string filePath = path + "/user";
		var crypt = Crypt.Encrypt( JsonMapper.ToJson(data) );
		try{
			File.WriteAllBytes( filePath, crypt );
		}catch(System.Exception){
			return false;
		}
		return true;
	}
}
