/*
 * Pairs a mission report with asteroid data behind a send method.
 */
using UnityEngine;

public class WebReport
{
    public MissionReport missionReport;
    public AstData asteroidData;

    public void send()
    {
    }
}
