/*
 * Calls AndroidImmersiveModeManagerInternal.DisableUI over and over while the object is active,
 * waiting on a one-second Timer between calls, from enable until disable.
 */
using UnityEngine;
using System.Collections;
using Sticky.Utils;

namespace Uncle
{
	public class AndroidImmersiveModeManager : MonoBehaviour
	{
		protected void OnEnable()
		{
			StartCoroutine("SlowUpdate");
		}

		protected void OnDisable()
		{
			StopCoroutine("SlowUpdate");
		}

		protected IEnumerator SlowUpdate()
		{
			while (gameObject.activeInHierarchy)
			{
				AndroidImmersiveModeManagerInternal.DisableUI();
				
				var t = new Timer(1.0f, true);
				
				while (t)
				{
					yield return null;	
				}
			}
		}
	}
}
