/*
 * Component holding tree positions, colour vectors and sector numbers as both arrays and lists,
 * with no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameTreeInfos : MonoBehaviour {
    public Vector3[] TreePositions;
    public Vector3[] TreeColors;
    public int[] TreeSector;
    public List<Vector3> TreePositionsList = new List<Vector3>();
    public List<Vector3> TreeColorsList = new List<Vector3>();
    public List<int> TreeSectorList = new List<int>();
}
