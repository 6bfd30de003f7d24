using System.Linq;
using UnityEngine;

namespace Game.Classes.Path
{
	/// <summary>
	/// A route found in PathData: the path points after the start point, up to the target's own
	/// point, and the positions to walk. Empty when no route was found.
	/// </summary>
	public class Path
	{
		public PathPoint[] points = new PathPoint[0];
		public Vector3[] walkPoints = new Vector3[0];

		public void InitWalkpoints()
		{
			walkPoints = points.Select(x => x.transform.position).ToArray();
		}

		public bool IsValid()
		{
			return walkPoints != null && walkPoints.Length > 0;
		}

		public bool IsBlocked()
		{
			return GetBlockerObject() != null;
		}

		/// <summary>
		/// The first object linked to a point before the target's own, or null when the way is open.
		/// </summary>
		public GameObject GetBlockerObject()
		{
			for (int i = 0; i < points.Length - 1; i++)
			{
				if (points[i].GetObjectCount() > 0)
				{
					return points[i].GetObject();
				}
			}
			return null;
		}

		/// <summary>
		/// The point at a walk position (x and y within 0.01), or null for a position that was
		/// moved onto an entry point.
		/// </summary>
		public PathPoint GetPoint(Vector3 position)
		{
			for (int i = 0; i < points.Length; i++)
			{
				if (Vector2.Distance(points[i].transform.position, position) < 0.01f)
				{
					return points[i];
				}
			}
			return null;
		}
	}
}
