/*
 * Parse object that links a foreign ID string to a UserInfo, with both fields stored under the
 * public key constants.
 */
using System;
using Parse;

[ParseClassName("UserAssociation")]
public class UserAssociation : ParseObject
{
    /// <summary>
    /// Public key strings; the accessors read and write under these.
    /// </summary>
    public const string CLASS_KEY = "UserAssociation";
    public const string FOREIGN_ID_KEY = "foreignId";
    public const string USER_INFO_KEY = "userInfo";

    public UserAssociation()
    {
    }

    /// <summary>
    /// Assigns through the properties, so both values go into the Parse field store.
    /// </summary>
    public UserAssociation(String foreignId, UserInfo userInfo)
    {
        this.foreignId = foreignId;
        this.userInfo = userInfo;
    }

    [ParseFieldName("userInfo")]
    public UserInfo userInfo
    {
        get { return GetProperty<UserInfo>(USER_INFO_KEY); }
        set { SetProperty<UserInfo>(value, USER_INFO_KEY); }
    }

    [ParseFieldName("foreignId")]
    public String foreignId
    {
        get { return GetProperty<String>(FOREIGN_ID_KEY); }
        set { SetProperty<String>(value, FOREIGN_ID_KEY); }
    }

    public override String ToString()
    {
        return String.Format("[UserAssociation: UserInfo={0}, ForeignID={1}]", this.userInfo, this.foreignId);
    }
}
