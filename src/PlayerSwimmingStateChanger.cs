/*
 * Sets the player's swimming state by finding the Swimmer under the player character object and
 * caching it.
 */
using UnityEngine;

public class PlayerSwimmingStateChanger : MonoBehaviour
{
    private TalviNex.Swimmer _swimmer;

    public void SetPlayerSwimmingState(bool isSwimming)
    {
        if (_swimmer == null)
        {
            var player = TalviNex.PlayerCharacterFinder.GameObject;
            _swimmer = player.GetComponentInChildren<TalviNex.Swimmer>();
            if (!_swimmer)
            {
                return;
            }
        }

        // Swimming means not force-grounded, so true clears the forced-ground flag and false sets
        // it.
        _swimmer.SetGroundState(!isSwimming);
    }
}
