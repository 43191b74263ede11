/*
 * Litku pickup that starts dormant with its sphere trigger off and is switched on by Activate. It
 * begins flying toward the player bird once a raycast reaches the bird. The trigger radius tracks
 * the bird's dynamic start-follow range and is refreshed whenever the selected boosters change.
 * Within the bird's pickup range, Collect records the id in PlayerData and hides the object. It
 * grants the free litku product, sends analytics and destroys the object only when a GUI tween
 * finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Sounds;

public class LitkuCollectable : MonoBehaviour
{
    public GameObject containerPrefab;
    /// <summary>
    /// Set through SetLitkuId and used when the collection is recorded in PlayerData.
    /// </summary>
    private string litkuId;
    private GameObject litkuContainer;
    private bool collected = false;

    public void SetLitkuId(string litkuId)
    {
        this.litkuId = litkuId;
    }

    public void Awake()
    {
        this.collected = false;
        // The trigger stays off until Activate, so nothing can be collected before then.
        this.GetComponent<SphereCollider>().enabled = false;

        // Spawns the visual container as a child centred on this object.
        this.litkuContainer = Instantiate(containerPrefab) as GameObject;
        this.litkuContainer.transform.parent = this.transform;
        this.litkuContainer.transform.localPosition = Vector3.zero;
    }

    public void Start()
    {
        PlayerData.Instance.selectedBoostersChangedEvent += HandleselectedBoostersChangedEvent;
        // Start runs after Awake, so this sets the radius on the collider that Awake disabled. The
        // radius takes effect once Activate enables the collider.
        GetComponent<SphereCollider>().radius = PlayerBirdScript.Instance.dymanicCollectableStartFollowRange;
    }

    public void OnDestroy()
    {
        PlayerData.Instance.selectedBoostersChangedEvent -= HandleselectedBoostersChangedEvent;
    }

    void HandleselectedBoostersChangedEvent()
    {
        GetComponent<SphereCollider>().radius = PlayerBirdScript.Instance.dymanicCollectableStartFollowRange;
    }

    public void Activate()
    {
        this.GetComponent<SphereCollider>().enabled = true;

        // orientate runs once per frame until the dot test inside it passes.
        this.StartCoroutine(this.orientate());
    }

    private IEnumerator orientate()
    {
        // Compares the normalized Euler angles of the local rotation with world up expressed in
        // local space. The loop stops once their dot product reaches 0.95.
        while (Vector3.Dot(transform.localRotation.eulerAngles.normalized, transform.InverseTransformDirection(Vector3.up)) < 0.95)
        {
            // The position terms cancel, so the target rotation looks along world forward. Lerping
            // by deltaTime eases about 1.7% of the way per frame at 60 fps.
            var targetRotation = Quaternion.LookRotation(transform.position + Vector3.forward - transform.position);

            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * 1f);
            yield return null;
        }
    }

    public void OnTriggerEnter(Collider c)
    {
        CheckCollect();
    }

    /// <summary>
    /// OnTriggerStay retries on every physics step, so a player who enters the trigger while the
    /// raycast is blocked is still picked up once it hits.
    /// </summary>
    public void OnTriggerStay(Collider c)
    {
        CheckCollect();
    }

    private void CheckCollect()
    {
        // Aims one unit above the bird along the bird's up axis. collected is set before Follow
        // starts, so repeated trigger callbacks never start a second Follow.
        if (!this.collected && this.TestHitToPlayer(PlayerBirdScript.Instance.transform.position + PlayerBirdScript.Instance.transform.TransformDirection(Vector3.up)))
        {
            this.collected = true;
            // Disabling the collider stops further trigger callbacks while the pickup is
            // following.
            this.GetComponent<Collider>().enabled = false;
            StartCoroutine(this.Follow());
        }
    }

    private IEnumerator Follow()
    {
		MasterAudio.PlaySound(Sounds.EnvironmentSounds.Gem, 0.5f, 1.2f);
        // Speed starts at 0 and grows by 1.5 * fixedDeltaTime on each physics step. At 0.02 s
        // steps, the movement per step reaches 0.3 units after 10 steps.
        var closingSpeed = 0.0f;

        // The loop ends if the bird is deactivated or the pickup comes within
        // collectablePickupRange of the point above the bird.
        while (PlayerBirdScript.Instance.gameObject.activeSelf && Vector3.Distance(this.transform.position, PlayerBirdScript.Instance.transform.position + PlayerBirdScript.Instance.transform.TransformDirection(Vector3.up)) > PlayerBirdScript.Instance.collectablePickupRange)
        {
            var offset = PlayerBirdScript.Instance.transform.position + PlayerBirdScript.Instance.transform.TransformDirection(Vector3.up) - this.transform.position;
            var moveDirection = offset.normalized;
            Vector3 move = moveDirection * closingSpeed;
            // Clamping the move to the remaining distance keeps a fast step from overshooting the
            // target.
            move = Vector3.ClampMagnitude(move, offset.magnitude);
            this.transform.position += move;

            closingSpeed += 1.5f * Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        // If the bird was deactivated, nothing is collected and the pickup stays where it stopped,
        // with its collider off.
        if (PlayerBirdScript.Instance.gameObject.activeSelf)
        {
            Collect();
        }
    }

    private void Collect()
    {
        LORNEREX.Debug.LogDebug("Collected litku #" + litkuId);
        MasterAudio.PlaySound(Sounds.EnvironmentSounds.Gem, 0.5f, 1.2f);
        // The collection is recorded immediately, while the reward waits for the tween below.
        PlayerData.Instance.SetLitkuCollectedFrom(litkuId);

        // AnimateLitku returns the tween. The product grant, the analytics and the destroy all run
        // in its onFinished callback.
        TweenPosition tp = GUIAnimateLitku.AnimateLitku(this.gameObject, 1f);
        EventDelegate.Add(tp.onFinished, () =>
        {
            BBProduct p = ProductManager.Instance.GetProduct("free_litku_icecube");

            // give free litku to player				

			ProductManager.Instance.GrantFreeLitku(p);

            // analytics
            Analytics.SendEventAll(new AnalyticsObject("Litkucube collected",
                                                       "amount", p.litkuPrice));
            Analytics.SendGADesignEvent("Fuel Gain:Free:Fuel Cube", p.litkuPrice, transform.position);

            Destroy(this.gameObject);
        });

        // Hides the pickup right away, and destruction waits for the tween callback above.
        this.gameObject.SetActive(false);
    }

    private bool TestHitToPlayer(Vector3 targetPosition)
    {
        RaycastHit hit;
        // Casts toward the target, limited to the start-follow range and to layer mask 83968. It
        // returns true only when the first hit is on layer 11, so anything nearer in the mask
        // blocks the pickup.
        bool didHit = Physics.Raycast(transform.position, targetPosition - transform.position,
            out hit, PlayerBirdScript.Instance.dymanicCollectableStartFollowRange, 83968);

        if (didHit && hit.collider.gameObject.layer == 11)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
