using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// The missions of the scene.
	/// </summary>
	public class MissionSystem : MonoBehaviour
	{
		[SerializeField]
		private bool tutorialInProgress;

		public bool TutorialInProgress
		{
			get { return tutorialInProgress; }
		}
	}
}
