/*
 * Sets up a gravity-bound animal on the base behavior: InitializeValue fills in body, collider,
 * speed and flag values, and each Update runs the base step and then clamps vertical rotation.
 */
using Scripts.Behavior;
using UnityEngine;

public class GiraffeBehavior : AnimalBehavior
{
    protected override void InitializeValue()
    {
        gameObject.tag = "Model";

        rb.useGravity = true;
        rb.collisionDetectionMode = CollisionDetectionMode.Discrete;
        rb.interpolation = RigidbodyInterpolation.None;
        rb.constraints = RigidbodyConstraints.FreezeRotation;
        rb.mass = 20;

        modelRot = this.transform.localRotation;
        // At 5 this is the largest scale here, so radius 0.05 becomes about 0.25 world units.
        this.transform.localScale = new Vector3(5f, 5f, 5f);

        modelCollider.center = new Vector3(0.0f, -0.04f, 0f);
        modelCollider.radius = 0.05f;
        modelCollider.height = 0.2f;
        modelCollider.direction = 2;

        moveSpeedMin = 0.1f;
        moveSpeedMax = 0.2f;

        // y = -0.04 - 0.2 / 2 = -0.14.
        rayPosition = new Vector3(modelCollider.center.x, modelCollider.center.y - modelCollider.height / 2, modelCollider.center.z);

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
