using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each array is the serialized form and each private list is its working copy. Both are rebuilt
/// together on every change.
/// </summary>
[System.Serializable]
public class DynamicFolder {
   public string name, firstname;
   /// <summary>
   /// Stays -1 until setHeigth is called.
   /// </summary>
   public float heigth = -1;

   private List<Attribut> listAttibut;
   private List<Test> listTests;

   public Test[] tests;
   public Attribut[] attributs = new Attribut[0];

   public DynamicFolder(string name, string firstName){
        listTests = new List<Test>();
        listAttibut = new List<Attribut>();
        this.name = name;
        this.firstname = firstName;

        // Starts the arrays empty so a new folder serializes as [] rather than null.
        attributs = listAttibut.ToArray();
        tests = listTests.ToArray();
        this.ToString();
   }

   // Confert les tableau de test et attributs en listes
   public void initialize(){
       // Must run after deserialization, before addScore or addAttribut, which add to these lists.
       // It also prepares each test's own list.
       listTests = new List<Test>();
        for(int i=0 ; i<tests.Length ; i++) {
            listTests.Add(tests[i]);
            listTests[i].initialize();
        }
        listAttibut = new List<Attribut>();
        for(int i=0 ; i<attributs.Length ; i++) {
            listAttibut.Add(attributs[i]);
        }
   }

   // Compare deux dossiers par un nom et un prenom et nonn un identifiant unique puisquon peut avoir des patients du meme nom
   public bool Equals(DynamicFolder dossier){
       // This is an overload, not object.Equals, so List.Remove and Contains on lists still use
       // reference equality. Stored strings are compared as they are, without decrypting.
       return dossier.name == name && dossier.firstname == firstname;
   }

   public override string ToString()
   {
       return JsonUtility.ToJson(this);
   }

   // Ajout un score dans un test du dossier ou créons le et l'ajouton au dossier
   public void addScore(string testName, float standUp, float passBy31, float turn, float passBy32, float sitDown, float total, string nameMedecin, string firstNameMedecin, Vector3 initialPosition1, Vector3[] pos = null) {
       // A test with a matching name is updated in place. The array and the list hold the same
       // instance, so both see the new time.
       for(int i=0 ; i<tests.Length ; i++){
           if(tests[i].name == testName){
               tests[i].addTime(standUp, passBy31, turn, passBy32, sitDown, total, nameMedecin, firstNameMedecin, pos, initialPosition1);
               return;
           }
       }
       Test test = new Test(testName);
       test.addTime(standUp, passBy31, turn, passBy32, sitDown, total, nameMedecin, firstNameMedecin, pos, initialPosition1);
       listTests.Add(test);
       tests = listTests.ToArray();
   }

   /// <summary>
   /// The array is rebuilt at once so ToString and serialization see the new attribute.
   /// </summary>
   public void addAttribut(string attributName, string value){
       listAttibut.Add(new Attribut(attributName, value));
       attributs = listAttibut.ToArray();
   }

   public float getHeigth(){
       return heigth;
   }

   public void setHeigth(float heigth){
       this.heigth = heigth;
   }
}
