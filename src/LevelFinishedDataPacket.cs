/*
 * Carries the outcome of a finished level: whether a next level is available, which stargate, if
 * any, was unlocked, and an optional record-score position.
 */
using UnityEngine;
using LORNEREX;

public class LevelFinishedDataPacket {
    private bool nextLevelAvailable;
    private Stargate starGateUnlocked;
    private int newRecordScorePosition;

    public LevelFinishedDataPacket(bool nextLevelAvailable, Stargate starGateUnlocked) {
        this.nextLevelAvailable = nextLevelAvailable;
        this.starGateUnlocked = starGateUnlocked;
        // Stays -1 until setNewRecordScorePosition is called, so -1 marks that no position was
        // set.
        this.newRecordScorePosition = -1;
    }

    public void setNewRecordScorePosition( int newRecordScorePosition ) {
        this.newRecordScorePosition = newRecordScorePosition;
    }

    public bool isNextLevelAvailable() {
        return nextLevelAvailable;
    }

    public bool isStarGateUnlocked() {
        // Nothing is stored for this flag; a non-null stargate counts as unlocked.
        return starGateUnlocked != null;
    }

    public Stargate getUnlockedStarGate() {
        return starGateUnlocked;
    }

    public int getNewRecordScorePosition() {
        return newRecordScorePosition;
    }

}
