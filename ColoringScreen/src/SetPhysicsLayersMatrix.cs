/*
 * On Awake, turns off physics collisions between two objects that are both on layer 2.
 */
using UnityEngine;

public class SetPhysicsLayersMatrix : MonoBehaviour
{
    void Awake()
    {
        Physics.IgnoreLayerCollision(2, 2, true);
    }
}
