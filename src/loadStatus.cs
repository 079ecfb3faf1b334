/*
 * Fills a UI dropdown once at Start with status names read as JSON from a file in StreamingAssets,
 * then disables the component.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class StatusObject
{
    [SerializeField]
    public string[] status;

    public StatusObject()
    {
        status = new string[0];
    }
}

public class loadStatus : MonoBehaviour
{
    private string filePath;

    [SerializeField]
    private string fileName;

    public Dropdown statusDropDown;

    public StatusObject status;

    private void loadDatabase()
    {
        filePath = System.IO.Path.Combine(Application.streamingAssetsPath, fileName);
        string dataAsJson = System.IO.File.ReadAllText(filePath);
        status = JsonUtility.FromJson<StatusObject>(dataAsJson);

        // If the JSON yields no object, a default list of three names is written back to the file,
        // so later loads find it.
        if (status == null)
        {
            status = new StatusObject();
            status.status = new string[] { "Medecin", "Kinésithérapeute", "Infirmier" };
            print(JsonUtility.ToJson(status));
            System.IO.File.WriteAllText(filePath, JsonUtility.ToJson(status));
        }

        List<string> statusToAdd = new List<string>();
        // The names are copied into a List because Dropdown.AddOptions takes a List of strings;
        // the options are appended to any existing ones.
        for (int i = 0; i < status.status.Length; i++)
        {
            statusToAdd.Add(status.status[i]);
        }

        statusDropDown.AddOptions(statusToAdd);
    }



    void Start()
    {
        loadDatabase();
        this.enabled = false;
    }

}
