using UnityEngine;

/// <summary>
/// Skull Drive Car Synchronisation Script
/// 
/// In the case of online play, a CarSynch script is present to
/// handle the cars position and physics state for all remote
/// clients. Server players will have an Authoritative CarSynch
/// that taks the position of the CarPhys script on their PC
/// and transmits it to remote clients. Remote clients will
/// have a ClientOnly CarSynch that takes the position received
/// and applies it with the correct physics.
/// </summary>
[RequireComponent(typeof(NetworkView))]
public class CarSynch : MonoBehaviour
{
	void Start()
	{
		// Offline play has no peer, so the script turns itself off.
		if (!Network.isClient && !Network.isServer)
			enabled = false;
		
	}

	/// <summary>
	/// An RPC, so the chosen texture index can reach every copy of this car.
	/// </summary>
	[RPC]
	public void SetTexture( int texNum )
	{
		GetComponentInChildren<TextureChanger>().SetTexture(texNum);
	}

	/// <summary>
	/// The same Serialize calls write on the sender and read on the receiver, so pos, vel, rot must
	/// stay in this order. When writing, the locals hold the rigidbody state.
	/// </summary>
	void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		Vector3 pos					= rigidbody.position;
		Vector3 vel					= rigidbody.velocity;
		Quaternion rot				= rigidbody.rotation;

		stream.Serialize(ref pos);
		stream.Serialize(ref vel);
		stream.Serialize(ref rot);		

		// Kinematic bodies ignore received state.
		if(stream.isReading && !rigidbody.isKinematic)
		{
			rigidbody.MovePosition(pos);
			rigidbody.velocity		= vel;
			rigidbody.MoveRotation(rot);
		}
	}
}
