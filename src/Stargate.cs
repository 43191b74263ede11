/*
 * Describes a gate between groups of levels: its id, title, index, the stars and seconds needed to
 * unlock it, and whether it leads to the next world. The constructor stores the levels before the
 * gate and marks the gate as bonus if any of them is a bonus level. The levels after start as an
 * empty list that callers can fill or replace through a public setter.
 */
using System;
using System.Collections.Generic;

public class Stargate {
    private string _id;
    public string ID { get { return _id; } }

    private string _title;
    public string Title { get { return _title; } }

    private int _index;
    public int Index { get { return _index; } }

    private int _starsToUnlock;
    public int StarsToUnlock { get { return _starsToUnlock; } }

#pragma warning disable 0414
    /// <summary>
    /// Assigned in the constructor and read only through SecondsToUnlock.
    /// </summary>
    private int _unlockSeconds;
#pragma warning restore
    public int SecondsToUnlock { get { return _unlockSeconds; } }
    
    private bool _isBonus = false;
    public bool IsBonus { get { return _isBonus; } }

    private bool _isGateToNextWorld;
    public bool IsGateToNextWorld { get { return _isGateToNextWorld; } }

    private IList<Level> _levelsBefore;
    public IList<Level> LevelsBefore { get { return _levelsBefore; } }

    private IList<Level> _levelsAfter;
    /// <summary>
    /// Unlike the other properties this one has a setter, so code outside the class may swap the
    /// whole list.
    /// </summary>
    public IList<Level> LevelsAfter { get { return _levelsAfter; } set { _levelsAfter = value; } }

    public Stargate(string aID, string aTitle, int aStarsToUnlock, int aIndex, int aUnlockSeconds, IList<Level> aLevelsBefore, bool aIsGateToNextWorld) {
        _id = aID;
        _title = aTitle;
        _index = aIndex;
        _starsToUnlock = aStarsToUnlock;
        _unlockSeconds = aUnlockSeconds;
        _levelsBefore = aLevelsBefore;
        _levelsAfter = new List<Level>();
        _isGateToNextWorld = aIsGateToNextWorld;

        //Are any of the levels a bonus?
        foreach (var level in _levelsBefore) {
            if (level.IsBonus) {
                _isBonus = true;
                break;
            }
        }
    }

    /// <summary>
    /// Scene names are joined with a trailing comma for both the levels before and after the gate.
    /// </summary>
    public override string ToString() {
        var sceneBeforeString = string.Empty;
        foreach (var level in _levelsBefore) {
            sceneBeforeString += level.SceneName + ",";
        }
        var sceneAfterString = string.Empty;
        foreach (var level in _levelsAfter) {
            sceneAfterString += level.SceneName + ",";
        }

        return "[Stargate: ID:" + ID + ", StarsToUnlock=" + _starsToUnlock + ", isBonus:" + _isBonus + ", isGateToNextWorld:" + _isGateToNextWorld + "scenes before:[" + sceneBeforeString + "], scenes after:[" + sceneAfterString + "]]";
    }
}
