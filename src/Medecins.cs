/*
 * A serializable list of Medecin records, built on the same pattern as DynamicFolders. JsonUtility
 * reads and writes the public array, while the private list is the copy that changes. initialize
 * rebuilds the list from the array, and transformListArray copies it back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Medecins {
   public Medecin[] medecins = new Medecin[0];

   private List<Medecin> listMedecins = new List<Medecin>();

   public Medecins() {
       listMedecins = new List<Medecin>();
       // A fresh collection starts with one administrator entry, and the array is built at once
       // because only the array is serialized.
       listMedecins.Add(new Medecin("admin","admin","Administrateur", "ADMIN_PASSWORD_PLACEHOLDER", true));
       medecins = listMedecins.ToArray();
   }

   public override string ToString()
   {
       return JsonUtility.ToJson(this);
   }


   public void initialize(){
       // The list is replaced rather than appended to, so calling this twice does not duplicate
       // entries.
       listMedecins = new List<Medecin>();
       for(int i=0 ; i<medecins.Length ; i++) {
           listMedecins.Add(medecins[i]);
       }
   }

   public bool Contains(Medecin medecin){
       for(int i=0 ; i<listMedecins.Count ; i++) {
           if(listMedecins[i].Equals(medecin)){
               Debug.Log("Ce dossier est déjà créé");
               return true;
           }
       }
       return false;
   }

   public void addMedecin(Medecin medecin){
       listMedecins.Add(medecin);
   }

   public void transformListArray(){
       medecins = listMedecins.ToArray();
   }

   public Medecin getMedecin(string name, string firstname, string mp){
       // Only records whose name, firstname and mp all match after TestChiffrage.DecryptString are
       // returned; otherwise null.
       for(int i=0 ; i<medecins.Length ; i++){
           if(TestChiffrage.DecryptString(medecins[i].name, "<encryption-key>") == name && TestChiffrage.DecryptString(medecins[i].firstname, "<encryption-key>") == firstname && TestChiffrage.DecryptString(medecins[i].mp, "<encryption-key>") == mp){
               return medecins[i];
           }
       }
       return null;
   }
}
