/*
 * Plays the crate animation once, the first time a collider on layer 11 enters its trigger. The
 * triggered flag makes later entries do nothing. Start stores PlayerBirdScript.gObj in bird.
 */
using UnityEngine;
using static Sounds;

public class SpringCrate2 : MonoBehaviour
{
    private bool triggered;
    [HideInInspector]
    public float speed = 5f;
    [HideInInspector]
    public float side = 5f;
    public float step = 1f;
    public GameObject bird;
    public Animation anim;

	void Start () 
    {
        bird = PlayerBirdScript.gObj;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 11)
        {
            if (!triggered)
            {
                anim.Play();
                triggered = true;
                Debug.Log("TRIGGERED!");
            }
        }
    }
}
