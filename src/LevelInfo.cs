/*
 * Plain data for one level: an ID, start and end points, and holder transforms.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelInfo : MonoBehaviour
{
    public int ID;
    public Transform startPoint;
    public Transform endPoint;
    public List<Transform> levelHolder = new List<Transform>();
}
