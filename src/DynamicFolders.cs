/*
 * A serializable collection of DynamicFolder records. The public folders array is what JsonUtility
 * reads and writes. The private listFolder is a working copy: initialize fills it from the array
 * after loading, and transformListArray copies it back before saving. Contains searches the list,
 * while getFolder and modifyFolder work on the array.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DynamicFolders {
   public DynamicFolder[] folders = new DynamicFolder[0];

   private List<DynamicFolder> listFolder = new List<DynamicFolder>();

   public DynamicFolders() {
       folders = new DynamicFolder[0];
       listFolder = new List<DynamicFolder>();
   }
   public DynamicFolders(List<DynamicFolder> listFolder) {
    this.listFolder = listFolder;
       this.folders = listFolder.ToArray();
   }

   public override string ToString()
   {
       return JsonUtility.ToJson(this);
   }

   public void initialize(){
       // Appends to the existing list rather than replacing it, so it should run once, right after
       // JSON has filled the array.
       for(int i=0 ; i<folders.Length ; i++) {
           listFolder.Add(folders[i]);
           folders[i].initialize();
       }
   }

   public bool Contains(DynamicFolder folder){
       for(int i=0 ; i<listFolder.Count ; i++) {
           if(listFolder[i].Equals(folder)){
               Debug.Log("Ce dossier est déjà créé");
               return true;
           }
       }
       return false;
   }

   public void addFolder(DynamicFolder folder){
       listFolder.Add(folder);
   }

   public void transformListArray(){
       folders = listFolder.ToArray();
   }

   public DynamicFolder getFolder(string name, string firstname){
    // Reads the array, so folders added since the last transformListArray are not found here. Each
    // stored name is passed through TestChiffrage.DecryptString before the comparison.
    for(int i=0 ; i<folders.Length ; i++){
           if(TestChiffrage.DecryptString(folders[i].name, "<encryption-key>") == name && TestChiffrage.DecryptString(folders[i].firstname, "<encryption-key>") == firstname){
               return folders[i];
           }
       }
       return null;
   }

   public void modifyFolder(DynamicFolder dossier){
       // The same index is used for the array and the list, which holds only while both have the
       // same order and length.
       for(int i=0 ; i<folders.Length ; i++){
           if(folders[i].Equals(dossier)){
               folders[i] = dossier;
               listFolder[i] = dossier;
           }
       }
   }

   /// <summary>
   /// DynamicFolder does not override Equals(object), so List.Remove matches by reference; the
   /// array is then rebuilt from the list.
   /// </summary>
   public void removeFolder(DynamicFolder folder){
        Debug.Log(listFolder.Count);
        listFolder.Remove(folder);
        Debug.Log(listFolder.Count);
        folders = listFolder.ToArray();
   }
}
