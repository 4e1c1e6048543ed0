/*
 * Gives scene components a static Instance, found with FindObjectOfType on first use and cached
 * afterwards. Singleton returns null when no such object exists, while SingletonPrefab throws.
 * Both search again once the cached object is destroyed, since a destroyed Unity object compares
 * equal to null.
 */
using UnityEngine;
using System;
using CyneVik;

public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{

    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)

                instance = FindObjectOfType<T>();

            return instance;

        }
    }
}
public abstract class SingletonPrefab<T> : MonoBehaviour where T : MonoBehaviour
{

    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
				instance = FindObjectOfType<T>();
                
                if (instance == null)
                {
                  
                    throw new Exception("In scene is not instance of" + typeof(T));
                }

            }

            return instance;

        }
    }

    /// <summary>
    /// Virtual so subclasses can extend it; SoundManager and MusicManager call base.Awake first.
    /// </summary>
    protected virtual void Awake()
    {

    }
}
