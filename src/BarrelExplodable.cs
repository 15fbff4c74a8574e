/*
 * Keeps a static list of every instance and lets one static call broadcast an explosion to all of
 * them. Each instance needs a component on its own object that implements IExplodable. When a
 * blast is broadcast, each instance checks its distance from the blast and, if close enough,
 * forwards a push to that component. Instances join the list in Awake and leave it in OnDestroy,
 * so destroyed objects, for example after a scene reload, are not kept.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BarrelExplodable : MonoBehaviour
{
    public interface IExplodable
    {
        void OnExplode(Vector3 blastForce);
    }

    private static List<BarrelExplodable> allExplodables = new List<BarrelExplodable>();

    public float dist = 3.5f;
    private IExplodable explodable;

    /// <summary>
    /// A dist of zero or below, including the default -1, makes each receiver use its own dist
    /// field instead.
    /// </summary>
    public static void OnBarrelExploded(Vector3 pos, float dist = -1f)
    {
        for (int i = 0; i < allExplodables.Count; i++)
        {
            allExplodables[i].OnExplode(pos, dist);
        }
    }

    void Awake()
    {
        allExplodables.Add(this);
        explodable = gameObject.GetComponent<IExplodable>();
        // Awake throws if the object has no IExplodable, because OnExplode would otherwise have
        // nothing to push.
        if (explodable == null)
        {
            throw new Exception("No " + typeof(IExplodable).Name + " in " + gameObject.name);
        }
    }

    void OnDestroy()
    {
        allExplodables.Remove(this);
    }

    public void OnExplode(Vector3 position, float paramDist)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        // offset from explosion to this
        var offset = transform.position - position;
        float explodeDistance = paramDist > 0 ? paramDist : dist;
        // Example: an offset of (3, 0, 4) has magnitude 5, which is inside a radius of 6, so the
        // push is (90, 0, 120). The offset is not normalized, so the push is 30 times the
        // distance.
        if (offset.magnitude < explodeDistance)
        {
            // throw them off with a lot of force
            explodable.OnExplode(offset * 30f);
        }
    }
}
