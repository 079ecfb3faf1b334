/*
 * Each physics step, sets the capsule collider's height to the head's local height, but no less
 * than its radius, and moves the collider below the head.
 */
using UnityEngine;

namespace Valve.VR.InteractionSystem
{
    [RequireComponent( typeof( CapsuleCollider ) )]
    public class BodyCollider : MonoBehaviour
    {
        public Transform head;

        private CapsuleCollider capsuleCollider;

        void Awake()
        {
            capsuleCollider = GetComponent<CapsuleCollider>();
        }


        void FixedUpdate()
        {
            float headYPos = Vector3.Dot( head.localPosition, Vector3.up );
            capsuleCollider.height = Mathf.Max( capsuleCollider.radius, headYPos );
            // A head at local y 1.6 puts the collider at y 0.8, halfway down.
            transform.localPosition = head.localPosition - 0.5f * headYPos * Vector3.up;
        }
    }
}
