/*
 * Moves this object along world x at speed units per second.
 */
using UnityEngine;

public class TrainMovement : MonoBehaviour {

    public float speed;

    private void Update()
    {
        transform.position += new Vector3(speed, 0, 0) * Time.deltaTime;
    }

}
