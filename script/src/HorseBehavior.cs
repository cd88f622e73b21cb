/*
 * Sets up a gravity-bound animal on the base behavior: InitializeValue fills in body, collider,
 * speed and flag values, and each Update runs the base step and then clamps vertical rotation.
 */
using Scripts.Behavior;
using UnityEngine;

public class HorseBehavior : AnimalBehavior
{
    protected override void InitializeValue()
    {
        gameObject.tag = "Model";

        rb.useGravity = true;
        rb.collisionDetectionMode = CollisionDetectionMode.Discrete;
        rb.interpolation = RigidbodyInterpolation.None;
        rb.constraints = RigidbodyConstraints.FreezeRotation;
        rb.mass = 40;

        this.transform.localScale = new Vector3(2.2f, 2.2f, 2.2f);

        // Reading this after the scale change gives the same value, since scale does not change
        // localRotation.
        modelRot = this.transform.localRotation;

        modelCollider.center = new Vector3(0.015f, -0.04f, 0.02f);
        modelCollider.radius = 0.07f;
        modelCollider.height = 0.3f;
        modelCollider.direction = 2;

        moveSpeedMin = 0.07f;
        moveSpeedMax = 0.12f;

        // y = -0.04 - 0.3 / 2 = -0.19.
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
