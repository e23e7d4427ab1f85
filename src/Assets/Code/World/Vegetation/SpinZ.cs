using UnityEngine;

//component for spinning an object around its Z axis at a constant rate
[AddComponentMenu("Effects/Spin on Z")]
public class SpinZ : MonoBehaviour {

	//declare public variables
	public float m_spinRate;

	//ran once per frame
	protected void Update () {
		transform.localEulerAngles = transform.localEulerAngles + Vector3.forward * m_spinRate * Time.deltaTime;
	}
}
