/*
 * Sets up a small, gravity-bound animal on the base behavior: InitializeValue fills in body,
 * collider, speed and flag values, and each Update runs the base step and then clamps vertical
 * rotation.
 */
using Scripts.Behavior;
using UnityEngine;

public class FrogBehavior : AnimalBehavior
{
    protected override void InitializeValue()
    {
        gameObject.tag = "Model";

        rb.useGravity = true;
        rb.collisionDetectionMode = CollisionDetectionMode.Discrete;
        rb.interpolation = RigidbodyInterpolation.None;
        rb.constraints = RigidbodyConstraints.FreezeRotation;
        rb.mass = 10;

        modelRot = this.transform.localRotation;
        // At 1.8 this is the smallest scale of the animals here, and it also shrinks the collider
        // values below.
        this.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);

        modelCollider.center = new Vector3(0.0f, 0f, 0f);
        modelCollider.radius = 0.05f;
        modelCollider.height = 0.2f;
        modelCollider.direction = 2;

        moveSpeedMin = 0.2f;
        moveSpeedMax = 0.3f;

        // y = 0 - 0.2 / 2 = -0.1.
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
