/*
 * Sorts path nodes by the number parsed from their object name, so array sorting yields numeric
 * order; unparsable names count as -1, and a node sorts before any non-node object.
 */
using UnityEngine;
using System;

public class CameraPathNode : MonoBehaviour, IComparable
{
	public int CompareTo(System.Object anotherObject) 
	{
		if (!(anotherObject is CameraPathNode))
		{
			return -1;
		}

		CameraPathNode anotherNode = (CameraPathNode)anotherObject;
		float thisNodeOrderNumber = getOrderNumberFromName();
		float anotherNodeOrderNumber = anotherNode.getOrderNumberFromName();

		if (thisNodeOrderNumber == anotherNodeOrderNumber)
		{
			return 0;
		}
		else
		{
			return thisNodeOrderNumber < anotherNodeOrderNumber ? -1 : 1;
		}
	}

	public float getOrderNumberFromName()
	{
		float num;

		if (float.TryParse(name, out num)) 
		{
			return num;
		}
		else
		{
			return -1f;
		}
	}
}
