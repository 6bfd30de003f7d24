/*
 * Given a Hashtable holding a mover, puts the mover at its next point's position at once and skips
 * that point; does nothing when no next point exists.
 */
using UnityEngine;
using System.Collections;

namespace Game.Classes
{
    public class PathPointTeleporter : MapEntity
    {
        public void OnPathCompleted(Hashtable data)
        {
            var mover = data["mover"] as Mover;
            var point = data["point"] as PathPoint;
            if (mover.GetNextPoint()!= null)
            {
                mover.transform.position = mover.GetNextPoint().GetPosition();
                mover.SkipPoint();
            }
        }
    }
}
