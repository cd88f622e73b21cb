/*
 * Sets up a gravity-bound animal on the base behavior: InitializeValue fills in body, collider,
 * speed and flag values, and each Update runs the base step and then clamps vertical rotation.
 */
using Scripts.Behavior;
using UnityEngine;

public class LeopardBehavior : AnimalBehavior
{
    protected override void InitializeValue()
    {
        gameObject.tag = "Model";

        rb.useGravity = true;
        rb.collisionDetectionMode = CollisionDetectionMode.Discrete;
        rb.interpolation = RigidbodyInterpolation.None;
        rb.constraints = RigidbodyConstraints.FreezeRotation;
        rb.mass = 30;

        modelRot = this.transform.localRotation;
        this.transform.localScale = new Vector3(3f, 3f, 3f);

        modelCollider.center = new Vector3(0.0f, -0.015f, 0f);
        modelCollider.radius = 0.06f;
        modelCollider.height = 0.3f;
        modelCollider.direction = 2;

        moveSpeedMin = 0.15f;
        moveSpeedMax = 0.2f;

        // This offset uses a third of the height, not half: y = -0.015 - 0.3 / 3 = -0.115.
        rayPosition = new Vector3(modelCollider.center.x, modelCollider.center.y - modelCollider.height / 3, modelCollider.center.z);

        isEnterZone = false;
        isExit = false;
        // These flags are reset on every run of this method, whatever values they held before.
        isMoveable = false;
    }

    protected override void Update()
    {
        base.Update();
        ClampVerticalRotation();
    }
}
