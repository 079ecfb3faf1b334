/*
 * Holds one doctor record. The constructor stores name, firstname and mp already passed through
 * TestChiffrage.EncryptString, keeps status and admin as given, and Equals compares the stored
 * name and firstname.
 */
using System;
using UnityEngine;

[Serializable]
public class Medecin {
   public string name, firstname, status, mp;
   public bool admin;
   public Medecin(string name, string firstname, string status, string mp, bool admin){
    this.admin = admin;
       this.name = TestChiffrage.EncryptString(name, "<encryption-key>");
       this.firstname = TestChiffrage.EncryptString(firstname, "<encryption-key>");
       this.status = status;
       this.mp = TestChiffrage.EncryptString(mp, "<encryption-key>");
   }

   public bool Equals(Medecin medecin){
       return medecin.name == name && medecin.firstname == firstname;
   }

   public override string ToString()
   {
       return JsonUtility.ToJson(this);
   }
}
