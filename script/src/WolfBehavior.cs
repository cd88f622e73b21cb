/*
 * Sets up a gravity-bound animal on the base behavior: InitializeValue fills in body, collider,
 * speed and flag values, and each Update runs the base step and then clamps vertical rotation.
 */
using Scripts.Behavior;
using UnityEngine;

public class WolfBehavior : AnimalBehavior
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
        this.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);

        modelCollider.center = new Vector3(0.01f, -0.03f, 0f);
        modelCollider.radius = 0.06f;
        // Collider values are local, so the 2.5 scale makes height 0.33 about 0.825 world units.
        modelCollider.height = 0.33f;
        modelCollider.direction = 2;

        moveSpeedMin = 0.08f;
        moveSpeedMax = 0.12f;

        // This offset uses a third of the height: y = -0.03 - 0.33 / 3 = -0.14.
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
