using System;
using System.Linq;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// Values are implicit, so new entries go at the end to keep existing numbers the same.
    /// </summary>
    public enum StartSessionStatus { SUCCESS, FAIL_NO_ENERGY, FAIL_LEVEL_LOCKED, FAIL_NO_SPHERE_SELECTED, FAIL_PVP_UNAVAILABLE, FAIL_PVP_NO_TICKETS, FAIL_OTHER }

    // Enum for the state of a PvP data
    public enum PVPStatus
    {
        CONNECTING, // Connecting to gameserver
        LOCKED, // PvPID known but no status data received from gameserver yet
        CLOSED,
        OPEN,
        FINISHED_WON_REWARD_NOT_COLLECTED, // The user won the PvP, but the reward is not yet collected
        FINISHED_LOST_REWARD_NOT_COLLECTED, // The user lost the PvP, but the reward is not yet collected
        ASK_FOR_RETRY // Only for UI purposes
    } // end enum PVPStatus

    /// <summary>
    /// Lifecycle of a PvP challenge; UNAVAILABLE matches StartSessionStatus.FAIL_PVP_UNAVAILABLE.
    /// </summary>
    public enum PVPChallengeStatus
    {
        INIT,
        READY,
        PLAYED,
        CANCELED,
        UNAVAILABLE
    }

    /// <summary>
    /// Quit results also record whether the other currency could have paid, so the caller can offer
    /// it.
    /// </summary>
    public enum PurchaseResult
    {
        SuccessCoins,       // Purchase with coins successful
        SuccessDiamonds,    // Purchase with diamonds successful
        SuccessTicket,      // Successfully purchased with ticket
        SuccessRewardedAd,  // Successfully watched rewarded ad
        QuitCoinsAvailable,  // The player pressed quit in the coins purchase popup, but had enough diamonds to buy it
        QuitCoinsUnavailable,  // The player pressed quit in the coins purchase popup and did not have enough diamonds to buy it
        QuitDiamondsAvailable,  // The player pressed quit in the diamonds purchase popup, but had enough coins to buy it
        QuitDiamondsUnavailable,  // The player pressed quit in the diamonds purchase popup and did not have enough coins to buy it
        FailDiamonds,       // Not enough diamonds to buy the level
        FailTicket,         // No tickets available for purchasing the level
        FailRewardedAd     // Tried to watch a rewarded ad but no ads were ready
    };
}
