/*
 * Parse user subclass that carries a UserInfo object and compares users by that UserInfo's
 * ObjectId.
 */
using System;
using Parse;

[ParseClassName("_User")]
public class User : ParseUser
{
    [ParseFieldName("userInfo")]
    public UserInfo UserInfo
    {
        get { return GetProperty<UserInfo>("UserInfo"); }
        set { SetProperty<UserInfo>(value, "UserInfo"); }
    }

    public User()
    {
    }

    public override string ToString()
    {
        // Falls back to the username when no UserInfo is attached.
        if (UserInfo == null) return "No UserInfo set on user " + this.Username;
        return String.Format("[User: UserInfo={0}]", UserInfo.ToString());
    }

    public override bool Equals(System.Object obj)
    {
        // If parameter is null return false.
        if (obj == null)
        {
            return false;
        }

        // If parameter cannot be cast to User return false.
        User p = obj as User;
        if ((System.Object)p == null)
        {
            return false;
        }

        // Two users are equal only when both have a UserInfo and their ObjectIds match.
        if (this.UserInfo == null || p.UserInfo == null)
        {
            return false;
        }

        return String.Equals(this.UserInfo.ObjectId, p.UserInfo.ObjectId);
    }

    /// <summary>
    /// Typed overload with the same rule, minus the cast.
    /// </summary>
    public bool Equals(User u)
    {
        // If parameter is null return false.
        if ((System.Object)u == null)
        {
            return false;
        }

        if (this.UserInfo == null || u.UserInfo == null)
        {
            return false;
        }

        return String.Equals(this.UserInfo.ObjectId, u.UserInfo.ObjectId);
    }

    /// <summary>
    /// Hashes the same ObjectId that Equals compares, so equal users share a hash. Without an
    /// ObjectId it uses the base hash.
    /// </summary>
    public override int GetHashCode()
    {
        if (this.UserInfo != null && this.UserInfo.ObjectId != null)
        {
            return this.UserInfo.ObjectId.GetHashCode();
        }
        return base.GetHashCode();
    }
}
