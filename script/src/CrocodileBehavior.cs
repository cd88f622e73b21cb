/*
 * Sets up a slow, gravity-bound animal on the base behavior: InitializeValue fills in body,
 * collider, speed and flag values, and each Update runs the base step and then clamps vertical
 * rotation.
 */
using Scripts.Behavior;
using UnityEngine;

public class CrocodileBehavior : AnimalBehavior
{
    protected override void InitializeValue()
    {
        gameObject.tag = "Model";

        rb.useGravity = true;
        rb.collisionDetectionMode = CollisionDetectionMode.Discrete;
        rb.interpolation = RigidbodyInterpolation.None;
        rb.constraints = RigidbodyConstraints.FreezeRotation;
        rb.mass = 50;

        modelRot = this.transform.localRotation;
        this.transform.localScale = new Vector3(2.1f, 2.1f, 2.1f);

        // This center is offset in both x and z, and height 0.5 gives the longest capsule of all
        // the animals here.
        modelCollider.center = new Vector3(0.025f, 0.015f, -0.05f);
        modelCollider.radius = 0.07f;
        modelCollider.height = 0.5f;
        modelCollider.direction = 2;

        moveSpeedMin = 0.05f;
        moveSpeedMax = 0.07f;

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
