/*
 * When the Player enters this trigger, spawns another terrain copy 2500 units further along x from
 * the parent; when the Player leaves, destroys the parent.
 */
using System;
using UnityEngine;

public class infiniteTerrain : MonoBehaviour {
    public GameObject terrain;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            Instantiate(terrain, transform.parent.position + new Vector3(2500,0,0),Quaternion.identity);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.tag.Equals("Player"))
        { 
            Destroy(transform.parent.gameObject);
        }
    }
  
}
