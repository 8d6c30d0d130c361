/*
 * Instantiates the assigned prefab through ContextService once in Start, after logging a warning
 * tied to this component.
 */
using UnityEngine;

namespace Uncle
{
	public class SpawnOnStartup : MonoBehaviour
	{
		[SerializeField]
		private GameObject prefab;

		protected void Start()
		{
			Debug.LogWarning("The SpawnOnStartup script needs to be replaced with a more permanent solution ASAP.", this);

            ContextService.Instantiate(prefab);
		}
	}
}
