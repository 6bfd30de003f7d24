/*
 * Node of the path graph: links are one-way edges to neighbour points, objectLinks are objects
 * attached to the point, and objectWeakLinks are objects only announced there. Each Create method
 * appends only when the target is absent, growing its array by one. Each Remove method rebuilds
 * the array without any matching entry. searchWeight is scratch state written during path
 * searches.
 */
using System;
using System.Linq;
using UnityEngine;

public class PathPoint : MonoBehaviour
{
    internal int searchWeight;
    public PathPoint[] links = new PathPoint[0];
    public GameObject[] objectLinks = new GameObject[0];
    public GameObject[] objectWeakLinks = new GameObject[0];
    public int sortingLayerId = 3;
    public void Awake()
    {
        
    }

    public void CreateLink(PathPoint point)
    {
        // One-way: the other point gains no link back.
        if (Array.IndexOf(links, point) < 0)
        {
            Array.Resize(ref links, links.Length + 1);
            links[links.Length - 1] = point;
        }
    }

    public int GetObjectCount()
    {
        int count = 0;
        // Null entries are skipped, so the result can fall below objectLinks.Length, which is what
        // path costs count.
        foreach (var linkObject in objectLinks)
        {
            if (linkObject != null)
            {
                count++;
            }
        }
        return count;
    }

    public GameObject GetObject()
    {
        foreach (var linkObject in objectLinks)
        {
            if (linkObject != null)
            {
                return linkObject;
            }
        }
        return null;
    }

    public void RemoveLink(PathPoint point)
    {
        links = links.Where(p => p != point).ToArray();
    }

    public bool HaveLink(PathPoint point)
    {
        return Array.IndexOf(links, point) > -1;
    }

    public void CreateObjectLink(GameObject target)
    {
        if (Array.IndexOf(objectLinks, target) < 0)
        {
            Array.Resize(ref objectLinks, objectLinks.Length + 1);
            objectLinks[objectLinks.Length - 1] = target;
        }
    }

    public void RemoveObjectLink(GameObject target)
    {
        objectLinks = objectLinks.Where(p => p != target).ToArray();
    }

    public void CreateObjectWeakLink(GameObject target)
    {
        if (Array.IndexOf(objectWeakLinks, target) < 0)
        {
            Array.Resize(ref objectWeakLinks, objectWeakLinks.Length + 1);
            objectWeakLinks[objectWeakLinks.Length - 1] = target;
        }
    }

    public void RemoveObjectWeakLink(GameObject target)
    {
        objectWeakLinks = objectWeakLinks.Where(p => p != target).ToArray();
    }

    public bool HaveObjectWeakLink(GameObject target)
    {
        return Array.IndexOf(objectWeakLinks, target) > -1;
    }

    public bool HaveObjectLink(GameObject target)
    {
        return Array.IndexOf(objectLinks, target) > -1;
    }
}
