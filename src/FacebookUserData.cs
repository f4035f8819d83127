/*
 * Reads name and id from the nested "user" dictionary and parses "score" as an int; int.Parse
 * throws on text such as "12.5".
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookUserData{

    public string userID;
    public string userName;
    public int score;

    public FacebookUserData(Dictionary<string, object> userDataDict)
    {
        Dictionary<string, object> userObjDict = userDataDict["user"] as Dictionary<string, object>;
        this.userName = (string)userObjDict["name"];
        this.userID = (string)userObjDict["id"];
        this.score = int.Parse(userDataDict["score"].ToString());
    }
}
