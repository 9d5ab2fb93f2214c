/*
 * Rotates the object in local space each frame by current_speed read as Euler degrees. The speed
 * setter caches the matching quaternion, and Awake sends the serialized value through it. The step
 * is per frame: (0,0,1) turns 1 degree a frame, 60 a second at 60 fps.
 */
using UnityEngine;

namespace Prototype {
	public class EndlessRotation : MonoBehaviour {
		Quaternion rotate_per_frame;

		[SerializeField]
		Vector3 current_speed = Vector3.forward;

		private void Awake(){
			speed = current_speed;
		}

		void Update(){
			transform.localRotation *= rotate_per_frame;
		}

		public Vector3 speed{
			set{
				current_speed = value;
				rotate_per_frame = Quaternion.Euler(current_speed);
			}

			get{
				return current_speed;
			}
		}
	}
}
