/*
 * Pools ten groups of shattered ice cube pieces. Each frame, every active group moves through a
 * sequence: wait three seconds after breaking, spawn a pooled particle at every piece, fade the
 * group's material alpha to zero, then hide the pieces and free the group.
 * MakeSureInstanceIsLoaded must run before Instance is used, and it lazily creates both the host
 * object and the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class IceCubePieceGroupFader : MonoBehaviour
{
    public static IceCubePieceGroupFader Instance;

    const int POOLED_PIECE_GROUPS_COUNT = 10;

    ShatterOnCollisionPiecesGroup _currentPieceGroup;

    List<ShatterOnCollisionPiecesGroup> _pieceGroups;

    public static void MakeSureInstanceIsLoaded()
    {
        if (Instance == null)
        {
            // lazy creation of the IceCubePieceGroupFader
            GameObject pieceGroupFaderObj = new GameObject("IceCubePieceGroupFader");
            Instance = pieceGroupFaderObj.AddComponent<IceCubePieceGroupFader>();

            // Each pooled group gets a piece list with capacity 80; the list is reused and cleared
            // whenever the group is handed out again.
            Instance._pieceGroups = new List<ShatterOnCollisionPiecesGroup>();
            for (int i = 0; i < POOLED_PIECE_GROUPS_COUNT; i++)
            {
                ShatterOnCollisionPiecesGroup pieceGroup = new ShatterOnCollisionPiecesGroup();
                pieceGroup.active = false;
                pieceGroup.state = PieceGroupState.Disabled;
                pieceGroup.poolNumber = i;
                pieceGroup.timeBroken = 0;
                pieceGroup.material = null;
                pieceGroup.lerpingValue = 0;
                pieceGroup.piecesGroup = new List<ShatterOnCollisionPieces>(80);
                Instance._pieceGroups.Add(pieceGroup);
            }
        }
    }

    void Update()
    {
        for (int i = 0; i < _pieceGroups.Count; i++)
        {
            HandlePieceGroup(_pieceGroups[i]);
        }
    }

    /// <summary>
    /// Returns the current piece group, or a new one if the current piece group was already used.
    /// </summary>
    public ShatterOnCollisionPiecesGroup GetCurrentPieceGroup()
    {
        // A group stays current for 0.3 seconds of real time after it is handed out. For example,
        // a call at 1.0 s starts a group, a call at 1.2 s reuses it, and a call at 1.4 s takes a
        // new one.
        if (_currentPieceGroup == null || (Time.realtimeSinceStartup > _currentPieceGroup.timeBroken + 0.3f))
        {
            // create a new one, reset it
            ShatterOnCollisionPiecesGroup newGroup = GetNewPieceGroup();
            newGroup.active = true;
            newGroup.state = PieceGroupState.Disabled;
            newGroup.timeBroken = Time.realtimeSinceStartup;
            newGroup.material = null;
            newGroup.lerpingValue = 0;
            newGroup.piecesGroup.Clear();
            _currentPieceGroup = newGroup;
        }

        return _currentPieceGroup;
    }

    ShatterOnCollisionPiecesGroup GetNewPieceGroup()
    {
        for (int i = 0; i < _pieceGroups.Count; i++)
        {
            if (!_pieceGroups[i].active)
            {
                return _pieceGroups[i];
            }
        }

        // Thrown when all ten groups are still active, for example when more than ten groups are
        // handed out within the three-second wait plus the fade.
        throw new System.Exception("There are no more piece groups available!");
    }

    void HandlePieceGroup(ShatterOnCollisionPiecesGroup pieceGroup)
    {
        if (!pieceGroup.active)
        {
            return;
        }

        // The wait uses unscaled real time, while the fade below advances with Time.deltaTime.
        float timeBroken = Time.realtimeSinceStartup - pieceGroup.timeBroken;

        switch (pieceGroup.state)
        {
            // A newly handed-out group spends one frame here before its wait begins.
            case PieceGroupState.Disabled:
                pieceGroup.state = PieceGroupState.Waiting;
                break;

            case PieceGroupState.Waiting:
                if (timeBroken >= 3f)
                {
                    pieceGroup.state = PieceGroupState.PlayParticles;
                }
                break;

            case PieceGroupState.PlayParticles:
                for (int i = 0; i < pieceGroup.piecesGroup.Count; i++)
                {
                    GameObject particleGO = SimplePrefabPool.Instance.GetFromPool(pieceGroup.piecesGroup[i].particle);
                    particleGO.SetActive(false);
                    particleGO.transform.position = pieceGroup.piecesGroup[i].pieceGo.transform.position;
                    particleGO.SetActive(true);
                    particleGO.particleSystem.Play();
                }

                pieceGroup.state = PieceGroupState.FadeOut;
                break;

            case PieceGroupState.FadeOut:
                Color newColor = pieceGroup.material.color;
                // Alpha is computed before lerpingValue grows by deltaTime/0.2. At 60 frames per
                // second it gains about 0.083 per frame, so alpha reaches 0 on roughly the
                // thirteenth frame.
                newColor.a = Mathf.Lerp(1f, 0, pieceGroup.lerpingValue);
                pieceGroup.lerpingValue += (Time.deltaTime / 0.2f);
                pieceGroup.material.color = newColor;

                if (newColor.a <= 0)
                {
                    for (int i = 0; i < pieceGroup.piecesGroup.Count; i++)
                    {
                        pieceGroup.piecesGroup[i].pieceGo.SetActive(false);
                    }
                    pieceGroup.active = false;
                }
                break;

        }
    }
}

/// <summary>
/// Holds the state of one pooled group; poolNumber is its index in the pool, and active marks it as
/// taken and updated each frame.
/// </summary>
public class ShatterOnCollisionPiecesGroup 
{
    public bool active;
    public PieceGroupState state;
    public int poolNumber;
    public List<ShatterOnCollisionPieces> piecesGroup;
    public Material material;
    public float timeBroken;
    public float lerpingValue;
}
