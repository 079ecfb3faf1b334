/*
 * Groups the timing records saved under one test name. JsonUtility serializes the public times
 * array, and the private listTime is a working copy that initialize rebuilds after loading.
 * addTime appends a new Times and refreshes the array at once, so both stay equal without a
 * separate transformListArray call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Test {
   public string name;
   public Times[] times = new Times[0];

   // Utilisé pour ajouter des temps au fur et a mesure les tableaux etant trop long
   private List<Times> listTime = new List<Times>();

   public Test(string name){
       this.name = name;
       times = new Times[0];
       listTime = new List<Times>();
   }

   public void initialize(){
       listTime = new List<Times>();
       for(int i=0 ; i<times.Length ; i++) {
           listTime.Add(times[i]);
       }
   }

   public override string ToString()
   {
       // Syncs the array from the list first, so the JSON includes every added time.
       transformListArray();
       return JsonUtility.ToJson(this);
   }

   public void addTime(float standUp, float passBy31, float turn, float passBy32, float sitDown, float total, string nameMedecin, string firstNameMedecin, Vector3[] pos, Vector3 initialPosition1) {
       Times times = new Times(standUp, passBy31, turn, passBy32, sitDown, total, nameMedecin, firstNameMedecin, pos, initialPosition1);
       listTime.Add(times);
       this.times = listTime.ToArray();
   }

   public void transformListArray(){
       times = listTime.ToArray();
   }
}
