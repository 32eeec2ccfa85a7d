using UnityEngine;

/// <summary>
/// Whether this peer leaves out hosts that need NAT punchthrough.
/// </summary>
public class natTester : MonoBehaviour
{
	// Set when this peer cannot reach hosts behind NAT; the server list and quickplay then skip
	// hosts that use NAT.
	[System.NonSerialized]
	public static bool filterNATHosts;
}
