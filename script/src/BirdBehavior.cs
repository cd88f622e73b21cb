/*
 * Sets up a light animal with no gravity on the base behavior: InitializeValue fills in body,
 * collider, speed and flag values and also clears isAnim. Each Update runs the base step and then
 * LimitRotation, not the vertical clamp that most other animals here use.
 */
using Scripts.Behavior;
using UnityEngine;

public class BirdBehavior : AnimalBehavior
{
    protected override void InitializeValue()
    {
        gameObject.tag = "Model";

        // Gravity is off here; with it on, the body would fall, as nothing in these scripts holds
        // it up.
        rb.useGravity = false;
        rb.collisionDetectionMode = CollisionDetectionMode.Discrete;
        rb.interpolation = RigidbodyInterpolation.None;
        rb.constraints = RigidbodyConstraints.FreezeRotation;
        rb.mass = 10;

        modelRot = this.transform.localRotation;
        // Collider values are local, so the 3x scale makes radius 0.04 about 0.12 world units.
        this.transform.localScale = new Vector3(3f, 3f, 3f);

        modelCollider.center = new Vector3(0, 0, -0.02f);
        modelCollider.radius = 0.04f;
        modelCollider.height = 0.2f;
        modelCollider.direction = 2;

        moveSpeedMin = 0.6f;
        moveSpeedMax = 0.7f;

        // y = 0 - 0.2 / 2 = -0.1.
        rayPosition = new Vector3(modelCollider.center.x, modelCollider.center.y - modelCollider.height / 2, modelCollider.center.z);

        isEnterZone = false;
        isExit = false;
        isMoveable = false;
        isAnim = false;
    }

    protected override void Update()
    {
        base.Update();
        LimitRotation();
    }
}
