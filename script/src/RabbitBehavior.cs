/*
 * Sets up a gravity-bound animal on the base behavior: InitializeValue fills in body, collider,
 * speed and flag values, and each Update runs the base step and then clamps vertical rotation.
 */
using Scripts.Behavior;
using UnityEngine;

public class RabbitBehavior : AnimalBehavior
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
        this.transform.localScale = new Vector3(2.3f, 2.3f, 2.3f);

        modelCollider.center = new Vector3(0.0f, 0.01f, -0.02f);
        modelCollider.radius = 0.05f;
        // At 0.15 this is the shortest capsule height of the animals here.
        modelCollider.height = 0.15f;
        modelCollider.direction = 2;

        moveSpeedMin = 0.1f;
        moveSpeedMax = 0.2f;

        // This offset uses a third of the height: y = 0.01 - 0.15 / 3 = -0.04.
        rayPosition = new Vector3(modelCollider.center.x, modelCollider.center.y - modelCollider.height / 3, modelCollider.center.z);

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
