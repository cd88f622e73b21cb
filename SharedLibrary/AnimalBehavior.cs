using System.Collections;
using UnityEngine;

namespace Scripts.Behavior
{
    /// <summary>
    /// Shared behaviour of the theme's animals: each subclass sets its body, collider, scale and
    /// speeds in InitializeValue, and the animal then walks forward until it is sent off.
    /// </summary>
    public abstract class AnimalBehavior : MonoBehaviour, IAnimal
    {
        // Pitch and roll a bird may keep, in degrees either way.
        const float MaxTilt = 30f;
        // Seconds an animal walks on after it is sent off, before it is destroyed.
        const float ExitDuration = 2f;

        protected Rigidbody rb;
        protected CapsuleCollider modelCollider;
        protected Quaternion modelRot;
        protected float moveSpeedMin;
        protected float moveSpeedMax;
        protected float moveSpeed;
        protected Vector3 rayPosition;
        protected bool isEnterZone;
        protected bool isExit;
        protected bool isMoveable;
        protected bool isAnim;

        protected abstract void InitializeValue();

        protected virtual void OnEnable()
        {
            rb = GetComponent<Rigidbody>();
            if (rb == null) rb = gameObject.AddComponent<Rigidbody>();
            modelCollider = GetComponent<CapsuleCollider>();
            if (modelCollider == null) modelCollider = gameObject.AddComponent<CapsuleCollider>();

            InitializeValue();
            moveSpeed = Random.Range(moveSpeedMin, moveSpeedMax);
        }

        protected virtual void Start()
        {
            isMoveable = true;
        }

        protected virtual void Update()
        {
            if (isMoveable)
            {
                transform.position += transform.forward * moveSpeed * Time.deltaTime;
            }
        }

        /// <summary>
        /// Keeps the animal upright: pitch and roll go back to the starting pose, only the heading
        /// stays.
        /// </summary>
        protected void ClampVerticalRotation()
        {
            var start = modelRot.eulerAngles;
            transform.localRotation = Quaternion.Euler(start.x, transform.localEulerAngles.y, start.z);
        }

        /// <summary>
        /// Bounds pitch and roll to MaxTilt either way, leaving the heading free.
        /// </summary>
        protected void LimitRotation()
        {
            var angles = transform.localEulerAngles;
            transform.localRotation = Quaternion.Euler(Bound(angles.x), angles.y, Bound(angles.z));
        }

        static float Bound(float angle)
        {
            return Mathf.Clamp(angle > 180f ? angle - 360f : angle, -MaxTilt, MaxTilt);
        }

        public void MoveOutOfScene(float countDown)
        {
            StartCoroutine(C_MoveOutOfScene(countDown));
        }

        IEnumerator C_MoveOutOfScene(float countDown)
        {
            yield return new WaitForSeconds(countDown);
            isExit = true;
            isMoveable = true;
            Destroy(gameObject, ExitDuration);
        }
    }
}
