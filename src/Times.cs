/*
 * Stores one completed run: the five phase durations and their total, the recorded positions with
 * the offset they are relative to, and the doctor's names. The constructor stamps the creation
 * date from DateTime.Now and keeps no time of day.
 */
using System;
using UnityEngine;

[Serializable]
public class Times {
   public Vector3 initialPosition1;
   public float standUp, passBy31, turn, passBy32, sitDown, total;
   public Vector3[] pos;

   public string nameMedecin, firstnameMedecin, date;	// Date au format : jour/mois/année

   public Times(float standUp, float passBy31, float turn, float passBy32, float sitDown, float total, string nameMedecin, string firstNameMedecin, Vector3[] pos, Vector3 initialPosition1){
       this.initialPosition1 = initialPosition1;
       this.pos = pos;
       this.standUp = standUp;
       this.passBy31 = passBy31;
       this.turn = turn;
       this.passBy32 = passBy32;
       this.sitDown = sitDown;
       this.total = total;
       this.nameMedecin = nameMedecin;
       this.firstnameMedecin = firstNameMedecin;
       this.date = DateTime.Now.ToString("dd/MM/yyyy");
   }
}
