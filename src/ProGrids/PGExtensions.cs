using UnityEngine;

namespace ProGrids
{
	public static class PGExtensions
	{
		/// <summary>
        /// Evaluates to true if parameter 't' is in T[] array.
        /// </summary>
        public static bool Contains(this Transform[] t_arr, Transform t)
		{
			// Linear scan using Unity equality; an empty array gives false.
			for(int i = 0; i < t_arr.Length; i++)
			{
				if(t_arr[i] == t)
					return true;
			}
			return false;
		}
		
		/// <summary>
        /// Sum the values of each component in the vev3 (x + y + z)
        /// </summary>
		public static float Sum(this Vector3 v)
		{
			return v.x + v.y + v.z;
		}

         /// <summary>
        /// Whether or not a point is viewable by a camera (if it's in the camera's view frustum)
        /// </summary>
        public static bool InFrustum(this Camera cam, Vector3 point)
        {
            Vector3 viewportPos = cam.WorldToViewportPoint(point);

            // Viewport x and y must lie within 0 to 1; a negative z means the point is behind the
            // camera.
            return viewportPos.x >= 0 && viewportPos.x <= 1 && viewportPos.y >= 0 && viewportPos.y <= 1 && viewportPos.z >= 0;
        }
	}
}
