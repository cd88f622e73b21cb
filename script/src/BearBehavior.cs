/*
 * Sets up a heavy, gravity-bound animal on the base behavior: InitializeValue fills in body,
 * collider, speed and flag values, and each Update runs the base step and then clamps vertical
 * rotation.
 */
using Scripts.Behavior;
using UnityEngine;
using UnityEngine.Events;

public class BearBehavior : AnimalBehavior
{
    protected override void InitializeValue()
    {
        gameObject.tag = "Model";

        rb.useGravity = true;
        rb.collisionDetectionMode = CollisionDetectionMode.Discrete;
        rb.interpolation = RigidbodyInterpolation.None;
        rb.constraints = RigidbodyConstraints.FreezeRotation;
        rb.mass = 500;

        modelRot = this.transform.localRotation;
        this.transform.localScale = new Vector3(2.1f, 2.1f, 2.1f);

        modelCollider.center = new Vector3(0, -0.015f, 0.02f);
        modelCollider.radius = 0.08f;
        modelCollider.height = 0.3f;
        // Direction 2 puts the capsule's long axis on local Z.
        modelCollider.direction = 2;

        moveSpeedMin = 0.1f;
        moveSpeedMax = 0.12f;

        // y = -0.015 - 0.3 / 2 = -0.165, which is half the collider height below its center.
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
