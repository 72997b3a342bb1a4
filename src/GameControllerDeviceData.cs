/*
 * Holds one input device's enum id with a display name and icon, set once by the constructor.
 */
using UnityEngine;

public class GameControllerDeviceData {
    public GameControllerDevice           id;
    public string           name;
    public Sprite           icon;
    
    public GameControllerDeviceData(GameControllerDevice t_id, string t_name, Sprite t_icon)
    {
        id = t_id;
        name = t_name;
        icon = t_icon;
    }
}
