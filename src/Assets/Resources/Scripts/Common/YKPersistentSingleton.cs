/*
 * Gives one shared T that survives scene loads; Instance finds or creates it, and Awake keeps the
 * first copy and destroys later ones.
 */
using UnityEngine;

// 泛型持久对象（单例）
// instance = 实例化
public class YKPersistentSingleton<T> : MonoBehaviour where T : Component
{
    protected static T sm_instance = null;

    public static T Instance
    {
        get
        {
            if (sm_instance == null)
            {
                sm_instance = FindObjectOfType<T>();
                if (sm_instance == null)
                {
                    GameObject obj = new GameObject();
                    // Assigns nothing here; relies on the new component's Awake setting
                    // sm_instance during AddComponent.
                    obj.AddComponent<T>();
                }
            }

            return sm_instance;
        }
    }

    protected virtual void Awake()
    {
        if (sm_instance == null)
        {
            sm_instance = this as T;
            DontDestroyOnLoad(transform.gameObject);
        }
        else
        {
            if (this != sm_instance)
                Destroy(gameObject);
        }
    }
}
