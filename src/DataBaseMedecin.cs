/*
 * Loads the Medecins collection from a JSON file in the streaming assets folder on Start and
 * writes it back on save. Start must run first, because it sets filePath and medecins.
 */
using UnityEngine;
using System.IO;

public class DataBaseMedecin : MonoBehaviour {

   public string filename;
   private string filePath;

   private Medecins medecins;

   private void Start() {
       loadDatabase();
   }

   private void loadDatabase() {
       filePath = Path.Combine(Application.streamingAssetsPath, filename);
       string jsonString = File.ReadAllText(filePath);
       medecins = JsonUtility.FromJson<Medecins>(jsonString);

       // On a null result the fallback Medecins constructor seeds one administrator entry, so a
       // save afterwards writes that single account.
       if(medecins != null)
           medecins.initialize();
       else
           medecins = new Medecins();
   }

   public bool contains(Medecin medecin){
       if(medecins != null)
           return medecins.Contains(medecin);
       return false;
   }

   public void addMedecin(Medecin medecin){
       medecins.addMedecin(medecin);
   }

   public void save() {
       medecins.transformListArray();
       File.WriteAllText(filePath, JsonUtility.ToJson(medecins));
   }

   public Medecin getMedecin(string name, string firstName, string mp){
       return medecins.getMedecin(name, firstName, mp);
   }
}
