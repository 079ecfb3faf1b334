/*
 * Serializable attribute names and crypted flags kept as parallel arrays, each starting empty
 * rather than null.
 */
using UnityEngine;

[System.Serializable]
public class ListAttribut 
{
    public string[] attributsAlpha;
    public string[] attributsNum;
    public bool[] attributAlphaCrypted;
    public bool[] attributNumCrypted;

    public ListAttribut()
    {
        attributsAlpha = new string[0];
        attributsNum = new string[0];
        attributAlphaCrypted = new bool[0];
        attributNumCrypted = new bool[0];
    }
}
