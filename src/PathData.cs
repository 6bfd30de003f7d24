/*
 * Caches the PathPoints under this object and finds routes over their links. A search resets every
 * searchWeight to -1, floods costs outward from the start point, then walks from the goal to ever
 * lower-weighted neighbours and reverses that chain into a Path. Endpoints may be points,
 * positions (nearest point) or GameObjects (the point linked to the object, else the nearest).
 * SearchPathAdvanced also moves the route's tail onto an entry point of the target.
 */
using System.Linq;
using Game;
using UnityEngine;
using UniRx;
using Game.Classes.Path;
using Game.Services;

[ExecuteInEditMode]
public class PathData : MonoBehaviour
{
    /// <summary>
    /// Filled once in Awake, so points added later are not searched.
    /// </summary>
    PathPoint[] innerPoints;

    public void Awake()
    {
        innerPoints = transform.GetComponentsInChildren<PathPoint>();
    }

    public int GetPathCount()
    {
        // Counts direct children only, which can differ from innerPoints, as
        // GetComponentsInChildren also takes this object and deeper descendants.
        return transform.childCount;
    }

    public void RemoveObjectLink(GameObject target)
    {
        foreach (var pathPoint in innerPoints)
        {
            if (pathPoint.HaveObjectLink(target))
                pathPoint.RemoveObjectLink(target);
        }
    }

    public PathPoint[] GetAnnouncedPoints(GameObject obj)
    {
        return innerPoints.Where(x=>x.HaveObjectWeakLink(obj)).ToArray();
    }

    public Game.Classes.Path.Path SearchPathAdvanced(GameObject from, GameObject to,int entryIndex = 0)
    {
        var fromPoint = GetBestPointFor(from);
        var toPoint = GetBestPointFor(to);
        var result =  SearchPath(fromPoint, toPoint);
        if (result.IsValid())
        {
            if (result.walkPoints.Length > 1)
            {
                // A negative entryIndex asks for a choice: when more than one of entries 0 to 3
                // exists, the one nearest the route's last walk point wins.
                if (entryIndex < 0)
                {
                    int count = 0;
                    for (int i = 0; i < 4; i++)
                    {
                        if(to.HaveEntryPoint(i))
                            count++;
                    } 
                    if (count > 1)
                    {
                        entryIndex = 0;
                        var distance = Vector2.Distance(to.GetEntryPoint(entryIndex), result.walkPoints[result.walkPoints.Length - 1]);
                        for (int i = 1; i < 4; i++)
                        {
                            if (to.HaveEntryPoint(i))
                            {
                                var dist = Vector2.Distance(to.GetEntryPoint(i), result.walkPoints[result.walkPoints.Length - 1]);
                                if (dist < distance)
                                {
                                    entryIndex = i;
                                    distance = dist;
                                }
                            }
                        }
                    }
                }

                if (to.HaveEntryPoint(entryIndex))
                {
                    // Walks back from the end, replacing each walk point that is nearer the
                    // target's centre than the entry point is, and stops at the first that is not;
                    // indices 0 and 1 are kept. For example, with the entry 1.0 from the centre
                    // and tail points at 1.5, 0.6 and 0.3, the last two become the entry.
                    for (int i = result.walkPoints.Length - 1; i > 1; i--)
                    {
                       var dist = Vector2.Distance(result.walkPoints[i],to.transform.position);
                       if (dist < Vector2.Distance(to.GetEntryPoint(entryIndex),to.transform.position))
                       {
                           result.walkPoints[i] = to.GetEntryPoint(entryIndex);
                       }
                       else
                       {
                           break;
                       }
                    }

                    result.walkPoints[result.walkPoints.Length - 1] = to.GetEntryPoint(entryIndex);
                }
            }
        }
        return result;
    }

    public PathPoint GetPointAttached(GameObject go)
    {
        for (var index = 0; index < innerPoints.Length; index++)
        {
            // Unlike GetBestPointFor, this skips null entries, which include destroyed points.
            if (innerPoints[index] != null && innerPoints[index].HaveObjectLink(go))
            {
                return innerPoints[index];
            }
        }
        return null;
    }


    public PathPoint GetBestPointFor(GameObject go)
    {
        for (int i = 0; i < innerPoints.Length; i++)
        {
            if (innerPoints[i].HaveObjectLink(go))
            {
                return innerPoints[i];
            }
        }

        // Falls back to the nearest point by position when no point is linked to the object.
        return GetNearestPathPoint(go.transform.position);
    }

    public Game.Classes.Path.Path SearchPathGameObject(GameObject from, GameObject to)
    {
        var fromPoint = GetBestPointFor(from);
        var toPoint = GetBestPointFor(to);
        return SearchPathRaw(fromPoint, toPoint);
    }

    public Game.Classes.Path.Path SearchPath(object from, object to)
    {
        // A Vector3 maps to its nearest point; anything else is cast and becomes null if it is not
        // a PathPoint.
        var fromPoint = from is Vector3 ? GetNearestPathPoint((Vector3)from) : from as PathPoint;
        var toPoint = to is Vector3 ? GetNearestPathPoint((Vector3)to) : to as PathPoint;

        return SearchPathRaw(fromPoint, toPoint);
    }

    private PathPoint GetNearestPathPoint(Vector3 position)
    {
        var currentDist = float.MaxValue;
        PathPoint result = null;
        for (var i = 0; i < innerPoints.Length; i++)
        {
            if (Vector3.Distance(position, innerPoints[i].transform.position) < currentDist)
            {
                currentDist = Vector3.Distance(position, innerPoints[i].transform.position);
                result = innerPoints[i];
            }
        }
        return result;
    }

    public Game.Classes.Path.Path SearchPathRaw(PathPoint from, PathPoint to)
    {
        // Weights left from an earlier search must be cleared, since -1 marks an unvisited point
        // and stale low values would stop the flood from updating points.
        CleanupSearch();
        FillRecursive(from, 0);
        var path = new System.Collections.Generic.List<PathPoint>();
        BuildPath(from, to, path);
        // BuildPath collects from goal to start; reversing puts the start first, and removing it
        // makes the route begin at the point after the start.
        path.Reverse();
        path.RemoveAt(0);

        Game.Classes.Path.Path result = new Game.Classes.Path.Path()
        {
            points = path.ToArray() 
        };
        result.InitWalkpoints();

        return result;
    }

    private void BuildPath(PathPoint from, PathPoint current, System.Collections.Generic.List<PathPoint> path)
    {
        path.Add(current);
        // Moves to the linked point with the strictly lowest weight below the current one, ending
        // where no link is lower, normally at the start. It follows the current point's own links,
        // so the way back is found only where links run both ways.
        int lowestWeight = current.searchWeight;
        PathPoint next = null;
        for (int i = 0; i < current.links.Length; i++)
        {
            if (current.links[i].searchWeight < lowestWeight)
            {
                lowestWeight = current.links[i].searchWeight;
                next = current.links[i];
            }
        }
        if (next != null)
        {
            BuildPath(from, next, path);
        }
    }

    private void FillRecursive(PathPoint point, int weight)
    {
        point.searchWeight = weight;
        for (int i = 0; i < point.links.Length; i++)
        {
            // Entering a neighbour costs 1, plus 10000 per object linked to it, plus the rounded
            // distance; a point 3.4 units away with one linked object costs 1 + 10000 + 3 = 10004,
            // so routes go around occupied points unless the detour costs more.
            int newWeight = weight + 1 + point.links[i].objectLinks.Length*10000 + Mathf.RoundToInt(Vector3.Distance(point.links[i].transform.position, point.transform.position));
            
            // A point is entered again whenever a cheaper cost reaches it, so each reachable point
            // ends with its lowest cost from the start.
            if (point.links[i].searchWeight == -1 || point.links[i].searchWeight > newWeight)
            {
                FillRecursive(point.links[i], newWeight);
            }
        }
    }

    private void CleanupSearch()
    {
        for (int i = 0; i < innerPoints.Length; i++)
        {
            innerPoints[i].searchWeight = -1;
        }
    }
}
