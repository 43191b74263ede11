/*
 * Calls lowerTower.BirdTriggerThis the first time a layer-11 collider enters. Every later entry is
 * ignored.
 */
using UnityEngine;

public class MovingTowerTriggerScript : MonoBehaviour {

    [HideInInspector] public MovingTowerScript lowerTower;

    private bool triggered = false;

    void OnTriggerEnter(Collider c){

		if(triggered)
		return;
		
		if(c.gameObject.layer == 11)
		{
			triggered = true;
			lowerTower.BirdTriggerThis(c);

		}

	}

}
