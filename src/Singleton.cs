/*
 * Provides two singleton bases. UnitySingleton serves MonoBehaviour components: it finds one in
 * the scene or creates one on a hidden object, and keeps it across scene loads. Singleton serves
 * plain classes, creating them lazily with new T() under a lock. HttpHelper uses Singleton.
 */
using UnityEngine;   
  
/// <summary>  
/// Class inherits UnitySingleton provides a singleton that only works when playing.  
/// 并没有实现析构单例的方法，使用时，mono逻辑类单例，后置允许析构。
/// </summary>  
public class UnitySingleton<T> : MonoBehaviour where T :Component
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
               // The scene is searched first; only when no T exists is a hidden object created
               // that is neither saved nor unloaded.
               _instance = FindObjectOfType(typeof(T)) as T;
                if (_instance == null)
                {
                    GameObject tempObj = new GameObject();
                    tempObj.hideFlags = HideFlags.HideAndDontSave;
                    _instance = (T)tempObj.AddComponent(typeof(T));
                }
            }

            return _instance;
        }
    }

    public virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);

        // The first component to wake becomes the instance; any later duplicate destroys its own
        // GameObject.
        if (_instance == null)
        {
            _instance = this as T;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}

/// <summary>  
/// Make it threadsafe.  
/// 线程安全的单例
/// </summary>  
public abstract class Singleton<T> where T : new()
{
    private static T _instance;
    private static object _lock = new object();
    /// <summary>  
    /// 如果继承Singleton的类，没有private的构造方法，如果new  会自动掉用无参的构造方法。  
    /// </summary>  
    protected Singleton()
    { 

    }
    public static T Instance
    {
        get
        {
            if (_instance == null)//双if+lock,保安程序，目的是为了第一个线程进行访问的时候,再进行后来者的拦截(为了性能考虑).  
            {
                lock (_lock)//为了防止同时有线程进来，导致程序出现偏差.  
                {
                    if (_instance == null)
                    {
                        // The where T : new() constraint means T needs a public parameterless
                        // constructor for this line.
                        _instance = new T();
                    }
                }
            }
            return _instance;
        }
    }
}
