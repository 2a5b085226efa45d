// Stand-in for the third-party vehicle camera asset: only the members that LevelManager sets.
using UnityEngine;

namespace EVP
{
	public class VehicleCameraController : MonoBehaviour
	{
		public	Transform	target;
		public	AttachSettings	attachTo = new AttachSettings ();

		public class AttachSettings
		{
			public	Transform	attachTarget;
		}
	}
}
