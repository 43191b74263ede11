/*
 * Puts a bird on the island for each friend whose container was collected. Each bird takes a
 * distinct cell of a 6 by 3 grid, in random order, and once all 18 cells are used, later calls do
 * nothing. The grid is shuffled on the first call. Each bird takes the front cell, jitters it,
 * drops the point onto the ground with a raycast and walks there from startPoint.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeaconIsland_FriendBirdsScript : MonoBehaviour
{
	private const int GRID_X = 6;
	private const int GRID_Z = 3;
	
	public BeaconIsland_MainScript mainScript;
	public Transform startPoint;
	
	/// <summary>
	/// Built on the first createNew. Each placed bird removes the front entry.
	/// </summary>
	private List<Vector2> shuffledGridLocations;

	
	public void createNew (UserInfo user)
	{
		if (shuffledGridLocations == null)
		{
			shuffledGridLocations = this.getShuffledGridLocations();
		}
		
		if (shuffledGridLocations.Count == 0)
		{
			// No more locations where to plant birds
			return;
		}
		
		GameObject newObj = mainScript.createBirdObject (user);
		newObj.name = "Island Bird (Friend: " + user.displayName + ")";
		newObj.transform.parent = transform;
		IslandBirdScript scr = newObj.GetComponent<IslandBirdScript>();
		
		scr.setFriendName (user.displayName);
		// 70 percent of the birds stand and the rest sit.
		scr.setFeelingAndEyesLater (Random.value < 0.7f? BirdAnimationController.MorphAnimation.STATIC_Stand : BirdAnimationController.MorphAnimation.STATIC_Sit,
			BirdAnimationController.EyePosition.Forward);
		
		scr.startMove (startPoint.position, this.getRandomEndPosition());
		
	}
	
	private Vector3 getRandomEndPosition ()
	{
		Vector2 useLocation = shuffledGridLocations[0];
		shuffledGridLocations.RemoveAt (0);
		
		// Grid cells are 2 units apart. For example, cell (3, 1) gives x = 5.5 ± 0.35 and z = 0.9
		// ± 0.15.
		float x = -0.5f + useLocation.x * 2f + Random.Range (-0.35f, 0.35f);
		float z = -1.1f + useLocation.y * 2f + Random.Range (-0.15f, 0.15f);
		
		Vector3 pos = new Vector3(x, 5f, z);
		RaycastHit hitInfo;
		// Casts downward from y 5 for up to 10 units. On a miss, it logs a warning and returns the
		// unprojected point at y 5.
		if (Physics.Raycast (pos, Vector3.down, out hitInfo, 10f))
		{
			return hitInfo.point;
		}
		
		Debug.LogWarning ("Beacon Island friend bird target position: Can't find the ground on raycast");
		return pos;
	}
	
	/// <summary>
	/// Each outer pass uses every column exactly once, at a random unused row, so the result holds
	/// all 18 cells with no repeats. The retry loop always finds a free cell, because during pass k
	/// (counting from 0) each column still has 3 - k unused rows.
	/// </summary>
	private List<Vector2> getShuffledGridLocations ()
	{
		List<Vector2> list = new List<Vector2>();
		
		bool[,] used = new bool[GRID_X, GRID_Z];
		
		// Shuffle
		for (int z=0; z<GRID_Z; z++)
		{
			bool[] usedThisZ = new bool[GRID_X];
			
			for (int x=0; x<GRID_X; x++)
			{
				int randX;
				int randZ;
				do
				{
					randX = Random.Range (0, GRID_X);
					randZ = Random.Range (0, GRID_Z);
				} while (usedThisZ[randX] || used[randX, randZ]);
				usedThisZ[randX] = true;
				used[randX, randZ] = true;
				Vector2 pos = new Vector2 (randX, randZ);
				list.Add (pos);
			}
		}
		
		return list;
	}
	
	

}
