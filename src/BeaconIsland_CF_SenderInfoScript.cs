/*
 * A label riding on a container that shows the sender's nickname and amount. setInfo fills it in,
 * and fadeAway detaches it and slides it to a fixed point over one second before destroying it.
 */
using UnityEngine;

public class BeaconIsland_CF_SenderInfoScript : MonoBehaviour
{
	public TextMesh senderNickText;
	public TextMesh litkuText;
	
	private float moveState;
	
	private Vector3 moveFrom;
	private Vector3 moveTo;
	
	
	void Start ()
	{
		// A negative moveState keeps the label still until fadeAway sets it to 0.
		moveState = -1f;
	}
	
	void Update ()
	{
		if (moveState >= 0f)
		{
			moveState += Time.deltaTime;
			if (moveState > 1f)
			{
				Destroy (this.gameObject);
				return;
			}
			
			// Squaring the progress makes the slide accelerate: halfway through the time, only a
			// quarter of the distance is covered.
			transform.position = Vector3.Lerp (moveFrom, moveTo, moveState * moveState);
		}
	}
	
	public void setInfo (string fromUserName, int givesLitku)
	{
		string cleanedUpNick = BBMisc.getCleanedUpNickname (fromUserName);
		senderNickText.text = cleanedUpNick;
		
		// Drops one character at a time from the cleaned nickname and appends "..." until the
		// rendered half-width is at most 1.7 units.
		while (senderNickText.renderer.bounds.extents.x > 1.7f)
		{
			cleanedUpNick = cleanedUpNick.Substring (0, cleanedUpNick.Length - 1);
			senderNickText.text = cleanedUpNick + "...";
		}
		
		litkuText.text = "+" + givesLitku;
		transform.position = new Vector3 (transform.position.x, transform.position.y, 5f);
	}
	
	public void fadeAway ()
	{
		// Detaching from the container lets the label outlive it, and resetting rotation removes
		// the container's tilt.
		transform.parent = transform.parent.parent;
		transform.rotation = Quaternion.identity;
		
		moveFrom = transform.position;
		moveTo = new Vector3 (-11.5f, moveFrom.y, 3f);
		
		moveState = 0f;
	}
	
	
}
