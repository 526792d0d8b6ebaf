/*
 * Provides two singleton bases and handler bases for UI messages. MonoSingleton finds or creates
 * its component on first Instance access and destroys later duplicates in Awake.
 * tallaDexSingleTone only exposes an instance registered in Awake and clears it on disable or
 * destroy. The EventManager classes give empty virtual handlers named after the messages
 * ClickEventReceiver sends, so a subclass overrides only the ones it needs.
 */
using UnityEngine;


//상속받는 클래스에서 멤버함수로 구현하여 이벤트를 처리한다.
public class EventManager : MonoBehaviour
{
	public virtual void OnCreate(GameObject gui) {}
	public virtual void OnClick(GameObject gui) {}
	public virtual void OnPress(GameObject gui) {}
	public virtual void OnRelease(GameObject gui) {}
	public virtual void OnActivate(GameObject gui) {}
}


//싱글톤 클래스
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	protected static T m_Instance = null;
	
	public static T Instance
	{
		get
		{
			if(m_Instance == null)
			{
				// Lookup order: first an existing T in the scene, otherwise a new GameObject named
				// after the type with T added; Init then runs on whichever one was chosen.
				m_Instance = FindObjectOfType(typeof(T)) as T;
				if (m_Instance == null)
				{
					Debug.LogWarning("No instance of " + typeof(T).ToString() + ", a temporary one is created.");
					
					m_Instance = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();
					if( m_Instance == null)
					{
						Debug.LogError("Problem during the creation of " + typeof(T).ToString());
					}							
				}
				m_Instance.Init();
			}
			return m_Instance;
		}		
	}

	void Awake()
	{
		if(m_Instance == null)
		{
			m_Instance = this as T;
		}else if(m_Instance != (this as T))
		{
			Destroy(gameObject);
			return;
		}

		Init();
	}

	public virtual void OnApplicationQuit()
	{
		// Clearing the static field makes the next Instance access search or create again rather
		// than hold on to a destroyed object.
		m_Instance = null;
	}

	public virtual void Init()
	{

	}
}



//MonoSingleton의 다른 이름 (TimeEventManager)
public abstract class Singleton<T> : MonoSingleton<T> where T : MonoSingleton<T>
{
}



public class EventManagerSingleTone<T> : tallaDexSingleTone<T> where T : tallaDexSingleTone<T>
{
	public virtual void OnCreate(GameObject gui) {}
	public virtual void OnClick(GameObject gui) {}
	public virtual void OnPress(GameObject gui) {}
	public virtual void OnRelease(GameObject gui) {}
	public virtual void OnActivate(GameObject gui) {}
}


public class tallaDexSingleTone<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T s_instance = null;
	
	public static T Instance
	{
		get
		{
			return s_instance;
		}
	}
	
	protected virtual void Awake()
	{
		if( s_instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		s_instance = (T)FindObjectOfType(typeof(T));
		if( s_instance == null)
		{
			Debug.LogError("an instance of " + typeof(T) + "is need in the scene, but ther is none.");
		}
	}
	
	protected virtual void OnDisable()
	{
		if(s_instance == this)
		{
			s_instance = null;
		}
	}
	
	protected virtual void OnDestroy()
	{
		if(s_instance == this)
		{
			s_instance = null;
		}
	}
}
