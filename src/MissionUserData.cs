/*
 * Per-player progress for one mission, such as status, awards, time spent, tries and finished
 * subtasks. It is linked to the mission library by ident and copied to and from the serializable
 * PDMissionUserData for saving and loading.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionUserData 
{
    public string ident;
    public MissionStatus status;
    public float totalAward;
    public float awardReceived;
    public float timeConsumed;
    public int triesCounter;
    public List<string> subtasksDone;

    public MissionUserData()
    {
    }

    public MissionData getMissionLib()
    {
        // An empty ident returns null without consulting the library, and an ident missing from
        // the library also gives null.
        if(ident.Length<1)
        {
            return null;
        }
        Dictionary<string, MissionData> lib = GameControl.control.missions.getMissionsLibrary();
        if (lib.ContainsKey(ident))
        {
            return lib[ident];
        }
        return null;
    }

    public void setFromPersistent(PDMissionUserData pd)
    {
        ident = pd.ident;
        status = pd.status;
        totalAward = pd.totalAward;
        awardReceived = pd.awardReceived;
        timeConsumed = pd.timeConsumed;
        triesCounter = pd.triesCounter;
        // The list reference is assigned rather than copied, so the loaded record and the PD
        // object share one subtasksDone list.
        subtasksDone = pd.subtasksDone;
    }

    public PDMissionUserData getPersistent()
    {
        // subtasksDone is shared by reference here as well, so later changes to this record's list
        // show up in the returned object.
        return new PDMissionUserData()
        {
            ident = ident,
            status = status,
            totalAward = totalAward,
            awardReceived = awardReceived,
            timeConsumed = timeConsumed,
            triesCounter = triesCounter,
            subtasksDone = subtasksDone
        };
    }
}
