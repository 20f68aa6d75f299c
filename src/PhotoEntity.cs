/*
 * Serializable data holder with an id, four name strings, a photo count and a float wait.
 */
using UnityEngine;

[System.Serializable]
public class PhotoEntity {
    public int id;
    public string name;
    public string name2;
    public string name3;
    public string name4;
    public int photo_num;
    public float photo_wait;
}
