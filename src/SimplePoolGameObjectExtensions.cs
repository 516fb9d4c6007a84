/*
 * Lets a GameObject return itself to SimplePool by calling go.Despawn().
 */
using UnityEngine;

public static class SimplePoolGameObjectExtensions
{
    public static void Despawn(this GameObject go)
    {
        SimplePool.Despawn(go);
    }
}
