/*
 * Scene singleton built around a fixed 800x480 reference screen. It converts mouse positions into
 * that space, scales immediate-mode GUI to the real screen and runs a timed slow-motion coroutine.
 * Static helpers cover colors, clock time, positions and child lookup. Awake destroys a duplicate
 * when an instance is already set, and OnApplicationQuit clears the static reference.
 */
using UnityEngine;
using System.Collections;
using System;

[ExecuteInEditMode]
public class Util : MonoBehaviour {

	static Util s_instance = null;
	public bool RunInBackGround = false;

	public Vector2 MAX_SCREENSIZE = new Vector2(800, 480);
	
	public Vector2 SCREENRATE = Vector2.zero;
	public int CurScreen_width;
	public int CurScreen_height;

	// 마우스 포지션
	public Vector2 m_vMousePos = Vector2.zero;

	public static Util Instance
	{
		get	{ 	return s_instance; }
	}

	void Awake()
	{
		if (s_instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		s_instance = (Util)FindObjectOfType(typeof(Util));

		if (s_instance == null)
		{
			Debug.LogError("an instance of is need in the scene, but ther is none.");
		}
		
		if (RunInBackGround) {
			Application.runInBackground = true;
		}
			
	}

	void OnApplicationQuit()
	{
		s_instance = null;
	}
	
	public static float yieldTime = 0.03f;
	public Vector2 GetMousePosition()
	{
		return m_vMousePos;
	}

	public void UpdateMousePosition()
	{
		// Scales real pixels into the reference size and flips y, since Input uses a bottom-left
		// origin; on a 1600x960 screen, a mouse at (400, 960) becomes (200, 0).
		Vector2 rate = new Vector2(MAX_SCREENSIZE.x / Screen.width, MAX_SCREENSIZE.y / Screen.height); 
		m_vMousePos = new Vector2(Input.mousePosition.x * rate.x , (Screen.height - Input.mousePosition.y) * rate.y );
	}

	public Rect GetCenterScreen(float w, float h)
	{
		// Centers a w by h rect in the reference space, e.g. 200x100 gives (300, 190, 200, 100).
		return new Rect(MAX_SCREENSIZE.x * 0.5f - w * 0.5f, MAX_SCREENSIZE.y * 0.5f - h * 0.5f, w, h);
	}

	public void SetChangeScreen()
	{
		// Screen이 변경되었는지 확인해서 SCREENRATE를 셋한다.
		int nScreen_width = Screen.width;
		int nScreen_height = Screen.height;
		
		// The rate is rebuilt only when the size changes; the zero-initialized width and height
		// make the first call compute it, e.g. 1600x960 gives (2, 2).
		if(nScreen_width != CurScreen_width || nScreen_height != CurScreen_height)
		{
			CurScreen_width = nScreen_width;
			CurScreen_height = nScreen_height;
			
			SCREENRATE = new Vector2(nScreen_width / MAX_SCREENSIZE.x, nScreen_height / MAX_SCREENSIZE.y);
		}
		
		if(SCREENRATE.x != 1.0f || SCREENRATE.y != 1.0f)
		{
			// This alters GUI.matrix, so it must run inside OnGUI before drawing.
			GUIUtility.ScaleAroundPivot(SCREENRATE, Vector2.zero);
		}
	}

	
	public IEnumerator TimeEventPause(float ScaleFactor, float ResumeTime)
	{
		Time.timeScale = 1.0f ;
		Time.timeScale = ScaleFactor ;
	    
		// Real time keeps counting while timeScale is low or zero, so the pause ends after
		// ResumeTime real seconds and timeScale returns to 1.
		float StartTime = Time.realtimeSinceStartup ;

		while(true)
		{
	        if(Time.realtimeSinceStartup >= StartTime + ResumeTime)
			{
				Time.timeScale = 1.0f ;
				break ;
	        }
	        yield return null ;
	    }   
	}

	/// <summary>
	/// R G B Color로 바로 바꾸자... Fuck.
	/// </summary>
	public static Color Convert_Color(int r, int g, int b)
	{
		// Alpha is always 1; e.g. (255, 51, 0) gives (1, 0.2, 0).
		return new Color(r/255.0f, g/255.0f, b/255.0f, 1.0f);
	}

	public static Int64 GetClientTime()
	{
		// Local clock ticks since year 1 become whole seconds, rounded to nearest by Convert.
		TimeSpan span = new TimeSpan(System.DateTime.Now.Ticks);
		return Convert.ToInt64(span.TotalSeconds);
	}
	
	// 포지션의 x 값만 set
	public static void SetX(ref Transform transform, float x)
	{
		transform.position = new Vector3(x, transform.position.y, transform.position.z);
	}

	// 포지션의 y 값만 set
	public static void SetY(ref Transform transform, float y)
	{
		transform.position = new Vector3(transform.position.x, y, transform.position.z);
	}

	// 포지션의 z 값만 set
	public static void SetZ(ref Transform transform, float z)
	{
		transform.position = new Vector3(transform.position.x, transform.position.y, z);
	}

	static public T GetSafeComponent<T>(GameObject obj) where T : MonoBehaviour
	{
		T comp = obj.GetComponent<T>();
		if (comp == null)
		{
			Debug.LogError("Expected to find component of type " + typeof(T) + " but found none", obj);
		}
		return comp;
	}

	// find child
	static public GameObject FindInChildren(GameObject go, string name)
	{
		Transform[] ts = go.GetComponentsInChildren<Transform>(true) ;
		foreach (Transform t in ts) { 
			
			if ( t.gameObject.name == name)
				return t.gameObject ;
		}
		
		return null;
	}

	static internal void SetActive(GameObject obj, bool state)
	{
		obj.SetActive(state);
	}
	
	static internal bool GetActive(GameObject obj)
	{
		return obj.activeInHierarchy;
	}
	
	static internal void SetActiveRecursively(GameObject rootObject, bool active)
	{
		rootObject.SetActive(active);
		
		foreach (Transform child in rootObject.GetComponentsInChildren<Transform>(true))
		{
			child.gameObject.SetActive(active);
		}
	}
	
}
