using UnityEngine;

/// <summary>
/// Tween helpers shared by the story screens: an alpha tween on an object and the delegate that calls a
/// screen's method with that object when the tween ends.
/// </summary>
public class TweenScript : MonoSingleton<TweenScript>
{
	/// <summary>
	/// Starts an alpha tween on obj from from to to over duration seconds after delay seconds.
	/// </summary>
	public TweenAlpha setTweenAlpha(GameObject obj, float delay, float duration, float from, float to)
	{
		TweenAlpha tweenAlpha = TweenAlpha.Begin(obj, duration, to);
		tweenAlpha.from = from;
		tweenAlpha.delay = delay;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
		return tweenAlpha;
	}

	/// <summary>
	/// A delegate that calls method(obj) on target.
	/// </summary>
	public EventDelegate setEventDelegate(GameObject obj, MonoBehaviour target, string method)
	{
		EventDelegate eventDelegate = new EventDelegate(target, method);
		eventDelegate.parameters[0].obj = obj;
		return eventDelegate;
	}
}
