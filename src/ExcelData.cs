/*
 * A data asset holding two row lists, Alphabet and Photo. AlphabetEntity is one row of integer
 * fields plus a string, and [System.Serializable] lets Unity store those rows inside the asset.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Networking;

[ExcelAsset]
public class ExcelData : ScriptableObject
{

    public List<AlphabetEntity> Alphabet;
    public List<PhotoEntity> Photo;
	
}

[System.Serializable]
public class AlphabetEntity
{
   	public int ID;
	public int cx;
	public int y;
	public int five_cx;
	public int five_x;
	public int five_gap;
	public int word_cx;
	public int word_x;
	public int word_gap;
	public int tuto_cx;
	public int tuto_x;
	public int tuto_gap;
	public int r;
	public int g;
	public int b;
	public int a;
	public string refer;
}
