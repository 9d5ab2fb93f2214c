/*
 * Shows one tournament bracket pair as two nickname slots, colored by outcome. The current
 * player's nickname is read from UserData, and each public method sets both slots in one call.
 */
using System;
using UnityEngine;

public class BattlePair : MonoBehaviour
{
    [SerializeField] private NicknamePlace _playerPlace;
    [SerializeField] private NicknamePlace _opponentPlace;



    public void ActivateAllPlayersPlaces(TournamentBattle battle, Color activateColor, Color winnerColor, Color loserColor)
    {
        string currentPlayerName = UserData.PlayerModel.NickName;

        // The opponent slot always shows SecondPlayer, so when the current player is not the
        // winner, SecondPlayer's slot gets the winner color.
        if (battle.Winner.Equals(currentPlayerName))
        {
            _playerPlace.Activate(currentPlayerName, winnerColor);
            _opponentPlace.Activate(battle.SecondPlayer, loserColor);
        }
        else
        {
            _opponentPlace.Activate(battle.SecondPlayer, winnerColor);
            _playerPlace.Activate(currentPlayerName, loserColor);
        }
    }

    public void ActivateOnlyCurrentPlayerPlace(Color activateColor, Color notActiveColor)
    {
        string currentPlayerName = UserData.PlayerModel.NickName;

        _playerPlace.Activate(currentPlayerName, activateColor);   
        _opponentPlace.Deactivate(notActiveColor);
    }

    /// <summary>
    /// The player-side slot shows the battle winner's name, which need not be the current player.
    /// </summary>
    public void ActivateOnlyOnePlace(TournamentBattle battle, Color activateColor, Color notActiveColor)
    {
        var activeNickname = battle.Winner;

        _playerPlace.Activate(activeNickname, activateColor);   
        _opponentPlace.Deactivate(notActiveColor);
    }

    public void DeactivatePlaces(Color notActiveColor)
    {
        _playerPlace.Deactivate(notActiveColor);
        _opponentPlace.Deactivate(notActiveColor);
    }

    /// <summary>
    /// Returns the serialized slot itself, so callers change the same object this pair colors.
    /// </summary>
    public NicknamePlace GetCurrentPlayer()
    {
        return _playerPlace;
    }

    public NicknamePlace GetOpponent()
    {
        return _opponentPlace;
    }
}
