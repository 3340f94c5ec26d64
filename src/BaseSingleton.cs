/*
 * Gives each MonoBehaviour subclass one shared instance: the first Instance read finds an existing
 * component in the scene, or else creates a new GameObject holding one, and caches it.
 */
using LitJson;
using UnityEngine;

public class BaseSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType(typeof(T)) as T;

                if (instance == null)
                {
                    GameObject obj = new GameObject(typeof(T).ToString());

                    instance = obj.AddComponent(typeof(T)) as T;
                }
            }

            return instance;
        }
    }

    public virtual void Init()
    {

    }
}
