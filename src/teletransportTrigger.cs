/*
 * At Start, links a trigger child to the teletransport component on its parent.
 */
using UnityEngine;

public class teletransportTrigger : MonoBehaviour
{
	public teletransport pare;

	private void Start()
	{
		pare = transform.parent.GetComponent<teletransport>();
	}
}
