using UnityEngine;
/// <summary>
/// Тестовый класс для покатушек.
/// </summary>
public class CarArcade : MonoBehaviour
{
	public Transform centerOfMass;
	
	Transform inputTransmitter;
	
	void Start()
	{
	}
	
	void FixedUpdate()
	{
		// No input transmitter: control was taken away (SetPlayerControl(null) at the end of an online race).
		if (!inputTransmitter) return;
		//Сила движения двигателя при этом добавляется время
		rigidbody.AddRelativeForce( Vector3.forward * inputTransmitter.position.y * Time.deltaTime * 20.0f, ForceMode.VelocityChange );
		
		//Вращение на глобальную ось Y
		rigidbody.AddRelativeTorque( Vector3.up * inputTransmitter.position.x * Time.deltaTime * 10.0f, ForceMode.VelocityChange );
	}
 public void SetPlayerControl(Transform inputTrans) //Контроллер управления машиной
	{
		// The transmitter is sent SetMyCar with this car, so it can link back; null takes the
		// control away.
		inputTransmitter = inputTrans;
		if (inputTransmitter) inputTransmitter.SendMessage("SetMyCar", this.transform);
	}
	
	void OnGUI()
	{
		GUILayout.Label("<color=black>" + rigidbody.angularVelocity + "</color>");
	}
}
