/*
 * Holds the values KnifeThrower copies onto every knife it spawns.
 */
using UnityEngine;

[System.Serializable]
public class KnifeSettings
{
    public LayerMask layerMask;
    public float speed;
    public float bounceSpeed;
}
