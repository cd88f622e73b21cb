/*
 * Sets up a heavy, gravity-bound animal on the base behavior: InitializeValue fills in body,
 * collider, speed and flag values, and each Update runs the base step and then clamps vertical
 * rotation.
 */
using Scripts.Behavior;
using UnityEngine;

public class ElephantBehavior : AnimalBehavior
{
    protected override void InitializeValue()
    {
        gameObject.tag = "Model";

        rb.useGravity = true;
        rb.collisionDetectionMode = CollisionDetectionMode.Discrete;
        rb.interpolation = RigidbodyInterpolation.None;
        // With rotation frozen, collisions can push the body but never turn it, so any turning
        // must come from code.
        rb.constraints = RigidbodyConstraints.FreezeRotation;
        rb.mass = 1000;

        modelRot = this.transform.localRotation;
        this.transform.localScale = new Vector3(2.7f, 2.7f, 2.7f);

        modelCollider.center = new Vector3(0.0f, 0.0f, 0.03f);
        modelCollider.radius = 0.06f;
        modelCollider.height = 0.3f;
        modelCollider.direction = 2;

        moveSpeedMin = 0.05f;
        moveSpeedMax = 0.1f;

        // y = 0 - 0.3 / 2 = -0.15.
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
