/*
 * Sets up a gravity-bound animal on the base behavior: InitializeValue fills in body, collider,
 * speed and flag values, and each Update runs the base step and then clamps vertical rotation.
 */
using Scripts.Behavior;
using UnityEngine;

public class TigerBehavior : AnimalBehavior
{
    protected override void InitializeValue()
    {
        gameObject.tag = "Model";

        rb.useGravity = true;
        rb.collisionDetectionMode = CollisionDetectionMode.Discrete;
        rb.interpolation = RigidbodyInterpolation.None;
        rb.constraints = RigidbodyConstraints.FreezeRotation;
        rb.mass = 1000;

        modelRot = this.transform.localRotation;
        this.transform.localScale = new Vector3(2.8f, 2.8f, 2.8f);

        modelCollider.center = new Vector3(0.0f, -0.02f, 0f);
        modelCollider.radius = 0.06f;
        modelCollider.height = 0.3f;
        modelCollider.direction = 2;

        // The range spans 0.1, from 0.3 up to 0.4.
        moveSpeedMin = 0.3f;
        moveSpeedMax = 0.4f;

        // The ray origin is the local origin here, not a point derived from the collider.
        rayPosition = Vector3.zero;

        isEnterZone = false;
        isExit = false;
        isMoveable = false;
    }

    protected override void Update()
    {
        base.Update();
        ClampVerticalRotation();
    }
}
