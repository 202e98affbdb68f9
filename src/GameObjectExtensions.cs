/*
 * Sets a named layer on an object and all its descendants, inactive ones included; a null object
 * is left alone.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static void SetLayerRecursively(this GameObject gameObject, string layerName)
    {
        int layerID = LayerMask.NameToLayer(layerName);

        if (gameObject == null)
            return;

        foreach (Transform trans in gameObject.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layerID;
        }
    }

}
