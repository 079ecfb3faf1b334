using UnityEngine;

[RequireComponent(typeof(SteamVR_TrackedObject))]
public class SteamVR_TestThrow : MonoBehaviour
{
    public GameObject prefab;
    public Rigidbody attachPoint;

    SteamVR_TrackedObject trackedObj;
    FixedJoint joint;

    void Awake()
    {
        trackedObj = GetComponent<SteamVR_TrackedObject>();
    }

    void FixedUpdate()
    {
        // The device is looked up every physics step from the tracked index.
        var device = SteamVR_Controller.Input((int)trackedObj.index);

        // A new object is spawned only while nothing is held, and only when the trigger goes down.
        if (joint == null && device.GetTouchDown(SteamVR_Controller.ButtonMask.Trigger))
        {
            var go = GameObject.Instantiate(prefab);
            go.transform.position = attachPoint.transform.position;

            // The FixedJoint ties the spawned object to attachPoint so it follows the controller.
            // The prefab must carry a Rigidbody.
            joint = go.AddComponent<FixedJoint>();
            joint.connectedBody = attachPoint;
        }
        else if (joint != null && device.GetTouchUp(SteamVR_Controller.ButtonMask.Trigger))
        {
            var go = joint.gameObject;
            var rigidbody = go.GetComponent<Rigidbody>();
            // Immediate destruction releases the joint before the velocities below are applied in
            // this same step.
            Object.DestroyImmediate(joint);
            joint = null;
            // The thrown object is removed 15 seconds after release.
            Destroy(go, 15.0f);

            // We should probably apply the offset between trackedObj.transform.position
            // and device.transform.pos to insert into the physics sim at the correct
            // location, however, we would then want to predict ahead the visual representation
            // by the same amount we are predicting our render poses.

            var origin = trackedObj.origin != null ? trackedObj.origin : trackedObj.transform.parent;
            // Device velocities are in tracking space. They are converted to world space through
            // the origin, or the parent if no origin is set.
            if (origin != null)
            {
                rigidbody.velocity = origin.TransformVector(device.velocity);
                rigidbody.angularVelocity = origin.TransformVector(device.angularVelocity);
            }
            else
            {
                rigidbody.velocity = device.velocity;
                rigidbody.angularVelocity = device.angularVelocity;
            }

            // Raising the cap to the current spin stops Unity's default angular-velocity limit (7
            // rad/s) from clipping the throw.
            rigidbody.maxAngularVelocity = rigidbody.angularVelocity.magnitude;
        }
    }
}
