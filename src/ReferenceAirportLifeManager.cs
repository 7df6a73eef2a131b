/*
 * Converts hand-placed scene Transforms into the plain data arrays of an AirportLifeManager on the
 * same object. Edges get start and end positions; truck parkings, truck destinations and start
 * points get a position plus Y rotation as heading. Bake runs at Start or from the context menu.
 * It finds or adds the AirportLifeManager, replaces all four arrays and then removes this
 * component, so each object is baked once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ReferenceAirportLifeManager : MonoBehaviour
{
	[Serializable]
	public class ReferenceTaxiRoutingEdge
	{
		public Transform start;
		public Transform end;
		public AirportLifeManager.NextEdgeInfo[] behind;
		public AirportLifeManager.NextEdgeInfo[] front;
	}

	[Serializable]
	public class ReferenceTruckParking
	{
		public Transform transform;
	}

	[Serializable]
	public class ReferenceTruckDestination
	{
		public Transform transform;
	}

	[Serializable]
	public class ReferenceStartPoint
	{
		public Transform transform;
	}

	public ReferenceTaxiRoutingEdge[] edges;
	public ReferenceTruckParking[] truckParkings;
	public ReferenceTruckDestination[] truckDestinations;
	public ReferenceStartPoint[] startPoints;

	// Use this for initialization
	void Start () 
	{
		Bake ();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	[ContextMenu("Bake")]
	public void Bake()
	{
		// An existing AirportLifeManager is reused, and its four arrays are overwritten below.
		AirportLifeManager lifeManager = gameObject.GetComponent<AirportLifeManager> ();

		if (lifeManager == null)
			lifeManager = gameObject.AddComponent<AirportLifeManager> ();

		List<AirportLifeManager.TaxiRoutingEdge> edgesList = new List<AirportLifeManager.TaxiRoutingEdge> ();

		// Every referenced Transform must be set. A missing one throws before any array is
		// assigned to the AirportLifeManager.
		for (int i = 0; i < edges.Length; i++)
		{
			AirportLifeManager.TaxiRoutingEdge edge = new AirportLifeManager.TaxiRoutingEdge();

			// The behind and front arrays are assigned by reference, so the baked edge shares them
			// with this component.
			edge.behind = edges[i].behind;
			edge.front = edges[i].front;
			edge.start = edges[i].start.position;
			edge.end = edges[i].end.position;

			edgesList.Add(edge);
		}

		List<AirportLifeManager.TruckParking> truckParkingsList = new List<AirportLifeManager.TruckParking> ();

		for (int i = 0; i < truckParkings.Length; i++)
		{
			AirportLifeManager.TruckParking parking = new AirportLifeManager.TruckParking();

			// Heading is eulerAngles.y, in degrees from 0 to 360.
			parking.heading = truckParkings[i].transform.eulerAngles.y;
			parking.position = truckParkings[i].transform.position;

			truckParkingsList.Add(parking);
		}

		List<AirportLifeManager.TruckDestination> truckDestinationsList = new List<AirportLifeManager.TruckDestination> ();

		for (int i = 0; i < truckDestinations.Length; i++)
		{
			AirportLifeManager.TruckDestination destination = new AirportLifeManager.TruckDestination();

			destination.heading = truckDestinations[i].transform.eulerAngles.y;
			destination.position = truckDestinations[i].transform.position;

			truckDestinationsList.Add(destination);
		}

		List<AirportLifeManager.StartPoint> startPointsList = new List<AirportLifeManager.StartPoint> ();

		for (int i = 0; i < startPoints.Length; i++)
		{
			AirportLifeManager.StartPoint startPoint = new AirportLifeManager.StartPoint();

			startPoint.heading = startPoints[i].transform.eulerAngles.y;
			startPoint.position = startPoints[i].transform.position;

			startPointsList.Add(startPoint);
		}

		// Entries keep the order of the inspector arrays, so baked index i matches reference entry
		// i.
		lifeManager.edges = edgesList.ToArray ();
		lifeManager.truckParkings = truckParkingsList.ToArray ();
		lifeManager.truckDestinations = truckDestinationsList.ToArray ();
		lifeManager.startPoints = startPointsList.ToArray ();

		// Destroy component after bake
		DestroyImmediate(this);
	}

}
