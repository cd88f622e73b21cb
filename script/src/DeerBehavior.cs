/*
 * Sets up a gravity-bound animal on the base behavior: InitializeValue fills in body, collider,
 * speed and flag values, and each Update runs the base step and then clamps vertical rotation.
 */
using Scripts.Behavior;
using UnityEngine;

public class DeerBehavior : AnimalBehavior
{
    protected override void InitializeValue()
    {
        gameObject.tag = "Model";

        rb.useGravity = true;
        // ContinuousDynamic sweeps against both static and moving colliders, so a fast body is
        // less likely to pass through them, but it costs more than the Discrete mode the others
        // use.
        rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        rb.interpolation = RigidbodyInterpolation.None;
        rb.constraints = RigidbodyConstraints.FreezeRotation;
        rb.mass = 30;

        modelRot = this.transform.localRotation;
        this.transform.localScale = new Vector3(3f, 3f, 3f);

        modelCollider.center = new Vector3(0.0f, -0.02f, -0.01f);
        modelCollider.radius = 0.07f;
        modelCollider.height = 0.26f;
        modelCollider.direction = 2;

        moveSpeedMin = 0.4f;
        moveSpeedMax = 0.5f;

        // y = -0.02 - 0.26 / 2 = -0.15.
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
