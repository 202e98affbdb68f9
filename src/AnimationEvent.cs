/*
 * Lets an animation event pick a configured target object and method name by index and send that
 * message to the target, skipping empty slots and unset targets.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationEvent : MonoBehaviour
{
    [System.Serializable]
    public class CallFunction
    {
        public GameObject functionGameObject;
        public string functionName;
    }

    public List<CallFunction> functions;

    public void TriggerFunction(int index)
    {
        if (functions[index] != null)
        {
            if (functions[index].functionGameObject != null)
            {
                functions[index].functionGameObject.SendMessage(functions[index].functionName);
            }
        }
        
    }
}
