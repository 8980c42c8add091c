/*
 * Heads for one point at a time at speed units per second, and moves on only once that point is
 * reached; OnEnable needs at least one point.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JavelinAssets.Common
{
    // Moves its object along its points; enabling it starts it again.
    public class Path : MonoBehaviour
    {
        public List<Vector3> points = new List<Vector3>();
        public float speed = 2;
        private int next;

        void OnEnable()
        {
            transform.position = points[0];
            next = 1;
        }

        void Update()
        {
            if (next < points.Count)
            {
                transform.position = Vector3.MoveTowards(transform.position, points[next], speed * Time.deltaTime);
                // Exact zero works because MoveTowards lands on the point once it is within a
                // step; at speed 2 and 0.02 s frames, a 10-long leg takes 250 frames.
                if (Vector3.Distance(transform.position, points[next]) == 0)
                {
                    next++;
                }
            }
        }
    }
}
