// Stand-in for the Spine runtime: a skeleton animation whose skeleton only keeps the name of its skin.
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour {
	public Spine.Skeleton skeleton = new Spine.Skeleton ();
}

namespace Spine {
	public class Skeleton {
		public string skin;

		public void SetSkin (string name){
			skin = name;
		}
	}
}
