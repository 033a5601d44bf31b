/*
 * Lists the segment values for several A/B test groups; each group starts with a NotSegmented
 * member, followed by its variants.
 */
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// Members have no explicit values, so each takes its position as its integer value; adding or
    /// reordering members shifts every later value, which matters wherever the integer is
    /// persisted.
    /// </summary>
    public enum ABTestSegments
    {
        //Onboarding--------------------------------------
        OnboardingNotSegmented,
        OnboardingLowHandling,
        OnboardingPvPChallenge,
        OnboardingNewLevels,

        //Controls----------------------------------------
        ControlsNotSegmented,
        ControlsOld,
        ControlsNew,

        //Help--------------------------------------------
        HelpNotSegmented,
        HelpAutoYes,
        HelpAutoNo,

        //Skip Ads----------------------------------------
        AdsNotSegmented,
        AdsYes,
        AdsNo,
        AdsLater,

        //Level Design------------------------------------
        LevelDesign_NotSegmented,
        LevelDesign_Old,
        LevelDesign_New,

        // Version Release 2021 March 2nd
        LevelVersion7_NotSegmented,
        LevelVersion7_NewUsers
    }
}
