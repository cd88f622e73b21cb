/*
 * Moves a name label to the screen position of a world target, plus an offset, every frame, and
 * destroys the label after the target it was given is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModelUIName : MonoBehaviour
{
    [HideInInspector]
    public Transform target;
    [HideInInspector]
    public Text txtTargetName;
    public Vector3 offset;

    private Camera camera;
    private bool acquiredTarget;

    void Awake()
    {
        txtTargetName = GetComponent<Text>();
        camera = Camera.main;
    }

    public void SetTarget(Transform target, string targetName)
    {
        this.target = target;
        txtTargetName.text = targetName;
        acquiredTarget = target != null;
    }
    void Update()
    {
        if (target != null)
        {
            FollowTarget();
        }
        // A label given a null target in SetTarget never destroys itself.
        if(acquiredTarget && target == null)
        {
            Destroy(gameObject);
        }
    }

    void FollowTarget()
    {
        txtTargetName.transform.position = camera.WorldToScreenPoint(target.position) + offset;
    }
}
