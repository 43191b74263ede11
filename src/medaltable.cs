using UnityEngine;
using System.Collections.Generic;
using LORNEREX;
using Debug = LORNEREX.Debug;

/**
 * Encapsulates a mapping to LevelResult:s in a certain World. <br><br>
 * 
 * Has various operations for computing XP rankings, medals, etc.
 */
public class MedalTable {

    /**
     * The number of XP points one gets from each star (index=0..3).
     */
    private static readonly int[] XP_POINTS_FROM_STARS = { 0, 5, 10, 15 };

    /**
     * The number of XP points one gets from each position (index=0..9).
     */
    private static readonly int[] XP_POINTS_FROM_POSITIONS = { 10, 9, 8, 7, 6, 5, 4, 3, 2, 1 };
    public static readonly int XP_POINTS_FROM_POSITIONS_LENGTH = XP_POINTS_FROM_POSITIONS.Length;

    /** The number of XP points the user gets for each diamond score. */
    private const int XP_POINTS_FROM_DIAMONDSCORE = 20;

    /** The users stored in this table. The key=UserInfo.ObjectID, the value=MedalTableUser. */
    private Dictionary<string, MedalTableUser> users;

    /**
     * Creates a new MedalTable.
     */
    public MedalTable() {
        this.users = new Dictionary<string, MedalTableUser>();
    }

    /**
     * Returns the global XP list for all the records in the given World. The list contains both users and
     * guests. Also, the own user is added to the list, if he has no PlayerRecordScores. <br><br>
     * 
     * The users in the list are sorted by descending XP.
     * The users are represented as List of MedalTableUser. 
     * Users with the same XP number are sorted by the number of diamond scores, star counts and 
     * number of each position.
     */
    public static List<MedalTableUser> getWorldTopList(World world) {
        MedalTable medalsTable = new MedalTable();
        // Both level bounds are inclusive.
        for (int i = world.FirstLevelIndex; i <= world.LastLevelIndex; i++) {
            Level level = LevelData.Instance.GetLevelByIndex(i);
            int diamondScoreLimit = level.getDiamondScoreLimit();
            // Copies the stored record scores so sorting does not reorder the list held by
            // PlayerData.
            List<RecordScore> records = new List<RecordScore>(PlayerData.Instance.GetRecordScores( level.ID ));
            // Sort order decides the position index j, so index 0 must be the best score for
            // position XP to match ranking.
            records.Sort((PlayerLevelData.CompareScores));
            for (int j = 0, jmax = records.Count; j < jmax; j++) {
                RecordScore recordScore = records[j];
                // Counts only the first three star flags; the result is 0..3, matching
                // XP_POINTS_FROM_STARS.
                int starCount = (recordScore.stars[0] ? 1 : 0) + (recordScore.stars[1] ? 1 : 0) + (recordScore.stars[2] ? 1 : 0);
                bool diamondScore = recordScore.score >= diamondScoreLimit;
                medalsTable.addUser(recordScore.userInfo, starCount, diamondScore, j);
            }
        }
        UserInfo ownUser = PlayerData.OwnUser;
        if (ownUser != null && !medalsTable.HasUser(ownUser)) {
            // Position 1000 is past the position table, so it adds 0 position XP and no position
            // count, leaving the own user with 0 XP.
            medalsTable.addUser(ownUser, 0, false, 1000); // position 1000 === not ranked
        }
        return medalsTable.createSortedList();
    }

    /**
     * Returns the number of xp points that user gets from the given star count.
     * @param diamondScore true if a diamond score was achieved.
     */
    public static int getXpPointsFromStarCount(int starCount, bool diamondScore) {
        // A diamond score replaces star XP rather than adding to it, e.g. 3 stars plus diamond
        // gives 20, not 35.
        if (diamondScore) {
            return XP_POINTS_FROM_DIAMONDSCORE;
        }
        if (starCount < 0 || starCount > 3) {
            Debug.LogWarning("MedalTable.getXpPointsFromStarCount(" + starCount + "," + diamondScore + "): Invalid star count");
            // -1 flags bad input; callers treat any non-positive result as zero XP.
            return -1;
        }
        return XP_POINTS_FROM_STARS[starCount];
    }

    /**
     * Returns the number of xp points that user gets from the given position.
     * @param positionIndex zero-indexed position.
     */
    public static int getXpPointsFromPosition(int positionIndex) {
        if (positionIndex < 0) {
            Debug.LogWarning("MedalTable.getXpPointsFromPosition(" + positionIndex + "): Invalid position index");
            return -1;
        }
        if (positionIndex >= XP_POINTS_FROM_POSITIONS.Length) {
            // Positions past the table are valid but unranked and earn nothing, e.g. index 10
            // gives 0.
            return 0;
        }
        return XP_POINTS_FROM_POSITIONS[positionIndex];
    }

    /**
     * Adds a result for the user to the MedalTable, creating the user entry if it does not exist yet. <br><br>
     * 
     * The XP points from the star count (or the diamond score, if diamondScore is true) and from the position
     * are added to the users total, and the count of the given star count is incremented by 1.<br><br>
     * 
     * The position index starts from zero, meaning that the the first position in the ranking is zero.
     */
    public void addUser(UserInfo user, int starCount, bool diamondScore, int positionIndex) {
        MedalTableUser medalTableUser;
        if (HasUser(user)) {
            medalTableUser = this.users[user.ObjectId];
        } else {
            medalTableUser = new MedalTableUser(user);
            // Users are keyed by ObjectId, so repeated results for the same user accumulate into
            // one entry.
            this.users[user.ObjectId] = medalTableUser;
        }
        medalTableUser.setStarCountAndPosition(starCount, diamondScore, positionIndex);
    }

    public bool HasUser(UserInfo user) {
        return this.users.ContainsKey(user.ObjectId);
    }

    /**
     * Sorts the users by descending XP stored in the table. See compareUsers for the user sorting algorithm.
     */
    private List<MedalTableUser> createSortedList() {
        List<MedalTableUser> usersSorted = new List<MedalTableUser>();
        foreach(MedalTableUser user in this.users.Values) {
            usersSorted.Add(user);
        }
        usersSorted.Sort(compareUsers);
        return usersSorted;
    }

    /**
     * Sorts the users. The sorting algorithm is the following:<br>
     * 1) users with higher xp went first. <br>
     * 2) users with more diamond score went first. <br>
     * 3) users with more star3 counts (or star2, or star1) went first.<br>
     * 4) users with more positions in the ranking go first.
     * Return 0 if the users are the same, according to all the above criteria.
     */
    private int compareUsers(MedalTableUser u1, MedalTableUser u2) {
        // Returns a negative value when u1 should come first, giving a descending order.
        if (u1.XP > u2.XP) {
            return -1;
        } else if (u1.XP < u2.XP) {
            return 1;
        }
        if (u1.getDiamondScoreCount() > u2.getDiamondScoreCount()) {
            return -1;
        }
        if (u1.getDiamondScoreCount() < u2.getDiamondScoreCount()) {
            return 1;
        }
        // XP and diamond score is same => go deeper
        for (int starIndex = 3; starIndex >= 1; starIndex--) {
            if (u1.getStarCount(starIndex) > u2.getStarCount(starIndex)) {
                return -1;
            }
            if (u1.getStarCount(starIndex) < u2.getStarCount(starIndex)) {
                return 1;
            }
        }
        // star counts are same => go deeper - into position counts. User with larger number of good positions go first.
        for (int position = 1; position <= XP_POINTS_FROM_POSITIONS.Length; position++) {
            if (u1.GetPositionCount(position) > u2.GetPositionCount(position)) {
                return -1;
            }
            if (u1.GetPositionCount(position) < u2.GetPositionCount(position)) {
                return 1;
            }
        }
        // nothing differs -> the exact same number of XP points, stars and positions.
        return 0;
    }
}

public class MedalTableUser {

    /** The UserInfo object coresponding to this user. */
    private UserInfo user;

     /** The number of achieved star counts. The key=star count=(0..3), the value=result count. */
    private int[] starCounts;

    /** Number of diamond scores. */
    private int diamondScoreCount;

    /** The number of achieved position indexes. The key=position index=(0..9), the value=position count.*/
    private int[] userPositions;

    /** The total number of XP points received by this user. */
    private int userTotalXpPoints;

    /**
     * Creates a new MedalTableUser with zero stars and not in position ranking, and zero XP points.
     */
    public MedalTableUser(UserInfo user) {
        this.user = user;
        // Indexed by star count 0..3, so four slots are needed.
        this.starCounts = new int[4];
        this.diamondScoreCount = 0;
        // positions
        this.userPositions = new int[MedalTable.XP_POINTS_FROM_POSITIONS_LENGTH];
        this.userTotalXpPoints = 0;
    }

    /** 
     * Returns a pretty string that contains XP points, star and position counts.
     */
    public override string ToString() {
        string starString = string.Empty;
        for (int i = 3; i >= 0; i--) {
            starString += i + ":" + this.starCounts[i];
            if (i > 0) {
                starString += ", ";
            }
        }
        string posString = string.Empty;
        for (int i = 1; i <= this.userPositions.Length; i++) {
            posString += i + ":" + this.userPositions[i - 1];
            if (i < this.userPositions.Length) {
                posString += ", ";
            }
        }
        return "[MedalTableUser: User = " + this.user.displayName + ", Total XP = " + this.userTotalXpPoints + ", Star counts = (" + starString + "), Diamond score count = " + this.diamondScoreCount +
            ", Positions = (" + posString + ")]";
    }

    public UserInfo User {
        get {
            return this.user;
        }
    }

    public int XP {
        get {
            return this.userTotalXpPoints;
        }
    }

    public void setStarCountAndPosition(int starCount, bool diamondScore, int positionIndex) {
        int starPoints = MedalTable.getXpPointsFromStarCount(starCount, diamondScore);
        int positionPoints = MedalTable.getXpPointsFromPosition(positionIndex);
        // Negative error results from the lookups are clamped to 0 so bad input never lowers the
        // total.
        int xpPoints = ((starPoints > 0) ? starPoints : 0) + ((positionPoints > 0) ? positionPoints : 0);
        this.userTotalXpPoints += xpPoints;
        Debug.LogTrace("MedalTableUser.setStarCountAndPosition(" + starCount + "," + diamondScore + "," + positionIndex +
            "): starPoints=" + starPoints + ", positionPoints=" + positionPoints + ", xpPoints=" + xpPoints);
        // Throws IndexOutOfRangeException for a star count outside 0..3, after XP was already
        // added.
        this.starCounts[starCount]++;
        if (diamondScore) {
            this.diamondScoreCount++;
        }
        // Only positions that earn XP are counted, so out-of-table indexes such as 1000 never
        // touch the array.
        if (positionPoints > 0) {
            this.userPositions[positionIndex]++;
        }
    }

    public int getStarCount(int stars) {
        return this.starCounts[stars];
    }

    public int getDiamondScoreCount() {
        return this.diamondScoreCount;
    }

    public int GetPositionCount(int position) {
        // Positions past the table return 0; a position of 0 or less gives a negative index and
        // throws.
        int index = position - 1; // e.g. position is 1, position count is userPositions[0]
        if (index < this.userPositions.Length) {
            return this.userPositions[index];
        }
        return 0;
    }
}
