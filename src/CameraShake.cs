using System.Collections;
using UnityEngine;

//흔들릴 설정을 하고 흔드는 동작을 한다.
public class CameraShake:MonoBehaviour
{
	Vector3 myLocalPosition = Vector3.zero;
	
	void Start()
	{
		myLocalPosition = this.transform.localPosition;
	}
	
	/*
	 * Spell에 의해 카메라가 흔들리게 만든다.
	*/
	public void PlayCameraShake()
	{
 		// Reset first, since a shake cut off by StopAllCoroutines never reaches its own reset at
 		// the end.
 		this.transform.localPosition = myLocalPosition;
		
		// 이전에 돌던 코루틴이 있으면 새로 만들어 줄 필요가 있다. 
		StopAllCoroutines();	
		
		//지속시간, 진동세기 로 카메라흔들림을 만든다.
		StartCoroutine(CameraShakeProcess(2.0f, 2.0f));
	}

	//카메라를 흔들리게 만든다.
	IEnumerator CameraShakeProcess(float shakeTime, float shakeSense)
	{
		float elapsedTime = 0;
		while(elapsedTime < shakeTime)
		{
			elapsedTime += Time.deltaTime;
			
			Vector3 pos = Vector3.zero;
			// Each axis gets an offset within plus or minus shakeSense, so up to 2 units with the
			// call above.
			pos.x = Random.Range(-shakeSense, shakeSense);
			pos.y = Random.Range(-shakeSense, shakeSense);
			pos.z = Random.Range(-shakeSense, shakeSense);

			this.transform.localPosition = myLocalPosition + pos;
			yield return new WaitForEndOfFrame();
		}			
		
		this.transform.localPosition = myLocalPosition;
	}
}
