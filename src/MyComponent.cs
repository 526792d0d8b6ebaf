/*
 * On start, appends a line with MyName and JustSomething to the text of the object named "GUI
 * Text".
 */
using UnityEngine;

public class MyComponent : MonoBehaviour {
    public int JustSomething;
    public string MyName;

	// Use this for initialization
	void Start () {
        GUIText GUIT = GameObject.Find("GUI Text").GetComponent<GUIText>();
        string t = GUIT.text;
        GUIT.text = t + "\nComponent started! " + MyName + " [" + JustSomething + "]";
	}
}
