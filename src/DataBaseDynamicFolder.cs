/*
 * Loads a DynamicFolders collection from a JSON file in the streaming assets folder when the
 * component starts, and rewrites that file on save. Start must run before any other call, since it
 * sets both filePath and folders; addFolder changes only the in-memory list until save copies it
 * into the serialized array.
 */
using UnityEngine;
using System.IO;

public class DataBaseDynamicFolder : MonoBehaviour {

   public string filename;
   private string filePath;

   private DynamicFolders folders;

   private void Start() {
       loadDatabase();
   }

   public DynamicFolders getFolders() {
       return folders;
   }

   private void loadDatabase() {
       filePath = Path.Combine(Application.streamingAssetsPath, filename);
       string jsonString = File.ReadAllText(filePath);
       folders = JsonUtility.FromJson<DynamicFolders>(jsonString);

       // If the JSON yields null, an empty collection takes its place so later calls have an
       // object to work on, and save then writes it to the same path.
       if(folders != null)
           folders.initialize();
       else
           folders = new DynamicFolders();
   }

   public bool contains(DynamicFolder folder){
       if(folders != null)
           return folders.Contains(folder);
       return false;
   }

   public void addFolder(DynamicFolder folder){
       folders.addFolder(folder);
   }

   public void save() {
       folders.transformListArray();
       File.WriteAllText(filePath, JsonUtility.ToJson(folders));
   }

   public DynamicFolder getDossier(string name, string firstName){
       return folders.getFolder(name, firstName);
   }

   public void modifyFolder(DynamicFolder folder){
       folders.modifyFolder(folder);
       // Unlike addFolder, a modification is written to disk at once.
       save();
   }
}
