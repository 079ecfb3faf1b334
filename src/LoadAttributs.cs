/*
 * Loads a JSON list of attributes from the streaming assets folder in Awake, gives it to the
 * AttributesController on the same GameObject and has it load them. save writes the controller's
 * current list back to the same file.
 */
using System.IO;
using UnityEngine;

public class LoadAttributs : MonoBehaviour
{
    private string filepath;
    AttributesController attributesController;
    string filename = "listAttributs.json";

    public LoadAttributs()
    {
    }

    private void Awake()
    {
        // Must be found before loadDatabase runs, because both branches call into this controller.
        attributesController = GetComponent<AttributesController>();
        loadDatabase();
    }

    private void loadDatabase()
    {
        filepath = Path.Combine(Application.streamingAssetsPath, filename);
        string text = File.ReadAllText(filepath);
        ListAttribut listAttribut = JsonUtility.FromJson<ListAttribut>(text);

        if (listAttribut != null)
        {
            attributesController.setListAttributDatabase(listAttribut);
            attributesController.loadAttributes();
        }else
        {
            // Used when parsing yields null, so the controller still receives a list.
            listAttribut = new ListAttribut();
            attributesController.setListAttributDatabase(listAttribut);
            attributesController.loadAttributes();
        }
        
    }

    public void save()
    {
        ListAttribut listAttribut = attributesController.getListAttributDatabase();
        string filepath = Path.Combine(Application.streamingAssetsPath, filename);
        // Overwrites the file that loadDatabase reads.
        File.WriteAllText(filepath, JsonUtility.ToJson(listAttribut));
    }
}
