using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads prefabs from Resources and places an instance under a parent, handing it back through a
/// callback.
/// </summary>
public class ResourceManager : Manager
{
    public class ResourceObject
    {
        public string path;
        public Transform parent;
        public float scale;
        public Vector3 position;
        public GameObject resource;
        public Action<ResourceObject> callback;
    }

    public static ResourceManager Instance { get; private set; }

    public override void Initialize()
    {
        ResourceManager.Instance = this;
    }

    /// <summary>
    /// Instantiates the prefab at path under parent at the given local scale and position. With
    /// loadAsync true the load runs on the next frame, so the callback comes after this call returns.
    /// </summary>
    public void GetResource(string path, Transform parent, float scale, Vector3 position, bool loadAsync, Action<ResourceObject> callback)
    {
        ResourceObject resourceObject = new ResourceObject();
        resourceObject.path = path;
        resourceObject.parent = parent;
        resourceObject.scale = scale;
        resourceObject.position = position;
        resourceObject.callback = callback;

        if (loadAsync)
        {
            StartCoroutine(LoadNextFrame(resourceObject));
        }
        else
        {
            Load(resourceObject);
        }
    }

    IEnumerator LoadNextFrame(ResourceObject resourceObject)
    {
        yield return null;
        Load(resourceObject);
    }

    void Load(ResourceObject resourceObject)
    {
        GameObject instance = Instantiate(Resources.Load(resourceObject.path, typeof(GameObject))) as GameObject;
        instance.transform.SetParent(resourceObject.parent);
        instance.transform.localPosition = resourceObject.position;
        instance.transform.localScale = Vector3.one * resourceObject.scale;
        instance.SetActive(true);

        resourceObject.resource = instance;
        resourceObject.callback(resourceObject);
    }

    /// <summary>
    /// Destroys the instance; unloadUnusedAssets also frees the assets nothing uses any more, which
    /// callers about to load again skip.
    /// </summary>
    public void ResetResource(ResourceObject resourceObject, bool unloadUnusedAssets = true)
    {
        Destroy(resourceObject.resource);
        resourceObject.resource = null;

        if (unloadUnusedAssets)
        {
            Resources.UnloadUnusedAssets();
        }
    }
}
