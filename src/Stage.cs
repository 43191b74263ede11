/*
 * Models one stage: its index, title, ordered levels and goals. The constructor keeps the given
 * lists and points each goal and level back at this stage. Star and diamond totals are summed from
 * PlayerData over the levels each time they are read. The goal properties treat goals 0 to 2 as a
 * first group and goal 3 as a final goal, unlocked for collection once the first three are
 * collected.
 */
using System;
using System.Collections.Generic;
using LORNEREX;

public class Stage {

    private int _index;
    public int Index { get { return _index; } }

    private string _title;
    public string Title { get { return _title; } }

    private List<Level> _levels;
    public List<Level> Levels { get { return _levels; } }

    private List<Goal> _goals;
    public List<Goal> Goals { get { return _goals; } }

    /// <summary>
    /// The lists are stored as given, not copied, so later changes by the caller show up in this
    /// stage.
    /// </summary>
    public Stage(int index, string aTitle, List<Level> aLevels, List<Goal> aGoals) {
        _index = index;
        _title = aTitle;
        _levels = aLevels;
        _goals = aGoals;

        //Links
        foreach (var goal in _goals) {
            goal.Stage = this;
        }

        foreach (var level in _levels) {
            level.Stage = this;
        }
    }

    /// <summary>
    /// These two properties need at least one level; an empty list throws.
    /// </summary>
    public Level FirstLevel { get { return _levels[0]; } }
    public Level LastLevel { get { return _levels[_levels.Count- 1]; } }

    #region Collectables
    /// <summary>
    /// Recomputed on every read by summing PlayerData star counts; for example, levels with 3, 1
    /// and 0 stars give 4.
    /// </summary>
    public int CollectedStars {
        get {
            var starCount = 0;
            foreach (var level in _levels) {
                starCount += PlayerData.Instance.GetStarCount(level.ID);
            }

            return starCount;
        }
    }

    public int CollectedDiamonds {
        get {
            var diamondCount = 0;
            foreach (var level in _levels) {
                diamondCount += PlayerData.Instance.GetDiamondCount(level.ID);
            }

            return diamondCount;
        }
    }

    /// <summary>
    /// This property reads goals 0 to 2 by index, so it needs at least three goals.
    /// </summary>
    public bool HasCollectedFirstThree {
        get {
            for (var i = 0; i < 3; ++i) {
                var goal = _goals[i];
                if (!goal.HasCollected) {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// The loop goes over every goal, and an empty goal list gives true.
    /// </summary>
    public bool HasCollectedAll {
        get {
            var hasCollectedGoals = true;
            foreach (var goal in _goals) {
                hasCollectedGoals = hasCollectedGoals && goal.HasCollected;
            }

            return hasCollectedGoals;
        }
    }

    /// <summary>
    /// For example, with goals 0 to 2 collected and goal 3 collectable but not collected, this
    /// returns true. With goal 1 uncollected and not collectable, goal 3 is not considered.
    /// </summary>
    public bool CanCollectSomething {
        get {
            if (CanCollectFromFirstThree) {
                return true;
            }

            if (HasCollectedFirstThree && CanCollectLast) {
                return true;
            }

            return false;
        }
    }

    public bool CanCollectFromFirstThree {
        get {
            for (var i = 0; i < 3; ++i) {
                var goal = _goals[i];
                if (goal.CanCollect && !goal.HasCollected) {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// This property reads index 3, so it needs at least four goals.
    /// </summary>
    public bool CanCollectLast {
        get {
            return (_goals[3].CanCollect && !_goals[3].HasCollected);
        }
    }
    #endregion

    /// <summary>
    /// Both lists keep a trailing ", ". Goals are listed by their treasures, not by the goals
    /// themselves.
    /// </summary>
    public override string ToString() {
        var levelString = string.Empty;
        foreach (var level in _levels) {
            levelString += level.AnalyticsName + ", ";
        }

        var goalString = string.Empty;
        foreach (var goal in _goals) {
            foreach (var treasure in goal.Treasures) {
                goalString += treasure + ", ";
            }
        }

        return string.Format("Index={0}, title={1}, levels=[{2}], goals=[{3}]", Index, Title, levelString, goalString);
    }
}
