/*
 * Sets up a gravity-bound animal on the base behavior: InitializeValue fills in body, collider,
 * speed and flag values, and each Update runs the base step and then clamps vertical rotation.
 */
using Scripts.Behavior;
using UnityEngine;

public class GoatBehavior : AnimalBehavior
{
    protected override void InitializeValue()
    {
        gameObject.tag = "Model";

        rb.useGravity = true;
        rb.collisionDetectionMode = CollisionDetectionMode.Discrete;
        // With no interpolation, the body is drawn at its physics-step positions with no smoothing
        // between steps.
        rb.interpolation = RigidbodyInterpolation.None;
        rb.constraints = RigidbodyConstraints.FreezeRotation;
        rb.mass = 20;

        modelRot = this.transform.localRotation;
        this.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);

        modelCollider.center = new Vector3(0.0f, -0.03f, 0.02f);
        modelCollider.radius = 0.06f;
        modelCollider.height = 0.25f;
        modelCollider.direction = 2;

        moveSpeedMin = 0.1f;
        moveSpeedMax = 0.15f;

        // y = -0.03 - 0.25 / 2 = -0.155.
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
