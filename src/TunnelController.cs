/*
 * Turns the SoundController's effects on when an object tagged Train enters this trigger and off
 * when it leaves.
 */
using System;
using UnityEngine;

public class TunnelController : MonoBehaviour
{
    public SoundController soundController;

    public void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Train"))
        {
            soundController.acivateEffets();
        }
 
    }

    public void OnTriggerExit(Collider collider)
    {
        if (collider.tag == "Train")
        {
            soundController.deactivateEffects();
        }
    }
}
